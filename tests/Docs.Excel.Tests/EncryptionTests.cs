/*
 * Writes a workbook with long shared strings, numbers, a formula, a boolean, sheet protection and
 * a workbook password to .xls and .xlsx files. It then checks that reading with the password
 * restores everything and that a wrong or missing password throws.
 */
using System;
using System.IO;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
    public class EncryptionTests
    {
        static string TempFile(string ext)
        {
            return Path.Combine(Path.GetTempPath(), "enc_" + Guid.NewGuid().ToString("N") + ext);
        }

        // 64 distinct strings of about 160 characters need SST CONTINUE records in .xls.
        static string Text(int r)
        {
            // Each string is 150 copies of one letter after a row prefix; the letter repeats every
            // 26 rows, but the row number keeps the strings distinct.
            return "row " + r + " " + new string((char)('a' + r % 26), 150);
        }

        static ExcelWorkbook Book()
        {
            ExcelWorkbook wb = new ExcelWorkbook();
            ExcelWorksheet ws = wb.Worksheets.Add("Data");
            for (int r = 0; r < 64; r++)
            {
                ws.Cells[r, 0].Value = Text(r);
                ws.Cells[r, 1].Value = r * 2.5;
            }
            // A string starting with = that is set through Value is read back as a formula, as the
            // FormulaString check shows.
            ws.Cells[1, 2].Value = "=A2";
            ws.Cells[2, 2].Value = true;
            // The sheet password is separate from the workbook password set below.
            ws.Protection.IsProtected = true;
            ws.Protection.Password = "sheet";
            ws.Protection.Sort = true;
            wb.Options.Password = "pw";
            return wb;
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void EncryptedWorkbookReadsBackOnlyWithItsPassword(string ext)
        {
            string path = TempFile(ext);
            bool xls = ext == ".xls";
            if (xls)
                Book().WriteXLS(path);
            else
                Book().WriteXLSX(path);
            Func<string, ExcelWorkbook> read = pw => xls ? ExcelWorkbook.ReadXLS(path, pw) : ExcelWorkbook.ReadXLSX(path, pw);

            ExcelWorksheet ws = read("pw").Worksheets[0];
            for (int r = 0; r < 64; r++)
            {
                Assert.Equal(Text(r), ws.Cells[r, 0].Value);
                Assert.Equal(r * 2.5, Convert.ToDouble(ws.Cells[r, 1].Value));
            }
            Assert.Equal("=A2", ws.Cells[1, 2].FormulaString);
            Assert.Equal(Text(1), ws.Cells[1, 2].Value);
            Assert.True(Convert.ToBoolean(ws.Cells[2, 2].Value));
            Assert.True(ws.Protection.IsProtected && ws.Protection.Sort);

            // A wrong password must raise an ApplicationException whose runtime type is named
            // ExcelException.
            Assert.Equal("ExcelException", Assert.ThrowsAny<ApplicationException>(() => read("wrong")).GetType().Name);
            Assert.ThrowsAny<ApplicationException>(() => xls ? ExcelWorkbook.ReadXLS(path) : ExcelWorkbook.ReadXLSX(path));
        }
    }
}
