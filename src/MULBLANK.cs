using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel MULBLANK structure.
    /// </summary>
    internal struct MULBLANK
    {
        /// <summary>
        /// Number of Rows
        /// </summary>
        public short RowIndex;

        /// <summary>
        /// Number of First Column
        /// </summary>
        public short FirstCol;

        /// <summary>
        /// Array of XF Indexes
        /// </summary>
        public short[] XfIndex;

        /// <summary>
        /// Number of Columns
        /// </summary>
        private int Count;

        /// <summary>
        /// Number of LastColumn
        /// </summary>
        public short LastCol;

        /// <summary>
        /// Creates new MULBLANK, with data from GenericBiff
        /// </summary>
        public MULBLANK(GenericBiff Biff)
        {
            try
            {
                Stream stream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(stream);

                RowIndex = reader.ReadInt16();
                FirstCol = reader.ReadInt16();
                // The body is row (2 bytes), first column (2) and a trailing last column (2),
                // which is 6 fixed bytes; each XF index takes 2. For example, 14 bytes give (14 -
                // 6) / 2 = 4 cells.
                Count = (int)(stream.Length - 6) / 2;
                XfIndex = new short[Count];
                for (int i = 0; i < Count; i++)
                {
                    XfIndex[i] = reader.ReadInt16();
                }
                // The last column comes after the XF array, so it can only be read once the whole
                // array has been consumed.
                LastCol = reader.ReadInt16();
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of MULBLANK record.", e);
            }
        }
    }
}
