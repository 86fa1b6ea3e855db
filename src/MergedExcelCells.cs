/*
 * Describes one merged range of cells by zero-based first and last row and column. It is either
 * read as four 2-byte values from a shared reader or built from numbers. CreateTagMergeCell turns
 * it into a SpreadsheetML mergeCell element with an A1-style reference.
 */
using System;
using System.Text;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents a mergered cell collection
    /// </summary>
    internal struct MergedExcelCells
    {
        #region Data members

        int _FirstRow, _LastRow, _FirstColumn, _LastColumn;
        /// <summary>
        /// Both constructors set this to true; a default-constructed struct has it false.
        /// </summary>
        bool Mergered;
        #endregion

        #region Constructor
        /// <summary>
        /// Reads 8 bytes and leaves the reader positioned after them, so the caller can read
        /// consecutive entries from the same stream.
        /// </summary>
        internal MergedExcelCells(System.IO.BinaryReader reader)
        {
            try
            {
                // Each 2-byte value is widened to int with its sign kept.
                _FirstRow = reader.ReadInt16();
                _LastRow = reader.ReadInt16();
                _FirstColumn = reader.ReadInt16();
                _LastColumn = reader.ReadInt16();
                Mergered = true;

            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of MergedExcelCells record.", e);
            }

        }//c-s

        internal MergedExcelCells(int FirstRow, int LastRow,
            int FirstColumn, int LastColumn)
        {
            _FirstRow = FirstRow;
            _LastRow = LastRow;
            _FirstColumn = FirstColumn;
            _LastColumn = LastColumn;
            Mergered = true;
        }
        #endregion

        #region Public members

        /// <summary>
        /// Because this is a struct, a change made through these setters affects only the copy it
        /// is called on.
        /// </summary>
        public int FirstRow
        {
            get { return _FirstRow; }
            set { _FirstRow = value; }
        }

        public int LastRow
        {
            get { return _LastRow; }
            set { _LastRow = value; }
        }

        public int FirstColumn
        {
            get { return _FirstColumn; }
            set { _FirstColumn = value; }
        }

        public int LastColumn
        {
            get { return _LastColumn; }
            set { _LastColumn = value; }
        }

        public bool IsMergered
        {
            get { return Mergered; }
            set { Mergered = value; }
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// This function creates the tag <mergeCell />
        /// </summary>
        /// <returns></returns>
        internal string CreateTagMergeCell()
        {
            StringBuilder MergeCellTag = new StringBuilder();

            // Row and column are shifted by one because the fields are zero-based while the
            // reference is one-based; rows 0 to 4 become 1 and 5.
            string CellReference = ExcelColumn.ColumnIndexToName(_FirstColumn + 1);
            CellReference += ((_FirstRow + 1).ToString());
            CellReference += ':';
            CellReference += ExcelColumn.ColumnIndexToName(_LastColumn + 1);
            CellReference += ((_LastRow + 1).ToString());

            // The result has the form <mergeCell ref="first:last" />, with the two cell names
            // joined by a colon.
            MergeCellTag.Append("<mergeCell ref=\"" + CellReference + "\" />");

            return MergeCellTag.ToString();
        }//f-n
        #endregion
    }//struct
}
