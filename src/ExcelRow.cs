using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Represents a row of a worksheet: its cells by column, its height and its style.
    /// </summary>
    public class ExcelRow
    {
        private SortedList<int, BasicExcelCell> cells;
        private ExcelWorksheet ParentWsheet;
        /// <summary>
        /// Holds the row style; a cell so that the style has a parent like a column style does.
        /// </summary>
        private BasicExcelCell StyleCell;
        private int height;

        internal ExcelRow(int RowIndex, ExcelWorksheet Wsheet)
        {
            this.RowIndex = RowIndex;
            ParentWsheet = Wsheet;
            cells = new SortedList<int, BasicExcelCell>();
            StyleCell = new BasicExcelCell(Wsheet);
            height = 16;
        }

        /// <summary>
        /// From a ROW record: the height counts only when it is custom (fUnsynced), the XF only when it is set (fGhostDirty).
        /// </summary>
        internal ExcelRow(GenericBiff Biff, ExcelWorksheet Wsheet, XFCollection XfTable)
            : this(0, Wsheet)
        {
            try
            {
                BinaryReader reader = new BinaryReader(Biff.GetDataStream());
                RowIndex = reader.ReadUInt16();
                reader.ReadBytes(4);
                int miyRw = reader.ReadUInt16() & 0x7FFF;
                reader.ReadBytes(4);
                int options = reader.ReadUInt16();
                int ixfe = reader.ReadUInt16() & 0x0FFF;
                if ((options & 0x0040) != 0)
                    height = miyRw / 15;
                if ((options & 0x0080) != 0)
                    StyleCell.Style = new BasicExcelCellStyle(XfTable[ixfe], StyleCell);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of ROW record.", e);
            }
        }

        /// <summary>
        /// From a row element of sheetData. A row without the r attribute follows the last row.
        /// </summary>
        internal ExcelRow(XmlNode XmlRow, ExcelWorksheet Wsheet)
            : this(Wsheet._Rows.LastRow, Wsheet)
        {
            foreach (XmlAttribute attribute in XmlRow.Attributes)
            {
                switch (attribute.Name)
                {
                    case "r":
                        RowIndex = int.Parse(attribute.Value, CultureInfo.InvariantCulture) - 1;
                        break;
                    case "ht":
                        height = (int)Math.Round(double.Parse(attribute.Value, CultureInfo.InvariantCulture) / 0.75);
                        break;
                    case "s":
                        StyleCell.Style = new BasicExcelCellStyle(Wsheet.ParentWbook.XfTable[int.Parse(attribute.Value, CultureInfo.InvariantCulture) + 21], StyleCell);
                        break;
                }
            }
            foreach (XmlNode child in XmlRow.ChildNodes)
            {
                if (child.Name == "c")
                {
                    BasicExcelCell cell = new BasicExcelCell(child, Wsheet);
                    cells[cell._CellIndex.ColumnIndex] = cell;
                }
            }
        }

        internal int RowIndex { get; set; }

        /// <summary>
        /// Gets or sets the height of the row in pixels; 16 is the default.
        /// </summary>
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        internal ExcelCellStyle Style
        {
            get { return new ExcelCellStyle(new BasicExcelCell[] { StyleCell }); }
        }

        /// <summary>
        /// Gets the cell at a column; a missing cell is created with the empty-cell XF and stored.
        /// </summary>
        internal BasicExcelCell this[int ColumnIndex]
        {
            get
            {
                if (!cells.ContainsKey(ColumnIndex))
                    cells[ColumnIndex] = new BasicExcelCell(ParentWsheet.XFEmptyCell, null, ParentWsheet, RowIndex, ColumnIndex);
                return cells[ColumnIndex];
            }
            set { cells[ColumnIndex] = value; }
        }

        internal ExcelCellRange Cells
        {
            get { return new ExcelCellRange(ParentWsheet, StyleCell.Style, RowIndex, cells, true); }
        }

        internal BasicExcelCell[] GetCells()
        {
            BasicExcelCell[] result = new BasicExcelCell[cells.Count];
            cells.Values.CopyTo(result, 0);
            return result;
        }

        internal int FirstCellIndex
        {
            get { return cells.Count == 0 ? 0 : cells.Keys[0]; }
        }

        /// <summary>
        /// The last column plus one, like colMac of the ROW record; 0 for a row without cells.
        /// </summary>
        internal int LastCellIndex
        {
            get { return cells.Count == 0 ? 0 : cells.Keys[cells.Count - 1] + 1; }
        }

        /// <summary>
        /// True when no cell has a value or a style of its own.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                foreach (BasicExcelCell cell in cells.Values)
                    if (!cell.IsEmpty || !cell.Style.IsDefaultStyle)
                        return false;
                return true;
            }
        }

        /// <summary>
        /// Moves the cells at and right of the column one column right.
        /// </summary>
        internal void InsertCell(int ColumnIndex)
        {
            for (int i = cells.Count - 1; i >= 0 && cells.Keys[i] >= ColumnIndex; i--)
                MoveCell(cells.Keys[i], cells.Keys[i] + 1);
        }

        /// <summary>
        /// Removes the cell at the column and moves the cells right of it one column left.
        /// </summary>
        internal void RemoveCell(int ColumnIndex)
        {
            cells.Remove(ColumnIndex);
            for (int i = 0; i < cells.Count; i++)
                if (cells.Keys[i] > ColumnIndex)
                    MoveCell(cells.Keys[i], cells.Keys[i] - 1);
        }

        internal void FastRemoveCell(int ColumnIndex)
        {
            cells.Remove(ColumnIndex);
        }

        private void MoveCell(int from, int to)
        {
            BasicExcelCell cell = cells[from];
            cells.Remove(from);
            cell._CellIndex.ColumnIndex = to;
            cells[to] = cell;
        }

        internal void WriteTo(WorkbookWriter writer)
        {
            // Bit 8 is always set; 0x40 marks a custom height and 0x80 a row XF.
            int options = 0x0100;
            if (height != 16)
                options |= 0x0040;
            if (!StyleCell.Style.IsDefaultStyle)
                options |= 0x0080;
            writer.NotCryptedWrite((short)RecordName.ROW);
            writer.NotCryptedWrite((short)16);
            writer.Write((short)RowIndex);
            writer.Write((short)FirstCellIndex);
            writer.Write((short)LastCellIndex);
            writer.Write((short)(height * 15));
            writer.Write((int)0);
            writer.Write((short)options);
            writer.Write((short)(StyleCell.Style.IndXF & 0x0FFF));
        }
    }
}
