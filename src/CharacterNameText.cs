/*
 * Shows a character's name label and copies the main camera's rotation every frame so the label
 * stays turned toward it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterNameText : MonoBehaviour
{
    [SerializeField]
    private Text nameText;

    private void Update()
    {
        transform.rotation = Camera.main.transform.rotation;
    }

    public void SetName(string name, Color color)
    {
        nameText.text = name;
        nameText.color = color;
    }
}
