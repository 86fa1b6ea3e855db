/*
 * Parses a hyperlink tool tip record from its raw bytes into the cell range it covers and the tip
 * text.
 */
using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// This structure represents the tool tip textbox displays, when mouse hovering
    /// over a hyperlink.
    /// </summary>
    internal struct HyperlinkToolTip
    {
        #region Data members
        internal short FirstRow;
        internal short LastRow;
        internal short FirstCol;
        internal short LastCol;
        internal string ToolTip;

        #endregion

        #region Constructor

        public HyperlinkToolTip(GenericBiff Biff)
        {
            try
            {
                // The bytes are read in this order: a 2-byte repeated record type, four 2-byte
                // values for first and last row and column, then the text.
                Stream str = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(str);
                //Skip repeated type of record, unnecesary
                reader.ReadInt16();

                this.FirstRow = reader.ReadInt16();
                this.LastRow = reader.ReadInt16();
                this.FirstCol = reader.ReadInt16();
                this.LastCol = reader.ReadInt16();
                // The text gets every remaining byte except the last two. With 30 data bytes, 10
                // are read first, leaving 18 for the text.
                int NumberOfBytes = (int)(str.Length - str.Position - (sizeof(Int16)));
                ToolTip = StringFactory.ReadSimpleUnicodeString(reader, NumberOfBytes);
            }
            catch (Exception e)
            {
                // Any read failure, such as data shorter than the header, surfaces as
                // ExcelDataFormatException with the original exception as its inner exception.
                throw new ExcelDataFormatException("Invalid data of HyperlinkToolTip record.", e);
            }
        }
        #endregion
    }
}
