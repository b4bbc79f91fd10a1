/*
 * Sets the sorting layer of the Renderer on the same GameObject once, in Awake, if a Renderer
 * exists.
 */
using UnityEngine;

public class SortLayerSet : MonoBehaviour
{
    public string layer_name;

    void Awake()
    {
        var spr = GetComponent<Renderer>();
        if (spr != null)
        {
            spr.sortingLayerName = layer_name;
        }
    }
}
