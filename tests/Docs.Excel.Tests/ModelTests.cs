/*
 * Builds workbooks in memory and checks the object model. Covered are the worksheet list, cell
 * values and number formats, merging, rich text, range styles kept through .xls and .xlsx, defined
 * names, and row, column and cell moves. The last test checks the exceptions raised for bad
 * addresses and duplicate sheet names. Library exceptions are checked by their type name as
 * ApplicationException subclasses.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
    public class ModelTests
    {
        [Fact]
        public void WorkbookIsBuiltInMemory()
        {
            var wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("One");
            wb.Worksheets.Add("Two");
            wb.Worksheets.Add("Three");
            // A fourth sheet throws an exception named ExcelTrialException, so at most three
            // sheets can be added here.
            var trial = Assert.ThrowsAny<ApplicationException>(() => wb.Worksheets.Add("Four"));
            Assert.Equal("ExcelTrialException", trial.GetType().Name);
            wb.Worksheets["Two"].Name = "Second";
            wb.Worksheets.Remove("Three");
            wb.Worksheets.Insert(0, "Front");
            // After the rename, the removal and an insert at position 0, the order is Front, One,
            // Second.
            Assert.Equal(new[] { "Front", "One", "Second" }, wb.Worksheets.Names);

            // Cells are addressed either by zero-based row and column or by an A1 address in any
            // case: "c3" is row 2, column 2.
            ws.Cells[0, 0].Value = "text";
            ws.Cells["B2"].Value = 12.5;
            ws.Cells["c3"].Value = true;
            ws.Cells[3, 3].Value = new DateTime(2024, 3, 15, 13, 5, 0);
            // AB10 is row 9, column 27: A to Z are 0 to 25, AA is 26 and AB is 27. The integer 5
            // is read back as the double 5.0.
            ws.Cells["AB10"].Value = 5;
            ws.Cells["E5"].Value = 1234.5;
            ws.Cells["E5"].Style.StringFormat = "#,##0.00";
            Assert.Equal("text", ws.Cells["A1"].Value);
            Assert.Equal(12.5, ws.Cells[1, 1].Value);
            Assert.Equal(true, ws.Cells[2, 2].Value);
            Assert.Equal(new DateTime(2024, 3, 15, 13, 5, 0), ws.Cells["D4"].Value);
            Assert.Equal(5.0, ws.Cells[9, 27].Value);
            // A DateTime value with no format set is shown as "03.15.24 13:05".
            Assert.Equal("03.15.24 13:05", ws.Cells["D4"].ValueWithFormat());
            Assert.Equal("1,234.50", ws.Cells["E5"].ValueWithFormat());
            // With three conditional sections, 5 fails [>100] and meets [<10], so it is shown with
            // two decimals as "5.00".
            ws.Cells["E5"].Style.StringFormat = "[>100]0;[<10]0.00;0.0";
            ws.Cells["E5"].Value = 5;
            Assert.Equal("5.00", ws.Cells["E5"].ValueWithFormat());
            ws.Cells["E5"].Style.StringFormat = "# ?/4";
            ws.Cells["E5"].Value = 3;
            // With a fraction format, the whole number 3 shows its integer part followed by a
            // space and no fraction.
            Assert.Equal("3 ", ws.Cells["E5"].ValueWithFormat());
            ws.Cells["D4"].Style.StringFormat = "h:mm AM/PM";
            Assert.Equal("1:05 PM", ws.Cells["D4"].ValueWithFormat());
            ws.Cells["D4"].Style.StringFormat = "mmmm";
            Assert.Equal("March", ws.Cells["D4"].ValueWithFormat());
            // Setting the value to null empties the cell, even with a text format and earlier
            // text.
            ws.Cells["E6"].Style.StringFormat = "@";
            ws.Cells["E6"].Value = "text";
            ws.Cells["E6"].Value = null;
            Assert.True(ws.Cells["E6"].IsEmpty);

            // Every cell inside a merged area reports IsMerged and reads the value of its top-left
            // cell.
            ws.Cells["A1:C2"].IsMerged = true;
            Assert.True(ws.Cells["C2"].IsMerged);
            Assert.Equal("text", ws.Cells["C2"].Value);
            Assert.False(ws.Cells["D2"].IsMerged);

            // The value of a rich-text cell is the text of its runs joined in order.
            ws.Cells["A6"].RichString.Add("bold ", new ExcelCellFont("Arial", 10, Color.Black, true, false, false, TypeOfScript.None, TypeOfUnderline.None));
            ws.Cells["A6"].RichString.Add("plain", new ExcelCellFont("Arial", 10, Color.Black));
            Assert.Equal("bold plain", ws.Cells["A6"].Value);
        }

        [Fact]
        public void RangeIsStyledAndKeptThroughXls()
        {
            var wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("Styled");
            // A range cell applies each style change to every cell in B2:C3.
            ExcelCell range = ws.Cells["B2:C3"];
            range.Style.Font = new ExcelCellFont("Arial", 12, Color.Red);
            // Outside borders go only on the range's outer edges: C3 gets a thick bottom but no
            // top, and B2 a thick top.
            range.SetBordersStyles(TypeOfMultipleBorders.Outside, TypeOfBorderLine.Thick, Color.Blue);
            range.SetFillColorOfCell(Color.Yellow, Color.Black, TypeOfFillPattern.Solid);
            range.Style.HorizontalAlignment = TypeOfHAlignment.Center;
            range.Style.WrapText = true;
            range.Style.Rotation = -45;
            ws.Cells["C3"].Value = 1;

            // The loop runs the same checks on the in-memory sheet and on its copy read back from
            // .xls.
            ExcelWorksheet read = ExcelWorkbook.ReadXLS(wb.WriteXLS()).Worksheets["Styled"];
            foreach (ExcelWorksheet sheet in new[] { ws, read })
            {
                ExcelCellStyle corner = sheet.Cells["C3"].Style;
                Assert.Equal(12, corner.Font.Size);
                Assert.Equal(TypeOfBorderLine.Thick, corner.Borders.BottomLineStyle);
                Assert.Equal(TypeOfBorderLine.None, corner.Borders.TopLineStyle);
                Assert.Equal(TypeOfBorderLine.Thick, sheet.Cells["B2"].Style.Borders.TopLineStyle);
                Assert.Equal(Color.Yellow.ToArgb(), sheet.Cells["C2"].Style.BackgroundColor.ToArgb());
                Assert.Equal(TypeOfFillPattern.Solid, sheet.Cells["B3"].Style.PatternFillStyle);
                Assert.Equal(TypeOfHAlignment.Center, corner.HorizontalAlignment);
                Assert.True(corner.WrapText);
                Assert.Equal(-45, corner.Rotation);
                // D4 lies outside the range and keeps no border.
                Assert.Equal(TypeOfBorderLine.None, sheet.Cells["D4"].Style.Borders.TopLineStyle);
            }
            Assert.False(range.Style.Font == null || range.Style.Font.Equals(null));
            Assert.False(range.Style.Borders == null || range.Style.Borders.Equals(null));

            // A font colour given as palette index 3 in a file reads as bright green.
            ws.Cells["E5"].Style.Font = new ExcelCellFont("Arial", 10, Color.Orange);
            // FFFFA500 is the ARGB of Color.Orange as written to styles.xml. Replacing it with an
            // indexed colour makes the reader resolve the palette entry.
            byte[] file = XlsxTests.EditPart(wb.WriteXLSX().ToArray(), "xl/styles.xml", xml => xml.Replace("rgb=\"FFFFA500\"", "indexed=\"3\""));
            Assert.Equal(Color.Lime.ToArgb(), ExcelWorkbook.ReadXLSX(new MemoryStream(file)).Worksheets["Styled"].Cells["E5"].Style.Font.Color.ToArgb());
        }

        [Fact]
        public void NamedCellIsFoundAgain()
        {
            var wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("Data");
            ws.Cells["E5"].Value = 42;
            // Names can be given to a single cell or to a range, and GetListNamesOfCells returns
            // them in the order they were given.
            ws.Cells["E5"].DefinedName = "Total";
            ws.Cells["A1:B2"].DefinedName = "Block";
            Assert.Equal(new[] { "Total", "Block" }, wb.GetListNamesOfCells());
            Assert.Equal(42.0, wb.GetCellByName("Total").Value);
            Assert.Equal("Total", ws.Cells["E5"].DefinedName);
            ExcelCell block = wb.GetCellByName("Block");
            // Block covers A1:B2, so its last row and column are both 1.
            Assert.Equal(1, block.LastRowIndex);
            Assert.Equal(1, block.LastColumIndex);

            // A sheet inserted in front moves Data to position 1; a name given there is still found on Data.
            wb.Worksheets.Insert(0, "Front");
            ws.Cells["F6"].Value = 7;
            ws.Cells["F6"].DefinedName = "Seven";
            Assert.Equal(7.0, wb.GetCellByName("Seven").Value);
            // An unknown name throws an exception named ExcelException.
            var missing = Assert.ThrowsAny<ApplicationException>(() => wb.GetCellByName("Nope"));
            Assert.Equal("ExcelException", missing.GetType().Name);
        }

        [Fact]
        public void RowsAndColumnsMoveWithTheirCells()
        {
            var wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("Grid");
            // Each cell holds its own starting position as "r<row>c<col>", so later asserts show
            // where it moved.
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    ws.Cells[r, c].Value = "r" + r + "c" + c;
            ws.Cells["A1:B1"].IsMerged = true;
            ws.Cells["A6"].Value = "gap";

            // Inserting at row 0 moves every row down one: r0c0 goes to A2, the merge moves to
            // A2:B2, and "gap" leaves A6 for A7.
            ws.Rows.Insert(0);
            Assert.Equal("r0c0", ws.Cells["A2"].Value);
            Assert.True(ws.Cells["A6"].IsEmpty);
            Assert.True(ws.Cells["B2"].IsMerged);
            Assert.False(ws.Cells["B1"].IsMerged);
            // Removing row 0 undoes the insert, so r2c2 is back in C3.
            ws.Rows.Remove(0);
            Assert.Equal("r2c2", ws.Cells["C3"].Value);

            ws.Columns[1].Width = 100;
            ws.Columns[2].Width = 120;
            ws.Columns[5].Width = 140;
            // Inserting column 1 shifts columns 1, 2 and 5 to 2, 3 and 6, carrying their widths
            // along, and leaves C1 merged.
            ws.Columns.Insert(1);
            Assert.Equal("r2c1", ws.Cells["C3"].Value);
            Assert.True(ws.Cells["C1"].IsMerged);
            Assert.Equal((100, 120, 140), (ws.Columns[2].Width, ws.Columns[3].Width, ws.Columns[6].Width));
            // Removing column 1 undoes the insert and the widths return to columns 1, 2 and 5.
            ws.Columns.Remove(1);
            Assert.Equal("r1c1", ws.Cells["B2"].Value);
            Assert.Equal("r1c2", ws.Cells["C2"].Value);
            Assert.Equal((100, 120, 140), (ws.Columns[1].Width, ws.Columns[2].Width, ws.Columns[5].Width));

            // MoveRow(1,2) takes row 1 to index 2 and row 2 moves up, so A2 now holds r2c0 and A3
            // r1c0.
            ws.Rows.MoveRow(1, 2);
            Assert.Equal("r1c0", ws.Cells["A3"].Value);
            Assert.Equal("r2c0", ws.Cells["A2"].Value);
            // Moving column 0 to 1 swaps the two columns, and moving 1 to 0 swaps them back.
            ws.Columns.MoveColumn(0, 1);
            Assert.Equal("r2c0", ws.Cells["B2"].Value);
            Assert.Equal("r2c1", ws.Cells["A2"].Value);
            ws.Columns.MoveColumn(1, 0);
            Assert.Equal("r2c0", ws.Cells["A2"].Value);
            Assert.Equal("r2c1", ws.Cells["B2"].Value);
            // C3 holds r1c2 after the row move. MoveCell takes it to F6 and leaves C3 empty.
            ws.Cells.MoveCell(2, 2, 5, 5);
            Assert.Equal("r1c2", ws.Cells["F6"].Value);
            Assert.True(ws.Cells["C3"].IsEmpty);

            // Up, then down past rows that do not exist.
            ExcelWorksheet moves = wb.Worksheets.Add("Moves");
            for (int r = 0; r < 5; r++)
                moves.Cells[r, 0].Value = "m" + r;
            // m3 moves up to index 1 and m1, m2 shift down, giving m0 m3 m1 m2 m4. MoveRow(4,7)
            // then sends m4 to index 7 and leaves rows 4 to 6 empty.
            moves.Rows.MoveRow(3, 1);
            moves.Rows.MoveRow(4, 7);
            Assert.Equal("m0 m3 m1 m2 - - - m4", string.Join(" ", Enumerable.Range(0, 8).Select(r => moves.Cells[r, 0].Value ?? "-")));

            // A merged area below rows that are not stored.
            moves.Cells["C20:D21"].IsMerged = true;
            moves.Cells["C20"].Value = "top";
            // The merge C20:D21 moves to C21:D22, and D22 inside it still reads "top".
            moves.Rows.Insert(0);
            Assert.Equal("top", moves.Cells["D22"].Value);
        }

        [Fact]
        public void BadAddressesAreRejected()
        {
            var wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("Sheet");
            ws.Cells["A1:B2"].IsMerged = true;
            // B1:C3 partly overlaps the merged A1:B2, so requesting it throws
            // ExcelCellRangeException.
            Assert.Equal("ExcelCellRangeException", Assert.ThrowsAny<ApplicationException>(() => ws.Cells["B1:C3"]).GetType().Name);
            // "1A" has no column letters first and throws ExcelColumnIndexException. Row -1 throws
            // ExcelRowIndexException.
            Assert.Equal("ExcelColumnIndexException", Assert.ThrowsAny<ApplicationException>(() => ws.Cells["1A"]).GetType().Name);
            Assert.Equal("ExcelRowIndexException", Assert.ThrowsAny<ApplicationException>(() => ws.Cells[-1, 0]).GetType().Name);
            // Inserting a second sheet named "Sheet" throws ExcelWorksheetIndexException.
            Assert.Equal("ExcelWorksheetIndexException", Assert.ThrowsAny<ApplicationException>(() => wb.Worksheets.Insert(0, "Sheet")).GetType().Name);
        }
    }
}
