/*
 * Builds a small price workbook in memory, saves it as .xls, .xlsx, .csv and a password-protected
 * .xlsx, then reads each file back and prints its cells. It also writes a small HTML page,
 * converts it to a workbook and prints that workbook's cells. The same workbook object is written
 * four times, so the order of the writes decides which files carry the password. Show prints a
 * fixed A1:B6 block, while ShowCells walks the sheet's row and column counts.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Docs.Excel;
using Docs.Excel.Converting;
using Docs.Html;

namespace Docs.Excel.Example
{
    /// <summary>
    /// Makes a workbook, writes it as .xls, .xlsx, .csv and a password-protected .xlsx into the folder
    /// given on the command line, reads each back, and turns a small HTML page into a workbook.
    /// </summary>
    internal static class Program
    {
        static void Main(string[] args)
        {
            // A relative folder, including the default "example-output", resolves against the
            // current directory; CreateDirectory also succeeds when the folder already exists.
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "example-output");
            Directory.CreateDirectory(folder);

            var workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("Prices");
            sheet.Cells["A1"].Value = "Item";
            sheet.Cells["B1"].Value = "Price";
            sheet.Cells["A2"].Value = "Apples";
            sheet.Cells["B2"].Value = 1.25;
            sheet.Cells["A3"].Value = "Pears";
            sheet.Cells["B3"].Value = 2.5;
            var bold = new ExcelCellFont("Arial", 10, Color.Black);
            bold.Bold = true;
            // Both the font and the fill apply to the whole header range A1:B1.
            sheet.Cells["A1:B1"].Style.Font = bold;
            sheet.Cells["A1:B1"].SetFillColorOfCell(Color.LightBlue);
            sheet.Cells["A4"].Value = "Total";
            sheet.Cells["B4"].FormulaString = "=SUM(B2:B3)";
            // The name "Total" on B4 shows up later in the list from GetListNamesOfCells.
            sheet.Cells["B4"].DefinedName = "Total";
            sheet.Cells["A5"].Value = "Home page";
            sheet.Cells["A5"].Hyperlink.Link = "http://example.com/";

            string picture = Path.Combine(folder, "dot.png");
            using (var bitmap = new Bitmap(40, 40))
            {
                // The Graphics object is disposed before Save, so the drawing is finished when the
                // PNG is written.
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.OrangeRed);
                bitmap.Save(picture, ImageFormat.Png);
            }
            // The picture is added by file path, so the PNG must be saved before this call.
            sheet.Pictures.Add(picture);

            string xls = Path.Combine(folder, "prices.xls");
            string xlsx = Path.Combine(folder, "prices.xlsx");
            string csv = Path.Combine(folder, "prices.csv");
            string secret = Path.Combine(folder, "prices-secret.xlsx");
            workbook.WriteXLS(xls);
            workbook.WriteXLSX(xlsx);
            workbook.WriteCSV(csv);
            // The password is set only after the .xls, .xlsx and .csv writes, so only
            // prices-secret.xlsx is protected.
            workbook.Options.Password = "secret";
            workbook.WriteXLSX(secret);

            Show(xls, ExcelWorkbook.ReadXLS(xls));
            Show(xlsx, ExcelWorkbook.ReadXLSX(xlsx));
            Show(csv, ExcelWorkbook.ReadCSV(csv));
            // The protected file is read with the same password it was written with.
            Show(secret + " (password \"secret\")", ExcelWorkbook.ReadXLSX(secret, "secret"));
            Console.WriteLine("Named cells: " + string.Join(", ", workbook.GetListNamesOfCells()));

            string page = Path.Combine(folder, "page.html");
            File.WriteAllText(page, "<html><head><style>td { border: 1px solid black }</style></head><body>"
                + "<h1>Report</h1><table><tr><td><b>Name</b></td><td>Value</td></tr>"
                + "<tr><td>Answer</td><td style=\"color:red\">42</td></tr></table></body></html>");
            // The HTML must be on disk first, because HtmlDoc.Load reads it from the path.
            ExcelWorkbook fromHtml = new HtmlToExcel().Convert(HtmlDoc.Load(page));
            string htmlXlsx = Path.Combine(folder, "page.xlsx");
            fromHtml.WriteXLSX(htmlXlsx);
            ShowCells(htmlXlsx + " (from " + page + ")", ExcelWorkbook.ReadXLSX(htmlXlsx));
        }

        /// <summary>
        /// Prints each non-empty cell once with its address; a merged range at its top-left cell.
        /// </summary>
        static void ShowCells(string file, ExcelWorkbook workbook)
        {
            Console.WriteLine(file + ":");
            ExcelWorksheet sheet = workbook.Worksheets[0];
            // Columns are tried from 0 up to and including this count.
            int columns = sheet.Columns.Count;
            for (int row = 0; row < sheet.Rows.Count; row++)
                for (int column = 0; column <= columns; column++)
                {
                    ExcelCell cell = sheet.Cells[row, column];
                    // For a plain cell the first indexes equal its own, so it prints once; a
                    // merged range prints only at its top-left address.
                    if (cell.FirstRowIndex == row && cell.FirstColumIndex == column && !string.IsNullOrEmpty(cell.Value?.ToString()))
                        Console.WriteLine("  " + (char)('A' + column) + (row + 1) + ": " + cell.Value);
                }
        }

        static void Show(string file, ExcelWorkbook workbook)
        {
            Console.WriteLine(file + ":");
            ExcelWorksheet sheet = workbook.Worksheets[0];
            // Rows 0 to 5 and columns 0 to 1 cover A1:B6, so row 3 prints "  Total | " followed by
            // the value read back for B4.
            for (int row = 0; row < 6; row++)
            {
                string line = "";
                for (int column = 0; column < 2; column++)
                    line += (column > 0 ? " | " : "  ") + sheet.Cells[row, column].Value;
                Console.WriteLine(line);
            }
        }
    }
}
