using System;
using System.Globalization;

/// <summary>
/// 大数：金币、价格和奖励用的数值，显示时带单位 K、M、B、T，之后是 aa、ab……
/// 传入存档键时，每次变化都写入 LocalSave。
/// </summary>
public class BigNumber
{
    private static readonly string[] UNITS = { "", "K", "M", "B", "T" };

    private double value;
    private string saveKey;

    public BigNumber()
    {
    }

    public BigNumber(double number)
    {
        value = number;
    }

    public BigNumber(BigNumber other)
    {
        value = other.value;
    }

    /// <summary>
    /// With a key the number is loaded from LocalSave (number when nothing is saved) and saved on
    /// every change; a null key gives a plain number.
    /// </summary>
    public BigNumber(string saveKey, double number)
    {
        this.saveKey = saveKey;
        value = number;
        if (saveKey != null)
        {
            string saved = LocalSave.GetString(saveKey, null);
            if (!string.IsNullOrEmpty(saved))
            {
                value = double.Parse(saved, CultureInfo.InvariantCulture);
            }
        }
    }

    private void SetValue(double number)
    {
        value = number;
        if (saveKey != null)
        {
            LocalSave.SetString(saveKey, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }

    public BigNumber Times(double mul)
    {
        SetValue(value * mul);
        return this;
    }

    public BigNumber SetNumber(BigNumber other)
    {
        SetValue(other.value);
        return this;
    }

    public BigNumber SetNumber(double number)
    {
        SetValue(number);
        return this;
    }

    public void Add(BigNumber other)
    {
        SetValue(value + other.value);
    }

    public void Minus(BigNumber other)
    {
        SetValue(value - other.value);
    }

    public void ResetBigNum(double number = 0)
    {
        SetValue(number);
    }

    /// <summary> Strictly bigger: equal numbers give false. </summary>
    public bool IsBiggerThan(BigNumber other)
    {
        return value > other.value;
    }

    public bool IsBiggerAndNotEquals(BigNumber other)
    {
        return value > other.value;
    }

    public double TurnToDouble()
    {
        return value;
    }

    public static BigNumber operator +(BigNumber a, BigNumber b) => new BigNumber(a.value + b.value);
    public static BigNumber operator -(BigNumber a, BigNumber b) => new BigNumber(a.value - b.value);
    public static BigNumber operator *(BigNumber a, double b) => new BigNumber(a.value * b);
    public static BigNumber operator /(BigNumber a, BigNumber b) => new BigNumber(a.value / b.value);
    public static bool operator >(BigNumber a, BigNumber b) => a.value > b.value;
    public static bool operator <(BigNumber a, BigNumber b) => a.value < b.value;
    public static bool operator >=(BigNumber a, BigNumber b) => a.value >= b.value;
    public static bool operator <=(BigNumber a, BigNumber b) => a.value <= b.value;

    /// <summary> Two decimals with a unit: 2.5, 1.23K, 45.6M. </summary>
    public override string ToString()
    {
        return Format(2, 2);
    }

    /// <summary> Whole numbers below 1000, two decimals with a unit above: 999, 1.23K. </summary>
    public string ToRoundString()
    {
        return Format(0, 2);
    }

    /// <summary> Three significant digits: 1.23K, 12.3K, 123K, 12.5. </summary>
    public string To3LengthString()
    {
        return Format(-1, -1);
    }

    /// <summary>
    /// The number in units of 1000 with its unit name, cut (not rounded) to the given decimals
    /// below and above 1000; -1 keeps three significant digits.
    /// </summary>
    private string Format(int smallDecimals, int unitDecimals)
    {
        double abs = Math.Abs(value);
        int unit = 0;
        while (abs >= 1000 && unit < UNITS.Length + 26 * 26)
        {
            abs /= 1000;
            unit++;
        }
        int decimals = unit == 0 ? smallDecimals : unitDecimals;
        if (decimals < 0)
        {
            decimals = abs >= 100 ? 0 : abs >= 10 ? 1 : 2;
        }
        double scale = Math.Pow(10, decimals);
        double cut = Math.Floor(abs * scale * (1 + 1e-6)) / scale;
        string number = cut.ToString("0." + new string('#', Math.Max(decimals, 1)), CultureInfo.InvariantCulture);
        return (value < 0 && cut > 0 ? "-" : "") + number + UnitName(unit);
    }

    private static string UnitName(int unit)
    {
        if (unit < UNITS.Length)
        {
            return UNITS[unit];
        }
        int index = unit - UNITS.Length;
        return string.Concat((char)('a' + index / 26), (char)('a' + index % 26));
    }
}
