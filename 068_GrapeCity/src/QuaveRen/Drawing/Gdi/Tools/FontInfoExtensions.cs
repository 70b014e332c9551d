/*
 * Converts a FontInfo into a System.Drawing font. Weights from SemiBold up become Bold, underline
 * and line-through decorations become Underline and Strikeout, and only the Italic style value
 * sets Italic. The combined style is then checked against the installed family and replaced by a
 * style the family offers, keeping the decoration flags.
 */
using FDFont = System.Drawing.Font;
using FDFontFamily = System.Drawing.FontFamily;
using FDFontStyle = System.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Drawing.Gdi.Tools
{
	public static class FontInfoExtensions
	{
		public static FDFont ToNative(this FontInfo fontInfo)
		{
			return new FDFont(fontInfo.Family, fontInfo.Size, DegenerateStyle(fontInfo.Family, fontInfo.Style, fontInfo.Weight, fontInfo.Decoration));
		}

		private static FDFontStyle DegenerateStyle(string familyName, FontStyle style, FontWeight weight, FontDecoration decoration)
		{
			FDFontStyle _weight = FDFontStyle.Regular;
			if (weight >= FontWeight.SemiBold)
			{
				_weight = FDFontStyle.Bold;
			}

			FDFontStyle _decoration = FDFontStyle.Regular;
			if (((decoration & FontDecoration.Underline) != 0))
			{
				_decoration |= FDFontStyle.Underline;
			}
			if (((decoration & FontDecoration.Linethrough) != 0))
			{
				_decoration |= FDFontStyle.Strikeout;
			}

			FDFontStyle _style = FDFontStyle.Regular;
			if (style == FontStyle.Italic)
			{
				_style |= FDFontStyle.Italic;
			}

			FDFontStyle result = _weight | _decoration | _style;
			return ValidateStyle(familyName, result);
		}

		/// <summary>
		/// A family name that GDI+ rejects returns the style unchanged. Otherwise, an unavailable
		/// style falls back to the first of Regular, Bold, Italic or Bold Italic that the family
		/// offers. Example: Bold with Underline on a family offering only Regular yields Regular
		/// with Underline. If none is offered, the requested style stays.
		/// </summary>
		public static FDFontStyle ValidateStyle(string fontName, FDFontStyle fontStyle)
		{
			FDFontFamily fontFamily;
			try
			{
				fontFamily = new FDFontFamily(fontName);
			}
			catch (System.ArgumentException)
			{
				return fontStyle;
			}

			if (!fontFamily.IsStyleAvailable(fontStyle))
			{
				bool hasUnderline = (fontStyle & FDFontStyle.Underline) != 0;
				bool hasStrikeout = (fontStyle & FDFontStyle.Strikeout) != 0;

				if (fontFamily.IsStyleAvailable(FDFontStyle.Regular))
					fontStyle = FDFontStyle.Regular;
				else if (fontFamily.IsStyleAvailable(FDFontStyle.Bold))
					fontStyle = FDFontStyle.Bold;
				else if (fontFamily.IsStyleAvailable(FDFontStyle.Italic))
					fontStyle = FDFontStyle.Italic;
				else if (fontFamily.IsStyleAvailable(FDFontStyle.Bold | FDFontStyle.Italic))
					fontStyle = FDFontStyle.Bold | FDFontStyle.Italic;

				if (hasUnderline)
					fontStyle |= FDFontStyle.Underline;
				if (hasStrikeout)
					fontStyle |= FDFontStyle.Strikeout;
			}

			return fontStyle;
		}
	}
}
