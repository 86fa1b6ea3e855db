using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel String structure.
    /// </summary>
    internal struct StringRecord
    {
        public short Length;
        public string UserString;

        /// <summary>
        /// Creates new StringRecord struct, with data from GenericBiff.
        /// </summary>
        public StringRecord(GenericBiff Biff)
        {
            try
            {
                Stream stream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(stream);

                // The character count is 16 bits and is followed by the string itself.
                Length = reader.ReadInt16();
                UserString = StringFactory.ReadComplexString(reader, Length);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of StringRecord record.", e);
            }
        }
    }
}
