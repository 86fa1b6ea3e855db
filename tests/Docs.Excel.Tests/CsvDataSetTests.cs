/*
 * Checks three things: that a workbook's first sheet survives being written to CSV and read back
 * from a file, a stream and an HTTP URL; that CSV reading keeps at most 64 rows; and that the
 * tables of a DataSet round-trip through worksheets, with a cap on sheets and rows when reading a
 * DataSet.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Xunit;

namespace Docs.Excel.Tests
{
    public class CsvDataSetTests
    {
        /// <summary>
        /// The values hold both delimiters, a newline and non-ASCII text, and the sheet leaves C1,
        /// B2 and the row at index 2 empty, so quoting, encoding and gaps are all exercised.
        /// </summary>
        static ExcelWorkbook BuildSheet()
        {
            var wb = new ExcelWorkbook();
            var ws = wb.Worksheets.Add("Csv");
            wb.Worksheets.Add("Second");
            ws.Cells[0, 0].Value = "a;b,c";
            ws.Cells[0, 1].Value = "line1\nline2";
            // The integer comes back as the double 42.0, as AssertSheet expects.
            ws.Cells[0, 3].Value = 42;
            ws.Cells[1, 0].Value = 1.5;
            ws.Cells[1, 2].Value = "Grüße; ok";
            ws.Cells[3, 1].Value = "after empty row";
            return wb;
        }

        static void AssertSheet(ExcelWorkbook wb)
        {
            var ws = wb.Worksheets[0];
            Assert.Equal("a;b,c", ws.Cells[0, 0].Value);
            Assert.Equal("line1\nline2", ws.Cells[0, 1].Value);
            Assert.True(ws.Cells[0, 2].IsEmpty);
            Assert.Equal(42.0, ws.Cells[0, 3].Value);
            Assert.Equal(1.5, ws.Cells[1, 0].Value);
            Assert.True(ws.Cells[1, 1].IsEmpty);
            Assert.Equal("Grüße; ok", ws.Cells[1, 2].Value);
            Assert.True(ws.Cells[2, 0].IsEmpty);
            Assert.Equal("after empty row", ws.Cells[3, 1].Value);
        }

        [Fact]
        public void CsvRoundTripsThroughFileStreamAndUri()
        {
            var wb = BuildSheet();
            string path = Path.Combine(Path.GetTempPath(), "csvjob-" + Guid.NewGuid() + ".csv");
            wb.WriteCSV(path);
            // Writing leaves both sheets in the workbook, and AssertSheet checks only the first
            // sheet of what is read.
            Assert.Equal(2, wb.Worksheets.Count);
            AssertSheet(ExcelWorkbook.ReadCSV(path));

            // With a comma delimiter the first value, which holds a comma, must be quoted, as the
            // StartsWith check shows.
            wb.Options.CsvDelimiter = ',';
            wb.Options.CsvCharacterEncoding = Encoding.UTF8;
            byte[] comma = wb.WriteCSV().ToArray();
            Assert.StartsWith("\"a;b,c\",", Encoding.UTF8.GetString(comma));
            AssertSheet(ExcelWorkbook.ReadCSV(new MemoryStream(comma), ',', Encoding.UTF8));
            // The same bytes served over local HTTP must parse the same way when read from the
            // server's Url.
            using (var server = new LocalHttpServer(comma))
                AssertSheet(ExcelWorkbook.ReadCSV(server.Url, ',', Encoding.UTF8));
            File.Delete(path);
        }

        [Fact]
        public void CsvReadStopsAt64Rows()
        {
            var text = new StringBuilder();
            // This builds 70 lines of the form number;x, so row i holds i in its first column.
            for (int i = 0; i < 70; i++)
                text.Append(i).Append(";x\n");
            var ws = ExcelWorkbook.ReadCSV(new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()))).Worksheets[0];
            // Rows 0 to 63, 64 in all, are kept, and the row at index 64 is empty.
            Assert.Equal(63.0, ws.Cells[63, 0].Value);
            Assert.True(ws.Cells[64, 0].IsEmpty);
        }

        [Fact]
        public void DataSetRoundTrips()
        {
            var ds = new DataSet();
            var people = ds.Tables.Add("People");
            people.Columns.Add("Name", typeof(string));
            people.Columns.Add("Age", typeof(int));
            people.Rows.Add("Ann", 31);
            people.Rows.Add("Bob", DBNull.Value);
            var cities = ds.Tables.Add("Cities");
            cities.Columns.Add("City", typeof(string));
            cities.Columns.Add("Capital", typeof(bool));
            cities.Rows.Add("Paris", true);

            var wb = new ExcelWorkbook();
            wb.ReadFromDataSet(ds);
            DataSet back = wb.WriteToDataSet();

            Assert.Equal(2, back.Tables.Count);
            foreach (DataTable table in ds.Tables)
            {
                DataTable got = back.Tables[table.TableName];
                Assert.Equal(table.Columns.Count, got.Columns.Count);
                Assert.Equal(table.Rows.Count, got.Rows.Count);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    Assert.Equal(table.Columns[c].ColumnName, got.Columns[c].ColumnName);
                    for (int r = 0; r < table.Rows.Count; r++)
                        Assert.Equal(table.Rows[r][c].ToString(), got.Rows[r][c].ToString());
                }
            }
        }

        [Fact]
        public void DataSetReadKeepsTrialLimits()
        {
            var ds = new DataSet();
            for (int t = 0; t < 4; t++)
            {
                var table = ds.Tables.Add("T" + t);
                table.Columns.Add("N", typeof(int));
                for (int r = 0; r < 70; r++)
                    table.Rows.Add(r);
            }
            var wb = new ExcelWorkbook();
            wb.ReadFromDataSet(ds);
            // Four tables of 70 rows give three sheets, and the first sheet comes back as a table
            // with 63 rows.
            Assert.Equal(3, wb.Worksheets.Count);
            Assert.Equal(63, wb.WriteToDataSet().Tables[0].Rows.Count);
        }
    }
}
