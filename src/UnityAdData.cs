/*
 * Wraps Unity Ads. Initiailize registers this object as the ads listener and initialises the SDK,
 * and Show plays a placement only when it reports ready. Finish callbacks record per-placement
 * watch times, which space out the game-over ad. Readiness checks double as a connectivity signal:
 * a false answer sets NoInternet and re-initialises, while OnUnityAdsReady clears the flag,
 * announces recovery and marks InternetData online.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAdData : DataProvider, IUnityAdsListener
{
    #region PublicProperties

    #region 数据对象

    GameSettingData _gameSettingData;
    GameSettingData gameSettingData
    {
        get
        {
            if (_gameSettingData == null)
            {
                _gameSettingData = DataStore.instance.DataProvider<GameSettingData>();
            }
            return _gameSettingData;
        }
    }

    UserData _userData;
    UserData userData
    {
        get
        {
            if(_userData == null)
            {
                _userData = DataStore.instance.DataProvider<UserData>();
            }
            return _userData;
        }
    }

    #endregion

    /// <summary>
    /// True from a successful Show call until OnUnityAdsDidFinish runs.
    /// </summary>
    public bool showing = false;
    public bool NoInternet = false;

    #endregion

    #region OverrideUnityLifeCycle

    public static UnityAdData Create()
    {
        var instance = new UnityAdData();

        instance.Initiailize();
        return instance;
    }

    public override void Initiailize()
    {
        base.Initiailize();
        Advertisement.AddListener(this);
        ReInit();
    }

    #endregion

    #region 初始化

    public void ReInit()
    {
        Advertisement.Initialize(gameId);
    }
    #endregion

    #region 显示与否

    public bool IsNeedShowGameOverAd()
    {
        // Example with the defaults: at 2 combats played no ad is due. At 3 or more, one is due
        // once 3 minutes have passed since the last skip or finish. With no saved time, the
        // MinValue default makes it due at once.
        if (userData.PlayCombatCount < gameSettingData.UnityAd_GameOverAd_NotShow_LessThan_PlayCount) return false;
        //战斗次数大于等于3次
        var timeSpan = DateTime.Now - GetLastWatchTime(GameOver_Placement_ID);
        if (timeSpan.TotalMinutes >= gameSettingData.UnityAd_GameOverAd_IntervalMinute)
        {
            //看广告的时间是大于等于3分钟
            return true;
        }
        return false;
    }

    #endregion

    #region 显示接口

    public bool Show()
    {
        return Show(GameOver_Placement_ID);
    }
    public bool Show(string placementId)
    {
        var isReady = GetUnityAdIsReady(placementId);
        if (!isReady) return false;
        showing = true;
        Advertisement.Show(placementId);
        return true;
    }
    #endregion

    #region Unity事件

    public void OnUnityAdsReady(string _placementId)
    {
        // The recovery message appears only when a failed readiness check came before this
        // callback.
        if(NoInternet)
        {
            EventCenter.Broadcast<string>(EventDefine.OnShowMessage, "网络连接已恢复!");
        }
        NoInternet = false;
        DataStore.instance.DataProvider<InternetData>().HaveInternet = true;
    }

    //这个GetUnityAdIsReady的等效的
    public bool GetUnityAdIsReady()
    {
        return GetUnityAdIsReady(UnityAdData.GameOver_Placement_ID);
    }
    public bool GetUnityAdIsReady(string placementID)
    {
        // Any false answer, whatever its cause, is treated as lost connectivity and triggers
        // another Initialize.
        var result = Advertisement.IsReady(placementID);
        if(result == false)
        {
            NoInternet = true;
            ReInit();
        }
        return result;
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        showing = false;
        switch (showResult)
        {
            // A failed show leaves the watch time unchanged, so the ad stays due. A skip counts as
            // watched but sends no OnUnityADFinished; only a finished view broadcasts that, with
            // its placement id.
            case ShowResult.Failed:
                break;
            case ShowResult.Skipped:
                SetLastWatchTime(placementId);
                break;
            case ShowResult.Finished:
                EventCenter.Broadcast(EventDefine.OnUnityADFinished, placementId);
                SetLastWatchTime(placementId);
                break;
            default:
                break;
        }
    }

    public void OnUnityAdsDidError(string message)
    {
        Debug.Log(message);
    }

    public void OnUnityAdsDidStart(string placementId)
    {
    }
    #endregion

    #region 查询上次查看时间
    DateTime GetLastWatchTime(string placementId)
    {
        // Times are stored per placement under a key built from its id, through the base class's
        // GetTime and SetTime.
        var keyName = string.Format("UnityAdLastWatchTime_{0}",placementId);
        return GetTime(keyName, DateTime.MinValue);
    }
    void SetLastWatchTime(string placementId)
    {
        var keyName = string.Format("UnityAdLastWatchTime_{0}", placementId);
        SetTime(keyName, DateTime.Now);
    }

    #endregion

    #region Private Properties
    string gameId = "YOUR_UNITY_ADS_GAME_ID";
    #endregion

    #region 广告播放位置
    public const string GameOver_Placement_ID = "GameOverAd"; //游戏结束处的插页广告
    public const string changeSkinAdPlacementID = "ChangeSkinRewardedVideo"; //换皮肤的奖励广告
    #endregion
}
