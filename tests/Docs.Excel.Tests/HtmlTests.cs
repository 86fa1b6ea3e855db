/*
 * Converts HTML into workbooks and checks where text, tables and pictures land and which styles
 * reach the cells. The larger test converts a styled page with an offset start cell and saves it
 * as .xlsx. It then checks the saved zip's media parts and reads the file back. A second pass
 * covers awkward table layouts. The other two tests check the HTML parser's handling of loose
 * markup and how competing CSS rules resolve. Find locates a cell by its text wherever the layout
 * put it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Docs.Excel;
using Docs.Excel.Converting;
using Docs.Html;
using Xunit;

namespace Docs.Excel.Tests
{
    public class HtmlTests
    {
        /// <summary>
        /// Scans rows and columns 0 to 19 in row order and returns the first cell whose value
        /// equals the text. Only string values can match, so a table cell such as "12" is found
        /// only because it is stored as text.
        /// </summary>
        static ExcelCell Find(ExcelWorksheet ws, string text)
        {
            for (int r = 0; r < 20; r++)
                for (int c = 0; c < 20; c++)
                    if (text.Equals(ws.Cells[r, c].Value))
                        return ws.Cells[r, c];
            // Throwing an xunit failure gives a readable message instead of a null reference in
            // the caller.
            throw new Xunit.Sdk.XunitException("no cell holds " + text);
        }

        [Fact]
        public void HtmlPageBecomesWorkbook()
        {
            string png;
            // A 40×20 bitmap cleared to green is saved as PNG and base64-encoded so it can be
            // embedded as a data URI image.
            using (var bitmap = new Bitmap(40, 20))
            using (var stream = new MemoryStream())
            {
                Graphics.FromImage(bitmap).Clear(Color.Green);
                bitmap.Save(stream, ImageFormat.Png);
                png = Convert.ToBase64String(stream.ToArray());
            }
            // The page has two style blocks and a heading. It also has a paragraph with bold and
            // italic runs, a two-item list, a table whose header uses colspan and rowspan with one
            // row outside tbody, then an image and a closing paragraph.
            string html = "<html><head><style>body { background-color: #FFFFCC } h1 { font-size: 16pt; font-weight: bold; color: navy }"
                + " td, th { border: 1px solid black }</style><style>.red { color: red }</style></head><body>"
                + "<h1>Sales report</h1><p>Figures for <b>May</b> <i>2024</i></p><ul><li>North</li><li>South</li></ul>"
                + "<table><thead><tr><th colspan=\"2\">Region</th><th rowspan=\"3\">Total</th></tr></thead><tbody><tr><td>North</td><td class=\"red\">12</td></tr></tbody>"
                + "<tr><td style=\"font-weight:bold\">South</td><td>7</td></tr></table><img src=\"data:image/png;base64," + png + "\"><p>End</p></body></html>";

            // RowStart and ColumnStart of 1 shift the output, which is why the heading is expected
            // at Cells[1,1] rather than [0,0].
            ExcelWorkbook wb = new HtmlToExcel { RowStart = 1, ColumnStart = 1 }.Convert(HtmlDoc.Create(html));
            string path = Path.Combine(Path.GetTempPath(), "HtmlTests.xlsx");
            wb.WriteXLSX(path);
            ExcelWorksheet ws = wb.Worksheets[0];

            ExcelCell title = ws.Cells[1, 1];
            Assert.Equal("Sales report", title.Value);
            Assert.True(title.Style.Font.Bold);
            Assert.Equal(16, title.Style.Font.Size);
            Assert.Equal(Color.Navy.ToArgb(), title.Style.Font.Color.ToArgb());
            // Only the low 24 bits are compared, so the body's background colour is checked
            // without its alpha.
            Assert.Equal(0xFFFFCC, title.Style.BackgroundColor.ToArgb() & 0xFFFFFF);
            // The inline bold and italic runs are joined into one cell's text.
            Assert.Equal("Figures for May 2024", ws.Cells[2, 1].Value);
            Assert.Equal("●North", ws.Cells[3, 1].Value);
            Assert.Equal("●South", ws.Cells[4, 1].Value);

            ExcelCell region = Find(ws, "Region"), north = Find(ws, "North"), red = Find(ws, "12"), total = Find(ws, "Total"), south = Find(ws, "South");
            Assert.Equal(TypeOfBorderLine.Thin, region.Style.Borders.TopLineStyle);
            // The first body row comes directly under the header row, and the table starts in
            // column 1 like the text above it.
            Assert.Equal((region.FirstRowIndex + 1, 1), (north.FirstRowIndex, region.FirstColumIndex));
            // Region's colspan of 2 makes it span from North's column to the column of the 12
            // cell.
            Assert.Equal((north.FirstColumIndex, red.LastColumIndex), (region.FirstColumIndex, region.LastColumIndex));
            Assert.True(red.FirstColumIndex > north.LastColumIndex);
            Assert.Equal(Color.Red.ToArgb(), red.Style.Font.Color.ToArgb());
            // Total's rowspan of 3 starts on Region's row and ends on South's row. That row lies
            // outside tbody and still starts in column 1.
            Assert.Equal((region.FirstRowIndex, north.FirstRowIndex + 1, 1), (total.FirstRowIndex, total.LastRowIndex, south.FirstColumIndex));
            Assert.True(south.Style.Font.Bold);
            // Total takes the first column after Region's merged span.
            Assert.Equal(region.LastColumIndex + 1, total.FirstColumIndex);
            // The picture takes the row between the table and "End", shifted with the text.
            Assert.Equal(south.FirstRowIndex + 2, Find(ws, "End").FirstRowIndex);
            // The picture is anchored one row below South, in the start column.
            Assert.Equal((south.FirstRowIndex + 1, 1), (ws.Pictures[0].Anchor.From.Row, ws.Pictures[0].Anchor.From.Column));
            using (ZipArchive zip = ZipFile.OpenRead(path))
                Assert.Single(zip.Entries, entry => entry.FullName.StartsWith("xl/media/"));
            // Reading the saved file back checks that it opens and keeps the header cell.
            Assert.Equal("Region", ExcelWorkbook.ReadXLSX(path).Worksheets[0].Cells[region.FirstRowIndex, 1].Value);

            // An empty body, a script between cells, rows of unequal length, a row-spanning cell of
            // several lines and a nested row whose second cell is the taller one.
            Assert.Null(new HtmlToExcel().Convert(HtmlDoc.Create("<html><body></body></html>")).Worksheets[0].Cells[0, 0].Value);
            // No start offsets here, so output begins at row 0, column 0.
            ws = new HtmlToExcel().Convert(HtmlDoc.Create("<html><body><table align=\"center\"><tr><td>a</td><script>s</script><td>b</td></tr>"
                + "<tr><td>c</td><td>d</td><td>e</td></tr></table><table><tr><td rowspan=\"2\">p1<br>p2<br>p3</td><td>q1</td></tr><tr><td>q2</td></tr>"
                + "<tr><td>r1</td></tr></table><table><tr><td><table><tr><td><img src=\"data:image/png;base64," + png + "\"></td><td>s1<br>s2<br>s3<br>s4</td></tr></table></td><td>u</td></tr>"
                + "<tr><td>t1</td></tr></table></body></html>")).Worksheets[0];
            // The script between a and b takes no column, so b follows a directly, and the longer
            // second row starts in a's column.
            Assert.Equal((Find(ws, "a").LastColumIndex + 1, Find(ws, "c").FirstColumIndex), (Find(ws, "b").FirstColumIndex, Find(ws, "a").FirstColumIndex));
            // The row-spanning cell's three lines push r1 down to the row after p3.
            Assert.Equal(Find(ws, "p3").LastRowIndex + 1, Find(ws, "r1").FirstRowIndex);
            // The nested row's second cell has four lines, so its height, not the picture's,
            // decides that t1 starts right after s4.
            Assert.Equal(Find(ws, "s4").LastRowIndex + 1, Find(ws, "t1").FirstRowIndex);
        }

        [Fact]
        public void ParserToleratesLooseHtml()
        {
            // The input has a doctype, mixed-case tags, a comment, unclosed p, li, td and tr
            // elements and a stray closing i tag.
            HtmlDoc doc = HtmlDoc.Create("<!DOCTYPE html>\n<HTML><Body>\n  <!-- note -->\n<p>a &amp;\n  b<p>x<br>y"
                + "<ul><li>1<li>2</ul><table><tr><td>c1<td>c2<tr><td>c3</table></i></body>");
            // "BODY" finds the element written as "Body", so this lookup ignores case.
            HtmlTag body = (HtmlTag)doc.Nodes.FindByName("BODY")[0];
            // Each unclosed p ends where the next block starts. The comment and whitespace leave
            // no child tags, and the tag names come back in lower case.
            Assert.Equal("p p ul table", string.Join(" ", body.Nodes.Select(n => ((HtmlTag)n).Name)));
            // The entity is decoded and the line break with its indentation collapses to one
            // space.
            Assert.Equal("a & b", ((HtmlTag)body.Nodes[0]).Text);
            // "x", the br and "y" make three child nodes.
            Assert.Equal(3, ((HtmlTag)body.Nodes[1]).Nodes.Count);
            Assert.Equal(2, ((HtmlTag)body.Nodes[2]).Nodes.Count);
            HtmlNodeCollection rows = ((HtmlTag)body.Nodes[3]).Nodes;
            // An unclosed td ends at the next td or tr, giving rows of two and one cells.
            Assert.Equal("2 1", string.Join(" ", rows.Select(r => ((HtmlTag)r).Nodes.Count)));
        }

        [Fact]
        public void CssRulesApplyBySpecificity()
        {
            // Class, id, type, child and descendant selectors compete here. A pseudo-class group,
            // an @media print block and numeric font weights are included too.
            string html = "<html><head><style>.x { color: green } #y { color: red } p { color: blue } a:hover, p:first-child { color: yellow }"
                + " div > p { font-weight: bold } div p { font-style: italic } @media print { p { font-size: 30pt } } span p { border: thin solid black } .n { font-weight: 400 }</style></head>"
                + "<body><div><p class=\"x\">one</p><p class=\"x\" id=\"y\">two</p><span><p>three</p></span></div><p class=\"n\">four</p><p style=\"font-weight:400\">five</p></body></html>";
            ExcelWorksheet ws = new HtmlToExcel().Convert(HtmlDoc.Create(html)).Worksheets[0];
            // No start offset, so the three paragraphs inside the div land in rows 0 to 2.
            ExcelCellFont one = ws.Cells[0, 0].Style.Font, two = ws.Cells[1, 0].Style.Font, three = ws.Cells[2, 0].Style.Font;
            // The id rule beats the class rule for "two", the class rule beats the type rule for
            // "one", and the yellow pseudo-class rule reaches none of them.
            Assert.Equal(new[] { Color.Green.ToArgb(), Color.Red.ToArgb(), Color.Blue.ToArgb() }, new[] { one.Color.ToArgb(), two.Color.ToArgb(), three.Color.ToArgb() });
            // The child selector div > p misses "three", whose parent is the span.
            Assert.Equal(new[] { true, true, false }, new[] { one.Bold, two.Bold, three.Bold });
            // The descendant selector div p reaches "three" through the span.
            Assert.True(one.Italic && three.Italic);
            // The print-only 30pt size is not applied, so the size stays 11.
            Assert.Equal(11, three.Size);
            Assert.Equal(TypeOfBorderLine.Thin, ws.Cells[2, 0].Style.Borders.BottomLineStyle);
            // Weight 400 counts as not bold, whether it comes from a class or an inline style.
            Assert.Equal(new[] { false, false }, new[] { Find(ws, "four").Style.Font.Bold, Find(ws, "five").Style.Font.Bold });
        }
    }
}
