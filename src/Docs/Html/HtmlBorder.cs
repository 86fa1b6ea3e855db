using System;
using System.Drawing;
using System.Text.RegularExpressions;
using Docs.Excel.Converting;
using Docs.Html.Css;

namespace Docs.Html
{
	/// <summary>
	/// One side of the border of an HTML style: a GridBorder that also reads attribute and inline
	/// style values.
	/// </summary>
	internal class HtmlBorder : GridBorder
	{
		static readonly string[] typesOfLine = { "none", "hidden", "dotted", "dashed", "solid", "double", "groove", "ridge", "inset", "outset" };
		static readonly string[] typesOfWidth = { "thin", "medium", "thick" };

		public HtmlBorder()
		{
		}

		public HtmlBorder(HtmlBorder prototip)
			: base(prototip)
		{
		}

		public void SetGridBorder(string[] values)
		{
			foreach (string value in values)
				SetGridBorder(value);
		}

		/// <summary>
		/// Reads an attribute or inline style value, whose spaces may have been removed
		/// ("1pxsolidred"): a hex or rgb() colour, a width, a style and a width keyword are taken
		/// out, and what remains is read as a colour name. A bare number above 0 (the HTML border
		/// attribute) also makes a borderless side solid.
		/// </summary>
		public void SetGridBorder(string value)
		{
			value = value.ToLower();
			Match match = Regex.Match(value, @"#([0-9a-f]{6}|[0-9a-f]{3})|rgba?\([^)]*\)");
			if (match.Success)
			{
				Color = ColorConverter.GetColor(match.Value);
				value = value.Remove(match.Index, match.Length);
			}
			match = Regex.Match(value, @"[0-9]*\.?[0-9]+(px|pt|em)?");
			if (match.Success)
			{
				Width = GetBorderWidth(match.Value);
				if (match.Value == value && match.Groups[1].Value == "" && Width > 0 && Style == EBorderStyle.None)
					Style = EBorderStyle.Solid;
				value = value.Remove(match.Index, match.Length);
			}
			foreach (string keyword in typesOfLine)
				value = TakeKeyword(value, keyword);
			// Width keywords are taken only when the rest is not a colour, as in "mediumblue".
			bool isColor;
			Color color = ColorConverter.GetColor(value, out isColor);
			if (!isColor)
			{
				foreach (string keyword in typesOfWidth)
					value = TakeKeyword(value, keyword);
				color = ColorConverter.GetColor(value, out isColor);
			}
			if (isColor)
				Color = color;
		}

		string TakeKeyword(string value, string keyword)
		{
			int index = value.IndexOf(keyword, StringComparison.Ordinal);
			if (index < 0)
				return value;
			SetKeyword(keyword);
			return value.Remove(index, keyword.Length);
		}

		void SetKeyword(string keyword)
		{
			int index = Array.IndexOf(typesOfLine, keyword);
			if (index >= 0)
				Style = (EBorderStyle)index;
			index = Array.IndexOf(typesOfWidth, keyword);
			if (index >= 0)
				Width = index + 1;
		}

		/// <summary>
		/// The leading whole number of a width such as "2px"; 0 when there is none.
		/// </summary>
		static int GetBorderWidth(string value)
		{
			int width;
			int.TryParse(Regex.Match(value, @"^[0-9]+").Value, out width);
			return width;
		}

		public bool IsDefault
		{
			get { return Style == EBorderStyle.None && Width == 0 && Color == Color.Black; }
		}
	}
}
