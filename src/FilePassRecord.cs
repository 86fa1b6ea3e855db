using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// The FILEPASS record of a workbook encrypted with RC4 (Excel 97/2000 standard encryption).
    /// </summary>
    internal class FilePassRecord
    {
        #region Fields

        public byte[] salt;
        public byte[] encryptedVerifier;
        public byte[] encryptedVerifierHash;

        #endregion Fields

        #region Constructors

        public FilePassRecord()
        {
        }

        public FilePassRecord(GenericBiff Biff)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Biff.Data));

            short encryptionType = reader.ReadInt16();
            short majorVersion = reader.ReadInt16();
            short minorVersion = reader.ReadInt16();

            // XOR obfuscation (type 0) and CryptoAPI RC4 (versions 2-4) are not supported.
            if (encryptionType != 1 || majorVersion != 1 || minorVersion != 1)
                throw new ExcelException("Only the RC4 encryption of Excel 97/2000 is supported.");

            salt = reader.ReadBytes(16);
            encryptedVerifier = reader.ReadBytes(16);
            encryptedVerifierHash = reader.ReadBytes(16);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Writes the record; none of it is encrypted.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.FILEPASS);
            writer.NotCryptedWrite((short)54);
            writer.NotCryptedWrite((short)1);
            writer.NotCryptedWrite((short)1);
            writer.NotCryptedWrite((short)1);
            writer.NotCryptedWrite(salt);
            writer.NotCryptedWrite(encryptedVerifier);
            writer.NotCryptedWrite(encryptedVerifierHash);
        }

        #endregion Methods
    }
}
