namespace Docs.Excel
{
    /// <summary>
    /// STYLE record (0x0293), kept as read and written back unchanged.
    /// </summary>
    internal class DefinedStyle
    {
        private byte[] Data;

        public DefinedStyle(GenericBiff Biff)
        {
            Data = Biff.Data;
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.STYLE);
            writer.NotCryptedWrite((short)Data.Length);
            writer.Write(Data);
        }
    }
}
