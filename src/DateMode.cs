using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// DATEMODE record (0x0022): 0 for the 1900 date system, 1 for 1904. It is only carried from file to file.
    /// </summary>
    internal class DateMode
    {
        private short Mode;

        public DateMode()
        {
            Mode = 0;
        }

        public DateMode(GenericBiff Biff)
        {
            try
            {
                Mode = new BinaryReader(Biff.GetDataStream()).ReadInt16();
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of DATEMODE record.", e);
            }
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.DATEMODE);
            writer.NotCryptedWrite((short)2);
            writer.Write(Mode);
        }
    }
}
