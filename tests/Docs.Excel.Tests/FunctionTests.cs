/*
 * Evaluates worksheet formulas and checks their results as text. Each case goes through Calculate,
 * which builds a new workbook, fills A1 and A2, writes the formula into B1 and reads B1 back as an
 * invariant-culture string. The theories group text and logic functions, number functions and date
 * serials. The last test reads numbers written as text while the current culture is switched to
 * one that uses a decimal comma. It puts the culture back in a finally block.
 */
using System;
using System.Globalization;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
    public class FunctionTests
    {
        // A1 holds the date serial of 2024-02-29, A2 the text "abcdef" and A3 nothing.
        private static string Calculate(string formula)
        {
            // A fresh workbook per call keeps one formula's cells from affecting the next case.
            ExcelWorksheet ws = new ExcelWorkbook().Worksheets.Add("Sheet1");
            ws.Cells["A1"].Value = 45351;
            ws.Cells["A2"].Value = "abcdef";
            // The asserted results show that a string starting with "=" assigned to Value is
            // evaluated, so reading B1 gives the computed result rather than the formula text.
            ws.Cells["B1"].Value = formula;
            // The invariant culture keeps a fraction such as 0.0625 written with a dot on any
            // machine, and a boolean result comes out as "False".
            return Convert.ToString(ws.Cells["B1"].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// MID starting past the end of the six-letter text gives "", LEFT without a count takes
        /// one character, and IF with no third argument yields False when the test fails.
        /// </summary>
        [Theory]
        [InlineData("=MID(A2,2,3)", "bcd")]
        [InlineData("=MID(A2,9,3)", "")]
        [InlineData("=LEFT(A2)", "a")]
        [InlineData("=RIGHT(A2,2)", "ef")]
        [InlineData("=REPLACE(A2,2,3,\"XY\")", "aXYef")]
        [InlineData("=SUBSTITUTE(\"a-b-c\",\"-\",\"+\")", "a+b+c")]
        [InlineData("=SUBSTITUTE(\"a-b-c\",\"-\",\"+\",2)", "a-b+c")]
        [InlineData("=IF(A1>1,\"y\")", "y")]
        [InlineData("=IF(A1<1,\"y\")", "False")]
        public void TextAndLogicFunctionsTakeTheirArgumentsInOrder(string formula, string value)
        {
            Assert.Equal(value, Calculate(formula));
        }

        /// <summary>
        /// ROUND(-2.5,0) gives -3, away from zero. ROUNDUP also moves away from zero (-1.21 to
        /// -1.3) and TRUNC toward it (-2.7 to -2). MOD takes the divisor's sign (-3 mod 2 is 1).
        /// COUNT(A1:A3,7) counts A1 and 7 but not the text in A2 or the empty A3, giving 2. MIN
        /// skips the empty A3.
        /// </summary>
        [Theory]
        [InlineData("=ROUND(1250,-2)", "1300")]
        [InlineData("=ROUND(-2.5,0)", "-3")]
        [InlineData("=ROUNDUP(1.1,2)", "1.1")]
        [InlineData("=ROUNDUP(-1.21,1)", "-1.3")]
        [InlineData("=ROUNDDOWN(-1259,-2)", "-1200")]
        [InlineData("=TRUNC(-2.7)", "-2")]
        [InlineData("=TRUNC(0.29,2)", "0.29")]
        [InlineData("=MOD(-3,2)", "1")]
        [InlineData("=POWER(2,10)", "1024")]
        [InlineData("=LOG(8,2)", "3")]
        [InlineData("=COUNT(A1:A3,7)", "2")]
        [InlineData("=MIN(A3,5,9)", "5")]
        public void NumberFunctionsTakeTheirArgumentsInOrder(string formula, string value)
        {
            Assert.Equal(value, Calculate(formula));
        }

        /// <summary>
        /// DATE(2024,13,1) rolls month 13 into January 2025 (serial 45658). TIME(25,30,0) wraps
        /// 25:30 to 1:30, which is 1.5/24 = 0.0625 of a day.
        /// </summary>
        [Theory]
        [InlineData("=DAY(A1)", "29")]
        [InlineData("=MONTH(A1)", "2")]
        [InlineData("=YEAR(A1)", "2024")]
        [InlineData("=DATE(2024,13,1)", "45658")]
        [InlineData("=DATE(1900,3,1)", "61")]
        [InlineData("=DAY(61)", "1")]
        [InlineData("=TIME(25,30,0)", "0.0625")]
        public void DatesRoundTripThroughSerials(string formula, string value)
        {
            Assert.Equal(value, Calculate(formula));
        }

        [Fact]
        public void NumericTextIsReadWithADotInEveryCulture()
        {
            ExcelWorksheet ws = new ExcelWorkbook().Worksheets.Add("Sheet1");
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // In de-DE the decimal separator is a comma, yet "0.75" must still read as three
                // quarters of a day, which HOUR turns into 18.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                ws.Cells["B1"].FormulaString = "=HOUR(\"0.75\")";
                ws.Cells["B2"].FormulaString = "=TEXT(\"0.5\",\"0.00\")";
                Assert.Equal(18, Convert.ToInt32(ws.Cells["B1"].Value));
                // The TEXT result is formatted for the current culture, so 0.5 under "0.00" shows
                // as "0,50".
                Assert.Equal("0,50", ws.Cells["B2"].Value);
            }
            finally
            {
                // Restoring the culture keeps the de-DE setting from leaking into later tests on
                // this thread.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
