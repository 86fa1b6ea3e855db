using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the HLINK record: a hyperlink of a cell (URL, file or place in the workbook).
    /// </summary>
    internal class HyperlinkRecord
    {
        /// <summary>
        /// The flags of the hyperlink object that the reader uses.
        /// </summary>
        internal struct HyperlinkOptions
        {
            internal bool HasNoLink;
            internal bool HasTextMark;
        }

        internal int FirstRow;
        internal int FirstCol;
        internal HyperlinkOptions Options;
        internal string TextMark;
        internal string Link;
        internal string Description;

        public HyperlinkRecord(GenericBiff Biff)
        {
            try
            {
                // Layout: first/last row, first/last column, the hyperlink CLSID (16) and stream
                // version (4), the flags, then the optional parts the flags announce, in order.
                BinaryReader reader = new BinaryReader(new MemoryStream(Biff.Data));
                FirstRow = reader.ReadUInt16();
                reader.ReadUInt16();
                FirstCol = reader.ReadUInt16();
                reader.ReadBytes(22);
                int flags = reader.ReadInt32();
                Options.HasNoLink = (flags & 0x01) == 0;
                Options.HasTextMark = (flags & 0x08) != 0;

                if ((flags & 0x10) != 0)
                    Description = ReadString(reader, reader.ReadInt32() * 2);
                if ((flags & 0x80) != 0)
                    ReadString(reader, reader.ReadInt32() * 2);
                if ((flags & 0x101) == 0x101)
                    Link = ReadString(reader, reader.ReadInt32() * 2);
                else if ((flags & 0x01) != 0)
                {
                    // URL moniker: byte length, then the string. Otherwise a file moniker.
                    if (reader.ReadBytes(16)[0] == 0xE0)
                        Link = ReadString(reader, reader.ReadInt32());
                    else
                    {
                        int upLevels = reader.ReadUInt16();
                        Link = Encoding.Default.GetString(reader.ReadBytes(reader.ReadInt32())).TrimEnd('\0');
                        reader.ReadBytes(24);
                        if (reader.ReadInt32() > 0)
                        {
                            int bytes = reader.ReadInt32();
                            reader.ReadUInt16();
                            Link = ReadString(reader, bytes);
                        }
                        for (int i = 0; i < upLevels; i++)
                            Link = "..\\" + Link;
                    }
                }
                if (Options.HasTextMark)
                    TextMark = ReadString(reader, reader.ReadInt32() * 2);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of HLINK record.", e);
            }
        }

        /// <summary>
        /// Reads UTF-16 bytes and cuts the string at its terminating null.
        /// </summary>
        private static string ReadString(BinaryReader reader, int bytes)
        {
            return Encoding.Unicode.GetString(reader.ReadBytes(bytes)).Split('\0')[0];
        }
    }
}
