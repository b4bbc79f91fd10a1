/*
 * ScriptableObject asset holding a color array, labelled for random battlefield characters.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Character/Colors.Asset", menuName = "CharacterColorDefinition", order = 1)]
public class CharacterColors : ScriptableObject
{
    [SerializeField, Header("战场上随机角色的颜色")]
    public Color[] Colors;
}
