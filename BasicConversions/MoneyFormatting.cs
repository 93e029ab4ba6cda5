/*
 * Turns numeric text into display strings that use the decimal and thousands separators from
 * ClsCulture. PrepareText cuts typed text down to its first number. AddSeparator and
 * AddSeparatorMoney then do three steps in order: they round through MoneyRounding, insert group
 * separators with AddThousandsSeparator and pad the fraction with AddZeros. The NoGrouping
 * variants take an explicit decimal separator, round and optionally pad, but never group. Most
 * overloads only supply ClsCulture defaults or call decimal.ToString() and forward, and the ref
 * flags report whether rounding or padding altered the text.
 */
using System;
using System.Text.RegularExpressions;

namespace BasicConversions;

public static class MoneyFormatting
{
    /// <summary>
    /// With ',' as decimal and ' ' as thousands separator, "-1 234.5" at 2 places becomes "-1234,5"
    /// and then "-1 234,50". Text holding no digit gives an empty string.
    /// </summary>
    public static string PrepareText(string sText, int iDecimalPlaces, bool bMinusEnebled)
    {
        if (string.IsNullOrEmpty(sText)) return string.Empty;

        // Thousands separators are stripped only when a decimal separator is present too, so
        // "1.234,5" (',' decimal, '.' thousands) becomes "1234,5". Otherwise they stay, and if the
        // thousands separator is ',' or '.', the next step turns it into the decimal separator.
        if (sText.Contains(ClsCulture.CDecimalsSeparator.ToString())
            && sText.Contains(ClsCulture.CThousandsSeparator.ToString()))
        {
            sText = sText.Replace(ClsCulture.CThousandsSeparator.ToString(), "");
        }

        sText = sText.Replace(',', ClsCulture.CDecimalsSeparator)
            .Replace('.', ClsCulture.CDecimalsSeparator);

        // The pattern allows an optional minus, integer digits, at most one separator and at least
        // one digit. The separator is escaped because it may be a regex metacharacter such as '.'.
        string sPattern = $@"\-?[0-9]*\{ClsCulture.CDecimalsSeparator}?[0-9]+";

        if (!bMinusEnebled)
            sPattern = $@"[0-9]*\{ClsCulture.CDecimalsSeparator}?[0-9]+";

        // Whitespace is removed first so that grouping spaces do not split the number. Only the
        // first match is used, so anything after the first number is ignored.
        var matches = Regex.Matches(Regex.Replace(sText, @"\s+", ""), sPattern);

        if (matches == null) return string.Empty;
        if (matches.Count < 1) return string.Empty;

        return AddSeparator(matches[0].Value, iDecimalPlaces);
    }

    /// <summary>
    /// Removes the trailing zeros of the fraction, and the separator once none is left; text
    /// without the culture decimal separator comes back unchanged.
    /// </summary>
    public static string TrimZiros(string sWartosc)
    {
        if (string.IsNullOrEmpty(sWartosc)) return sWartosc;
        if (!sWartosc.Contains(ClsCulture.CDecimalsSeparator.ToString())) return sWartosc;

        return sWartosc.TrimEnd('0').TrimEnd(ClsCulture.CDecimalsSeparator);
    }
	
	/// <summary>
	/// Rounding uses Math.Round, which sends ties to the even digit. For example, "1234,567" at 2
	/// places becomes "1234,57", then "1 234,57", and bTextChange is true. Inserting group
	/// separators alone never sets the flag.
	/// </summary>
	public static string AddSeparator(string sValue, int iDecimalPlaces, ref bool bTextChange)
	{
        bool bRoundedChanged = false;
		bool bZerosChanged = false;
		
        sValue = AddZeros(
			AddThousandsSeparator(MoneyRounding.Round(sValue, iDecimalPlaces, ref bRoundedChanged), false), 
				iDecimalPlaces, ref bZerosChanged);

		bTextChange = bRoundedChanged | bZerosChanged;
		return sValue;
	}

    /// <summary>
    /// Same pipeline, but it rounds ties away from zero: "2,345" at 2 places gives "2,35" here and
    /// "2,34" through AddSeparator.
    /// </summary>
    public static string AddSeparatorMoney(string sValue, int iDecimalPlaces, ref bool bTextChange)
    {
        bool bRoundedChanged = false;
        bool bZerosChanged = false;

        sValue = AddZeros(
            AddThousandsSeparator(MoneyRounding.RoundToMoney(sValue, iDecimalPlaces, ref bRoundedChanged), false),
                iDecimalPlaces, ref bZerosChanged);

        bTextChange = bRoundedChanged | bZerosChanged;
        return sValue;
    }

    public static string AddSeparator(string sValue, int iDecimalPlaces)
    {
        bool bRoundedChanged = false;
		return AddSeparator(sValue, iDecimalPlaces, ref bRoundedChanged);
    }
    
	public static string AddSeparator(string sValue)
    {
		bool bRoundedChanged = false;
        return AddSeparator(sValue, ClsCulture.IDecimalPlaces, ref bRoundedChanged);
    }
        
	public static string AddSeparator(decimal dValue)
    {
        // decimal.ToString() uses the current culture, so its decimal point must equal
        // ClsCulture.CDecimalsSeparator for the later steps to find the fraction.
        return AddSeparator(dValue.ToString());
    }

    public static string AddSeparatorMoney(string sValue, int iDecimalPlaces)
    {
        bool bRoundedChanged = false;
        return AddSeparatorMoney(sValue, iDecimalPlaces, ref bRoundedChanged);
    }

    /// <summary>
    /// Sums the arguments with MoneyParsing.ConvertToDecimal, where blank text and a lone "-" count
    /// as 0, then formats the total as money.
    /// </summary>
    public static string AddSeparatorMoney(params string[] sValue)
    {
        bool bRoundedChanged = false;
        decimal dSuma = 0M;

        foreach (var value in sValue)
        {
            dSuma += MoneyParsing.ConvertToDecimal(value);
        }

        return AddSeparatorMoney(dSuma.ToString(), ClsCulture.IDecimalPlaces, ref bRoundedChanged);
    }

    public static string AddSeparatorMoney(decimal dValue)
    {
        return AddSeparatorMoney(dValue.ToString());
    }

    public static string AddSeparator(decimal dValue, int iDecimalPlaces)
    {
        return AddSeparator(dValue.ToString(), iDecimalPlaces);
    }

    /// <summary>
    /// Pads the fraction to at least iDecimalPlaces digits and never shortens it. Text without a
    /// separator gets one first, so "12" at 2 places becomes "12,00". Null or empty text becomes
    /// "0", the separator and exactly two zeros, whatever iDecimalPlaces is.
    /// </summary>
    public static string AddZeros(string sValue, int iDecimalPlaces, ref bool bTextChange)
    {
        bTextChange = false;

        if (!string.IsNullOrWhiteSpace(sValue))
        {
            if (sValue.LastIndexOf(ClsCulture.CDecimalsSeparator) == -1)
            {
                sValue += Convert.ToString(ClsCulture.CDecimalsSeparator);
                bTextChange = true;
            }

            // Counts the digits after the last separator: for "12,5" that is 4 - 1 - 2 = 1, so at
            // 2 places one "0" is appended.
            if (sValue.Length - 1 - sValue.LastIndexOf(ClsCulture.CDecimalsSeparator) < iDecimalPlaces)
            {
                while (sValue.Length - 1 - sValue.LastIndexOf(ClsCulture.CDecimalsSeparator) < iDecimalPlaces)
                {
                    sValue += "0";
                    if (!bTextChange) bTextChange = true;
                }
            }
        }
        else
        {
            sValue = sValue + "0" + Convert.ToString(ClsCulture.CDecimalsSeparator) + "00";
            bTextChange = true;
        }

        return sValue;
    }

    public static string AddZeros(string sValue, ref bool bTextChange)
    {
        return AddZeros(sValue, ClsCulture.IDecimalPlaces, ref bTextChange);
    }

    public static string AddZeros(string sValue)
    {
        bool bTextChange = false;
        return AddZeros(sValue, ClsCulture.IDecimalPlaces, ref bTextChange);
    }

    /// <summary>
    /// The fraction check and padding use cDecimalsSeparator, but parsing during rounding still
    /// goes through MoneyParsing, which strips ClsCulture's thousands separator and reads with
    /// Convert.ToDecimal.
    /// </summary>
    public static string AddSeparatorNoGrouping(string sValue, char cDecimalsSeparator, int iDecimalPlaces, bool bAddZeros, ref bool bTextChange)
    {
        bool bRoundedChanged = false;
        bool bZerosChanged = false;

        string sTmp = MoneyRounding.Round(sValue, cDecimalsSeparator, iDecimalPlaces, ref bRoundedChanged);

        if (bAddZeros)
        {
            sTmp = AddZeros(sTmp, cDecimalsSeparator, iDecimalPlaces, ref bZerosChanged);
        }

        bTextChange = bRoundedChanged | bZerosChanged;

        return sTmp;
    }

    public static string AddSeparatorNoGrouping(string sValue, char cDecimalsSeparator, int iDecimalPlaces, bool bAddZeros)
    {
        bool bRoundedChanged = false;
        return AddSeparatorNoGrouping(sValue, cDecimalsSeparator, iDecimalPlaces, bAddZeros, ref bRoundedChanged);
    }

    public static string AddSeparatorNoGrouping(string sValue, int iDecimalPlaces, bool bAddZeros)
    {
        bool bRoundedChanged = false;
        return AddSeparatorNoGrouping(sValue, ClsCulture.CDecimalsSeparator, iDecimalPlaces, bAddZeros, ref bRoundedChanged);
    }

    public static string AddSeparatorNoGrouping(string sValue, bool bAddZeros)
    {
        bool bRoundedChanged = false;
        return AddSeparatorNoGrouping(sValue, ClsCulture.CDecimalsSeparator, ClsCulture.IDecimalPlaces, bAddZeros, ref bRoundedChanged);
    }

    public static string AddSeparatorNoGrouping(decimal dValue, bool bAddZeros)
    {
        return AddSeparatorNoGrouping(dValue.ToString(), bAddZeros);
    }

    public static string AddSeparatorNoGrouping(decimal dValue, int iDecimalPlaces, bool bAddZeros)
    {
        return AddSeparatorNoGrouping(dValue.ToString(), iDecimalPlaces, bAddZeros);
    }

    public static string AddZeros(string sValue, char cDecimalsSeparator, int iDecimalPlaces, ref bool bTextChange)
    {
        bTextChange = false;

        if (!string.IsNullOrWhiteSpace(sValue))
        {
            if (sValue.LastIndexOf(cDecimalsSeparator) == -1)
            {
                sValue += Convert.ToString(cDecimalsSeparator);
                bTextChange = true;
            }

            if (sValue.Length - 1 - sValue.LastIndexOf(cDecimalsSeparator) < iDecimalPlaces)
            {
                while (sValue.Length - 1 - sValue.LastIndexOf(cDecimalsSeparator) < iDecimalPlaces)
                {
                    sValue += "0";
                    if (!bTextChange) bTextChange = true;
                }
            }
        }
        else
        {
            sValue = sValue + "0" + Convert.ToString(cDecimalsSeparator) + "00";
            bTextChange = true;
        }

        return sValue;
    }

    /// <summary>
    /// The character class has no minus, so the sign is dropped: with ',' as separator, "-1 234.5"
    /// yields "1234,5", which becomes "1234,50" when padded to 2 places.
    /// </summary>
    public static string PrepareText(string sText, int iDecimalPlaces, char cDecimalsSeparator, bool bAddZeros)
    {
        if (string.IsNullOrEmpty(sText)) return string.Empty;

        sText = sText.Replace(',', cDecimalsSeparator).Replace('.', cDecimalsSeparator);

        var sRes = Regex.Replace(sText, @"\s+", "");
        Match oMatch = Regex.Match(sRes, $@"[0-9\{cDecimalsSeparator}]+");

        if (!oMatch.Success) return string.Empty;

        return AddSeparatorNoGrouping(oMatch.Value, cDecimalsSeparator, iDecimalPlaces, bAddZeros);
    }

    /// <summary>
    /// Rebuilds the integer part from right to left, putting ClsCulture.CThousandsSeparator after
    /// every three digits, then puts back the leading minus and the fraction from the last decimal
    /// separator unchanged. With bIsFokus false, "-1234567,89" becomes "-1 234 567,89" (' ' as
    /// thousands separator).
    /// </summary>
    public static string AddThousandsSeparator(string sValue, bool bIsFokus)
    {
        bool bIsMinus = false;

        string sVal = sValue;

        if (!string.IsNullOrEmpty(sVal) && sValue[0] == '-')
        {
            bIsMinus = true;
            sVal = sVal.Substring(1);
        }

        string sTail = string.Empty;
        string sResult = string.Empty;

        int iMax = 0;

        // A lone "-" or blank text comes back as given.
        if (string.IsNullOrWhiteSpace(sVal)) return sValue;

        iMax = sVal.Length - 1;

        // Moves the fraction, separator included, into sTail. iMax ends on the last integer digit,
        // or at -1 for text such as ",5".
        if (sVal.IndexOf(ClsCulture.CDecimalsSeparator) != -1)
        {
            while (sVal[iMax] != ClsCulture.CDecimalsSeparator)
            {
                sTail = Convert.ToString(sVal[iMax]) + sTail;
                iMax--;
            }
            sTail = Convert.ToString(sVal[iMax]) + sTail;
            iMax--;
        }

        // j numbers the characters of the current group. At 4, the current character starts a new
        // group and the separator goes after it.
        int j = 0;

        for (int i = iMax; i >= 0; i--)
        {
            j++;
            if (sVal[i] == ClsCulture.CThousandsSeparator)
            {
                // An existing separator is kept where a new one would go, so "1 234" is not
                // doubled. j = 0 lets the next digit count as 1. Any other separator is dropped.
                if (j == 4)
                {
                    sResult = Convert.ToString(sVal[i]) + sResult;
                    j = 0;
                }
            }
            else if (j == 4)
            {
                sResult = Convert.ToString(sVal[i])
                    + Convert.ToString(ClsCulture.CThousandsSeparator) + sResult;
                if (!bIsFokus) j = 1; else j = 0;
            }
            else sResult = Convert.ToString(sVal[i]) + sResult;
        }

        if (!bIsMinus) return sResult + sTail;

        return "-" + sResult + sTail;
    }

    public static string AddThousandsSeparator(string sValue)
    {
        return AddThousandsSeparator(sValue, false);
    }
}
