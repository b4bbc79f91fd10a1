/*
 * Switches a UI Image between a gray material and its default one; the gray material is loaded
 * from Resources on first use and cached in grayMaterial, and null restores the default.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageExtension
{

    public static Material grayMaterial = null;
    /// <summary>
    /// 图片置灰
    /// </summary>
    public static void Gray(this Image img, bool isGray)
    {
        if (isGray)
        {
            if (grayMaterial == null)
            {
                grayMaterial = Resources.Load<Material>("Materials/UISpritesDefaultGray");
            }

            img.material = grayMaterial;
        }
        else
        {
            img.material = null;
        }
    }
}
