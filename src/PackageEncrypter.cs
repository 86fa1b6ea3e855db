/*
 * Encrypts a package with a password. The constructor copies the plain bytes. Encrypt then makes a
 * random salt and key, stores an encrypted random verifier and its hash in encryptionInfo, and
 * encrypts the padded data. These steps must run in that order, because encrypting the verifier
 * and the package both need cryptoKey. The returned stream holds an 8-byte length header followed
 * by the ciphertext, and encryptionInfo stays public alongside it.
 */
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace Docs.Excel
{
    internal class PackageEncrypter
    {
        public EncryptionInfo encryptionInfo;

        private byte[] uncryptedPackageData;
        private int uncryptedPackageLength;
        private PackageCryptoKey cryptoKey;


        public PackageEncrypter(Stream uncryptedPackageStream)
        {
            encryptionInfo = new EncryptionInfo(true);

            uncryptedPackageLength = (int)uncryptedPackageStream.Length;
            uncryptedPackageData = new byte[uncryptedPackageLength];
            uncryptedPackageStream.Position = 0;
            uncryptedPackageStream.Read(uncryptedPackageData, 0, uncryptedPackageLength);
        }


        public MemoryStream Encrypt(string password)
        {
            CreateEncryptKey(password);

            CreateEncryptionVerifierArrays();

            return PackageEncrypt();
        }

        private void CreateEncryptKey(string password)
        {
            // A new 16-byte salt on each call means the same password yields a different key each
            // time.
            encryptionInfo.Salt = CreateRandomBytes(16);
            cryptoKey = new PackageCryptoKey(encryptionInfo, password);
        }

        private byte[] CreateRandomBytes(int length)
        {
            byte[] randBytes = new byte[length];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(randBytes);
            }

            return randBytes;
        }

        private void CreateEncryptionVerifierArrays()
        {
            SHA1 sha1 = SHA1.Create();

            encryptionInfo.EncryptedVerifier = CreateRandomBytes(16);

            // The 20-byte SHA-1 hash sits in a zeroed 32-byte buffer, so 12 zero bytes follow it
            // and the buffer length is a multiple of 16.
            encryptionInfo.EncryptedVerifierHash = new byte[32];
            System.Array.Copy(sha1.ComputeHash(encryptionInfo.EncryptedVerifier), encryptionInfo.EncryptedVerifierHash, 20);

            encryptionInfo.EncryptedVerifier = DataEncrypt(encryptionInfo.EncryptedVerifier, 0).ToArray();
            encryptionInfo.EncryptedVerifierHash = DataEncrypt(encryptionInfo.EncryptedVerifierHash, 0).ToArray();
        }

        private MemoryStream PackageEncrypt()
        {
            long _uncryptedPackageLength = uncryptedPackageLength;

            // Pads the data with zeros up to a multiple of 16 bytes; for 35 bytes, moreBytes is 3
            // and the buffer grows to 35 + 16 - 3 = 48.
            int moreBytes = uncryptedPackageLength % 16;
            if (moreBytes != 0)
            {
                byte[] tmpArr = new byte[uncryptedPackageLength + 16 - moreBytes];
                System.Array.Copy(uncryptedPackageData, tmpArr, uncryptedPackageLength);
                uncryptedPackageData = tmpArr;
            }

            MemoryStream encryptedPackage = DataEncrypt(uncryptedPackageData, 8);

            encryptedPackage.Position = 0;
            // Overwrites the 8 zero bytes reserved by DataEncrypt with the unpadded length. It
            // then moves to the end, so any further writes append instead of overwriting.
            encryptedPackage.Write(System.BitConverter.GetBytes(_uncryptedPackageLength), 0, 8);
            encryptedPackage.Seek(0, SeekOrigin.End);

            return encryptedPackage;
        }

        private MemoryStream DataEncrypt(byte[] data, int offset)
        {
            AES aes = new AES(encryptionInfo);
            ICryptoTransform transform = aes.CreateEncryptor(cryptoKey.CryptoKey);
            MemoryStream encryptedStream = new MemoryStream();
            if (offset > 0)
                encryptedStream.Write(new byte[offset], 0, offset);
            CryptoStream cryptoStream = new CryptoStream(encryptedStream, transform, CryptoStreamMode.Write);

            cryptoStream.Write(data, 0, data.Length);
            cryptoStream.FlushFinalBlock();

            return encryptedStream;
        }
    }
}
