/*
 * Drives the home screen UI. Awake hides the pop-up panels and subscribes to EventCenter, Start
 * applies the saved skin, fills the record text and may open the rate prompt, and OnDestroy
 * unsubscribes. Player data, ad state, settings and the skin table are fetched lazily from the
 * DataStore singleton and cached. Messages broadcast on OnShowMessage end in msgText, and a
 * finished change-skin ad grants a random skin for one hour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class HomePageUIManager : Singleton<HomePageUIManager>, IEvent
{
    [SerializeField]
    [Header("推荐游戏面板")]
    RecommendGamesPanel recommendGamesPanel;

    [SerializeField]
    GameObject AskChangeSkinAlertPanel;

    [SerializeField]
    GameSettingPanel gameSettingPanel;

    [SerializeField]
    AlertRatePanel alertRatePanel;

    [SerializeField]
    MessageText msgText;

    [SerializeField]
    Text RecordText;

    UserData _userData;
    /// <summary>
    /// Fetched from DataStore on first use and then cached; the other data properties below follow
    /// the same pattern.
    /// </summary>
    UserData userData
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

    UnityAdData _unityAdData;
    UnityAdData unityAdData
    {
        get 
        {
            if (_unityAdData == null)
            {
                _unityAdData = SingletonWithOutMono<DataStore>.instance.DataProvider<UnityAdData>();
            }
            return _unityAdData;
        }
    }

    GameSettingData _gameSettingData;
    GameSettingData gameSettingData
    {
        get
        {
            if (_gameSettingData == null)
            {
                _gameSettingData = SingletonWithOutMono<DataStore>.instance.DataProvider<GameSettingData>();
            }
            return _gameSettingData;
        }
    }

    CharacterSkinTable _skinTable;
    CharacterSkinTable skinTable
    {
        get
        {
            if (_skinTable == null)
            {
                _skinTable = SingletonWithOutMono<DataStore>.instance.DataProvider<CharacterSkinTable>();
            }
            return _skinTable;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        AskChangeSkinAlertPanel.SetActive(false);
        msgText.gameObject.SetActive(false);
        gameSettingPanel.gameObject.SetActive(false);
        alertRatePanel.gameObject.SetActive(false);
        recommendGamesPanel.gameObject.SetActive(true);
        // Listeners are added in Awake so that messages broadcast during Start are already
        // handled; OnDestroy removes them again.
        AddLinsters();
    }

    private void Start()
    {
        RefreshSkin();
        BindRecordData();
        CheckShowAskRatePanel();
    }

    protected override void OnDestroy()
    {
        RemoveLinsters();
        base.OnDestroy();
    }

    public void StartGame()
    {
        InternetData internetData = SingletonWithOutMono<DataStore>.instance.DataProvider<InternetData>();
        // Only a true HaveInternet loads the level scene; otherwise the player is told through the
        // OnShowMessage event.
        if (internetData.HaveInternet == true)
        {
            SceneManager.LoadScene("Level_001");
        }
        else
        {
            EventCenter.Broadcast(EventDefine.OnShowMessage, "信号不好，请检查网络...");
        }
    }
    void Update()
    {
        // Pressing T broadcasts the same message as a failed StartGame, so it shows through
        // HandheldOnShowMessage.
        if (Input.GetKeyDown(KeyCode.T))
        {
            EventCenter.Broadcast(EventDefine.OnShowMessage, "信号不好，请检查网络...");
        }
    }

    public void ShowAskChangeSkinPanel()
    {
        if(unityAdData.showing == true)
        {
            return;
        }
        AskChangeSkinAlertPanel.gameObject.SetActive(true);
    }

    public void ShowChangeSkinAd()
    {
        bool isShowAd = unityAdData.Show(UnityAdData.changeSkinAdPlacementID);
        // A false result means the ad did not start; a started ad reports back later through
        // OnUnityADFinished.
        if (isShowAd == false)
        {
            EventCenter.Broadcast(EventDefine.OnShowMessage, "信号不好，请检查网络...");
        }
    }

    public void AddLinsters()
    {
        EventCenter.AddListener<string>(EventDefine.OnUnityADFinished, HandheldOnUnityADFinished);
        EventCenter.AddListener<string>(EventDefine.OnShowMessage, HandheldOnShowMessage);
    }

    public void RemoveLinsters()
    {
        EventCenter.RemoveListener<string>(EventDefine.OnUnityADFinished, HandheldOnUnityADFinished);
        EventCenter.RemoveListener<string>(EventDefine.OnShowMessage, HandheldOnShowMessage);
    }

    void HandheldOnUnityADFinished(string placementID)
    {
        // Other placements are ignored. For the skin ad, a random skin expiring one hour from now
        // is stored and shown, and the character's Animator gets the Hello trigger. This needs a
        // CharacterRandomSkin with an Animator in the scene.
        if (placementID == UnityAdData.changeSkinAdPlacementID)
        {
            SkinItem skin = skinTable.GetRandomSkin();
            skin.InvalidTime = DateTime.Now.AddHours(1);
            userData.SetSkin(skin);
            RefreshSkin();

            CharacterRandomSkin character = UnityEngine.Object.FindObjectOfType<CharacterRandomSkin>();
            Animator anim = character.GetComponent<Animator>();
            anim.SetTrigger("Hello");          
        }
    }

    void HandheldOnShowMessage(string msg)
    {
        msgText.ShowMessage(msg);
        // Moving the message to the last sibling draws it above the other UI under the same
        // parent.
        msgText.transform.SetAsLastSibling();
    }

    void RefreshSkin()
    {
        SkinItem currentSkin = userData.CurrentSkin;
        // With no saved skin, or one whose IsInvalid is true, the character keeps the materials it
        // already has.
        if (currentSkin == null || currentSkin.IsInvalid)
        {
            return;
        }
        
        Material skinMaterial = skinTable.GetSkinMaterial(currentSkin.SkinName);
        Material faceMaterial = skinTable.GetFaceMaterial(currentSkin.FaceName);
        GameObject.FindObjectOfType<CharacterRandomSkin>().ChangeSkin(skinMaterial, faceMaterial);
    }

    void CheckShowAskRatePanel()
    {
        // The prompt appears only when the play count has reached the setting, the game is unrated
        // and the panel is assigned. With AskRateAfterPlayCount 5, a count of 4 returns here and 5
        // continues.
        if(userData.PlayCombatCount < gameSettingData.AskRateAfterPlayCount)
        {
            return;
        }

        if(userData.HaveRatedGame == true)
        {
            return;
        }

        if(alertRatePanel == null)
        {
            return;
        }

        alertRatePanel.gameObject.SetActive(true);
    }

    void BindRecordData()
    {
        string text = string.Empty;
        if(userData.MaxKillRecord > 0)
        {
            // Later lines start with their own line break, so a zero MaxKillRecord makes the text
            // begin with a break, and all-zero records leave it empty. With a decimal-point
            // culture, {0:N2} shows 87.5 as 87.50.
            text += string.Format("最佳击杀：{0}", userData.MaxKillRecord);
        }
        if (userData.MaxScoreRecord > 0)
        {
            text += string.Format("\r\n最佳成绩：{0:N2}%", userData.MaxScoreRecord);
        }
        if (userData.TotalKillCountRecord > 0)
        {
            text += string.Format("\r\n生涯击杀：{0}", userData.TotalKillCountRecord);
        }
        RecordText.text = text;
    }
}
