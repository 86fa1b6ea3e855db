/*
 * Reads the cellStyleXfs element into an array of XF records that callers look up by position.
 * Each of the first count xf children is built with the font, format, border and fill collections
 * passed in, so those must be read before this one. A missing or out-of-range count, or a child
 * not named xf, throws ExcelDataFormatException.
 */
using System;
using System.Xml;

namespace Docs.Excel
{
    class XmlCellStyleXFCollection
    {
        private XF[] CellStyleXFList;

        public XmlCellStyleXFCollection()
        {
            CellStyleXFList = new XF[0];
        }

        public XmlCellStyleXFCollection(XmlNode CellStyleXFs, ExcelCellFontCollection Fonts, FormatCollection Formats, XmlBorderCollection XmlBorders, XmlFillCollection XmlFills)
        {
            int Count = 0;
            XmlAttribute m_XmlAttribute = CellStyleXFs.Attributes["count"];
            if (m_XmlAttribute == null)
                throw new ExcelDataFormatException("Not found \"count\" attribute of cellStyleXFs.");
            Count = Convert.ToInt32(m_XmlAttribute.Value);
            XmlNodeList m_CellStyleXFList = CellStyleXFs.ChildNodes;
            if (Count < 0 || Count > m_CellStyleXFList.Count)
                throw new ExcelDataFormatException("Incorrect value of \"count\" attribute of cellStyleXfs. Value = " + m_XmlAttribute.Value + ".");
            CellStyleXFList = new XF[Count];
            for (int i = 0; i < Count; ++i)
            {
                if (m_CellStyleXFList[i].Name != "xf")
                {
                    throw new ExcelDataFormatException("Unknown child elements of cellStyleXfs. Name of unknown child elements - " + m_CellStyleXFList[i].Name);
                }
                CellStyleXFList[i] = new XF(m_CellStyleXFList[i], Fonts, Formats, XmlBorders, XmlFills);
            }
        }

        /// <summary>
        /// Index is the position among the xf children; outside 0 to count minus 1 the array access
        /// throws.
        /// </summary>
        public XF this[int Index]
        {
            get
            {
                return CellStyleXFList[Index];
            }
        }
    }
}
