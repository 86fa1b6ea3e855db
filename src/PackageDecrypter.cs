/*
 * Opens a password-protected package. The constructor reads the encryption description and the
 * encrypted bytes. Decrypt derives the key, checks it against the stored verifier, then decrypts
 * the whole package. The package stream starts with an 8-byte declared length, which caps every
 * decryption output.
 */
using System.Security.Cryptography;
using System.IO;

namespace Docs.Excel
{
    internal class PackageDecrypter
    {
        private EncryptionInfo encryptionInfo;
        private byte[] encryptedPackageData;
        private int streamLength;
        private PackageCryptoKey cryptoKey;

        public PackageDecrypter(Stream encryptionInfoStream, Stream encryptedPackageStream)
        {
            encryptionInfo = new EncryptionInfo(encryptionInfoStream);

            BinaryReader reader = new BinaryReader(encryptedPackageStream);
            long declaredLength = reader.ReadInt64();
            encryptedPackageData = reader.ReadBytes((int)(encryptedPackageStream.Length - 8));

            // A negative length, or one beyond the bytes actually read, is refused. This keeps the
            // value intact through the int cast below, and the output is never longer than the
            // stored bytes.
            if (declaredLength < 0 || declaredLength > encryptedPackageData.Length)
            {
                throw new ExcelException("The encrypted package is not valid.");
            }
            streamLength = (int)declaredLength;
        }

        public Stream Decrypt(string password)
        {
            // The key must be set before any DataDecrypt call, since both the verifier check and
            // the package decryption read it.
            cryptoKey = new PackageCryptoKey(encryptionInfo, password);

            if (!PasswordVerifier())
            {
                throw new ExcelException("The password you supplied is not correct.");
            }

            // Output is cut to the declared length, which drops extra bytes past it, such as the
            // zero padding added when encrypting.
            return new MemoryStream(DataDecrypt(encryptedPackageData));
        }

        /// <summary>
        /// A wrong password gives a different key, so the decrypted 16-byte verifier no longer
        /// hashes to the decrypted stored hash. Only HashLength bytes are compared.
        /// </summary>
        private bool PasswordVerifier()
        {
            byte[] byteArrVerifier = DataDecrypt(encryptionInfo.EncryptedVerifier);
            byte[] byteArrVerifierTmp = new byte[16];
            System.Array.Copy(byteArrVerifier, byteArrVerifierTmp, byteArrVerifierTmp.Length);
            byteArrVerifier = byteArrVerifierTmp;
            byte[] byteArrVerifierHash = DataDecrypt(encryptionInfo.EncryptedVerifierHash);

            SHA1 sha1 = SHA1.Create();
            byte[] hash = sha1.ComputeHash(byteArrVerifier);

            return ArrayEquals(hash, byteArrVerifierHash);
        }

        private byte[] DataDecrypt(byte[] data)
        {
            AES aes = new AES(encryptionInfo);
            ICryptoTransform transform = aes.CreateDecryptor(cryptoKey.CryptoKey);
            CryptoStream csDecrypt = new CryptoStream(new MemoryStream(data), transform, CryptoStreamMode.Read);

            // The output is always streamLength bytes, including when the verifier is decrypted.
            // Reads go on until the buffer is full or the data ends, as one read may return less.
            byte[] dataDecrypt = new byte[streamLength];
            csDecrypt.ReadAtLeast(dataDecrypt, streamLength, false);

            return dataDecrypt;
        }

        private bool ArrayEquals(byte[] array1, byte[] array2)
        {
            for (int i = 0; i < encryptionInfo.HashLength; i++)
            {
                if (array1[i] != array2[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
