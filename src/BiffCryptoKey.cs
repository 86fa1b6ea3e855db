/*
 * Derives a 5-byte key from a password and a 16-byte salt: it takes the MD5 of the UTF-16LE
 * password, keeps 5 bytes, and appends the salt to make 21 bytes. That unit is repeated 16 times
 * into 336 bytes, hashed with MD5 again, and the first 5 bytes of the result become CryptoKey.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Docs.Excel
{
    internal class BiffCryptoKey
    {
        #region Constructors

        // Salt создается программно для каждого нового файла
        public BiffCryptoKey(byte[] salt, string password)
        {
            MD5 md5 = MD5.Create();

            byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
            byte[] hash = md5.ComputeHash(passwordBytes);

            byte[] digest = new byte[21];

            Array.Copy(hash, digest, 5);
            // salt must hold at least 16 bytes, or Array.Copy throws.
            Array.Copy(salt, 0, digest, 5, 16);

            //Итерируем. Так написано в спецификации =)
            byte[] buffer = new byte[336];

            //Заполняем
            for (int i = 0; i < 16; i++)
            {
                Array.Copy(digest, 0, buffer, i * 21, 21);
            }

            hash = md5.ComputeHash(buffer);
            CryptoKey = new byte[5];
            Array.Copy(hash, CryptoKey, 5);
        }

        #endregion Constructors

        #region Fields

        public byte[] CryptoKey;

        #endregion Fields
    }
}
