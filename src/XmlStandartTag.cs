/*
 * Builds default style elements in the SpreadsheetML main namespace. These are a patternFill of
 * type none, a font with size 11, opaque black color FF000000, name Calibri, family and charset
 * values, and a border with empty left, right, top, bottom and diagonal children. Each call
 * creates new elements owned by ParentDocument but not inserted, so the caller must append them.
 */
using System.Xml;

namespace Docs.Excel
{
    internal class XmlStandartTag
    {
        public static XmlElement XmlStandartPatternFill(XmlDocument ParentDocument)
        {
            // Matches what XmlFill writes for a standard fill: patternType none with no color
            // children.
            XmlElement FillsNode = ParentDocument.CreateElement("patternFill", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            FillsNode.SetAttribute("patternType", "none");
            return FillsNode;
        }
        public static XmlElement XmlStandartFont(XmlDocument ParentDocument)
        {
            XmlElement Font = ParentDocument.CreateElement("font", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");

            // Children are appended in the order sz, color, name, family, charset, which is the
            // order they appear in the output.
            XmlElement Sz = ParentDocument.CreateElement("sz", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Sz.SetAttribute("val", "11");
            Font.AppendChild(Sz);

            XmlElement Color = ParentDocument.CreateElement("color", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Color.SetAttribute("rgb", "FF000000");
            Font.AppendChild(Color);

            XmlElement Name = ParentDocument.CreateElement("name", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Name.SetAttribute("val", "Calibri");
            Font.AppendChild(Name);

            XmlElement Family = ParentDocument.CreateElement("family", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Family.SetAttribute("val", "2");
            Font.AppendChild(Family);

            XmlElement Charset = ParentDocument.CreateElement("charset", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Charset.SetAttribute("val", "204");
            Font.AppendChild(Charset);

            return Font;
        }
        public static XmlElement XmlStandartBorder(XmlDocument ParentDocument)
        {
            // The five children carry no attributes and are appended in left, right, top, bottom,
            // diagonal order.
            XmlElement Border = ParentDocument.CreateElement("border", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");

            //
            // Left 
            XmlElement BorderLeft = ParentDocument.CreateElement("left", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Border.AppendChild(BorderLeft);

            //
            // Right
            XmlElement BorderRight = ParentDocument.CreateElement("right", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Border.AppendChild(BorderRight);

            //
            // Top
            XmlElement BorderTop = ParentDocument.CreateElement("top", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Border.AppendChild(BorderTop);

            //
            // Bottom
            XmlElement BorderBottom = ParentDocument.CreateElement("bottom", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Border.AppendChild(BorderBottom);

            // 
            // Diagonal
            XmlElement BorderDiagonal = ParentDocument.CreateElement("diagonal", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Border.AppendChild(BorderDiagonal);

            return Border;

        }

    }
}
