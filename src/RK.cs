using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel RK structure.
    /// </summary>
    internal struct RK
    {
        public BasicProperties BasicProperts;
        public RkValue Rk;

        /// <summary>
        /// Creates new RK struct, with data from GenericBiff.
        /// </summary>
        public RK(GenericBiff Biff)
        {
            try
            {
                Stream stream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(stream);

                BasicProperts = new BasicProperties(reader);
                // The 32-bit RK value is decoded into a double straight away, so the raw bits are
                // not kept.
                Rk = new RkValue(reader.ReadInt32());
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of RK record.", e);
            }
        }
    }
}
