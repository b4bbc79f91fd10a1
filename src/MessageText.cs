/*
 * Sets a Text component's string and shows its object, caching the component found on first use;
 * Hide deactivates the object again.
 */
using UnityEngine;
using UnityEngine.UI;


public class MessageText : MonoBehaviour
{
    Text _msgText;
    Text msgText
    {
        get 
        {
            if (_msgText == null)
            {
                _msgText = GetComponent<Text>();
            }
            return _msgText;
        }
    }

    public void ShowMessage(string msg)
    {
        msgText.text = msg;
        gameObject.SetActive(true);
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
