/*
 * Shared RC4 state for BIFF record encryption: the keystream is cut into 1024-byte blocks, and
 * each block gets a fresh RC4 key made from the 5-byte derived password key and the block number.
 * CryptoProcess and Skip both consume keystream and advance blockPos, rekeying through InitRC4
 * whenever a run crosses a block edge. Encrypted and plain bytes must therefore pass through them
 * in file order to stay aligned, and subclasses set cryptoKey and filePass before any call.
 */
using System;
using System.Security.Cryptography;
using System.IO;

namespace Docs.Excel
{
    internal class BiffCrypter
    {
        #region Fields

        protected const int SIZE_OF_ENCRYPTED_BLOCK = 0x0400;
        public FilePassRecord filePass;
        protected BiffCryptoKey cryptoKey;
        protected RC4 rc4;
        /// <summary>
        /// blockNumber and blockPos locate the next keystream byte: the block index and the offset
        /// within it, from 0 to 1024.
        /// </summary>
        protected int blockNumber;
        protected int blockPos;

        #endregion Fields

        #region Constructors

        public BiffCrypter()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Keys RC4 with MD5 over 9 bytes, the 5 key bytes followed by the 4 bytes of blockNumber
        /// in BitConverter order, and restarts blockPos at 0.
        /// </summary>
        public virtual void InitRC4(int blockNumber)
        {
            MD5 md5 = MD5.Create();

            byte[] inputData = new byte[9];

            Array.Copy(cryptoKey.CryptoKey, inputData, 5);
            Array.Copy(BitConverter.GetBytes(blockNumber), 0, 
                       inputData, 5, 
                       4);
            
            byte[] hashedBlockIndex = md5.ComputeHash(inputData);

            rc4 = new RC4(hashedBlockIndex);
            blockPos = 0;
        }

        public virtual byte[] CryptoProcess(byte[] inputData)
        {
            int inputDataLength = inputData.Length;
            byte[] outputData = new byte[inputDataLength];

            // Uses > so a run ending exactly at 1024 stays in the current block; the next call
            // then takes this branch with a zero-length first part and rekeys. Example: blockPos
            // 1000 and 50 bytes gives 24 bytes on this key, then block+1 for the other 26, leaving
            // blockPos at 26.
            if(blockPos + inputDataLength > SIZE_OF_ENCRYPTED_BLOCK)
            {
                //первый блок для обработки RC4 алгоритмом
                int dataLengthToFirstBlock = SIZE_OF_ENCRYPTED_BLOCK - blockPos;
                byte[] encryptedByteInput = new byte[dataLengthToFirstBlock];
                Array.Copy(inputData, encryptedByteInput, dataLengthToFirstBlock);
                byte[] encryptedByteOutput = rc4.Encode(encryptedByteInput);
                Array.Copy(encryptedByteOutput, outputData, encryptedByteOutput.Length);
                inputDataLength -= dataLengthToFirstBlock;
                //Второй блок для обработки RC4 алгоритмом
                encryptedByteInput = new byte[inputDataLength];
                Array.Copy(inputData, dataLengthToFirstBlock, encryptedByteInput, 0, inputDataLength);
                InitRC4(blockNumber = blockNumber + 1);
                // Recursion handles input that spans several blocks.
                encryptedByteOutput = CryptoProcess(encryptedByteInput);
                Array.Copy(encryptedByteOutput, 0, outputData, dataLengthToFirstBlock, inputDataLength);
            }
            else
            {
                outputData = rc4.Encode(inputData);
                blockPos += inputDataLength;
            }

            return outputData;
        }

        /// <summary>
        /// Burns keystream without producing output, for bytes stored in plain that still count
        /// toward the block position, splitting at block edges the same way CryptoProcess does.
        /// </summary>
        public void Skip(int length)
        {
            if(blockPos + length > SIZE_OF_ENCRYPTED_BLOCK)
            {
                int block1 = SIZE_OF_ENCRYPTED_BLOCK - blockPos;
                Skip(block1);
                InitRC4(blockNumber = blockNumber + 1);
                Skip(length - block1);
            }
            else
            {
                blockPos += length;
                rc4.Skip(length);
            }
        }

        #endregion Methods
    }
}
