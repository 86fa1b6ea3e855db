/*
 * Checks a password against the file-pass verifier and decrypts record bodies in stream order. The
 * 4-byte record header is stored plain but still consumes keystream, so Decrypt skips it before
 * decrypting the data.
 */
using System.Security.Cryptography;
using System;

namespace Docs.Excel
{
    internal class BiffDecrypter : BiffCrypter
    {
        #region Fields

        const int SIZE_OF_HEADER = 0x0004;

        #endregion Fields

        #region Constructors

        public BiffDecrypter()
        {
            blockNumber = 0;
            blockPos = 0;
        }

        // при условии что crypto уже определен
        public BiffDecrypter(FilePassRecord filePass, string password)
        {
            this.filePass = filePass;
            cryptoKey = new BiffCryptoKey(filePass.salt, password);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The 9-byte input is the 5 key bytes plus four zero bytes, which is the same key
        /// InitRC4(0) builds. Verifier and hash are decrypted from one RC4 stream in that order, so
        /// swapping the calls breaks the check. The password matches when the MD5 of the verifier
        /// equals the decrypted hash.
        /// </summary>
        public bool EncryptionKeyVerification()
        {
            MD5 md5 = MD5.Create();

            byte[] inputData = new byte[9];

            Array.Copy(cryptoKey.CryptoKey, inputData, 5);

            byte[] encryptionKey = md5.ComputeHash(inputData);

            rc4 = new RC4(encryptionKey);

            byte[] verifier = rc4.Encode(filePass.encryptedVerifier);
            byte[] verifierHash = rc4.Encode(filePass.encryptedVerifierHash);

            encryptionKey = md5.ComputeHash(verifier);

            if(KeyEquals(verifierHash, encryptionKey))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compares only over key1's length, so key2 must be at least that long.
        /// </summary>
        private bool KeyEquals(byte[] key1, byte[] key2)
        {
            for (int i = 0; i < key1.Length; i++)
            {
                if (key1[i] != key2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Расшифровывает данные из потока. Дествие производится побайтно. 
        /// </summary>
        /// <param name="biff">поток данных содержащий BIFF-запись для расшифровывания</param>
        /// <returns>Расшифрованные данные</returns>
        public GenericBiff Decrypt(GenericBiff biff)
        {
            // Splits the header skip at a block edge: for example, blockPos 1022 skips 2 bytes,
            // rekeys to block+1, then skips the other 2.
            if (SIZE_OF_HEADER + blockPos > SIZE_OF_ENCRYPTED_BLOCK)
            {
                int block1 = SIZE_OF_ENCRYPTED_BLOCK - blockPos;
                Skip(block1);
                InitRC4(blockNumber = blockNumber + 1);
                Skip(SIZE_OF_HEADER - block1);
            }
            else
            {
                Skip(SIZE_OF_HEADER);
            }

            biff.Data = CryptoProcess(biff.Data);

            return biff;
        }

        #endregion Methods
    }
}
