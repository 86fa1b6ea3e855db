using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// The sixteen built-in XF records (0x00E0) of a new workbook: fifteen style XFs and the default cell XF.
    /// </summary>
    internal class StandartXFCollection
    {
        public Stream GetData()
        {
            MemoryStream stream = new MemoryStream();
            for (int i = 0; i < 16; i++)
            {
                // Style XFs 1 and 2 use font 1, 3 and 4 use font 2, the others font 0. A style XF
                // has protection word 0xFFF5 (locked, style, no parent) and attribute flags 0xF400
                // (except XF 0); the cell XF 15 has protection word 0x0001. All are bottom-aligned,
                // with pattern colours 64 and 65.
                byte font = (byte)(i == 1 || i == 2 ? 1 : (i == 3 || i == 4 ? 2 : 0));
                byte[] record = { 0xE0, 0x00, 0x14, 0x00,
                    font, 0x00, 0x00, 0x00, (byte)(i == 15 ? 0x01 : 0xF5), (byte)(i == 15 ? 0x00 : 0xFF), 0x20, 0x00,
                    0x00, (byte)(i == 0 || i == 15 ? 0x00 : 0xF4), 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xC0, 0x20 };
                stream.Write(record, 0, record.Length);
            }
            stream.Position = 0;
            return stream;
        }
    }
}
