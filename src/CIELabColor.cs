/*
 * Converts an XYZ color to CIE L*a*b*. Each component is divided by a reference white and passed
 * through a cube root, or through a linear segment when the ratio is small. The results are
 * combined into L, a and b, each rounded to three decimals.
 */
using System;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the CIE L*a*b color.
    /// </summary>
    internal class CIELabColor
    {
        public double CIE_L;
        public double CIE_a;
        public double CIE_b;

        /// <summary>
        /// Constructor. Converts the XYZ color to CIE L*a*b.
        /// </summary>
        /// <param name="xyz">XYZ color.</param>
        public CIELabColor(XYZColor xyz)
        {
            double L, a, b;
            double offset = 0.13793103448275862;
            double oneThird = 0.3333333333333333;
            double Xr = xyz.X / 95.047;
            double Yr = xyz.Y /100;
            double Zr = xyz.Z / 108.883;

            // Below 0.008856 the linear form replaces the cube root. At Y = 0 it gives 0.137931…,
            // so L = 116 × 0.137931 − 16 = 0, while Y = 100 gives Yr = 1 and L = 100.
            if (Xr > 0.008856)
                Xr = Math.Pow(Xr, oneThird);
            else
                Xr= 7.787*Xr+offset;

            if (Yr > 0.008856)
                Yr = Math.Pow(Yr, oneThird);
            else
                Yr = 7.787 * Yr + offset;

            if (Zr > 0.008856)
                Zr = Math.Pow(Zr, oneThird);
            else
                Zr = 7.787 * Zr + offset;

            L = 116 * Yr - 16;
            a = 500 * (Xr - Yr);
            b = 200 * (Yr - Zr);

            CIE_L = MathUtilities.round(L, 3);
            CIE_a = MathUtilities.round(a, 3);
            CIE_b = MathUtilities.round(b, 3);
        }
    }
}
