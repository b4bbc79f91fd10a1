/*
 * Fills the game-over texts from a player and their killer: kills and score next to the UserData
 * records, survival time since player.StartTime, and the killer's name in their colour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class GameOverPanel : MonoBehaviour
{
    [SerializeField]
    private Text killCountText;
    [SerializeField]
    private Text areaText;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Text killerText;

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

    public void SetGameOverInfo(PlayerController player, Character killer)
    {
        killCountText.text = string.Format("击杀: {0} (最佳: {1})", player.KillCount, userData.MaxKillRecord);
        areaText.text = string.Format("成绩: {0:N2}%  (最佳: {1:N2}%)", player.Score, userData.MaxScoreRecord);

        // 存活时间
        var sb = new StringBuilder("存活时间: ");
        // Hours appear only above one hour and minutes only when non-zero, so 45 seconds reads 45秒
        // and 75 seconds reads 1分钟15秒.
        var et = DateTime.Now - player.StartTime;
        if(et.TotalHours > 1)
        {
            sb.AppendFormat("{0}小时", (int)et.TotalHours);
        }
        if(et.Minutes > 0)
        {
            sb.AppendFormat("{0}分钟", et.Minutes);
        }
        sb.AppendFormat("{0}秒", et.Seconds);
        timeText.text = sb.ToString();

        killerText.text = "击杀者: <color=#" + ColorUtility.ToHtmlStringRGBA(killer.Color) + ">" + killer.NickName + "</color>";
    }
}
