/*
 * Pairs an integer offset with a byte array, kept together as one value.
 */
namespace Docs.Excel
{
    internal struct Pending
    {
        public int offset;
        public byte[] encryptBytes;

        public Pending(int offset, byte[] encryptBytes)
        {
            this.offset = offset;
            this.encryptBytes = encryptBytes;
        }
    }
}
