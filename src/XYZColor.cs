using System;
using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// Converts an sRGB colour to CIE XYZ on a 0 to 100 scale; alpha is ignored.
    /// </summary>
    internal struct XYZColor
    {
        public double X;
        public double Y;
        public double Z;
        public XYZColor(Color color)
        {
            double SubtempLeft;
            double SubtempRight;
            double SubtempMiddle;

            double SRGB_R = ((double)color.R / 255);
            double SRGB_G = ((double)color.G / 255);
            double SRGB_B = ((double)color.B / 255);

            // Channels at or below 0.04045 use the linear segment, the rest the 2.4 power curve.
            // Example: 128/255 = 0.502 becomes about 0.216.
            if (SRGB_R > 0.04045)
            {
                SubtempLeft = Math.Pow((SRGB_R + 0.055) / 1.055, 2.4);
            }
            else
            {
                SubtempLeft = SRGB_R / 12.92;
            }
            if (SRGB_G > 0.04045)
            {
                SubtempRight = Math.Pow((SRGB_G + 0.055) / 1.055, 2.4);
            }
            else
            {
                SubtempRight = SRGB_G / 12.92;
            }
            if (SRGB_B > 0.04045)
            {
                SubtempMiddle = Math.Pow((SRGB_B + 0.055) / 1.055, 2.4);
            }
            else
            {
                SubtempMiddle = SRGB_B / 12.92;
            }
            SubtempLeft *= 100;
            SubtempRight *= 100;
            SubtempMiddle *= 100;

            // Linear RGB to XYZ matrix for the D65 white point; white (255,255,255) gives about X
            // 95.05, Y 100, Z 108.9.
            X = SubtempLeft * 0.4124564 + SubtempRight * 0.3575761 + SubtempMiddle * 0.1804375;
            Y = SubtempLeft * 0.2126729 + SubtempRight * 0.7151522 + SubtempMiddle * 0.0721750;
            Z = SubtempLeft * 0.0193339 + SubtempRight * 0.1191920 + SubtempMiddle * 0.9503041;
        }
    }
}
