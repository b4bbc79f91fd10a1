/*
 * Represents a large quantity as a float mantissa plus a unit that counts factors of 1000, with
 * arithmetic, comparison and short text output with a unit suffix. The constructor normalizes by
 * moving the number below 1000 and raising the unit. Addition, subtraction and < align the two
 * units by dividing the lower-unit number by 1000 per step, and then work on the mantissas.
 * Multiplication and division by a float fold the unit back into the value. The results are
 * rebuilt through the constructor.
 */
using UnityEngine;


/// <summary>
/// int类型,保留两位小数
/// </summary>
[System.Serializable]
public struct INT : System.IEquatable<INT>
{
    //最小分割值
    public const float kEpsilon = 1f;
    //存储大到一定一个量级就需要转换单位了
    public const float kNumberMaxValue = 1000;

    public float number;

    public EINTUnitType unit;

    public INT(float _number, EINTUnitType _unit)
        : this(_number, (int)_unit)
    { }
    public INT(float _number, int _unit = 0)
    {
        unit = (EINTUnitType)_unit;
        number = _number;
        // Only large values are normalized: new INT(1500) becomes 1.5 at unit 1, and 2500000
        // becomes 2.5 at unit 2. Values below 1000, including negatives, keep the unit they were
        // given.
        while (number >= kNumberMaxValue)
        {
            unit += 1;
            number /= kNumberMaxValue;
        }
    }

    /// <summary>
    /// 零,unit为0
    /// </summary>
    public static INT zero
    {
        get { return new INT(0, 0); }
    }
    /// <summary>
    /// 一,unit为0
    /// </summary>
    public static INT one
    {
        get { return new INT(1, 0); }
    }

    public static INT operator +(INT a, INT b)
    {
        // The struct operands are copies, so the loops below change only local values. Example:
        // 1.5 at unit 1 plus 700 at unit 0 turns 700 into 0.7, giving 2.2 at unit 1. The
        // constructor lifts any sum of 1000 or more to the next unit.
        if (a.unit == b.unit) return new INT(a.number + b.number, a.unit);

        //当unit高了
        if (a.unit > b.unit)
        {
            int newUnit = (int)a.unit;
            while (a.unit > b.unit)
            {
                //小的unit的number除以1000
                b.number /= kNumberMaxValue;
                //小的unit向上移动一级
                --a.unit;
            }
            return new INT(a.number + b.number, newUnit);
        }
        else//小的unit高了
        {
            int newUnit = (int)b.unit;
            while (b.unit > a.unit)
            {
                //小的unit的number除以1000
                a.number /= kNumberMaxValue;
                //小的unit向上移动一级
                --b.unit;
            }
            return new INT(a.number + b.number, newUnit);
        }
    }

    //-运算需要主动保证第一个参数是大于第二个参数
    public static INT operator -(INT biger, INT smaller)
    {
        // Results never go below zero: a smaller first operand yields INT.zero.
        if (biger < smaller) return INT.zero;

        if (biger.unit == smaller.unit)
        {
            INT newValue = new INT(biger.number - smaller.number, biger.unit);
            // Borrows down a unit when the difference drops below 1. Example: 1.2K - 1K = 0.2K,
            // stored as 200 with unit 0; a zero difference comes down to unit 0.
            while (newValue.number >= 0 && newValue.number < 1 && newValue.unit > 0)
            {
                newValue.number *= kNumberMaxValue;
                --newValue.unit;
            }
            return newValue;
        }
        else
        {
            if (biger.unit > smaller.unit)
            {
                int newUnit = (int)biger.unit;
                while (biger.unit > smaller.unit)
                {
                    smaller.number /= kNumberMaxValue;
                    --biger.unit;
                }
                INT newValue = new INT(biger.number - smaller.number, newUnit);
                // Example: 1 at unit 1 minus 500 at unit 0 turns 500 into 0.5 and leaves 0.5 at
                // unit 1. This loop then rewrites that as 500 at unit 0.
                while (newValue.number > 0 && newValue.number < 1 && newValue.unit > 0)
                {
                    newValue.number *= kNumberMaxValue;
                    --newValue.unit;
                }
                return newValue;
            }
            else
            {
                // Reached when the first operand has the lower unit but did not compare as
                // smaller.
                return INT.zero;//小的不能减大的
            }
        }
    }

    public static INT operator *(INT a, float b)
    {
        // The unit is folded back into the float one step at a time, and the unit counter rises
        // whenever the value passes 1000. Example: 2 at unit 1 times 3 gives 6, then 6000, which
        // is over 1000, so the result is 6 at unit 1. By the same steps, 0.5 at unit 1 times 1
        // gives 500 at unit 0.
        float oldValue = a.number * b;
        int _unit = 0;
        while (a.unit > 0)
        {
            oldValue *= kNumberMaxValue;
            a.unit--;
            if (oldValue > kNumberMaxValue)
            {
                oldValue /= kNumberMaxValue;
                _unit++;
            }
        }
        return new INT(oldValue, _unit);
    }

    public static INT operator /(INT a, float b)
    {
        // A zero divisor throws. Otherwise the unit is folded back the same way as in
        // multiplication.
        if (b.Equals(0)) throw new System.Exception("0不能做除数");
        float oldValue = a.number / b;
        int _unit = 0;
        while (a.unit > 0)
        {
            oldValue *= kNumberMaxValue;
            a.unit--;
            if (oldValue > kNumberMaxValue)
            {
                oldValue /= kNumberMaxValue;
                _unit++;
            }
        }
        return new INT(oldValue, _unit);
    }

    public static float operator /(INT a, INT b)
    {
        // A zero numerator returns 0 before the divisor check, so zero divided by zero gives 0.
        if (a.IsZero) return 0;
        if (b.number.Equals(0)) throw new System.Exception("0不能做除数");
        var res = a.number / b.number;

        // The ratio of the mantissas is rescaled by 1000 per unit of difference. Example: 3 at
        // unit 1 over 1.5 at unit 0 gives 2 times 1000, which is 2000.
        if (a.unit == b.unit)
            return res;
        if (a.unit < b.unit)
        {
            var dec = (int)b.unit - (int)a.unit;
            for (int i = 0; i < dec; i++)
                res /= kNumberMaxValue;
        }
        else
        {
            var dec = (int)a.unit - (int)b.unit;
            for (int i = 0; i < dec; i++)
                res *= kNumberMaxValue;
        }
        return res;
    }

    public static bool operator <(INT a, INT b)
    {
        if (a.unit == b.unit) return a.number < b.number;

        // Only one of the two loops runs, and it brings the higher unit down by shrinking the
        // other number. Example: 2 at unit 1 against 1500 at unit 0 compares 2 with 1.5.
        while (a.unit > b.unit)
        {
            b.number /= kNumberMaxValue;
            --a.unit;
        }
        while (a.unit < b.unit)
        {
            a.number /= kNumberMaxValue;
            --b.unit;
        }
        return a.number < b.number;
    }
    public static bool operator >(INT a, INT b)
    {
        // Built from < and ==, so it is false for equal values.
        return !(a < b) && !(a == b);
    }
    public static bool operator >=(INT a, INT b)
    {
        return a == b || a > b;
    }
    public static bool operator <=(INT a, INT b)
    {
        return a == b || a < b;
    }


    public static bool operator ==(INT a, INT b)
    {
        return a.Equals(b);
    }
    public static bool operator !=(INT a, INT b)
    {
        return !a.Equals(b);
    }

    public bool Equals(INT other)
    {
        // Compares the raw fields, so the same amount stored at two units, such as 0.5 at unit 1
        // and 500 at unit 0, is not equal.
        return unit == other.unit && number.Equals(other.number);
    }


    /// <summary>
    /// 先不计小数点后的位数
    /// </summary>
    /// <returns></returns>
    public float ToFloat()
    {
        if (number.Equals(0)) return 0;

        var res = number;
        // Example: 1.5 at unit 2 becomes 1500000.
        int decZero = (int)unit;
        while (decZero > 0)
        {
            res = res * kNumberMaxValue;
            decZero--;
        }
        return res;
    }

    public bool IsZero
    {
        get
        {
            return number.Equals(0);
        }
    }

    public override string ToString()
    {
        return string.Format("{0}{1}", number_text, unit_text);
    }
    private string number_text
    {
        get
        {
            // Digits are truncated, not rounded: 3.456 shows as 3.45, 45.67 as 45.6 and 123.9 as
            // 123. The N formats use the current culture's separators.
            if (number <= 10)
            {
                double newNumber = (System.Math.Truncate((System.Double)number * 100)) / 100;
                return string.Format("{0:N2}", newNumber);
            }
            else if (number < 100)
            {
                double newNumber = (System.Math.Truncate((System.Double)number * 10)) / 10;
                return string.Format("{0:N1}", newNumber);
            }
            else
            {
                double newNumber = System.Math.Truncate(number);
                return string.Format("{0:N0}", newNumber);
            }
        }
    }
    private string unit_text
    {
        get
        {
            switch (unit)
            {
                case EINTUnitType.None:
                    return "";
                case EINTUnitType.K:
                    return "K";
                case EINTUnitType.M:
                    return "M";
                case EINTUnitType.B:
                    return "B";
                case EINTUnitType.T:
                    return "T";
                default:
                    // Units past the named ones get letter codes built by calcUnitText.
                    return calcUnitText();
            }
        }
    }
    private string calcUnitText()
    {
        int num = (int)unit - 5;
        if (num < 0) throw new System.Exception("调用错误,只允许unit>4时调用");
        // Letters cycle every 26 units and grow one character longer per cycle. Unit 5 gives "AA",
        // unit 6 gives "BB", and unit 31 gives "AAA".
        char kuo = (char)(num % 26 + 65);
        int ceng = ((num / 26) + 2);
        return new string(kuo, ceng);
    }
}
