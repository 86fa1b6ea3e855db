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
        private byte Length;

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
                // The character count is a single byte here, so a LABEL string holds at most 255
                // characters.
                Length = reader.ReadByte();
                Label = StringFactory.ReadComplexString(reader, Length);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of Label record.", e);
            }
        }
    }
}
