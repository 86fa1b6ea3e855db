/*
 * Writes the DBCELL record with its id and length unencrypted, followed by the offset to the first
 * row record and one 16-bit offset for each row in the block.
 */
namespace Docs.Excel
{
    /// <summary>
    /// Represents the DBCELL record that ends each block of 32 rows.
    /// </summary>
    internal class DBCell
    {
        public int FirstRowOffset;
        public short[] ArrayOffsets;

        public DBCell(int rowCount)
        {
            ArrayOffsets = new short[rowCount];
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)0x00D7);
            // The length is 4 plus 2 per row, so 32 rows give 68 bytes.
            writer.NotCryptedWrite((short)(4 + 2 * ArrayOffsets.Length));
            writer.Write(FirstRowOffset);
            for (int i = 0; i < ArrayOffsets.Length; i++)
                writer.Write(ArrayOffsets[i]);
        }
    }
}
