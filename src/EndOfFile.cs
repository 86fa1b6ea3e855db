namespace Docs.Excel
{
    /// <summary>
    /// Represents the EOF record that ends the workbook globals and each sheet.
    /// </summary>
    internal class EndOfFile
    {
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.EOF);
            writer.NotCryptedWrite((short)0);
        }
    }
}
