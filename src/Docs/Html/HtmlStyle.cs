/*
 * Builds the visual style of an HTML node (four borders, a font, alignment, background, and width
 * and height text) from CSS declarations and from the owning tag's name and attributes. A style
 * starts from fixed defaults or from a prototype style. SetStyle(List<Declaration>) then applies
 * the parsed declarations in list order and finally calls SetStyle(), which applies the tag name
 * and then each attribute, so tag and attribute values come last and can overwrite declared ones.
 * GetWidth and GetHeight turn the stored size text into pixels against an available size.
 * IsDefault reports whether every member still equals the one-argument constructor's defaults.
 */
using System;
using System.Collections.Generic;
using Docs.Html.Css;
using System.Text.RegularExpressions;
using System.Drawing;

namespace Docs.Html
{
	/// <summary>
	/// HtmlStyle gather and expose attributes of a Html grid
	/// </summary>
	/// <remarks>There is no fall back for HAlignment, BorderLeft, BorderRigth, BorderTop, BorderBottom,
	/// because grid default don't provide this style. But still they are located here for further use.
	/// </remarks>
	internal class HtmlStyle
	{
		/// <summary>
		/// The node whose tag name and attributes SetStyle() reads; it must be an HtmlTag when that
		/// method runs.
		/// </summary>
		public HtmlNode Owner;
		/// <summary>
		/// Each side is its own HtmlBorder so the 1 to 4 value shorthands in SetStyle can give
		/// sides different values.
		/// </summary>
		public HtmlBorder BorderLeft;
		public HtmlBorder BorderRight;
		public HtmlBorder BorderTop;
		public HtmlBorder BorderBottom;

		/// <summary>
		/// Takes font-family, size, weight, style, decoration and colour, and also the sub/sup
		/// flags set by tags and by vertical-align.
		/// </summary>
		public HtmlFont GridFont;
		public EHorizontalAlignment HAlignment;
		public EVericalAlignment VAlignment;
		public Color Background;

		/// <summary>
		/// Raw size text such as "50%" or "120px", parsed only when GetWidth or GetHeight is
		/// called; empty means unset and makes GetSize return -1.
		/// </summary>
		public string Width;
		public string Height;

		/// <summary>
		/// These defaults are exactly the values IsDefault compares against, so a change here needs
		/// the same change there.
		/// </summary>
		public HtmlStyle(HtmlNode Owner)
		{
			this.Owner = Owner;
			this.BorderLeft = new HtmlBorder();
			this.BorderRight = new HtmlBorder();
			this.BorderTop = new HtmlBorder();
			this.BorderBottom = new HtmlBorder();

			this.GridFont = new HtmlFont();

			this.HAlignment = EHorizontalAlignment.Left;
			this.VAlignment = EVericalAlignment.Top;
			this.Background = Color.FromKnownColor(KnownColor.Window);

			this.Width = String.Empty;
			this.Height = String.Empty;
		}

		/// <summary>
		/// The chained constructor must run first so the borders and font exist before SetStyle
		/// writes into them.
		/// </summary>
		public HtmlStyle(HtmlNode Owner,List<Declaration> declarationList)
			: this(Owner)
		{
			SetStyle(declarationList);
		}

		/// <summary>
		/// Styles a new owner from a parent style; borders and font are new HtmlBorder and HtmlFont
		/// instances built from the prototype's, not shared references, while Color and the size
		/// strings are assigned directly.
		/// </summary>
		public HtmlStyle(HtmlNode owner, HtmlStyle prototip)
		{
			this.Owner = owner;
			this.BorderLeft = new HtmlBorder(prototip.BorderLeft);
			this.BorderRight = new HtmlBorder(prototip.BorderRight);
			this.BorderTop = new HtmlBorder(prototip.BorderTop);
			this.BorderBottom = new HtmlBorder(prototip.BorderBottom);

			this.GridFont = new HtmlFont(prototip.GridFont);

			this.HAlignment = prototip.HAlignment;
			this.VAlignment = prototip.VAlignment;
			this.Background = prototip.Background;

			this.Width = prototip.Width;
			this.Height = prototip.Height;
		}

		/// <summary>
		/// Inherits from prototip, then applies this node's own declarations, so a declaration
		/// replaces the inherited value of the same property.
		/// </summary>
		public HtmlStyle(HtmlNode Owner, HtmlStyle prototip, List<Declaration> declarationList)
			: this(Owner,prototip)
		{
			SetStyle(declarationList);
		}

		/// <summary>
		/// Like the owner and prototype constructor, but keeps the prototype's Owner, giving a
		/// second style for the same node.
		/// </summary>
		public HtmlStyle(HtmlStyle prototip)
		{
			this.Owner = prototip.Owner;
			this.BorderLeft = new HtmlBorder(prototip.BorderLeft);
			this.BorderRight = new HtmlBorder(prototip.BorderRight);
			this.BorderTop = new HtmlBorder(prototip.BorderTop);
			this.BorderBottom = new HtmlBorder(prototip.BorderBottom);

			this.GridFont = new HtmlFont(prototip.GridFont);

			this.HAlignment = prototip.HAlignment;
			this.VAlignment = prototip.VAlignment;
			this.Background = prototip.Background;



			this.Width = prototip.Width;
			this.Height = prototip.Height;
		}

		#region set from list of declaration

		/// <summary>
		/// Declarations are handled in list order, so a later one for the same property wins; names
		/// are compared in lower case and unknown names are ignored.
		/// </summary>
		void SetStyle(List<Declaration> declarationList)
		{
			foreach (Declaration declaration in declarationList)
			{
				switch (declaration.Name.ToLower())
				{
					case "width":
						// Only the first term is kept, as its Value text; the unit stays in the
						// string for GetSize to read later.
						Width = declaration.Expression.Terms[0].Value;
						break;
					case "height":
						Height = declaration.Expression.Terms[0].Value;
						break;
					case "font":
						// The font shorthand passes the whole declaration to HtmlFont rather than
						// a single term.
						GridFont.SetFont(declaration);
						break;
					case "font-family":
						GridFont.Name = declaration.Expression.Terms[0].Value;
						break;
					case "font-size":
						GridFont.SetSize(declaration.Expression.Terms[0].Value);
						break;
					case "font-style":
						GridFont.SetFontStyle(declaration.Expression.Terms[0].Value);
						break;
					case "font-weight":
						// A numeric weight above 400 sets Bold and any other clears it, so "700"
						// is bold and "400" is not. A non-numeric value such as "bold"
						// goes to SetFontStyle.
						double weight = 400;
						if (double.TryParse(declaration.Expression.Terms[0].Value, out weight))
						{
							if (weight > 400) GridFont.Bold = true;
							else GridFont.Bold = false;
						}
						else GridFont.SetFontStyle(declaration.Expression.Terms[0].Value);
						break;
					case "color":
						bool isColor;
						GridFont.Color = ColorConverter.GetColor(declaration.Expression.Terms[0].ToString(), out isColor);
						break;
					case "text-decoration":
						GridFont.SetDecoration(declaration.Expression.Terms[0].Value);
						break;
					// A border shorthand without a side passes the whole declaration to all four
					// borders.
					case "border":
						BorderBottom.SetGridBorder(declaration);
						BorderLeft.SetGridBorder(declaration);
						BorderRight.SetGridBorder(declaration);
						BorderTop.SetGridBorder(declaration);
						break;
					case "border-width":
					case "border-style":
					case "border-color":
						// Sides follow the CSS box order by term count: 1 sets all sides, 2 sets
						// top/bottom then left/right, 3 sets top, left/right, bottom, and 4 goes
						// clockwise from top. For example "1px 2px 3px" gives top 1px, left and
						// right 2px, bottom 3px. Any other count changes nothing.
						switch (declaration.Expression.Terms.Count)
						{
							case 1:
								BorderBottom.SetGridBorder(declaration);
								BorderLeft.SetGridBorder(declaration);
								BorderRight.SetGridBorder(declaration);
								BorderTop.SetGridBorder(declaration);
								break;
							case 2:
								BorderBottom.SetGridBorder(declaration.Expression.Terms[0]);
								BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
								BorderLeft.SetGridBorder(declaration.Expression.Terms[1]);
								BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
								break;
							case 3:
								BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
								BorderLeft.SetGridBorder(declaration.Expression.Terms[1]);
								BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
								BorderBottom.SetGridBorder(declaration.Expression.Terms[2]);
								break;
							case 4:
								BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
								BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
								BorderBottom.SetGridBorder(declaration.Expression.Terms[2]);
								BorderLeft.SetGridBorder(declaration.Expression.Terms[3]);
								break;
						}
						break;
					case "border-bottom":
						BorderBottom.SetGridBorder(declaration);
						break;
					case "border-bottom-width":
					case "border-bottom-style":
					case "border-bottom-color":
						// Only the first term reaches the border, and the property name (width,
						// style or color) is not passed along with it.
						BorderBottom.SetGridBorder(declaration.Expression.Terms[0]);
						break;
					case "border-left":
						BorderLeft.SetGridBorder(declaration);
						break;
					case "border-left-width":
					case "border-left-style":
					case "border-left-color":
						BorderLeft.SetGridBorder(declaration.Expression.Terms[0]);
						break;
					case "border-right":
						BorderRight.SetGridBorder(declaration);
						break;
					case "border-right-width":
					case "border-right-style":
					case "border-right-color":
						BorderRight.SetGridBorder(declaration.Expression.Terms[0]);
						break;
					case "border-top":
						BorderTop.SetGridBorder(declaration);
						break;
					case "border-top-width":
					case "border-top-style":
					case "border-top-color":
						BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
						break;
					case "background":
						SetBackground(declaration);
						break;
					case "background-color":
					case "bgcolor":
						// A first term that is not a colour skips this declaration; continue moves
						// to the next one, and the SetStyle() call after the loop still runs.
						if (!declaration.Expression.Terms[0].IsColor) continue;
						bool isBackgroundColor;
						Background = ColorConverter.GetColor(declaration.Expression.Terms[0].Value, out isBackgroundColor);
						break;
					case "text-align":
					case "align":
						// Only the first term is read, so "center" and "left" are both accepted
						// but nothing after the first word counts.
						SetHorizontalAlignment(declaration.Expression.Terms[0].Value);
						break;
					case "vertical-align":
					case "valign":
						SetVerticalAlignment(declaration.Expression.Terms[0].Value);
						break;
				}
			}

			// Runs after every declaration, so the tag name and HTML attributes are applied last
			// and overwrite declarations for the same property.
			SetStyle();
		}
		#endregion

		#region set from html node

		void SetStyle()
		{
			// Owner must be an HtmlTag here; for any other node type the as-cast gives null and
			// the Name access throws.
			HtmlTag TagOwner = (Owner as HtmlTag);

			// Presentational tags only set a font flag or the alignment and never clear one, so a
			// bold prototype stays bold inside a non-bold tag.
			switch (TagOwner.Name.ToLower())
			{
				case "b":
				case "strong":
					GridFont.Bold = true;
					break;
				case "i":
				case "em":
					GridFont.Italic = true;
					break;
				case "sub":
					GridFont.Subscript=true;
					break;
				case "sup":
					GridFont.Superscript = true;
					break;
				case "u":
					GridFont.Underline = true;
					break;
				case "s":
				case "strike":
					GridFont.Strikeout = true;
					break;
				case "center":
					HAlignment = EHorizontalAlignment.Center;
					break;
			}

			foreach (HtmlAttribute attribute in TagOwner.Attributes)
			{
				// Attribute names are matched exactly here, so only lowercase "style" is split;
				// any other spelling goes to the single-property SetStyle, which lower-cases the
				// name.
				switch (attribute.Name)
				{
					case "style":
						// The sorted list applies the properties of one style attribute in
						// alphabetical key order, not written order, and a repeated key keeps its
						// last value.
						SortedList<string, string> keyValueList =StyleSpliter(attribute.Value);
						for (int i = 0; i < keyValueList.Count; i++)
						{
							 SetStyle(keyValueList.Keys[i], keyValueList.Values[i]);
						}
						break;
					default:
						SetStyle(attribute.Name, attribute.Value);
						break;
				}
			}
		}

		/// <summary>
		/// Converts a text like "font-size:22pt;text-decoration:underline;text-align:left" to a sorted list
		/// </summary>
		/// <param name="styleString">string according to HTML style</param>
		/// <returns></returns>
		SortedList<string, string> StyleSpliter(string styleString)
		{
			SortedList<string, string> returnValue = new SortedList<string, string>();
			string[] keyvalue,splitString = styleString.Split(';');
			char[] splitChars = { ':' };

			for (int i = 0; i < splitString.Length; i++)
			{
				// Spaces are removed first, so "font-size : 22pt" gives key "font-size" and value
				// "22pt".
				splitString[i]=splitString[i].Replace(" ", "");
				keyvalue = splitString[i].Split(splitChars);
				// Pieces without exactly one colon are dropped, such as the empty piece after a
				// trailing ';' or a value that itself contains ':'.
				if (keyvalue.Length != 2) continue;
				returnValue[keyvalue[0]] = keyvalue[1];
			}
			return returnValue;
		}

		/// <summary>
		/// Applies one property given as plain strings; it follows the declaration-based switch but
		/// works on raw text, splitting on spaces where several values can appear.
		/// </summary>
		void SetStyle(string attributeName, string attributeValue)
		{
			string[] sizes;

			switch (attributeName.ToLower())
			{
				case "width":
					Width = attributeValue;
					break;
				case "height":
					Height = attributeValue;
					break;
				case "font-family":
					GridFont.Name = attributeValue;
					break;
				case "font-size":
					GridFont.SetSize(attributeValue);
					break;
				case "font-weight":
					double weight = 400;
					// "bold" and "bolder" count as 700, and another word such as "normal" leaves
					// Bold unchanged. This path only ever sets Bold and never clears it.
					if (!double.TryParse(attributeValue, out weight))
						weight = attributeValue.ToLower().StartsWith("bold") ? 700 : 0;
					if(weight>400)GridFont.Bold = true;
					break;
				case "color":
					bool isColor;
					GridFont.Color = ColorConverter.GetColor(attributeValue, out isColor);
					break;
				case "border":
					BorderBottom.SetGridBorder(attributeValue.Split(' '));
					BorderLeft.SetGridBorder(attributeValue.Split(' '));
					BorderRight.SetGridBorder(attributeValue.Split(' '));
					BorderTop.SetGridBorder(attributeValue.Split(' '));
					break;
				case "border-width":
				case "border-style":
				case "border-color":
					// Uses the same side order by count as the declaration path, e.g. "0 2px" sets
					// top and bottom to 0 and left and right to 2px.
					sizes = attributeValue.Split(' ');
					switch (sizes.Length)
					{
						case 1:
							BorderBottom.SetGridBorder(sizes);
							BorderLeft.SetGridBorder(sizes);
							BorderRight.SetGridBorder(sizes);
							BorderTop.SetGridBorder(sizes);
							break;
						case 2:
							BorderBottom.SetGridBorder(sizes[0]);
							BorderTop.SetGridBorder(sizes[0]);
							BorderLeft.SetGridBorder(sizes[1]);
							BorderRight.SetGridBorder(sizes[1]);
							break;
						case 3:
							BorderTop.SetGridBorder(sizes[0]);
							BorderLeft.SetGridBorder(sizes[1]);
							BorderRight.SetGridBorder(sizes[1]);
							BorderBottom.SetGridBorder(sizes[2]);
							break;
						case 4:
							BorderTop.SetGridBorder(sizes[0]);
							BorderRight.SetGridBorder(sizes[1]);
							BorderBottom.SetGridBorder(sizes[2]);
							BorderLeft.SetGridBorder(sizes[3]);
							break;
					}
					break;
				case "border-bottom":
					// The whole text goes to the one side, both for the shorthand and for its
					// width, style and color forms.
					BorderBottom.SetGridBorder(attributeValue);
					break;
				case "border-bottom-width":
				case "border-bottom-style":
				case "border-bottom-color":
					BorderBottom.SetGridBorder(attributeValue);
					break;
				case "border-left":
					BorderLeft.SetGridBorder(attributeValue);
					break;
				case "border-left-width":
				case "border-left-style":
				case "border-left-color":
					BorderLeft.SetGridBorder(attributeValue);
					break;
				case "border-right":
					BorderRight.SetGridBorder(attributeValue);
					break;
				case "border-right-width":
				case "border-right-style":
				case "border-right-color":
					BorderRight.SetGridBorder(attributeValue);
					break;
				case "border-top":
					BorderTop.SetGridBorder(attributeValue);
					break;
				case "border-top-width":
				case "border-top-style":
				case "border-top-color":
					BorderTop.SetGridBorder(attributeValue);
					break;
				case "background":
					SetBackground(attributeValue);
					break;
				case "background-color":
				case "bgcolor":
					// bgcolor and background-color take the same path as background in this string
					// form.
					SetBackground(attributeValue);
					break;
				case "text-align":
				case "align":
					SetHorizontalAlignment(attributeValue);
					break;
				case "vertical-align":
				case "valign":
					SetVerticalAlignment(attributeValue);
					break;
			}
		}

		/// <summary>
		/// Uses the first colour term of a shorthand such as "url(x) red" and skips the others; if
		/// no term is a colour, Background keeps its value.
		/// </summary>
		private void SetBackground(Declaration declaration)
		{
			foreach (Term term in declaration.Expression.Terms)
			{
				if (!term.IsColor) continue;
				SetBackground(term.Value);
				return;
			}
		}

		/// <summary>
		/// Sets the background from string
		/// </summary>
		/// <returns>True if success</returns>
		private bool SetBackground(string value)
		{
			bool result;
			Background = ColorConverter.GetColor(value, out result);
			return result;
		}

		#endregion

		/// <summary>
		/// Any unlisted value, including "middle" or an unknown word, centres vertically; "sub" and
		/// "sup" change the font and leave VAlignment as it was.
		/// </summary>
		void SetVerticalAlignment(string Value)
		{
			switch (Value.ToLower())
			{
				case "top":
					VAlignment = EVericalAlignment.Top;
					break;
				case "bottom":
					VAlignment = EVericalAlignment.Bottom;
					break;
				case "sub":
					GridFont.Subscript = true;
					break;
				case "sup":
					GridFont.Superscript = true;
					break;
				default:
					VAlignment = EVericalAlignment.Center;
					break;
			}
		}

		/// <summary>
		/// Unknown values fall back to Left, the same as the constructor default.
		/// </summary>
		void SetHorizontalAlignment(string Value)
		{
			switch (Value.ToLower())
			{
				case "center":
					HAlignment = EHorizontalAlignment.Center;
					break;
				case "justify":
					HAlignment = EHorizontalAlignment.Justify;
					break;
				case "left":
					HAlignment = EHorizontalAlignment.Left;
					break;
				case "right":
					HAlignment = EHorizontalAlignment.Right;
					break;
				default:
					HAlignment = EHorizontalAlignment.Left;
					break;
			}
		}


		/// <summary>
		/// Returns pixels for the stored Width measured against availableSize, or -1 when Width has
		/// no leading digits.
		/// </summary>
		public int GetWidth(int availableSize)
		{
			return GetSize(Width, availableSize);
		}

		public int GetHeight( int availableSize)
		{
			return GetSize(Height, availableSize);
		}

		/// <summary>
		/// Reads the leading integer digits and the unit. "%" scales availableSize, so "50%" of 300
		/// gives 150; "pt", "px" or anything else returns the number as is, so "12pt" gives 12.
		/// Digits after a decimal point are ignored, so "12.5px" gives 12, and empty or non-numeric
		/// text such as "auto" gives -1.
		/// </summary>
		int GetSize(string size,int availableSize)
		{
			Match num = Regex.Match(size, @"^[0-9]+");
			Match measure = Regex.Match(size,"%|p[t|x]$");

			double width;
			if (!double.TryParse(num.Value, out width)) return -1;

			switch (measure.Value.ToLower())
			{
				case "pt":
				case "px":
				default:
					return (int)width;
				case "%":
					// The cast truncates: 33% of 100 gives 33, and 33% of 10 gives 3.
					return (int)(availableSize * width / 100);
			}
		}

		/// <summary>
		/// Gets if all style members contain a default value
		/// </summary>
		public bool IsDefault
		{
			// Returns false at the first member that differs from the one-argument constructor's
			// values.
			get
			{
				if (!BorderLeft.IsDefault) return false;
				if (!BorderRight.IsDefault) return false;
				if (!BorderTop.IsDefault) return false;
				if (!BorderBottom.IsDefault) return false;

				if (!GridFont.IsDefault) return false;

				if (HAlignment != EHorizontalAlignment.Left) return false;
				if (VAlignment != EVericalAlignment.Top) return false;
				if (Background != Color.FromKnownColor(KnownColor.Window)) return false;

				if (Width != String.Empty) return false;
				if (Height != String.Empty) return false;

				return true;
			}
		}
	}
}
