using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// The split or frozen panes of a worksheet (PANE record 0x0041, or pane in .xlsx).
    /// </summary>
    public class ExcelPanes
    {
        internal int _xSPlit;
        internal int _ySplit;
        internal TypeOfActivePane _ActivePane;
        internal string _TopLeftCell;
        internal bool isFrozen;

        internal ExcelPanes(ExcelWorksheet Wsheet)
        {
            _ActivePane = TypeOfActivePane.TopLeft;
        }

        /// <summary>
        /// The frozen flag comes from WINDOW2, read before PANE, so it is kept from the panes the sheet has.
        /// </summary>
        internal ExcelPanes(GenericBiff Biff, ExcelWorksheet Wsheet)
        {
            try
            {
                BinaryReader reader = new BinaryReader(Biff.GetDataStream());
                _xSPlit = reader.ReadUInt16();
                _ySplit = reader.ReadUInt16();
                int rowTop = reader.ReadUInt16();
                int columnLeft = reader.ReadUInt16();
                _ActivePane = (TypeOfActivePane)reader.ReadByte();
                _TopLeftCell = new ExcelCellAddress(rowTop, columnLeft).ToString();
                isFrozen = Wsheet._ViewOptions.panes.isFrozen;
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of PANE record.", e);
            }
        }

        /// <summary>
        /// Gets or sets the number of columns left of the split.
        /// </summary>
        public int XSplit
        {
            get { return _xSPlit; }
            set { _xSPlit = value; }
        }

        /// <summary>
        /// Gets or sets the number of rows above the split.
        /// </summary>
        public int YSplit
        {
            get { return _ySplit; }
            set { _ySplit = value; }
        }

        /// <summary>
        /// Gets or sets the top-left visible cell of the bottom-right pane, e.g. "B2".
        /// </summary>
        public string TopLeftCell
        {
            get { return _TopLeftCell; }
            set { _TopLeftCell = value; }
        }

        /// <summary>
        /// Gets or sets the pane that has the focus.
        /// </summary>
        public TypeOfActivePane ActivePane
        {
            get { return _ActivePane; }
            set { _ActivePane = value; }
        }

        /// <summary>
        /// Gets or sets whether the panes are frozen.
        /// </summary>
        public bool IsFrozenPane
        {
            get { return isFrozen; }
            set { isFrozen = value; }
        }

        internal void WriteTo(WorkbookWriter writer)
        {
            // Without a top-left cell the bottom-right pane starts right after the split.
            ExcelCellAddress topLeft = _TopLeftCell == null ? new ExcelCellAddress(_ySplit, _xSPlit) : ExcelCellCollection.GetSimpleIndex(_TopLeftCell, 0);
            writer.NotCryptedWrite((short)RecordName.PANE);
            writer.NotCryptedWrite((short)10);
            writer.Write((short)_xSPlit);
            writer.Write((short)_ySplit);
            writer.Write((short)topLeft.RowIndex);
            writer.Write((short)topLeft.ColumnIndex);
            writer.Write((byte)_ActivePane);
            writer.Write((byte)0);
        }
    }
}
