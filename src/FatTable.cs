/*
 * Holds the sector allocation table of a compound file as a flat list, where entry n gives the
 * sector after sector n or a negative marker from Sector. It is read from the sectors the header
 * lists, followed by extra ones from DifTable when the header's DIF count is positive. FindChain
 * follows one chain, and GetStream serializes the table padded to whole sectors.
 */
using System.IO;
using System.Collections.Generic;
using System.Collections;

namespace Docs.Excel
{
    internal class FatTable
    {
        #region Fields

        const int FatSectInHead = 109;
        /// <summary>
        /// A 512-byte sector divided into 4-byte entries gives 128 entries per sector.
        /// </summary>
        const byte FatRecordsInSector = 128;

        public List<int> fatTable;

        #endregion Fields

        #region Constructors

        public FatTable()
        {
            this.fatTable = new List<int>();
        }

        public FatTable(CompoundFile CompoundFile)
        {
            XlsHeader header = CompoundFile.Header;
            SectorCollection sectorCollection = CompoundFile.Sectors;
            DifTable difTable = null;
            fatTable = new List<int>();
            int headerFatSectors = header.numSectFat;
            // Any DIF sectors mean all 109 header slots are in use, so numSectFat is not used as
            // the loop bound.
            if (header.sectDif > 0)
            {
                // fat занимает больше чем 109 секторов
                headerFatSectors = FatSectInHead;
                difTable = new DifTable(CompoundFile);
            }

            for (int i = 0; i < headerFatSectors; i++)
            {
                Sector sec = sectorCollection[header.sectFat[i]];

                for (int j = 0; j < FatRecordsInSector; j++)
                {
                    fatTable.Add(System.BitConverter.ToInt32(sec.data, 4 * j));
                }
            }

            if (header.sectDif > 0)
            {
                for (int k = 0; k < difTable.Count; k++)
                {
                    Sector sec = sectorCollection[difTable[k]];

                    for (int j = 0; j < FatRecordsInSector; j++)
                    {
                        fatTable.Add(System.BitConverter.ToInt32(sec.data, 4 * j));
                    }
                }
            }
        }

        #endregion Constructors

        #region Properties

        public int this[int number]
        {
            get { return fatTable[number]; }
            set { fatTable[number] = value; }
        }

        public void Add(int Value)
        {
            fatTable.Add(Value);
        }

        public int Count
        {
            get { return this.fatTable.Count; }
        }

        #endregion Properties

        #region Methods

        public ArrayList FindChain(int StartNumber)
        {
            ArrayList Result = new ArrayList();

            int value;

            int CurNumber = StartNumber;

            // StartNumber must be a valid index. A chain can never validly grow past the table
            // size, so reaching that size means a loop.
            while ((value = fatTable[CurNumber]) >= 0)
            {
                if (Result.Count >= fatTable.Count)
                {
                    throw new InvalidDataException("Sector chain contains a cycle.");
                }

                Result.Add(CurNumber);
                CurNumber = value;
            }

            // Only ENDOFCHAIN adds the final sector; any other negative value drops it. Example:
            // fat[3]=7 and fat[7]=-2 gives [3, 7], while fat[7]=-1 gives [3].
            switch (value)
            {
                case Sector.ENDOFCHAIN:
                    Result.Add(CurNumber);
                    break;

                case Sector.DIFSECT:
                    break;

                case Sector.FATSECT:
                    break;

                case Sector.FREESECT:
                    break;

                default:
                    break;
            }

            return Result;
        }

        public MemoryStream GetStream()
        {
            int rangeLenght = Count * 4;
            //сгенерили поток записей fat таблицы
            MemoryStream Stream = new MemoryStream(rangeLenght);
            BinaryWriter Writer = new BinaryWriter(Stream);

            for (int i = 0; i < fatTable.Count; i++)
            {
                Writer.Write(fatTable[i]);
            }

            // The buffer size of the CompondDocument must be a multiple of 512. 
            //мы хотим расширить наш поток до кратного 512 байта
            if (Stream.Length % Sector.SECTOR_SIZE != 0)
            {
                // Pads to the next multiple of 512 and fills the gap with 0xFF, so each padding
                // entry reads as -1, FREESECT. For example, 130 entries is 520 bytes, which grows
                // to 1024 with 126 free entries.
                int inSect = (rangeLenght / Sector.SECTOR_SIZE);
                Stream.SetLength(Sector.SECTOR_SIZE * (inSect + 1));
            }

            //Добиваем получившийся размер пакета до нужного нам
            //с помощью поличных символов
            for (int mark = rangeLenght; mark < Stream.Length; mark++)
            {
                Stream.WriteByte(255);
            }

            // Rewinds so callers read from the start.
            Stream.Position = 0;
            return Stream;
        }

        #endregion Methods
    }
}
