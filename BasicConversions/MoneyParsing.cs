/*
 * Reads ClsCulture-formatted amounts as numbers: ChangeValueToDecimal strips thousands separators
 * and spaces, and Convert.ToDecimal parses the rest with the current culture.
 */
using System;

namespace BasicConversions;

public static class MoneyParsing
{
    public static string ChangeValueToDecimal(string sValue)
    {
        if (string.IsNullOrWhiteSpace(sValue)) return sValue;
        if (sValue == "-") return "0" + ClsCulture.CDecimalsSeparator + "00";

        return sValue.Replace(ClsCulture.CThousandsSeparator.ToString(), "").Replace(" ", "");
    }

    /// <summary>
    /// Non-numeric text makes Convert.ToDecimal throw FormatException.
    /// </summary>
    public static decimal ConvertToDecimal(string sValue)
    {
        if (string.IsNullOrWhiteSpace(sValue)) return 0M;
        if (sValue == "-") return 0M;

        return Convert.ToDecimal(ChangeValueToDecimal(sValue));
    }

    public static string ToInt(decimal dValue)
    {
        return Convert.ToString((int)dValue);
    }

    public static int ToInt(string sValue)
    {
        if (string.IsNullOrEmpty(sValue)) return 0;

        // The cast truncates toward zero: -2.7 gives -2.
        return (int)ConvertToDecimal(sValue);
    }

    public static bool IsDecimal(string sValue)
	{
		decimal result;
		return decimal.TryParse(sValue, out result);
	}
}
