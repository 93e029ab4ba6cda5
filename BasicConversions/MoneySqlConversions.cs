/*
 * Converts amounts between ClsCulture display text and SQL text that uses '.' as the decimal point
 * and has no grouping. The Change pair return blank input unchanged and map a lone "-" to zero;
 * the Convert pair return an empty string for both.
 */
namespace BasicConversions;

public static class MoneySqlConversions
{
	public static string ChangeDecimalToSQL(string sValue)
	{
        if (string.IsNullOrWhiteSpace(sValue)) return sValue;
        // A lone minus maps to "0.00" here, while ConvertToSQL maps it to an empty string.
        if (sValue == "-") return "0.00";

        // With ',' as decimal and ' ' as thousands separator, "1 234,5" becomes "1234.5".
        return sValue.Replace(" ", "").Replace(ClsCulture.CThousandsSeparator.ToString(), "").Replace(ClsCulture.CDecimalsSeparator, '.');
    }

	public static string ChangeSQLToDecimal(string sValue)
	{
        if (string.IsNullOrWhiteSpace(sValue)) return sValue;
        if (sValue == "-") return "0" + ClsCulture.CDecimalsSeparator + "00";

        return sValue.Replace('.', ClsCulture.CDecimalsSeparator);
    }

	public static string ConvertToSQL(string sValue)
	{
        if (string.IsNullOrWhiteSpace(sValue)) return string.Empty;
        if (sValue == "-") return string.Empty;

        return MoneyParsing.ChangeValueToDecimal(sValue).Replace(ClsCulture.CDecimalsSeparator, '.');
    }

	public static string ConvertFromSQL(string sValue)
	{
        if (string.IsNullOrWhiteSpace(sValue)) return string.Empty;
        if (sValue == "-") return string.Empty;

        return sValue.Replace('.', ClsCulture.CDecimalsSeparator);
    }
}
