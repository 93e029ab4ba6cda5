/*
 * Converts money amounts between typed text, display text grouped with ClsCulture's separators,
 * SQL-style text with a dot, and decimal values. PrepareText pulls the first number out of free
 * text and hands it to AddSeparator. AddSeparator and AddSeparatorMoney then round, insert
 * thousands marks and pad zeros, in that order. Parsing goes the other way: ChangeValueToDecimal
 * strips grouping and spaces, and Convert.ToDecimal reads what is left under the current culture.
 * Round uses Math.Round, while RoundToMoney rounds half away from zero digit by digit, and many
 * overloads only fill in ClsCulture.IDecimalPlaces or drop the bTextChange flag.
 */
using System;
using System.Text.RegularExpressions;

namespace BasicConversions
{
    /// <summary>
    /// Holds no fields of its own; the ClsCulture fields are read on each call, so changing a
    /// separator there changes later parsing and formatting too.
    /// </summary>
    public static class MoneyConversions
    {
        /// <summary>
        /// Przygotowuje tekst do konwersji na string
        /// </summary>
        public static string PrepareText(string sText, int iDecimalPlaces, bool bMinusEnebled)
        {
            // Null or empty input yields an empty string.
            if (string.IsNullOrEmpty(sText))
                return string.Empty;

            //jezeli miejsce po przecinku ukodowane jest przez przecinek i przez kropke to zmieniamy separator tysięcy
            if (sText.Contains(string.Empty + ClsCulture.CDecimalsSeparator) && sText.Contains(string.Empty + ClsCulture.CThousandsSeparator))
            {
                // Grouping marks must go first because the next step turns every ',' and '.' into
                // the decimal mark, so '1.234,56' becomes '1234,56' here rather than '1,234,56'.
                sText = sText.Replace(string.Empty + ClsCulture.CThousandsSeparator, "");
            }

            //przypisujemy wszytskie separatory dziesietne do jednej wartosci
            sText = sText.Replace(',', ClsCulture.CDecimalsSeparator).Replace('.', ClsCulture.CDecimalsSeparator);

            //wzorzec dla mozliwego tekstu
            string sPattern = @"\-?[0-9]*\" + ClsCulture.CDecimalsSeparator + @"?[0-9]+";
            // Both patterns escape the decimal mark, allow an empty integer part such as ',5', and
            // need at least one trailing digit. With bMinusEnebled false a leading '-' is left out
            // of the match, so '-5,5' gives '5,5'.
            if (!bMinusEnebled)
                sPattern = @"[0-9]*\" + ClsCulture.CDecimalsSeparator + @"?[0-9]+";

            //logika usuwania wszystkich liter odwrócona, na wszelki wypadek usunięcie białych znaków
            MatchCollection mMatchCollection = Regex.Matches(Regex.Replace(sText, @"\s+", ""), sPattern);
            if (mMatchCollection == null)
                return string.Empty;

            // Text with no digits gives an empty string rather than zero, and of several numbers
            // only the first counts: '12,5abc3' yields '12,5' before formatting.
            if (mMatchCollection.Count < 1)
                return string.Empty;

            // The match then goes through rounding, grouping and padding. '1234,567' at two places
            // comes back as '1.234,57' when the current culture reads ',' as its decimal point.
            return AddSeparator(mMatchCollection[0].Value, iDecimalPlaces);
        }

        /// <summary>
        /// Produces dot-decimal text with no spaces or grouping, so '1.234,50' becomes '1234.50'.
        /// Blank input comes back unchanged, and a lone '-' stands for zero.
        /// </summary>
        public static string ChangeDecimalToSQL(string sValue)
        {
            if (string.IsNullOrWhiteSpace(sValue)) return sValue;

            if (sValue == "-") return "0.00";

            return sValue.Replace(" ", "").Replace(string.Empty + ClsCulture.CThousandsSeparator, "").Replace(ClsCulture.CDecimalsSeparator, '.');
        }

        /// <summary>
        /// Przekształca z sqlwoego . na ,
        /// </summary>
        public static string ChangeSQLToDecimal(string sValue)
        {
            // Only swaps '.' for the decimal mark and adds no grouping, so '1234.5' becomes
            // '1234,5'. Unlike ConvertFromSQL, a lone '-' gives a zero amount rather than empty
            // text.
            if (string.IsNullOrWhiteSpace(sValue)) return sValue;

            if (sValue == "-") return "0" + ClsCulture.CDecimalsSeparator + "00";

            return sValue.Replace('.', ClsCulture.CDecimalsSeparator);
        }

        /// <summary>
        /// Jak przyjdzie srtring z symbolami tysięcy to je usuwa, bez sprawdzanai czy są punkty te względu na sqlowe wyniki
        /// </summary>
        public static string ChangeValueToDecimal(string sValue)
        {
            if (string.IsNullOrWhiteSpace(sValue)) return sValue;

            if (sValue == "-") return "0" + ClsCulture.CDecimalsSeparator + "00";

            // Keeps the decimal mark and removes grouping and spaces, so '1 234,50' and '1.234,50'
            // both become '1234,50'. ConvertToDecimal, RoundToDecimal, ConvertToSQL and ToInt all
            // start from this.
            return sValue.Replace(string.Empty + ClsCulture.CThousandsSeparator, "").Replace(" ", "");
        }

        public static decimal ConvertToDecimal(string sValue)
        {
            if (string.IsNullOrWhiteSpace(sValue)) return 0;

            if (sValue == "-") return 0;

            // Convert.ToDecimal parses with the current culture, so the result depends on that
            // culture reading ClsCulture's decimal mark as its own; text it cannot read throws
            // FormatException.
            return Convert.ToDecimal(ChangeValueToDecimal(sValue));
        }

        public static decimal RoundToDecimal(string sValue, int iDecimalPlaces)
        {
            if (string.IsNullOrWhiteSpace(sValue)) return 0;

            if (sValue == "-") return 0;

            // Rounds as text first, where Math.Round takes midpoints to even, and only then parses
            // the result.
            return Convert.ToDecimal(Round(ChangeValueToDecimal(sValue), iDecimalPlaces));
        }

        public static decimal RoundToMoney(string sValue, int iDecimalPlaces)
        {
            if (string.IsNullOrWhiteSpace(sValue)) return 0;

            if (sValue == "-") return 0;

            // Uses the half-away-from-zero RoundToMoney; the outer Convert.ToDecimal just returns
            // the decimal it is given.
            return Convert.ToDecimal(RoundToMoney(ConvertToDecimal(sValue), iDecimalPlaces));
        }

        /// <summary>
        /// This and the next overloads only supply ClsCulture.IDecimalPlaces as the place count.
        /// </summary>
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

        public static decimal RoundToDecimal(decimal dValue, int iDecimalPlaces)
        {
            // Math.Round takes midpoints to even, so 2,345 becomes 2,34 here, while RoundToMoney
            // gives 2,35.
            return Convert.ToDecimal(Round(dValue, iDecimalPlaces));
        }

        public static decimal RoundToDecimal(decimal dValue)
        {
            return RoundToDecimal(dValue, ClsCulture.IDecimalPlaces);
        }

        /// <summary>
        /// Usuwa po przecinku zera dla stringa
        /// </summary>
        public static string TrimZiros(string sWartosc)
        {
            if (string.IsNullOrEmpty(sWartosc)) return sWartosc;

            // Text without a decimal mark is returned whole, so an integer such as '500' keeps its
            // zeros.
            if (!sWartosc.Contains(string.Empty + ClsCulture.CDecimalsSeparator)) return sWartosc;

            // "5,00" and "5,0" become "5", while "5,50" loses its zero and becomes "5,5".
            return sWartosc.TrimEnd('0').TrimEnd(ClsCulture.CDecimalsSeparator);
        }

        /// <summary>
        /// Konwertuje tekst z ,/spację na . bez spacji
        /// </summary>
        public static string ConvertToSQL(string sValue)
        {
            // Unlike ChangeDecimalToSQL, blank input and a lone '-' both give an empty string
            // instead of the input or '0.00'.
            if (string.IsNullOrWhiteSpace(sValue)) return string.Empty;

            if (sValue == "-") return string.Empty;

            string sSkad = ChangeValueToDecimal(sValue); //usuwa separatory tysiecy i spacje
            return sSkad.Replace(ClsCulture.CDecimalsSeparator, '.');
        }

        /// <summary>
        /// Konwersja . -> ,
        /// </summary>
        public static string ConvertFromSQL(string sValue)
        {
            // Blank input and a lone '-' give an empty string; otherwise '12.5' becomes '12,5'.
            if (string.IsNullOrWhiteSpace(sValue)) return string.Empty;

            if (sValue == "-") return string.Empty;

            return sValue.Replace('.', ClsCulture.CDecimalsSeparator);
        }

        public static string AddSeparator(string sValue, int iDecimalPlaces, ref bool bTextChange)
        {
            // Steps run as round, then group, then pad. '1234,5' at two places passes Round
            // unchanged, becomes '1.234,5', then '1.234,50', and bTextChange is true because a
            // zero was added.
            bool bIsZaokraglone = false;
            bool bIsDodano0 = false;
            string sWartosc = Round(sValue, iDecimalPlaces, ref bIsZaokraglone);
            sWartosc = AddThousandsSeparator(sWartosc, false);
            sWartosc = AddZeros(sWartosc, iDecimalPlaces, ref bIsDodano0);
            // Inserting grouping marks alone does not set bTextChange; only rounding or padding
            // does.
            bTextChange = bIsZaokraglone || bIsDodano0;
            return sWartosc;
        }

        public static string AddSeparatorMoney(string sValue, int iDecimalPlaces, ref bool bTextChange)
        {
            // Same pipeline, but the rounding is RoundToMoney's half away from zero, so '2,345' at
            // two places becomes '2,35' where AddSeparator gives '2,34'.
            bool bIsZaokraglone = false;
            bool bIsDodano0 = false;
            string sWartosc = RoundToMoney(sValue, iDecimalPlaces, ref bIsZaokraglone);
            sWartosc = AddThousandsSeparator(sWartosc, false);
            sWartosc = AddZeros(sWartosc, iDecimalPlaces, ref bIsDodano0);
            bTextChange = bIsZaokraglone || bIsDodano0;
            return sWartosc;
        }

        public static string AddSeparator(string sValue, int iDecimalPlaces)
        {
            bool bTextChange = false;
            return AddSeparator(sValue, iDecimalPlaces, ref bTextChange);
        }

        public static string AddSeparator(string sValue)
        {
            bool bTextChange = false;
            return AddSeparator(sValue, ClsCulture.IDecimalPlaces, ref bTextChange);
        }

        public static string AddSeparator(decimal dValue)
        {
            // dValue.ToString() uses the current culture, so the text reaches AddSeparator with
            // that culture's decimal mark.
            return AddSeparator(dValue.ToString());
        }

        public static string AddSeparatorMoney(string sValue, int iDecimalPlaces)
        {
            bool bTextChange = false;
            return AddSeparatorMoney(sValue, iDecimalPlaces, ref bTextChange);
        }

        /// <summary>
        /// Each argument goes through ConvertToDecimal, and the result is formatted with the
        /// default places; with no arguments dValue stays 0 and zero is formatted.
        /// </summary>
        public static string AddSeparatorMoney(params string[] sValue)
        {
            bool bTextChange = false;
            decimal dValue = default;
            foreach (string v in sValue)
            {
                dValue = ConvertToDecimal(v);
            }

            return AddSeparatorMoney(dValue.ToString(), ClsCulture.IDecimalPlaces, ref bTextChange);
        }

        public static string AddSeparatorMoney(decimal dValue)
        {
            // A single string argument binds to the params overload, which parses it back to
            // decimal before formatting.
            return AddSeparatorMoney(dValue.ToString());
        }

        public static string AddSeparator(decimal dValue, int iDecimalPlaces)
        {
            return AddSeparator(dValue.ToString(), iDecimalPlaces);
        }

        public static string Round(string sValue, int iDecimalPlaces, ref bool bTextChange)
        {
            // Empty input returns before bTextChange is reset, so the caller's flag keeps the
            // value it had.
            if (string.IsNullOrEmpty(sValue)) return sValue;
            bTextChange = false;
            string sText = sValue;

            // Counts the characters after the last decimal mark. With no mark, LastIndexOf is -1
            // and the whole length counts, so integer text longer than iDecimalPlaces is rounded
            // and flagged. For '3,14159' at two places, 7-1-1 = 5 > 2, so it becomes 3,14.
            if (sText.Length - 1 - sText.LastIndexOf(ClsCulture.CDecimalsSeparator) > iDecimalPlaces)
            {
                // The rounded value is written back with ToString in the current culture.
                sText = Math.Round(ConvertToDecimal(sText), iDecimalPlaces).ToString();
                bTextChange = true;
            }

            return sText;
        }

        public static string RoundToMoney(string sValue, int iDecimalPlaces, ref bool bTextChange)
        {
            if (string.IsNullOrEmpty(sValue)) return sValue;
            bTextChange = false;
            string sText = sValue;

            // Same digit-count test as Round; only the rounding rule differs.
            if (sText.Length - 1 - sText.LastIndexOf(ClsCulture.CDecimalsSeparator) > iDecimalPlaces)
            {
                sText = RoundToMoney(ConvertToDecimal(sText), iDecimalPlaces).ToString();
                bTextChange = true;
            }

            return sText;
        }

        public static decimal RoundToMoney(decimal dValue, int iDecimalPlaces)
        {
            string sValue = dValue.ToString();
            // Looks for a literal ',' in the current culture's text, not ClsCulture's mark; if
            // ToString writes no comma, the value is returned unrounded.
            if (sValue.IndexOf(',') > -1)
            {
                string[] sParts = sValue.Split(',');
                string sBeforeComma = sParts[0];
                string sAfterComma = sParts[1];
                if (sAfterComma.Length > iDecimalPlaces)
                {

                    // Keeps the first iDecimalPlaces fraction digits and looks only at the next
                    // one: for 2,345 at two places this is '34', with '5' next.
                    string sAfterCommaRounded = sAfterComma.Substring(0, iDecimalPlaces);

                    if (int.Parse(sAfterComma.Substring(iDecimalPlaces, 1)) >= 5)
                    {
                        // The digits are incremented as an integer and left-padded, so '04' plus
                        // one gives '05'. The sign stays in sBeforeComma, so -2,345 becomes -2,35
                        // and negatives round away from zero.
                        sAfterCommaRounded = Convert.ToString(int.Parse(sAfterCommaRounded) + 1).PadLeft(iDecimalPlaces, '0');
                    }

                    string sFinalString;
                    // A carry past the last place goes to the whole part: for 1,996, '99' plus one
                    // is 100, which is not below 10^2.
                    if (int.Parse(sAfterCommaRounded) < Math.Pow(10, iDecimalPlaces))
                    {
                        sFinalString = sBeforeComma + "," + sAfterCommaRounded;
                    }
                    else
                    {
                        // The whole part moves one step away from zero, so 1,996 gives 2, -1,996
                        // gives -2 and -0,996 gives -1. AddZeros then pads it to ClsCulture's
                        // default places before parsing.
                        sFinalString = AddZeros(Convert.ToString(sBeforeComma.StartsWith("-") ? long.Parse(sBeforeComma) - 1 : long.Parse(sBeforeComma) + 1));
                    }

                    return Convert.ToDecimal(sFinalString);
                }
                else
                {
                    return dValue;
                }
            }
            else
            {
                return dValue;
            }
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
        /// Obcina
        /// </summary>
        public static string ToInt(decimal dValue)
        {
            // The cast drops the fraction toward zero, so 5,9 gives '5' and -5,9 gives '-5'; a
            // value outside int range throws OverflowException.
            return Convert.ToString((int)dValue);
        }

        public static int ToInt(string sValue)
        {
            if (string.IsNullOrEmpty(sValue)) return 0;
            // Only grouping marks and spaces are stripped, so '1.234' parses as 1234, while text
            // that keeps a decimal mark, such as '12,5', makes int.Parse throw FormatException.
            return int.Parse(ChangeValueToDecimal(sValue));
        }

        public static decimal DRound(decimal dValue)
        {
            bool bTextChange = false;
            // Rounds to the default places as text and parses back, so the result follows
            // Math.Round's to-even rule at midpoints.
            return ConvertToDecimal(Round(dValue.ToString(), ClsCulture.IDecimalPlaces, ref bTextChange));
        }

        public static decimal DRound(string sValue)
        {
            bool bTextChange = false;
            return ConvertToDecimal(Round(sValue, ClsCulture.IDecimalPlaces, ref bTextChange));
        }

        public static string AddZeros(string sValue, int iDecimalPlaces, ref bool bTextChange)
        {
            // The flag is reset first and set whenever a mark or a zero is appended.
            bTextChange = false;
            string sText = sValue;
            if (!string.IsNullOrWhiteSpace(sValue))
            {
                // A missing mark is appended first so the padding loop has a mark to count from:
                // '12' at two places becomes '12,' and then '12,00'.
                if (sText.LastIndexOf(ClsCulture.CDecimalsSeparator) == -1)
                {
                    sText = sText + Convert.ToString(ClsCulture.CDecimalsSeparator);
                    bTextChange = true;
                }
                if (sText.Length - 1 - sText.LastIndexOf(ClsCulture.CDecimalsSeparator) < iDecimalPlaces)
                {
                    while (sText.Length - 1 - sText.LastIndexOf(ClsCulture.CDecimalsSeparator) < iDecimalPlaces)
                    {
                        sText = sText + "0";
                        if (!bTextChange) bTextChange = true;
                    }
                }
            }
            else
            {
                // Blank input gets '0', the mark and two zeros appended whatever iDecimalPlaces
                // is; null becomes '0,00' because concatenation treats it as empty.
                sText = sText + "0" + Convert.ToString(ClsCulture.CDecimalsSeparator) + "00";
                bTextChange = true;
            }
            return sText;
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

        public static string AddThousandsSeparator(string sValue, bool bIsFokus)
        {
            // A leading '-' is set aside and added back at the end so it never enters the digit
            // grouping.
            bool bIsMinus = false;
            string sText = sValue;
            if (!string.IsNullOrEmpty(sText))
            {
                if (sValue[0] == '-')
                {
                    bIsMinus = true;
                    sText = sText.Substring(1);
                }
            }
            string sDecimalsPart = "";
            string sWhole = "";

            // Empty text, or a lone '-', is returned as given.
            if (string.IsNullOrWhiteSpace(sText)) return sValue;
            int i = sText.Length - 1;
            // Everything from the last decimal mark to the end, mark included, is copied unchanged
            // into sDecimalsPart, and i is left on the last digit of the whole part.
            if (!(sText.IndexOf(ClsCulture.CDecimalsSeparator) == -1))
            {
                while (sText[i] != ClsCulture.CDecimalsSeparator)
                {
                    sDecimalsPart = Convert.ToString(sText[i]) + sDecimalsPart;
                    i -= 1;
                }
                sDecimalsPart = Convert.ToString(sText[i]) + sDecimalsPart;
                i -= 1;
            }

            // f counts characters from the right within the current group, and a character
            // reaching f == 4 starts a new group. Inserting a mark resets f to 1 because that
            // digit already belongs to the next group, so '1234567' becomes '4.567' and then
            // '1.234.567'.
            int f = 0;
            for (int z = i; (z >= 0); z += -1)
            {
                f += 1;
                // An existing grouping mark is kept only where it falls on a group boundary, and f
                // restarts at 0 because the mark filled that slot, so already grouped '1.234'
                // stays unchanged. A mark anywhere else is dropped but still advances f.
                if ((sText[z] == ClsCulture.CThousandsSeparator))
                {
                    if (f == 4)
                    {
                        sWhole = Convert.ToString(sText[z]) + sWhole;
                        f = 0;
                    }
                }
                else
                {
                    if (f == 4)
                    {
                        sWhole = Convert.ToString(sText[z]) + Convert.ToString(ClsCulture.CThousandsSeparator) + sWhole;
                        // With bIsFokus true, f restarts at 0 instead, so the group after an
                        // inserted mark takes four digits; each call in this class passes false.
                        if (!bIsFokus)
                            f = 1;
                        else
                            f = 0;
                    }
                    else
                    {
                        sWhole = Convert.ToString(sText[z]) + sWhole;
                    }
                }
            }
            if (!bIsMinus)
            {
                return sWhole + sDecimalsPart;
            }
            else
            {
                return "-" + sWhole + sDecimalsPart;
            }
        }

        public static string AddThousandsSeparator(string sValue)
        {
            return AddThousandsSeparator(sValue, false);
        }

        public static bool IsDecimal(string sValue)
        {
            // Uses decimal.TryParse with the current culture, not ClsCulture's separators.
            return decimal.TryParse(sValue, out _);
        }
    }
}
