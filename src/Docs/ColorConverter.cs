using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Docs
{
	/// <summary>
	/// Reads CSS and HTML colours: #rgb, #rrggbb, rgb()/rgba() (numbers or percentages), the CSS
	/// colour names and "transparent".
	/// </summary>
	internal static class ColorConverter
	{
		/// <summary>
		/// The CSS colour names, lower-case; ColorVals holds their {r, g, b} at the same index.
		/// </summary>
		internal static readonly string[] ColorNames;
		internal static readonly int[][] ColorVals;

		static ColorConverter()
		{
			// The CSS names are the web colours of KnownColor, plus "grey" spellings of the grays.
			List<string> names = new List<string>();
			List<int[]> vals = new List<int[]>();
			foreach (KnownColor known in Enum.GetValues(typeof(KnownColor)))
			{
				Color color = Color.FromKnownColor(known);
				if (color.IsSystemColor || color.A != 255)
					continue;
				string name = known.ToString().ToLowerInvariant();
				names.Add(name);
				vals.Add(new int[] { color.R, color.G, color.B });
				if (name.Contains("gray"))
				{
					names.Add(name.Replace("gray", "grey"));
					vals.Add(new int[] { color.R, color.G, color.B });
				}
			}
			ColorNames = names.ToArray();
			ColorVals = vals.ToArray();
		}

		internal static Color GetColor(string value)
		{
			bool ok;
			return GetColor(value, out ok);
		}

		/// <summary>
		/// Reads the colour at the start of value, so text glued after it is ignored ("redsolid").
		/// "transparent" gives the Window colour, which means no fill. When nothing is read, ok is
		/// false and black is returned.
		/// </summary>
		internal static Color GetColor(string value, out bool ok)
		{
			ok = true;
			value = value.Trim().ToLowerInvariant();
			if (value.StartsWith("transparent"))
				return Color.FromKnownColor(KnownColor.Window);
			Match match = Regex.Match(value, @"^#([0-9a-f]{6}|[0-9a-f]{3})");
			if (match.Success)
			{
				string hex = match.Groups[1].Value;
				if (hex.Length == 3)
					hex = new string(new char[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
				int rgb = Convert.ToInt32(hex, 16);
				return Color.FromArgb(rgb >> 16, (rgb >> 8) & 0xFF, rgb & 0xFF);
			}
			match = Regex.Match(value, @"^rgba?\(\s*(-?[0-9.]+)(%?)\s*,\s*(-?[0-9.]+)(%?)\s*,\s*(-?[0-9.]+)(%?)");
			if (match.Success)
				return Color.FromArgb(Channel(match, 1), Channel(match, 3), Channel(match, 5));
			int found = -1;
			for (int i = 0; i < ColorNames.Length; i++)
			{
				if (value.StartsWith(ColorNames[i], StringComparison.Ordinal) && (found < 0 || ColorNames[i].Length > ColorNames[found].Length))
					found = i;
			}
			if (found >= 0)
				return Color.FromArgb(ColorVals[found][0], ColorVals[found][1], ColorVals[found][2]);
			ok = false;
			return Color.Black;
		}

		/// <summary>
		/// One rgb() channel, a number or a percentage, clamped to 0..255.
		/// </summary>
		static int Channel(Match match, int group)
		{
			double channel;
			if (!double.TryParse(match.Groups[group].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out channel))
				return 0;
			if (match.Groups[group + 1].Value == "%")
				channel = channel * 255 / 100;
			return (int)Math.Round(Math.Max(0, Math.Min(255, channel)));
		}
	}
}
