/*
 * Searches a transform and its descendants depth-first, checking the transform itself first, for
 * the first one whose name exactly equals the given name. Returns null when none matches.
 */
using UnityEngine;

public static class TransformExtension
{
    public static Transform SearchBone(this Transform current, string name)
    {
        if (current.name.Equals(name))
            return current;

        for (var i = 0; i < current.childCount; i++)
        {
            var ret = SearchBone(current.GetChild(i), name);
            if (ret != null)
                return ret;
        }

        return null;
    }
}
