/*
 * Wraps one or more BasicExcelCell objects that form a single cell or a rectangular range of a
 * worksheet, and exposes them as one unit. Value, formula, rich text, hyperlink, formatting and
 * precedent requests go to the first cell of the list, while the merge and empty checks look at
 * every cell. The border setters branch on IsMerged: a merged range is styled once through Style,
 * and an unmerged range is styled cell by cell. Range geometry is read from the first and last
 * list entries. The code therefore relies on the list being in row-major order, from the top-left
 * cell to the bottom-right one.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// This class represents an excel cell that is not empty.
    /// </summary>
    public class ExcelCell
    {
        #region "Data fields"
        /// <summary>
        /// Cells covered by this wrapper. The constructor keeps the reference it is given rather
        /// than a copy, so later changes the caller makes to that list show up here. Index 0 is
        /// used as the top-left cell and index Count - 1 as the bottom-right cell.
        /// </summary>
        internal List<BasicExcelCell> ExcelCells;

        /// <summary>
        /// Worksheet that owns the cells; DefinedName reaches the workbook's name list through it.
        /// </summary>
        private ExcelWorksheet ParentWsheet;
        /// <summary>
        /// Style built over the cells at construction; it changes only through the Style setter.
        /// </summary>
        private ExcelCellStyle CellStyle;
        #endregion
        #region "Consturctor"
        /// <summary>
        /// Cells must hold at least one entry, because the members below read ExcelCells[0] and
        /// ExcelCells[Count - 1] without any check.
        /// </summary>
        internal ExcelCell(ExcelWorksheet WSheet, List<BasicExcelCell> Cells)
        {
            this.ParentWsheet = WSheet;
            ExcelCells = Cells;
            // ExcelCellStyle is given an array copied from the list, so adding or removing entries
            // in ExcelCells afterwards does not change the array the style was built from.
            BasicExcelCell[] list = new BasicExcelCell[Cells.Count];
            Cells.CopyTo(list, 0);
            CellStyle = new ExcelCellStyle(list);
        }
        #endregion
        #region "Public functions"
        /// <summary>
        /// Sets the border style(s) of this cell
        /// </summary>
        public void SetBordersStyles(TypeOfBorderLine TopLineStyle, System.Drawing.Color TopLineColor, TypeOfBorderLine BottomLineStyle, System.Drawing.Color BottomLineColor, TypeOfBorderLine LeftLineStyle, System.Drawing.Color LeftLineColor, TypeOfBorderLine RightLineStyle, System.Drawing.Color RightLineColor)
        {
            // A merged range is one visual box, so the four sides are set once through this cell's
            // Style instead of on every member cell.
            if (this.IsMerged)
            {
                Style.Borders.TopLineStyle = TopLineStyle;
                Style.Borders.TopLineColor = TopLineColor;
                Style.Borders.BottomLineStyle = BottomLineStyle;
                Style.Borders.BottomLineColor = BottomLineColor;
                Style.Borders.LeftLineStyle = LeftLineStyle;
                Style.Borders.LeftLineColor = LeftLineColor;
                Style.Borders.RightLineStyle = RightLineStyle;
                Style.Borders.RightLineColor = RightLineColor;
            }
            else
            {
                // Unmerged: every cell in the range gets all four sides, which also draws lines
                // between neighbouring cells.
                foreach (BasicExcelCell cell in ExcelCells)
                {
                    cell.Style.Borders.TopLineStyle = TopLineStyle;
                    cell.Style.Borders.TopLineColor = TopLineColor;
                    cell.Style.Borders.BottomLineStyle = BottomLineStyle;
                    cell.Style.Borders.BottomLineColor = BottomLineColor;
                    cell.Style.Borders.LeftLineStyle = LeftLineStyle;
                    cell.Style.Borders.LeftLineColor = LeftLineColor;
                    cell.Style.Borders.RightLineStyle = RightLineStyle;
                    cell.Style.Borders.RightLineColor = RightLineColor;
                }
            }
        }
        /// <summary>
        /// Sets the border style(s) of this cell
        /// </summary>
        public void SetBordersStyles(TypeOfMultipleBorders MultipleBorders, TypeOfBorderLine LineStyle, System.Drawing.Color LineColor)
        {
            if (this.IsMerged)
            {
                // In a merged range the outer edge is the cell's own edge, so Outside is treated
                // as All and left to the bit tests that follow.
                if (MultipleBorders == TypeOfMultipleBorders.Outside)
                    MultipleBorders = TypeOfMultipleBorders.All;
                // Each side is tested as a bit flag, so a combined value sets several sides in one
                // call.
                if ((MultipleBorders & TypeOfMultipleBorders.Top) == TypeOfMultipleBorders.Top)
                {
                    Style.Borders.TopLineStyle = LineStyle;
                    Style.Borders.TopLineColor = LineColor;
                }
                if ((MultipleBorders & TypeOfMultipleBorders.Bottom) == TypeOfMultipleBorders.Bottom)
                {
                    Style.Borders.BottomLineStyle = LineStyle;
                    Style.Borders.BottomLineColor = LineColor;
                }
                if ((MultipleBorders & TypeOfMultipleBorders.Left) == TypeOfMultipleBorders.Left)
                {
                    Style.Borders.LeftLineStyle = LineStyle;
                    Style.Borders.LeftLineColor = LineColor;
                }
                if ((MultipleBorders & TypeOfMultipleBorders.Right) == TypeOfMultipleBorders.Right)
                {
                    Style.Borders.RightLineStyle = LineStyle;
                    Style.Borders.RightLineColor = LineColor;
                }
                // A Diagonal match sets both diagonals. Only otherwise are DiagonalDown and
                // DiagonalUp tested, and if both of those match, Up is written last and its value
                // stays.
                if ((MultipleBorders & TypeOfMultipleBorders.Diagonal) == TypeOfMultipleBorders.Diagonal)
                {
                    Style.Borders.Diagonal = TypeOfDiagonal.Both;
                    Style.Borders.DiagonalLineStyle = LineStyle;
                    Style.Borders.DiagonalLineColor = LineColor;
                }
                else
                {
                    if ((MultipleBorders & TypeOfMultipleBorders.DiagonalDown) == TypeOfMultipleBorders.DiagonalDown)
                    {
                        Style.Borders.Diagonal = TypeOfDiagonal.Down;
                        Style.Borders.DiagonalLineStyle = LineStyle;
                        Style.Borders.DiagonalLineColor = LineColor;
                    }
                    if ((MultipleBorders & TypeOfMultipleBorders.DiagonalUp) == TypeOfMultipleBorders.DiagonalUp)
                    {
                        Style.Borders.Diagonal = TypeOfDiagonal.Up;
                        Style.Borders.DiagonalLineStyle = LineStyle;
                        Style.Borders.DiagonalLineColor = LineColor;
                    }
                }
            }
            else
            {
                // Unmerged branch: the Outside block styles only the edges of the rectangle, found
                // by list position; the per-side tests after it style every cell.
                int FirstRowStoreIndex;
                int LastRowStoreIndex;
                int NumberOfColumn;
                int NumberOfRow;
                int i;
                int j;
                int k;
                int l;
                foreach (BasicExcelCell cell in ExcelCells)
                {
                    // This block sits inside the per-cell loop, so its edge writes are repeated
                    // once per cell with the same values.
                    if ((MultipleBorders & TypeOfMultipleBorders.Outside) == TypeOfMultipleBorders.Outside)
                    {
                        // Column and row counts come from the corner cells. Example: a first cell
                        // at row 2 column 1 and a last cell at row 3 column 3 give NumberOfColumn
                        // = 3 and NumberOfRow = 2, so the list holds 6 cells in row-major order.
                        NumberOfColumn = ExcelCells[ExcelCells.Count - 1]._CellIndex.ColumnIndex - ExcelCells[0]._CellIndex.ColumnIndex + 1;
                        NumberOfRow = ExcelCells[ExcelCells.Count - 1]._CellIndex.RowIndex - ExcelCells[0]._CellIndex.RowIndex + 1;
                        for (i = 0; i < NumberOfColumn; i++)
                        {
                            ExcelCells[i].Style.Borders.TopLineStyle = LineStyle;
                            ExcelCells[i].Style.Borders.TopLineColor = LineColor;
                        }
                        // The bottom row spans list indexes from (NumberOfRow - 1) *
                        // NumberOfColumn up to, but not including, NumberOfRow * NumberOfColumn;
                        // for 2 rows by 3 columns that is 3, 4 and 5.
                        FirstRowStoreIndex = (NumberOfRow - 1) * NumberOfColumn;
                        LastRowStoreIndex = NumberOfRow * NumberOfColumn;
                        for (j = FirstRowStoreIndex; j < LastRowStoreIndex; j++)
                        {
                            ExcelCells[j].Style.Borders.BottomLineStyle = LineStyle;
                            ExcelCells[j].Style.Borders.BottomLineColor = LineColor;
                        }
                        // The left edge is the first cell of each row: indexes 0 and 3 in the 2 by
                        // 3 example.
                        for (k = 0; k < NumberOfRow; k++)
                        {
                            ExcelCells[k * NumberOfColumn].Style.Borders.LeftLineStyle = LineStyle;
                            ExcelCells[k * NumberOfColumn].Style.Borders.LeftLineColor = LineColor;
                        }
                        // LastRowStoreIndex is reused here as the offset of the last column, so
                        // the right edge is indexes 2 and 5 in the 2 by 3 example.
                        LastRowStoreIndex = NumberOfColumn - 1;
                        for (l = 0; l < NumberOfRow; l++)
                        {
                            ExcelCells[LastRowStoreIndex + l * NumberOfColumn].Style.Borders.RightLineStyle = LineStyle;
                            ExcelCells[LastRowStoreIndex + l * NumberOfColumn].Style.Borders.RightLineColor = LineColor;
                        }
                    }
                    // These side flags apply to each cell in turn, so Top on an unmerged range
                    // gives every cell a top line, not only the cells of the first row.
                    if ((MultipleBorders & TypeOfMultipleBorders.Top) == TypeOfMultipleBorders.Top)
                    {
                        cell.Style.Borders.TopLineStyle = LineStyle;
                        cell.Style.Borders.TopLineColor = LineColor;
                    }
                    if ((MultipleBorders & TypeOfMultipleBorders.Bottom) == TypeOfMultipleBorders.Bottom)
                    {
                        cell.Style.Borders.BottomLineStyle = LineStyle;
                        cell.Style.Borders.BottomLineColor = LineColor;
                    }
                    if ((MultipleBorders & TypeOfMultipleBorders.Left) == TypeOfMultipleBorders.Left)
                    {
                        cell.Style.Borders.LeftLineStyle = LineStyle;
                        cell.Style.Borders.LeftLineColor = LineColor;
                    }
                    if ((MultipleBorders & TypeOfMultipleBorders.Right) == TypeOfMultipleBorders.Right)
                    {
                        cell.Style.Borders.RightLineStyle = LineStyle;
                        cell.Style.Borders.RightLineColor = LineColor;
                    }
                    // Same diagonal precedence as the merged branch: Diagonal wins, and if both
                    // directional flags match, Up is written last.
                    if ((MultipleBorders & TypeOfMultipleBorders.Diagonal) == TypeOfMultipleBorders.Diagonal)
                    {
                        cell.Style.Borders.Diagonal = TypeOfDiagonal.Both;
                        cell.Style.Borders.DiagonalLineStyle = LineStyle;
                        cell.Style.Borders.DiagonalLineColor = LineColor;
                    }
                    else
                    {
                        if ((MultipleBorders & TypeOfMultipleBorders.DiagonalDown) == TypeOfMultipleBorders.DiagonalDown)
                        {
                            cell.Style.Borders.Diagonal = TypeOfDiagonal.Down;
                            cell.Style.Borders.DiagonalLineStyle = LineStyle;
                            cell.Style.Borders.DiagonalLineColor = LineColor;
                        }
                        if ((MultipleBorders & TypeOfMultipleBorders.DiagonalUp) == TypeOfMultipleBorders.DiagonalUp)
                        {
                            cell.Style.Borders.Diagonal = TypeOfDiagonal.Up;
                            cell.Style.Borders.DiagonalLineStyle = LineStyle;
                            cell.Style.Borders.DiagonalLineColor = LineColor;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Sets the diagonal strle(s) of this cell
        /// </summary>
        public void SetDiagonalStyle(TypeOfDiagonal Diagonal, TypeOfBorderLine DiagonalLineStyle, System.Drawing.Color DiagonalLineColor)
        {
            // Always set through Style, whether or not the range is merged.
            Style.Borders.Diagonal = Diagonal;
            Style.Borders.DiagonalLineStyle = DiagonalLineStyle;
            Style.Borders.DiagonalLineColor = DiagonalLineColor;
        }
        /// <summary>
        /// Sets the fill color, pattern foreground color, and fill patterns of this cell.
        /// </summary>
        public void SetFillColorOfCell(System.Drawing.Color BackGroundColor, System.Drawing.Color PatternForeColor, TypeOfFillPattern PatternFillStyle)
        {
            Style.BackgroundColor = BackGroundColor;
            Style.PatternForeColor = PatternForeColor;
            Style.PatternFillStyle = PatternFillStyle;
        }
        /// <summary>
        /// Sets the fill color of this cell.
        /// </summary>
        public void SetFillColorOfCell(System.Drawing.Color BackGroundColor)
        {
            Style.BackgroundColor = BackGroundColor;
        }
        /// <summary>
        /// Returns the sources of this cell's value.
        /// </summary>
        public ExcelCell[] GetTracePrecedents()
        {
            // Precedents are taken from the first cell only.
            return ExcelCells[0].GetTracePrecedents();
        }
        #endregion
        #region "Properties"
        /// <summary>
        /// Gets or sets this cell's defined intensive name.
        /// </summary>
        public string DefinedName
        {
            get
            {
                // Looks up the name registered for this sheet number and the range's two corner
                // indexes, and returns that entry's name field.
                return ParentWsheet.ParentWbook.defineCellNameList.GetCellName(ParentWsheet.WorksheetNumber, ExcelCells[0]._CellIndex, ExcelCells[ExcelCells.Count - 1]._CellIndex).name;
            }
            set
            {
                // An empty value adds nothing; any other value adds a new CellName spanning the
                // two corner indexes.
                if (value != string.Empty)
                    ParentWsheet.ParentWbook.defineCellNameList.Add(new CellName(value, ExcelCells[0]._CellIndex, ExcelCells[ExcelCells.Count - 1]._CellIndex));
            }
        }
        /// <summary>
        /// Gets or sets this cell's value
        /// </summary>
        public object Value
        {
            get
            {
                // Value, RichString, Hyperlink, FormulaString and RPN all read and write the first
                // cell only; this code leaves the other cells of a range untouched.
                return ExcelCells[0].Value;
            }
            set
            {
                ExcelCells[0].Value = value;
            }
        }
        /// <summary>
        /// Gets or sets this cell's string,containing formatting runs
        /// </summary>
        public RichTextString RichString
        {
            get
            {
                return ExcelCells[0].RichString;
            }
            set
            {
                ExcelCells[0].RichString = value;
            }
        }

        /// <summary>
        /// Gets or sets this cell's hyperlink
        /// </summary>
        public ExcelCellHyperlink Hyperlink
        {
            get
            {
                return ExcelCells[0].Hyperlink;
            }
            set
            {
                ExcelCells[0].Hyperlink = value;
            }
        }
        /// <summary>
        /// Gets or sets this cell's formula represented in letter-number form
        /// </summary>
        public string FormulaString
        {
            get
            {
                return ExcelCells[0].FormulaString;
            }
            set
            {
                // The Value setter parses a text that starts with '=' as a formula.
                ExcelCells[0].Value = value;
            }
        }
        /// <summary>
        /// Gets or sets this cell's formula represented in reverse Polish notation form
        /// </summary>
        internal byte[] RPN
        {
            get
            {
                return ExcelCells[0].RPN;
            }
            set
            {
                ExcelCells[0].RPN = value;
            }
        }
        /// <summary>
        /// Gets or sets this cell's style
        /// </summary>
        public ExcelCellStyle Style
        {
            get
            {
                return CellStyle;
            }
            set
            {
                CellStyle = value;
            }
        }
        /// <summary>
        /// Returns this cell's value as string, it will round off the value according to the value's format
        /// </summary>
        public string ValueWithFormat()
        {
            // The formatting is done by the first cell.
            return ExcelCells[0].ValueWithFormat();
        }
        /// <summary>
        /// Gets or sets whether or not this cell is merged to other cells
        /// </summary>
        public bool IsMerged
        {
            get
            {
                // True when any cell is merged; an empty list gives false.
                foreach (BasicExcelCell cell in ExcelCells)
                    if (cell.IsMerged)
                        return true;
                return false;
            }
            set
            {
                // Merging builds one MergedExcelCells from the corner cells and gives that same
                // instance to every cell, so all of them report the same bounds. Example: corners
                // at row 2 column 1 and row 3 column 4 give MergedExcelCells(2, 3, 1, 4).
                // Unmerging clears IsMergered on each cell's existing MergedCells object instead
                // of replacing it.
                if (value == true)
                {
                    int FirstRowIndex, LastRowIndex, FirstColumIndex, LastColumIndex;
                    FirstRowIndex = ExcelCells[0].CellIndex.RowIndex;
                    LastRowIndex = ExcelCells[ExcelCells.Count - 1].CellIndex.RowIndex;
                    FirstColumIndex = ExcelCells[0].CellIndex.ColumnIndex;
                    LastColumIndex = ExcelCells[ExcelCells.Count - 1].CellIndex.ColumnIndex;
                    MergedExcelCells Merged = new MergedExcelCells(FirstRowIndex, LastRowIndex, FirstColumIndex, LastColumIndex);
                    foreach (BasicExcelCell cell in ExcelCells)
                        cell.MergedCells = Merged;
                }
                else
                    foreach (BasicExcelCell cell in ExcelCells)
                        cell.MergedCells.IsMergered = false;
            }
        }
        /// <summary>
        /// Returns true if this cell contains no data
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Empty only when every cell is empty; an empty list also counts as empty.
                foreach (BasicExcelCell cell in ExcelCells)
                    if (cell.IsEmpty == false)
                        return false;
                return true;
            }
        }
        /// <summary>
        /// Returns the firts cell index of row in current workdheet
        /// </summary>
        public int FirstRowIndex
        {
            get
            {
                // The corner indexes come from list positions 0 and Count - 1.
                return ExcelCells[0]._CellIndex.RowIndex;
            }
        }
        /// <summary>
        /// Returns the firts cell index of column in current workdheet
        /// </summary>
        public int FirstColumIndex
        {
            get
            {
                return ExcelCells[0]._CellIndex.ColumnIndex;
            }
        }
        /// <summary>
        /// Returns the last cell index of row in current workdheet
        /// </summary>
        public int LastRowIndex
        {
            get
            {
                return ExcelCells[ExcelCells.Count - 1]._CellIndex.RowIndex;
            }
        }
        /// <summary>
        /// Returns the last cell index of column in current workdheet
        /// </summary>
        public int LastColumIndex
        {
            get
            {
                return ExcelCells[ExcelCells.Count - 1]._CellIndex.ColumnIndex;
            }
        }
        /// <summary>
        /// Returns the height of the merged cell group
        /// </summary>
        public int Height
        {
            get
            {
                // This is a difference of indexes, not a count: a single-row range gives 0 and a
                // three-row range gives 2.
                return LastRowIndex - FirstRowIndex;
            }
        }
        /// <summary>
        /// Returns the width of the merged cell group
        /// </summary>
        public int Width
        {
            get
            {
                // Same as Height: a single column gives 0 and three columns give 2.
                return LastColumIndex - FirstColumIndex;
            }
        }
        #endregion
    };
}
