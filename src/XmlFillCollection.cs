using System;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel
{
	#region XmlFillCollection
	/// <summary>
	/// Collection fills of Excel cell
	/// </summary>
	internal class XmlFillCollection
	{
		private XmlFill[] XmlFillList;
		/// <summary>
		/// Default constructor
		/// </summary>
		public XmlFillCollection()
		{
			XmlFillList = new XmlFill[0];
		}

		/// <summary>
		/// Xml constructor
		/// </summary>
		/// <param name="XmlFillsTag">Xml fills tag</param>
		public XmlFillCollection(XmlNode XmlFillsTag)
		{
			XmlAttribute attrCount = XmlFillsTag.Attributes["count"];
			if (attrCount == null)
			{
				throw new ExcelDataFormatException("Not found \"count\" attribute of fills.");
			}
            // Convert.ToInt32 throws if the count is not numeric.
            int count = Convert.ToInt32(attrCount.Value);
			XmlNodeList childNodes = XmlFillsTag.ChildNodes;
			// Only the first count children are read and extra children are ignored. A count of
			// zero gives an empty collection.
			if (count < 0 || count > childNodes.Count)
			{
				throw new ExcelDataFormatException("Value of \"count\" attribute of fills does not match the number of child elements.");
			}
            XmlFillList = new XmlFill[count];
            for (int i = 0; i < count; i++)
			{
				if (childNodes[i].Name != "fill") {
					throw new ExcelDataFormatException("Unknown child elements of numFmts. Name of unknown child elements - " + childNodes[i].Name);
				}
                XmlFillList[i] = new XmlFill(childNodes[i]);
			}
		}

		/// <summary>
		/// Construct on fill colletion of XF – records
		/// </summary>
		/// <param name="XfTable">table of XF - records (XFCollection)</param>
		public XmlFillCollection(XFCollection XfTable)
		{
			// Rewrites IndPatternFill on every XF record, so the table is changed in place.
			XmlFill xmlFill;
			List<XmlFill> listXmlFill = new List<XmlFill>();
			// Indexes 0 and 1 are always taken by these two fills, so the first fill built from a
			// record gets index 2.
			listXmlFill.Add(new XmlFill( 0x00, ColorPalette.KnownColor_Window, ColorPalette.KnownColor_ActiveBorder));
			listXmlFill.Add(new XmlFill( 0x11, ColorPalette.KnownColor_Window, ColorPalette.KnownColor_ActiveBorder));

			//перебираем XF записи, для них будем создавать заливки 
			for (int i = 0; i < XfTable.Count; i++)
			{
				xmlFill = new XmlFill(XfTable[i]);
				//если залвка нестандартна (не попала под конструктор по индексу)
				if (!xmlFill.IsStandart) {
					//если имеется такая же заливка
					if (listXmlFill.Contains(xmlFill)) {
						//нахолим её индекс и проставляем его в XF
						for (int j = 0; j < listXmlFill.Count; j++) {
							if (listXmlFill[j] == xmlFill) {
								XfTable[i].IndPatternFill = j;
								break;
							}
						}

					} else {
						//иначе добавляем новый
						listXmlFill.Add(xmlFill);
						XfTable[i].IndPatternFill = listXmlFill.Count - 1;
					}

				} else {
					// Standard fills all point to the first entry.
					XfTable[i].IndPatternFill = 0;
				}
			}
			XmlFillList = new XmlFill[listXmlFill.Count];
			for (int j = 0; j < listXmlFill.Count; j++) {
				XmlFillList[j] = listXmlFill[j];
			}

		}

		/// <summary>
		/// Get fill by index
		/// </summary>
		/// <param name="Index">index</param>
		/// <returns></returns>
        public XmlFill this[int Index]
		{
			get
			{
                return XmlFillList[Index];
			}
		}

		/// <summary>
		/// Number of fills
		/// </summary>
		public int Count
		{
			get
			{
                return XmlFillList.Length;
			}
		}

	}
	#endregion
}
