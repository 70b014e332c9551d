/*
 * Wraps a report theme so that its colors, fonts, images and constants can be reached either by
 * property or by string name. ThemeAccessor wraps the theme's colors in DerivedColors. That class
 * adds a two-index lookup: the first index chooses a derivation and the second chooses a base
 * color. The chosen color is parsed from HTML notation, blended toward white or black, and
 * formatted as #RRGGBB.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class ThemeAccessor
	{
		private readonly Theme _theme;
		private readonly DerivedColors _colors;

		public ThemeAccessor(Theme theme)
		{
			_theme = theme;
			_colors = new DerivedColors(_theme.Colors);
		}

		public Colors Colors => _colors;

		public Fonts Fonts => _theme.Fonts;

		public Images Images => _theme.Images;

		public ConstantsCollection Constants => _theme.Constants;

		/// <summary>
		/// Only the four exact, case-sensitive property names are recognised; any other name yields
		/// null.
		/// </summary>
		public object this[string name]
		{
			get
			{
				switch (name)
				{
					case nameof(Colors):
						return Colors;
					case nameof(Fonts):
						return Fonts;
					case nameof(Images):
						return Images;
					case nameof(Constants):
						return Constants;
				}
				return null;
			}
		}
	}
	
	internal class DerivedColors : Colors
	{
		public DerivedColors(Colors colors) : base(colors)
		{
		}

		public string this[int derivation, int baseColorIndex]
		{
			get { return DerivedColors.GetDerivedColor(this, derivation, baseColorIndex); }
		}

		internal static string GetDerivedColor(Colors colors, int derivation, int baseColorIndex)
		{
			// The valid range 0 to 5 matches the six ColorDerivation members. Anything outside it
			// is traced as an error and returns null instead of throwing.
			if (derivation < 0 || derivation >= 6)
			{
				System.Diagnostics.Trace.TraceError("Invalid derivation index: " + derivation);
				return null;
			}
			return DeriveColor(colors[baseColorIndex], (ColorDerivation)derivation);
		}
		
		private enum ColorDerivation
		{
			Base,
			Tint20Percent,
			Tint40Percent,
			Tint60Percent,
			Shade75Percent,
			Shade50Percent,
		}

		private static string DeriveColor(string baseColor, ColorDerivation derivation)
		{
			// Null or empty base colors are passed through without parsing.
			if (string.IsNullOrEmpty(baseColor))
				return baseColor;

			Color col = HtmlColorParser.FromHtml(baseColor);
			Color newCol = col;
			switch (derivation)
			{
				case ColorDerivation.Tint20Percent:
					// The factor is the share of the gap to 255 that is added. For example, R=100
					// becomes (255-100)*0.75+100 = 216.25, which rounds to 216.
					newCol = Tint(col, .75f);
					break;
				case ColorDerivation.Tint40Percent:
					newCol = Tint(col, .5f);
					break;
				case ColorDerivation.Tint60Percent:
					newCol = Tint(col, .25f);
					break;
				case ColorDerivation.Shade75Percent:
					// The factor is the share of each channel that is removed. For example, R=200
					// with 0.25 becomes 150.
					newCol = Shade(col, .25f);
					break;
				case ColorDerivation.Shade50Percent:
					newCol = Shade(col, .5f);
					break;
				case ColorDerivation.Base:
					return baseColor;
			}
			// Alpha is dropped, and each channel is written as two uppercase hex digits, so 216
			// becomes "D8".
			return "#" + newCol.R.ToString("X2") + newCol.G.ToString("X2") + newCol.B.ToString("X2");
		}

		/// <summary>
		/// Scales each channel by (1 - percent) toward black. Convert.ToInt32 rounds the float
		/// result to the nearest integer.
		/// </summary>
		static Color Shade(Color color, float percent)
		{
			return Color.FromArgb(Convert.ToInt32(color.R - color.R * percent), Convert.ToInt32(color.G - color.G * percent),
				Convert.ToInt32(color.B - color.B * percent));
		}

		/// <summary>
		/// Moves each channel toward 255 (white) by percent of the remaining distance.
		/// </summary>
		static Color Tint(Color color, float percent)
		{
			return Color.FromArgb(Convert.ToInt32((255 - color.R) * percent + color.R), Convert.ToInt32((255 - color.G) * percent + color.G),
				Convert.ToInt32((255 - color.B) * percent + color.B));
		}
	}
}
