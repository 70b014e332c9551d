using ThemeUtilities = GrapeCity.Framework.Spread.InputMan.CellType.Mathematics.Math;
using System;
using System.Drawing;
using GrapeCity.Framework;
using System.Windows.Forms;

namespace GrapeCity.Framework.Drawing.Themes
{
	/// <summary>
	/// Represents the colors of a visual element in various states.
	/// </summary>
	[Serializable]
	internal sealed class ColorScheme : ICloneable
	{
		public ColorScheme()
		{
		}

		private Color _background;
		private Color _foreground;
		private Color _dimBackground;
		private Color _shade;
		private Color _darkShade;
		private Color _light;
		private Color _dimLight;
		private Color _frame;
		private Color _disabledForeground;
		private Color _disabledBackground;
		private Color _contrast;

		/// <summary>
		/// Inverts the specified color. For example, inverting Color.Black gives Color.White.
		/// </summary>
		public static Color Invert(Color a)
		{
			// ToWin32 packs the color as 0x00BBGGRR, so complementing and masking to 24 bits flips
			// each channel and drops alpha; for example (255, 0, 0) becomes (0, 255, 255).
			return ColorTranslator.FromWin32((int)(~ColorTranslator.ToWin32(a) & 0xffffff));
		}

		/// <summary>
		/// Merges the specified colors by using a bitwise and. For example, merging yellow and green gives dark yellow.
		/// </summary>
		public static Color Merge(Color a, Color b)
		{
			// The channels are ANDed bit by bit, so each result channel is never brighter than
			// either input; for example (255, 255, 0) with (0, 128, 0) gives (0, 128, 0).
			return ColorTranslator.FromWin32((int)(ColorTranslator.ToWin32(a) & ColorTranslator.ToWin32(b)));
		}

		/// <devdoc>
		/// Creates a system color scheme based on the colors in the Windows color
		/// scheme.
		/// </devdoc>
		public static ColorScheme System
		{
			get
			{
				// Each get builds a new SystemColorSchemes and a new ColorScheme, so callers may
				// change the result without affecting later reads.
				return Systems[SystemColors.Control, SystemColors.ControlText];
			}
		}

		/// <devdoc>
		/// Provides color schemes for the current Windows color scheme.
		/// </devdoc>
		public static SystemColorSchemes Systems
		{
			get
			{
				return new SystemColorSchemes();
			}
		}

		/// <summary>
		/// Provides a standard color scheme based on the Windows control colors.
		/// </summary>
		public static ColorScheme Standard
		{
			get
			{
				// Each call returns a new instance built from the control colors with the default
				// percentages.
				return Standards[SystemColors.Control, SystemColors.ControlText];
			}
		}

		/// <summary>
		/// Provides standard color schemes based on specified colors.
		/// </summary>
		public static StandardColorSchemes Standards
		{
			get
			{
				return new StandardColorSchemes();
			}
		}

		/// <summary>
		/// Gets or sets the primary background color.
		/// </summary>
		public Color Background
		{
			get
			{
				return _background;
			}
			set
			{
				_background = value;
			}
		}

		/// <summary>
		/// Gets or sets the primary foreground color.
		/// </summary>
		public Color Foreground
		{
			get
			{
				return _foreground;
			}
			set
			{
				_foreground = value;
			}
		}

		/// <summary>
		/// Gets or sets the dimmed background color.
		/// </summary>
		public Color DimBackground
		{
			get
			{
				return _dimBackground;
			}
			set
			{
				_dimBackground = value;
			}
		}

		/// <summary>
		/// Gets or sets the shade color.
		/// </summary>
		public Color Shade
		{
			get
			{
				return _shade;
			}
			set
			{
				_shade = value;
			}
		}

		/// <summary>
		/// Gets or sets the secondary shade color.
		/// </summary>
		public Color DarkShade
		{
			get
			{
				return _darkShade;
			}
			set
			{
				_darkShade = value;
			}
		}

		/// <summary>
		/// Gets or sets the primary light color.
		/// </summary>
		public Color Light
		{
			get
			{
				return _light;
			}
			set
			{
				_light = value;
			}
		}

		/// <summary>
		/// Gets or sets the secondary light color.
		/// </summary>
		public Color DimLight
		{
			get
			{
				return _dimLight;
			}
			set
			{
				_dimLight = value;
			}
		}

		/// <summary>
		/// Gets or sets the border/frame color.
		/// </summary>
		public Color Frame
		{
			get
			{
				return _frame;
			}
			set
			{
				_frame = value;
			}
		}

		/// <summary>
		/// Gets or sets the disabled foreground color.
		/// </summary>
		public Color DisabledForeground
		{
			get
			{
				return _disabledForeground;
			}
			set
			{
				_disabledForeground = value;
			}
		}

		/// <summary>
		/// Gets or sets the disabled background color.
		/// </summary>
		public Color DisabledBackground
		{
			get
			{
				return _disabledBackground;
			}
			set
			{
				_disabledBackground = value;
			}
		}

		/// <summary>
		/// Gets or sets the contrast color.
		/// </summary>
		/// <example>"Contrast" could be used for the text color in a visual element, achieving the following effects:<br/>
		/// 1)Pressed button: a button has an inactive background and has the "contrasting" text color on the button itself, which is an inversion of
		/// the other elements' inactive text color.<br/>
		/// 2)Pressed radio button: a radio button has "active" or "pressedActive" as a background, and its text "contrasts" with the other radio buttons.
		/// 3)Pressed checkbox: a checbox has "active" or "pressedActive" as a background, and its text "contrasts" with the other checkboxes. </example>
		public Color Contrast
		{
			get
			{
				return _contrast;
			}
			set
			{
				_contrast = value;
			}
		}

		object ICloneable.Clone()
		{
			// The copy is shallow, but every field is a Color value, so a clone shares no mutable
			// state with its source.
			return MemberwiseClone();
		}

		public ColorScheme Clone()
		{
			return (ColorScheme)((ICloneable)this).Clone();
		}

		internal sealed class SystemColorSchemes
		{
			internal SystemColorSchemes()
			{
			}

			public ColorScheme this[Color background, Color foreground]
			{
				get
				{
					// 0.5 is the brightness under which a background counts as dark and gets
					// lightened instead of darkened. The high-contrast flag is read from the
					// system on each call.
					return this[background, foreground, 0.5f, SystemInformation.HighContrast];
				}
			}

			public ColorScheme this[Color background, Color foreground, float brightnessFactor, bool highcontrast]
			{
				get
				{
					ColorScheme scheme = new ColorScheme();
					scheme.Background = background;
					scheme.Foreground = foreground;
					scheme.Frame = foreground;

					// For the exact system control color, the system's own 3D colors are used. Any
					// other background gets colors derived through ControlPaint.
					if (scheme.Background == SystemColors.Control)
					{
						scheme.Shade = SystemColors.ControlDark;
						scheme.DarkShade = SystemColors.ControlDarkDark;
						scheme.Light = SystemColors.ControlLightLight;
					}
					else if (!highcontrast)
					{
						scheme.Shade = ControlPaint.Dark(scheme.Background);
						scheme.DarkShade = ControlPaint.DarkDark(scheme.Background);
						scheme.Light = ControlPaint.LightLight(scheme.Background);
					}
					else
					{
						scheme.Shade = ControlPaint.Dark(scheme.Background);
						// In high contrast, DarkShade is taken from LightLight rather than
						// DarkDark, so it is as light as Light.
						scheme.DarkShade = ControlPaint.LightLight(scheme.Background);
						scheme.Light = ControlPaint.LightLight(scheme.Background);
					}

					float dim = 0.9f;
					// Dark backgrounds are scaled up by 1.2 and light ones down by 0.9, so the
					// dimmed color always moves toward mid-range. For example, (40, 40, 40)
					// becomes (48, 48, 48) and (200, 200, 200) becomes (180, 180, 180).
					if (scheme.Background.GetBrightness() < brightnessFactor)
						dim = 1.2f;

					scheme.DimBackground = Color.FromArgb(GetAdjustedColor(dim, scheme.Background.R), GetAdjustedColor(dim, scheme.Background.G), GetAdjustedColor(dim, scheme.Background.B));
					dim = 0.9f;
					if (scheme.Light.GetBrightness() < brightnessFactor)
						dim = 1.2f;
					scheme.DimLight = Color.FromArgb(GetAdjustedColor(dim, scheme.Light.R), GetAdjustedColor(dim, scheme.Light.G), GetAdjustedColor(dim, scheme.Light.B));
					// This runs after DimLight is computed, so DimLight is derived from the
					// undimmed Light.
					if (highcontrast && scheme.Background == SystemColors.Control)
					{
						scheme.Light = scheme.DimLight;
					}

					// On a dark background the contrast color is the lightened DimLight, and on a
					// light one it is Shade, so Contrast stays readable either way.
					if (scheme.Background.GetBrightness() < brightnessFactor)
					{
						scheme.Contrast = scheme.DimLight;
					}
					else
					{
						scheme.Contrast = scheme.Shade;
					}

					scheme.DisabledForeground = scheme.Shade;
					// This assigns the property to itself, so DisabledBackground keeps its default
					// empty Color.
					scheme.DisabledBackground = scheme.DisabledBackground;

					return scheme;
				}
			}

			private int GetAdjustedColor(float luminosity, int rgb)
			{
				// The cast truncates toward zero, and the result is clamped to 0..255. For
				// example, 1.2 × 230 = 276 is clamped to 255, and 0.9 × 45 = 40.5 becomes 40.
				int adjustedColor = (int)(luminosity * rgb);
				return Math.Max(0, adjustedColor > 255 ? 255 : adjustedColor);
			}
		}

		internal sealed class StandardColorSchemes
		{
			internal StandardColorSchemes()
			{
			}

			public ColorScheme this[Color background, Color foreground]
			{
				get
				{
					// These defaults ask for a light color 25% brighter and a shade 25% darker
					// than the background, with 0.5 as the dark/light brightness threshold.
					return this[background, foreground, 0.25f, -0.25f, 0.5f];
				}
			}

			public ColorScheme this[Color background, Color foreground, float lightPercentage, float shadePercentage, float brightnessFactor]
			{
				get
				{
					ColorScheme scheme = new ColorScheme();
					scheme.Background = background;
					scheme.Foreground = foreground;
					scheme.Frame = foreground;

					// The relative percentage is turned into an absolute multiplier by
					// ThemeUtilities before it scales each channel; Light comes out as background
					// × multiplier, clamped to 0..255.
					lightPercentage = (float)ThemeUtilities.PercentageRelativeToAbsolute(lightPercentage);
					scheme.Light = Color.FromArgb(GetAdjustedColor(lightPercentage, scheme.Background.R), GetAdjustedColor(lightPercentage, scheme.Background.G), GetAdjustedColor(lightPercentage, scheme.Background.B));

					shadePercentage = (float)ThemeUtilities.PercentageRelativeToAbsolute(shadePercentage);
					scheme.Shade = Color.FromArgb(GetAdjustedColor(shadePercentage, scheme.Background.R), GetAdjustedColor(shadePercentage, scheme.Background.G), GetAdjustedColor(shadePercentage, scheme.Background.B));
					// DarkShade darkens 1.2 times as much as Shade, e.g. 0.75 gives 0.7.
					float adjustedShadePercentage = 1f - (1f - shadePercentage) * 1.2f;
					scheme.DarkShade = Color.FromArgb(GetAdjustedColor(adjustedShadePercentage, scheme.Background.R), GetAdjustedColor(adjustedShadePercentage, scheme.Background.G), GetAdjustedColor(adjustedShadePercentage, scheme.Background.B));

					float dim = 0.9f;
					if (scheme.Background.GetBrightness() < brightnessFactor)
						dim = 1.2f;
                    scheme.DimBackground = Color.FromArgb(GetAdjustedColor(dim, scheme.Background.R), GetAdjustedColor(dim, scheme.Background.G), GetAdjustedColor(dim, scheme.Background.B));

					dim = 0.9f;
					if (scheme.Light.GetBrightness() < brightnessFactor)
						dim = 1.2f;
					scheme.DimLight = Color.FromArgb(GetAdjustedColor(dim, scheme.Light.R), GetAdjustedColor(dim, scheme.Light.G), GetAdjustedColor(dim, scheme.Light.B));

					// Dark backgrounds get the lightened DimLight as Contrast, and light
					// backgrounds get Shade.
					if (scheme.Background.GetBrightness() < brightnessFactor)
					{
						scheme.Contrast = scheme.DimLight;
					}
					else
					{
						scheme.Contrast = scheme.Shade;
					}

					scheme.DisabledForeground = scheme.Shade;
					// This assigns the property to itself, so DisabledBackground is never set here
					// and keeps its default empty Color.
					scheme.DisabledForeground = scheme.DisabledForeground;
					return scheme;
				}
			}

			private int GetAdjustedColor(float luminosity, int rgb)
			{
				int adjustedColor = (int)(luminosity * rgb);
				return Math.Max(0, adjustedColor > 255 ? 255 : adjustedColor);
			}
		}
	}
}
