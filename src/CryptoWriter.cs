using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;


namespace Docs.Excel
{
    /// <summary>
    /// Encrypts record content through the shared encrypter. Every byte written, whether encrypted
    /// or clear, must advance the keystream by the same count so that it stays aligned with stream
    /// positions.
    /// </summary>
    internal class CryptoWriter : WorkbookWriter
    {
        #region Fields

        private BiffEncrypter encrypter;

        #endregion Fields

        #region Constructors

        public CryptoWriter(Stream baseStream, BiffEncrypter encrypter)
            :
                base(baseStream)
        {
            this.encrypter = encrypter;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The 4 clear bytes still consume keystream, so the skip must precede the write.
        /// </summary>
        public override void NotCryptedWrite(int value)
        {
            encrypter.Skip(4);
            base.NotCryptedWrite(value);
        }

        /// <summary>
        /// The 2 clear bytes still consume keystream.
        /// </summary>
        public override void NotCryptedWrite(short value)
        {
            encrypter.Skip(2);
            base.NotCryptedWrite(value);
        }

        /// <summary>
        /// Запись массива байт
        /// </summary>
        /// <param name="buffer">Массив байт для записи.</param>
        public override void NotCryptedWrite(byte[] buffer)
        {
            // Advances the keystream by the whole buffer length before writing the buffer in
            // clear.
            encrypter.Skip(buffer.Length);
            base.Write(buffer);
        }

        /// <summary>
        /// Этот код не будет зашифрован, но позиция в потоге записи будет сдвинута.
        /// </summary>
        public override void PendingWrite(int length)
        {
            // The keystream for the field is taken now because it depends on the current position.
            // Zeros mark the place, and WritePended later XORs the value with the saved bytes.
            encryptBytes.Enqueue(new Pending((int)this.BaseStream.Position, encrypter.GetBytesForEncript(length)));
            this.BaseStream.Write(new byte[length], 0, length);
        }

        /// <summary>
        /// Вызывается для передачи позиции и значения в очередь <see cref="encryptBytes"/> предназначенной для ожидания записи данных. Удаляет данные из очереди и вызывает переопределенный метод записи.
        /// </summary>
        /// <param name="value">int запись</param>
        public override void WritePended(int value)
        {
            // Pending entries are filled first in, first out, so WritePended calls must follow the
            // order of the PendingWrite calls.
            Pending pend = encryptBytes.Dequeue();
            BaseStream.Seek(pend.offset, SeekOrigin.Begin);
            
            // число переводим в массив байт
            byte[] valueBytes = BitConverter.GetBytes(value);

            // The saved keystream must hold at least 4 bytes, one for each byte of the int.
            for (int i = 0; i < valueBytes.Length; i++)
            {
                // Проводим побитовое Исключающее ИЛИ число с соответсствующим числом энкриптед байт
                this.BaseStream.WriteByte((byte)(valueBytes[i] ^ pend.encryptBytes[i]));
            }

            // Returns to the end so that later writes append.
            BaseStream.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Записать булеву велечину
        /// </summary>
        public override void Write(bool value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        /// <summary>
        /// Записать байтовое число
        /// </summary>
        public override void Write(byte value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        /// <summary>
        /// Записать символ
        /// </summary>
        public override void Write(char ch)
        {
            base.Write(GetEncryptedBytes(ch));
        }

        /// <summary>
        /// Записать массив байт
        /// </summary>
        public override void Write(byte[] buffer)
        {
            base.Write(GetEncryptedBytes(buffer));
        }

        public override void Write(double value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(char[] chars)
        {
            base.Write(GetEncryptedBytes(chars));
        }

        public override void Write(short value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(int value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(long value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(sbyte value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(float value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(string value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(ushort value)
        {
            base.Write(GetEncryptedBytes(value));
        }
    
        public override void Write(uint value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(ulong value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        /// <summary>
        /// Заполнение массива байт значениями
        /// </summary>
        /// <returns>Возвращает массив байт, с значениями для дальнейшей записи.</returns>
        private byte[] GetBytes(object value)
        {
            // Produces bytes in BitConverter's host byte order. Strings use the writer's encoding
            // with no length prefix, unlike BinaryWriter.Write(string).
            if (value is Byte)
            {
                byte[] tmpHead = new byte[1];
                tmpHead[0] = (byte)value;
                return tmpHead;
            }

            if (value is SByte)
            {
                // Keeps the bit pattern, so -1 becomes 0xFF.
                return new byte[] { (byte)(sbyte)value };
            }

            // Заполнение байт, если передано значение типа BOOleam
            if (value is Boolean)
            {
                // One byte: 1 for true, 0 for false.
                return BitConverter.GetBytes((Boolean)value);
            }

            // Заполнение байт, если передано значение типа Char
            if (value is Char)
            {
                // Two bytes of the UTF-16 code unit, not the writer's encoding.
                return BitConverter.GetBytes((Char)value);
            }

            // Заполнение байт, если передано значение типа Double
            if (value is Double)
            {
                return BitConverter.GetBytes((Double)value);
            }

            // Заполнение байт, если передано значение типа Single
            if (value is Single)
            {
                return BitConverter.GetBytes((Single)value);
            }

            // Заполнение байт, если передано значение типа Int32
            if (value is Int32)
            {
                return BitConverter.GetBytes((Int32)value);
            }

            // Заполнение байт, если передано значение типа Int64
            if (value is Int64)
            {
                return BitConverter.GetBytes((Int64)value);
            }

            // Заполнение байт, если передано значение типа Int16
            if (value is Int16)
            {
                return BitConverter.GetBytes((Int16)value);
            }

            // Заполнение байт, если передано значение типа UInt32
            if (value is UInt32)
            {
                return BitConverter.GetBytes((UInt32)value);
            }

            // Заполнение байт, если передано значение типа UInt64
            if (value is UInt64)
            {
                return BitConverter.GetBytes((UInt64)value);
            }

            // Заполнение байт, если передано значение типа UInt16
            if (value is UInt16)
            {
                return BitConverter.GetBytes((UInt16)value);
            }

            // Заполнение байт, если передано значение типа string
            if (value is string)
            {
                // In this class encoding is the UTF-8 set by the base constructor, which throws on
                // invalid characters.
                return encoding.GetBytes(value as string);
            }

            // Заполнение байт, если передано значение типа char[]
            if (value is char[])
            {
                return encoding.GetBytes(value as char[]);
            }

            // Заполнение байт, если передано значение типа byte[]
            if (value is byte[])
            {
                // Returned as is, without a copy.
                return (byte[])value;
            }

            // Unsupported types give an empty array, so nothing is written and the keystream does
            // not move.
            return new byte[0];
        }

        /// <summary>
        /// Потенциально энкриптнутых значений.
        /// </summary>
        /// <returns>Массив байт с энкриптнутыми значениями.</returns>
        private byte[] GetEncryptedBytes(object value)
        {
            return encrypter.CryptoProcess(GetBytes(value));
        }

        #endregion Methods
    }
}
