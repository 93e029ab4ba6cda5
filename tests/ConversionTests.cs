/*
 * Checks the static money, SQL-text and time converters against fixed inputs. Each assertion is a
 * separate call, and the only state the calls share is the thread culture.
 */
using System.Globalization;
using System.Threading;
using BasicConversions;
using Xunit;

/// <summary>The conversions assume the Polish separators, so every test runs under pl-PL.</summary>
public class ConversionTests
{
    public ConversionTests()
    {
        // This runs before every test, because xUnit makes a new instance for each one.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
    }

    [Fact]
    public void MoneyIsParsedFormattedAndPrepared()
    {
        Assert.Equal(1234.5m, MoneyParsing.ConvertToDecimal("1.234,5"));
        Assert.Equal("1.234,50", MoneyFormatting.AddSeparator("1234,5"));
        // Letters and the currency text are dropped, the dot is read as the decimal separator, and
        // 1234.567 rounds to 1234.57 with a thousands dot. The true argument keeps the minus sign.
        Assert.Equal("-1.234,57", MoneyFormatting.PrepareText("kwota: -1234.567 zł", 2, true));
        // With false the minus sign is dropped from the same input.
        Assert.Equal("1.234,57", MoneyConversions.PrepareText("kwota: -1234.567 zł", 2, false));
    }

    [Fact]
    public void RoundingHalvesUpAndCarriesWithTheSign()
    {
        // A midpoint rounds up: 2.125 gives 2.13, where banker's rounding would give 2.12.
        Assert.Equal(2.13m, MoneyRounding.RoundToMoney(2.125m, 2));
        // The carry moves into the units: 2.996 becomes 3.00. A negative value carries the same
        // way and keeps its sign.
        Assert.Equal(3.00m, MoneyRounding.RoundToMoney(2.996m, 2));
        Assert.Equal(-3.00m, MoneyRounding.RoundToMoney(-2.996m, 2));
        Assert.Equal(-3.00m, MoneyConversions.RoundToMoney(-2.996m, 2));
    }

    [Fact]
    public void RoundToIntKeepsTheWholePart()
    {
        // A trailing comma with no digits after it leaves the whole part. ",7" rounds 12 up to 13.
        Assert.Equal("12", MoneyRounding.RoundToInt("12,"));
        Assert.Equal("13", MoneyRounding.RoundToInt("12,7"));
        Assert.Equal(1234, MoneyParsing.ToInt("1.234,50"));
        // A text holding only a minus sign counts as zero.
        Assert.Equal(0, MoneyParsing.ToInt("-"));
    }

    [Fact]
    public void SqlTextUsesADot()
    {
        Assert.Equal("1234.50", MoneySqlConversions.ConvertToSQL("1.234,50"));
        Assert.Equal("1234,50", MoneySqlConversions.ConvertFromSQL("1234.50"));
        Assert.Equal("1234.5", MoneyConversions.ChangeDecimalToSQL("1.234,5"));
        // A lone minus sign becomes the zero text "0.00" in both classes.
        Assert.Equal("0.00", MoneyConversions.ChangeDecimalToSQL("-"));
        Assert.Equal("0.00", MoneySqlConversions.ChangeDecimalToSQL("-"));
    }

    [Fact]
    public void TimeArithmetic()
    {
        // Minutes carry into hours: 45 + 30 = 75 min, which is 1 h 15 min, so the sum is 2:15.
        Assert.Equal("2:15", TimeConversions.Add("1:45", "0:30"));
        Assert.Equal(1.5m, TimeConversions.ConvertToDecimal("1:30"));
        Assert.Equal("0002:30", TimeConversions.ConvertToString(2.5m));
        Assert.Equal("0002:06", TimeConversions.ConvertToString(2.1m));
        // 0.05 h × 60 = 3 min.
        Assert.Equal("0002:03", TimeConversions.ConvertToString(2.05m));
        Assert.Equal("0000:20", TimeConversions.ConvertToString(TimeConversions.ConvertToDecimal("0:20")));
    }
}
