using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Shared Formula record describes a formula which is shared among a range of cells.
    /// </summary>
    internal struct SHRFMLA
    {
        /// <summary>
        /// Index to first row
        /// </summary>
        public int FirstRow;
        /// <summary>
        /// Index to last row
        /// </summary>
        public int LastRow;
        /// <summary>
        /// Index to first column
        /// </summary>
        public short FirstCol;
        /// <summary>
        /// Index to last column
        /// </summary>
        public short LastCol;
        /// <summary>
        /// The use of this field is not supported in BIFF8, and is always 0.
        /// </summary>
        public byte NumOfExistFORMULA;
        /// <summary>
        /// Length of binary FmlaRPN stream version of the formula
        /// </summary>
        public short Length;
        /// <summary>
        /// Formula as binary data
        /// </summary>
        public byte[] Data;
        /// <summary>
        /// formula as FmlaRPN stream
        /// </summary>
        public byte[] RPN;
        /// <summary>
        /// Formula as string
        /// </summary>
        public string FormulaString;

        /// <summary>
        /// Constructor. Creates a new instance of SHRFMLA struct, with data from GenericBiff.
        /// </summary>
        public SHRFMLA(GenericBiff Biff)
        {
            try
            {
                Stream stream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(stream);

                // The row indexes are read as 16 bits and widened into int fields; the columns are
                // single bytes widened into short fields.
                FirstRow = reader.ReadInt16();
                LastRow = reader.ReadInt16();
                FirstCol = reader.ReadByte();
                LastCol = reader.ReadByte();
                // One byte between the last column and NumOfExistFORMULA is read and thrown away.
                reader.ReadByte();
                NumOfExistFORMULA = reader.ReadByte();
                Length = reader.ReadInt16();
                Data = new byte[Length];
                // ReadBytes replaces the array created on the line above. It can return fewer than
                // Length bytes if the data ends early, and it does not throw in that case.
                Data = reader.ReadBytes(Length);
                // The RPN bytes and formula text are left empty, so nothing is parsed at
                // construction time.
                RPN = new byte[0];
                FormulaString = "";
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of RSTRING record.", e);
            }
        }
    }
}
