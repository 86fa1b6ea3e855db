/*
 * Builds a new file-pass record and supplies keystream for records written with encryption.
 * CreateFilePassRecord draws a random salt, derives the key from it, draws a random verifier and
 * hashes it. It then RC4-encrypts the verifier and the hash with the block-0 key, in the order the
 * decrypter reads them.
 */
using System;
using System.Security.Cryptography;

namespace Docs.Excel
{
    internal class BiffEncrypter : BiffCrypter
    {
        #region Constructors

        public BiffEncrypter()
        {
            
        }

        #endregion Constructors

        #region Methods

        public void CreateFilePassRecord(string password)
        {
            filePass = new FilePassRecord();
            filePass.salt = CreateRandomArray();
            cryptoKey = new BiffCryptoKey(filePass.salt, password);
            filePass.encryptedVerifier = CreateRandomArray();
            filePass.encryptedVerifierHash = CreateEncryptedVerifierHash(filePass.encryptedVerifier);
            EncryptingVerifier(filePass);
        }

        private byte[] CreateRandomArray()
        {
            byte[] result = new byte[16];
            RandomNumberGenerator random = RandomNumberGenerator.Create();

            random.GetBytes(result);

            return result;
        }

        private byte[] CreateEncryptedVerifierHash(byte[] encryptedVerifier)
        {
            MD5 md5 = MD5.Create();
            return md5.ComputeHash(encryptedVerifier);
        }

        /// <summary>
        /// Leaves rc4 32 bytes into the block-0 keystream; InitRC4 restarts it.
        /// </summary>
        private void EncryptingVerifier(FilePassRecord filePass)
        {
            MD5 md5 = MD5.Create();

            byte[] inputData = new byte[9];
            Array.Copy(cryptoKey.CryptoKey, inputData, 5);

            byte[] encryptionKey = md5.ComputeHash(inputData);
            rc4 = new RC4(encryptionKey);

            filePass.encryptedVerifier = rc4.Encode(filePass.encryptedVerifier);
            filePass.encryptedVerifierHash = rc4.Encode(filePass.encryptedVerifierHash);
        }
        
        /// <summary>
        /// Returns count raw keystream bytes and advances blockPos as if they were encrypted, so a
        /// field can be written as zeros now and XORed in later. The block is rekeyed when blockPos
        /// reaches 1024, before the next byte is taken.
        /// </summary>
        public byte[] GetBytesForEncript(int count)
        {
            byte[] bytes = new byte[count];

            for (int i = 0; i < count; i++)
            {
                if(blockPos == SIZE_OF_ENCRYPTED_BLOCK)
                {
                    InitRC4(blockNumber = blockNumber + 1);
                }

                bytes[i] = rc4.KeyItem();
                blockPos++;
            }

            return bytes;
        }

        #endregion Methods
    }
}
