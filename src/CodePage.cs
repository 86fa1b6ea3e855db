namespace Docs.Excel
{
    /// <summary>
    /// Represents the CODEPAGE record; the workbook is always written as UTF-16 (1200).
    /// </summary>
    internal class CodePage
    {
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.CODEPAGE);
            writer.NotCryptedWrite((short)2);
            writer.Write((short)1200);
        }
    }
}
