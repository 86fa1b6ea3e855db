/*
 * Holds a colour as a hue in degrees, with saturation and luminosity scaled to 0 through 255. It
 * is built from a System.Drawing.Color and turned back into one through an explicit cast that uses
 * the standard HSL-to-RGB formula.
 */
using System;
using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// A colour as hue (degrees), saturation and luminosity (both 0 to 255), for tint correction.
    /// </summary>
    internal struct HSLColor
    {
        public double Hue;
        public double Saturation;
        public double Luminosity;

        public HSLColor(Color color)
        {
            Hue = color.GetHue();
            Saturation = color.GetSaturation() * 255;
            Luminosity = color.GetBrightness() * 255;
        }

        public static explicit operator Color(HSLColor hsl)
        {
            // Saturation and luminosity are clamped to 0..1, so values pushed past 255 or below 0
            // still give valid channel bytes.
            double l = Math.Min(Math.Max(hsl.Luminosity / 255, 0), 1);
            double s = Math.Min(Math.Max(hsl.Saturation / 255, 0), 1);
            // c is the chroma: for l 0.5 and s 1 it is 1, while l of 0 or 1 gives 0, a grey.
            double c = (1 - Math.Abs(2 * l - 1)) * s;
            double h = hsl.Hue / 60;
            double x = c * (1 - Math.Abs(h % 2 - 1));
            double r = 0, g = 0, b = 0;
            // h picks the 60-degree sextant. Hue 120 gives h 2, so g = c and b = x = 0, which is
            // pure green.
            if (h < 1) { r = c; g = x; }
            else if (h < 2) { r = x; g = c; }
            else if (h < 3) { g = c; b = x; }
            else if (h < 4) { g = x; b = c; }
            else if (h < 5) { r = x; b = c; }
            else { r = c; b = x; }
            // m lifts every channel to the luminosity: with l 0.5 and c 1, m is 0, so green comes
            // out as (0, 255, 0).
            double m = l - c / 2;
            return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }
    }
}
