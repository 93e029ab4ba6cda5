using System;
using System.Text.RegularExpressions;

namespace BasicConversions;

/// <summary>
/// Handles durations written as hours:minutes.
/// </summary>
public static class TimeConversions
{
    public static string PrepareText(string sText)
    {
        if (string.IsNullOrEmpty(sText)) return string.Empty;

        // Whitespace is removed first, so "1 2 : 30" matches as "12:30"; only the first match is
        // kept.
        Match match = Regex.Match(Regex.Replace(sText, @"\s+", ""), @"[0-9]+[:][0-9]+");

        if (!match.Success) return string.Empty;

        return match.Value;
    }

    /// <summary>
    /// Minutes carry into hours: 1:45 plus 0:30 gives 75 minutes, so the result is 2:15.
    /// </summary>
    public static string Add(string sG1, string sG2)
    {
        string[] parts1 = sG1.Split(':');
        string[] parts2 = sG2.Split(':');

        decimal h1 = MoneyParsing.ConvertToDecimal(parts1[0]);
        decimal h2 = MoneyParsing.ConvertToDecimal(parts2[0]);

        decimal m1 = MoneyParsing.ConvertToDecimal(parts1[1]);
        decimal m2 = MoneyParsing.ConvertToDecimal(parts2[1]);

        string h = Convert.ToString((int)(h1 + h2 + ((m1 + m2) / 60)));
        string m = Convert.ToString((int)((m1 + m2) % 60));

        if (m.Length < 2) m = "0" + m;

        return h + ":" + m;
    }

    public static bool IsZero(string sG)
    {
        string[] parts = sG.Split(':');
        decimal h = MoneyParsing.ConvertToDecimal(parts[0]);
        decimal m = MoneyParsing.ConvertToDecimal(parts[1]);

        return (h == 0 && m == 0);
    }

    public static decimal ConvertToDecimal(string sG)
    {
        string[] parts = sG.Split(':');
        decimal h = MoneyParsing.ConvertToDecimal(parts[0]);
        decimal m = MoneyParsing.ConvertToDecimal(parts[1]);

        // Minutes become a fraction of an hour: 1:30 gives 1 + 50 / 100 = 1,5.
        return h + (m * 100 / 60) / 100;
    }

    /// <summary>
    /// Reverse of ConvertToDecimal: 1,5 gives fraction "5", that is 5 / 10 of an hour, so 30 minutes
    /// and the result "0001:30" once padded.
    /// </summary>
    public static string ConvertToString(decimal dG)
    {
        string sValue = dG.ToString().Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",");
        string[] parts;

        if (sValue.IndexOf(',') != -1)
            parts = sValue.Split(',');
        else
            parts = new string[] { sValue, "0" };

        // Only three fraction digits are kept; they are scaled by their count, so "1" is a tenth
        // (6 minutes) and "05" five hundredths (3 minutes). The cut digits can leave a whole minute
        // just short ("333" of 20 minutes gives 19,98), so the minutes are rounded to a tenth first.
        if (parts[1].Length > 3) parts[1] = parts[1].Substring(0, 3);
        string h = parts[0];
        string m = Convert.ToString((int)Math.Round(Convert.ToDecimal(parts[1]) * 60 / (decimal)Math.Pow(10, parts[1].Length), 1));

        // Hours are zero-padded to four digits.
        if (h.Length == 1) h = "000" + h;
        else if (h.Length == 2) h = "00" + h;
        else if (h.Length == 3) h = "0" + h;

        if (m.Length == 0) m = "00";
        else if (m.Length == 1) m = "0" + m;

        return h + ":" + m;
    }
}
