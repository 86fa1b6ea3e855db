using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the COLINFO record: width, format and visibility of a range of columns.
    /// </summary>
    internal class ColInfo
    {
        public int FirstColumn;
        public int LastColumn;
        public int Width;
        public int XFIndex;
        public int Hidden;

        public ColInfo(GenericBiff Biff)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Biff.Data));
            FirstColumn = reader.ReadUInt16();
            LastColumn = reader.ReadUInt16();
            Width = reader.ReadUInt16();
            XFIndex = reader.ReadUInt16();
            Hidden = reader.ReadUInt16() & 1;
        }
    }
}
