using System;
using System.Text;


namespace Docs.Excel
{
    /// <summary>
    /// Represents workbook options. 
    /// </summary>
    public class WorkbookOptions
    {
        private ExcelWorkbook _ParentWorkbook;
        private int _ActiveWorksheet;
        private char _CsvDelimiter;
        private bool _CompressionXLSX;

        private System.Text.Encoding encoding;

        /// <summary>
        /// Defaults: first sheet active, semicolon delimiter, compression on, and Encoding.Default,
        /// which on .NET Framework is the machine's ANSI code page.
        /// </summary>
        internal WorkbookOptions(ExcelWorkbook ParentWorkbook)
        {
            _ParentWorkbook = ParentWorkbook;

            _ActiveWorksheet = 0;
            _CsvDelimiter = ';';
            _CompressionXLSX = true;

            encoding = Encoding.Default;
        }

        /// <summary>
        /// Maps the flag to a package compression level: true gives SuperFast, false gives
        /// NotCompressed.
        /// </summary>
        internal CompressionOption GetCompressionXLSX()
        {

            if (_CompressionXLSX)
            {
                return CompressionOption.SuperFast;
            }
            else
            {
                return CompressionOption.NotCompressed;
            }
        }

        /// <summary>
        /// Gets and sets a symbol that delimits cell contents. 
        /// </summary>
        public char CsvDelimiter
        {
            get { return _CsvDelimiter; }
            set
            {
                _CsvDelimiter = value;
            }
        }

        /// <summary>
        /// Gets and sets a value indicating whether the ExcelWorkbook compresses when saving. 
        /// </summary>
        public bool IsCompressed
        {
            get { return _CompressionXLSX; }
            set
            {
                _CompressionXLSX = value;
            }
        }

        /// <summary>
        /// Gets and sets a Encoding when saving the csv document.
        /// </summary>
        public Encoding CsvCharacterEncoding
        {
            get
            {
                return encoding;
            }
            set
            {
                encoding = value;
            }
        }

        /// <summary>
        /// Gets and sets an integer that presents an active list. 
        /// </summary>
        public int ActiveWorksheet
        {
            get { return _ActiveWorksheet; }
            set
            {
                // An out-of-range index is ignored without error and the previous index stays. On
                // a workbook with no sheets, every value is ignored.
                if (value >= 0 && value < _ParentWorkbook._Worksheets.Count)
                {
                    _ActiveWorksheet = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets document password. 
        /// </summary>
        public string Password
        {
            get { return _ParentWorkbook.password; }
            // Null is stored as an empty string, so the workbook password is never null after this
            // setter.
            set { _ParentWorkbook.password = value != null ? value : string.Empty; }
        }
    }
}
