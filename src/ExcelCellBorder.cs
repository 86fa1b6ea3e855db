/*
 * Holds the four side borders and the diagonal of one BasicExcelCell, each as a line style plus a
 * color, seeded either from an XF record or from another border. When the parent cell is part of a
 * merged range, a setter does not change this instance alone. GetMergedCell lists the range's
 * cells from the worksheet in row-major order, and the setter writes the backing field on each
 * cell of the matching edge, or on every cell for the diagonal values. Getters return only this
 * instance's own field. Equality compares the styles and the RGB parts of the colors, and ignores
 * the parent cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// ExcelCellBorder class represents the ExcelCell Borders
    /// </summary>
    public class ExcelCellBorder
    {
        #region "Datafields"
        /// <summary>
        /// Cell this border belongs to. Its merge state decides which setter path runs, and its
        /// worksheet supplies the cells of a merged range.
        /// </summary>
        BasicExcelCell ParentCell;
        /// <summary>
        /// Backing fields. The merged-range setters write these fields directly on other cells'
        /// borders.
        /// </summary>
        TypeOfBorderLine _LeftLineStyle;
        TypeOfBorderLine _RightLineStyle;
        TypeOfBorderLine _TopLineStyle;
        TypeOfBorderLine _BottomLineStyle;
        TypeOfBorderLine _DiagonalLineStyle;
        Color _LeftLineColor;
        Color _RightLineColor;
        TypeOfDiagonal _Diagonal;
        Color _TopLineColor;
        Color _BottomLineColor;
        Color _DiagonalLineColor;
        #endregion
        #region "Constructor"
        /// <summary>
        /// Copies the XF's colors as they are and casts its numeric style and diagonal values to
        /// the enums.
        /// </summary>
        internal ExcelCellBorder(XF Xf, BasicExcelCell ParentExcelCell)
        {
            ParentCell = ParentExcelCell;
            _LeftLineColor = Xf.LeftLineColor;
            _LeftLineStyle = (TypeOfBorderLine)Xf.LeftLineStyle;
            _RightLineColor = Xf.RightLineColor;
            _RightLineStyle = (TypeOfBorderLine)Xf.RightLineStyle;
            _TopLineColor = Xf.TopLineColor;
            _TopLineStyle = (TypeOfBorderLine)Xf.TopLineStyle;
            _BottomLineColor = Xf.BottomLineColor;
            _BottomLineStyle = (TypeOfBorderLine)Xf.BottomLineStyle;
            _Diagonal = (TypeOfDiagonal)Xf.Diagonal;
            _DiagonalLineColor = Xf.DiagonalLineColor;
            _DiagonalLineStyle = (TypeOfBorderLine)Xf.DiagonalLineStyle;
        }
        /// <summary>
        /// Copies every style and color from the given border but attaches the copy to a different
        /// parent cell, so merge handling follows the new cell.
        /// </summary>
        internal ExcelCellBorder(ExcelCellBorder Prototip, BasicExcelCell ParentExcelCell)
        {
            ParentCell = ParentExcelCell;
            _BottomLineColor = Prototip._BottomLineColor;
            _BottomLineStyle = Prototip._BottomLineStyle;
            _LeftLineColor = Prototip._LeftLineColor;
            _LeftLineStyle = Prototip._LeftLineStyle;
            _RightLineColor = Prototip._RightLineColor;
            _RightLineStyle = Prototip._RightLineStyle;
            _TopLineColor = Prototip._TopLineColor;
            _TopLineStyle = Prototip._TopLineStyle;
            _Diagonal = Prototip._Diagonal;
            _DiagonalLineColor = Prototip._DiagonalLineColor;
            _DiagonalLineStyle = Prototip._DiagonalLineStyle;
        }
        #endregion
        /// <summary>
        /// Gets or sets the left border line color.
        /// </summary>
        public Color LeftLineColor
        {
            // Returns this instance's own value. In a merged range, a cell that is not on the left
            // edge keeps its own value after a merged set.
            get { return _LeftLineColor; }
            set
            {
                // Merged: the left edge is the first cell of each row, at list index i *
                // NumOfColumn; for 2 rows by 3 columns that is 0 and 3. The backing field is
                // written directly, so the public setter, and with it the merged branch, is not
                // entered again for each cell.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfRow; i++)
                        MergedCells[i * NumOfColumn].Style.Borders._LeftLineColor = value;
                }
                else
                {
                    _LeftLineColor = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the left border line style.
        /// </summary>
        public TypeOfBorderLine LeftLineStyle
        {
            get { return _LeftLineStyle; }
            set
            {
                // Same left-edge walk as LeftLineColor.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfRow; i++)
                        MergedCells[i * NumOfColumn].Style.Borders._LeftLineStyle = value;
                }
                else
                {
                    _LeftLineStyle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the right border line color.
        /// </summary>
        public Color RightLineColor
        {
            get
            {
                return _RightLineColor;
            }
            set
            {
                // The right edge is the last cell of each row, at i * NumOfColumn + NumOfColumn -
                // 1; for 2 rows by 3 columns that is 2 and 5.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfRow; i++)
                        MergedCells[i * NumOfColumn + NumOfColumn - 1].Style.Borders._RightLineColor = value;
                }
                else
                {
                    _RightLineColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the right border line style.
        /// </summary>
        public TypeOfBorderLine RightLineStyle
        {
            get { return _RightLineStyle; }
            set
            {
                // Same right-edge walk as RightLineColor.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfRow; i++)
                        MergedCells[i * NumOfColumn + NumOfColumn - 1].Style.Borders._RightLineStyle = value;
                }
                else
                {
                    _RightLineStyle = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the top border line color.
        /// </summary>

        public Color TopLineColor
        {
            get
            {
                return _TopLineColor;
            }
            set
            {
                // The top edge is the first NumOfColumn entries, which make up the first row of
                // the merged range.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfColumn; i++)
                        MergedCells[i].Style.Borders._TopLineColor = value;
                }
                else
                {
                    _TopLineColor = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the top border line style.
        /// </summary>
        public TypeOfBorderLine TopLineStyle
        {
            get { return _TopLineStyle; }
            set
            {
                // Same top-edge walk as TopLineColor.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfColumn; i++)
                        MergedCells[i].Style.Borders._TopLineStyle = value;
                }
                else
                {
                    _TopLineStyle = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the bottom border line color.
        /// </summary>
        public Color BottomLineColor
        {
            get
            {
                return _BottomLineColor;
            }
            set
            {
                // The bottom edge is the last row: indexes from (NumOfRow - 1) * NumOfColumn up to
                // NumOfRow * NumOfColumn, so 3, 4 and 5 for 2 rows by 3 columns. With a single
                // row, top and bottom cover the same cells.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    int StartIndex = (NumOfRow - 1) * NumOfColumn;
                    int EndIndex = NumOfRow * NumOfColumn;
                    for (int i = StartIndex; i < EndIndex; i++)
                        MergedCells[i].Style.Borders._BottomLineColor = value;
                }
                else
                {
                    _BottomLineColor = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the bottom border line style.
        /// </summary>
        public TypeOfBorderLine BottomLineStyle
        {
            get { return _BottomLineStyle; }
            set
            {
                // Same bottom-edge walk as BottomLineColor.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    int StartIndex = (NumOfRow - 1) * NumOfColumn;
                    int EndIndex = NumOfRow * NumOfColumn;
                    for (int i = StartIndex; i < EndIndex; i++)
                        MergedCells[i].Style.Borders._BottomLineStyle = value;
                }
                else
                {
                    _BottomLineStyle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the diagonal border line style
        /// </summary>
        public TypeOfDiagonal Diagonal
        {
            get { return _Diagonal; }
            set
            {
                // Diagonal settings go to every cell of the merged range, not only to the edge
                // cells.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    foreach (BasicExcelCell cell in MergedCells)
                        cell.Style.Borders._Diagonal = value;
                }
                else
                {
                    _Diagonal = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the diagonal border line style
        /// </summary>
        public TypeOfBorderLine DiagonalLineStyle
        {
            get { return _DiagonalLineStyle; }
            set
            {
                // Same all-cells walk as Diagonal.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    foreach (BasicExcelCell cell in MergedCells)
                        cell.Style.Borders._DiagonalLineStyle = value;
                }
                else
                {
                    _DiagonalLineStyle = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the diagonal border line color
        /// </summary>
        public Color DiagonalLineColor
        {
            get { return _DiagonalLineColor; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> MergedCells = this.GetMergedCell(out NumOfRow, out NumOfColumn);
                    foreach (BasicExcelCell cell in MergedCells)
                        cell.Style.Borders._DiagonalLineColor = value;
                }
                else
                {
                    _DiagonalLineColor = value;
                }
            }
        }

        /// <summary>
        /// Builds the merged range's cells from the worksheet rows with inclusive bounds, rows
        /// outer and columns inner, so a cell's list index is its row offset * NumOfColumn + its
        /// column offset. Example: rows 4 to 5 and columns 1 to 3 give NumOfRow = 2, NumOfColumn =
        /// 3 and six cells, with (4,1) first and (5,3) last. Every caller is inside an IsMerged
        /// branch.
        /// </summary>
        private List<BasicExcelCell> GetMergedCell(out int NumOfRow, out int NumOfColumn)
        {
            int StartRow = ParentCell.MergedCells.FirstRow;
            int StartColumn = ParentCell.MergedCells.FirstColumn;
            int EndRow = ParentCell.MergedCells.LastRow;
            int EndColumn = ParentCell.MergedCells.LastColumn;
            NumOfRow = EndRow - StartRow + 1;
            NumOfColumn = EndColumn - StartColumn + 1;
            List<BasicExcelCell> MergedCells = new List<BasicExcelCell>();
            for (int i = StartRow; i <= EndRow; i++)
                for (int j = StartColumn; j <= EndColumn; j++)
                    MergedCells.Add(ParentCell.ParentWsheet.Rows[i][j]);            
            return MergedCells;
        }

        /// <summary>
        /// Determines whether 2 ExcelCellBorder instances are equal.
        /// </summary>
        public static bool operator ==(ExcelCellBorder lhs, ExcelCellBorder rhs)
        {
            // check each field; null equals only null
            if ((object)lhs == null || (object)rhs == null)
                return (object)lhs == (object)rhs;

            // Colors are compared by R, G and B only, so alpha is ignored and colors with the same
            // components match however they were created. ParentCell is not compared, so borders
            // of different cells can be equal.
            if (lhs._LeftLineColor.R != rhs._LeftLineColor.R)
                return false;
            if (lhs._LeftLineColor.G != rhs._LeftLineColor.G)
                return false;
            if (lhs._LeftLineColor.B != rhs._LeftLineColor.B)
                return false;
            if (lhs._LeftLineStyle != rhs._LeftLineStyle)
                return false;

            if (lhs._RightLineColor.R != rhs._RightLineColor.R)
                return false;
            if (lhs._RightLineColor.G != rhs._RightLineColor.G)
                return false;
            if (lhs._RightLineColor.B != rhs._RightLineColor.B)
                return false;
            if (lhs._RightLineStyle != rhs._RightLineStyle)
                return false;

            if (lhs._TopLineColor.R != rhs._TopLineColor.R)
                return false;
            if (lhs._TopLineColor.G != rhs._TopLineColor.G)
                return false;
            if (lhs._TopLineColor.B != rhs._TopLineColor.B)
                return false;
            if (lhs._TopLineStyle != rhs._TopLineStyle)
                return false;

            if (lhs._BottomLineColor.R != rhs._BottomLineColor.R)
                return false;
            if (lhs._BottomLineColor.G != rhs._BottomLineColor.G)
                return false;
            if (lhs._BottomLineColor.B != rhs._BottomLineColor.B)
                return false;
            if (lhs._BottomLineStyle != rhs._BottomLineStyle)
                return false;

            if (lhs._Diagonal != rhs._Diagonal)
                return false;

            if (lhs._DiagonalLineColor.R != rhs._DiagonalLineColor.R)
                return false;
            if (lhs._DiagonalLineColor.G != rhs._DiagonalLineColor.G)
                return false;
            if (lhs._DiagonalLineColor.B != rhs._DiagonalLineColor.B)
                return false;
            if (lhs._DiagonalLineStyle != rhs._DiagonalLineStyle)
                return false;
            return true;
        }

        /// <summary>
        /// Determines whether 2 ExcelCellBorder instances are unequal. 
        /// </summary>
        public static bool operator !=(ExcelCellBorder lhs, ExcelCellBorder rhs)
        {
            // Delegates to ==, which also handles null operands.
            if (lhs == rhs)
                return false;
            return true;
        }

        /// <summary>
        /// Determines whether or not the specified object is equal to this ExcelCellBorder.
        /// </summary>
        /// <param name="obj">The object to compare</param>
        /// <returns>true when the object is equal to this ExcelCellBorder.</returns>
        public override bool Equals(object obj)
        {
            ExcelCellBorder rhs;

            try
            {
                // An object that is not a border makes the cast throw, and the catch returns
                // false. A null obj casts to null and then compares unequal to this non-null
                // instance.
                rhs = (ExcelCellBorder)obj;
            }
            catch (Exception)
            {
                return false;
            }
            return (this == rhs);
        }

        /// <summary>
        /// Gets the hash code, the same for equal borders
        /// </summary>
        /// <returns>The hash value</returns>
        public override int GetHashCode()
        {
            // Only the style enums and the diagonal kind are combined. Colors are left out, which
            // still gives equal borders equal hashes because == requires matching styles; borders
            // that differ only in color share a hash.
            return HashCode.Combine(_LeftLineStyle, _RightLineStyle, _TopLineStyle, _BottomLineStyle, _Diagonal, _DiagonalLineStyle);
        }
    };
}
