/*
 * Keeps the table of borders that cell formats refer to by position. It is filled in one of two
 * ways: by reading the first count border children of a borders element, or by collecting the
 * borders of an XF table. In the second case it keeps one copy of each distinct border and writes
 * each XF's position in the table back into its IndBorder.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel
{
    class XmlBorderCollection
    {
        private XmlBorder[] BorderList;

        public XmlBorderCollection()
        {
            BorderList = new XmlBorder[0];
        }

        public XmlBorderCollection(XmlNode XmlBorders)
        {
            int Count = 0;
            XmlAttribute m_XmlAttribute = XmlBorders.Attributes["count"];
            if (m_XmlAttribute == null)
                throw new ExcelDataFormatException("Not found \"count\" attribute of borders.");
            // Convert.ToInt32 throws on a non-numeric count. A count between 0 and the number of
            // children is accepted, and any children past it are not read.
            Count = Convert.ToInt32(m_XmlAttribute.Value);
            XmlNodeList m_BorderList = XmlBorders.ChildNodes;
            if (Count < 0 || Count > m_BorderList.Count)
                throw new ExcelDataFormatException("Incorrect value of \"count\" attribute of borders. Value = " + m_XmlAttribute.Value + ".");
            BorderList = new XmlBorder[Count];
            for (int i = 0; i < Count; ++i)
            {
                if (m_BorderList[i].Name != "border")
                {
                    throw new ExcelDataFormatException("Unknown child elements of borders. Name of unknown child elements - " + m_BorderList[i].Name);
                }
                BorderList[i] = new XmlBorder(m_BorderList[i]);
            }
        }

        public XmlBorderCollection(XFCollection XfTable)
        {
            XmlBorder _XmlBorder;
            List<XmlBorder> listXmlBorder = new List<XmlBorder>();
            // Slot 0 always holds the empty border, and every XF whose border IsStandart points to
            // it. A non-standard border never equals it, so Contains never matches slot 0.
            listXmlBorder.Add(new XmlBorder());
            for (short i = 0; i < XfTable.Count; ++i)
            {
                _XmlBorder = new XmlBorder(XfTable[i]);
                if (!_XmlBorder.IsStandart)
                {
                    // Contains uses Equals, so an equal border already in the list is reused by
                    // scanning for its position. Example: if XF 1 and XF 2 both have a thin left
                    // line, XF 1 adds it at 1 and XF 2 also gets IndBorder 1.
                    if (listXmlBorder.Contains(_XmlBorder))
                    {
                        for (int j = 0; j < listXmlBorder.Count; ++j)
                        {
                            if (listXmlBorder[j] == _XmlBorder)
                            {
                                XfTable[i].IndBorder = j;
                                break;
                            }
                        }
                    }
                    else
                    {
                        listXmlBorder.Add(_XmlBorder);
                        XfTable[i].IndBorder = listXmlBorder.Count - 1;
                    }
                }
                else
                {
                    XfTable[i].IndBorder = 0;
                }
            }
            BorderList = new XmlBorder[listXmlBorder.Count];
            for (int k = 0; k < listXmlBorder.Count; ++k)
            {
                BorderList[k] = listXmlBorder[k];
            }
        }

        public XmlBorder this[int Index]
        {
            get
            {
                return BorderList[Index];
            }
        }

        public int Count
        {
            get
            {
                return BorderList.Length;
            }
        }
    }
}
