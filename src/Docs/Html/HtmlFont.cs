using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using Docs.Html.Css;

namespace Docs.Html
{
	/// <summary>
	/// Font of an HTML style. Sizes are in points; px values are taken as points.
	/// </summary>
	internal class HtmlFont
	{
		public string Name;
		public float Size;
		public Color Color;
		public bool Bold;
		public bool Italic;
		public bool Underline;
		public bool Strikeout;
		public bool Subscript;
		public bool Superscript;

		public HtmlFont()
		{
			Name = "Arial";
			Size = 11;
			Color = Color.Black;
		}

		public HtmlFont(HtmlFont prototip)
		{
			Name = prototip.Name;
			Size = prototip.Size;
			Color = prototip.Color;
			Bold = prototip.Bold;
			Italic = prototip.Italic;
			Underline = prototip.Underline;
			Strikeout = prototip.Strikeout;
			Subscript = prototip.Subscript;
			Superscript = prototip.Superscript;
		}

		/// <summary>
		/// Reads the CSS font shorthand: style and weight keywords, then the size (a line height
		/// after '/' is skipped), then the first family name.
		/// </summary>
		public void SetFont(Declaration declaration)
		{
			bool sizeRead = false;
			foreach (Term term in declaration.Expression.Terms)
			{
				if (!sizeRead && term.Type == TypeOfTerm.Number && term.Seperator == null)
				{
					SetSize(term.Value);
					sizeRead = true;
				}
				else if (term.Seperator == '/')
					continue;
				else if (sizeRead)
				{
					Name = term.Value;
					return;
				}
				else
					SetFontStyle(term.Value);
			}
		}

		/// <summary>
		/// Sets the size from a keyword, an HTML size 1-7, a number of pt or px, or em and % of the
		/// current size. Any other value keeps the current size.
		/// </summary>
		public void SetSize(string fontSize)
		{
			fontSize = fontSize.ToLower();
			switch (fontSize)
			{
				case "1":
				case "xx-small":
					Size = 8;
					return;
				case "2":
				case "x-small":
					Size = 10;
					return;
				case "3":
				case "small":
				case "smaller":
					Size = 12;
					return;
				case "4":
				case "medium":
					Size = 16;
					return;
				case "5":
				case "large":
				case "larger":
					Size = 20;
					return;
				case "6":
				case "x-large":
					Size = 24;
					return;
				case "7":
				case "xx-large":
					Size = 36;
					return;
			}
			Match match = Regex.Match(fontSize, @"^([0-9]*\.?[0-9]+)(em|%)?");
			float size;
			if (!match.Success || !float.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out size))
				return;
			if (match.Groups[2].Value == "em")
				size *= Size;
			else if (match.Groups[2].Value == "%")
				size = size * Size / 100;
			Size = size;
		}

		/// <summary>
		/// Reads a font-style or non-numeric font-weight keyword. "normal" clears both italic and
		/// bold.
		/// </summary>
		public void SetFontStyle(string value)
		{
			switch (value.ToLower())
			{
				case "italic":
				case "oblique":
					Italic = true;
					break;
				case "bold":
				case "bolder":
					Bold = true;
					break;
				case "lighter":
					Bold = false;
					break;
				case "normal":
					Italic = false;
					Bold = false;
					break;
			}
		}

		public void SetDecoration(string value)
		{
			switch (value.ToLower())
			{
				case "underline":
					Underline = true;
					break;
				case "line-through":
					Strikeout = true;
					break;
				case "none":
					Underline = false;
					Strikeout = false;
					break;
			}
		}

		public Font ToDrawingFont()
		{
			FontStyle fontStyle = FontStyle.Regular;
			if (Bold) fontStyle |= FontStyle.Bold;
			if (Italic) fontStyle |= FontStyle.Italic;
			if (Underline) fontStyle |= FontStyle.Underline;
			if (Strikeout) fontStyle |= FontStyle.Strikeout;
			return new Font(Name, Size, fontStyle);
		}

		/// <summary>
		/// True when every member has the value the parameterless constructor gives it.
		/// </summary>
		public bool IsDefault
		{
			get
			{
				return Name == "Arial" && Size == 11 && Color == Color.Black && !Bold && !Italic
					&& !Underline && !Strikeout && !Subscript && !Superscript;
			}
		}
	}
}
