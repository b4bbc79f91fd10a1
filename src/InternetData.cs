/*
 * Estimates whether the game is online. A first session with no combats played, or any time before
 * the saved next-check time, counts as online. Otherwise it reports online only when the game-over
 * or change-skin ad is ready. Marking it online pushes the next check three hours ahead, kept both
 * as a cached DateTime and as a serialized timestamp.
 */
using UnityEngine;
using System;
using LitJson;


public class InternetData : DataProviderSaved
{
    private DateTime NextCheckTime
    {
        get
        {
            // The stored timestamp is converted once and cached in the nullable field, and later
            // reads use that cache.
            if (!_nextCheckTime.HasValue)
                _nextCheckTime = DateTimeExtension.GetTime(nextCheckInternetTime);
            return _nextCheckTime.Value;
        }
        set
        {
            _nextCheckTime = value;
            nextCheckInternetTime = DateTimeExtension.GetTimeStamp(value);
        }
    }

    public bool HaveInternet
    {
        get
        {
            if (DataStore.instance.DataProvider<UserData>().PlayCombatCount == 0) return true;
            if (NextCheckTime > DateTime.Now) return true;

            UnityAdData unityAdData = DataStore.instance.DataProvider<UnityAdData>();
            bool playGameOverAdCanPlay = unityAdData.GetUnityAdIsReady(UnityAdData.GameOver_Placement_ID);
            bool rewardChangeSkinCanPlay = unityAdData.GetUnityAdIsReady(UnityAdData.changeSkinAdPlacementID);
            return playGameOverAdCanPlay || rewardChangeSkinCanPlay;
        }
        set
        {
            if (value)
            {
                NextCheckTime = DateTime.Now.AddHours(3);
            }
        }
    }

    public static InternetData Create()
    {
        var instance = new InternetData();

        instance.Initiailize();
        return instance;
    }

    //读取数据-------------------------
    public override void Initiailize()
    {
        base.Initiailize();
        ReadFromJson();
    }

    [SerializeField] long nextCheckInternetTime;
    DateTime? _nextCheckTime;
}
