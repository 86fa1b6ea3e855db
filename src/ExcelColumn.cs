using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents a column of a worksheet; also converts between column names ("A", "AB") and indexes.
    /// </summary>
    public class ExcelColumn
    {
        private int Index;
        private ExcelWorksheet ParentWsheet;

        internal ExcelColumn(int Index, ExcelWorksheet Wsheet)
        {
            this.Index = Index;
            ParentWsheet = Wsheet;
        }

        /// <summary>
        /// Gets or sets the width of the column in pixels.
        /// </summary>
        public int Width
        {
            get { return ParentWsheet.ColumnWidths.GetColumnWidth(Index); }
            set { ParentWsheet.ColumnWidths.SetColumnWidth(Index, value); }
        }

        /// <summary>
        /// Zero-based index of a column name, in either case: "A" gives 0, "AA" gives 26.
        /// </summary>
        internal static int ColumNameToIndex(string Name)
        {
            int index = 0;
            foreach (char letter in Name.ToUpperInvariant())
                index = index * 26 + (letter - 'A' + 1);
            return index - 1;
        }

        /// <summary>
        /// Name of a one-based column number: 1 gives "A", 27 gives "AA".
        /// </summary>
        internal static string ColumnIndexToName(int Number)
        {
            string name = "";
            for (; Number > 0; Number = (Number - 1) / 26)
                name = (char)('A' + (Number - 1) % 26) + name;
            return name;
        }
    }
}
