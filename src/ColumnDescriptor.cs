/*
 * Keeps one worksheet column's index, width, hidden and best-fit flags, style and the cells that
 * use it, and writes them as an XML col tag covering a column range.
 */
using System.Collections.Generic;
using System.Text;
using System.Globalization;
namespace Docs.Excel
{
	internal class ColumnDescriptor
	{
		public int ColumnIndex;
		public int ColumnWidth;
		public int Hidden;
		public int bestFit;
		public BasicExcelCellStyle ColumnStyle;
		public List<BasicExcelCell> UsedInCell;
		public ColumnDescriptor(int index, int width, int hidden,BasicExcelCellStyle Style)
		{
			ColumnIndex = index;
			ColumnWidth = width;		
			Hidden = hidden;
			ColumnStyle = Style;
			bestFit = 0;
			UsedInCell = new List<BasicExcelCell>();
		}
		public string CreateColTag(int MinInd, int MaxInd)
		{
			CultureInfo nfi = new CultureInfo("en-US", false);
			StringBuilder strbuilder = new StringBuilder();
			// Indexes are zero-based here but one-based in the tag, so MinInd 0 gives min="1".
			strbuilder.Append("<col min=\"" + (MinInd + 1).ToString() + "\" ");
			strbuilder.Append("max=\"" + (MaxInd + 1).ToString() + "\" ");
			// Width is kept in 1/256 units, so 2560 gives width="10"; en-US formatting keeps a dot
			// as the decimal separator.
			strbuilder.Append("width=\"" + (ColumnWidth / (float)256).ToString(nfi) + "\" ");
			// A style index of 0 leaves the style attribute out.
			if (ColumnStyle.IndXF != 0)
			{
				strbuilder.Append("style=\"" + ColumnStyle.IndXF.ToString() + "\" ");
			}
			if (Hidden == 1)
			{
				strbuilder.Append("hidden=\"1\" ");
			}
			if (bestFit == 1)
			{
				strbuilder.Append("bestFit=\"1\" ");
			}
			strbuilder.Append("customWidth=\"1\" />");
			return strbuilder.ToString();


		}
	}
}
