/*
 * Persisted player profile: sound toggles, combat count, rating state, current skin, nickname and
 * best records, read from saved JSON on creation. The nickname prefers a custom one and otherwise
 * uses a random name drawn from NickNameTable. The max-record setters only accept values larger
 * than the stored ones.
 */
using UnityEngine;

#region Userdata

public class UserData : DataProviderSaved
{
    public static UserData Create()
    {
        var instance = new UserData();

        instance.Initiailize();
        return instance;
    }

    public override void Initiailize()
    {
        base.Initiailize();
        ReadFromJson();
    }

    public bool MusicToggle = true;
    public bool SoundToggle = true;

    public int PlayCombatCount = 0;
    public bool HaveRatedGame = false;
    public int RateGameStart = 0;
    public SkinItem CurrentSkin;

    #region 游戏内昵称
    [SerializeField]
    string _randomName = string.Empty;

    [SerializeField]
    string _customGameNick = string.Empty;

    private string RandomName
    {
        get
        {
            // The random name is drawn on first use and reused after that.
            if (string.IsNullOrEmpty(_randomName))
            {
                _randomName = DataStore.instance.DataProvider<NickNameTable>().GetRandomName();
            }
            return _randomName;
        }
    }
    public string CustomGameNick
    {
        get
        {
            return _customGameNick;
        }
        set
        {
            _customGameNick = value;
        }
    }

    public string GetGameNick()
    {
        if (!string.IsNullOrEmpty(CustomGameNick)) return CustomGameNick;
        else return RandomName;
    }
    #endregion
    #region 记录
    [SerializeField]
    float _maxScoreRecord = 0;
    public float MaxScoreRecord
    {
        get
        {
            return _maxScoreRecord;
        }
        set
        {
            // Example: with a record of 50, setting 40 is ignored and setting 60 stores 60.
            if (value > _maxScoreRecord)
            {
                _maxScoreRecord = value;
            }
        }
    }

    [SerializeField]
    int _maxKillRecord = 0;
    public int MaxKillRecord
    {
        get
        {
            return _maxKillRecord;
        }
        set
        {
            if (value > _maxKillRecord)
            {
                _maxKillRecord = value;
            }
        }
    }
    [SerializeField]
    int _totalKillCountRecord = 0;

    public int TotalKillCountRecord
    {
        get
        {
            return _totalKillCountRecord;
        }
        private set
        {
            _totalKillCountRecord = value;
        }
    }

    public void AddTotalKillCount(int addCount)
    {
        this.TotalKillCountRecord += addCount;
    }

    public void SetTotalKillCount(int newTotalCount)
    {
        // Equal or larger totals are stored and smaller ones ignored, so this method never lowers
        // the total.
        if (newTotalCount < this.TotalKillCountRecord)  return;

        this.TotalKillCountRecord = newTotalCount;
    }
    #endregion

    public void SetSkin(SkinItem _skin)
    {
        CurrentSkin = _skin;
        // Changing skin saves the whole profile at once; the other setters shown do not write.
        this.WriteToJson();
    }

    public override void WriteToJson()
    {
        base.WriteToJson();
    }
}
#endregion
