/*
 * Reads one BIFF record from a stream. The record is a four-byte header holding a 16-bit id and a
 * 16-bit length, followed by exactly that many payload bytes. Callers use the payload as an array
 * or through a new MemoryStream.
 */
using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// One physical BIFF record: its id, its length and its payload (CONTINUE records are not merged).
    /// </summary>
    internal class GenericBiff
    {
        public short Id;
        public int Length;
        private byte[] data;

        public GenericBiff(Stream stream)
        {
            byte[] header = new byte[4];
            // A short header read throws, so SST checks that at least four bytes remain before it
            // builds the next record.
            if (stream.Read(header, 0, 4) != 4)
                throw new ExcelDataFormatException("Unexpected end of the BIFF stream.");
            Id = BitConverter.ToInt16(header, 0);
            // The length is read unsigned, so it ranges from 0 to 65535, and a zero-length record
            // gets an empty array.
            Length = BitConverter.ToUInt16(header, 2);
            data = new byte[Length];
            if (stream.Read(data, 0, Length) != Length)
                throw new ExcelDataFormatException("Unexpected end of the BIFF record.");
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public Stream GetDataStream()
        {
            return new MemoryStream(data);
        }
    }
}
