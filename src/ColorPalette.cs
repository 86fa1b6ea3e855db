using System;
using System.Collections.Generic;
using System.Drawing;

namespace Docs.Excel
{
	/// <summary>
	/// Provides color constants for the palette that you can use when you call 
	/// the Worksheet.Palette.SetColor and Workbook.Palette.SetColor method.
	/// </summary>
	/// <remarks>
	/// <para>Colors in Excel are specified by an integer in the range 8 to 63; 8-15 and 63 are the 16 predefined colors listed below. 
	/// Colors 16-62 are customized.</para>
	/// </remarks>
	public abstract class ColorPalette
	{
		/// <summary>
		/// Set only after both tables are filled; until InitPalette runs, Palette and ThemeColor
		/// are null and every lookup below throws.
		/// </summary>
		static internal bool IsInitialized = false;
		static SortedList<short, Color> Palette;
		static SortedList<short, Color> ThemeColor;

		#region "Palette Initialize"
		
		/// <summary>
		/// Builds both tables from scratch, so calling it again discards any theme colours changed
		/// through ReplaceThemeColor.
		/// </summary>
		internal static void InitPalette()
		{
			// Capacity 73 is the exact entry count: keys 0-65 (66 entries) plus 67, 77-81 and
			// 32767.
			Palette = new SortedList<short, Color>(73);
			ThemeColor = new SortedList<short, Color>(12);
			// Keys 0-7 repeat the RGB values of 8-15 but use named System.Drawing colours. Color
			// equality also compares the known-colour name, so Color.Black does not equal the ARGB
			// black at key 8.
			Palette[0] = Color.Black; // Black 
			Palette[1] = Color.White; // White 
			Palette[2] = Color.Red; // Red 
			Palette[3] = Color.Lime; // Bright Green 
			Palette[4] = Color.Blue; // Blue 
			Palette[5] = Color.Yellow; // Yelloww 
			Palette[6] = Color.Magenta; // Pink 
			Palette[7] = Color.Cyan; // Turquoise 

			// Keys 8-63 are the range that ReplaceColor searches and that the public colour
			// properties read.
			Palette[8] = Color.FromArgb(0xFF, 0x00, 0x00, 0x00); // Black 
			Palette[9] = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF); // White 
			Palette[10] = Color.FromArgb(0xFF, 0xFF, 0x00, 0x00); // Red 
			Palette[11] = Color.FromArgb(0xFF, 0x00, 0xFF, 0x00); // Bright Green 
			Palette[12] = Color.FromArgb(0xFF, 0x00, 0x00, 0xFF); // Blue 
			Palette[13] = Color.FromArgb(0xFF, 0xFF, 0xFF, 0x00); // Yellow 
			Palette[14] = Color.FromArgb(0xFF, 0xFF, 0x00, 0xFF); // Pink 
			Palette[15] = Color.FromArgb(0xFF, 0x00, 0xFF, 0xFF); // Turquoise 
			Palette[16] = Color.FromArgb(0xFF, 0x80, 0x00, 0x00); // Dark Red 
			Palette[17] = Color.FromArgb(0xFF, 0x00, 0x80, 0x00); // Green 
			Palette[18] = Color.FromArgb(0xFF, 0x00, 0x00, 0x80); // Dark Blue 
			Palette[19] = Color.FromArgb(0xFF, 0x80, 0x80, 0x00); // Dark Yellow 
			Palette[20] = Color.FromArgb(0xFF, 0x80, 0x00, 0x80); // Violet 
			Palette[21] = Color.FromArgb(0xFF, 0x00, 0x80, 0x80); // Teal 
			Palette[22] = Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0); // Gray 25% 
			Palette[23] = Color.FromArgb(0xFF, 0x80, 0x80, 0x80); // Gray 50% 
			Palette[24] = Color.FromArgb(0xFF, 0x99, 0x99, 0xFF); // Periwinkle 
			Palette[25] = Color.FromArgb(0xFF, 0x99, 0x33, 0x66); // Plum 
			Palette[26] = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xCC); // Ivory 
			Palette[27] = Color.FromArgb(0xFF, 0xCC, 0xFF, 0xFF); // Light Turquoise 
			Palette[28] = Color.FromArgb(0xFF, 0x66, 0x00, 0x66); // Dark Purple 
			Palette[29] = Color.FromArgb(0xFF, 0xFF, 0x80, 0x80); // Coral 
			Palette[30] = Color.FromArgb(0xFF, 0x00, 0x66, 0xCC); // Ocean Blue 
			Palette[31] = Color.FromArgb(0xFF, 0xCC, 0xCC, 0xFF); // Ice Blue 
			// Known system colours take their RGB from the current system settings, so these
			// entries can differ between machines.
			Palette[32] = Color.FromArgb(0xFF, 0x00, 0x00, 0x80); // Dark Blue 
			Palette[33] = Color.FromArgb(0xFF, 0xFF, 0x00, 0xFF); // Pink 
			Palette[34] = Color.FromArgb(0xFF, 0xFF, 0xFF, 0x00); // Yellow 
			Palette[35] = Color.FromArgb(0xFF, 0x00, 0xFF, 0xFF); // Turquoise 
			Palette[36] = Color.FromArgb(0xFF, 0x80, 0x00, 0x80); // Violet 
			Palette[37] = Color.FromArgb(0xFF, 0x80, 0x00, 0x00); // Dark Red 
			Palette[38] = Color.FromArgb(0xFF, 0x00, 0x80, 0x80); // Teal 
			Palette[39] = Color.FromArgb(0xFF, 0x00, 0x00, 0xFF); // Blue 
			Palette[40] = Color.FromArgb(0xFF, 0x00, 0xCC, 0xFF); // Sky Blue 
			Palette[41] = Color.FromArgb(0xFF, 0xCC, 0xFF, 0xFF); // Light Turquoise 
			Palette[42] = Color.FromArgb(0xFF, 0xCC, 0xFF, 0xCC); // Light Green 
			Palette[43] = Color.FromArgb(0xFF, 0xFF, 0xFF, 0x99); // Light Yellow 
			Palette[44] = Color.FromArgb(0xFF, 0x99, 0xCC, 0xFF); // Pale Blue 
			Palette[45] = Color.FromArgb(0xFF, 0xFF, 0x99, 0xCC); // Rose 
			Palette[46] = Color.FromArgb(0xFF, 0xCC, 0x99, 0xFF); // Lavender 
			Palette[47] = Color.FromArgb(0xFF, 0xFF, 0xCC, 0x99); // Tan 
			Palette[48] = Color.FromArgb(0xFF, 0x33, 0x66, 0xFF); // Light Blue 
			Palette[49] = Color.FromArgb(0xFF, 0x33, 0xCC, 0xCC); // Aqua 
			Palette[50] = Color.FromArgb(0xFF, 0x99, 0xCC, 0x00); // Lime 
			Palette[51] = Color.FromArgb(0xFF, 0xFF, 0xCC, 0x00); // Gold 
			Palette[52] = Color.FromArgb(0xFF, 0xFF, 0x99, 0x00); // Light Orange 
			Palette[53] = Color.FromArgb(0xFF, 0xFF, 0x66, 0x00); // Orange 
			Palette[54] = Color.FromArgb(0xFF, 0x66, 0x66, 0x99); // Blue-Gray 
			Palette[55] = Color.FromArgb(0xFF, 0x96, 0x96, 0x96); // Gray-40% 
			Palette[56] = Color.FromArgb(0xFF, 0x00, 0x33, 0x66); // Dark Teal 
			Palette[57] = Color.FromArgb(0xFF, 0x33, 0x99, 0x66); // Sea Green 
			Palette[58] = Color.FromArgb(0xFF, 0x00, 0x33, 0x00); // Dark Green 
			Palette[59] = Color.FromArgb(0xFF, 0x33, 0x33, 0x00); // Olive Green 
			Palette[60] = Color.FromArgb(0xFF, 0x99, 0x33, 0x00); // Brown 
			Palette[61] = Color.FromArgb(0xFF, 0x99, 0x33, 0x66); // Plum 
			Palette[62] = Color.FromArgb(0xFF, 0x33, 0x33, 0x99); // Indigo 
			Palette[63] = Color.FromArgb(0xFF, 0x33, 0x33, 0x33); // Gray-80% 

			// System colors

			Palette[64] = Color.FromKnownColor(KnownColor.ActiveBorder);
			Palette[65] = Color.FromKnownColor(KnownColor.Window);
			// Keys are deliberately sparse (66 and 68-76 are absent), so a key and its position in
			// Values only agree up to 65.
			Palette[67] = Color.FromKnownColor(KnownColor.WindowFrame);
			Palette[77] = Color.FromKnownColor(KnownColor.ControlText);
			Palette[78] = Color.FromKnownColor(KnownColor.Control);
			Palette[79] = Color.FromKnownColor(KnownColor.Black);
			Palette[80] = Color.FromKnownColor(KnownColor.Info);
			Palette[81] = Color.FromKnownColor(KnownColor.InfoText);
			Palette[32767] = Color.FromKnownColor(KnownColor.WindowText);

			// Theme slots 0 and 1 follow the system window and text colours; slots 2-11 are fixed
			// ARGB values.
			ThemeColor[0] = Color.FromKnownColor(KnownColor.Window);
			ThemeColor[1] = Color.FromKnownColor(KnownColor.WindowText);
			ThemeColor[2] = Color.FromArgb(0xFF, 0xEE, 0xEC, 0xE1);
			ThemeColor[3] = Color.FromArgb(0xFF, 0x1F, 0x49, 0x7D);
			ThemeColor[4] = Color.FromArgb(0xFF, 0x4F, 0x81, 0xBD);
			ThemeColor[5] = Color.FromArgb(0xFF, 0xC0, 0x50, 0x4D);
			ThemeColor[6] = Color.FromArgb(0xFF, 0x9B, 0xBB, 0x59);
			ThemeColor[7] = Color.FromArgb(0xFF, 0x80, 0x64, 0xA2);
			ThemeColor[8] = Color.FromArgb(0xFF, 0x4B, 0xAC, 0xC6);
			ThemeColor[9] = Color.FromArgb(0xFF, 0xF7, 0x96, 0x46);
			ThemeColor[10] = Color.FromArgb(0xFF, 0x00, 0x00, 0xFF);
			ThemeColor[11] = Color.FromArgb(0xFF, 0x80, 0x00, 0x80);
			IsInitialized = true;
		}

		#endregion


		// ==============================================================
		
		/// <summary>
		/// The palette index of the black color.
		/// </summary>
		public static Color Black { get { return ColorPalette.Palette[0x08]; } }

		/// <summary>
		/// The palette index of the white color.
		/// </summary>
		public static Color White { get { return ColorPalette.Palette[0x09]; } 
		}

		/// <summary>
		/// The palette index of the red color.
		/// </summary>
		public static Color Red { get { return ColorPalette.Palette[0x0A]; } }

		/// <summary>
		/// The palette index of the bright green color.
		/// </summary>
		public static Color BrightGreen { get { return ColorPalette.Palette[0x0B]; } }

		/// <summary>
		/// The palette index of the blue color.
		/// </summary>
		public static Color Blue { get { return ColorPalette.Palette[0x0C]; } }

		/// <summary>
		/// The palette index of the yellow color.
		/// </summary>
		public static Color Yellow { get { return ColorPalette.Palette[0x0D]; } }

		/// <summary>
		/// The palette index of the magenta color.
		/// </summary>
		public static Color Magenta { get { return ColorPalette.Palette[0x0E]; } }

		/// <summary>
		/// The palette index of the turquoise color.
		/// </summary>
		public static Color Turquoise { get { return ColorPalette.Palette[0x0F]; } }
		
		/// <summary>
		/// The palette index of the dark red color.
		/// </summary>
		public static Color DarkRed { get { return ColorPalette.Palette[0x10]; } }

		/// <summary>
		/// The palette index of the green color.
		/// </summary>
		public static Color Green { get { return ColorPalette.Palette[0x11]; } }

		/// <summary>
		/// The palette index of the dark blue color.
		/// </summary>
		public static Color DarkBlue { get { return ColorPalette.Palette[0x12]; } }
		
		/// <summary>
		/// The palette index of the dark yellow color.
		/// </summary>
		public static Color DarkYellow { get { return ColorPalette.Palette[0x13]; } }
		
		/// <summary>
		/// The palette index of the violet color.
		/// </summary>
		public static Color Violet { get { return ColorPalette.Palette[0x14]; } }
		
		/// <summary>
		/// The palette index of the teal color.
		/// </summary>
		public static Color Teal { get { return ColorPalette.Palette[0x15]; } }
		
		/// <summary>
		/// The palette index of the color whose brightness shades 25% when overlaid with black.
		/// </summary>
		public static Color Gray25 { get { return ColorPalette.Palette[0x16]; } }
		
		/// <summary>
		/// The palette index of the color whose brightness shades 50% when overlaid with black.
		/// </summary>
		public static Color Gray50 { get { return ColorPalette.Palette[0x17]; } }

		/// <summary>
		/// The palette index of the periwinkle color.
		/// </summary>
		public static Color Periwinkle { get { return ColorPalette.Palette[0x18]; } }

		/// <summary>
		/// The palette index of the plum plus color.
		/// </summary>
		public static Color PlumPlus { get { return ColorPalette.Palette[0x19]; } }

		/// <summary>
		/// The palette index of the ivory color.
		/// </summary>
		public static Color Ivory { get { return ColorPalette.Palette[0x1A]; } }

		/// <summary>
		/// The palette index of the light turquoise color.
		/// </summary>
		public static Color LiteTurquoise { get { return ColorPalette.Palette[0x1B]; } }

		/// <summary>
		/// The palette index of the dark purple color.
		/// </summary>
		public static Color DarkPurple { get { return ColorPalette.Palette[0x1C]; } }
		
		/// <summary>
		/// The palette index of the coral color.
		/// </summary>
		public static Color Coral { get { return ColorPalette.Palette[0x1D]; } }
		
		/// <summary>
		/// The palette index of the ocean blue color.
		/// </summary>
		public static Color OceanBlue { get { return ColorPalette.Palette[0x1E]; } }
		/// <summary>
		/// The palette index of the ice blue color.
		/// </summary>
		public static Color IceBlue { get { return ColorPalette.Palette[0x1F]; } }

		/// <summary>
		/// The palette index of the dark blue plus color.
		/// </summary>
		public static Color DarkBluePlus { get { return ColorPalette.Palette[0x20]; } }

		/// <summary>
		/// The palette index of the pink plus color.
		/// </summary>
		public static Color PinkPlus { get { return ColorPalette.Palette[0x21]; } }

		/// <summary>
		/// The palette index of the yellow plus color.
		/// </summary>
		public static Color YellowPlus { get { return ColorPalette.Palette[0x22]; } }

		/// <summary>
		/// The palette index of the turquoise plus color.
		/// </summary>
		public static Color TurquoisePlus { get { return ColorPalette.Palette[0x23]; } }

		/// <summary>
		/// The palette index of the violet plus color.
		/// </summary>
		public static Color VioletPlus { get { return ColorPalette.Palette[0x24]; } }

		/// <summary>
		/// The palette index of the dark red plus color.
		/// </summary>
		public static Color DarkRedPlus { get { return ColorPalette.Palette[0x25]; } }

		/// <summary>
		/// The palette index of the teal plus color.
		/// </summary>
		public static Color TealPlus { get { return ColorPalette.Palette[0x26]; } }

		/// <summary>
		/// The palette index of the blue plus color.
		/// </summary>
		public static Color BluePlus { get { return ColorPalette.Palette[0x27]; } }

		/// <summary>
		/// The palette index of the sky blue color.
		/// </summary>
		public static Color SkyBlue { get { return ColorPalette.Palette[0x28]; } }
		
		/// <summary>
		/// The palette index of the light turquoise color.
		/// </summary>
		public static Color LightTurquoise { get { return ColorPalette.Palette[0x29]; } }

		/// <summary>
		/// The palette index of the light green color.
		/// </summary>
		public static Color LightGreen { get { return ColorPalette.Palette[0x2A]; } }
		
		/// <summary>
		/// The palette index of the light yellow color.
		/// </summary>
		public static Color LightYellow { get { return ColorPalette.Palette[0x2B]; } }
		
		/// <summary>
		/// The palette index of the pale blue color.
		/// </summary>
		public static Color PaleBlue { get { return ColorPalette.Palette[0x2C]; } }
		
		/// <summary>
		/// The palette index of the rose color.
		/// </summary>
		public static Color Rose { get { return ColorPalette.Palette[0x2D]; } }
		
		/// <summary>
		/// The palette index of the lavender color.
		/// </summary>
		public static Color Lavender { get { return ColorPalette.Palette[0x2E]; } }
		/// <summary>
		/// The palette index of the tan color.
		/// </summary>
		public static Color Tan { get { return ColorPalette.Palette[0x2F]; } }

		/// <summary>
		/// The palette index of the light blue color.
		/// </summary>
		public static Color LightBlue { get { return ColorPalette.Palette[0x30]; } }

		/// <summary>
		/// The palette index of the aqua color.
		/// </summary>
		public static Color Aqua { get { return ColorPalette.Palette[0x31]; } }

		/// <summary>
		/// The palette index of the lime color.
		/// </summary>
		public static Color Lime { get { return ColorPalette.Palette[0x32]; } }

		/// <summary>
		/// The palette index of the gold color.
		/// </summary>
		public static Color Gold { get { return ColorPalette.Palette[0x33]; } }

		/// <summary>
		/// The palette index of the light orange color.
		/// </summary>
		public static Color LightOrange { get { return ColorPalette.Palette[0x34]; } }

		/// <summary>
		/// The palette index of the orange color.
		/// </summary>
		public static Color Orange { get { return ColorPalette.Palette[0x35]; } }

		/// <summary>
		/// The palette index of the blue gray color.
		/// </summary>
		public static Color BlueGray { get { return ColorPalette.Palette[0x36]; } }

		/// <summary>
		/// The palette index of the color whose brightness shades 40% when overlaid with black.
		/// </summary>
		public static Color Gray40 { get { return ColorPalette.Palette[0x37]; } }

		/// <summary>
		/// The palette index of the dark teal color.
		/// </summary>
		public static Color DarkTeal { get { return ColorPalette.Palette[0x38]; } }
		
		/// <summary>
		/// The palette index of the sea green color.
		/// </summary>
		public static Color SeaGreen { get { return ColorPalette.Palette[0x39]; } }
		
		/// <summary>
		/// The palette index of the dark green color.
		/// </summary>
		public static Color DarkGreen { get { return ColorPalette.Palette[0x3A]; } }
		
		/// <summary>
		/// The palette index of the olive green color.
		/// </summary>
		public static Color OliveGreen { get { return ColorPalette.Palette[0x3B]; } }
		
		/// <summary>
		/// The palette index of the brown color.
		/// </summary>
		public static Color Brown { get { return ColorPalette.Palette[0x3C]; } }
		
		/// <summary>
		/// The palette index of the plum color.
		/// </summary>
		public static Color Plum { get { return ColorPalette.Palette[0x3D]; } }
		
		/// <summary>
		/// The palette index of the indigo color.
		/// </summary>
		public static Color Indigo { get { return ColorPalette.Palette[0x3E]; } }

		/// <summary>
		/// The palette index of the color whose brightness shades 80% when overlaid with black.
		/// </summary>
		public static Color Gray80 { get { return ColorPalette.Palette[0x3F]; } }
		
		#region "Sistem Colors"
		/// <summary>
		/// The palette index of the ActiveBorder known color.
		/// </summary>
		public static Color KnownColor_ActiveBorder { get { return ColorPalette.Palette[0x40]; } }

		/// <summary>
		/// The palette index of the Window known color.
		/// </summary>
		public static Color KnownColor_Window { get { return ColorPalette.Palette[0x41]; } }

		/// <summary>
		/// The palette index of the WindowFrame known color.
		/// </summary>
		public static Color KnownColor_WindowFrame { get { return ColorPalette.Palette[0x43]; } }

		/// <summary>
		/// The palette index of the ControlText known color.
		/// </summary>
		public static Color KnownColor_ControlText { get { return ColorPalette.Palette[0x4D]; } }

		/// <summary>
		/// The palette index of the Control known color.
		/// </summary>
		public static Color KnownColor_Control { get { return ColorPalette.Palette[0x4E]; } }

		/// <summary>
		/// The palette index of the Black known color.
		/// </summary>
		public static Color KnownColor_Black { get { return ColorPalette.Palette[0x4F]; } }

		/// <summary>
		/// The palette index of the Info known color.
		/// </summary>
		public static Color KnownColor_Info { get { return ColorPalette.Palette[0x50]; } }

		/// <summary>
		/// The palette index of the InfoText known color.
		/// </summary>
		public static Color KnownColor_InfoText { get { return ColorPalette.Palette[0x51]; } }

		/// <summary>
		/// The palette index of the WindowText known color.
		/// </summary>
		public static Color KnownColor_WindowText { get { return ColorPalette.Palette[0x7FFF]; } }
		#endregion  

		// ==============================================================


#region "COM Control"

		/// <summary>
		/// Gets the color that corresponds to the specified color index.
		/// </summary>
		///  <remarks>Colors in Excel are specified by an integer in the range 8-63.</remarks>
		/// <param name="keyColor">The colors of palette XLS.</param>
		/// <returns>A Color that represents the specified color index.</returns>
		internal static Color GetColor(Int16 keyColor)
		{
			// Any key outside the table, such as 66 or 100, is rejected here rather than mapped to
			// a substitute.
			if (!ColorPalette.Palette.ContainsKey(keyColor))
			{
				throw new Exception("Incorrect index of color " + keyColor + ".");
			}

			return ColorPalette.Palette[keyColor];
		}

		/// <summary>
		/// Gets the color that corresponds to the specified color index.
		/// </summary>
		/// <remarks>Colors in Excel are specified by an integer in the range 0-64; 0-63 are palette colors, 64 is the automatic color.</remarks>
		/// <param name="indexColor">The colors of palette XLS.</param>		
		/// <returns>A Color struct that represents the specified color index.</returns>
		internal static Color GetColorFromIndex(Int16 indexColor)
		{
			// Lookup order: an exact key first, then the index as a position in the key-sorted
			// Values, then black. For example, 66 is not a key, so it returns Values[66], the
			// entry at key 67.
			if (Palette.ContainsKey(indexColor)) return Palette[indexColor];
			// Positions 66-72 map to keys 67, 77, 78, 79, 80, 81 and 32767. Negative indices and
			// indices from 73 up fall through to black.
			if (indexColor >= 0 && indexColor < Palette.Values.Count) return Palette.Values[indexColor];
			return Palette[8];
		}

		/// <summary>
		/// Valid indices are the 12 keys 0-11. Any other index throws KeyNotFoundException from the
		/// SortedList.
		/// </summary>
		internal static Color GetThemeColor(short Index)
		{
			return ThemeColor[Index];
		}

		/// <summary>
		/// Replaces the specified themeColor.
		/// </summary>
		/// <remarks>Colors in Excel are specified by an integer in the range 0-11.</remarks>
		/// <param name="index">The colors of palette XLS.</param>
		/// <param name="actualColor">The color that represents the specified theme color index.</param>		
		internal static void ReplaceThemeColor(short index, Color actualColor)
		{
			// The indexer adds a new key when index is outside 0-11 instead of throwing, which
			// grows the theme table.
			ColorPalette.ThemeColor[index] = actualColor;
		}

		/// <summary>
		/// Returns a palette key for any colour. A colour not in the palette is first snapped to
		/// its nearest palette entry.
		/// </summary>
		internal static Int16 GetIdColor(Color userColor)
		{
			Int16 result = -1;

			// ContainsValue uses Color equality, which includes the known-colour name, so the
			// named entries at 0-7 and 64+ match only colours built the same way.
			if (ColorPalette.Palette.ContainsValue(userColor))
			{
				// Pure base colours are pinned to 8-15 before the scan. Without this, the scan
				// could stop at a lower key holding the same ARGB, such as a named colour at 0-7.
				switch ((uint)userColor.ToArgb())
				{
					case 0xFF000000:
						return 8;
					case 0xFFFFFFFF:
						return 9;
					case 0xFFFF0000:
						return 10;
					case 0xFF00FF00:
						return 11;
					case 0xFF0000FF:
						return 12;
					case 0xFFFFFF00:
						return 13;
					case 0xFFFF00FF:
						return 14;
					case 0xFF00FFFF:
						return 15;
				}

				IList<Color> colorList = ColorPalette.Palette.Values;
				IList<Int16> indexList = ColorPalette.Palette.Keys;

				// Values are in ascending key order and the loop stops at the first match, so
				// duplicates resolve to the lowest key. For example, dark blue gives 18, not 32.
				for (Int16 i = 0; i < colorList.Count; i++)
				{
					if (colorList[i] == userColor)
					{
						result = indexList[i];
						break;
					}
				}


			}
			else
			{
				// ReplaceColor always returns an entry taken from keys 8-63, so this recursive
				// call finds it and recurses only one level.
				Color replacedColor = ColorPalette.ReplaceColor(userColor);
				result = GetIdColor(replacedColor);

			}

			return result;

		}

		/// <summary>
		/// Tint is expected in [-1, 1]. Negative values darken toward 0 and positive values lighten
		/// toward 255, with 0 leaving the colour unchanged.
		/// </summary>
		internal static Color TintCorrection(Color baseColor, double Tint)
		{
			HSLColor HSLCol;
			Byte MaxByte = 0xFF;

			HSLCol = new HSLColor(baseColor);

			if (Tint < 0)
			{
				// Scales luminosity down. With L = 100 and Tint = -0.25, the result is 75.
				HSLCol.Luminosity = HSLCol.Luminosity * (1 + Tint);
			}
			else if (Tint > 0)
			{
				// Blends toward 255: L*(1-t) + 255*t. With L = 100 and Tint = 0.5, the result is
				// 50 + 127.5 = 177.5. This assumes HSLColor keeps luminosity on a 0-255 scale.
				HSLCol.Luminosity = (HSLCol.Luminosity) * (1 - Tint) + (MaxByte - MaxByte * (1 - Tint));
			}
			return (Color)HSLCol;


		}


		/// <summary>
		/// Replaces the specified color with the most similar one from the XLS color palette.		
		/// </summary>
		/// <param name="invalidateColor">The color to be replaced.</param>
		/// <returns>A Color struct that represents the replaced color.</returns>

		public static Color ReplaceColor(Color invalidateColor)
		{
			// Finds the palette entry at the smallest CIEDE2000 distance, comparing in CIELab via
			// XYZ.
			double minDeltaE = Double.MaxValue;
			double delta = Double.MaxValue;
			Int16 minID = 0;

			XYZColor RGBColors = new XYZColor(invalidateColor);
			CIELabColor cieLab_1 = new CIELabColor(RGBColors);
			XYZColor paletteColor;

			// Only keys 8-63 are candidates, so system colours and the duplicate keys 0-7 are
			// never returned.
			for (Int16 i = 8; i < 64; i++)
			{

				delta = Double.MaxValue;
				paletteColor = new XYZColor(ColorPalette.Palette[i]);
				delta = ColorPalette.delta_E_2000(cieLab_1, new CIELabColor(paletteColor));
				// A strict less-than keeps the lowest key on ties, so an exact duplicate later in
				// the table never replaces an earlier match.
				if (delta < minDeltaE)
				{
					minDeltaE = delta;
					minID = i;
				}

			}

			return ColorPalette.Palette[minID];
		}

		/// <summary>
		/// CIEDE2000 colour difference with unit weights kL = kC = kH = 1. The result is 0 for
		/// identical colours and grows with perceived difference.
		/// </summary>
		private static double delta_E_2000(CIELabColor cielab_1, CIELabColor cielab_2)
		{
			// 25^7 is the chroma constant used in both the G factor and the rotation term Rc.
			double scale25_7 = Math.Pow(25, 7);

			double pow_CIE_a1_2 = cielab_1.CIE_a * cielab_1.CIE_a;
			double pow_CIE_a2_2 = cielab_2.CIE_a * cielab_2.CIE_a;
			double pow_CIE_b1_2 = cielab_1.CIE_b * cielab_1.CIE_b;
			double pow_CIE_b2_2 = cielab_2.CIE_b * cielab_2.CIE_b;
			double delta_L;

			double kL = 1;
			double kC = 1;
			double kH = 1;

			double xC1 = Math.Sqrt(pow_CIE_a1_2 + pow_CIE_b1_2);
			double xC2 = Math.Sqrt(pow_CIE_a2_2 + pow_CIE_b2_2);
			double xCx = (xC1 + xC2) / 2;
			double xC7 = Math.Pow(xCx, 7);
			// G boosts a* for low-chroma colours. It tends to 0.5 as chroma approaches 0 and to 0
			// as chroma becomes large.
			double g = 0.5 * (1 - Math.Sqrt(xC7 / (xC7 + scale25_7)));
			double a1 = (1 + g) * cielab_1.CIE_a;
			xC1 = Math.Sqrt(a1 * a1 + pow_CIE_b1_2);
			double h1 = CieLab2Hue(a1, cielab_1.CIE_b);
			double a2 = (1 + g) * cielab_2.CIE_a;
			xC2 = Math.Sqrt(a2 * a2 + pow_CIE_b2_2);
			double h2 = CieLab2Hue(a2, cielab_2.CIE_b);
			delta_L = cielab_2.CIE_L - cielab_1.CIE_L;
			double delta_C = xC2 - xC1;
			double hx, delta_h;


			// When either chroma is zero the hue is undefined, so the hue difference is taken as
			// 0.
			if ((xC1 * xC2) == 0)
			{
				delta_h = 0;
			}
			else
			{
				hx = h2 - h1;

				// Rounding to 12 places stops floating-point noise from pushing a difference of
				// exactly 180 into the wrap branch.
				a1 = Math.Round(hx, 12);
				if (Math.Abs(a1) <= 180)
				{
					delta_h = hx;
				}
				else if (a1 > 180)
				{
					// Wraps the hue difference into [-180, 180]. For example, h1 = 10 and h2 = 350
					// gives 340, which becomes -20.
					delta_h = hx - 360;
				}
				else
				{
					delta_h = hx + 360;
				}
			}
			// Turns the hue-angle difference into a hue distance ΔH = 2·sqrt(C1·C2)·sin(Δh/2).
			delta_h = 2 * Math.Sqrt(xC1 * xC2) * Math.Sin(MathUtilities.deg2rad(delta_h / 2));

			double xL = (cielab_1.CIE_L + cielab_2.CIE_L) / 2;
			double xC = (xC1 + xC2) / 2;
			hx = h1 + h2;

			double xH;

			// With a zero chroma, the mean hue is the plain sum h1 + h2 and is not halved, as the
			// formula specifies for that case.
			if ((xC1 * xC2) == 0)
			{
				xH = hx;
			}
			else
			{
				// When the hues are more than 180 apart, 360 is added or removed before halving so
				// the mean lies on the shorter arc.
				a1 = Math.Abs(Math.Round((h1 - h2), 12));
				if (a1 > 180)
				{
					if (hx < 360)
					{
						xH = hx + 360;
					}
					else
					{
						xH = hx - 360;
					}
				}
				else
				{
					xH = hx;
				}

				xH /= 2;
			}

			// T is the hue weighting function, evaluated in degrees at the mean hue.
			double T = 1 - 0.17 * Math.Cos(MathUtilities.deg2rad(xH - 30)) + 0.24 * Math.Cos(MathUtilities.deg2rad(2 * xH)) + 0.32 * Math.Cos(MathUtilities.deg2rad(3 * xH + 6)) - 0.2 * Math.Cos(MathUtilities.deg2rad(4 * xH - 63));

			// Together with delta_ro, this centres the blue-region rotation at a hue of 275
			// degrees with a width of 25.
			hx = (xH - 275) / 25;

			double delta_ro = 30 * Math.Exp(-(hx * hx));

			xC7 = Math.Pow(xC, 7);

			double Rc = 2 * Math.Sqrt(xC7 / (xC7 + scale25_7));

			hx = xL - 50;

			// Lightness weight. It equals 1 at L = 50 and grows as L moves toward 0 or 100.
			double Sl = 1 + 0.015 * (hx * hx) / Math.Sqrt(20 + hx * hx);

			double Sc = 1 + 0.045 * xC;

			double Sh = 1 + 0.015 * xC * T;

			// The rotation term couples the chroma and hue differences in the blue region only.
			double Rt = -Math.Sin(MathUtilities.deg2rad(2 * delta_ro)) * Rc;

			// Dividing by the weights must happen after Rt and before the sum below.
			delta_L /= kL * Sl;
			delta_C /= kC * Sc;
			delta_h /= kH * Sh;

			double deltaE2000 = Math.Sqrt(delta_L * delta_L + delta_C * delta_C + delta_h * delta_h + Rt * delta_C * delta_h);

			return deltaE2000;
		}

		/// <summary>
		/// Returns the hue angle in degrees within [0, 360). The point a = 0, b = 0 returns 0
		/// through the first branch.
		/// </summary>
		private static double CieLab2Hue(double a, double b)
		{
			double bias = 0;


			if (a >= 0 && b == 0)
			{
				return 0;
			}
			if (a < 0 && b == 0)
			{
				return 180;
			}
			if (a == 0 && b > 0)
			{
				return 90;
			}
			if (a == 0 && b < 0)
			{
				return 270;
			}
			if (a > 0 && b > 0)
			{
				bias = 0;
			}
			// Atan only covers -90 to 90, so a quadrant offset is added. For a < 0, adding 180
			// moves the angle into the second or third quadrant.
			if (a < 0)
			{
				bias = 180;
			}
			// A negative Atan in the fourth quadrant plus 360 gives, for example, -30 + 360 = 330.
			if (a > 0 && b < 0)
			{
				bias = 360;
			}
			// a is non-zero here, because every a = 0 case has already returned, so b / a cannot
			// divide by zero.
			return (MathUtilities.rad2deg(Math.Atan(b / a)) + bias);
		}



#endregion ///COM Control

	}




}
