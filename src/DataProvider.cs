/*
 * Base for the data holders DataStore registers; Initiailize is an empty hook, and GetTime and
 * SetTime keep a DateTime in PlayerPrefs as a seconds-since-1970 string under a "datetime_"
 * prefixed key.
 */
using System;
using UnityEngine;

public abstract class DataProvider
{
    public virtual void Initiailize()
    {
    }

    /// <summary>
    /// 从PlayerPrefs中获取时间
    /// </summary>
    protected DateTime GetTime(string key, DateTime defaultValue)
    {
        var ticks = System.Convert.ToInt64(PlayerPrefs.GetString(string.Format("datetime_{0}", key), "0"));
        // A missing key reads as "0", so on first use the default is stored and returned.
        if (ticks == 0)
        {
            SetTime(key, defaultValue);
            return defaultValue;
        }
        return ticks.GetTime();
    }

    /// <summary>
    /// 保存时间到PlayerPrefs
    /// </summary>
    protected void SetTime(string key, DateTime time)
    {
        key = string.Format("datetime_{0}", key);
        long ticks = time.GetTimeStamp();
        PlayerPrefs.SetString(key, ticks.ToString());
    }
}
