using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel LABEL structure.
    /// </summary>
    internal struct LABEL
    {
        public BasicProperties BasicProperts;
        public string Label;

        // LABEL length.
        private ushort Length;

        /// <summary>
        /// Creates new LABEL, with data from GenericBiff (data after record identifiers - Length, and data that stored in continue records).
        /// </summary>
        public LABEL(GenericBiff Biff)
        {
            // Any read or format failure below is rethrown as ExcelDataFormatException, so callers
            // see one exception type with the original kept as the inner exception.
            try
            {
                Stream stream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(stream);

                BasicProperts = new BasicProperties(reader);
                // The character count is two bytes wide, followed by the option byte.
                Length = reader.ReadUInt16();
                Label = StringFactory.ReadComplexString(reader, Length);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of Label record.", e);
            }
        }
    }
}
