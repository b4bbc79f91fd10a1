/*
 * Helpers for reading fields from LitJson objects. Get wraps a field in AutoType with a fallback
 * for typed implicit conversion; the other methods read int, float, string and Vector3 arrays or
 * values, and GetFloatValue picks a per-level entry from an array.
 */
using System;
using UnityEngine;
using LitJson;

public static class JsonDataExtension
{
    /// <summary>
    /// Only a null object throws; a missing key or null field yields an AutoType holding just the
    /// default.
    /// </summary>
    public static AutoType Get(this JsonData jsonData, string key, object defaultValue = null)
    {
        if (jsonData == null)
        {
            throw new Exception(string.Format("Json数据为空,Key:{0}", key));
        }
        if (jsonData.ContainsKey(key))
        {
            var json = jsonData[key];
            if (json != null)
            {
                return new AutoType(json, defaultValue);
            }
        }
        return new AutoType(null, defaultValue);
    }

    /// <summary>
    /// A missing key gives an empty array; each element is cast to int directly rather than parsed
    /// from text.
    /// </summary>
    public static int[] GetIntArray(this JsonData jsonData, string key)
    {
        int[] values;

        if (jsonData.ContainsKey(key))
        {
            var array = jsonData[key];
            values = new int[array.Count];
            for (int i = 0; i < array.Count; i++)
            {
                var value = array[i];
                values[i] = (Int32)value;
            }
        }
        else
        {
            values = new int[0];
        }

        return values;
    }

    /// <summary>
    /// Parses the field's text, so both 5 and "5" give 5.
    /// </summary>
    public static int GetInt(this JsonData jsonData, string key)
    {
        return Convert.ToInt32(jsonData[key].ToString());
    }

    public static float[] GetFloatArray(this JsonData jsonData, string key)
    {
        return GetFloatArray(jsonData[key]);
    }

    public static float[] GetFloatArray(this JsonData jsonData)
    {
        float[] values = new float[jsonData.Count];
        for (int i = 0; i < jsonData.Count; i++)
        {
            var value = jsonData[i];
            values[i] = Convert.ToSingle(value.ToString());
        }
        return values;
    }

    public static Vector3 GetVector3(this JsonData jsonData, string key)
    {
        if (!jsonData.ContainsKey(key))
        {
            return Vector3.zero;
        }
        return GetVector3(jsonData[key]);
    }

    /// <summary>
    /// Two elements leave z at 0, e.g. [1, 2] gives (1, 2, 0); fewer than two or more than three
    /// give Vector3.zero.
    /// </summary>
    public static Vector3 GetVector3(this JsonData jsonData)
    {
        var values = GetFloatArray(jsonData);
        if(values.Length <= 1)
        {
            return Vector3.zero;
        }else if (values.Length == 2)
        {
            return new Vector3(values[0], values[1]);
        }else if(values.Length == 3)
        {
            return new Vector3(values[0], values[1], values[2]);
        }

        return Vector3.zero;
    }

    public static string[] GetStringArray(this JsonData jsonData, string key)
    {
        var array = jsonData[key];
        string[] values = new string[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            var value = array[i];
            values[i] = (string)value;
        }
        return values;
    }

    /// <summary>
    /// 按等级读取浮点数值
    /// </summary>
    public static float GetFloatValue(this JsonData _attrs, string key, int abilityLevel, float defalutValue = 0)
    {
        if (!_attrs.ContainsKey(key))
        {
            return defalutValue;
        }

        var attr = _attrs[key];
        // Levels count from 1, with lower values clamped to 1; an array is indexed by level minus
        // one and higher levels use the last entry, e.g. with [10, 20, 30] level 2 gives 20 and
        // level 5 gives 30, while a scalar applies to every level.
        abilityLevel = Mathf.Max(1, abilityLevel);
        if (attr.IsArray)
        {
            if (abilityLevel < attr.Count)
            {
                return Convert.ToSingle(attr[abilityLevel - 1].ToString());
            }
            else
            {
                return Convert.ToSingle(attr[attr.Count - 1].ToString());
            }
        }
        else
        {
            return Convert.ToSingle(attr.ToString());
        }
    }
}
