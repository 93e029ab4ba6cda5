/*
 * Rounds money amounts given as decimals or as ClsCulture-formatted text, by two rules. Round and
 * RoundToDecimal use Math.Round, which sends ties to the even digit. RoundToMoney cuts the digit
 * string and rounds ties away from zero. The string overloads round only when the text has more
 * than iDecimalPlaces characters after the decimal separator, report that through bTextChange, and
 * parse with MoneyParsing. Most other overloads supply ClsCulture.IDecimalPlaces or convert
 * between string and decimal.
 */
using System;

namespace BasicConversions;

public static class MoneyRounding
{
	public static decimal RoundToDecimal(string sValue, int iDecimalPlaces)
	{
        if (string.IsNullOrWhiteSpace(sValue)) return 0M;
        if (sValue == "-") return 0M;

        return Convert.ToDecimal(Round(MoneyParsing.ChangeValueToDecimal(sValue), iDecimalPlaces));
    }

	public static decimal RoundToMoney(string sValue, int iDecimalPlaces)
	{
        if (string.IsNullOrWhiteSpace(sValue)) return 0M;
        if (sValue == "-") return 0M;

        return Convert.ToDecimal(RoundToMoney(MoneyParsing.ConvertToDecimal(sValue), iDecimalPlaces));
    }

    public static decimal RoundToMoney(decimal dValue)
    {
        return RoundToMoney(dValue, ClsCulture.IDecimalPlaces);
    }

    public static decimal RoundToDecimal(string sValue)
	{
        return RoundToDecimal(sValue, ClsCulture.IDecimalPlaces);
    }

    public static decimal RoundToMoney(string sValue)
    {
        return RoundToMoney(sValue, ClsCulture.IDecimalPlaces);
    }

    /// <summary>
    /// Goes through the text form, so dValue is rounded only when its formatted fraction is longer
    /// than iDecimalPlaces.
    /// </summary>
    public static decimal RoundToDecimal(decimal dValue, int iDecimalPlaces)
	{
		return Convert.ToDecimal(Round(dValue, iDecimalPlaces));
	}

    public static decimal RoundToDecimal(decimal dValue)
	{
        return RoundToDecimal(dValue, ClsCulture.IDecimalPlaces);
	}

    public static string Round(string sValue, int iDecimalPlaces, ref bool bTextChange)
	{
        if (string.IsNullOrEmpty(sValue)) return sValue;

        bTextChange = false;
		string sTmp = sValue;

		// When there is no separator, LastIndexOf gives -1 and the count becomes the whole length.
		// So "12345" at 2 places also goes through Math.Round, which leaves 12345 but sets
		// bTextChange.
		if (sTmp.Length - 1 - sTmp.LastIndexOf(ClsCulture.CDecimalsSeparator) > iDecimalPlaces)
		{
			// Ties go to even: "2,345" gives 2,34 and "2,355" gives 2,36.
			sTmp = Math.Round(MoneyParsing.ConvertToDecimal(sTmp), iDecimalPlaces).ToString();
			bTextChange = true;
		}

		return sTmp;
	}

    public static string RoundToMoney(string sValue, int iDecimalPlaces, ref bool bTextChange)
    {
        if (string.IsNullOrEmpty(sValue)) return sValue;

        bTextChange = false;
        string sTmp = sValue;

        if (sTmp.Length - 1 - sTmp.LastIndexOf(ClsCulture.CDecimalsSeparator) > iDecimalPlaces)
        {
            sTmp = RoundToMoney(MoneyParsing.ConvertToDecimal(sTmp), iDecimalPlaces).ToString();
            bTextChange = true;
        }

        return sTmp;
    }

    /// <summary>
    /// Works on the text of dValue and looks only for ','; text without it returns dValue as is.
    /// Only the first dropped digit decides: at 2 places 2,3449 gives 2,34 and 2,345 gives 2,35.
    /// The sign stays in the head, so -2,345 gives -2,35.
    /// </summary>
    public static decimal RoundToMoney(decimal dValue, int iDecimalPlaces)
    {
        string sTmp = dValue.ToString();

        if (sTmp.IndexOf(',') > -1)
        {
            string[] parts = sTmp.Split(',');

            string sHead = parts[0];
            string sTail = parts[1];

            if (sTail.Length > iDecimalPlaces)
            {
                string sResultTail = sTail.Substring(0, iDecimalPlaces);

                // int.Parse drops leading zeros, so the PadLeft that follows turns "04" plus one
                // back into "05" rather than "5".
                if (int.Parse(sTail.Substring(iDecimalPlaces, 1)) >= 5)
                    sResultTail = Convert.ToString(int.Parse(sResultTail) + 1).PadLeft(iDecimalPlaces, '0');

                string sResult = "";

                // A tail that overflows, such as 99 + 1 = 100 at two places, carries into the
                // integer part away from zero: 1,995 becomes 2,00 and -2,996 becomes -3,00.
                if (int.Parse(sResultTail) < Math.Pow(10, iDecimalPlaces))
                    sResult = sHead + "," + sResultTail;
                else
                {
                    sResult = MoneyFormatting.AddZeros(Convert.ToString(sHead.StartsWith("-") ? long.Parse(sHead) - 1 : long.Parse(sHead) + 1));
                }

                return Convert.ToDecimal(sResult);
            }

            return dValue;
        }

        return dValue;
    }

    public static string Round(string sValue, int iDecimalPlaces)
	{
        bool bTextChange = false;
		return Round(sValue, iDecimalPlaces, ref bTextChange);
	}

	public static string Round(string sValue)
	{
        bool bTextChange = false;
		return Round(sValue, ClsCulture.IDecimalPlaces, ref bTextChange);
	}

	public static string Round(decimal dValue)
	{
        bool bTextChange = false;
		return Round(dValue.ToString(), ClsCulture.IDecimalPlaces, ref bTextChange);
	}

	public static string Round(decimal dValue, int iDecimalPlaces)
	{
        bool bTextChange = false;
		return Round(dValue.ToString(), iDecimalPlaces, ref bTextChange);
	}

    /// <summary>
    /// Rounds ties to even through the text form, then parses the result back.
    /// </summary>
    public static decimal DRound(decimal dValue)
	{
        bool bTextChanged = false;
		return MoneyParsing.ConvertToDecimal(Round(dValue.ToString(), ClsCulture.IDecimalPlaces, ref bTextChanged));
	}

    public static decimal DRound(string sValue)
	{
        bool bTextChanged = false;
		return MoneyParsing.ConvertToDecimal(Round(sValue, ClsCulture.IDecimalPlaces, ref bTextChanged));
	}

    public static string Round(string sValue, char cDecimalsSeparator, int iDecimalPlaces, ref bool bTextChange)
    {
        bTextChange = false;
        string sTmp = sValue;

        if (sTmp.Length - 1 - sTmp.LastIndexOf(cDecimalsSeparator) > iDecimalPlaces)
        {
            sTmp = Math.Round(MoneyParsing.ConvertToDecimal(sTmp), iDecimalPlaces).ToString();
            bTextChange = true;
        }

        return sTmp;
    }

    public static string Round(string sValue, ref bool bTextChange)
    {
        return Round(sValue, ClsCulture.CDecimalsSeparator, ClsCulture.IDecimalPlaces, ref bTextChange);
    }

    /// <summary>
    /// Rounds to whole units with ties to even, so "6,5" gives "6" and "7,5" gives "8", then cuts
    /// off any fraction still left at the separator.
    /// </summary>
    public static string RoundToInt(string sValue)
    {
        string sRes = Round(sValue, 0);

        if (sRes.IndexOf(ClsCulture.CDecimalsSeparator) != -1)
            sRes = sRes.Substring(0, sRes.IndexOf(ClsCulture.CDecimalsSeparator));

        return sRes;
    }
}
