/*
 * Holds the mini-sector allocation table: entry n gives the mini-sector after mini-sector n, or a
 * negative marker. The constructor reads it from the regular-sector chain that starts at the
 * header's mini-FAT start, found through the FAT, so CompoundFile.FAT must already be loaded.
 * FindChain and GetStream work as in FatTable, over mini-sector numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

namespace Docs.Excel
{
    internal class MiniFatTable
    {
        #region Fields

        const byte MiniFatRecordsInSector = 128;

        /// <summary>
        /// Таблица, отображающая цепи мини-секторов.
        /// </summary>
        public List<int> miniFatTable;

        #endregion Fields

        #region Constructors

        public MiniFatTable()
        {
            this.miniFatTable = new List<int>();
        }

        public MiniFatTable(CompoundFile CompoundFile)
        {
            XlsHeader header = CompoundFile.Header;
            FatTable fatTable = CompoundFile.FAT;
            SectorCollection sectorCollection = CompoundFile.Sectors;
            miniFatTable = new List<int>();
            //номер сектора, с которого начинается mini-fat
            ArrayList miniFatIndex = fatTable.FindChain(header.sectMiniFatStart);

            for (int i = 0; i < miniFatIndex.Count; i++)
            {
                Sector sec = sectorCollection[(int)miniFatIndex[i]];

                // Each 512-byte sector holds 128 four-byte entries, each naming a 64-byte
                // mini-sector.
                for (int j = 0; j < MiniFatRecordsInSector; j++)
                {
                    miniFatTable.Add(System.BitConverter.ToInt32(sec.data, 4 * j));
                }
            }
        }

        #endregion Constructors

        #region Properties

        public int this[int number]
        {
            get { return miniFatTable[number]; }
            set { miniFatTable[number] = value; }
        }

        /// <summary>
        /// Добавление в мини-FAT таблицу записи
        /// </summary>
        /// <param name="Value">Значение для добавления</param>
        public void Add(int Value)
        {
            miniFatTable.Add(Value);
        }

        public int Count
        {
            get { return this.miniFatTable.Count; }
        }

        #endregion Properties

        #region Methods

        public ArrayList FindChain(int StartNumber)
        {
            ArrayList Result = new ArrayList();

            int value;

            int CurNumber = StartNumber;

            // A chain is treated as cyclic once it would grow past the table size.
            while ((value = miniFatTable[CurNumber]) >= 0)
            {
                if (Result.Count >= miniFatTable.Count)
                {
                    throw new InvalidDataException("Sector chain contains a cycle.");
                }

                Result.Add(CurNumber);
                CurNumber = value;
            }

            // Only ENDOFCHAIN keeps the last mini-sector: with entries 4→5 and 5→-2, FindChain(4)
            // gives [4, 5].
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
            //сгенерили поток записей mini-fat таблицы
            MemoryStream Stream = new MemoryStream(rangeLenght);
            BinaryWriter Writer = new BinaryWriter(Stream);

            for (int i = 0; i < miniFatTable.Count; i++)
            {
                Writer.Write(miniFatTable[i]);
            }

            // The buffer size of the CompondDocument must be a multiple of 512. 
            //мы хотим расширить наш поток до кратного 512 байта
            if (Stream.Length % Sector.SECTOR_SIZE != 0)
            {
                // Grows the stream to the next multiple of 512. For example, 20 entries are 80
                // bytes, so the stream becomes 512 bytes, and the 432 0xFF bytes read as 108
                // FREESECT entries.
                int inSect = (rangeLenght / Sector.SECTOR_SIZE);
                Stream.SetLength(Sector.SECTOR_SIZE * (inSect + 1));
            }

            //Добиваем получившийся размер пакета до нужного нам
            //с помощью поличных символов
            for (int mark = rangeLenght; mark < Stream.Length; mark++)
            {
                Stream.WriteByte(255);
            }

            Stream.Position = 0;
            return Stream;
        }

        #endregion Methods
    }
}
