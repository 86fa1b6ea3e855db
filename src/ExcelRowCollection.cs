using System;
using System.Collections.Generic;
using Docs.Excel;

namespace Docs.Excel {
    /// <summary>
    /// This class represents a collection of rows in a worksheet.
    /// </summary>
    public class ExcelRowCollection {
        /// <summary>
        /// Collection of rows.
        /// </summary>
        private SortedList<int, ExcelRow> Rows;
        /// <summary>
        /// Worksheet that contains the collection.
        /// </summary>
        private ExcelWorksheet ParentWsheet;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Wsheet">Worksheet that contains the collection.</param>
        internal ExcelRowCollection(ExcelWorksheet Wsheet) {
            ParentWsheet = Wsheet;
            Rows = new SortedList<int, ExcelRow>();
        }

        /// <summary>
        /// Adds a row to the collection.
        /// </summary>
        /// <param name="NewRow">New row.</param>
        internal void Add(ExcelRow NewRow) {
            this.Rows[NewRow.RowIndex] = NewRow;
        }

        /// <summary>
        /// Removes a row.
        /// </summary>
        /// <param name="RowIndex">Row index which should be removed.</param>
        internal void FastRemoveRow(int RowIndex) {
            Rows.Remove(RowIndex);
        }

        /// <summary>
        /// Removes a row.
        /// </summary>
        /// <param name="RowIndex">Row index which should be removed.</param>
        public void Remove(int RowIndex) {
            // Merged areas are collected before any row is renumbered, so their top-left addresses
            // still match the current rows.
            SortedList<string, MergedExcelCells> MergedCellList = GetMergedCellList();

            for (int mc = 0; mc < MergedCellList.Values.Count; mc++) {
                MergedExcelCells mergecell = MergedCellList.Values[mc];
                for (int r = mergecell.FirstRow; r <= MergedCellList.Values[mc].LastRow; r++) {
                    for (int cinx = MergedCellList.Values[mc].FirstColumn; cinx <= MergedCellList.Values[mc].LastColumn; cinx++) {
                        // An area starting below the removed row shifts up as a whole; one that
                        // only ends at or below it shrinks by one row. The change is made through
                        // every cell of the area.
                        if (MergedCellList.Values[mc].FirstRow > RowIndex) {
                            Rows[r][cinx].MergedCells.FirstRow -= 1;
                        }
                        if (MergedCellList.Values[mc].LastRow >= RowIndex) {
                            Rows[r][cinx].MergedCells.LastRow -= 1;
                        }

                    }
                }
            }

           
                // A snapshot is taken because the sorted list is rewritten while the rows are
                // being walked.
                ExcelRow[] currentrows = GetRows();
                foreach (ExcelRow row in currentrows) {
                    if (row.RowIndex == RowIndex) {
                        Rows.Remove(RowIndex);
                    }
                    // Rows are visited in ascending order, so each row moves into the key just
                    // freed by the one before it, and its old key is removed afterwards.
                    if (row.RowIndex > RowIndex) {
                        row.RowIndex--;
                        Rows[row.RowIndex] = row;
                        Rows.Remove(row.RowIndex + 1);
                        BasicExcelCell[] currentcells = row.GetCells();
                        foreach (BasicExcelCell cell in currentcells) {
                            cell._CellIndex.RowIndex = cell._CellIndex.RowIndex - 1;
                        }
                    }
                }
                // Formula references are adjusted only after all cells carry their new row
                // indexes.
                foreach (ExcelRow row in currentrows) {
                    BasicExcelCell[] currentcells = row.GetCells();
                    foreach (BasicExcelCell cell in currentcells) {
                        if (cell.IsFormula) {
                            FormulaParser.ReplaceRef(ref cell._RPN, RowIndex, true, false);
                        }
                    }
                }          
        }
        /// <summary>
        /// Move the content of one row in a list from start position to end.
        /// the content of the row, which locat in this start position
        /// must locat in end position.
        /// other cell must uppdate their reference.
        /// </summary>
        /// <param name="RowIndex">Start position index of row.</param>
        /// <param name="positionIndex">end position of index of row.</param>
        public void MoveRow(int RowIndex, int positionIndex) {
            int step = positionIndex > RowIndex ? 1 : -1;
            Rows.TryGetValue(RowIndex, out ExcelRow mrow);
            Rows.Remove(RowIndex);
            BasicExcelCell[] currentcells;
            // Each row from RowIndex + step through positionIndex moves one step toward RowIndex,
            // into the key freed before it; a row that does not exist leaves its new key empty.
            // The moved row is then written into positionIndex.
            for (int rinx = RowIndex + step; rinx != positionIndex + step; rinx += step) {
                if (!Rows.TryGetValue(rinx, out ExcelRow row))
                    continue;
                currentcells = row.GetCells();
                for (int cinx = 0; cinx < currentcells.Length; cinx++) {
                    currentcells[cinx]._CellIndex.RowIndex -= step;
                    currentcells[cinx].ResetReference();
                }
                Rows.Remove(rinx);
                row.RowIndex -= step;
                Rows[row.RowIndex] = row;
            }
            if (mrow != null) {
                currentcells = mrow.GetCells();
                for (int cinx = 0; cinx < currentcells.Length; cinx++) {
                    currentcells[cinx]._CellIndex.RowIndex = positionIndex;
                    currentcells[cinx].ResetReference();
                }
                mrow.RowIndex = positionIndex;
                Rows[mrow.RowIndex] = mrow;
            }
            // Formulas are recomputed across the whole workbook because cell references changed.
            ParentWsheet.ParentWbook.RecountFormulas();
        }
        /// <summary>
        /// inserts row before given position
        /// </summary>
        /// <param name="RowIndex">position for row to insert</param>
        public void Insert(int RowIndex) {
            SortedList<string, MergedExcelCells> MergedCellList = GetMergedCellList();

            for (int mc = 0; mc < MergedCellList.Values.Count; mc++) {
                MergedExcelCells mergecell = MergedCellList.Values[mc];
                for (int r = mergecell.FirstRow; r <= MergedCellList.Values[mc].LastRow; r++) {
                    for (int cinx = MergedCellList.Values[mc].FirstColumn; cinx <= MergedCellList.Values[mc].LastColumn; cinx++) {
                        // An area starting at or below the insertion point shifts down; one that
                        // only ends there grows by one row.
                        if (MergedCellList.Values[mc].FirstRow >= RowIndex) {
                            Rows[r][cinx].MergedCells.FirstRow += 1;
                        }
                        if (MergedCellList.Values[mc].LastRow>= RowIndex) {
                            Rows[r][cinx].MergedCells.LastRow += 1;
                        }

                    }
                }
            }
           
                ExcelRow[] currentrows = GetRows();
                foreach (ExcelRow row in currentrows) {
                    // The row is stored under its new key, and the blank row at RowIndex is
                    // written once per visited row, so the old entry at RowIndex ends up replaced.
                    // Nothing is inserted when the sheet has no rows.
                    if (row.RowIndex >= RowIndex) {
                        // The old key is dropped unless the row before has already taken it,
                        // so a row with no row after it is not left under both keys.
                        if (Rows[row.RowIndex] == row)
                            Rows.Remove(row.RowIndex);
                        row.RowIndex++;
                        Rows[row.RowIndex] = row;
                        BasicExcelCell[] currentcells = row.GetCells();
                        foreach (BasicExcelCell cell in currentcells) {
                            cell._CellIndex.RowIndex = cell._CellIndex.RowIndex + 1;
                        }
                    }
                    this.Rows[RowIndex] = new ExcelRow(RowIndex, ParentWsheet);
                }
                foreach (ExcelRow row in currentrows) {
                    BasicExcelCell[] currentcells = row.GetCells();
                    foreach (BasicExcelCell cell in currentcells) {
                        if(cell.IsFormula)
                            FormulaParser.ReplaceRef(ref cell._RPN, RowIndex, true, true);
                    }
                }
        }

        /// <summary>
        /// Gets a dictionary of cells who are merged
        /// </summary>
        internal SortedList<string, MergedExcelCells> GetMergedCellList() {
            SortedList<string, MergedExcelCells> _MergedCellsList = new SortedList<string, MergedExcelCells>();

            ExcelCellAddress _Currentaddress;
            _Currentaddress = new ExcelCellAddress();

            ExcelRow[] currentrows = GetRows();
            for (int i = 0; i < currentrows.Length; i++) {
                BasicExcelCell[] currentcells = currentrows[i].GetCells();
                for (int cinx = 0; cinx < currentcells.Length; cinx++) {
                    if (currentcells[cinx].IsMerged) {
                        // For a cell that is not the top-left one, the rows above are searched for
                        // the top-left cell in the area's first column, and the area is keyed by
                        // that address so it appears only once.
                        if (currentcells[cinx].IsTopLeftCell == false) {
                            for (int ij = i - 1; ij >= 0; ij--) {
                                if (currentrows[ij][currentcells[cinx].MergedCells.FirstColumn].IsTopLeftCell) {
                                    _Currentaddress = currentrows[ij][currentcells[cinx].MergedCells.FirstColumn].CellIndex;
                                    break;
                                }
                            }
                        }
                        else {
                            _Currentaddress = currentcells[cinx].CellIndex;
                        }
                        if (!(_MergedCellsList.ContainsKey(_Currentaddress.ToString()))) {
                            // The lookup goes by row index, so stored rows need not start at
                            // zero or be contiguous.
                            _MergedCellsList.Add(_Currentaddress.ToString(), Rows[_Currentaddress.RowIndex][_Currentaddress.ColumnIndex].MergedCells);
                        }
                    }
                }
            }
            return _MergedCellsList;
        }
        /// <summary>
        /// Copy the row cells reference in array row
        /// </summary>
        public ExcelRow[] GetRows() {
            ExcelRow[] result = new ExcelRow[Rows.Count];
            Rows.Values.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Gets reference to row by its index.
        /// </summary>
        /// <exception cref="ExcelRowIndexException">Invalid index of row.</exception>
        public ExcelRow this[int Index] {
            get {
                // 1048575 is the highest zero-based row index allowed. Reading a row that does not
                // exist creates and stores an empty one.
                if (Index < 0 || Index > 1048575) {
                    throw new ExcelRowIndexException("Incorrect index of row.");
                }
                if (Rows.ContainsKey(Index)) {
                    return Rows[Index];
                }
                Rows[Index] = new ExcelRow(Index, this.ParentWsheet);
                return Rows[Index];
            }
        }

        /// <summary>
        /// Gets number of last row in a worsheet. 
        /// </summary>
        public int Count {
            get {
                // This is the last row index plus one, not the number of stored rows. Example:
                // rows 2 and 9 give 10; an empty sheet gives 0.
                return LastRow;
            }
        }

        /// <summary>
        /// Gets FirstRow index. 
        /// </summary>
        internal int FirstRow {
            get {
                ExcelRow[] rows = GetRows();
                if(rows.Length == 0) {
                    return 0;
                }
                return rows[0].RowIndex;
            }
        }

        /// <summary>
        /// Gets LastRow index. 
        /// </summary>
        internal int LastRow {
            get {
                ExcelRow[] rows = GetRows();
                if(rows.Length == 0) {
                    return 0;
                }
                int max = rows[rows.Length - 1].RowIndex;
                return ++max;
            }
        }
        /// <summary>
        /// Gets the first column index.
        /// </summary>
        internal int FirstColumnIndex {
            get {
                ExcelRow[] rows = GetRows();
                if (rows.Length == 0) {
                    return 0;
                }
                int min = rows[0].FirstCellIndex;
                foreach (ExcelRow row in rows) {
                    if (row.FirstCellIndex < min) {
                        min = row.FirstCellIndex;
                    }
                }
                return min;
            }
        }
        /// <summary>
        /// Get the last column index
        /// </summary>
        internal int LastColumnIndex {
            get {
                // Starts at 0, so an empty sheet or one with only negative cell indexes reports 0.
                int max = 0;
                ExcelRow[] rows = GetRows();
                foreach (ExcelRow row in rows) {
                    if (row.LastCellIndex > max) {
                        max = row.LastCellIndex;
                    }
                }
                return max;
            }
        }
    }
}
