using UnityEngine;
using UnityEngine.SocialPlatforms;


#if UNITY_ANDROID
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterData : DataProvider
{
    UserData _userData;
    UserData userData
    {
        get
        {
            if (_userData == null)
                _userData = SingletonWithOutMono<DataStore>.instance.DataProvider<UserData>();
            return _userData;
        }
    }

    public static GameCenterData Create()
    {
        GameCenterData provider = new GameCenterData();
        provider.Initiailize();
        return provider;
    }
    public override void Initiailize()
    {
        base.Initiailize();
        Authenticate();
    }

    private void Authenticate()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                UpdateDataFromServer();
            }
        });
    }
    /// <summary>
    /// 从服务端取得数据
    /// </summary>
    private void UpdateDataFromServer()
    {
        //签到过了才能拿到服务端的数据
        if (!Social.localUser.authenticated) return;

        //单次最多击杀纪录
        ILeaderboard singleKillLeaderboard = Social.CreateLeaderboard();
        singleKillLeaderboard.id = "com.solbezo.chicken.io.singleKillCount";
        singleKillLeaderboard.SetUserFilter(new string[] { Social.localUser.id });
        singleKillLeaderboard.LoadScores(result =>
        {
            if (result && singleKillLeaderboard.localUserScore != null)
            {
                userData.MaxKillRecord = (int)singleKillLeaderboard.localUserScore.value;
            }
        });

        //总共击杀纪录
        ILeaderboard totalKillLeaderboard = Social.CreateLeaderboard();
        totalKillLeaderboard.id = "com.solbezo.chicken.io.totalKillCount";
        totalKillLeaderboard.SetUserFilter(new string[] { Social.localUser.id });
        totalKillLeaderboard.LoadScores(result =>
        {
            if (result && totalKillLeaderboard.localUserScore != null)
            {
                userData.SetTotalKillCount((int)totalKillLeaderboard.localUserScore.value);
            }
        });

        //最高分数纪录
        ILeaderboard maxScoreLeaderboard = Social.CreateLeaderboard();
        maxScoreLeaderboard.id = "com.solbezo.chicken.io.score";
        maxScoreLeaderboard.SetUserFilter(new string[] { Social.localUser.id });
        maxScoreLeaderboard.LoadScores(result =>
        {
            if (result && maxScoreLeaderboard.localUserScore != null)
            {
                userData.MaxScoreRecord = (int)maxScoreLeaderboard.localUserScore.value;
            }
        });
    }

    /// <summary>
    /// 向服务端报告本地的纪录
    /// </summary>
    public void ReportLocalScore()
    {
        //签到过了才能向服务端报告数据
        if (!Social.localUser.authenticated) return;

        ReportScore("com.solbezo.chicken.io.singleKillCount", userData.MaxKillRecord);
        ReportScore("com.solbezo.chicken.io.totalKillCount", userData.TotalKillCountRecord);
        ReportScore("com.solbezo.chicken.io.score", (long)userData.MaxScoreRecord);
    }

    /// <summary>
    /// 报告分数
    /// </summary>
    public void ReportScore(string leaderboardId, long score)
    {
        //签到过了才能向服务端报告数据
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardId, HandleScoreReported);
        }
    }
    private void HandleScoreReported(bool success)
    {
        UnityEngine.Debug.Log("*** HandleScoreReported: success = " + success);
    }
}
#endif
