using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel LABELSST structure.
    /// </summary>
    internal struct LABELSST
    {
        /// <summary>
        /// Indicates whether this is Rich String.
        /// </summary>
        public bool IsRichText;

        public BasicProperties BasicProperts;

        // The index to SST record
        public int IndSST;

        /// <summary>
        /// Creates new LABELSST struct, with data from GenericBiff and SST.
        /// </summary>
        public LABELSST(GenericBiff Biff, SST Sst)
        {
            try
            {
                // Biff.Data holds only the record body, so reading starts at the cell properties
                // and not at a record header.
                Stream stream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(stream);

                BasicProperts = new BasicProperties(reader);
                // The index is read as a 32-bit value and used directly against the shared string
                // list, with no bounds check.
                IndSST = reader.ReadInt32();
                // An index outside RichStringList throws here, and the catch below reports it as
                // invalid LabelSST data.
                IsRichText = Sst.RichStringList[IndSST].IsRichString;
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of LabelSST record.", e);
            }

        }
    }
}
