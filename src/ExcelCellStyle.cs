using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// The style of a cell or a range: each property reads the first cell and sets every cell.
    /// </summary>
    public class ExcelCellStyle
    {
        private BasicExcelCell[] Cells;

        internal ExcelCellStyle(BasicExcelCell[] Cells)
        {
            this.Cells = Cells;
        }

        internal BasicExcelCellStyle BasicStyle
        {
            get { return Cells[0].Style; }
        }

        internal bool IsDefaultStyle
        {
            get { return Cells[0].Style.IsDefaultStyle; }
        }

        /// <summary>
        /// Gets the borders of the first cell; on a merged range its setters reach the edges of the block.
        /// </summary>
        public ExcelCellBorder Borders
        {
            get { return Cells[0].Style.Borders; }
        }

        /// <summary>
        /// Gets the font of the first cell (a change made through it reaches that cell only), or
        /// gives every cell a copy of a font.
        /// </summary>
        public ExcelCellFont Font
        {
            get { return Cells[0].Style.Font; }
            set
            {
                foreach (BasicExcelCell cell in Cells)
                    cell.Style.Font = new ExcelCellFont(value);
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        public TypeOfHAlignment HorizontalAlignment
        {
            get { return Cells[0].Style.HorizontalAlignment; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.HorizontalAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        public TypeOfVAlignment VerticalAlignment
        {
            get { return Cells[0].Style.VerticalAlignment; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.VerticalAlignment = value; }
        }

        /// <summary>
        /// Gets or sets whether the text wraps in the cell.
        /// </summary>
        public bool WrapText
        {
            get { return Cells[0].Style.WrapText; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.WrapText = value; }
        }

        /// <summary>
        /// Gets or sets the number format, e.g. "0.00" or "dd/mm/yyyy".
        /// </summary>
        public string StringFormat
        {
            get { return Cells[0].Style.StringFormat; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.StringFormat = value; }
        }

        /// <summary>
        /// Gets or sets the text angle, -90 to 90, or 255 for vertical text.
        /// </summary>
        public int Rotation
        {
            get { return Cells[0].Style.Rotation; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.Rotation = value; }
        }

        /// <summary>
        /// Gets or sets whether the cell is locked when the sheet is protected.
        /// </summary>
        public bool Locked
        {
            get { return Cells[0].Style.Locked; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.Locked = value; }
        }

        /// <summary>
        /// Gets or sets whether the formula is hidden when the sheet is protected.
        /// </summary>
        public bool Hidden
        {
            get { return Cells[0].Style.Hidden; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.Hidden = value; }
        }

        /// <summary>
        /// Gets or sets the fill pattern.
        /// </summary>
        public TypeOfFillPattern PatternFillStyle
        {
            get { return Cells[0].Style.PatternFillStyle; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.PatternFillStyle = value; }
        }

        /// <summary>
        /// Gets or sets the colour of the fill pattern.
        /// </summary>
        public Color PatternForeColor
        {
            get { return Cells[0].Style.PatternForeColor; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.PatternForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the background colour of the fill.
        /// </summary>
        public Color BackgroundColor
        {
            get { return Cells[0].Style.BackgroundColor; }
            set { foreach (BasicExcelCell cell in Cells) cell.Style.BackgroundColor = value; }
        }
    }
}
