using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel NUMBER structure.
    /// </summary>
    internal struct NUMBER
    {
        public BasicProperties BasicProperts;
        public double Num;

        /// <summary>
        /// Creates new NUMBER struct, with data from GenericBiff.
        /// </summary>
        public NUMBER(GenericBiff Biff)
        {
            try
            {
                Stream stream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(stream);

                BasicProperts = new BasicProperties(reader);
                // The value is an 8-byte IEEE double that follows the row, column and XF fields.
                Num = reader.ReadDouble();
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of NUMBER record.", e);
            }
        }
    }
}
