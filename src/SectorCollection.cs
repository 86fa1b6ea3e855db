/*
 * Keeps sectors in file order, so the list index is the sector number used by FAT entries and
 * header fields, and concatenates their bytes for writing.
 */
using System.Collections;
using System.IO;

namespace Docs.Excel
{
    internal class SectorCollection
    {
        #region Fields

        public ArrayList SectorList;

        #endregion Fields

        #region Constructors

        public SectorCollection()
        {
            SectorList = new ArrayList();
        }

        #endregion Constructors

        #region Methods

        public void Add(Sector sector)
        {
            SectorList.Add(sector);
        }

        #endregion Methods

        #region Properties

        public Sector this[int index]
        {
            get { return (Sector)SectorList[index]; }
            set { SectorList[index] = value; }
        }

        public int Count
        {
            get { return SectorList.Count; }
        }

        public MemoryStream GetStream()
        {
            MemoryStream memoryStream = new MemoryStream();

            for (int i = 0; i < Count; i++)
            {
                Sector sector = (Sector)SectorList[i];
                sector.GetStream().WriteTo(memoryStream);
            }

            // The stream is returned with its position at the end, unlike the other GetStream
            // methods, so readers must rewind first.
            return memoryStream;
        }

        #endregion Properties
    }
}
