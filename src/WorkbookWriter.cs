using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Clear-text writer for workbook streams. CryptoWriter overrides the virtual members to
    /// encrypt and to keep the keystream aligned.
    /// </summary>
    internal class WorkbookWriter : BinaryWriter
    {
        #region Fields

        protected Encoding encoding;

        /// <summary>
        /// В некоторых случаях поля будут записаны не сразу, для сохранения целостности шифрования. 
        /// эта очередь хранить данные для заполнения пустот (нулями) в потоке записи
        /// </summary>
        protected Queue<Pending> encryptBytes;

        #endregion Fields

        #region Constructors

        public WorkbookWriter(Stream baseStream)
            :
                base(baseStream)
        {
            // UTF-8 without a BOM that throws on invalid characters. CryptoWriter encodes strings
            // with it.
            encoding = new UTF8Encoding(false, true);
            encryptBytes = new Queue<Pending>();
        }

        public WorkbookWriter(Stream baseStream, Encoding encoding)
            :
                base(baseStream, encoding)
        {
            this.encoding = encoding;
            encryptBytes = new Queue<Pending>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Запись целого 2 байта.
        /// </summary>
        /// <param name="value">Значение типа short.</param>
        public virtual void NotCryptedWrite(short value)
        {
            base.Write(value);
        }

        /// <summary>
        /// Запись целого 4 байта.
        /// </summary>
        /// <param name="value">Значение типа int.</param>
        public virtual void NotCryptedWrite(int value)
        {
            base.Write(value);
        }

        /// <summary>
        /// CryptoWriter does not override this, so it always writes in clear and never advances the
        /// keystream.
        /// </summary>
        public virtual void ForcedWrite(short value)
        {
            base.Write(value);
        }

        /// <summary>
        /// Запись массива байт
        /// </summary>
        /// <param name="buffer">Массив байт для записи.</param>
        public virtual void NotCryptedWrite(byte[] buffer)
        {
            base.Write(buffer);
        }

        /// <summary>
        /// Этот код не будет зашифрован, но позиция в потоге записи будет сдвинута.
        /// </summary>
        public virtual void PendingWrite(int length)
        {
            // Records the offset and reserves length zero bytes for a value supplied later through
            // WritePended.
            encryptBytes.Enqueue(new Pending((int)this.BaseStream.Position, new byte[length]));
            this.Write(new byte[length]);
        }

        /// <summary>
        /// Вызывается для передачи позиции и значения в очередь <see cref="encryptBytes"/> предназначенной для ожидания записи данных. 
        /// Удаляет данные из очереди и вызывает переопределенный метод записи.
        /// </summary>
        /// <param name="value">int запись</param>
        public virtual void WritePended(int value)
        {
            // First in, first out: placeholders are filled in the order they were reserved.
            Pending pend = encryptBytes.Dequeue();
            BaseStream.Seek(pend.offset, SeekOrigin.Begin);

            // Writes 4 bytes over the placeholder, so the reservation must have been 4 bytes long.
            Write(value);
            // Returns to the end so that later writes append.
            BaseStream.Seek(0, SeekOrigin.End);
        }

        #endregion Methods
    }
}
