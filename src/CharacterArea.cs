/*
 * Manages a character's territory visuals: a MeshCollider, a stencil mask value written into
 * materials, and a LineRenderer that draws an offset outline as a shadow. Awake must run before
 * the other methods, because it creates the collider and line renderer and takes the mask that
 * OnDestroy later releases.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterArea : MonoBehaviour
{
    public Character Character;
    public MeshCollider MeshCollider;
    private int StencilMask;
    /// <summary>
    /// A fixed offset is added to every outline point, so the shadow line sits slightly apart from
    /// the area.
    /// </summary>
    private Vector3 shadowOffset = new Vector3(-0.08f, -0.21f, 0.09f);
    private LineRenderer lineRender;

    private void Awake()
    {
        this.MeshCollider = this.gameObject.AddComponent<MeshCollider>();
        StencilMask = StencilMaskGenerator.GetStencilMask();
        lineRender = this.gameObject.AddComponent<LineRenderer>();
        this.lineRender.material = Resources.Load("Materials/ShadowMaterial") as Material;
        this.lineRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        this.lineRender.receiveShadows = false;
    }

    public void SetStencilMask(Material material)
    {
        material.SetInt("_StencilMask", StencilMask);
    }

    private void OnDestroy()
    {
        StencilMaskGenerator.ReleaseStencilMask(StencilMask);
    }

    public void ChangeStencilMask(Material material, int otherMask)
    {
        // Only the area whose mask equals otherMask takes a new mask from the generator, passing
        // in its current one.
        if (otherMask != StencilMask)
        {
            return;
        }
        StencilMask = StencilMaskGenerator.GetStencilMask(StencilMask);
        material.SetInt("_StencilMask", StencilMask);
    }

    public void ShowShadow(List<Vector3> vertics)
    {
        List<Vector3> shadows = new List<Vector3>();
        for (int i = 0; i < vertics.Count; i++)
        {
            shadows.Add(vertics[i] + shadowOffset);
        }
        // 闭合
        shadows.Add(vertics[0] + shadowOffset);
        // The list must hold at least one vertex. For 4 points the line gets 5 positions, and the
        // last repeats the first so the outline closes.
        lineRender.positionCount = vertics.Count + 1;
        lineRender.SetPositions(shadows.ToArray());
        lineRender.startWidth = 0.2f;
        lineRender.endWidth = 0.2f;
    }

    public int GetStencilMask()
    {
        return StencilMask;
    }
}
