/*
 * Wraps a LitJson value with an optional fallback and converts it implicitly to bool, numbers,
 * DateTime, string, vectors, INT or JsonData. Each conversion uses the default when json is null.
 * Most of them also parse the JSON's text when the value has no direct type match, then try the
 * default's text, then use zero or MinValue. JsonDataExtension.Get builds these, so a field lookup
 * can be assigned straight to a typed variable.
 */
using System;
using UnityEngine;
using LitJson;

public class AutoType
{
    public JsonData json
    {
        get;
        set;
    }

    public object defaultValue
    {
        get;
        set;
    }

    public AutoType(JsonData _json, object _defaultValue = null)
    {
        json = _json;
        defaultValue = _defaultValue;
    }

    /// <summary>
    /// JSON booleans are read directly; any other value counts as true only when its lower-cased
    /// text is "true" or "1", so "TRUE" and 1 give true while "yes" gives false.
    /// </summary>
    public static implicit operator bool(AutoType body)
    {
        if (body.json == null)
        {
            if (body.defaultValue == null)
            {
                return false;
            }

            if (body.defaultValue is bool)
            {
                return Convert.ToBoolean(body.defaultValue);
            }
            // A non-bool default is judged by its text, e.g. the int 1 becomes "1" and gives true.
            var defaultStr = Convert.ToString(body.defaultValue).ToLower();
            return defaultStr.Equals("true") || defaultStr.Equals("1");
        }

        if (body.json.IsBoolean)
        {
            return (bool)body.json;
        }
        var tmp = body.json.ToString().ToLower();
        if (string.IsNullOrEmpty(tmp))
        {
            // A null default converts to an empty string here, which gives false.
            var tmpStr = Convert.ToString(body.defaultValue).ToLower();
            if (string.IsNullOrEmpty(tmpStr))
            {
                return false;
            }
            return tmpStr.Equals("true") || tmpStr.Equals("1");
        }
        return tmp.Equals("true") || tmp.Equals("1");
    }

    /// <summary>
    /// JSON ints are cast directly; other values are parsed from text, e.g. "42" gives 42 while
    /// "4.2" fails and falls to the default, then 0.
    /// </summary>
    public static implicit operator int(AutoType body)
    {
        if (body.json == null)
        {
            if (body.defaultValue == null)
            {
                return 0;
            }

            // The default goes through Convert here, so a numeric string default such as "7" gives
            // 7.
            return Convert.ToInt32(body.defaultValue);
        }

        if (body.json.IsInt)
        {
            return (int)body.json;
        }

        var tmp = body.json.ToString();

        int value = 0;

        if (!int.TryParse(tmp, out value))
        {
            if (body.defaultValue != null)
            {
                if (!int.TryParse(body.defaultValue.ToString(), out value))
                {
                    value = 0;
                }
            }
            else
            {
                value = 0;
            }
        }
        return value;
    }

    /// <summary>
    /// Same order as the int conversion; only JSON ints take the direct path, so larger numbers are
    /// read from their text.
    /// </summary>
    public static implicit operator long (AutoType body)
    {
        if (body.json == null)
        {
            if (body.defaultValue == null)
            {
                return 0;
            }
            return Convert.ToInt64(body.defaultValue);
        }

        if (body.json.IsInt)
        {
            return Convert.ToInt64((int)body.json);
        }

        var tmp = body.json.ToString();

        long value;

        if (!long.TryParse(tmp, out value))
        {
            // A null default converts to an empty string, which fails to parse and leaves 0.
            if (!long.TryParse(Convert.ToString(body.defaultValue), out value))
            {
                value = 0;
            }
        }
        return value;
    }

    /// <summary>
    /// JSON ints are widened; every other value, fractional numbers included, is parsed from its
    /// text.
    /// </summary>
    public static implicit operator double(AutoType body)
    {
        if (body.json == null)
        {
            if (body.defaultValue == null)
            {
                return 0;
            }
            return Convert.ToDouble(body.defaultValue);
        }

        if (body.json.IsInt)
        {
            return Convert.ToDouble((int)body.json);
        }

        var tmp = body.json.ToString();

        double value;

        if (!double.TryParse(tmp, out value))
        {
            if (!double.TryParse(Convert.ToString(body.defaultValue), out value))
            {
                value = 0;
            }
        }
        return value;
    }

    public static implicit operator float (AutoType body)
    {
        if (body.json == null)
        {
            if (body.defaultValue == null)
            {
                return 0;
            }
            return Convert.ToSingle(body.defaultValue);
        }

        if (body.json.IsInt)
        {
            return (long)body.json;
        }

        var tmp = body.json.ToString();

        float value;

        if (!float.TryParse(tmp, out value))
        {
            if (!float.TryParse(Convert.ToString(body.defaultValue), out value))
            {
                value = 0;
            }
        }
        return value;
    }

    public static implicit operator decimal(AutoType body)
    {
        if (body.json == null)
        {
            if (body.defaultValue == null)
            {
                return 0;
            }
            return Convert.ToDecimal(body.defaultValue);
        }

        if (body.json.IsInt)
        {
            return Convert.ToDecimal((int)body.json);
        }

        var tmp = body.json.ToString();

        decimal value = 0.0m;

        if (!decimal.TryParse(tmp, out value))
        {
            if (!decimal.TryParse(Convert.ToString(body.defaultValue), out value))
            {
                value = 0.0m;
            }
        }
        return value;
    }
    /// <summary>
    /// A JSON int counts as seconds since 1970 through GetTime, e.g. 86400 gives one day past that
    /// start; other JSON values are parsed as date text.
    /// </summary>
    public static implicit operator DateTime(AutoType body)
    {
        if (body.json == null)
        {
            if (body.defaultValue == null)
            {
                return DateTime.MinValue;
            }
            // A number is a timestamp in seconds since 1970.
            if (body.defaultValue is double)
            {
                return Convert.ToInt64(body.defaultValue).GetTime();
            }
            // Any other default goes through Convert.ToDateTime, so a DateTime or a date string
            // both work.
            return Convert.ToDateTime(body.defaultValue);
        }

        if (body.json.IsInt)
        {
            return ((long)(int)body.json).GetTime();
        }

        var tmp = body.json.ToString();

        DateTime value = DateTime.MinValue;

        if (!DateTime.TryParse(tmp, out value))
        {
            // A failed parse tries the default's text, then returns DateTime.MinValue, the same
            // result as a missing value with no default.
            if (!DateTime.TryParse(Convert.ToString(body.defaultValue), out value))
            {
                value = DateTime.MinValue;
            }

        }
        return value;
    }

    /// <summary>
    /// No parsing: the JSON value's own text is returned, and a null default gives an empty string
    /// rather than null.
    /// </summary>
    public static implicit operator string(AutoType body)
    {
        if (body.json == null)
        {
            if (body.defaultValue == null)
            {
                return string.Empty;
            }
            return Convert.ToString(body.defaultValue);
        }

        return body.json.ToString();
    }

    /// <summary>
    /// Reads the first three array elements through their text, e.g. [1, 2.5, 3] gives (1, 2.5, 3);
    /// a default must itself be a boxed Vector3 or the unboxing cast throws.
    /// </summary>
    public static implicit operator Vector3(AutoType body)
    {
        if (body.json != null)
        {
            return new Vector3(Convert.ToSingle(body.json[0].ToString()), Convert.ToSingle(body.json[1].ToString()), Convert.ToSingle(body.json[2].ToString()));
        }
        else if (body.defaultValue != null)
        {
            return (Vector3)body.defaultValue;
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Unlike Vector3, elements are cast to long instead of parsed from text, so both components
    /// come out as whole numbers.
    /// </summary>
    public static implicit operator Vector2(AutoType body)
    {
        if (body.json != null)
        {
            return new Vector2((long)body.json[0], (long)body.json[1]);
        }
        else if (body.defaultValue != null)
        {
            return (Vector2)body.defaultValue;
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Expects a two-element array: the first element as long and the second as int, passed to
    /// INT's constructor.
    /// </summary>
    public static implicit operator INT(AutoType body)
    {
        if (body.json != null)
        {
            return new INT((long)body.json[0], (int)body.json[1]);
        }
        else if (body.defaultValue != null)
        {
            return (INT)body.defaultValue;
        }
        return INT.zero;
    }


    /// <summary>
    /// A default that is not a JsonData gives null through the as cast.
    /// </summary>
    public static implicit operator LitJson.JsonData(AutoType body)
    {
        if (body.json != null)
        {
            return body.json;
        }
        else if (body.defaultValue != null)
        {
            return body.defaultValue as JsonData;
        }
        return null;
    }
}
