using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// A worksheet: its cells, rows and columns, and its view and print settings.
    /// </summary>
    public partial class ExcelWorksheet
    {
        internal string _Name;
        internal ExcelWorkbook ParentWbook;
        internal ExcelRowCollection _Rows;
        internal ExcelCellCollection _Cells;
        private ExcelColumnCollection _Columns;
        internal ColumnInfoCollection ColumnWidths;
        internal WorksheetOptions _ViewOptions;
        internal ExcelWorksheetProtection _ProtectedSheet;
        internal HorizontalPageBreakCollection _HorizontalPageBreaks;
        internal VerticalPageBreakCollection _VerticalPageBreaks;
        internal ExcelHeaderFooter _Header;
        internal ExcelHeaderFooter _Footer;
        internal Index Index;
        internal Dimension Dimension;
        internal DBCellCollection DBCells;
        internal MergeredExcelCellsCollection MergeredCells;
        internal List<SHRFMLA> ShrFmlaList;
        internal List<HyperlinkRecord> HyperlinkList;
        internal List<XmlHyperlink> XmlHyperlinkList;
        internal ExcelPictureCollection _ExcelPictureList;
        internal List<NOTE> note;
        /// <summary>
        /// Raw comments and VML parts read from an .xlsx file, written back unchanged.
        /// </summary>
        internal byte[] commentsBuffer;
        internal byte[] vmlBuffer;

        internal ExcelWorksheet(string Name, ExcelWorkbook Wbook)
        {
            _Name = Name;
            ParentWbook = Wbook;
            // The cell and column collections keep the row collection, so it comes first.
            _Rows = new ExcelRowCollection(this);
            _Cells = new ExcelCellCollection(this);
            _Columns = new ExcelColumnCollection(this);
            ColumnWidths = new ColumnInfoCollection(this);
            // 64 pixels, the 2341/256-character width that ExcelColumnCollection.Insert gives a new column.
            DefaultColumnWidth = 64;
            _ViewOptions = new WorksheetOptions(this);
            _ProtectedSheet = new ExcelWorksheetProtection();
            _HorizontalPageBreaks = new HorizontalPageBreakCollection();
            _VerticalPageBreaks = new VerticalPageBreakCollection();
            _Header = new ExcelHeaderFooter(this, null);
            _Footer = new ExcelHeaderFooter(this, null);
            DBCells = new DBCellCollection();
            MergeredCells = new MergeredExcelCellsCollection();
            ShrFmlaList = new List<SHRFMLA>();
            HyperlinkList = new List<HyperlinkRecord>();
            XmlHyperlinkList = new List<XmlHyperlink>();
            _ExcelPictureList = new ExcelPictureCollection(this);
            note = new List<NOTE>();
        }

        /// <summary>
        /// Position of the worksheet in the workbook.
        /// </summary>
        internal int WorksheetNumber { get; set; }

        /// <summary>
        /// Default column width in pixels.
        /// </summary>
        internal short DefaultColumnWidth
        {
            get { return ColumnWidths.DefColumnWidth; }
            set { ColumnWidths.DefColumnWidth = value; }
        }

        /// <summary>
        /// The XF of new empty cells: the default cell XF of the workbook, read on each use because reading replaces the XF table.
        /// </summary>
        internal XF XFEmptyCell
        {
            get { return ParentWbook.XfTable[15]; }
        }

        /// <summary>
        /// Gets or sets the name of the worksheet.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Gets the cells of the worksheet.
        /// </summary>
        public ExcelCellCollection Cells
        {
            get { return _Cells; }
        }

        /// <summary>
        /// Gets the rows of the worksheet.
        /// </summary>
        public ExcelRowCollection Rows
        {
            get { return _Rows; }
        }

        /// <summary>
        /// Gets the columns of the worksheet.
        /// </summary>
        public ExcelColumnCollection Columns
        {
            get { return _Columns; }
        }

        /// <summary>
        /// Gets the view and print options of the worksheet.
        /// </summary>
        public WorksheetOptions ViewOptions
        {
            get { return _ViewOptions; }
        }

        /// <summary>
        /// Gets the protection of the worksheet.
        /// </summary>
        public ExcelWorksheetProtection Protection
        {
            get { return _ProtectedSheet; }
        }

        /// <summary>
        /// Gets the horizontal page breaks of the worksheet.
        /// </summary>
        public HorizontalPageBreakCollection HorizontalPageBreaks
        {
            get { return _HorizontalPageBreaks; }
        }

        /// <summary>
        /// Gets the vertical page breaks of the worksheet.
        /// </summary>
        public VerticalPageBreakCollection VerticalPageBreaks
        {
            get { return _VerticalPageBreaks; }
        }

        /// <summary>
        /// Gets the page header of the worksheet.
        /// </summary>
        public ExcelHeaderFooter Header
        {
            get { return _Header; }
        }

        /// <summary>
        /// Gets the page footer of the worksheet.
        /// </summary>
        public ExcelHeaderFooter Footer
        {
            get { return _Footer; }
        }
    }
}
