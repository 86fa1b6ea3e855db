/*
 * Converts a System.Drawing.Color to CIE XYZ. Each 8-bit channel is scaled to 0..1 and decoded
 * with the sRGB transfer curve to linear light. The result is multiplied by 100 and mixed through
 * the sRGB D65 matrix. Alpha is ignored, and the constructor sets the public X, Y and Z fields
 * once.
 */
using System;
using System.Drawing;

namespace Docs.Excel
{
    internal struct XYZColor
    {
        public double X;
        public double Y;
        public double Z;
        public XYZColor(Color color)
        {
            double linearR;
            double linearG;
            double linearB;

            double SRGB_R = ((double)color.R / 255);
            double SRGB_G = ((double)color.G / 255);
            double SRGB_B = ((double)color.B / 255);

            // Values at or below 0.04045 use the linear segment. For example, channel 10 gives
            // 0.0392 / 12.92 ≈ 0.00304, while channel 255 gives 1.0 on the power branch.
            if (SRGB_R > 0.04045)
            {
                linearR = Math.Pow((SRGB_R + 0.055) / 1.055, 2.4);
            }
            else
            {
                linearR = SRGB_R / 12.92;
            }
            if (SRGB_G > 0.04045)
            {
                linearG = Math.Pow((SRGB_G + 0.055) / 1.055, 2.4);
            }
            else
            {
                linearG = SRGB_G / 12.92;
            }
            if (SRGB_B > 0.04045)
            {
                linearB = Math.Pow((SRGB_B + 0.055) / 1.055, 2.4);
            }
            else
            {
                linearB = SRGB_B / 12.92;
            }
            // Scaling by 100 puts Y for white (255,255,255) at about 100, because the Y row of the
            // matrix sums to 1.0000001.
            linearR *= 100;
            linearG *= 100;
            linearB *= 100;

            X = linearR * 0.4124564 + linearG * 0.3575761 + linearB * 0.1804375;
            Y = linearR * 0.2126729 + linearG * 0.7151522 + linearB * 0.0721750;
            Z = linearR * 0.0193339 + linearG * 0.1191920 + linearB * 0.9503041;
        }
    }
}
