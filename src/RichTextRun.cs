namespace Docs.Excel
{
    /// <summary>
    /// One run of a rich text string: its text and its font.
    /// </summary>
    internal class RichTextRun
    {
        public string _RichString;
        public ExcelCellFont _UsingFont;
        /// <summary>
        /// Index of the font in the font table being written.
        /// </summary>
        public short IndFont;

        public RichTextRun(string Text, ExcelCellFont Font)
        {
            _RichString = Text;
            _UsingFont = Font;
        }
    }
}
