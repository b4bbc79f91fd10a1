/*
 * Settings screen that loads the nickname and the sound and music toggles from the lazily fetched
 * UserData in Start. The player can roll a random name from NickNameTable. SaveSetting writes the
 * toggles and any changed name back, saves the DataStore and broadcasts the change.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingPanel : MonoBehaviour
{
    [SerializeField]
    [Header("名称")]
    private InputField nickNameInputField;
    [SerializeField]
    private Toggle musicToggle;
    [SerializeField]
    private Toggle soundToggle;

    private UserData _userData;
    private NickNameTable _nickNameTable;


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

    private NickNameTable nickNameTable
    {
        get
        {
            if (_nickNameTable == null)
            {
                _nickNameTable = SingletonWithOutMono<DataStore>.instance.DataProvider<NickNameTable>();
            }
            return _nickNameTable;
        }
    }

    void Start()
    {
        SetNickText();

        soundToggle.isOn = userData.SoundToggle;
        musicToggle.isOn = userData.MusicToggle;
    }

    /// <summary>
    /// The random name is stored and broadcast at once but reaches disk only when SaveSetting calls
    /// SaveData.
    /// </summary>
    public void OnRandomNameBtnClicked()
    {
        string name = nickNameTable.GetRandomName();
        userData.CustomGameNick = name;
        SetNickText();

        EventCenter.Broadcast(EventDefine.OnPlayerChangeNickName, userData.CustomGameNick);
    }

    public void SetNickText()
    {
        nickNameInputField.text = userData.GetGameNick();
    }

    public void SaveSetting()
    {
        userData.MusicToggle = musicToggle.isOn;
        userData.SoundToggle = soundToggle.isOn;

        var newName = nickNameInputField.text.Trim();
        // A blank or whitespace-only field keeps the old nickname, and an unchanged one sends no
        // event; after a random roll the field already equals CustomGameNick, so saving broadcasts
        // no second change.
        if(!string.IsNullOrEmpty(newName) && !newName.Equals(userData.CustomGameNick))
        {
            userData.CustomGameNick = newName;
            EventCenter.Broadcast(EventDefine.OnPlayerChangeNickName, newName);
        }

        SingletonWithOutMono<DataStore>.instance.SaveData();

        EventCenter.Broadcast(EventDefine.OnUserChangeSetting);
    }
}
