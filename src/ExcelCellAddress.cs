/*
 * Holds a zero-based cell position with value equality over row, column and sheet, and formats it
 * by making row and column one-based.
 */
namespace Docs.Excel
{
    /// <summary>
    /// Zero-based row, column and sheet position of a cell; ToString gives the "A1" form.
    /// </summary>
    internal struct ExcelCellAddress
    {
        public int RowIndex;
        public int ColumnIndex;
        public int WsheetIndex;

        public ExcelCellAddress(int RowIndex, int ColumnIndex)
            : this(RowIndex, ColumnIndex, 0)
        {
        }

        public ExcelCellAddress(int RowIndex, int ColumnIndex, int WsheetIndex)
        {
            this.RowIndex = RowIndex;
            this.ColumnIndex = ColumnIndex;
            this.WsheetIndex = WsheetIndex;
        }

        public override string ToString()
        {
            // Both indices are shifted to one-based first: ColumnIndex 0 and RowIndex 4 give
            // ColumnIndexToName(1) followed by "5".
            return ExcelColumn.ColumnIndexToName(ColumnIndex + 1) + (RowIndex + 1).ToString();
        }

        public static bool operator ==(ExcelCellAddress lhs, ExcelCellAddress rhs)
        {
            return lhs.RowIndex == rhs.RowIndex && lhs.ColumnIndex == rhs.ColumnIndex && lhs.WsheetIndex == rhs.WsheetIndex;
        }

        public static bool operator !=(ExcelCellAddress lhs, ExcelCellAddress rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            return obj is ExcelCellAddress && this == (ExcelCellAddress)obj;
        }

        public override int GetHashCode()
        {
            // Row times 16384 plus column gives distinct values for columns 0 to 16383 within a
            // sheet, and the sheet index goes to the high bits; row 2, column 3, sheet 0 gives
            // 32771.
            return (RowIndex * 16384 + ColumnIndex) ^ (WsheetIndex << 28);
        }
    }
}
