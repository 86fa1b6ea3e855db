/*
 * Reads a patternFill element into a fill code and two colors for XmlFill. Defaults are set first:
 * code 0 with the foreground and background that XmlFill.IsStandart treats as standard. The
 * patternType attribute, if present, then sets the code through SetFillPattern, and fgColor and
 * bgColor children replace the colors. Any other child or unknown pattern name throws
 * ExcelDataFormatException after Debug.Fail, which acts only in debug builds.
 */
using System.Xml;
using System.Drawing;
using System.Diagnostics;

namespace Docs.Excel
{
    internal struct XmlPatternFill
    {
        public readonly byte FillType;
        public readonly Color BackgroundColor;
        public readonly Color ForegroundColor;

        public XmlPatternFill(XmlNode Fills)
        {

            FillType = 0;
            ForegroundColor = ColorPalette.KnownColor_ActiveBorder;
            BackgroundColor = ColorPalette.KnownColor_Window;

            // Fills is the fill element and FillTag its patternFill child, which is read only when
            // children exist.
            XmlNode FillTag = Fills.FirstChild;

            if (Fills.HasChildNodes)
            {
                // The pattern type is taken from the patternType attribute; without it there is no
                // pattern.
                if (FillTag.Attributes["patternType"] != null)
                    FillType = SetFillPattern(FillTag.Attributes["patternType"]);

                XmlNodeList FillChildNodes = FillTag.ChildNodes;
                foreach (XmlNode FillChildNode in FillChildNodes)
                {
                    switch (FillChildNode.Name)
                    {
                        case ("fgColor"):
                            ForegroundColor = XmlColor.GetColor(FillChildNode);
                            // The continue moves on to the next child, so a later fgColor or
                            // bgColor overwrites an earlier one.
                            continue;
                        case ("bgColor"):
                            BackgroundColor = XmlColor.GetColor(FillChildNode);
                            continue;
                        default:
                            Debug.Fail("Unknown child elements of fills. Name of unknown child elements - " + FillChildNode.Name);
                            throw new ExcelDataFormatException("Unknown child elements of fills. Name of unknown child elements - " + FillChildNode.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of XmlFill.GetPatternFill. Here gray0625 and gray125 are written in decimal as
        /// 18 and 17, equal to 0x12 and 0x11.
        /// </summary>
        private byte SetFillPattern(XmlAttribute AttributePatternFill)
        {
            switch (AttributePatternFill.Value)
            {
                case ("darkDown"):
                    return (0x07);
                case ("darkGray"):
                    return (0x03);
                case ("darkGrid"):
                    return (0x09);
                case ("darkHorizontal"):
                    return (0x05);
                case ("darkTrellis"):
                    return (0x0A);
                case ("darkUp"):
                    return (0x08);
                case ("darkVertical"):
                    return (0x06);
                case ("gray0625"):
                    return (18);
                case ("gray125"):
                    return (17);
                case ("lightDown"):
                    return (0x0D);
                case ("lightGray"):
                    return (0x04);
                case ("lightGrid"):
                    return (0x0F);
                case ("lightTrellis"):
                    return (0x10);
                case ("lightHorizontal"):
                    return (0x0B);
                case ("lightUp"):
                    return (0x0E);
                case ("lightVertical"):
                    return (0x0C);
                case ("mediumGray"):
                    return (0x02);
                case ("none"):
                    return (0x00);
                case ("solid"):
                    return (0x01);
                default:
                    Debug.Fail("Unknown value of \"patternFill\" attribute. Value = " + AttributePatternFill.Value + ".");
                    throw new ExcelDataFormatException("Unknown value of \"patternFill\" attribute. Value = " + AttributePatternFill.Value + ".");
            }
        }
    }
}
