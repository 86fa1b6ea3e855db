using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the Excel RkValue structure.
    /// </summary>
    internal struct RkValue
    {
        public double value;

        /// <summary>
        /// Constructor. Converts the RK value to double.
        /// </summary>
        /// <param name="rk">RK value.</param>
        public RkValue(int rk)
        {
            value = 0.0;

            // Bit 0 means the result is divided by 100. Bit 1 means the upper 30 bits are a signed
            // integer rather than the high bits of a double.
            bool fMul = (rk & 1) != 0;
            bool fInt = (rk & 2) != 0;

            if (fInt)
            {
                // An arithmetic shift keeps the sign. For example, rk = 0x1F7 (503) has both flags
                // set, gives 125, and so yields 1.25.
                rk >>= 2;
                if (fMul)
                {
                    value = rk / 100.0;
                }
                else
                {
                    value = rk;
                }
            }
            else
            {
                // The two flag bits are cleared before the bits are reused as the high 32 bits of
                // a double.
                value = ToDouble(rk & ~3);
                if (fMul)
                {
                    value /= 100.0;
                }
            }
        }

        /// <summary>
        /// Represents int as double.
        /// </summary>
        /// <param name="n">Int value to convert.</param>
        /// <returns></returns>
        private double ToDouble(int n)
        {
            byte[] bytes = new byte[8];
            byte[] nbyte = BitConverter.GetBytes(n);
            // The int goes into the upper four bytes and the low 32 bits of the mantissa stay
            // zero, assuming a little-endian platform.
            Array.Copy(nbyte, 0, bytes, bytes.Length - nbyte.Length, nbyte.Length);
            return BitConverter.ToDouble(bytes, 0);
        }
    }
}
