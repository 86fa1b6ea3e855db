/*
 * Wraps a Rijndael cipher set to ECB with no padding and a key size taken from the EncryptionInfo
 * header, and hands out encryptors and decryptors for a caller-supplied key; with no padding,
 * every input must be whole 16-byte blocks.
 */
using System.Security.Cryptography;

namespace Docs.Excel
{
    internal class AES
    {
        #region Fields

        private RijndaelManaged symmetricKey;

        #endregion Fields

        #region Constructors

        public AES(EncryptionInfo encryptionInfo)
        {
            symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.ECB;
            symmetricKey.Padding = PaddingMode.None;
            symmetricKey.KeySize = encryptionInfo.KeySize;
        }

        #endregion Constructors

        #region Methods

        public ICryptoTransform CreateDecryptor(byte[] key)
        {
            return symmetricKey.CreateDecryptor(key, null);
        }

        public ICryptoTransform CreateEncryptor(byte[] key)
        {
            return symmetricKey.CreateEncryptor(key, null);
        }

        #endregion Methods
    }
}
