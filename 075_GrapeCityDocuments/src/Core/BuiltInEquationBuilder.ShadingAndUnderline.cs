/*
 * Converts shading, stylistic-set and underline settings between the library's Word font and
 * shading model and Open XML Wordprocessing elements, in both directions. ConvertShading and
 * CreateUnderline build an Open XML element lazily, creating it only when the first directly set
 * value is found, and return null when there is nothing to write. CreateStylisticSets emits an
 * entry for every one of the twenty sets, while ApplyStylisticSets and ApplyUnderline copy values
 * from Open XML elements back onto a font. Theme shades and tints are written as two-digit hex and
 * RGB colors as six-digit hex, with -1 written as "auto". ApplyUnderline parses those same forms
 * back. The methods share no state and work only on their arguments.
 */
using System;
using System.Security.Cryptography;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Math = DocumentFormat.OpenXml.Math;
using System.Globalization;
using D = DocumentFormat.OpenXml.Office2010.Word.DrawingShape;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;
using Wp14 = DocumentFormat.OpenXml.Office2010.Word;
using StylisticSets = GrapeCity.Documents.Word.StylisticSets;


namespace GrapeCity.Documents.Core
{
	partial class BuiltInEquationBuilder
	{
		/// <summary>
		/// Builds an Open XML shading element from only the directly set parts of the source
		/// shading, so inherited values are not written out. The foreground pattern color fills
		/// ThemeColor, ThemeShade, ThemeTint and Color. The background pattern color fills the
		/// matching ThemeFill, ThemeFillShade, ThemeFillTint and Fill. The method returns null when
		/// the source has no direct colors and no direct texture.
		/// </summary>
		private Shading ConvertShading(GrapeCity.Documents.Word.Shading shading)
		{
			DocumentFormat.OpenXml.Wordprocessing.Shading result = null;
			if (shading.HasDirectForegroundPatternColor)
			{
				var foreColor = shading.ForegroundPatternColor;
				if (foreColor.HasThemeColorValue)
				{
					if (result == null)
						result = new Shading();
					result.ThemeColor = foreColor.ThemeColorValue;
				}

				// A shade of 0xff is never written, so the attribute is present only for other
				// values. For example, a shade of 0x3F becomes "3F".
				if (foreColor.HasThemeShade && foreColor.ThemeShade != 0xff)
				{
					// The shade is skipped only when a theme color was written above and it is
					// None. When no theme color was written, the shade is still emitted.
					if (result?.ThemeColor == null || result.ThemeColor != ThemeColorValues.None)
					{
						if (result == null)
							result = new Shading();
						result.ThemeShade = foreColor.ThemeShade.ToString("X2", CultureInfo.InvariantCulture);
					}
				}

				if (foreColor.HasThemeTint && foreColor.ThemeTint != 0xff)
				{
					if (result?.ThemeColor == null || result.ThemeColor != ThemeColorValues.None)
					{
						if (result == null)
							result = new Shading();
						result.ThemeTint = foreColor.ThemeTint.ToString("X2", CultureInfo.InvariantCulture);
					}
				}

				if (foreColor.HasRawRgb)
				{
					if (result == null)
						result = new Shading();
					var rgb = foreColor.RawRgb;
					// A raw value of -1 becomes "auto". Any other value becomes six uppercase hex
					// digits, so 0x1F4E79 gives "1F4E79" and 255 gives "0000FF".
					result.Color = rgb != -1 ? rgb.ToString("X6", CultureInfo.InvariantCulture) : "auto"; ;
				}
			}

			// The background color follows the same rules as the foreground, but writes to the
			// fill attributes and checks ThemeFill instead of ThemeColor.
			if (shading.HasDirectBackgroundPatternColor)
			{
				var backColor = shading.BackgroundPatternColor;
				if (backColor.HasThemeColorValue)
				{
					if (result == null)
						result = new Shading();
					result.ThemeFill = backColor.ThemeColorValue;
				}

				// As with the foreground, 0xff is dropped. The check below skips the value only
				// when ThemeFill was set to None.
				if (backColor.HasThemeShade && backColor.ThemeShade != 0xff)
				{
					if (result?.ThemeFill == null || result.ThemeFill != ThemeColorValues.None)
					{
						if (result == null)
							result = new Shading();
						result.ThemeFillShade = backColor.ThemeShade.ToString("X2", CultureInfo.InvariantCulture);
					}
				}

				if (backColor.HasThemeTint && backColor.ThemeTint != 0xff)
				{
					if (result?.ThemeFill == null || result.ThemeFill != ThemeColorValues.None)
					{
						if (result == null)
							result = new Shading();
						result.ThemeFillTint = backColor.ThemeTint.ToString("X2", CultureInfo.InvariantCulture);
					}
				}

				if (backColor.HasRawRgb)
				{
					if (result == null)
						result = new Shading();
					var fill = backColor.RawRgb;
					// The same -1 to "auto" rule as the foreground color applies here, so
					// ApplyUnderline-style parsing of the attribute would read "auto" back as a
					// failed hex parse.
					result.Fill = fill != -1 ? fill.ToString("X6",CultureInfo.InvariantCulture) : "auto";
				}
			}


			// Once any attribute has been written, Val is always set. It comes from the direct
			// texture when there is one, otherwise from the effective Texture. As a result, every
			// non-null element returned carries a pattern value.
			if (shading.HasDirectTexture)
			{
				if (result == null)
					result = new Shading();
				result.Val = (DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues)(shading.DirectTexture);
			}
			else if (result != null)
				result.Val = (DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues)(shading.Texture);

			return result;
		}

		/// <summary>
		/// Reads each StyleSet child and turns on the matching font flag for every set that is
		/// enabled. Flags are only ORed in and never cleared. A set marked false therefore leaves
		/// the font's existing flag as it was rather than removing it. Non-StyleSet children, and
		/// entries without an Id, are ignored.
		/// </summary>
		private void ApplyStylisticSets(DocumentFormat.OpenXml.Office2010.Word.StylisticSets sets, GrapeCity.Documents.Word.Font font)
		{
			if (sets == null) return;
			foreach (var item in sets.ChildElements)
			{
				if (item is DocumentFormat.OpenXml.Office2010.Word.StyleSet ss)
				{
					if (ss.Id == null)
						continue;
					// A missing Val counts as enabled. Only the explicit False and Zero values
					// keep a set from being applied.
					if (ss.Val == null || (ss.Val.Value != DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False && ss.Val.Value != DocumentFormat.OpenXml.Office2010.Word.OnOffValues.Zero))
					{
						switch (ss.Id.Value)
						{
							case 1:
								font.StylisticSets |= StylisticSets.Set01;
								continue;
							case 2:
								font.StylisticSets |= StylisticSets.Set02;
								continue;
							case 3:
								font.StylisticSets |= StylisticSets.Set03;
								continue;
							case 4:
								font.StylisticSets |= StylisticSets.Set04;
								continue;
							case 5:
								font.StylisticSets |= StylisticSets.Set05;
								continue;
							case 6:
								font.StylisticSets |= StylisticSets.Set06;
								continue;
							case 7:
								font.StylisticSets |= StylisticSets.Set07;
								continue;
							case 8:
								font.StylisticSets |= StylisticSets.Set08;
								continue;
							case 9:
								font.StylisticSets |= StylisticSets.Set09;
								continue;
							case 10:
								font.StylisticSets |= StylisticSets.Set10;
								continue;
							case 11:
								font.StylisticSets |= StylisticSets.Set11;
								continue;
							case 12:
								font.StylisticSets |= StylisticSets.Set12;
								continue;
							case 13:
								font.StylisticSets |= StylisticSets.Set13;
								continue;
							case 14:
								font.StylisticSets |= StylisticSets.Set14;
								continue;
							case 15:
								font.StylisticSets |= StylisticSets.Set15;
								continue;
							case 16:
								font.StylisticSets |= StylisticSets.Set16;
								continue;
							case 17:
								font.StylisticSets |= StylisticSets.Set17;
								continue;
							case 18:
								font.StylisticSets |= StylisticSets.Set18;
								continue;
							case 19:
								font.StylisticSets |= StylisticSets.Set19;
								continue;
							case 20:
								font.StylisticSets |= StylisticSets.Set20;
								continue;
							// Ids outside 1 to 20 have no flag, so they are passed over without
							// error.
							default:
								continue;
						}
					}
				}
			}
		}

		/// <summary>
		/// Emits one StyleSet for each id from 1 to 20, in ascending order. Each entry is True when
		/// the matching flag is on and False otherwise. For example, flags Set01 | Set03 produce
		/// ids 1 and 3 as True and the other eighteen as False.
		/// </summary>
		private DocumentFormat.OpenXml.Office2010.Word.StylisticSets CreateStylisticSets(GrapeCity.Documents.Word.Font font)
		{
			if (!font.HasDirectBoldBi) return null;
			var result = new DocumentFormat.OpenXml.Office2010.Word.StylisticSets();
			#region
			// Disabled sets are written as explicit False entries. When the result is read back by
			// ApplyStylisticSets, only the True entries raise flags.
			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 1,
				Val = (font.StylisticSets & StylisticSets.Set01) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 2,
				Val = (font.StylisticSets & StylisticSets.Set02) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 3,
				Val = (font.StylisticSets & StylisticSets.Set03) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 4,
				Val = (font.StylisticSets & StylisticSets.Set04) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 5,
				Val = (font.StylisticSets & StylisticSets.Set05) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 6,
				Val = (font.StylisticSets & StylisticSets.Set06) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 7,
				Val = (font.StylisticSets & StylisticSets.Set07) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 8,
				Val = (font.StylisticSets & StylisticSets.Set08) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 9,
				Val = (font.StylisticSets & StylisticSets.Set09) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 10,
				Val = (font.StylisticSets & StylisticSets.Set10) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 11,
				Val = (font.StylisticSets & StylisticSets.Set11) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 12,
				Val = (font.StylisticSets & StylisticSets.Set12) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 13,
				Val = (font.StylisticSets & StylisticSets.Set13) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 14,
				Val = (font.StylisticSets & StylisticSets.Set14) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 15,
				Val = (font.StylisticSets & StylisticSets.Set15) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 16,
				Val = (font.StylisticSets & StylisticSets.Set16) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 17,
				Val = (font.StylisticSets & StylisticSets.Set17) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 18,
				Val = (font.StylisticSets & StylisticSets.Set18) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 19,
				Val = (font.StylisticSets & StylisticSets.Set19) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});

			result.AppendChild(new DocumentFormat.OpenXml.Office2010.Word.StyleSet()
			{
				Id = 20,
				Val = (font.StylisticSets & StylisticSets.Set20) != 0 ? DocumentFormat.OpenXml.Office2010.Word.OnOffValues.True : DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False
			});


			#endregion
			return result;

		}

		/// <summary>
		/// Copies underline style and color from an Open XML underline onto the font, touching only
		/// the attributes that are present. A null element leaves the font unchanged.
		/// </summary>
		private void ApplyUnderline(DocumentFormat.OpenXml.Wordprocessing.Underline underline, GrapeCity.Documents.Word.FontBase font)
		{
			if (underline == null)
				return;

			if (underline.Val != null)
				font.Underline = (GrapeCity.Documents.Word.Underline)(underline.Val.Value);

			if (underline.Color != null)
			{
				// The color is read as hex, so "FF0000" gives 16711680. A value such as "auto"
				// fails to parse and is stored as -1, which CreateUnderline writes back out as
				// "auto".
				if (int.TryParse(underline.Color.Value,
						NumberStyles.HexNumber,
						CultureInfo.InvariantCulture, out var rgb))
				{
					font.UnderlineColor.RawRgb = rgb;
				}
				else
				{
					font.UnderlineColor.RawRgb = -1;
				}
			}

			if (underline.ThemeColor != null)
				font.UnderlineColor.ThemeColorValue = underline.ThemeColor.Value;

			// Unlike the color, the shade and tint go through byte.Parse. A value that is not hex,
			// or is larger than FF, throws instead of falling back.
			if (underline.ThemeShade != null)
				font.UnderlineColor.ThemeShade = byte.Parse(underline.ThemeShade.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

			if (underline.ThemeTint != null)
				font.UnderlineColor.ThemeTint = byte.Parse(underline.ThemeTint.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Builds an Open XML underline from the font's direct underline style and direct underline
		/// color, returning null when neither is set. It uses the same encodings as ConvertShading:
		/// two-digit hex for shade and tint, six-digit hex or "auto" for the color.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.Underline CreateUnderline(GrapeCity.Documents.Word.FontBase font)
		{
			DocumentFormat.OpenXml.Wordprocessing.Underline result = null;

			if (font.HasDirectUnderline)
			{
				if (result == null)
					result = new Underline();
				result.Val = (DocumentFormat.OpenXml.Wordprocessing.UnderlineValues)(font.DirectUnderline);
			}

			// Unlike ConvertShading, the shade and tint here are written whatever theme color
			// value was set before them.
			if (font.HasDirectUnderlineColor)
			{
				var color = font.UnderlineColor;
				if (color.HasThemeColorValue)
				{
					if (result == null)
						result = new Underline();
					result.ThemeColor = color.ThemeColorValue;
				}

				// A shade of 0xff is left out. For example, 0x80 is written as "80".
				if (color.HasThemeShade && color.ThemeShade != 0xff)
				{
					if (result == null)
						result = new Underline();
					result.ThemeShade = color.ThemeShade.ToString("X2", CultureInfo.InvariantCulture);
				}
				if (color.HasThemeTint && color.ThemeTint != 0xff)
				{
					if (result == null)
						result = new Underline();
					result.ThemeTint = color.ThemeTint.ToString("X2", CultureInfo.InvariantCulture);
				}

				if (color.HasRawRgb)
				{
					if (result == null)
						result = new Underline();
					var rgb = color.RawRgb;
					// Writes -1 as "auto" and any other value as six hex digits, so 0xC00000
					// becomes "C00000".
					result.Color = rgb != -1 ? rgb.ToString("X6", CultureInfo.InvariantCulture) : "auto";
				}

			}

			return result;
		}
	}
}
