using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel RSTRING structure.
    /// </summary>
    internal struct RSTRING
    {
        public BasicProperties BasicProperts;
        public short Length;
        public string UserString;
        public byte NumOfStuct;
        public STRUN[] Struns;

        /// <summary>
        /// Creates new RSTRING struct, with data from GenericBiff.
        /// </summary>
        public RSTRING(GenericBiff Biff)
        {
            try
            {
                // Unlike the other records, this reads through GetDataStream rather than wrapping
                // Biff.Data directly.
                BinaryReader reader = new BinaryReader(Biff.GetDataStream());

                BasicProperts = new BasicProperties(reader);
                // Here the character count is 16 bits, as in LABEL.
                Length = reader.ReadInt16();
                UserString = StringFactory.ReadComplexString(reader, Length);
                NumOfStuct = reader.ReadByte();
                // The run count is a single byte, so there are at most 255 format runs, each two
                // bytes long.
                Struns = new STRUN[NumOfStuct];
                for (int i = 0; i < NumOfStuct; i++)
                {
                    Struns[i] = new STRUN(reader.ReadByte(), reader.ReadByte());
                }
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of RSTRING record.", e);
            }
        }
    }
}
