/*
 * Adds PlayerPrefs persistence to a DataProvider: WriteToJson serializes the object's fields with
 * JsonUtility under ConfigKey, the type name unless overridden, and ReadFromJson overwrites the
 * fields from that entry.
 */
using UnityEngine;


public abstract class DataProviderSaved : DataProvider, IDataProviderSaveConfig
{
    public virtual string ConfigKey
    {
        get { return GetType().Name; }
    }

    public virtual void WriteToJson()
    {
        // Writes are skipped with an error until DataStore has set DataInited.
        if (!SingletonWithOutMono<DataStore>.instance.DataInited)
        {
            Debug.LogErrorFormat("{0} 只有存储, 没有在初始化时读取", GetType().Name);
            return;
        }
        string jsonString = JsonUtility.ToJson(this);
        PlayerPrefs.SetString(ConfigKey, jsonString);
    }

    public virtual bool ReadFromJson()
    {
        string jsonString = PlayerPrefs.GetString(ConfigKey);
        if (string.IsNullOrEmpty(jsonString))
        {
            // Nothing stored returns false and leaves the fields unchanged.
            return false;
        }

        JsonUtility.FromJsonOverwrite(jsonString, this);
        return true;
    }
}
