namespace Docs.Excel
{
    /// <summary>
    /// Represents the DIMENSION record: the used range of a sheet.
    /// </summary>
    internal class Dimension
    {
        int FirstRow, LastRow, FirstColumn, LastColumn;

        public Dimension(ExcelWorksheet worksheet)
        {
            FirstRow = worksheet.Rows.FirstRow;
            LastRow = worksheet.Rows.LastRow;
            FirstColumn = worksheet.Rows.FirstColumnIndex;
            LastColumn = worksheet.Rows.LastColumnIndex;
        }

        /// <summary>
        /// The last row and column are written one past the used range, as the format requires.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)0x0200);
            writer.NotCryptedWrite((short)14);
            writer.Write(FirstRow);
            writer.Write(LastRow);
            writer.Write((short)FirstColumn);
            writer.Write((short)LastColumn);
            writer.Write((short)0);
        }
    }
}
