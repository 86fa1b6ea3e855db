/*
 * Keeps a worksheet's print area as a named cell range called Print_Area. Every SetPrintArea
 * overload resolves two cell addresses and passes them to CreatePrintArea, which replaces the
 * range and sets the flag. ClearPrintArea restores the empty state that construction starts from.
 */
namespace Docs.Excel
{
    public class PrintArea
    {
        #region Constructors
        internal PrintArea(ExcelWorksheet parentWorksheet)
        {
            this.parentWorksheet = parentWorksheet;
            this.area = new CellName();
            this.hasPrintArea = false;
        }
        #endregion

        #region Public methods
        public void SetPrintArea(ExcelCell topLeft, ExcelCell bottomRight)
        {
            // Uses the first cell of each argument, so a multi-cell argument contributes only its
            // first cell.
            CreatePrintArea(topLeft.ExcelCells[0]._CellIndex, bottomRight.ExcelCells[0]._CellIndex);
        }

        public void SetPrintArea(ExcelCell range)
        {
            // Uses the first and last entries of range.ExcelCells as the two corners.
            CreatePrintArea(range.ExcelCells[0]._CellIndex, range.ExcelCells[range.ExcelCells.Count - 1]._CellIndex);
        }

        public void SetPrintArea(int topLeftRowIndex, int topLeftColumnIndex, int bottomRightRowIndex, int bottomRightColumnIndex)
        {
            // Looks the cells up through the parent worksheet's row table; this is the only place
            // parentWorksheet is used.
            CreatePrintArea(
                parentWorksheet._Rows[topLeftRowIndex][topLeftColumnIndex]._CellIndex,
                parentWorksheet._Rows[bottomRightRowIndex][bottomRightColumnIndex]._CellIndex
            );
        }

        internal void CreatePrintArea(ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
        {
            // The new range replaces any earlier one, so only one print area is held at a time.
            area = new CellName("Print_Area", topLeft, bottomRight);
            hasPrintArea = true;            
        }

        public void ClearPrintArea()
        {
            area = new CellName();
            hasPrintArea = false;
        }

        /// <summary>
        /// The corners are read unchecked, so when HasPrintArea is false the values come from the
        /// empty CellName. Check HasPrintArea first.
        /// </summary>
        public void GetPrintArea(out int topLeftRow, out int topLeftColumn, out int bottomRightRow, out int bottomRightColumn)
        {
            topLeftRow = area.topLeft.RowIndex;
            topLeftColumn = area.topLeft.ColumnIndex;
            bottomRightRow = area.bottomRight.RowIndex;
            bottomRightColumn = area.bottomRight.ColumnIndex;
        }

        internal CellName GetPrintArea()
        {
            return area;
        }

        #endregion

        #region Public Properties
        public bool HasPrintArea
        {
            get { return hasPrintArea; }
        }
        #endregion

        #region Private members
        private ExcelWorksheet parentWorksheet;
        private CellName area;        
        private bool hasPrintArea;
        #endregion
    }
}
