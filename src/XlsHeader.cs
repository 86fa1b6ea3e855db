/*
 * Reads and writes the 512-byte compound-file header. The reading constructor checks the signature
 * and pulls each field from its fixed byte offset, and the parameterless one sets defaults for a
 * new file. GetStream writes the fields back in the same order and sizes so the offsets line up.
 * sectFat holds the first 109 FAT sector numbers; further ones are found through the DIF chain.
 */
using System.IO;

namespace Docs.Excel
{
    internal class XlsHeader
    {
        // ид. номер заголовка файла
        public const ulong MAGIC_NUMBER = 0xE11AB1A1E011CFD0;

        public ulong sig;

        public ulong clsID1;
        public ulong clsID2;
        public short minorVersion;
        public short dllVersion;
        public ushort byteOrder;

        public short sectorShift;

        public short miniSectorShift;

        public short reserved;
        public int reserved1;
        public int reserved2;
        /// <summary>
        /// FatTable uses numSectFat as the number of sectFat slots to read when sectDif is zero.
        /// </summary>
        public int numSectFat;

        public int sectDirStart;

        public int signature;
        public int miniSectorCutoff;
        public int sectMiniFatStart;
        public int numSectMiniFat;

        public int sectDifStart;
        public int sectDif;

        /// <summary>
        /// The reading constructor replaces this array with the sector's own data array rather than
        /// copying it.
        /// </summary>
        public byte[] buffHead = new byte[512];
        //Номера секторов в которых содержится ссылки на секторами
        //определяющими FAT
        public int[] sectFat = new int[109];

        #region Constructors

        public XlsHeader(Sector InputSector)
        {
            buffHead = InputSector.data;
            // BitConverter reads in the machine's byte order, and the offsets assume
            // InputSector.data has at least 512 bytes.
            sig = System.BitConverter.ToUInt64(buffHead, 0);

            if (sig != MAGIC_NUMBER)
            {
                throw new ExcelException("Invalid header identification number.");
            }

            clsID1 = System.BitConverter.ToUInt64(buffHead, 8);
            clsID2 = System.BitConverter.ToUInt64(buffHead, 8 + 8);
            minorVersion = System.BitConverter.ToInt16(buffHead, 24);
            dllVersion = System.BitConverter.ToInt16(buffHead, 26);
            byteOrder = System.BitConverter.ToUInt16(buffHead, 28);
            sectorShift = System.BitConverter.ToInt16(buffHead, 30);
            miniSectorShift = System.BitConverter.ToInt16(buffHead, 32);
            reserved = System.BitConverter.ToInt16(buffHead, 34);
            reserved1 = System.BitConverter.ToInt32(buffHead, 36);
            reserved2 = System.BitConverter.ToInt32(buffHead, 40);
            numSectFat = System.BitConverter.ToInt32(buffHead, 44);
            sectDirStart = System.BitConverter.ToInt32(buffHead, 48);
            signature = System.BitConverter.ToInt32(buffHead, 52);
            miniSectorCutoff = System.BitConverter.ToInt32(buffHead, 56);
            sectMiniFatStart = System.BitConverter.ToInt32(buffHead, 60);
            numSectMiniFat = System.BitConverter.ToInt32(buffHead, 64);
            sectDifStart = System.BitConverter.ToInt32(buffHead, 68);
            sectDif = System.BitConverter.ToInt32(buffHead, 72);

            for (int i = 0; i < sectFat.Length; i++)
            {
                // Slots start at offset 76 and step by 4, so slot 108 sits at 508 and ends the
                // 512-byte sector.
                sectFat[i] = System.BitConverter.ToInt32(buffHead, 76 + (4 * i));
            }
        }

        public XlsHeader()
        {
            sig = MAGIC_NUMBER;
            clsID1 = 0x0000000000000000;
            clsID2 = 0x0000000000000000;
            minorVersion = 0x003E;
            dllVersion = 0x0003;
            byteOrder = 0xFFFE;
            // sectorShift 9 and miniSectorShift 6 are the powers of two for 512 and 64, matching
            // Sector.SECTOR_SIZE and SECTOR_SIZE_MINI.
            sectorShift = 0x0009;
            miniSectorShift = 0x0006;
            reserved = 0x0000;
            reserved1 = 0x00000000;
            reserved2 = 0x00000000;
            numSectFat = 0;
            sectDirStart = 0;
            signature = 0x0000;
            miniSectorCutoff = 4096;
            // There is no mini-FAT or DIF yet, so both chains start as ENDOFCHAIN and every FAT
            // slot is FREESECT.
            sectMiniFatStart = Sector.ENDOFCHAIN;
            numSectMiniFat = 0;
            sectDifStart = Sector.ENDOFCHAIN;
            sectDif = 0;
            sectFat = new int[109];

            for (byte i = 0; i < 109; i++)
            {
                sectFat[i] = Sector.FREESECT;
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Byte count: 8 + 16 + six shorts (12) + two ints (8) reaches 44, eight more ints reach
        /// 76, and 109 ints add 436, for 512 in total, matching the reading offsets.
        /// </summary>
        public System.IO.MemoryStream GetStream()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter Writer = new BinaryWriter(memoryStream);

            Writer.Write(sig);
            Writer.Write(clsID1);
            Writer.Write(clsID2);
            Writer.Write(minorVersion);
            Writer.Write(dllVersion);
            Writer.Write(byteOrder);
            Writer.Write(sectorShift);
            Writer.Write(miniSectorShift);
            Writer.Write(reserved);
            Writer.Write(reserved1);
            Writer.Write(reserved2);
            Writer.Write(numSectFat);
            Writer.Write(sectDirStart);
            Writer.Write(signature);
            Writer.Write(miniSectorCutoff);
            Writer.Write(sectMiniFatStart);
            Writer.Write(numSectMiniFat);
            Writer.Write(sectDifStart);
            Writer.Write(sectDif);

            foreach (int number in sectFat)
            {
                Writer.Write(number);
            }

            // Rewinds before returning so the caller reads from byte 0.
            memoryStream.Position = 0;
            return memoryStream;
        }

        #endregion Methods
    }
}
