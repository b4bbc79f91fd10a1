/*
 * Holds a back-reference to the Character this component belongs to.
 */
using UnityEngine;

public class CharacterAnget : MonoBehaviour
{
    public Character Owner;
    public void SetOwner(Character owner)
    {
        this.Owner = owner;
    }
}
