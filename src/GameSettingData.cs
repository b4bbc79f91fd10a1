/*
 * Persisted settings for update-check timing, game-over ad rules and the rating prompt. Create
 * first tries the saved JSON and, failing that, overwrites fields from a JSON text asset in
 * Resources. CanGetWebConfig turns the stored next-check timestamp into a gate that opens once
 * that time has passed.
 */
using UnityEngine;
using System;
using LitJson;


public class GameSettingData : DataProviderSaved
{
    public bool CanGetWebConfig
    {
        get
        {
            return DateTime.Now > NextCheckUpdateTime;
        }
        // Setting false starts a new wait; with the default 30 minutes, the gate reopens half an
        // hour from now. Setting true changes nothing.
        set
        {
            if (!value)
            {
                NextCheckUpdateTime = DateTime.Now.AddMinutes(CheckUpdateIntervalMinute);
            }
        }
    }

    //检查服务器更新间隔
    [SerializeField]
    private float CheckUpdateIntervalMinute = 30f;

    //下一次检查服务器更新的时间
    [SerializeField]
    private long _nextCheckUpdateTime;

    private DateTime NextCheckUpdateTime
    {
        get
        {
            return DateTimeExtension.GetTime(_nextCheckUpdateTime);
        }
        set
        {
            _nextCheckUpdateTime = DateTimeExtension.GetTimeStamp(value);
        }
    }

    //AD的内容编号
    public float UnityAd_GameOverAd_IntervalMinute = 3f;
    public int UnityAd_GameOverAd_NotShow_LessThan_PlayCount = 3;

    //累积摇摆次数 弹出评论对话框
    public int AskRateAfterPlayCount = 10;

    public static GameSettingData Create()
    {
        var instance = new GameSettingData();

        instance.Initiailize();
        return instance;
    }

    //读取数据-------------------------
    public override void Initiailize()
    {
        base.Initiailize();

        if (!ReadFromJson())
        {
            try
            {
                LoadDefaultConfig();
            }
            catch (Exception e)
            {
                Debug.LogError("GameSetting配置错误:" + e.ToString());
            }
        }
    }

    private void LoadDefaultConfig()
    {
        string json = Resources.Load<TextAsset>("Configs/GameSetting/GameSettingConfig").text;
        if (string.IsNullOrEmpty(json)) return;
        RewriteThisFromJsonOverwrite(json);
    }

    public void RewriteThisFromJsonOverwrite(string json)
    {
        // FromJsonOverwrite replaces only the fields present in the JSON and keeps the rest at
        // their current values.
        JsonUtility.FromJsonOverwrite(json, this);
    }
}
