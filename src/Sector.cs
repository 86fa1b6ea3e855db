/*
 * Wraps one raw sector's bytes read from a stream, 512 by default or any given size such as the
 * 64-byte mini size, and exposes them again as a stream. The constants are the chain markers that
 * FAT entries use.
 */
using System.IO;

namespace Docs.Excel
{
    internal class Sector
    {
        #region Constants

        //sect
        public const int ENDOFCHAIN = -2;

        public const int FREESECT = -1;
        public const int FATSECT = -3;
        public const int DIFSECT = -4;
        public const int SECTOR_SIZE = 512;
        public const int SECTOR_SIZE_MINI = 64;

        #endregion Constants

        #region Fields

        public byte[] data;

        #endregion Fields

        #region Constructors

        public Sector(Stream stream)
        {
            ReadSector(stream, SECTOR_SIZE);
        }

        public Sector(Stream stream, int SectorSize)
        {
            ReadSector(stream, SectorSize);
        }

        #endregion Constructors

        #region Methods

        public void ReadSector(Stream stream, int SectorSize)
        {
            data = new byte[SectorSize];
            // Bytes the read does not fill keep their zero value.
            stream.Read(data, 0, SectorSize);
        }

        public MemoryStream GetStream()
        {
            return new MemoryStream(data);
        }

        #endregion Methods
    }
}
