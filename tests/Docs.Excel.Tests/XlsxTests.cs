/*
 * Tests that the workbook library keeps cells, styles, formulas, links, layout, protection,
 * headers and pictures when a workbook is written to XLSX and read back. BuildRich fills a
 * workbook and AssertRich checks what the reader returns. The round trip is run through a file
 * path, a byte stream, an HTTP URL and a package whose styles part EditPart has rewritten. The
 * remaining tests read fixture files, check the row and sheet limits the writer applies, and check
 * that pictures keep their images, anchors and escaped text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace Docs.Excel.Tests
{
    public class XlsxTests
    {
        /// <summary>
        /// A GUID in each name keeps temp files from colliding between tests or runs.
        /// </summary>
        static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "xlsxjob-" + Guid.NewGuid() + extension);
        }

        /// <summary>
        /// Stays within the first 64 rows, since WritingKeepsTrialLimits shows the writer drops
        /// later rows.
        /// </summary>
        static ExcelWorkbook BuildRich()
        {
            var wb = new ExcelWorkbook();
            var ws = wb.Worksheets.Add("Data");
            wb.Worksheets.Add("Other");
            ws.Cells[0, 0].Value = "Text";
            ws.Cells[0, 1].Value = 12.5;
            ws.Cells[0, 2].Value = true;
            ws.Cells[0, 3].Value = new DateTime(2024, 5, 6);
            // Two runs with different fonts make one rich-text cell. AssertRich expects the runs'
            // text joined as the cell's value.
            ws.Cells[1, 0].RichString.Add("red ", new ExcelCellFont("Arial", 12, Color.Red));
            ws.Cells[1, 0].RichString.Add("blue", new ExcelCellFont("Arial", 14, Color.Blue));
            ws.Cells[1, 1].Value = "bold";
            ws.Cells[1, 1].Style.Font.Bold = true;
            ws.Cells[1, 2].Value = "filled";
            ws.Cells[1, 2].SetFillColorOfCell(Color.Yellow);
            ws.Cells[2, 0].Value = "merged";
            // A3:B4 covers rows 2–3 and columns 0–1, so AssertRich can check B4, which is inside
            // the range but not its first cell.
            ws.Cells["A3:B4"].IsMerged = true;
            ws.Cells[4, 0].Value = 2;
            // A5 holds 2, so reading back must give 6.0 here and through the defined name "Total".
            ws.Cells[4, 1].Value = "=A5*3";
            ws.Cells[4, 1].DefinedName = "Total";
            ws.Cells[5, 0].Value = "site";
            ws.Cells[5, 0].Hyperlink.Link = "https://example.com/page.html";
            ws.Cells[5, 0].Hyperlink.Tooltip = "Go there";
            ws.Cells[5, 1].Hyperlink.Link = "Other!A1";
            // This cell has no value of its own. AssertRich expects the description to come back
            // as the cell's text.
            ws.Cells[5, 1].Hyperlink.Description = "jump";
            // A relative link comes back as Path.GetFullPath of itself, which resolves against the
            // current directory.
            ws.Cells[5, 2].Hyperlink.Link = "docs/q1.pdf";
            for (int r = 6; r < 10; r++)
                ws.Cells[r, 0].Value = r;
            ws.Columns[0].Width = 150;
            ws.Rows[0].Height = 30;
            ws.ViewOptions.Panes.XSplit = 1;
            ws.ViewOptions.Panes.YSplit = 2;
            ws.ViewOptions.Panes.TopLeftCell = "B3";
            ws.ViewOptions.Panes.ActivePane = TypeOfActivePane.BottomRight;
            ws.ViewOptions.Panes.IsFrozenPane = true;
            ws.ViewOptions.ShowGridLines = false;
            ws.ViewOptions.Orientation = WorksheetOrientation.Landscape;
            ws.ViewOptions.PrintArea.SetPrintArea(0, 0, 5, 3);
            ws.HorizontalPageBreaks.Add(3);
            ws.VerticalPageBreaks.Add(2);
            ws.Protection.IsProtected = true;
            ws.Protection.Password = "pw";
            ws.Protection.Sort = true;
            ws.Protection.SelectUnlockedCells = false;
            ws.Header.DefaultString = "&CHead";
            ws.Footer.DefaultString = "&RPage &P";
            ws.Footer.IsDifferentFirst = true;
            ws.Footer.FirstPageString = "&Cfirst";
            return wb;
        }

        /// <summary>
        /// Shared by every read path in RichWorkbookRoundTripsThroughPathStreamAndUri. The third
        /// sheet name is the one the writer appends to each file it saves.
        /// </summary>
        static void AssertRich(ExcelWorkbook wb)
        {
            Assert.Equal(new[] { "Data", "Other", "Trial Version" }, wb.Worksheets.Names);
            var ws = wb.Worksheets[0];
            Assert.Equal("Text", ws.Cells[0, 0].Value);
            Assert.Equal(12.5, ws.Cells[0, 1].Value);
            Assert.Equal(true, ws.Cells[0, 2].Value);
            Assert.Equal(new DateTime(2024, 5, 6), ws.Cells[0, 3].Value);
            Assert.Equal("red blue", ws.Cells[1, 0].Value);
            Assert.True(ws.Cells[1, 1].Style.Font.Bold);
            Assert.Equal(Color.Yellow.ToArgb(), ws.Cells[1, 2].Style.PatternForeColor.ToArgb());
            Assert.True(ws.Cells[3, 1].IsMerged);
            Assert.Equal("=A5*3", ws.Cells[4, 1].FormulaString);
            Assert.Equal(6.0, ws.Cells[4, 1].Value);
            Assert.Equal(6.0, wb.GetCellByName("Total").Value);
            Assert.Equal("https://example.com/page.html", ws.Cells[5, 0].Hyperlink.Link);
            Assert.Equal("Go there", ws.Cells[5, 0].Hyperlink.Tooltip);
            Assert.Equal("Other!A1", ws.Cells[5, 1].Hyperlink.Link);
            Assert.Equal("jump", ws.Cells[5, 1].Value);
            Assert.Equal(Path.GetFullPath("docs/q1.pdf"), ws.Cells[5, 2].Hyperlink.Link);
            Assert.Equal(150, ws.Columns[0].Width);
            Assert.Equal(30, ws.Rows[0].Height);
            ExcelPanes panes = ws.ViewOptions.Panes;
            Assert.Equal((1, 2, "B3", TypeOfActivePane.BottomRight, true), (panes.XSplit, panes.YSplit, panes.TopLeftCell, panes.ActivePane, panes.IsFrozenPane));
            Assert.False(ws.ViewOptions.ShowGridLines);
            Assert.Equal(WorksheetOrientation.Landscape, ws.ViewOptions.Orientation);
            // The arguments come back in the order they were given to SetPrintArea: top, left,
            // bottom, right.
            ws.ViewOptions.PrintArea.GetPrintArea(out int top, out int left, out int bottom, out int right);
            Assert.Equal((0, 0, 5, 3), (top, left, bottom, right));
            Assert.Equal(3, ws.HorizontalPageBreaks[0].Row);
            Assert.Equal(2, ws.VerticalPageBreaks[0].Column);
            Assert.True(ws.Protection.IsProtected);
            Assert.True(ws.Protection.Sort && !ws.Protection.SelectUnlockedCells);
            Assert.Equal("&CHead", ws.Header.DefaultString);
            Assert.Equal("&RPage &P", ws.Footer.DefaultString);
            Assert.True(ws.Footer.IsDifferentFirst);
            Assert.Equal("&Cfirst", ws.Footer.FirstPageString);
        }

        /// <summary>
        /// Returns a copy of the package in which one part's text has been replaced by edit(text).
        /// GetEntry gives null for a missing name, which throws here.
        /// </summary>
        internal static byte[] EditPart(byte[] xlsx, string name, Func<string, string> edit)
        {
            var stream = new MemoryStream();
            stream.Write(xlsx, 0, xlsx.Length);
            // The stream is left open so it can still be read after the archive is disposed.
            // Disposing the archive is what writes the archive's final bytes, so ToArray must come
            // after this block.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Update, true))
            {
                string text;
                using (var reader = new StreamReader(zip.GetEntry(name).Open()))
                    text = reader.ReadToEnd();
                // Replacing the entry, not writing into it, means shorter text cannot leave old
                // bytes behind it.
                zip.GetEntry(name).Delete();
                using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    writer.Write(edit(text));
            }
            return stream.ToArray();
        }

        [Fact]
        public void RichWorkbookRoundTripsThroughPathStreamAndUri()
        {
            var wb = BuildRich();
            string path = TempFile(".xlsx");
            wb.WriteXLSX(path);
            byte[] bytes = wb.WriteXLSX().ToArray();
            // Writing does not add the extra sheet to the in-memory workbook; it still has its two
            // sheets.
            Assert.Equal(2, wb.Worksheets.Count);

            AssertRich(ExcelWorkbook.ReadXLSX(path));
            AssertRich(ExcelWorkbook.ReadXLSX(new MemoryStream(bytes)));
            var progress = new System.Collections.Generic.List<float>();
            using (var server = new LocalHttpServer(bytes))
                AssertRich(ExcelWorkbook.ReadXLSX(server.Url, (sender, e) => progress.Add(e.Percent)));
            // Each progress value is a share of the download rather than a running total, so the
            // values sum to 100, checked to one decimal place.
            Assert.True(progress.TrueForAll(p => p >= 0 && p <= 100));
            Assert.Equal(100f, progress.Sum(), 1);
            // Other writers leave out a "none" pattern type and give colours as six hex digits.
            AssertRich(ExcelWorkbook.ReadXLSX(new MemoryStream(EditPart(bytes, "xl/styles.xml",
                xml => xml.Replace("<patternFill patternType=\"none\" />", "<patternFill />").Replace("rgb=\"FFFFFF00\"", "rgb=\"FFFF00\"")))));
            // This runs only if every assertion above passed.
            File.Delete(path);
        }

        [Fact]
        public void ReadsFileWrittenByLibreOffice()
        {
            // A fixture saved by another spreadsheet application checks that the reader accepts
            // packages this library did not write.
            var ws = ExcelWorkbook.ReadXLSX(Path.Combine(AppContext.BaseDirectory, "data", "libreoffice.xlsx")).Worksheets["Fruit"];
            Assert.Equal("Name", ws.Cells[0, 0].Value);
            Assert.Equal("Kiwi, gold", ws.Cells[3, 0].Value);
            Assert.Equal(10.0, ws.Cells[2, 1].Value);
            Assert.Equal(0.25, ws.Cells[2, 2].Value);
            Assert.Equal("=B4*C4", ws.Cells[3, 3].FormulaString);
            // The formula's value comes back as 14.0.
            Assert.Equal(14.0, ws.Cells[3, 3].Value);
            Assert.True(ws.ViewOptions.ShowGridLines);
        }

        [Fact]
        public void ChartReadFromFileIsKept()
        {
            var wb = ExcelWorkbook.ReadXLSX(Path.Combine(AppContext.BaseDirectory, "data", "chart.xlsx"));
            // The chart goes through a second write and read. It must survive as a single picture
            // with the same anchor.
            var pictures = ExcelWorkbook.ReadXLSX(wb.WriteXLSX()).Worksheets[0].Pictures;
            Assert.Equal(1, pictures.Count);
            Assert.Equal(1, pictures[0].ImageType);
            Assert.Equal((5, 1, 11, 16), (pictures[0].Anchor.From.Column, pictures[0].Anchor.From.Row, pictures[0].Anchor.To.Column, pictures[0].Anchor.To.Row));
        }

        [Fact]
        public void WritingKeepsTrialLimits()
        {
            var wb = new ExcelWorkbook();
            var ws = wb.Worksheets.Add("Long");
            for (int r = 0; r < 70; r++)
                ws.Cells[r, 0].Value = r;
            // 70 rows are written, but the read-back shows rows 0–63 kept, row 64 empty, and a
            // sheet named "Trial Version" after the user's sheet.
            var back = ExcelWorkbook.ReadXLSX(wb.WriteXLSX());
            Assert.Equal("Trial Version", back.Worksheets[1].Name);
            Assert.Equal(63.0, back.Worksheets[0].Cells[63, 0].Value);
            Assert.True(back.Worksheets[0].Cells[64, 0].IsEmpty);
        }

        static string SaveImage(ImageFormat format, int width, int height, Color color)
        {
            // The standard ImageFormat values give names such as "Png" and "Jpeg", so the
            // extension follows the format.
            string path = TempFile("." + format.ToString().ToLower());
            using (var bitmap = new Bitmap(width, height))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                bitmap.Save(path, format);
            }
            return path;
        }

        [Fact]
        public void PicturesRoundTrip()
        {
            string png = SaveImage(ImageFormat.Png, 160, 90, Color.Red);
            string jpeg = SaveImage(ImageFormat.Jpeg, 80, 50, Color.Blue);
            var wb = new ExcelWorkbook();
            var ws = wb.Worksheets.Add("Pictures");
            ws.Cells[0, 0].Value = "pictures";
            ws.Pictures.Add(png);
            ws.Pictures.Add(jpeg);
            ws.Pictures[0].SetPosition(1, 1);
            // The eight arguments map, as asserted below, to From row, row offset, column and
            // column offset, then the same four for To.
            ws.Pictures[1].SetPosition(2, 0, 4, 0, 6, 5, 3, 7);
            // Removing the png picture leaves the jpeg picture at index 0, and only that one is
            // written for this sheet.
            Assert.True(ws.Pictures.RemoveAt(0));
            // The name and descriptor contain &, quotes and angle brackets, which must be escaped
            // in the written file and restored on reading.
            ws.Pictures[0].Name = "Blue & \"wide\" <1>";
            ws.Pictures[0].Descriptor = "it's <blue>";
            // A picture on a second sheet must not take the first sheet's media name.
            var more = wb.Worksheets.Add("More").Pictures;
            more.Add(jpeg);
            more.Add(png);
            more.Add(jpeg);
            // The first jpeg picture shares its image; the second is then its image's last user,
            // and the png picture before it must follow its image's new index.
            Assert.True(more.RemoveAt(0));
            Assert.True(more.RemoveAt(1));
            string path = TempFile(".xlsx");
            wb.WriteXLSX(path);

            var back = ExcelWorkbook.ReadXLSX(path);
            // Sheet 1 is "More", whose only remaining picture must still point at the 160×90 png
            // and not at the jpeg media of sheet 0.
            Assert.Equal(new Size(160, 90), back.Worksheets[1].Pictures[0].Image.Size);
            var pictures = back.Worksheets[0].Pictures;
            Assert.Equal(1, pictures.Count);
            ExcelCellAnchor anchor = pictures[0].Anchor;
            Assert.Equal((2, 0, 4, 0), (anchor.From.Row, anchor.From.RowOffset, anchor.From.Column, anchor.From.ColumnOffset));
            Assert.Equal((6, 5, 3, 7), (anchor.To.Row, anchor.To.RowOffset, anchor.To.Column, anchor.To.ColumnOffset));
            Assert.Equal(new Size(80, 50), pictures[0].Image.Size);
            Assert.Equal(("Blue & \"wide\" <1>", "it's <blue>"), (pictures[0].Name, pictures[0].Descriptor));
            File.Delete(png);
            File.Delete(jpeg);
            File.Delete(path);
        }
    }
}
