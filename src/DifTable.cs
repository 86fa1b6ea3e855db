using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// The FAT sector numbers beyond the 109 kept in the header, read from the DIF sector chain.
    /// </summary>
    internal class DifTable
    {
        #region Fields

        const int DifRecordsInSector = 127;

        public List<int> difTable;

        #endregion Fields

        #region Constructors

        public DifTable(CompoundFile CompoundFile)
        {
            XlsHeader header = CompoundFile.Header;
            int count = header.numSectFat - 109;
            int sector = header.sectDifStart;
            difTable = new List<int>();

            while (difTable.Count < count)
            {
                byte[] data = CompoundFile.Sectors[sector].data;

                for (int j = 0; j < DifRecordsInSector && difTable.Count < count; j++)
                {
                    difTable.Add(System.BitConverter.ToInt32(data, 4 * j));
                }

                // The last entry of a DIF sector points to the next one.
                sector = System.BitConverter.ToInt32(data, 4 * DifRecordsInSector);
            }
        }

        #endregion Constructors

        #region Properties

        public int this[int number]
        {
            get { return difTable[number]; }
        }

        public int Count
        {
            get { return difTable.Count; }
        }

        #endregion Properties
    }
}
