/*
 * Holds a character's skin and face material names plus an expiry stored as a long timestamp.
 * InvalidTime converts that timestamp to a DateTime on first read and caches it, and its setter
 * updates both the cache and the timestamp. IsInvalid treats a missing name or a past expiry as
 * expired.
 */
using System;

/// <summary>
/// 角色的皮肤信息
/// </summary>
[Serializable]
public class SkinItem
{
    /// <summary>
    /// 皮肤名称
    /// </summary>
    public string SkinName;
    /// <summary>
    /// 材质名称
    /// </summary>
    public string FaceName;

    /// <summary>
    /// 一个时间戳
    /// </summary>
    [UnityEngine.SerializeField]
    protected long _InvalidTimeLong = 0;

    /// <summary>
    /// 失效的时间的缓存
    /// </summary>
    private DateTime? _invalidTime;

    /// <summary>
    /// 皮肤失效时间
    /// </summary>
    public DateTime InvalidTime
    {
        get
        {
            if(!_invalidTime.HasValue)
                _invalidTime = _InvalidTimeLong.GetTime();
            return _invalidTime.Value;
        }
        set
        {
            _invalidTime = value;
            _InvalidTimeLong = value.GetTimeStamp();
        }
    }

    /// <summary>
    /// 这个皮肤是不是已经失效了
    /// </summary>
    public bool IsInvalid
    {
        get
        {
            if (string.IsNullOrEmpty(SkinName) || string.IsNullOrEmpty(FaceName))
                return true;
            // The expiry is compared with the local time from DateTime.Now.
            return InvalidTime < DateTime.Now;
        }
    }

    public SkinItem()
    { }

    public SkinItem(string skin, string face, DateTime invalidTime)
    {
        this.SkinName = skin;
        this.FaceName = face;
        this.InvalidTime = invalidTime;
    }
}
