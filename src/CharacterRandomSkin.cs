/*
 * Swaps the materials on a character's body and face skinned meshes; both serialized renderers
 * must be assigned.
 */
using UnityEngine;

public class CharacterRandomSkin : MonoBehaviour
{
    [SerializeField]
    private SkinnedMeshRenderer BodySkin;
    [SerializeField]
    private SkinnedMeshRenderer FaceSkin;

    public void ChangeSkin(Material body, Material face)
    {
        this.BodySkin.material = body;
        this.FaceSkin.material = face;
    }
}
