/*
 * Parses fixed-layout cell records from a GenericBiff's data bytes, each constructor reading
 * fields in order through its own BinaryReader over Biff.Data. BasicProperties reads the shared
 * row, column and XF prefix and leaves the reader just past it, so BLANK, BOOLERR and FORMULA
 * continue from there. FORMULA also takes the outer workbook stream and an optional decrypter,
 * because its cached result may sit in a later String record. Parse failures are rethrown as
 * ExcelDataFormatException with the original as inner exception.
 */
using Docs;
using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represets the ARRAY record of the excel biff format.
    /// </summary>
    struct ARRAY
    {
        public short FirstRow;
        public short LastRow;
        public byte FirstCol;
        public byte LastCol;
        public short Options;
        public int Reserved;
        public byte[] Data;

        /// <summary>
        /// Reads a 12-byte header (2+2+1+1+2+4) and keeps the rest in Data; a 20-byte Biff.Data
        /// leaves 8 bytes in Data, while fewer than 12 bytes makes a read throw.
        /// </summary>
        public ARRAY(GenericBiff Biff)
        {
            Stream DataStream = new MemoryStream(Biff.Data);
            BinaryReader reader = new BinaryReader(DataStream);
            try
            {
                FirstRow = reader.ReadInt16();
                LastRow = reader.ReadInt16();
                FirstCol = reader.ReadByte();
                LastCol = reader.ReadByte();
                Options = reader.ReadInt16();
                Reserved = reader.ReadInt32();
                this.Data = new byte[DataStream.Length - DataStream.Position];
                Data = reader.ReadBytes(((int)(DataStream.Length - DataStream.Position)));
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of ARRAY record.", e);
            }
        }
    }

    /// <summary>
    /// Represents some common properties for "celsBasicProps" records
    /// </summary>
    struct BasicProperties
    {
        public int RowIndex;
        public int ColumnIndex;
        public int XfIndex;

        /// <summary>
        /// Consumes exactly 6 bytes as unsigned 16-bit values, so each field lies in 0 to 65535 and
        /// is never negative despite the int type.
        /// </summary>
        public BasicProperties(BinaryReader reader)
        {
            RowIndex = reader.ReadUInt16();
            ColumnIndex = reader.ReadUInt16();
            XfIndex = reader.ReadUInt16();
        }
    }

    /// <summary>
    /// Represents thel "cellsBasicProps" BLANK record.
    /// </summary>
    struct BLANK
    {
        public BasicProperties BasicProperts;

        public BLANK(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                this.BasicProperts = new BasicProperties(reader);

            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid Blank record."  ,e);
            }
            
        }

    }

    /// <summary>
    /// Represents the "CellBasicProps" BOOLERR record.
    /// </summary>
    struct BOOLERR
    {
        public BasicProperties BasicPropers;
        public string BoolError;
        public byte FlagError;
        private byte Value;

        /// <summary>
        /// The value byte precedes the flag byte; both go to ErrorType.GetTypeError, and only its
        /// string result and the flag are public.
        /// </summary>
        public BOOLERR(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                BasicPropers = new BasicProperties(reader);
                Value = reader.ReadByte();
                FlagError= reader.ReadByte();
                BoolError = ErrorType.GetTypeError(Value, FlagError);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of BOOLERR record.", e);
            }

        }
    }

    /// <summary>
    /// Represents the FORMULA record. Therte are some cases to cpnsider in this special record.
    /// </summary>
    struct FORMULA
    {
        public BasicProperties BasicProperts;
        public object Num;
        public short Options;
        private int Reserved;
        private short FormulaLen;
        public byte[] FormulaData;

        /// <summary>
        /// After the prefix come an 8-byte double, 2-byte Options, 4 reserved bytes, a 2-byte
        /// length and that many formula bytes. DataStream is the outer workbook stream, not
        /// Biff.Data, and is expected to sit just after this record, since ValidValue may read the
        /// following records from it.
        /// </summary>
        public FORMULA(GenericBiff Biff, Stream DataStream, BiffDecrypter decrypter)
        {
            try
            {
                Stream DataStreamAux = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStreamAux);
                BasicProperts = new BasicProperties(reader);
                Num = reader.ReadDouble();
                Options = reader.ReadInt16();
                Reserved = reader.ReadInt32();
                FormulaLen = reader.ReadInt16();
                // A negative FormulaLen makes this allocation throw; ReadBytes returns fewer bytes
                // if the data ends early, so FormulaData can be shorter than FormulaLen.
                FormulaData = new byte[FormulaLen];
                FormulaData = reader.ReadBytes(FormulaLen);
                Num = ValidValue((double)Num, DataStream, decrypter);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of Formula record.", e);
            }
        }

        /// <summary>
        /// When bytes 6 and 7 of the double, read as a UInt16 in machine byte order, equal 0xFFFF,
        /// Buffer[0] selects the result kind; otherwise the double is returned unchanged. Example:
        /// 0xFFFF with Buffer[0] = 0x02 yields ErrorType.GetTypeError(Buffer[2], 1).
        /// </summary>
        public object ValidValue(double Value, Stream DataStream, BiffDecrypter decrypter)
        {
            object Number = null;
            byte[] Buffer = BitConverter.GetBytes(Value);
            if (BitConverter.ToUInt16(Buffer, 6) == 0xFFFF)
            {
                switch (Buffer[0])
                {
                    // Tag 0 puts the text in the following String record, so this advances
                    // DataStream past it.
                    case 0x00:
                        GenericBiff record;
                        // Any records before the next String record are read and discarded. In an
                        // encrypted file each is decrypted, to keep the key stream in step.
                        do
                        {
                            record = new GenericBiff(DataStream);
                            if (decrypter != null)
                                record = decrypter.Decrypt(record);
                        }
                        while (record.Id != (short)RecordsID.String);
                        Number = new StringRecord(record).UserString;
                        break;
                    // Tags 1 and 2 pass Buffer[2] with flag 0 or 1, the same pair BOOLERR passes.
                    case 0x01:
                        Number = ErrorType.GetTypeError(Buffer[2], 0);
                        break;
                    case 0x02:
                        Number = ErrorType.GetTypeError(Buffer[2], 1);
                        break;
                    // Tag 3 gives an empty string; any other tag returns null.
                    case 0x03:
                        Number = "";
                        break;
                    default:
                        break;
                }
                return Number;
            }
            else
            {
                return Value;
            }
        }

    }
}
