/*
 * Implements the RC4 stream cipher. Init builds the 256-byte permutation from the key, and each
 * KeyItem call advances x and y and returns one keystream byte. Encode XORs data with the
 * keystream, so the same call also decrypts. Skip discards bytes to reach a later stream position.
 */
namespace Docs.Excel
{
    internal class RC4
    {
        private int x;
        private int y;
        private byte[] S = new byte[0x100];

        public RC4(byte[] key)
        {
            this.Init(key);
        }

        public void Init(byte[] key)
        {
            // The key repeats cyclically over the 256 scheduling steps; an empty key makes j %
            // length divide by zero.
            int length = key.Length; for (int i = 0; i < 0x100; i++) this.S[i] = (byte)i;
            int index = 0;
            for (int j = 0; j < 0x100; j++)
            {
                index = (((index + this.S[j]) + key[j % length])) % 0x100; this.Swap(this.S, j, index);
            }
        }

        private void Swap(byte[] array, int index1, int index2)
        {
            byte first = array[index1]; array[index1] = array[index2]; array[index2] = first;
        }

        public byte KeyItem()
        {
            this.x = (this.x + 1) % 0x100; this.y = (this.y + this.S[this.x]) % 0x100;
            this.Swap(this.S, this.x, this.y); return this.S[((this.S[this.x] + this.S[this.y]) % 0x100)];
        }

        public byte[] Encode(byte[] data)
        {
            int length = data.Length; byte[] buffer = new byte[length]; for (int i = 0; i < length; i++) 
            { buffer[i] = (byte)(data[i] ^ this.KeyItem()); } 
            return buffer;
        }

        public void Skip(int length)
        {
            for (int i = 0; i < length; i++) { this.KeyItem(); }
        }
    }
}
