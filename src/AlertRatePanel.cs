/*
 * Collects a star rating from clicks on StarButtons and recolours the stars to match. On submit it
 * stores the rating in the lazily fetched UserData, shows a thank-you message, hides the panel and
 * saves; a five-star rating also opens this app's store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertRatePanel : MonoBehaviour
{
    [SerializeField]
    private Button[] StarButtons;
    [SerializeField]
    private Color SelectedStarColor;

    private UserData _userData;
    
    /// <summary>
    /// Fetched from DataStore on first use and cached.
    /// </summary>
    private UserData userData
    {
        get
        {
            if(_userData == null)
            {
                _userData = SingletonWithOutMono<DataStore>.instance.DataProvider<UserData>();
            }
            return _userData;
        }
    }

    private int _userStar;
    public int UserStar
    {
        get
        {
            return _userStar;
        }
        set
        {
            _userStar = value;
        }
    }

    /// <summary>
    /// starIndex is zero-based: for starIndex 2, UserStar becomes 3, buttons 0 to 2 take
    /// SelectedStarColor and the rest turn black.
    /// </summary>
    public void OnStarBtnClicked(int starIndex)
    {
        UserStar = starIndex + 1;

        for (int i = 0; i < StarButtons.Length; i++)
        {
            StarButtons[i].GetComponentInChildren<Image>().color = i <= starIndex ? SelectedStarColor : Color.black;
        }

        Debug.Log(string.Format("玩家给了{0}分", UserStar));
    }

    public void OnSubmitBtnClicked()
    {
        userData.HaveRatedGame = true;
        userData.RateGameStart = UserStar;

        EventCenter.Broadcast<string>(EventDefine.OnShowMessage, "谢谢");
        gameObject.SetActive(false);
        if (UserStar == 5)
        {
            AskTrueRate();
        }
        SingletonWithOutMono<DataStore>.instance.SaveData();
    }

    public void AskTrueRate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
}
