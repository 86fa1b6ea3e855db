using System.Collections.Generic;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// The text of a cell as runs of text, each with its own font.
    /// </summary>
    public class RichTextString
    {
        internal List<RichTextRun> RichString;
        private BasicExcelCell ParentCell;
        /// <summary>
        /// Text of a plain string, which has no runs.
        /// </summary>
        private string PlainText;

        internal RichTextString(BasicExcelCell Parent)
        {
            RichString = new List<RichTextRun>();
            ParentCell = Parent;
        }

        internal RichTextString(List<RichTextRun> Runs, BasicExcelCell Parent)
            : this(Parent)
        {
            // A copy, so that clearing this string leaves the shared string table unchanged.
            RichString.AddRange(Runs);
        }

        internal RichTextString(string Text, BasicExcelCell Parent)
            : this(Parent)
        {
            PlainText = Text;
        }

        /// <summary>
        /// Adds a run of text with its font; the cell then holds the whole text.
        /// </summary>
        public void Add(string Text, ExcelCellFont Font)
        {
            RichString.Add(new RichTextRun(Text, Font));
            if (ParentCell != null)
            {
                ParentCell._Value = ToString();
                ParentCell.CellType = TypeOfCells.LabelSST;
            }
        }

        /// <summary>
        /// Removes all runs.
        /// </summary>
        internal void Clear()
        {
            RichString.Clear();
            PlainText = null;
        }

        internal int Count
        {
            get { return RichString.Count; }
        }

        internal bool IsRichString
        {
            get { return RichString.Count > 0; }
        }

        /// <summary>
        /// Returns the text of all runs.
        /// </summary>
        public override string ToString()
        {
            if (RichString.Count == 0)
                return PlainText ?? "";
            StringBuilder text = new StringBuilder();
            foreach (RichTextRun run in RichString)
                text.Append(run._RichString);
            return text.ToString();
        }
    }
}
