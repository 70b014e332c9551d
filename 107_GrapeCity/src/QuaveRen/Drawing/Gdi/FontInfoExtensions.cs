using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// Extensions that allow converting FontInfo to Font object
	/// </summary>
	public static class FontInfoExtensions
	{
		/// <summary>
		/// Converts FontInfo to Font object
		/// </summary>
		/// <param name="fontInfo">FontInfo object to convert</param>
		/// <returns>Resulting Font object</returns>
		public static System.Drawing.Font ToNative(this FontInfo fontInfo) => new System.Drawing.Font(fontInfo.Family, fontInfo.Size,
			DegenerateStyle(fontInfo.Family, fontInfo.Style, fontInfo.Weight, fontInfo.Decoration));

		private static System.Drawing.FontStyle DegenerateStyle(string familyName, FontStyle style, FontWeight weight, FontDecoration decoration)
		{
			System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
			// Any weight from SemiBold upward maps to Bold, as GDI+ styles carry only regular or
			// bold weight.
			if (weight >= FontWeight.SemiBold)
				result |= System.Drawing.FontStyle.Bold;
			if ((decoration & FontDecoration.Underline) != 0)
				result |= System.Drawing.FontStyle.Underline;
			if ((decoration & FontDecoration.Strikethrough) != 0)
				result |= System.Drawing.FontStyle.Strikeout;
			// Only Italic sets italic; every other style value leaves it off.
			if (style == FontStyle.Italic)
				result |= System.Drawing.FontStyle.Italic;
			return ValidateStyle(familyName, result);
		}

		//substitute unavailable fontstyle combinations
		/// <summary>
		/// Validates existent font styles and substitutes unavailable combinations 
		/// </summary>
		/// <param name="fontName">Font family name</param>
		/// <param name="fontStyle">Source font style to validate</param>
		/// <returns>Validation result</returns>
		public static System.Drawing.FontStyle ValidateStyle(string fontName, System.Drawing.FontStyle fontStyle)
		{
			System.Drawing.FontFamily ff;
			try
			{
				ff = new System.Drawing.FontFamily(fontName);
			}
			catch (System.ArgumentException)
			{
				// An unknown family name keeps the requested style unchanged.
				return fontStyle;
			}

			// Fallback order is Regular, Bold, Italic, then Bold|Italic; if none is available, the
			// requested style is kept.
			if (!ff.IsStyleAvailable(fontStyle))
			{
				// Decorations are captured before fontStyle is overwritten and re-added
				// afterwards. For example, Bold|Underline on a family without bold becomes
				// Regular|Underline.
				bool underline = (fontStyle & System.Drawing.FontStyle.Underline) != 0;
				bool strike = (fontStyle & System.Drawing.FontStyle.Strikeout) != 0;
				if (ff.IsStyleAvailable(System.Drawing.FontStyle.Regular))
				{
					fontStyle = System.Drawing.FontStyle.Regular;
				}
				else if (ff.IsStyleAvailable(System.Drawing.FontStyle.Bold))
				{
					fontStyle = System.Drawing.FontStyle.Bold;
				}
				else if (ff.IsStyleAvailable(System.Drawing.FontStyle.Italic))
				{
					fontStyle = System.Drawing.FontStyle.Italic;
				}
				else if (ff.IsStyleAvailable(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
				{
					fontStyle = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
				}

				if (underline)
					fontStyle |= System.Drawing.FontStyle.Underline;

				if (strike)
					fontStyle |= System.Drawing.FontStyle.Strikeout;
			}

			return fontStyle;
		}
	}
}
