using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Заголовок EncryptionInfo. 
    /// </summary>
    internal struct EncryptionInfo
    {
        public const int ALG_ID_AES_128 = 0x660E;
        public const int ALG_ID_AES_192 = 0x660F;
        public const int ALG_ID_AES_256 = 0x6610;
        public const int ALG_ID_HASH_SHA_1 = 0x8004;
        /// <summary>
        /// Key sizes in bits: 0x80 = 128, 0xC0 = 192, 0x100 = 256.
        /// </summary>
        public const int KEY_SIZE_AES_128 = 0x0080;
        public const int KEY_SIZE_AES_192 = 0x00C0;
        public const int KEY_SIZE_AES_256 = 0x0100;
        public const int PROVIDER_TYPE_AES = 0x00000018;

        public int Version;

        public int EncryptionHeaderFlags;

        /// <summary>
        /// размер структуры EncryptionHeader
        /// </summary>
        public int HeaderLength;

        public int Flags;

        public int SizeExtra;

        /// <summary>
        /// ид, определяющий алгоритм шифрования
        /// </summary>
        public int AlgID;

        /// <summary>
        /// ид, определяющий алгоритм хеширования
        /// </summary>
        public int AlgIDHash;

        /// <summary>
        /// размер ключа {0x00000080, 0x000000C0<AES-192>, 0x00000100<AES-256>} * 16, информация как это определить
        /// </summary>
        public int KeySize;

        public int ProviderType;
        public int Reserved1;
        public int Reserved2;

        /// <summary>
        /// AES провайдер для шифрования
        /// </summary>
        public string CSPName;

        /// <summary>
        /// длинна Salt массива
        /// </summary>
        public int KeyLength;

        /// <summary>
        /// Случайный массив данных для создания криптографического ключа.
        /// </summary>
        public byte[] Salt;

        /// <summary>
        /// Шифрованный массив пароля (верификатор), сгенерированный алгоритмом шифрования (AES)
        /// </summary>
        public byte[] EncryptedVerifier;

        public int HashLength;
        public byte[] EncryptedVerifierHash;

        /// <summary>
        /// Находит и сохраняет информацию о методе зашифровки в структуру.
        /// </summary>
        /// <param name="EncryptionInfoStream">Поток, для чтения заголовка EncryptionInfo</param>
        public EncryptionInfo(Stream EncryptionInfoStream)
        {
            // Every failure is rewrapped as ExcelDataFormatException, including the
            // ExcelExceptions below and running out of stream, so callers only ever see that type.
            try
            {
                // With Unicode, ReadChar consumes two bytes per character, which the CSPName loop
                // depends on.
                BinaryReader Reader = new BinaryReader(EncryptionInfoStream, Encoding.Unicode);
                Version = Reader.ReadInt32();
                EncryptionHeaderFlags = Reader.ReadInt32();
                HeaderLength = Reader.ReadInt32();
                Flags = Reader.ReadInt32();
                SizeExtra = Reader.ReadInt32();
                AlgID = Reader.ReadInt32();

                // Fields are checked as they are read, so an unsupported value stops parsing
                // before the later fields.
                if (AlgID != ALG_ID_AES_128 && AlgID != ALG_ID_AES_192 && AlgID != ALG_ID_AES_256)
                {
                    throw new ExcelException("Unknown encryption algorithm id: " + AlgID);
                }

                AlgIDHash = Reader.ReadInt32();

                if (AlgIDHash != ALG_ID_HASH_SHA_1)
                {
                    throw new ExcelException("Excel component does currently support only SHA-1.");
                }

                KeySize = Reader.ReadInt32();

                if (KeySize != KEY_SIZE_AES_128 && KeySize != KEY_SIZE_AES_192 && KeySize != KEY_SIZE_AES_256)
                {
                    throw new ExcelException("Incorrect size of key. Size of key must be 0x00000080 (AES-128), 0x000000C0 (AES-192), or 0x00000100 (AES-256). Size of key = " + KeySize);
                }

                ProviderType = Reader.ReadInt32();

                if (ProviderType != PROVIDER_TYPE_AES)
                {
                    throw new ExcelException("Incorrect type of provider. Type of provider = " + ProviderType);
                }

                Reserved1 = Reader.ReadInt32();
                Reserved2 = Reader.ReadInt32();

                //читаем строчку до 0
                char Temp;

                StringBuilder sb = new StringBuilder();
                // Reads up to and including the terminating NUL. A name that is only the NUL gives
                // an empty string.
                do
                {
                    Temp = Reader.ReadChar();
                    sb.Append(Temp);
                }
                while (Temp != 0);

                // Drops the trailing NUL that the loop appended.
                CSPName = sb.ToString(0, sb.Length - 1);

                KeyLength = Reader.ReadInt32();
                // Salt and verifier each take KeyLength bytes. ReadBytes returns a shorter array
                // at end of stream rather than throwing.
                Salt = Reader.ReadBytes(KeyLength);
                EncryptedVerifier = Reader.ReadBytes(KeyLength);
                HashLength = Reader.ReadInt32();
                // MUST be plaintext of 0x00000020 if AlgID is 0x0000660E, 0x0000660F, or 0x00006610, or
                // 0x00000014 if AlgID is 0x00000000 or 0x00006603.
                EncryptedVerifierHash = Reader.ReadBytes(ProviderType == PROVIDER_TYPE_AES ? 32 : 20);
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of EncryptionInfoStream.", ex);
            }
        }

        /// <summary>
        /// Создает заполненную (пустыми) данными структуру.
        /// </summary>
        public EncryptionInfo(bool imitator)
        {
            // The parameter is not used and only selects this constructor.
            Version = 0x00020003;

            // XlsDocument.dll uses the following constant value equal "36".
            // In Microsoft Excel 97, the field MUST be set with the value 0x00000020.
            // Possibly this value should be equal "32". This value can meet errors with
            // Microsoft Excel password validation (for standard encoding).
            EncryptionHeaderFlags = 36;

            // 164 = eight four-byte fields from Flags to Reserved2 (32 bytes) plus CSPName's 65
            // UTF-16 characters and NUL (132 bytes). Changing CSPName changes this value.
            HeaderLength = 164;

            Flags = 36;

            SizeExtra = 0;

            AlgID = ALG_ID_AES_128;
            AlgIDHash = ALG_ID_HASH_SHA_1;
            KeySize = KEY_SIZE_AES_128;
            ProviderType = PROVIDER_TYPE_AES;
            Reserved1 = 0; //MUST be 0x00000000
            Reserved2 = 0; //MUST be 0x00000000

            CSPName = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";

            KeyLength = 16; // MUST be in range from 0x00000000 (if AlgID is 0x0000660E, 0x000066F, or 0x00006610) to SizeExtra.
            Salt = new byte[0]; //MUST be 0x00000000

            EncryptedVerifier = new byte[0];
            HashLength = 20; //MUST be plaintext of 0x00000020 if encrypted with AES and 0x00000014 if encrypted with RC4, or 0x00000000.
            EncryptedVerifierHash = new byte[0];
        }

        /// <summary>
        /// Запись всей структуры в поток
        /// </summary>
        /// <returns>Поток из структуры</returns>
        public MemoryStream GetStream()
        {
            // Initial capacity only. 248 = 184 fixed bytes + 16 salt + 16 verifier + 32 hash, and
            // the stream grows if the arrays are larger.
            MemoryStream ms = new MemoryStream(248);
            BinaryWriter writer = new BinaryWriter(ms);

            writer.Write(Version);
            writer.Write(EncryptionHeaderFlags);
            writer.Write(HeaderLength);
            writer.Write(Flags);
            writer.Write(SizeExtra);
            writer.Write(AlgID);
            writer.Write(AlgIDHash);
            writer.Write(KeySize);
            writer.Write(ProviderType);
            writer.Write(Reserved1);
            writer.Write(Reserved2);
            // Raw UTF-16 bytes with no length prefix, followed by a 2-byte NUL, which matches the
            // read loop.
            writer.Write(Encoding.Unicode.GetBytes(CSPName));
            writer.Write((short)0);
            // The reader takes KeyLength bytes for both Salt and EncryptedVerifier, so both arrays
            // must have that length to read back.
            writer.Write(KeyLength);
            writer.Write(Salt);
            writer.Write(EncryptedVerifier);
            writer.Write(HashLength);
            writer.Write(EncryptedVerifierHash);
            // Rewound so that callers read from the start.
            ms.Position = 0;

            return ms;
        }
    }
}
