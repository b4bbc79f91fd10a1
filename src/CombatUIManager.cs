/*
 * Routes combat events to on-screen text and the game-over flow. Awake registers the listeners and
 * hides every view, and OnDestroy unregisters them. Generic, kill and area messages each go to
 * their own MessageText. A PlayerController's death fills GameOverPanel, then schedules an ad
 * check and the panel through TimerManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CombatUIManager : MonoBehaviour, IEvent
{
    [SerializeField]
    private GameOverPanel GameOverPanel;
    [SerializeField]
    private MessageText MessageText;
    [SerializeField]
    private MessageText KillMessageText;
	[SerializeField]
	private MessageText AddAreaText; 

	void Awake()
	{
        AddLinsters();
        // All four views start hidden; GameOverPanel is shown only by ShowGameOverPanel.
        this.GameOverPanel.gameObject.SetActive(false);
        this.MessageText.gameObject.SetActive(false);
        KillMessageText.gameObject.SetActive(false);
		AddAreaText.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        RemoveLinsters();
    }

    public void AddLinsters()
    {
        EventCenter.AddListener<Character, Character>(EventDefine.OnCharacterDeath, HandheldOnCharacterDeath);
        EventCenter.AddListener<string>(EventDefine.OnShowMessage, HandheldOnShowMessage);
        EventCenter.AddListener<string>(EventDefine.OnShowKillMessage, HandheldOnShowKillMessage);
		EventCenter.AddListener<float>(EventDefine.OnShowAddAreaMessage, HandheldOnShowAddAreaMessage);
    }

    public void RemoveLinsters()
    {
        EventCenter.RemoveListener<Character, Character>(EventDefine.OnCharacterDeath, HandheldOnCharacterDeath);
        EventCenter.RemoveListener<string>(EventDefine.OnShowMessage, HandheldOnShowMessage);
        EventCenter.RemoveListener<string>(EventDefine.OnShowKillMessage, HandheldOnShowKillMessage);
		EventCenter.RemoveListener<float>(EventDefine.OnShowAddAreaMessage, HandheldOnShowAddAreaMessage);
    }


	/// <summary>
	/// Positive values get an explicit plus sign: 1.5 shows as +1.50%, -0.25 as -0.25%, and 0 as
	/// 0.00%.
	/// </summary>
	private void HandheldOnShowAddAreaMessage(float addValue)
	{
		string msg = string.Empty;
		if (addValue > 0)
		{
			msg = string.Format ("+{0:N2}%", addValue);
		}
		else
		{
			msg = string.Format ("{0:N2}%", addValue);
		}
		AddAreaText.ShowMessage (msg);
	}

    /// <summary>
    /// 显示游戏提示
    /// </summary>
    /// <param name="msg"></param>
    private void HandheldOnShowMessage(string msg)
    {
        this.MessageText.ShowMessage(msg);
    }

    /// <summary>
    /// 显示击杀提示
    /// </summary>
    /// <param name="msg"></param>
    private void HandheldOnShowKillMessage(string msg)
    {
        KillMessageText.ShowMessage(msg);
    }

    /// <summary>
    /// 角色死亡，显示死亡提示
    /// </summary>
    /// <param name="killer"></param>
    /// <param name="character"></param>
    private void HandheldOnCharacterDeath(Character killer, Character character)
    {
        // Deaths of other characters are ignored here.
        if(character is PlayerController)
        {
            // The panel's texts are filled at once, but the panel itself stays hidden until
            // ShowGameOverPanel runs.
            this.GameOverPanel.SetGameOverInfo((character as PlayerController), killer);

            // The ad check and the panel are both deferred through TimerManager, with values 1 and
            // 2, rather than run inside the death event.
            Singleton<TimerManager>.Instance.SetTimer(1, ShowGameOverAd);
            Singleton<TimerManager>.Instance.SetTimer(2, ShowGameOverPanel);
            
        }
    }

    private void ShowGameOverAd()
    {
        var unityAdData= SingletonWithOutMono<DataStore>.instance.DataProvider<UnityAdData>();
        // The ad is shown only when UnityAdData reports that it is needed.
        if(unityAdData.IsNeedShowGameOverAd())
        {
            unityAdData.Show();
        }
    }

    private void ShowGameOverPanel()
    {
        this.GameOverPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 返回主界面
    /// </summary>
    public void GoToHomePage()
    {
        // 游戏结束
        EventCenter.Broadcast(EventDefine.OnGameOver);
        // 加载Boot，然后由Boot加载其他场景
        SceneManager.LoadScene("Boot");
    }
}
