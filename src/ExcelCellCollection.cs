using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Represents cell collection in excel table.
    /// </summary>
    public class ExcelCellCollection
    {
        /// <summary>
        /// Refers to worksheet, which contains this collection.
        /// </summary>
        private ExcelWorksheet ParentWsheet;
        /// <summary>
        /// Table of rows.
        /// </summary>
        private ExcelRowCollection Rows;

        /// <summary>
        /// Constructor for internal usage.
        /// </summary>
        /// <param name="Wsheet">ExcelWorksheet object</param>
        internal ExcelCellCollection(ExcelWorksheet Wsheet)
        {
            // The row table is shared with the worksheet and not copied, so changes here are seen
            // through Wsheet.Rows.
            ParentWsheet = Wsheet;
            Rows = Wsheet.Rows;
        }

        /// <summary>
        /// Gets cell object at specified position in table.
        /// </summary>
        /// <param name="RowIndex">Row index</param>
        /// <param name="ColumnIndex">Column index</param>
        public ExcelCell this[int RowIndex, int ColumnIndex]
        {
            get
            {
                // The bounds are 0xFFFFF (1,048,575) for rows and 0x3FFF (16,383) for columns, the
                // zero-based limits of the larger sheet grid.
                if (RowIndex < 0 || RowIndex > 0xFFFFF)
                {
                    throw new ExcelRowIndexException("Incorrect index of excel row.");
                }
                if (ColumnIndex < 0 || ColumnIndex > 0x3FFF)
                {
                    throw new ExcelColumnIndexException("Incorrect index of excel column.");
                }
                return Rows[RowIndex].Cells[ColumnIndex];
            }
        }

        /// <summary>
        /// Gets cells which placed at specified range.
        /// </summary>
        /// <param name="TopLeftRowIndex">Index of row at top-left corner.</param>
        /// <param name="TopLeftColumnIndex">Index of column at top-left corner.</param>
        /// <param name="BottomRightRowIndex">Index of row at bottom-right corner.</param>
        /// <param name="BottomRightColumnIndex">Index of column at bottom-right corner.</param>
        public ExcelCell this[int TopLeftRowIndex, int TopLeftColumnIndex, int BottomRightRowIndex, int BottomRightColumnIndex]
        {
            get
            {
                // Corners given in any order are normalised, so (5,0,2,3) covers rows 2 to 5.
                // Unlike the indexer above, this one does no bounds check.
                if (TopLeftRowIndex > BottomRightRowIndex)
                {
                    Transposition(ref TopLeftRowIndex, ref BottomRightRowIndex);
                }
                if (TopLeftColumnIndex > BottomRightColumnIndex)
                {
                    Transposition(ref TopLeftColumnIndex, ref BottomRightColumnIndex);
                }

                List<BasicExcelCell> cells = new List<BasicExcelCell>();
                // Cells are collected row by row. For example, a 2x3 range yields 6 cells, and
                // merged cells are not rejected here.
                for (int i = TopLeftRowIndex; i <= BottomRightRowIndex; i++)
                {
                    for (int j = TopLeftColumnIndex; j <= BottomRightColumnIndex; j++)
                    {
                        cells.Add(Rows[i][j]);
                    }
                }
                return new ExcelCell(ParentWsheet, cells);
            }
        }

        /// <summary>
        /// Gets cells which placed at specified range.
        /// </summary>
        /// <param name="Index">Range. Specify cell index through colon character.</param>
        public ExcelCell this[string Index]
        {
            get
            {
                // Surrounding spaces are trimmed before the split. "A1" is a single cell, "A1:C3"
                // is a range, and anything with more colons is rejected.
                Index = Index.Trim();
                string[] parts = Index.Split(':');

                switch (parts.Length)
                {
                    case 1:
                        {
                            ExcelCellAddress address = GetSimpleIndex(Index, ParentWsheet.WorksheetNumber);
                            return Rows[address.RowIndex].Cells[address.ColumnIndex];
                        }
                    case 2:
                        {
                            List<BasicExcelCell> cells = new List<BasicExcelCell>();
                            ExcelCellAddress[] addresses = GetComplexIndex(parts, ParentWsheet.WorksheetNumber);
                            BasicExcelCell bec;
                            for (int i = 0; i < addresses.Length; i++)
                            {
                                bec = Rows[addresses[i].RowIndex][addresses[i].ColumnIndex];
                                // The whole range fails if it contains any merged cell, even
                                // though cells before it have already been collected.
                                if (bec.IsMerged)
                                {
                                    throw new ExcelCellRangeException("The range has merged cells.");
                                }
                                cells.Add(bec);
                            }
                            return new ExcelCell(ParentWsheet, cells);
                        }
                    default:
                        throw new ExcelCellIndexException("Incorrect index of cell.");
                }
            }
        }

        /// <summary>
        /// Moves cell to specified position.
        /// </summary>
        /// <param name="RowIndex">Source row index.</param>
        /// <param name="ColumnIndex">Source column index.</param>
        /// <param name="RowPosition">Row index of target position.</param>
        /// <param name="ColumnPosition">Column index of target position.</param>
        public void MoveCell(int RowIndex, int ColumnIndex, int RowPosition, int ColumnPosition)
        {
            MoveCell(RowIndex, ColumnIndex, RowPosition, ColumnPosition, false);
        }

        /// <summary>
        /// Moves cell to specified position and recounts all formulas in workbook.
        /// </summary>
        /// <param name="RowIndex">Source row index.</param>
        /// <param name="ColumnIndex">Source column index.</param>
        /// <param name="RowPosition">Row index of target position.</param>
        /// <param name="ColumnPosition">Column index of target position.</param>
        /// <param name="IsRecounFormulas">Indicates whether it is necessary to recount all formulas in workbook.</param>
        internal void MoveCell(int RowIndex, int ColumnIndex, int RowPosition, int ColumnPosition, bool IsRecounFormulas)
        {
            BasicExcelCell cell = Rows[RowIndex][ColumnIndex];
            // The moved cell's address is updated to the target and its sheet index is kept.
            cell.CellIndex = new ExcelCellAddress(RowPosition, ColumnPosition, cell.CellIndex.WsheetIndex);
            // Whatever was at the target is overwritten, and the source gets a new empty cell with
            // the sheet's empty-cell XF.
            Rows[RowPosition][ColumnPosition] = cell;
            Rows[RowIndex][ColumnIndex] = new BasicExcelCell(new BasicExcelCellStyle(ParentWsheet.XFEmptyCell, null), ParentWsheet, RowIndex, ColumnIndex);
            if (IsRecounFormulas)
            {
                // Formulas are recounted only when asked; the public overload never does this.
                ParentWsheet.ParentWbook.RecountFormulas();
            }
        }

        /// <summary>
        /// Gets height of worksheet.
        /// </summary>
        public int Height
        {
            get
            {
                return Rows.LastRow;
            }
        }

        /// <summary>
        /// Gets width of worksheet.
        /// </summary>
        public int Width
        {
            get
            {
                return Rows.LastColumnIndex;
            }
        }

        internal static ExcelCellAddress GetSimpleIndex(string address, int WorksheetNumber)
        {
            // Lower-casing makes "a1" and "A1" the same address. The first character must be a
            // letter, so a leading digit is rejected.
            address = address.ToLower();
            if (address[0] < 'a')
            {
                throw new ExcelColumnIndexException("Incorrect index of column.");
            }
            int colNumber;
            int rowNumber;
            Match column = Regex.Match(address, @"\b[a-z]+");
            Match row = Regex.Match(address, @"[0-9]+\b");
            // Only a literal "0" is rejected here. A missing row leaves TryParse at 0, which
            // becomes -1 after the one-based conversion.
            if (row.Value == "0")
            {
                throw new ExcelRowIndexException("Incorrect index of row.");
            }
            colNumber = ExcelColumn.ColumNameToIndex(column.Value);
            int.TryParse(row.Value, out rowNumber);
            // Rows are converted from one-based to zero-based, so "C3" becomes row 2.
            rowNumber = rowNumber - 1;
            return new ExcelCellAddress(rowNumber, colNumber, (short)WorksheetNumber);
        }

        internal static ExcelCellAddress[] GetComplexIndex(string[] address, int WorksheetNumber)
        {
            ExcelCellAddress[] Corners = new ExcelCellAddress[2];

            // This assumes exactly two parts; the caller only passes arrays of length 2.
            for (int i = 0; i < address.Length; i++)
            {
                Corners[i] = GetSimpleIndex(address[i], WorksheetNumber);
            }

            int bRow = Corners[0].RowIndex;
            int bColumn = Corners[0].ColumnIndex;
            int eRow = Corners[1].RowIndex;
            int eColumn = Corners[1].ColumnIndex;

            if (bRow > eRow)
            {
                Transposition(ref bRow, ref eRow);
            }
            if (bColumn > eColumn)
            {
                Transposition(ref bColumn, ref eColumn);
            }

            // For example, "A1:C3" gives 3 rows by 3 columns, so 9 addresses are listed row by
            // row.
            int rows = eRow - bRow + 1;
            int columns = eColumn - bColumn + 1;
            ExcelCellAddress[] result = new ExcelCellAddress[rows * columns];

            int index = 0;
            for (int i = bRow; i <= eRow; i++)
            {
                for (int j = bColumn; j <= eColumn; j++)
                {
                    result[index] = new ExcelCellAddress(i, j, WorksheetNumber);
                    index++;
                }
            }
            return result;
        }

        private static void Transposition(ref int FirstNum, ref int SecondNum)
        {
            int num = FirstNum;
            FirstNum = SecondNum;
            SecondNum = num;
        }
    }
}
