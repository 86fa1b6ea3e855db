/*
 * Derives the symmetric key for a password-protected package from a password and the salt and
 * sizes held in EncryptionInfo. The constructor chains SHA-1 hashes: first salt plus password,
 * then many rounds that prepend a round counter, then one final hash with a block number appended.
 * DeriveKey then stretches that hash to cover the key size. The encrypter and the decrypter both
 * build this object, so the same password and salt give the same CryptoKey.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    internal class PackageCryptoKey
    {
        public byte[] CryptoKey;
        private EncryptionInfo encryptionInfo;

        public PackageCryptoKey(EncryptionInfo encryptionInfo, string password)
        {
            this.encryptionInfo = encryptionInfo;

            SHA1 sha1 = SHA1.Create();
            // The password is encoded as UTF-16 little-endian with no terminator, so an empty
            // password hashes the salt alone.
            byte[] hash = sha1.ComputeHash(CreateInputBuffer(encryptionInfo.Salt, password));

            int iterator;
            // Each round hashes the 4-byte round counter followed by the previous hash, with the
            // counter running from 0 to 49999.
            for (iterator = 0; iterator < 50000; iterator++)
            {
                hash = sha1.ComputeHash(CreateInputBuffer(iterator, hash));
            }

            hash = sha1.ComputeHash(CreateInputBuffer(hash, 0));
            byte[] hashvalue = DeriveKey(hash);

            // KeySize is in bits; for 128 bits, the first 16 bytes of the derived value become the
            // key.
            CryptoKey = new byte[encryptionInfo.KeySize / 8];
            System.Array.Copy(hashvalue, CryptoKey, encryptionInfo.KeySize / 8);
        }

        private byte[] CreateInputBuffer(byte[] salt, string password)
        {
            return CreatePasswordHash(salt, password);
        }

        private byte[] CreateInputBuffer(int iterator, byte[] hashBuffer)
        {
            byte[] byteArr = new byte[encryptionInfo.HashLength + 4];
            System.Array.Copy(System.BitConverter.GetBytes(iterator), byteArr, 4);
            System.Array.Copy(hashBuffer, 0, byteArr, 4, hashBuffer.Length);
            return byteArr;
        }

        private byte[] CreateInputBuffer(byte[] hashBuf, int block)
        {
            byte[] inputBuf = new byte[encryptionInfo.HashLength + 4];
            System.Array.Copy(hashBuf, inputBuf, hashBuf.Length);
            System.Array.Copy(System.BitConverter.GetBytes(block), 0, inputBuf, hashBuf.Length, 4);

            return inputBuf;
        }

        private byte[] CreateInputBuffer(byte[] hashBuf, byte[] block)
        {
            byte[] inputBuf = new byte[hashBuf.Length + block.Length];
            System.Array.Copy(hashBuf, inputBuf, hashBuf.Length);
            System.Array.Copy(block, 0, inputBuf, hashBuf.Length, block.Length);

            return inputBuf;
        }

        private byte[] CreatePasswordHash(byte[] salt, string password)
        {
            byte[] byteArr_Pw = UnicodeEncoding.Unicode.GetBytes(password);
            byte[] byteArr = new byte[salt.Length + byteArr_Pw.Length];

            System.Array.Copy(salt, byteArr, salt.Length);
            System.Array.Copy(byteArr_Pw, 0, byteArr, salt.Length, byteArr_Pw.Length);

            return byteArr;
        }

        /// <summary>
        /// Fills 64 bytes with the hash XORed into one constant byte, pads the rest with that
        /// constant, and hashes the result. If HashLength exceeds the key length in bytes (20 &gt;
        /// 16 for a 128-bit key), that first hash is returned. Otherwise a second hash over a
        /// different constant is appended, giving 40 bytes, enough for a 32-byte key.
        /// </summary>
        private byte[] DeriveKey(byte[] hashValue)
        {
            SHA1 sha1 = SHA1.Create();
            byte[] buf1 = new byte[64];
            int i;
            for (i = 0; i < buf1.Length; i++)
                buf1[i] = (byte)(i < hashValue.Length ? 0x36 ^ hashValue[i] : 0x36);
            byte[] hash1 = sha1.ComputeHash(buf1);

            if (encryptionInfo.HashLength > (encryptionInfo.KeySize / 8))
                return hash1;

            for (i = 0; i < buf1.Length; i++)
                buf1[i] = (byte)(i < hashValue.Length ? 0x5c ^ hashValue[i] : 0x5c);
            byte[] hash2 = sha1.ComputeHash(buf1);

            byte[] result = new byte[hash1.Length + hash2.Length];
            System.Array.Copy(hash1, 0, result, 0, hash1.Length);
            System.Array.Copy(hash2, 0, result, hash1.Length, hash2.Length);

            return result;
        }
    }
}
