using System.Data;

namespace Docs.Excel
{
    /// <summary>
    /// Represents an Microsoft Excel worksheet.
    /// </summary>
    public partial class ExcelWorksheet
    {
        /// <summary>
        /// Creates a table named after the worksheet: the first row gives the column names, the other rows the values.
        /// </summary>
        internal DataTable WriteToDataTable()
        {
            DataTable table = new DataTable(Name);
            ExcelRow[] rows = _Rows.GetRows();

            foreach (ExcelRow row in rows)
                while (table.Columns.Count < row.LastCellIndex)
                    table.Columns.Add(null, typeof(object));

            foreach (ExcelRow row in rows)
            {
                DataRow dataRow = table.NewRow();
                foreach (BasicExcelCell cell in row.GetCells())
                {
                    if (cell.Value == null)
                        continue;
                    if (row.RowIndex == 0)
                        table.Columns[cell._CellIndex.ColumnIndex].ColumnName = cell.Value.ToString();
                    else
                        dataRow[cell._CellIndex.ColumnIndex] = cell.Value;
                }
                if (row.RowIndex != 0)
                    table.Rows.Add(dataRow);
            }

            return table;
        }

        /// <summary>
        /// Fills the worksheet from the table: the column names go into the first row, the values into the rows below.
        /// </summary>
        /// <param name="table">The table.</param>
        internal void ReadFromDataTable(DataTable table)
        {
            for (int column = 0; column < table.Columns.Count; column++)
                _Rows[0][column].ParseValue(table.Columns[column].ColumnName);

            for (int row = 0; row < table.Rows.Count && row < 63; row++)
                for (int column = 0; column < table.Columns.Count; column++)
                    if (table.Rows[row][column] != System.DBNull.Value)
                        _Rows[row + 1][column].ParseValue(table.Rows[row][column].ToString());
        }
    }
}
