/*
 * Checks formula handling on a two-sheet workbook: evaluation and unchanged text of formulas, the
 * exception type each bad formula raises, and precedent tracing. It also checks how references
 * follow inserted and removed rows, columns and sheets, and that formulas and their values survive
 * writing to .xls and .xlsx.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
    public class FormulaTests
    {
        // Sheet1 holds 1, 2, 3 in A1:A3 and "ab" in B1; the sheet Data holds 5 in A1.
        private static ExcelWorksheet NewSheet(out ExcelWorkbook wb)
        {
            wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("Sheet1");
            wb.Worksheets.Add("Data").Cells["A1"].Value = 5;
            ws.Cells["A1"].Value = 1;
            ws.Cells["A2"].Value = 2;
            ws.Cells["A3"].Value = 3;
            ws.Cells["B1"].Value = "ab";
            return ws;
        }

        /// <summary>
        /// Expected values follow from the sheet: SUM gives (1+2+3)*2 = 12, AVERAGE gives 2, and
        /// Data!A1*10 gives 50. The formula =-2^2+10% gives 4.1 because the minus binds before ^,
        /// so (-2)^2 = 4, plus 0.1.
        /// </summary>
        [Theory]
        [InlineData("=SUM(A1:A3)*2", "12")]
        [InlineData("=IF(A1>1,\"big\",\"small\")", "small")]
        [InlineData("=AVERAGE(A1:A3)", "2")]
        [InlineData("=ROUND(PI(),2)", "3.14")]
        [InlineData("=CONCATENATE(B1,\" x\")", "ab x")]
        [InlineData("=DATE(2024,2,29)", "45351")]
        [InlineData("=Data!A1*10", "50")]
        [InlineData("=-2^2+10%", "4.1")]
        [InlineData("=1/0", "#DIV/0!")]
        [InlineData("=A1=1=TRUE", "True")]
        public void FormulaIsCalculatedAndReadBack(string formula, string value)
        {
            ExcelCell cell = NewSheet(out _).Cells["C1"];
            cell.FormulaString = formula;
            // The invariant culture keeps the decimal point in 3.14 and 4.1 the same on any
            // machine.
            Assert.Equal(value, Convert.ToString(cell.Value, CultureInfo.InvariantCulture));
            Assert.Equal(formula, cell.FormulaString);
        }

        [Theory]
        [InlineData("=FOO(A1)", "IdOfFunctionException")]
        [InlineData("=A0+1", "AddressOfCellException")]
        [InlineData("=Nowhere!A1", "AddressOfCellException")]
        [InlineData("=SUM(A1", "FormulaException")]
        public void BadFormulaIsRejected(string formula, string error)
        {
            ExcelWorksheet ws = NewSheet(out _);
            // ThrowsAny accepts any ApplicationException subclass, so the exact type is pinned by
            // its name.
            Exception e = Assert.ThrowsAny<ApplicationException>(() => ws.Cells["C1"].FormulaString = formula);
            Assert.Equal(error, e.GetType().Name);
        }

        [Fact]
        public void PrecedentsAreTracedAndReferencesFollowRowsAndColumns()
        {
            ExcelWorksheet ws = NewSheet(out ExcelWorkbook wb);
            ExcelCell cell = ws.Cells["C1"];
            cell.FormulaString = "=SUM(A1:A2)+$A$3";
            // Each precedent is turned into an A1 name, where column index 0 gives A and row index
            // 0 gives 1, so the range A1:A2 yields two entries and $A$3 a third.
            Assert.Equal(new[] { "A1", "A2", "A3" }, cell.GetTracePrecedents().Select(p => (char)('A' + p.FirstColumIndex) + (p.FirstRowIndex + 1).ToString()));
            ws.Cells["A3"].Value = 10;
            // The result is 1 + 2 + 10 = 13 after A3 changes, so the formula is recalculated.
            Assert.Equal(13.0, cell.Value);

            // Inserting row 0 and column 0 moves C1 to D2 and shifts every reference by one row
            // and one column, the absolute $A$3 included.
            ws.Rows.Insert(0);
            ws.Columns.Insert(0);
            Assert.Equal("=SUM(B2:B3)+$B$4", ws.Cells["D2"].FormulaString);
            ws.Rows.Remove(0);
            ws.Columns.Remove(0);
            Assert.Equal("=SUM(A1:A2)+$A$3", ws.Cells["C1"].FormulaString);
            Assert.Equal(13.0, ws.Cells["C1"].Value);

            // A sheet inserted at the position of Data pushes Data on; the reference follows it.
            ws.Cells["D1"].FormulaString = "=Data!A1";
            Assert.Equal(5.0, ws.Cells["D1"].GetTracePrecedents()[0].Value);
            // Front is inserted at index 1, ahead of Data.
            wb.Worksheets.Insert(1, "Front");
            Assert.Equal("=Data!A1", ws.Cells["D1"].FormulaString);
            // Removing it again keeps the reference on Data, and a reference to the removed sheet stays off Data.
            ws.Cells["E1"].FormulaString = "=Front!A1";
            wb.Worksheets.Remove("Front");
            wb.Worksheets["Data"].Cells["A1"].Value = 6;
            // D1 still follows Data and sees its new value 6, while E1 keeps the text of its
            // reference to the removed sheet.
            Assert.Equal((6.0, "=Front!A1"), (ws.Cells["D1"].Value, ws.Cells["E1"].FormulaString));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FormulasSurviveWritingAndReading(bool xls)
        {
            ExcelWorksheet ws = NewSheet(out ExcelWorkbook wb);
            ws.Cells["C1"].FormulaString = "=SUM(A1:A3)*2";
            ws.Cells["C2"].FormulaString = "=Data!A1&\" x\"";
            byte[] file = (xls ? wb.WriteXLS() : wb.WriteXLSX()).ToArray();
            ExcelWorkbook read = xls ? ExcelWorkbook.ReadXLS(new MemoryStream(file)) : ExcelWorkbook.ReadXLSX(new MemoryStream(file));
            ExcelWorksheet back = read.Worksheets["Sheet1"];
            Assert.Equal("=SUM(A1:A3)*2", back.Cells["C1"].FormulaString);
            Assert.Equal(12.0, back.Cells["C1"].Value);
            Assert.Equal("=Data!A1&\" x\"", back.Cells["C2"].FormulaString);
            // Concatenating the number 5 with " x" yields the text 5 x.
            Assert.Equal("5 x", back.Cells["C2"].Value);
        }
    }
}
