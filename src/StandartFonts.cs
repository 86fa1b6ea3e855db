using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// The five built-in FONT records (0x0031) of a new workbook: Arial Cyr, 10 pt, automatic colour.
    /// </summary>
    internal class StandartFonts
    {
        // Height 200, attributes 0, colour 0x7FFF, weight 400, script 0, underline 0, family 0,
        // charset 0xCC, reserved 0, 9 characters, 8-bit flag, "Arial Cyr".
        private static readonly byte[] Font = { 0x31, 0x00, 0x19, 0x00,
            0xC8, 0x00, 0x00, 0x00, 0xFF, 0x7F, 0x90, 0x01, 0x00, 0x00, 0x00, 0x00, 0xCC, 0x00, 0x09, 0x00,
            0x41, 0x72, 0x69, 0x61, 0x6C, 0x20, 0x43, 0x79, 0x72 };

        public Stream GetData()
        {
            MemoryStream stream = new MemoryStream();
            for (int i = 0; i < 5; i++)
                stream.Write(Font, 0, Font.Length);
            stream.Position = 0;
            return stream;
        }
    }
}
