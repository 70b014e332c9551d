using System;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Reads a report colour written as HTML: "#RGB", "#RRGGBB", "#AARRGGBB" (as ColorExtension.ToRgbString
	/// writes transparent colours) or a colour name. Text it cannot read gives Color.Empty, which callers
	/// replace by their default.
	/// </summary>
	internal static class HtmlColorParser
	{
		public static Color FromHtml(string htmlColor)
		{
			if (string.IsNullOrEmpty(htmlColor))
				return Color.Empty;
			string text = htmlColor.Trim();
			if (text.StartsWith("#", StringComparison.Ordinal))
			{
				string hex = text.Substring(1);
				if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint value))
					return Color.Empty;
				switch (hex.Length)
				{
					case 3:
						return Color.FromArgb((int)(((value >> 8) & 0xF) * 17), (int)(((value >> 4) & 0xF) * 17), (int)((value & 0xF) * 17));
					case 6:
						return Color.FromArgb((int)(0xFF000000 | value));
					case 8:
						return Color.FromArgb((int)value);
					default:
						return Color.Empty;
				}
			}
			Color named = Color.FromName(text);
			if (named.IsKnownColor)
				return named;
			try
			{
				return ColorTranslator.FromHtml(text);
			}
			catch (Exception)
			{
				return Color.Empty;
			}
		}
	}
}
