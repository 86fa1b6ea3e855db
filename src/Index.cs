/*
 * Holds an INDEX record: the first and last row plus one offset per DBCELL. It is built either
 * from a record read from a file or from a row range and a DBCELL count. WriteTo emits the header
 * and makes one PendingWrite(4) call per offset.
 */
using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// This struct holds a representation of a Index Biff record.
    /// </summary>
    internal struct Index
    {
        #region Data members added for internal use
        /// <summary>
        /// WriteTo writes this value twice, matching the two 4-byte fields read around the row
        /// numbers.
        /// </summary>
        int Reserved;
        public int FirstRow;
        public int LastRow;
        public int[] OffsetInDBCell;
        #endregion

        #region Constructors

        public Index(GenericBiff Biff)
        {
            try
            {
                Stream InputStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(InputStream);


                Reserved = reader.ReadInt32();
                this.FirstRow = reader.ReadInt32();
                this.LastRow = reader.ReadInt32();
                Reserved = reader.ReadInt32(); //For some reason excel writes this value twice  
                // Every remaining whole 4-byte group becomes an offset; a trailing partial group
                // is ignored.
                int NumOfElements = (int)(InputStream.Length - InputStream.Position) / 4;
                OffsetInDBCell = new int[NumOfElements];

                for (int i = 0; i < NumOfElements; i++)
                {
                    OffsetInDBCell[i] = reader.ReadInt32();
                }
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of Index record.", ex);
            }

        }//c-s

        public Index(int Firstrow, int Lastrow, int NumberDBCell)
        {
            this.FirstRow = Firstrow;
            this.LastRow = Lastrow;
            // Entries start at 0. WriteTo does not emit these values but makes one PendingWrite(4)
            // call per entry.
            OffsetInDBCell = new int[NumberDBCell];
            Reserved = 0;
        }
        #endregion

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite(EXCEL_Constants.INDEX);
            // The length counts the four 4-byte header fields plus 4 bytes per offset, so 3 DBCELL
            // entries give 16 + 12 = 28.
            writer.NotCryptedWrite((short)(16 + 4 * OffsetInDBCell.Length));
            writer.Write(Reserved);
            writer.Write(this.FirstRow);
            writer.Write(this.LastRow);
            writer.Write(Reserved);
            for (int i = 0; i < this.OffsetInDBCell.Length; i++)
            {
                writer.PendingWrite(4);
            }

        }
    }
}
