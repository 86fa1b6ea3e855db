/*
 * Converts HTML and CSS styling into Excel cell style values: fonts, the four border lines,
 * horizontal and vertical alignment, and background color. StyleConvert fills a
 * BasicExcelCellStyle in one pass from an HtmlStyle object. GetStyle handles one CSS declaration
 * per call and changes only the matching part of the cell style, so repeated calls build up a
 * style and a later declaration overwrites an earlier one. Width declarations only rescale a line
 * style already on a side, so the style must be set before the width. Colors go through GetColor,
 * which reads hex, rgb() and named colors, and font sizes go through SetSize and GetSize.
 */
using System;
using Docs.Html;
using Docs.Html.Css;
using System.Text.RegularExpressions;
using System.Drawing;

namespace Docs.Excel.Converting
{
    /// <summary>
    /// Has no fields and every method is static, so nothing is shared between calls except the cell
    /// style objects the caller passes in.
    /// </summary>
    class StyleConverter
    {
        public StyleConverter()
        {
            
        }

        /// <summary>
        /// Builds a new Excel font by copying each attribute of the HTML font field by field.
        /// </summary>
        public static ExcelCellFont FontConvert(Docs.Html.HtmlFont htmlFont)
        {
            ExcelCellFont font = new ExcelCellFont();
            font._Name = htmlFont.Name;
            // The size is narrowed by an explicit cast to short, because the Excel font keeps its
            // size as a short.
            font.Size = (short)htmlFont.Size;
            font.Color = htmlFont.Color;
            font.Bold = htmlFont.Bold;
            font.Italic = htmlFont.Italic;
            font.Strikeout = htmlFont.Strikeout;
            font.Subscript = htmlFont.Subscript;
            font.Superscript =    htmlFont.Superscript;
            // Any underline becomes a single underline, because the HTML font only records whether
            // text is underlined.
            font._Underline = htmlFont.Underline ? TypeOfUnderline.Single : TypeOfUnderline.None;
            return font;
        }

        /// <summary>
        /// Only the name and size reach the System.Drawing font; bold, italic, color and the other
        /// attributes are not carried over.
        /// </summary>
        public static Font FontConvert(ExcelCellFont excelFont)
        {
            Font font = new Font(excelFont._Name, excelFont.Size);
            return font;
        }

        /// <summary>
        /// Picks an Excel line type from an HTML border's style and, for some styles, its width;
        /// for example, Dashed at width 1 gives Dashed, and at width 3 gives SlantDashDot.
        /// </summary>
        public static TypeOfBorderLine BorderConvert(Docs.Html.HtmlBorder htmlBorder)
        {
            switch(htmlBorder.Style)
            {
                case EBorderStyle.Dashed:
                    // Only a width of exactly 1 keeps the plain dashed line; any other width,
                    // including 0, takes the else branch.
                    if (htmlBorder.Width == 1)
                        return TypeOfBorderLine.Dashed;
                    else
                        return TypeOfBorderLine.SlantDashDot;
                case EBorderStyle.Dotted:
                    if (htmlBorder.Width == 1)
                        return TypeOfBorderLine.Dotted;
                    else
                        return TypeOfBorderLine.MediumDashDot;
                case EBorderStyle.Double:
                    return TypeOfBorderLine.Double;
                // Groove, Outset, Ridge and Solid all become plain lines, and only the width sets
                // how heavy the line is.
                case EBorderStyle.Groove:
                case EBorderStyle.Outset:
                case EBorderStyle.Ridge:
                case EBorderStyle.Solid:
                    // Width 1 gives Thin, width 2 gives Medium, and every other width, including 0
                    // and 5, gives Thick.
                    if (htmlBorder.Width == 1)
                        return TypeOfBorderLine.Thin;
                    else if (htmlBorder.Width == 2)
                        return TypeOfBorderLine.Medium;
                    else
                        return TypeOfBorderLine.Thick;
                // Any style not listed above, including None, leaves the side with no line.
                case EBorderStyle.None:
                default:
                    return TypeOfBorderLine.None;
            }
        }

        /// <summary>
        /// Overwrites font, all four borders, both alignments and background on the given cell
        /// style with values from the HTML style; it does not blend them with what the cell style
        /// held before.
        /// </summary>
        public static void StyleConvert(Docs.Html.HtmlStyle htmlStyle, BasicExcelCellStyle cellStyle)
        {
            // The whole font object is replaced, so any font set on the cell style earlier is
            // dropped.
            cellStyle._Font = FontConvert(htmlStyle.GridFont);

            // Each side is set as a color and a line type, with the line type coming from
            // BorderConvert.
            cellStyle._BordersStyle.BottomLineColor = htmlStyle.BorderBottom.Color;
            cellStyle._BordersStyle.BottomLineStyle = BorderConvert(htmlStyle.BorderBottom);

            cellStyle._BordersStyle.LeftLineColor = htmlStyle.BorderLeft.Color;
            cellStyle._BordersStyle.LeftLineStyle = BorderConvert(htmlStyle.BorderLeft);

            cellStyle._BordersStyle.RightLineColor = htmlStyle.BorderRight.Color;
            cellStyle._BordersStyle.RightLineStyle = BorderConvert(htmlStyle.BorderRight);

            cellStyle._BordersStyle.TopLineColor = htmlStyle.BorderTop.Color;
            cellStyle._BordersStyle.TopLineStyle = BorderConvert(htmlStyle.BorderTop);

            switch (htmlStyle.HAlignment)
            {
                // Center and Middle both map to Center; an alignment not listed here becomes
                // General.
                case EHorizontalAlignment.Center:
                case EHorizontalAlignment.Middle:
                    cellStyle._HAlignment = TypeOfHAlignment.Center;
                    break;
                case EHorizontalAlignment.Justify:
                    cellStyle._HAlignment = TypeOfHAlignment.Justify;
                    break;
                case EHorizontalAlignment.Left:
                    cellStyle._HAlignment = TypeOfHAlignment.Left;
                    break;
                case EHorizontalAlignment.Right:
                    cellStyle._HAlignment = TypeOfHAlignment.Right;
                    break;
                default:
                    cellStyle._HAlignment = TypeOfHAlignment.General;
                    break;
            }
            // Any vertical alignment other than Bottom, Center or Top is treated as Center.
            switch (htmlStyle.VAlignment)
            {
                case EVericalAlignment.Bottom:
                    cellStyle._VAlignment = TypeOfVAlignment.Bottom;
                    break;
                case EVericalAlignment.Center:
                    cellStyle._VAlignment = TypeOfVAlignment.Center;
                    break;
                case EVericalAlignment.Top:
                    cellStyle._VAlignment = TypeOfVAlignment.Top;
                    break;
                default:
                    cellStyle._VAlignment = TypeOfVAlignment.Center;
                    break;
            }
            cellStyle.BackgroundColor = htmlStyle.Background;
        }

        /// <summary>
        /// Applies one CSS declaration to the cell style. The property name is matched in lower
        /// case, and a name not listed below is ignored without error.
        /// </summary>
        public static void GetStyle(BasicExcelCellStyle cellStyle, Declaration declaration)
        {
            string name = declaration.Name.ToLower();
            // The whole expression is used as text, so a value with several parts, such as "1px
            // solid red", reaches the helpers as one string.
            string value = declaration.Expression.ToString();
            switch (name)
            {
                case "font-family":
                    // A new font replaces the old one with size 12 and the window text color, so a
                    // font-size, color or font-weight declared before font-family is lost; only
                    // the first term of the family list is used as the name.
                    cellStyle._Font = new ExcelCellFont(declaration.Expression.Terms[0].Value, 12, ColorPalette.KnownColor_WindowText);
                    break;
                case "font-size":
                    // Changes the size of the existing font, so the cell style must already have a
                    // font when this runs.
                    StyleConverter.SetSize(cellStyle._Font, value);
                    break;
                case "font-weight":
                    // A numeric weight such as 700 is stored as is; "bold" and "bolder" count as
                    // 700 and any other keyword falls back to 400.
                    double dValue = 400;
                    if (!double.TryParse(value, out dValue))
                        dValue = value.ToLower().StartsWith("bold") ? 700 : 400;
                    // The cast drops any fraction, so 650.7 is stored as 650.
                    cellStyle._Font._BoldStyle = (short)dValue;
                    break;
                case "color":
                    cellStyle._Font._Color = GetColor(value);
                    break;
                // The same value goes to all four sides; each call reads its own color, style and
                // thickness from the text.
                case "border":
                    SetBorderStyle(cellStyle, "bottom", value);
                    SetBorderStyle(cellStyle, "top", value);
                    SetBorderStyle(cellStyle, "left", value);
                    SetBorderStyle(cellStyle, "right", value);
                    break;
                case "border-width":
                    // Counts runs of digits rather than CSS values, so "1.5px" gives two matches
                    // ("1" and "5"), and three matches leave every side unchanged.
                    MatchCollection matches = Regex.Matches(value, @"[0-9]+");
                    if (matches.Count == 1)
                    {
                        // A single width applies to every side, and each side's current line type
                        // is rescaled instead of being replaced.
                        cellStyle._BordersStyle.BottomLineStyle = GetBorderValue(cellStyle._BordersStyle.BottomLineStyle, GetBorderWidth(matches[0].Value));
                        cellStyle._BordersStyle.TopLineStyle = GetBorderValue(cellStyle._BordersStyle.TopLineStyle, GetBorderWidth(matches[0].Value));
                        cellStyle._BordersStyle.LeftLineStyle = GetBorderValue(cellStyle._BordersStyle.LeftLineStyle, GetBorderWidth(matches[0].Value));
                        cellStyle._BordersStyle.RightLineStyle = GetBorderValue(cellStyle._BordersStyle.RightLineStyle, GetBorderWidth(matches[0].Value));
                    }
                    // Two widths follow the CSS shorthand order: the first goes to top and bottom,
                    // the second to left and right.
                    if (matches.Count == 2)
                    {
                        cellStyle._BordersStyle.BottomLineStyle = GetBorderValue(cellStyle._BordersStyle.BottomLineStyle, GetBorderWidth(matches[0].Value));
                        cellStyle._BordersStyle.TopLineStyle = GetBorderValue(cellStyle._BordersStyle.TopLineStyle, GetBorderWidth(matches[0].Value));
                        cellStyle._BordersStyle.LeftLineStyle = GetBorderValue(cellStyle._BordersStyle.LeftLineStyle, GetBorderWidth(matches[1].Value));
                        cellStyle._BordersStyle.RightLineStyle = GetBorderValue(cellStyle._BordersStyle.RightLineStyle, GetBorderWidth(matches[1].Value));
                    }
                    else if (matches.Count == 4)
                    {
                        // Four widths are read in top, right, bottom, left order, so "1px 2px 3px
                        // 4px" gives bottom 3, top 1, left 4 and right 2.
                        cellStyle._BordersStyle.BottomLineStyle = GetBorderValue(cellStyle._BordersStyle.BottomLineStyle, GetBorderWidth(matches[2].Value));
                        cellStyle._BordersStyle.TopLineStyle = GetBorderValue(cellStyle._BordersStyle.TopLineStyle, GetBorderWidth(matches[0].Value));
                        cellStyle._BordersStyle.LeftLineStyle = GetBorderValue(cellStyle._BordersStyle.LeftLineStyle, GetBorderWidth(matches[3].Value));
                        cellStyle._BordersStyle.RightLineStyle = GetBorderValue(cellStyle._BordersStyle.RightLineStyle, GetBorderWidth(matches[1].Value));
                    }
                    break;
                case "border-color":
                    // The whole value becomes one color for all four sides; a list such as "red
                    // blue" is passed to GetColor as a single string.
                    cellStyle._BordersStyle.BottomLineColor = GetColor(value);
                    cellStyle._BordersStyle.TopLineColor = GetColor(value);
                    cellStyle._BordersStyle.LeftLineColor = GetColor(value);
                    cellStyle._BordersStyle.RightLineColor = GetColor(value);
                    break;
                case "border-bottom":
                    StyleConverter.SetBorderStyle(cellStyle, "bottom", value);
                    break;
                case "border-bottom-style":
                    // Sets only the line type from the keyword; the width and color of this side
                    // are left as they were.
                    cellStyle._BordersStyle.BottomLineStyle = GetBorderValue(value);
                    break;
                case "border-bottom-width":
                    // Rescales the line type the side already has; if that side has no line yet,
                    // the result stays None.
                    cellStyle._BordersStyle.BottomLineStyle = GetBorderValue(cellStyle._BordersStyle.BottomLineStyle, GetBorderWidth(value));
                    break;
                case "border-bottom-color":
                    cellStyle._BordersStyle.BottomLineColor = GetColor(value);
                    break;
                case "border-top":
                    StyleConverter.SetBorderStyle(cellStyle, "top", value);
                    break;
                case "border-top-style":
                    cellStyle._BordersStyle.TopLineStyle = GetBorderValue(value);
                    break;
                case "border-top-width":
                    cellStyle._BordersStyle.TopLineStyle = GetBorderValue(cellStyle._BordersStyle.TopLineStyle, GetBorderWidth(value));
                    break;
                case "border-top-color":
                    cellStyle._BordersStyle.TopLineColor = GetColor(value);
                    break;
                case "border-left":
                    StyleConverter.SetBorderStyle(cellStyle, "left", value);
                    break;
                case "border-left-style":
                    cellStyle._BordersStyle.LeftLineStyle = GetBorderValue(value);
                    break;
                case "border-left-width":
                    cellStyle._BordersStyle.LeftLineStyle = GetBorderValue(cellStyle._BordersStyle.LeftLineStyle, GetBorderWidth(value));
                    break;
                case "border-left-color":
                    cellStyle._BordersStyle.LeftLineColor = GetColor(value);
                    break;
                case "border-right":
                    StyleConverter.SetBorderStyle(cellStyle, "right", value);
                    break;
                case "border-right-style":
                    cellStyle._BordersStyle.RightLineStyle = GetBorderValue(value);
                    break;
                case "border-right-width":
                    cellStyle._BordersStyle.RightLineStyle = GetBorderValue(cellStyle._BordersStyle.RightLineStyle, GetBorderWidth(value));
                    break;
                case "border-right-color":
                    cellStyle._BordersStyle.RightLineColor = GetColor(value);
                    break;
                case "background-color":
                // Both the CSS property and the older bgcolor attribute name set the cell
                // background.
                case "bgcolor":
                    cellStyle._BackgroundColor = GetColor(value);
                    break;
                case "text-align":
                    cellStyle._HAlignment = StyleConverter.GetHTMLHorizontalAlignment(value);
                    break;
                case "vertical-align":
                case "valign":
                    cellStyle._VAlignment = StyleConverter.GetHTMLVerticalAlignment(value);
                    break;
            }
        }

        /// <summary>
        /// Reads the leading digits of a width such as "3px" and returns 3. If there are no leading
        /// digits, as in "thin", or the number is above 255, parsing fails and the width falls back
        /// to 1.
        /// </summary>
        public static byte GetBorderWidth(string BorderWidthAsString)
        {
            Match match = Regex.Match(BorderWidthAsString, @"^[0-9]+");
            byte result = 1;
            if (!byte.TryParse(match.Value, out result))
                result = 1;
            return result;
        }

        /// <summary>
        /// Parses a border shorthand such as "2px dashed red" for one side. It sets that side's
        /// color and line type on every call, even if the value names neither.
        /// </summary>
        public static void SetBorderStyle(BasicExcelCellStyle cellStyle, string Side, string Value)
        {
            string[] Styles = new string[] { "solid", "dashed", "dotted", "none", "double", "thin", "medium", "thick" };
            // Splits on single spaces only, so words separated by tabs or by several spaces may
            // come through as empty or joined words.
            string[] words = Value.Split(' ');
            string Color = "";
            string LineStyle = "";
            // Only a number followed by pt or px counts as a thickness, so "2em" or a bare "2"
            // leaves the width unchanged.
            Match LineThickness = Regex.Match(Value, @"[0-9]+p[t|x]");
            for (int i = 0; i < words.Length; i++)
            {
                // Verify if words[i] is a Color type
                for (int j = 0; j < ColorConverter.ColorNames.Length; j++)
                {
                    // Only words found in ColorConverter.ColorNames count as a color, so hex and
                    // rgb() colors inside the shorthand are not picked up; if several words match,
                    // the last one wins.
                    if (ColorConverter.ColorNames[j] == words[i].ToLower())
                    {
                        Color = words[i].ToLower();
                        break;
                    }
                }
                // The loop bound 8 equals the length of Styles. "thin", "medium" and "thick" are
                // accepted here, but GetBorderValue(string) turns them into None.
                for (int j = 0; j < 8; j++)
                {
                    if (Styles[j] == words[i].ToLower())
                    {
                        LineStyle = words[i].ToLower();
                        break;
                    }
                }
            }

            // A side name other than left, right, top or bottom changes nothing.
            if (Side == "left")
            {
                cellStyle._BordersStyle.LeftLineColor = StyleConverter.GetColor(Color);
                cellStyle._BordersStyle.LeftLineStyle = GetBorderValue(LineStyle);
                // The thickness rescales the line type just set; for example, "solid 2px" first
                // gives Thin, and a width of 2 then turns it into Medium.
                if (LineThickness.Value != "")
                {
                    cellStyle._BordersStyle.LeftLineStyle = GetBorderValue(cellStyle._BordersStyle.LeftLineStyle, GetBorderWidth(LineThickness.Value));
                }
            }
            else if (Side == "right")
            {
                cellStyle._BordersStyle.RightLineColor = StyleConverter.GetColor(Color);
                cellStyle._BordersStyle.RightLineStyle = GetBorderValue(LineStyle);
                if (LineThickness.Value != "")
                {
                    cellStyle._BordersStyle.RightLineStyle = GetBorderValue(cellStyle._BordersStyle.RightLineStyle, GetBorderWidth(LineThickness.Value));
                }
            }
            else if (Side == "top")
            {
                cellStyle._BordersStyle.TopLineColor = StyleConverter.GetColor(Color);
                cellStyle._BordersStyle.TopLineStyle = GetBorderValue(LineStyle);
                if (LineThickness.Value != "")
                {
                    cellStyle._BordersStyle.TopLineStyle = GetBorderValue(cellStyle._BordersStyle.TopLineStyle, GetBorderWidth(LineThickness.Value));
                }
            }
            else if (Side == "bottom")
            {
                cellStyle._BordersStyle.BottomLineColor = StyleConverter.GetColor(Color);
                cellStyle._BordersStyle.BottomLineStyle = GetBorderValue(LineStyle);
                if (LineThickness.Value != "")
                {
                    cellStyle._BordersStyle.BottomLineStyle = GetBorderValue(cellStyle._BordersStyle.BottomLineStyle, GetBorderWidth(LineThickness.Value));
                }
            }
        }

        /// <summary>
        /// Maps a CSS border-style keyword, in any letter case, to an Excel line type; solid
        /// becomes Thin, and any other keyword gives None.
        /// </summary>
        public static TypeOfBorderLine GetBorderValue(string TypeLine)
        {
            TypeLine = TypeLine.ToLower();
            switch (TypeLine)
            {
                case "dashed":
                    return TypeOfBorderLine.Dashed;
                case "dotted":
                    return TypeOfBorderLine.Dotted;
                case "none":
                    return TypeOfBorderLine.None;
                case "double":
                    return TypeOfBorderLine.Double;
                case "solid":
                    return TypeOfBorderLine.Thin;
            }
            return TypeOfBorderLine.None;
        }

        /// <summary>
        /// Rescales an existing line type for a width in the same way as BorderConvert. Only
        /// Dashed, Dotted, Double and Thin are handled; any other input, including Medium or Thick
        /// from an earlier width, gives None.
        /// </summary>
        public static TypeOfBorderLine GetBorderValue(TypeOfBorderLine TypeLine, byte BorderWidth)
        {
            switch (TypeLine)
            {
                case TypeOfBorderLine.Dashed:
                    if (BorderWidth == 1)
                        return TypeOfBorderLine.Dashed;
                    else
                        return TypeOfBorderLine.SlantDashDot;
                case TypeOfBorderLine.Dotted:
                    if (BorderWidth == 1)
                        return TypeOfBorderLine.Dotted;
                    else
                        return TypeOfBorderLine.MediumDashDot;
                case TypeOfBorderLine.Double:
                    return TypeOfBorderLine.Double;
                // A width of 1 keeps Thin, 2 gives Medium, and any other value, including 0, gives
                // Thick.
                case TypeOfBorderLine.Thin:
                    if (BorderWidth == 1)
                        return TypeOfBorderLine.Thin;
                    else if (BorderWidth == 2)
                        return TypeOfBorderLine.Medium;
                    else
                        return TypeOfBorderLine.Thick;
            }
            return TypeOfBorderLine.None;
        }

        /// <summary>
        /// Only "top" and "bottom" are recognized, in any letter case; anything else, including
        /// "middle", becomes Center.
        /// </summary>
        public static TypeOfVAlignment GetHTMLVerticalAlignment(string Value)
        {
            Value = Value.ToLower();
            switch (Value)
            {
                case "top":
                    return TypeOfVAlignment.Top;
                case "bottom":
                    return TypeOfVAlignment.Bottom;
            }
            return TypeOfVAlignment.Center;
        }

        /// <summary>
        /// Unlike StyleConvert, "middle" is not treated as center here and falls through to
        /// General.
        /// </summary>
        public static TypeOfHAlignment GetHTMLHorizontalAlignment(string Value)
        {
            Value = Value.ToLower();
            switch (Value)
            {
                case "center":
                    return TypeOfHAlignment.Center;
                case "justify":
                    return TypeOfHAlignment.Justify;
                case "left":
                    return TypeOfHAlignment.Left;
                case "right":
                    return TypeOfHAlignment.Right;
            }
            return TypeOfHAlignment.General;
        }

        /// <summary>
        /// Turns a CSS color into an opaque System.Drawing color. It accepts "#rgb", "#rrggbb",
        /// "rgb(r, g, b)" and names from ColorConverter.ColorNames; other text falls back to black.
        /// </summary>
        public static Color GetColor(string StringColor)
        {
            int red = 0;
            int green = 0;
            int blue = 0;
            // Verify if StringColor is an hexadecimal color
            if (StringColor.StartsWith("#"))
            {
                // Hex digits are parsed in base 16 with either letter case; a non-hex character
                // makes Convert.ToInt16 throw instead of falling back to black.
                if (StringColor.Length == 4)
                {
                    // In the three-digit form each digit is doubled, so "#f00" gives a red of
                    // 0xff, 255.
                    red = System.Convert.ToInt16(StringColor.Substring(1, 1), 16) * 17;
                    green = System.Convert.ToInt16(StringColor.Substring(2, 1), 16) * 17;
                    blue = System.Convert.ToInt16(StringColor.Substring(3, 1), 16) * 17;
                }
                else if (StringColor.Length == 7)
                {
                    // Each pair of digits is one channel, so "#1a2b3c" gives 26, 43 and 60.
                    red = System.Convert.ToInt16(StringColor.Substring(1, 2), 16);
                    green = System.Convert.ToInt16(StringColor.Substring(3, 2), 16);
                    blue = System.Convert.ToInt16(StringColor.Substring(5, 2), 16);
                }
                else
                {
                    // Default color
                    red = 0;
                    green = 0;
                    blue = 0;
                }
            }
            else
            {
                // Verify if is a RGB type
                if (StringColor.ToLower().StartsWith("rgb("))
                {
                    // Takes the text between the first "(" and the first ")"; if either is
                    // missing, all channels stay 0.
                    int inicial = StringColor.IndexOf("(");
                    int final = StringColor.IndexOf(")");
                    if (inicial != -1 && final != -1)
                    {
                        StringColor = StringColor.Substring(inicial + 1, final - inicial - 1);
                        // Items beyond the third are read but ignored, and missing items leave
                        // their channel at 0.
                        string[] nums = StringColor.Split(',');
                        for (int i = 0; i < nums.Length; i++)
                        {
                            string n = nums[i].Trim();
                            int num = 0;
                            // A percentage is scaled with integer division, so "50%" gives 50 *
                            // 255 / 100 = 127; a decimal such as "12.5" makes Convert.ToInt16
                            // throw.
                            if (n.EndsWith("%"))
                            {
                                // This is an number in percentage
                                num = System.Convert.ToInt16(n.Substring(0, n.Length - 1)) * 255 / 100;
                            }
                            else
                            {
                                num = System.Convert.ToInt16(n);
                            }
                            if (i == 0)
                            {
                                red = num;
                            }
                            if (i == 1)
                            {
                                green = num;
                            }
                            if (i == 2)
                            {
                                blue = num;
                            }
                        }
                    }
                }
                else
                {
                    // Verify if is a Color type
                    bool colorFound = false;
                    // ColorVals is read at the same index as ColorNames, and the search stops at
                    // the first match.
                    for (int i = 0; i < ColorConverter.ColorNames.Length && !colorFound; i++)
                    {
                        if (StringColor.ToLower() == ColorConverter.ColorNames[i])
                        {
                            red = ColorConverter.ColorVals[i][0];
                            green = ColorConverter.ColorVals[i][1];
                            blue = ColorConverter.ColorVals[i][2];
                            colorFound = true;
                        }
                    }
                    if (!colorFound)
                    {
                        // Default color
                        red = 0;
                        green = 0;
                        blue = 0;
                    }
                }
            }
            // Channels are not clamped, so a value such as rgb(300,0,0) reaches FromArgb outside 0
            // to 255, where it throws.
            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Sets the font size from a CSS size keyword, an HTML size number from 1 to 7, or a number
        /// with a unit; a value it cannot read sets 16.
        /// </summary>
        public static void SetSize(ExcelCellFont cellFont, string FontSize)
        {
            FontSize = FontSize.ToLower();
            switch (FontSize)
            {
                // The digits 1 to 7 are HTML font size attribute values, each given a fixed size
                // from 8 to 36.
                case "xx-small":
                case "1":
                    cellFont.Size = 8;
                    break;
                case "x-small":
                case "2":
                    cellFont.Size = 10;
                    break;
                // The relative keywords do not look at the current size: "smaller" always gives 12
                // and "larger" always gives 20.
                case "smaller":
                case "small":
                case "3":
                    cellFont.Size = 12;
                    break;
                case "medium":
                case "4":
                    cellFont.Size = 16;
                    break;
                case "large":
                case "larger":
                case "5":
                    cellFont.Size = 20;
                    break;
                case "x-large":
                case "6":
                    cellFont.Size = 24;
                    break;
                case "xx-large":
                case "7":
                    cellFont.Size = 36;
                    break;
                default:
                    // For example, "14px" gives 14, and "150%" gives -1 from GetSize and so falls
                    // back to 16.
                    short size = GetSize(FontSize);
                    if (size == -1)
                    {
                        cellFont.Size = 16;
                    }
                    else
                    {
                        cellFont.Size = size;
                    }
                    break;
            }
            
        }

        /// <summary>
        /// Returns the leading whole number of a size string, or -1 when there is none or the unit
        /// is a percentage.
        /// </summary>
        public static short GetSize(string size)
        {
            // Only leading digits are read, so "10.5pt" gives 10 and ".5em" gives -1.
            Match number = Regex.Match(size, @"^[0-9]+");
            // The "%" alternative is not anchored to the end, so a "%" anywhere in the string
            // counts as a percentage.
            Match unit = Regex.Match(size, @"%|p[t|x]$");

            double dblNumber = 0;

            if (!double.TryParse(number.Value, out dblNumber))
            {
                return -1;
            }
            // Points and pixels are both returned as the number itself, with no conversion between
            // them.
            switch(unit.Value.ToLower())
            {
                case "pt":
                    break;
                case "px":
                    break;
                case "%":
                    return -1;
            }
            // Any other unit, such as em, also returns the bare number, so "1.5em" gives 1.
            return (short)dblNumber;
        }
    }
}
