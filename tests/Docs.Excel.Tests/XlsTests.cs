using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
    public class XlsTests
    {
        // Three sheets with every kind of content and sheet setting that .xls keeps, rows up to the 64th.
        internal static ExcelWorkbook BuildWorkbook()
        {
            ExcelWorkbook wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("Data");
            wb.Worksheets.Add("Second").Cells["A1"].Value = "on second";
            wb.Worksheets.Add("Third").Cells["B2"].Value = 3;
            ws.Cells["A1"].Value = "text";
            ws.Cells["B1"].Value = 12.5;
            ws.Cells["C1"].Value = true;
            ws.Cells["D1"].Value = new DateTime(2024, 5, 6);
            ws.Cells["A2"].RichString.Add("bold ", new ExcelCellFont("Arial", 12, Color.Red) { Bold = true });
            ws.Cells["A2"].RichString.Add("plain", new ExcelCellFont("Arial", 10, Color.Black));
            ws.Cells["B2"].Value = "styled";
            ws.Cells["B2"].Style.Font.Italic = true;
            ws.Cells["B2"].Style.HorizontalAlignment = TypeOfHAlignment.Center;
            ws.Cells["B2"].SetFillColorOfCell(Color.Yellow);
            ws.Cells["A3:B3"].IsMerged = true;
            ws.Cells["A3"].Value = "merged";
            ws.Cells["A4"].Value = "=B1*2";
            ws.Cells["B1"].DefinedName = "Total";
            ws.Cells["A5"].Hyperlink.Link = "http://example.com/";
            ws.Cells["A5"].Hyperlink.Tooltip = "a tip";
            ws.Cells["B5"].Value = "to second";
            ws.Cells["B5"].Hyperlink.Link = "Second!A1";
            ws.Cells["C5"].Hyperlink.Link = "docs/q1.pdf";
            ws.Columns[1].Width = 120;
            ws.Rows[60].Height = 30;
            ws.ViewOptions.Panes.IsFrozenPane = true;
            ws.ViewOptions.Panes.YSplit = 1;
            ws.HorizontalPageBreaks.Add(20);
            ws.VerticalPageBreaks.Add(2);
            ws.ViewOptions.PrintArea.SetPrintArea(0, 0, 9, 3);
            ws.Protection.IsProtected = true;
            ws.ViewOptions.Zoom = 150;
            ws.ViewOptions.ShowGridLines = false;
            ws.ViewOptions.Orientation = WorksheetOrientation.Landscape;
            wb.Worksheets[2].ViewOptions.RightToLeft = true;
            wb.Worksheets[2].ViewOptions.ShowHeadings = false;
            wb.Options.ActiveWorksheet = 1;
            ws.Header.DefaultString = "&CHeader";
            ws.Footer.DefaultString = "&RPage &P";
            for (int r = 30; r < 70; r++)
                ws.Cells[r, 0].Value = r;
            return wb;
        }

        // Everything a user sees of a workbook, one line per item (it fills in empty cells, so call it after writing).
        internal static string Dump(ExcelWorkbook wb)
        {
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < wb.Worksheets.Count; i++)
            {
                ExcelWorksheet ws = wb.Worksheets[i];
                int top, left, bottom, right;
                ws.ViewOptions.PrintArea.GetPrintArea(out top, out left, out bottom, out right);
                s.AppendLine($"{ws.Name} rows={ws.Rows.Count} frozen={ws.ViewOptions.Panes.IsFrozenPane},{ws.ViewOptions.Panes.YSplit} print={ws.ViewOptions.PrintArea.HasPrintArea}:{top},{left},{bottom},{right}");
                s.AppendLine($"view={ws.ViewOptions.Zoom},{ws.ViewOptions.ShowGridLines},{ws.ViewOptions.ShowHeadings},{ws.ViewOptions.RightToLeft},{ws.ViewOptions.Orientation}");
                s.AppendLine($"breaks={string.Join(",", Enumerable.Range(0, ws.HorizontalPageBreaks.Count).Select(k => ws.HorizontalPageBreaks[k].Row))}/{ws.VerticalPageBreaks.Count} protected={ws.Protection.IsProtected} header={ws.Header.DefaultString} footer={ws.Footer.DefaultString} width={ws.Columns[1].Width} height={(ws.Rows.Count > 60 ? ws.Rows[60].Height : 0)}");
                for (int r = 0; r < ws.Rows.Count; r++)
                    for (int c = 0; c < 4; c++)
                    {
                        ExcelCell cell = ws.Cells[r, c];
                        if (cell.Value == null) continue;
                        // Booleans are read back as the strings "true"/"false"; a solid fill as its pattern colour.
                        object value = cell.Value is bool ? cell.Value.ToString().ToLower() : cell.Value;
                        Color fill = cell.Style.PatternFillStyle == TypeOfFillPattern.None ? cell.Style.BackgroundColor : cell.Style.PatternForeColor;
                        s.AppendLine($"{r},{c}: {value} ({value.GetType().Name}) {cell.ValueWithFormat().ToLower()} {(cell.FormulaString?.StartsWith("=") == true ? cell.FormulaString : "")} merged={cell.IsMerged} link={cell.Hyperlink.Link}|{cell.Hyperlink.Tooltip} style={cell.Style.Font.Italic},{cell.Style.HorizontalAlignment},{fill.ToArgb()} runs={cell.RichString}");
                    }
            }
            s.AppendLine($"names={string.Join(",", wb.GetListNamesOfCells())} active={wb.Options.ActiveWorksheet}");
            return s.ToString();
        }

        [Fact]
        public void WorkbookComesBackEqualFromFileStreamAndUri()
        {
            ExcelWorkbook wb = BuildWorkbook();
            // A formula on another sheet, and a page break below row 32767.
            wb.Worksheets[0].Cells["C4"].Value = "=Second!A1";
            wb.Worksheets[0].HorizontalPageBreaks.Add(40000);
            string path = Path.Combine(Path.GetTempPath(), "XlsTests.xls");
            wb.WriteXLS(path);
            byte[] bytes = wb.WriteXLS().ToArray();
            string expected = Dump(wb);
            Assert.Equal(expected, Dump(ExcelWorkbook.ReadXLS(path)));
            Assert.Equal(expected, Dump(ExcelWorkbook.ReadXLS(new MemoryStream(bytes))));
            // SHEETPROTECTION carries its own record type and header-data size 0xFFFFFFFF, as other readers expect.
            Assert.Contains("67-08-17-00-67-08-00-00-00-00-00-00-00-00-00-00-02-00-01-FF-FF-FF-FF", BitConverter.ToString(bytes));
            // The own-workbook SUPBOOK of the names counts the four sheets written, the trial sheet among them.
            Assert.Contains("AE-01-04-00-04-00-01-04", BitConverter.ToString(bytes));

            float progress = 0;
            using (LocalHttpServer server = new LocalHttpServer(bytes))
                Assert.Equal(expected, Dump(ExcelWorkbook.ReadXLS(server.Url, (sender, e) => progress += e.Percent)));
            Assert.Equal(100f, progress, 1);

            // C1 made an error cell (#N/A) in the file keeps its error through .xlsx.
            int at = BitConverter.ToString(bytes).IndexOf("05-02-08-00-00-00-02-00") / 3;
            bytes[at + 10] = 0x2A;
            bytes[at + 11] = 1;
            Assert.Equal("#N/A", ExcelWorkbook.ReadXLSX(ExcelWorkbook.ReadXLS(new MemoryStream(bytes)).WriteXLSX()).Worksheets[0].Cells["C1"].Value);
        }

        [Fact]
        public void ReferencesToOtherBooksAndSheetRangesAreKept()
        {
            // LibreOffice's file: Data!B1 sums Data:Second!A1, and A2 and A3 refer to two other books
            // whose SUPBOOKs hold the same sheet count.
            ExcelWorkbook wb = ExcelWorkbook.ReadXLS(Path.Combine(AppContext.BaseDirectory, "data", "links.xls"));
            Assert.Equal(1.0, wb.Worksheets[0].Cells["A1"].Value);
            // A sheet inserted inside the range widens it to three sheets: EXTERNSHEET entry 0, 0, 2.
            wb.Worksheets.Insert(1, "Mid");
            Assert.Contains("17-00-14-00-03-00-00-00-00-00-02-00-01-00", BitConverter.ToString(wb.WriteXLS().ToArray()));
        }

        [Fact]
        public void LongSharedStringsGoThroughContinueRecords()
        {
            // Strings of 8- and 16-bit characters, one split by a record boundary (LibreOffice's file), and
            // about 30 KB of ours, a rich one among them.
            Func<int, string> text = r => r + ":" + new string((char)('a' + r % 26), 150) + (r == 40 ? "\u0416" : "");
            ExcelWorksheet read = ExcelWorkbook.ReadXLS(Path.Combine(AppContext.BaseDirectory, "data", "libreoffice.xls")).Worksheets[0];
            for (int r = 0; r < 60; r++)
                Assert.Equal(text(r), read.Cells[r, 0].Value);

            ExcelWorkbook wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("Long");
            wb.Worksheets.Add("Two"); wb.Worksheets.Add("Three"); // so that the trial sheet is not read back
            for (int r = 0; r < 64; r++)
                ws.Cells[r, 0].Value = text(r) + new string('\u0416', 100);
            ws.Cells[40, 1].RichString.Add(new string('x', 3000), new ExcelCellFont("Arial", 14, Color.Blue) { Bold = true });
            ws.Cells[40, 1].RichString.Add("end", new ExcelCellFont("Arial", 10, Color.Black));
            MemoryStream written = wb.WriteXLS();
            Assert.Equal(Dump(wb), Dump(ExcelWorkbook.ReadXLS(written)));
        }

        [Fact]
        public void FileThatIsNotACompoundFileGivesTheLibrarysError()
        {
            Assert.ThrowsAny<ApplicationException>(() => ExcelWorkbook.ReadXLS(new MemoryStream(Encoding.ASCII.GetBytes(new string('x', 2048)))));
        }
    }
}
