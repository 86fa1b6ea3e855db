using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the BOF record that starts the workbook globals and each sheet.
    /// </summary>
    internal class BeginOfFile
    {
        public short Version;
        public TypeBOF Type;

        public BeginOfFile(GenericBiff Biff)
        {
            Version = BitConverter.ToInt16(Biff.Data, 0);
            Type = (TypeBOF)BitConverter.ToInt16(Biff.Data, 2);
        }

        public BeginOfFile(TypeBOF type)
        {
            Version = 0x0600;
            Type = type;
        }

        /// <summary>
        /// Writes the whole record unencrypted, as BIFF8 encryption requires for BOF.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.BOF);
            writer.NotCryptedWrite((short)16);
            writer.NotCryptedWrite(Version);
            writer.NotCryptedWrite((short)Type);
            writer.NotCryptedWrite((short)0x0DBB);
            writer.NotCryptedWrite((short)0x07CC);
            writer.NotCryptedWrite(0x000100C1);
            writer.NotCryptedWrite(0x00000406);
        }
    }
}
