/*
 * Holds one defined name together with the sheet and corner addresses of its area. It is built
 * either from a name and two addresses or by parsing a NAME record, which resolves the sheet
 * through the 3-D reference table. GetAreaString renders the area as an absolute reference, and
 * WriteTo emits a NAME record whose formula is a single area reference. Because it is a struct,
 * SetExternSheetInd returns a changed copy and leaves the original alone.
 */
using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// A defined name over a cell area (NAME record 0x0018, or definedName in .xlsx).
    /// </summary>
    internal struct CellName
    {
        // Names of the built-in NAME records by their code; Print_Area keeps no prefix because the
        // reader compares it as is.
        private static readonly string[] BuiltinNames = { "_xlnm.Consolidate_Area", "_xlnm.Auto_Open", "_xlnm.Auto_Close",
            "_xlnm.Extract", "_xlnm.Database", "_xlnm.Criteria", "Print_Area", "_xlnm.Print_Titles", "_xlnm.Recorder",
            "_xlnm.Data_Form", "_xlnm.Auto_Activate", "_xlnm.Auto_Deactivate", "_xlnm.Sheet_Title", "_xlnm._FilterDatabase" };

        public string name;
        public ExcelCellAddress topLeft;
        public ExcelCellAddress bottomRight;
        /// <summary>
        /// Sheet of the area, or -1 when the formula is not a 3-D reference.
        /// </summary>
        public int worksheetInd;
        public short externSheetInd;

        public CellName(string name, ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
        {
            this.name = name;
            this.topLeft = topLeft;
            this.bottomRight = bottomRight;
            // The area's sheet is taken from the top-left address alone.
            worksheetInd = topLeft.WsheetIndex;
            externSheetInd = 0;
        }

        /// <summary>
        /// Reads the fixed header in order: options, one ignored byte, name length, formula length,
        /// then eight skipped bytes up to the name text.
        /// </summary>
        public CellName(GenericBiff Biff, _3DRefCollection refs)
        {
            try
            {
                BinaryReader reader = new BinaryReader(Biff.GetDataStream());
                short options = reader.ReadInt16();
                reader.ReadByte();
                byte length = reader.ReadByte();
                short formulaLength = reader.ReadInt16();
                reader.ReadBytes(8);
                name = StringFactory.ReadComplexString(reader, length);
                // Option bit 0x0020 marks a built-in name whose first character is a code; code 6
                // maps to "Print_Area", and a code past the table keeps its text with "_xlnm." in
                // front.
                if ((options & 0x0020) != 0)
                    name = name[0] < BuiltinNames.Length ? BuiltinNames[name[0]] : "_xlnm." + name;
                topLeft = new ExcelCellAddress();
                bottomRight = new ExcelCellAddress();
                worksheetInd = -1;
                externSheetInd = 0;
                // With no formula the token is 0, neither branch runs, worksheetInd stays -1 and
                // both addresses keep their defaults.
                byte ptg = formulaLength > 0 ? reader.ReadByte() : (byte)0;
                // ptgRef3d and ptgArea3d in any class; the column words carry relative flags above
                // bit 14.
                if ((ptg & 0x1F) == 0x1A || (ptg & 0x1F) == 0x1B)
                {
                    externSheetInd = reader.ReadInt16();
                    // The reference stores an extern-sheet index, which the table turns into the
                    // first sheet it covers.
                    worksheetInd = refs.GetExternSheet(externSheetInd).IndFirstSheet;
                    if ((ptg & 0x1F) == 0x1A)
                    {
                        topLeft.RowIndex = reader.ReadUInt16();
                        // The mask keeps the low 14 bits, so a stored column word 0xC002 gives
                        // column 2.
                        topLeft.ColumnIndex = reader.ReadUInt16() & 0x3FFF;
                        bottomRight = topLeft;
                    }
                    else
                    {
                        topLeft.RowIndex = reader.ReadUInt16();
                        bottomRight.RowIndex = reader.ReadUInt16();
                        topLeft.ColumnIndex = reader.ReadUInt16() & 0x3FFF;
                        bottomRight.ColumnIndex = reader.ReadUInt16() & 0x3FFF;
                    }
                    topLeft.WsheetIndex = bottomRight.WsheetIndex = worksheetInd;
                }
            }
            catch (Exception e)
            {
                // Any read failure, such as a record shorter than its fields, is rethrown as a
                // format error with the cause kept inside.
                throw new ExcelDataFormatException("Invalid data of NAME record.", e);
            }
        }

        /// <summary>
        /// Assigning this to a local copies the struct, so the receiver keeps its old index.
        /// </summary>
        public CellName SetExternSheetInd(short externSheetInd)
        {
            CellName result = this;
            result.externSheetInd = externSheetInd;
            return result;
        }

        /// <summary>
        /// Rows are stored from 0 and written from 1, so a top-left row index of 3 becomes $4; each
        /// column index goes to ColumnIndexToName plus one.
        /// </summary>
        public string GetAreaString(string quotedSheet)
        {
            return quotedSheet + "!$" + ExcelColumn.ColumnIndexToName(topLeft.ColumnIndex + 1) + "$" + (topLeft.RowIndex + 1) +
                ":$" + ExcelColumn.ColumnIndexToName(bottomRight.ColumnIndex + 1) + "$" + (bottomRight.RowIndex + 1);
        }

        public void WriteTo(WorkbookWriter writer)
        {
            // Print_Area is written as the built-in name 0x06, local to its sheet; other names are
            // global, with UTF-16 text. The formula is one ptgArea3d.
            bool isPrintArea = name == "Print_Area";
            byte[] nameBytes = isPrintArea ? new byte[] { 0x06 } : Encoding.Unicode.GetBytes(name);
            writer.NotCryptedWrite((short)RecordName.NAME);
            // The record body has 15 fixed bytes, the name bytes and an 11-byte formula; "Total"
            // is 10 UTF-16 bytes, giving 36, and Print_Area gives 15 + 1 + 11 = 27.
            writer.NotCryptedWrite((short)(15 + nameBytes.Length + 11));
            writer.Write((short)(isPrintArea ? 0x0020 : 0));
            writer.Write((byte)0);
            writer.Write((byte)(isPrintArea ? 1 : name.Length));
            writer.Write((short)11);
            writer.Write((short)0);
            // A local name carries its sheet's index plus one, and 0 here leaves the other names
            // global.
            writer.Write((short)(isPrintArea ? topLeft.WsheetIndex + 1 : 0));
            writer.Write((int)0);
            // Flag 1 marks the text as 16-bit; the single built-in code byte is written with flag
            // 0.
            writer.Write((byte)(isPrintArea ? 0 : 1));
            writer.Write(nameBytes);
            // Token 0x3B is an area reference across sheets; it is followed by the extern-sheet
            // index, two rows and two columns, which make up the 11 formula bytes.
            writer.Write((byte)0x3B);
            writer.Write(externSheetInd);
            writer.Write((short)topLeft.RowIndex);
            writer.Write((short)bottomRight.RowIndex);
            writer.Write((short)topLeft.ColumnIndex);
            writer.Write((short)bottomRight.ColumnIndex);
        }
    }
}
