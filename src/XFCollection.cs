using System;
using System.Collections;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Represents collection of XF.
    /// </summary>
    internal class XFCollection
    {
        /// <summary>
        /// Position in this list is the XF index that cells refer to, so entries must stay in load
        /// order and are never removed.
        /// </summary>
        private ArrayList XfTable;

        /// <summary>
        /// XF collection constructor.
        /// </summary>
		public XFCollection()
		{
            XfTable = new ArrayList();
		}

        /// <summary>
        /// Adds XF to the end of the collection of XF.
        /// </summary>
        /// <param name="NewXF">XF.</param>
        public void AddXF(XF NewXF)
        {
            XfTable.Add(NewXF);
        }

        /// <summary>
        /// Addes XF from element "cellXfs".
        /// </summary>
        /// <param name="XmlCellXfs">Node with name "cellXfs".</param>
        /// <param name="Fonts">Fonts collection.</param>
        /// <param name="Formats">Format collection.</param>
        internal void AddXmlCellXfs(XmlNode XmlCellXfs, ExcelCellFontCollection Fonts, FormatCollection Formats, XmlBorderCollection XmlBorders, XmlFillCollection XmlFills, Docs.Excel.ExcelWorkbook parentWorkbook)
        {
            XmlAttribute attCount = XmlCellXfs.Attributes["count"];

            if (attCount == null) throw new ExcelDataFormatException("Not found \"count\" attribute of cellXfs.");

            int count;
            if (!(int.TryParse(attCount.Value, out count))) throw new ExcelDataFormatException("Incorrect value of count attribute of cellXfs. Value of count attribute = \"" + attCount.Value + "\".");
                        
            // Progress budget of 12 units for this stage, paid in one step per 10 XFs. For count
            // 45, count / 10 is 4 by integer division, so step is 3 and 4 steps report 12 in
            // total.
            float step = 12f;
            // For count up to 10 no step is ever reported, because the trigger needs ten processed
            // records.
            if (count > 10)
                step = 12f / (count / 10);

            XmlNodeList XmlXfs = XmlCellXfs.ChildNodes;
            
            // Walks count entries, not ChildNodes.Count, so extra children are ignored; fewer
            // children than count is a format error.
            if (count > XmlXfs.Count) throw new ExcelDataFormatException("Value of count attribute of cellXfs does not match the number of child elements. Value of count attribute = \"" + attCount.Value + "\".");
            for (int i = 0; i < count; i++)
            {
                if (XmlXfs[i].Name != "xf") throw new ExcelDataFormatException("Unknown child elements of cellXfs. Name of unknown child elements - \"" + XmlXfs[i].Name + "\".");
                
                XfTable.Add(new XF(XmlXfs[i], Fonts, Formats, XmlBorders, XmlFills));

                if ((i+1) % 10 == 0)
                {
                    parentWorkbook.OnProgress(step);
                }

            }
        }

        #region XFCollection NewMethod

        /// <summary>
        /// Indexer by XFCollection object.
        /// </summary>
        /// <param name="Index">Index of XF.</param>
        /// <returns>XF.</returns>
        public XF this[int Index]
        {
            get
            {
                return (XF)XfTable[Index];
            }
            set
            {
                XfTable[Index] = value;
            }
        }

        /// <summary>
        /// Return's count of XFCollection object.
        /// </summary>
        public int Count
        {
            get
            {
                return XfTable.Count;
            }
        }
        /// <summary>
        /// Returns index of specify XF.
        /// </summary>
        /// <param name="Xf">XF.</param>
        /// <returns>Index of specify XF.</returns>
        public int GetIndex(XF Xf)
        {
            int index = -1;
            for (int i = 0; i < XfTable.Count; i++)
            {
                // Compares references unless XF overloads ==, and returns the first match, or -1
                // when none.
                if ((XF)XfTable[i] == Xf)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        #endregion

        public void WriteTo(WorkbookWriter writer)
        {
            // Records are written in list order, which keeps each XF at the index cells were
            // given.
            foreach (XF xf in XfTable)
                new XFRecord(xf).WriteTo(writer);
        }
    }
}
