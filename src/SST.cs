using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the shared string table: the SST record with its CONTINUE records (.xls) or the sharedStrings part (.xlsx).
    /// </summary>
    internal class SST
    {
        /// <summary>
        /// The largest record body; longer tables go on in CONTINUE records.
        /// </summary>
        const int MaxRecordData = 8224;

        public List<RichTextString> RichStringList;

        /// <summary>
        /// Number of strings that cells use (cstTotal); RichStringList holds the unique ones.
        /// </summary>
        int TotalCount;
        Dictionary<string, int> PlainStrings;

        // The bodies of the SST record and its CONTINUE records, and the read position in them.
        List<byte[]> Parts;
        int Part, Pos;

        public SST(ExcelWorkbook Workbook)
        {
            RichStringList = new List<RichTextString>();
            PlainStrings = new Dictionary<string, int>();
        }

        /// <summary>
        /// Reads the SST record and the CONTINUE records after it; in an encrypted file, decrypter decrypts each of them.
        /// </summary>
        public SST(GenericBiff Biff, Stream WorkbookStream, ExcelCellFontCollection Fonts, ExcelWorkbook Workbook, BiffDecrypter decrypter)
            : this(Workbook)
        {
            Parts = new List<byte[]>();
            Parts.Add(Biff.Data);
            while (WorkbookStream.Length - WorkbookStream.Position >= 4)
            {
                long position = WorkbookStream.Position;
                GenericBiff next = new GenericBiff(WorkbookStream);
                if (next.Id != 0x003C)
                {
                    WorkbookStream.Position = position;
                    break;
                }
                Parts.Add(decrypter == null ? next.Data : decrypter.Decrypt(next).Data);
            }

            try
            {
                TotalCount = BitConverter.ToInt32(Read(4), 0);
                int unique = BitConverter.ToInt32(Read(4), 0);
                for (int i = 0; i < unique; i++)
                {
                    // XLUnicodeRichExtendedString: cch, flags (1: UTF-16, 4: ext data, 8: runs),
                    // [run count], [ext size], characters, runs (char index, font), ext data.
                    int cch = BitConverter.ToUInt16(Read(2), 0);
                    byte flags = Read(1)[0];
                    int runs = (flags & 8) != 0 ? BitConverter.ToUInt16(Read(2), 0) : 0;
                    int ext = (flags & 4) != 0 ? BitConverter.ToInt32(Read(4), 0) : 0;
                    string text = ReadChars(cch, (flags & 1) != 0);

                    if (runs == 0)
                        RichStringList.Add(new RichTextString(text, null));
                    else
                    {
                        int[] starts = new int[runs + 1];
                        int[] fonts = new int[runs];
                        for (int k = 0; k < runs; k++)
                        {
                            starts[k] = BitConverter.ToUInt16(Read(2), 0);
                            fonts[k] = BitConverter.ToUInt16(Read(2), 0);
                        }
                        starts[runs] = text.Length;

                        RichTextString richString = new RichTextString((BasicExcelCell)null);
                        if (starts[0] > 0)
                            richString.Add(text.Substring(0, starts[0]), Fonts[0]);
                        for (int k = 0; k < runs; k++)
                            richString.Add(text.Substring(starts[k], starts[k + 1] - starts[k]), Fonts[fonts[k]]);
                        RichStringList.Add(richString);
                    }
                    Read(ext);
                }
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of SST record.", e);
            }
            Parts = null;
        }

        public SST(PackagePart SharedStrings, ExcelWorkbook Workbook)
            : this(Workbook)
        {
            XmlDocument document = new XmlDocument();
            document.Load(new MemoryStream(SharedStrings.PartData));

            // <si> holds either <t> (plain) or <r> runs of <rPr> and <t>; <rPh> and <phoneticPr> are ignored.
            foreach (XmlNode si in document.DocumentElement.ChildNodes)
            {
                string plain = "";
                RichTextString richString = new RichTextString((BasicExcelCell)null);
                foreach (XmlNode node in si.ChildNodes)
                {
                    if (node.Name == "t")
                        plain = node.InnerText;
                    else if (node.Name == "r")
                        richString.Add(node["t"].InnerText, node["rPr"] != null ? new ExcelCellFont(node["rPr"]) : new ExcelCellFont());
                }
                RichStringList.Add(richString.Count > 0 ? richString : new RichTextString(plain, null));
            }
            Workbook.OnProgress(19f);
        }

        /// <summary>
        /// Adds a string that a cell uses and returns its index; equal plain strings share one entry.
        /// </summary>
        public int AddUserStrings(RichTextString UserString)
        {
            TotalCount++;
            string text = UserString.ToString();
            if (!UserString.IsRichString && PlainStrings.ContainsKey(text))
                return PlainStrings[text];

            RichStringList.Add(UserString);
            if (!UserString.IsRichString)
                PlainStrings[text] = RichStringList.Count - 1;
            return RichStringList.Count - 1;
        }

        /// <summary>
        /// Writes the SST record and as many CONTINUE records as needed. A string header is never
        /// split; characters that go on in a CONTINUE record are preceded by a new flags byte.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            List<MemoryStream> records = new List<MemoryStream>();
            BinaryWriter body = NewRecord(records);
            body.Write(TotalCount);
            body.Write(RichStringList.Count);

            foreach (RichTextString userString in RichStringList)
            {
                string text = userString.ToString();
                RichTextFormat runs = userString.IsRichString ? new RichTextFormat(userString) : new RichTextFormat(0);

                if (body.BaseStream.Length + 7 > MaxRecordData)
                    body = NewRecord(records);
                body.Write((short)text.Length);
                body.Write((byte)(runs.Count > 0 ? 9 : 1));
                if (runs.Count > 0)
                    body.Write((short)runs.Count);

                foreach (char c in text)
                {
                    if (body.BaseStream.Length + 2 > MaxRecordData)
                    {
                        body = NewRecord(records);
                        body.Write((byte)1);
                    }
                    body.Write((short)c);
                }

                for (int k = 0; k < runs.Count; k++)
                {
                    if (body.BaseStream.Length + 4 > MaxRecordData)
                        body = NewRecord(records);
                    body.Write((short)runs.CharIndexes[k]);
                    body.Write((short)runs.FontIndexes[k]);
                }
            }

            for (int i = 0; i < records.Count; i++)
            {
                writer.NotCryptedWrite((short)(i == 0 ? 0x00FC : 0x003C));
                writer.NotCryptedWrite((short)records[i].Length);
                writer.Write(records[i].ToArray());
            }
        }

        /// <summary>
        /// Creates the part /xl/sharedStrings.xml; the caller relates it to the workbook part.
        /// </summary>
        public void CreateSSTPart(Package package, Uri WorkbookUri, CompressionOption Compression)
        {
            StringBuilder builder = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            builder.Append("<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" count=\"" + TotalCount + "\" uniqueCount=\"" + RichStringList.Count + "\">");
            foreach (RichTextString userString in RichStringList)
            {
                builder.Append("<si>");
                if (userString.IsRichString)
                {
                    for (int k = 0; k < userString.Count; k++)
                        builder.Append("<r><rPr>" + userString.RichString[k]._UsingFont.CreateTagRichFont() + "</rPr><t xml:space=\"preserve\">"
                            + package.XmlValidateString(userString.RichString[k]._RichString) + "</t></r>");
                }
                else
                    builder.Append("<t xml:space=\"preserve\">" + package.XmlValidateString(userString.ToString()) + "</t>");
                builder.Append("</si>");
            }
            builder.Append("</sst>");

            package.CreatePart(new Uri("/xl/sharedStrings.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml").PartData
                = Encoding.UTF8.GetBytes(builder.ToString());
        }

        private static BinaryWriter NewRecord(List<MemoryStream> records)
        {
            records.Add(new MemoryStream());
            return new BinaryWriter(records[records.Count - 1]);
        }

        /// <summary>
        /// Reads bytes on across the record boundaries.
        /// </summary>
        private byte[] Read(int count)
        {
            byte[] result = new byte[count];
            for (int i = 0; i < count; i++)
            {
                if (Pos == Parts[Part].Length)
                {
                    Part++;
                    Pos = 0;
                }
                result[i] = Parts[Part][Pos++];
            }
            return result;
        }

        /// <summary>
        /// Reads characters; a record boundary among them starts with a new flags byte.
        /// </summary>
        private string ReadChars(int count, bool wide)
        {
            StringBuilder builder = new StringBuilder(count);
            for (int i = 0; i < count; i++)
            {
                if (Pos == Parts[Part].Length)
                {
                    Part++;
                    Pos = 0;
                    wide = (Parts[Part][Pos++] & 1) != 0;
                }
                builder.Append(wide ? (char)BitConverter.ToUInt16(Parts[Part], (Pos += 2) - 2) : (char)Parts[Part][Pos++]);
            }
            return builder.ToString();
        }
    }
}
