/*
 * Holds a SUPBOOK record, read from the first four bytes of a record's data or built for a sheet
 * count in the own-workbook form, and writes it with a 4-byte body.
 */
using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the SUPBOOK record; only the own-workbook form (0x0401) is written.
    /// </summary>
    internal struct Supbook
    {
        public short NumberOfSheets { get; set; }
        public short OwnWorkbook;

        public Supbook(GenericBiff Biff)
        {
            NumberOfSheets = BitConverter.ToInt16(Biff.Data, 0);
            OwnWorkbook = BitConverter.ToInt16(Biff.Data, 2);
        }

        public Supbook(int sheetCount)
        {
            // A count above 32767 wraps when cast to short.
            NumberOfSheets = (short)sheetCount;
            OwnWorkbook = 0x0401;
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.SUPBOOK);
            writer.NotCryptedWrite((short)4);
            writer.Write(NumberOfSheets);
            writer.Write((short)0x0401);
        }
    }
}
