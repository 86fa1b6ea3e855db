using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the BOUNDSHEET record: a sheet's name, visibility and stream position.
    /// </summary>
    internal class BoundSheet
    {
        public string Name;
        /// <summary>
        /// The visibility (hsState): 0 visible, otherwise hidden.
        /// </summary>
        public int Type;
        /// <summary>
        /// Where WriteTo left the position field, to be filled by WriteBOfPos.
        /// </summary>
        long PositionOffset;

        public BoundSheet(GenericBiff Biff)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Biff.Data));
            reader.ReadInt32();
            Type = reader.ReadByte() & 3;
            reader.ReadByte();
            Name = StringFactory.ReadComplexString(reader, reader.ReadByte());
        }

        public BoundSheet(ExcelWorksheet worksheet)
        {
            Name = worksheet.Name;
            Type = worksheet.ViewOptions.isHidden ? 1 : 0;
        }

        /// <summary>
        /// The position is written as an unencrypted placeholder, as BIFF8 encryption requires.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.BOUNDSHEET);
            writer.NotCryptedWrite((short)(8 + 2 * Name.Length));
            PositionOffset = writer.BaseStream.Position;
            writer.NotCryptedWrite(0);
            writer.Write((byte)Type);
            writer.Write((byte)0);
            writer.Write((byte)Name.Length);
            writer.Write((byte)1);
            writer.Write(Encoding.Unicode.GetBytes(Name));
        }

        /// <summary>
        /// Puts the sheet's BOF position into the placeholder, straight into the base stream.
        /// </summary>
        public void WriteBOfPos(WorkbookWriter writer, int position)
        {
            writer.BaseStream.Position = PositionOffset;
            writer.BaseStream.Write(System.BitConverter.GetBytes(position), 0, 4);
            writer.BaseStream.Seek(0, SeekOrigin.End);
        }
    }
}
