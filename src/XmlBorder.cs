/*
 * Holds the border of one cell format: a line style code and a color for each of the left, right,
 * top, bottom and diagonal sides, plus a code for which diagonals are drawn. It is built in one of
 * three ways: by parsing a border element of a styles sheet, by copying the same eleven values
 * from an XF record, or as the empty default. After construction the fields never change.
 * GetTypeLine and GetNameOfTypeLine translate between style names and codes 0 to 13 in both
 * directions, so a parsed border written back by CreateTagBorder keeps its styles. Equality and
 * hashing cover all eleven fields, which lets XmlBorderCollection collapse identical borders into
 * one entry.
 */
using System;
using System.Text;
using System.Xml;

namespace Docs.Excel
{
    class XmlBorder
    {
        /// <summary>
        /// Line style code from 0 (none) to 13, as mapped by GetTypeLine; the other four style
        /// fields use the same codes.
        /// </summary>
        public readonly byte LeftLineStyle;
        public readonly System.Drawing.Color LeftLineColor;
        public readonly byte RightLineStyle;
        public readonly System.Drawing.Color RightLineColor;
        public readonly byte TopLineStyle;
        public readonly System.Drawing.Color TopLineColor;
        public readonly byte BottomLineStyle;
        public readonly System.Drawing.Color BottomLineColor;
        /// <summary>
        /// Which diagonals are drawn: 0 none, 1 down, 2 up, 3 both, as built by GetDiagonal and
        /// read back by CreateTagBorder.
        /// </summary>
        public readonly byte Diagonal;
        public readonly byte DiagonalLineStyle;
        public readonly System.Drawing.Color DiagonalLineColor;

        public XmlBorder(XmlNode Border)
        {
            // Border attributes only decide the diagonal code; with no attributes, no diagonal is
            // drawn.
            if (Border.Attributes.Count > 0)
                this.Diagonal = this.GetDiagonal(Border.Attributes);
            else
                this.Diagonal = 0;
            // Each child sets one side. A side that does not appear keeps style 0 and
            // default(Color), not the ActiveBorder color the other paths use, and a repeated side
            // overwrites the earlier one.
            XmlNodeList m_ChildNodes = Border.ChildNodes;
            foreach (XmlNode _XmlNode in m_ChildNodes)
            {
                switch (_XmlNode.Name)
                {
                    case "left":
                        // The first attribute is read as the style, whatever its name; a side
                        // element with no attributes gets style 0.
                        if (_XmlNode.Attributes.Count > 0)
                            LeftLineStyle = GetTypeLine(_XmlNode.Attributes[0]);
                        else
                            LeftLineStyle = 0;
                        // Only the first child is read, as a color element through
                        // XmlColor.GetColor; a side with no children gets the ActiveBorder
                        // default.
                        if (_XmlNode.HasChildNodes)
                            LeftLineColor = XmlColor.GetColor(_XmlNode.FirstChild);
                        else
                            LeftLineColor = ColorPalette.KnownColor_ActiveBorder;
                        break;
                    case "right":
                        if (_XmlNode.Attributes.Count > 0)
                            RightLineStyle = GetTypeLine(_XmlNode.Attributes[0]);
                        else
                            RightLineStyle = 0;
                        if (_XmlNode.HasChildNodes)
                            RightLineColor = XmlColor.GetColor(_XmlNode.FirstChild);
                        else
                            RightLineColor = ColorPalette.KnownColor_ActiveBorder;
                        break;
                    case "top":
                        if (_XmlNode.Attributes.Count > 0)
                            TopLineStyle = GetTypeLine(_XmlNode.Attributes[0]);
                        else
                            TopLineStyle = 0;
                        if (_XmlNode.HasChildNodes)
                            TopLineColor = XmlColor.GetColor(_XmlNode.FirstChild);
                        else
                            TopLineColor = ColorPalette.KnownColor_ActiveBorder;
                        break;
                    case "bottom":
                        if (_XmlNode.Attributes.Count > 0)
                            BottomLineStyle = GetTypeLine(_XmlNode.Attributes[0]);
                        else
                            BottomLineStyle = 0;
                        if (_XmlNode.HasChildNodes)
                            BottomLineColor = XmlColor.GetColor(_XmlNode.FirstChild);
                        else
                            BottomLineColor = ColorPalette.KnownColor_ActiveBorder;
                        break;
                    case "diagonal":
                        if (_XmlNode.Attributes.Count > 0)
                            DiagonalLineStyle = GetTypeLine(_XmlNode.Attributes[0]);
                        else
                            DiagonalLineStyle = 0;
                        if (_XmlNode.HasChildNodes)
                            DiagonalLineColor = XmlColor.GetColor(_XmlNode.FirstChild);
                        else
                            DiagonalLineColor = ColorPalette.KnownColor_ActiveBorder;
                        break;
                    // Any other child, including a text node whose Name is #text, aborts parsing.
                    default:
                        throw new ExcelDataFormatException("Unknown child elements of border. Name of unknown child elements - " + _XmlNode.Name);
                }
            }
        }

        /// <summary>
        /// Copies the border values of an XF record one to one, so the result can be compared with
        /// other borders and deduplicated.
        /// </summary>
        public XmlBorder(XF Xf)
        {
            this.LeftLineStyle = Xf.LeftLineStyle;
            this.LeftLineColor = Xf.LeftLineColor;
            this.RightLineStyle = Xf.RightLineStyle;
            this.RightLineColor = Xf.RightLineColor;
            this.TopLineStyle = Xf.TopLineStyle;
            this.TopLineColor = Xf.TopLineColor;
            this.BottomLineStyle = Xf.BottomLineStyle;
            this.BottomLineColor = Xf.BottomLineColor;
            this.Diagonal = Xf.Diagonal;
            this.DiagonalLineStyle = Xf.DiagonalLineStyle;
            this.DiagonalLineColor = Xf.DiagonalLineColor;
        }

        /// <summary>
        /// Empty border: every style and the diagonal code are 0 and every color is the
        /// ActiveBorder default; IsStandart is true for exactly these values.
        /// </summary>
        public XmlBorder()
        {
            LeftLineStyle = 0;
            LeftLineColor = ColorPalette.KnownColor_ActiveBorder;
            RightLineStyle = 0;
            RightLineColor = ColorPalette.KnownColor_ActiveBorder;
            TopLineStyle = 0;
            TopLineColor = ColorPalette.KnownColor_ActiveBorder;
            BottomLineStyle = 0;
            BottomLineColor = ColorPalette.KnownColor_ActiveBorder;
            Diagonal = 0;
            DiagonalLineStyle = 0;
            DiagonalLineColor = ColorPalette.KnownColor_ActiveBorder;
        }

        /// <summary>
        /// Maps a style attribute value to its code. The match is case-sensitive, so an unknown
        /// value such as Thin throws, with the attribute and element names in the message.
        /// </summary>
        private byte GetTypeLine(XmlAttribute AttributeStyle)
        {
            string Style = AttributeStyle.Value;
            switch (Style)
            {
                case "dashDot":
                    return 9;
                case "dashDotDot":
                    return 11;
                case "dashed":
                    return 3;
                case "dotted":
                    return 4;
                case "double":
                    return 6;
                case "hair":
                    return 7;
                case "medium":
                    return 2;
                case "mediumDashDot":
                    return 10;
                case "mediumDashDotDot":
                    return 12;
                case "mediumDashed":
                    return 8;
                case "none":
                    return 0;
                case "slantDashDot":
                    return 13;
                case "thick":
                    return 5;
                case "thin":
                    return 1;
                default:
                    throw new ExcelDataFormatException("Incorrect value of " + AttributeStyle.Name + " of " + AttributeStyle.OwnerElement.Name + ".");
            }
        }

        /// <summary>
        /// Combines the two diagonal flags into one code, down as 1 and up as 2, so both give 3.
        /// Only the value "1" sets a flag; "0" or "true" leaves it off. outline is accepted and
        /// ignored, and any other attribute throws.
        /// </summary>
        private byte GetDiagonal(XmlAttributeCollection BorderAttributes)
        {
            bool DiagonalUp = false;
            bool DiagonalDown = false;
            foreach (XmlAttribute _XmlAttribute in BorderAttributes)
            {
                switch (_XmlAttribute.Name)
                {
                    case "outline":
                        break;
                    case "diagonalUp":
                        if (_XmlAttribute.Value == "1")
                            DiagonalUp = true;
                        break;
                    case "diagonalDown":
                        if (_XmlAttribute.Value == "1")
                            DiagonalDown = true;
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown attributes of border. Name of unknown attribute - " + _XmlAttribute.Name);
                }
            }
            if (DiagonalUp && DiagonalDown)
                return 3;
            if (DiagonalUp)
                return 2;
            if (DiagonalDown)
                return 1;
            return 0;
        }

        /// <summary>
        /// Serializes the border as a border element with child elements in the fixed order left,
        /// right, top, bottom, diagonal. A side with style 0 is written as an empty element with no
        /// color; other sides carry their style name and a color element.
        /// </summary>
        public string CreateTagBorder()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<border");
            // The diagonal code is split back into the two attributes GetDiagonal reads; for
            // example, 3 writes both diagonalDown and diagonalUp.
            if (Diagonal == 1 || Diagonal == 3) result.Append(" diagonalDown=\"1\"");
            if (Diagonal == 2 || Diagonal == 3) result.Append(" diagonalUp=\"1\"");
            result.Append(">");
            if (LeftLineStyle != 0)
            {
                // The color is written as the hex of its 32-bit ARGB value, and a color named
                // ActiveBorder is written as black, FF000000. An opaque red gives FFFF0000, while
                // a color with alpha below 16 loses its leading zeros; for example, red with alpha
                // 0 gives FF0000.
                result.Append("<left style=\"" + this.GetNameOfTypeLine(LeftLineStyle) + "\"><color rgb=\"");
                if (LeftLineColor.Name == "ActiveBorder") result.Append(System.Drawing.Color.Black.ToArgb().ToString("X") + "\" />");
                else result.Append(LeftLineColor.ToArgb().ToString("X") + "\" />");
                result.Append("</left>");
            }
            else result.Append("<left />");
            if (RightLineStyle != 0)
            {
                result.Append("<right style=\"" + this.GetNameOfTypeLine(RightLineStyle) + "\"><color rgb=\"");
                if (RightLineColor.Name == "ActiveBorder") result.Append(System.Drawing.Color.Black.ToArgb().ToString("X") + "\" />");
                else result.Append(RightLineColor.ToArgb().ToString("X") + "\" />");
                result.Append("</right>");
            }
            else result.Append("<right />");
            if (TopLineStyle != 0)
            {
                result.Append("<top style=\"" + this.GetNameOfTypeLine(TopLineStyle) + "\"><color rgb=\"");
                if (TopLineColor.Name == "ActiveBorder") result.Append(System.Drawing.Color.Black.ToArgb().ToString("X") + "\" />");
                else result.Append(TopLineColor.ToArgb().ToString("X") + "\" />");
                result.Append("</top>");
            }
            else result.Append("<top />");
            if (BottomLineStyle != 0)
            {
                result.Append("<bottom style=\"" + this.GetNameOfTypeLine(BottomLineStyle) + "\"><color rgb=\"");
                if (BottomLineColor.Name == "ActiveBorder") result.Append(System.Drawing.Color.Black.ToArgb().ToString("X") + "\" />");
                else result.Append(BottomLineColor.ToArgb().ToString("X") + "\" />");
                result.Append("</bottom>");
            }
            else result.Append("<bottom />");
            if (DiagonalLineStyle != 0)
            {
                result.Append("<diagonal style=\"" + this.GetNameOfTypeLine(DiagonalLineStyle) + "\"><color rgb=\"");
                if (DiagonalLineColor.Name == "ActiveBorder") result.Append(System.Drawing.Color.Black.ToArgb().ToString("X") + "\" />");
                else result.Append(DiagonalLineColor.ToArgb().ToString("X") + "\" />");
                result.Append("</diagonal>");
            }
            else result.Append("<diagonal />");
            result.Append("</border>");
            return result.ToString();
        }

        /// <summary>
        /// Inverse of GetTypeLine, turning a code back into its style name; a code above 13 throws.
        /// CreateTagBorder never passes 0, because it writes unstyled sides as empty elements.
        /// </summary>
        private string GetNameOfTypeLine(byte TypeLine)
        {
            switch (TypeLine)
            {
                case 9:
                    return "dashDot";
                case 11:
                    return "dashDotDot";
                case 3:
                    return "dashed";
                case 4:
                    return "dotted";
                case 6:
                    return "double";
                case 7:
                    return "hair";
                case 2:
                    return "medium";
                case 10:
                    return "mediumDashDot";
                case 12:
                    return "mediumDashDotDot";
                case 8:
                    return "mediumDashed";
                case 0:
                    return "none";
                case 13:
                    return "slantDashDot";
                case 5:
                    return "thick";
                case 1:
                    return "thin";
                default:
                    throw new ExcelDataFormatException("Incorrect value of line type. Value = " + TypeLine + ".");
            }
        }

        /// <summary>
        /// True only when every field holds the value set by the parameterless constructor, so no
        /// side or diagonal has a line style; XmlBorderCollection maps such borders to index 0.
        /// </summary>
        public bool IsStandart
        {
            get
            {
                if (LeftLineStyle != 0) return false;
                if (LeftLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                if (RightLineStyle != 0) return false;
                if (RightLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                if (TopLineStyle != 0) return false;
                if (TopLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                if (BottomLineStyle != 0) return false;
                if (BottomLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                if (Diagonal != 0) return false;
                if (DiagonalLineStyle != 0) return false;
                if (DiagonalLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                return true;
            }
        }

        /// <summary>
        /// Compares all eleven fields. The same instance or two nulls are equal, and exactly one
        /// null is unequal. Colors are compared with Color's own operator, which also compares how
        /// the color was made, so a named color and an ARGB color with the same channels differ.
        /// </summary>
        public static bool operator == (XmlBorder lhs, XmlBorder rhs)
        {
            if (ReferenceEquals(lhs, rhs))
                return true;
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return false;
            if (lhs.BottomLineColor != rhs.BottomLineColor)
                return false;
            if (lhs.BottomLineStyle != rhs.BottomLineStyle)
                return false;
            if (lhs.Diagonal != rhs.Diagonal)
                return false;
            if (lhs.DiagonalLineColor != rhs.DiagonalLineColor)
                return false;
            if (lhs.DiagonalLineStyle != rhs.DiagonalLineStyle)
                return false;
            if (lhs.LeftLineColor != rhs.LeftLineColor)
                return false;
            if (lhs.LeftLineStyle != rhs.LeftLineStyle)
                return false;
            if (lhs.RightLineColor != rhs.RightLineColor)
                return false;
            if (lhs.RightLineStyle != rhs.RightLineStyle)
                return false;
            if (lhs.TopLineColor != rhs.TopLineColor)
                return false;
            if (lhs.TopLineStyle != rhs.TopLineStyle)
                return false;
            return true;
        }

        /// <summary>
        /// Defined through == so the two operators always agree.
        /// </summary>
        public static bool operator !=(XmlBorder lhs, XmlBorder rhs)
        {
            if (lhs == rhs) return false;
            return true;
        }

        /// <summary>
        /// Casting an object that is not an XmlBorder throws, and the catch returns false. A null
        /// obj casts to null and then compares unequal, since this is never null.
        /// </summary>
        public override bool Equals(object obj)
        {
            XmlBorder m_XmlBorder;
            try
            {
                m_XmlBorder = (XmlBorder)obj;
            }
            catch (Exception)
            {
                return false;
            }
            return (this == m_XmlBorder);
        }

        /// <summary>
        /// Hashes the same eleven fields that == compares, so equal borders hash alike;
        /// HashCode.Combine takes at most eight values, hence the nested call.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(HashCode.Combine(LeftLineStyle, LeftLineColor, RightLineStyle, RightLineColor, TopLineStyle, TopLineColor, BottomLineStyle, BottomLineColor),
                Diagonal, DiagonalLineStyle, DiagonalLineColor);
        }
    }
}
