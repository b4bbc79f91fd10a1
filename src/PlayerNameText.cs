/*
 * Shows the player's nickname in the serialized color. Start reads it from user data, and the
 * nickname-changed event sets the new name passed with it. The listener is added in Awake and
 * removed in OnDestroy.
 */
using UnityEngine;

public class PlayerNameText : CharacterNameText, IEvent
{
    [SerializeField]
    private Color color = Color.white;

    /// <summary>
    /// Fetched from the data store on first use and kept from then on.
    /// </summary>
    private UserData _userData;
    private UserData userData
    {
        get
        {
            if (_userData == null)
            {
                _userData = SingletonWithOutMono<DataStore>.instance.DataProvider<UserData>();
            }
            return _userData;
        }
    }

    void Awake()
    {
        AddLinsters();
    }

    void OnDestroy()
    {
        RemoveLinsters();
    }

    void Start()
    {
        SetName(userData.GetGameNick(), color);
    }

    public void AddLinsters()
    {
        EventCenter.AddListener<string>(EventDefine.OnPlayerChangeNickName, HandheldOnPlayerChangeNickName);
    }

    public void RemoveLinsters()
    {
        EventCenter.RemoveListener<string>(EventDefine.OnPlayerChangeNickName, HandheldOnPlayerChangeNickName);
    }

    private void HandheldOnPlayerChangeNickName(string newNickName)
    {
        SetName(newNickName, color);
    }
}
