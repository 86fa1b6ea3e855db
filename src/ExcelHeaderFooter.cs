using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the header or the footer of a printed worksheet.
    /// </summary>
    public class ExcelHeaderFooter
    {
        private ExcelWorksheet ParentWorksheet;

        /// <summary>
        /// Gets or sets the text on every page (on odd pages when IsDifferentOddEven is set), with Excel's codes such as "&amp;CPage &amp;P".
        /// </summary>
        public string DefaultString { get; set; }

        /// <summary>
        /// Gets or sets the text on the first page, used when IsDifferentFirst is set (kept in .xlsx only).
        /// </summary>
        public string FirstPageString { get; set; }

        /// <summary>
        /// Gets or sets the text on even pages, used when IsDifferentOddEven is set (kept in .xlsx only).
        /// </summary>
        public string EvenPageString { get; set; }

        /// <summary>
        /// Gets or sets whether the first page has its own text.
        /// </summary>
        public bool IsDifferentFirst { get; set; }

        /// <summary>
        /// Gets or sets whether even pages have their own text.
        /// </summary>
        public bool IsDifferentOddEven { get; set; }

        /// <summary>
        /// A null record gives an empty header or footer; otherwise the HEADER/FOOTER record is read.
        /// </summary>
        internal ExcelHeaderFooter(ExcelWorksheet worksheet, GenericBiff Biff)
        {
            ParentWorksheet = worksheet;
            if (Biff == null)
                return;
            BinaryReader reader = new BinaryReader(new MemoryStream(Biff.Data));
            DefaultString = StringFactory.ReadComplexString(reader, reader.ReadUInt16());
        }

        internal bool HasHeaderFooter
        {
            get { return (DefaultString + FirstPageString + EvenPageString) != ""; }
        }

        /// <summary>
        /// Writes a HEADER record, or a FOOTER record if this is the sheet's footer.
        /// </summary>
        internal void WriteTo(WorkbookWriter writer)
        {
            string text = DefaultString ?? "";
            writer.NotCryptedWrite((short)(this == ParentWorksheet.Footer ? RecordName.FOOTER : RecordName.HEADER));
            writer.NotCryptedWrite((short)(3 + 2 * text.Length));
            writer.Write((short)text.Length);
            writer.Write((byte)1);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }
    }
}
