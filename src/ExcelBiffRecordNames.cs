namespace Docs.Excel
{
    /// <summary>
    /// The ids of the column records.
    /// </summary>
    internal enum ExcelBiffRecordNames : short
    {
        Defcolwidth = 0x0055,
        Colinfo = 0x007D
    }
}
