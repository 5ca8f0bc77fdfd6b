using System.Globalization;

public static class AppUtils
{
    /// <summary>
    /// With group set, digits are grouped in threes with commas: 1234567 gives "1,234,567".
    /// </summary>
    public static string FormatMoney(long money, bool group)
    {
        return money.ToString(group ? "#,0" : "0", CultureInfo.InvariantCulture);
    }
}
