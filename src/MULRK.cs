using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel MULRK structure.
    /// </summary>
    internal struct MULRK
    {
        /// <summary>
        /// Number of Row
        /// </summary>
        public short RowIndex;

        /// <summary>
        /// Number of First Column
        /// </summary>
        public short FirstCol;

        /// <summary>
        /// Array of RKREC structs
        /// </summary>
        public RKREC[] RkRec;

        /// <summary>
        /// Number of End column
        /// </summary>
        public short LastCol;

        /// <summary>
        /// Number of Rk values
        /// </summary>
        private int Count;

        /// <summary>
        /// Constructor. Creates a new MULRK struct, with data from GenericBiff.
        /// </summary>
        public MULRK(GenericBiff Biff)
        {
            try
            {
                Stream stream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(stream);

                RowIndex = reader.ReadInt16();
                FirstCol = reader.ReadInt16();
                // Each RK entry is a 2-byte XF index plus a 4-byte RK value, so 6 bytes per cell
                // after the 6 fixed bytes. For example, 24 bytes give 3 entries.
                Count = (int)(stream.Length - 6) / 6;
                RkRec = new RKREC[Count];
                for (int i = 0; i < Count; i++)
                {
                    // C# evaluates arguments left to right, so the XF index is read before the RK
                    // value, which matches the record layout.
                    RkRec[i] = new RKREC(reader.ReadInt16(), reader.ReadInt32());
                }
                LastCol = reader.ReadInt16();
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of MULRK record.", e);
            }
        }
    }
}
