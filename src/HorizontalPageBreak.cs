namespace Docs.Excel
{
    using System;

    /// <summary>
    /// Structure for storing first row and column indexes and last column index in specificall row for horizontal page break.
    /// </summary>
    public struct HorizontalPageBreak : IComparable<HorizontalPageBreak>
    {
        /// <summary>
        /// Zero-based index of first row.
        /// </summary>
        private int IndOfFirstRow;

        /// <summary>
        /// Zero-based index of first column.
        /// </summary>
        private int IndOfFirstColumn;

        /// <summary>
        /// Zero-based index of last column.
        /// </summary>
        private int IndOfLastColumn;

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalPageBreak" /> struct.
        /// Constructor.
        /// </summary>
        /// <param name="reader"><see cref="System.IO.BinaryReader">Reader</see> for reading bytes from data stream.</param>
        /// <exception cref="ExcelDataFormatException">Throws, if stream doesn't contain valid data for building structure.</exception>
        internal HorizontalPageBreak(System.IO.BinaryReader reader)
        {
            try
            {
                // Reads three consecutive little-endian 16-bit values in the order row, first
                // column, last column, six bytes in all. The row is unsigned, so rows above 32767
                // keep their index; the columns are signed, so a stored 0xFFFF widens to -1.
                this.IndOfFirstRow = reader.ReadUInt16();
                this.IndOfFirstColumn = reader.ReadInt16();
                this.IndOfLastColumn = reader.ReadInt16();
            }
            catch (Exception e)
            {
                // Any read failure, such as fewer than six bytes left in the stream, surfaces only
                // as a format error, with the original exception kept as the inner one.
                throw new ExcelDataFormatException("Invalid data of HorizontalPageBreak struct.", e);
            }
        }

        /// <summary>
        /// Compares current object with another object of same type.
        /// </summary>
        /// <param name="other">Another object to compare.</param>
        /// <returns>Value that indicates order of objects.</returns>
        int IComparable<HorizontalPageBreak>.CompareTo(HorizontalPageBreak other)
        {
            // Only the row takes part, so breaks on the same row compare as equal whatever their
            // columns, and an unstable sort may leave them in any order.
            return this.IndOfFirstRow.CompareTo(other.IndOfFirstRow);
        }

        /// <summary>
        /// Sets and gets row index of horizontal page break.
        /// </summary>
        public int Row
        {
            get { return IndOfFirstRow; }
            set { this.IndOfFirstRow = value; }
        }

        /// <summary>
        /// Sets and gets column index of first cell of horizontal page break.
        /// </summary>
        public int FirstColumn
        {
            get { return IndOfFirstColumn; }
            set { this.IndOfFirstColumn = value; }
        }

        /// <summary>
        /// Sets and gets column index of last cell of horizontal page break.
        /// </summary>
        public int LastColumn
        {
            get { return IndOfLastColumn; }
            set { this.IndOfLastColumn = value; }
        }
    }
}
