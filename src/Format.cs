/*
 * Holds one number format as an index plus a format string, built from a BIFF FORMAT record, an
 * .xlsx numFmt element, or given values. It writes itself back out either as a numFmt XML fragment
 * or as a FORMAT record.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// A number format: its index and format string (FORMAT record 0x041E, or numFmt in .xlsx).
    /// </summary>
    internal class Format
    {
        public short FormatIndex;
        public string FormatString;

        public Format(GenericBiff Biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(Biff.GetDataStream());
                FormatIndex = reader.ReadInt16();
                // The string's length field comes before the string itself.
                short length = reader.ReadInt16();
                FormatString = StringFactory.ReadComplexString(reader, length);
            }
            catch (Exception e)
            {
                // Any read failure, including a short record, surfaces as ExcelDataFormatException
                // with the cause kept.
                throw new ExcelDataFormatException("Invalid data of FORMAT record.", e);
            }
        }

        public Format(XmlNode XmlFormat)
        {
            foreach (XmlAttribute attribute in XmlFormat.Attributes)
            {
                if (attribute.Name == "numFmtId")
                {
                    // A numFmtId outside the short range, such as "40000", throws; other
                    // attributes are ignored, and a missing formatCode leaves FormatString null.
                    if (!short.TryParse(attribute.Value, out FormatIndex))
                        throw new ExcelDataFormatException("Incorrect value of numFmtId attribute. Value = " + attribute.Value + ".");
                }
                else if (attribute.Name == "formatCode")
                    FormatString = attribute.Value;
            }
        }

        public Format(string FormatString, int FormatIndex)
        {
            this.FormatString = FormatString;
            this.FormatIndex = (short)FormatIndex;
        }

        public string CreateTagNumFmt()
        {
            XmlDocument document = new XmlDocument();
            XmlElement numFmt = document.CreateElement("numFmt");
            numFmt.SetAttribute("numFmtId", FormatIndex.ToString());
            numFmt.SetAttribute("formatCode", FormatString);
            return numFmt.OuterXml;
        }

        public void WriteTo(WorkbookWriter writer)
        {
            byte[] chars = Encoding.Unicode.GetBytes(FormatString);
            writer.NotCryptedWrite((short)RecordName.FORMAT);
            // The body is 2 bytes of index, 2 of character count, 1 flag byte, then the string
            // bytes; "0.00" gives 8 string bytes and a length of 13.
            writer.NotCryptedWrite((short)(5 + chars.Length));
            writer.Write(FormatIndex);
            writer.Write((short)FormatString.Length);
            // Flag 1 marks the string as two bytes per character, matching the UTF-16 bytes above.
            writer.Write((byte)1);
            writer.Write(chars);
        }
    }
}
