/*
 * Turns a color element from the spreadsheet XML into a System.Drawing.Color. The attributes are
 * applied one by one in document order, each replacing the color built so far, so the last of
 * auto, indexed, rgb or theme wins. tint instead adjusts the current color, so it takes effect
 * only after the attribute that sets the base color. Placed first, it adjusts the WindowText
 * default, which is then replaced. Indexed and theme values are resolved through ColorPalette.
 */
using System;
using System.Xml;
using System.Drawing;

namespace Docs.Excel
{
    class XmlColor
    {
        public static Color GetColor(XmlNode ColorTag)
        {
            // Start value, and also the result of auto, whose attribute value is not read.
            Color _Color = ColorPalette.KnownColor_WindowText;
            short _Indexed;
            byte A, R, G, B;
            short _Theme;
            // A fixed en-US culture makes the tint parse expect a dot as decimal separator
            // whatever the current culture, so -0.25 parses as minus a quarter.
            System.Globalization.CultureInfo _CultureInfo = new System.Globalization.CultureInfo("en-US", false);
            System.Globalization.NumberStyles _NumberStyles = System.Globalization.NumberStyles.Any;
            double _Tint;
            // A color element with no attributes has nothing to read and fails.
            if (ColorTag.Attributes.Count <= 0)
            {
                throw new ExcelDataFormatException("Not found attribute of color which contain data of color.");
            }
            XmlAttributeCollection m_XmlAttributeCollection = ColorTag.Attributes;
            foreach (XmlAttribute _XmlAttribute in m_XmlAttributeCollection)
            {
                switch (_XmlAttribute.Name)
                {
                    case "auto":
                        _Color = ColorPalette.KnownColor_WindowText;
                        break;
                    case "indexed":
                        // indexed and theme must parse as a 16-bit integer; a non-numeric or
                        // out-of-range value throws, and otherwise the palette lookup decides the
                        // color.
                        if (short.TryParse(_XmlAttribute.Value, out _Indexed))
                        {
                            _Color = ColorPalette.GetColorFromIndex(_Indexed);
                        }
                        else
                        {
                            throw new ExcelDataFormatException("Incorrect value of indexed color. Value of indexed color = " + _XmlAttribute.Value + ".");
                        }
                        break;
                    // The rgb length picks the layout: eight hex digits are AARRGGBB, six are
                    // RRGGBB, four and three give one digit per channel, and other lengths give a
                    // single grey value.
                    case "rgb":
                        if (_XmlAttribute.Value.Length == 8)
                        {
                            // Convert.ToByte with base 16 throws FormatException on a non-hex
                            // pair, and that exception is not wrapped.
                            A = Convert.ToByte(_XmlAttribute.Value.Substring(0, 2), 16);
                            R = Convert.ToByte(_XmlAttribute.Value.Substring(2, 2), 16);
                            G = Convert.ToByte(_XmlAttribute.Value.Substring(4, 2), 16);
                            B = Convert.ToByte(_XmlAttribute.Value.Substring(6, 2), 16);
                            _Color = Color.FromArgb(A, R, G, B);
                        }
                        else if (_XmlAttribute.Value.Length == 6)
                        {
                            // Six hex digits are read as RRGGBB, opaque.
                            R = Convert.ToByte(_XmlAttribute.Value.Substring(0, 2), 16);
                            G = Convert.ToByte(_XmlAttribute.Value.Substring(2, 2), 16);
                            B = Convert.ToByte(_XmlAttribute.Value.Substring(4, 2), 16);
                            _Color = Color.FromArgb(R, G, B);
                        }
                        else if (_XmlAttribute.Value.Length == 4)
                        {
                            R = Convert.ToByte(_XmlAttribute.Value.Substring(0, 1), 16);
                            R = (byte)(255 * ((R * 100) / 15) / 100); ;
                            G = Convert.ToByte(_XmlAttribute.Value.Substring(1, 1), 16);
                            G = (byte)(255 * ((G * 100) / 15) / 100);
                            B = Convert.ToByte(_XmlAttribute.Value.Substring(2, 1), 16);
                            B = (byte)(255 * ((B * 100) / 15) / 100);
                            A = Convert.ToByte(_XmlAttribute.Value.Substring(3, 1), 16);
                            A = (byte)(255 * ((A * 100) / 15) / 100);
                            _Color = Color.FromArgb(R, G, B, A);
                        }
                        else if (_XmlAttribute.Value.Length == 3)
                        {
                            // A one-digit channel is stretched to 0..255 through an integer
                            // percentage: digit 8 gives 800/15 = 53, then 255*53/100 = 135. F
                            // gives 100 and so 255, and 0 gives 0.
                            R = Convert.ToByte(_XmlAttribute.Value.Substring(0, 1), 16);
                            R = (byte)(255 * ((R * 100) / 15) / 100);
                            G = Convert.ToByte(_XmlAttribute.Value.Substring(1, 1), 16);
                            G = (byte)(255 * ((G * 100) / 15) / 100);
                            B = Convert.ToByte(_XmlAttribute.Value.Substring(2, 1), 16);
                            B = (byte)(255 * ((B * 100) / 15) / 100);
                            _Color = Color.FromArgb(R, G, B);
                        }
                        else
                        {
                            // A one- or two-digit value sets all four channels alike; for example,
                            // 80 gives alpha, red, green and blue of 128. A value above FF throws
                            // OverflowException.
                            byte shade = Convert.ToByte(_XmlAttribute.Value, 16);
                            _Color = Color.FromArgb(shade, shade, shade, shade);
                        }
                        break;
                    case "theme":
                        if (short.TryParse(_XmlAttribute.Value, out _Theme))
                        {
                            _Color = ColorPalette.GetThemeColor(_Theme);
                        }
                        else
                        {
                            throw new ExcelDataFormatException("Incorrect value of theme color. Value of theme color = " + _XmlAttribute.Value + ".");
                        }
                        break;
                    case "tint":
                        // Tint is applied with ColorPalette.TintCorrection to whatever color the
                        // earlier attributes produced.
                        if (double.TryParse(_XmlAttribute.Value, _NumberStyles, _CultureInfo, out _Tint))
                        {
                            _Color = ColorPalette.TintCorrection(_Color, _Tint);
                        }
                        else
                        {
                            throw new ExcelDataFormatException("Incorrect value of tint color. Value of tint color = " + _XmlAttribute.Value + ".");
                        }
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown attribute of color. Name of unknown attribute - " + _XmlAttribute.Name + ".");
                }
            }
            return _Color;
        }
    }
}
