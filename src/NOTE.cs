namespace Docs.Excel
{
    /// <summary>
    /// Represents a NOTE record (a cell comment) of a sheet, kept as its raw body.
    /// </summary>
    internal class NOTE
    {
        public byte[] Data;

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)0x001C);
            writer.NotCryptedWrite((short)Data.Length);
            writer.Write(Data);
        }
    }
}
