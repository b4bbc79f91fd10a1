/*
 * Parses enum names from strings or a JSON field; null or empty text gives default(T), and an
 * unknown name makes Enum.Parse throw.
 */
using LitJson;
using System;

public static class EnumExtension
{
    public static T ToEnum<T>(this string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return default(T);
        }
        return (T)Enum.Parse(typeof(T), str);
    }

    public static T ToEnum<T>(this JsonData data, string key)
    {
        return ((string)data.Get(key)).ToEnum<T>();
    }
}
