using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Reads and builds the string layouts of BIFF8 records.
    /// </summary>
    internal class StringFactory
    {
        /// <summary>
        /// Reads an option byte (bit 0: 16-bit characters) and then Length characters.
        /// </summary>
        public static string ReadComplexString(BinaryReader reader, int Length)
        {
            byte options = reader.ReadByte();
            if ((options & 1) == 1)
                return Encoding.Unicode.GetString(reader.ReadBytes(Length * 2));
            return Encoding.Latin1.GetString(reader.ReadBytes(Length));
        }

        /// <summary>
        /// Reads NumberOfBytes bytes of UTF-16 text.
        /// </summary>
        public static string ReadSimpleUnicodeString(BinaryReader reader, int NumberOfBytes)
        {
            return Encoding.Unicode.GetString(reader.ReadBytes(NumberOfBytes));
        }

        /// <summary>
        /// Description: character count with the NUL (4 bytes), UTF-16 text, NUL. Link: the same
        /// with a byte count. NullTerminated: UTF-16 text, NUL. FormulaOrSST: character count
        /// (2 bytes), option byte 1, UTF-16 text.
        /// </summary>
        public static byte[] GetUnicodeBytes(string text, TypeOfInputString type)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            byte[] chars = Encoding.Unicode.GetBytes(text);
            switch (type)
            {
                case TypeOfInputString.Description:
                    writer.Write(text.Length + 1);
                    break;
                case TypeOfInputString.Link:
                    writer.Write(chars.Length + 2);
                    break;
                case TypeOfInputString.FormulaOrSST:
                    writer.Write((short)text.Length);
                    writer.Write((byte)1);
                    break;
            }
            writer.Write(chars);
            if (type != TypeOfInputString.FormulaOrSST)
                writer.Write((short)0);
            writer.Flush();
            return stream.ToArray();
        }
    }
}
