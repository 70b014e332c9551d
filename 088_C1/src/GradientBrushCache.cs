/*
 * Keeps one GDI+ Brush built from a ThemeBrush description and reuses it until the source changes
 * or, for gradient sources, the target rectangle changes. Source and ForeignBrush both replace the
 * held brush through ReleaseBrush, which disposes only brushes the cache built itself; a brush
 * given through ForeignBrush is handed back for any rectangle. The static Read methods turn theme
 * settings under a key prefix into a ThemeBrush, using the older per-value key layout for formats
 * below ThemeVersions2.Version11 and a single background-brush lookup otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared;
using GradientMode = C1.Framework.GradientMode;

internal class GradientBrushCache : IDisposable
{
	private const string BackColorKey = "BackColor";

	private const string GradientModeKey = "GradientMode";

	private const string BackColor2Key = "BackColor2";

	private const string BlendKey = "Blend";

	private const string InterpolationColorsKey = "InterpolationColors";

	private const string GradientCenterKey = "GradientCenter";

	private const string GammaCorrectionKey = "GammaCorrection";

	private const string BackImageKey = "BackImage";

	private const string BackImageAlignmentKey = "BackImageAlignment";

	private const string BackImageScalingKey = "BackImageScaling";

	/// <summary>
	/// Description the brush is built from; null means no brush, or that a foreign brush is in use.
	/// </summary>
	private ThemeBrush source = null;

	/// <summary>
	/// Rectangle the current brush was built for; compared only when the source is a gradient.
	/// </summary>
	private Rectangle bounds = Rectangle.Empty;

	/// <summary>
	/// Current brush, either created from source or supplied through ForeignBrush; isForeign tells
	/// which.
	/// </summary>
	private Brush brush = null;

	/// <summary>
	/// False after a non-null Source is set, so the first GetBrush builds a brush; true once the
	/// held brush (or null for no source) matches the current state.
	/// </summary>
	private bool isValid = false;

	/// <summary>
	/// True while the held brush came through ForeignBrush; such a brush is dropped but never
	/// disposed by this class.
	/// </summary>
	private bool isForeign = false;

	/// <summary>
	/// Drops any brush still held when the object is collected, disposing it if the cache created
	/// it.
	/// </summary>
	~GradientBrushCache()
	{
		ReleaseBrush();
	}

	/// <summary>
	/// Disposes the brush only when this cache created it; a foreign brush is just dropped and
	/// isForeign reset, so the next brush counts as owned again.
	/// </summary>
	private void ReleaseBrush()
	{
		if (brush != null)
		{
			if (!isForeign)
			{
				brush.Dispose();
			}
			else
			{
				isForeign = false;
			}
			brush = null;
		}
	}

	public void Dispose()
	{
		ReleaseBrush();
	}

	public Brush GetBrush(Rectangle rectangle)
	{
		// Reuses the held brush when nothing it depends on changed: no source (a null brush or a
		// foreign one, returned for any rectangle), a source that isn't a gradient, or a gradient
		// built for this exact rectangle. E.g. a gradient built for 0,0,100,20 is rebuilt when
		// asked for 0,0,100,30.
		if (isValid && (source == null || !source.IsGradient() || bounds == rectangle))
		{
			return brush;
		}
		// A new brush is needed, so the old one is released first rather than held alongside it.
		ReleaseBrush();
		if (source == null)
		{
			brush = null;
		}
		else
		{
			// CreateBrush can return null, e.g. the radial settings do so for a zero width or
			// height; that null is then cached as valid too.
			brush = source.CreateBrush(rectangle);
		}
		bounds = rectangle;
		isValid = true;
		return brush;
	}

	public Brush GetBrush(int x, int y, int width, int height)
	{
		return GetBrush(new Rectangle(x, y, width, height));
	}

	public ThemeBrush Source
	{
		get
		{
			return source;
		}
		set
		{
			// An equal description keeps the cached brush. An accepted change releases it,
			// dropping a held foreign brush without disposal; a null source is valid at once so
			// GetBrush returns null without building, while a non-null one waits for the first
			// GetBrush.
			if (!ThemeBrush.AreEqual(source, value))
			{
				ReleaseBrush();
				source = value;
				isValid = source == null;
				isForeign = false;
			}
		}
	}

	public Brush ForeignBrush
	{
		get
		{
			if (isForeign)
			{
				return brush;
			}
			return null;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("Foreign brush cannot be null");
			}
			// Clears the source through its setter first, then stores the caller's brush marked
			// valid and foreign, so GetBrush returns it for every rectangle and ReleaseBrush never
			// disposes it.
			Source = null;
			brush = value;
			isForeign = true;
			isValid = true;
		}
	}

	/// <summary>
	/// Solid fallback: prefers prefix+BackColor and otherwise takes the first interpolation color,
	/// returning null when neither gives a color, including a color blend with no colors.
	/// </summary>
	private static ThemeBrush ReadSolidSettings(ThemeAccessor accessor, string prefix)
	{
		if (accessor.HasValue(prefix + "BackColor"))
		{
			return new ThemeSolidBrush2
			{
				Color = accessor.GetColor(prefix + "BackColor")
			};
		}
		if (accessor.HasValue(prefix + "InterpolationColors"))
		{
			ColorBlend colorBlend = accessor.GetColorBlend(prefix + "InterpolationColors");
			if (colorBlend != null && colorBlend.Colors.Length != 0)
			{
				return new ThemeSolidBrush2
				{
					Color = colorBlend.Colors[0]
				};
			}
			return null;
		}
		return null;
	}

	private static ThemeBrush ReadLegacySettings(ThemeAccessor accessor, string prefix)
	{
		// Legacy keys are the prefix, a backslash and the value name, e.g. prefix Btn reads
		// Btn\GradientMode; a prefix already ending in a backslash is kept as is.
		if (!prefix.EndsWith("\\"))
		{
			prefix += "\\";
		}
		// A hidden or None gradient mode falls back to a solid brush; every later branch builds a
		// gradient.
		if (accessor.IsHidden(prefix + "GradientMode"))
		{
			return ReadSolidSettings(accessor, prefix);
		}
		GradientMode gradientMode = accessor.GetEnum<GradientMode>(prefix + "GradientMode", GradientMode.None);
		if (gradientMode == GradientMode.None)
		{
			return ReadSolidSettings(accessor, prefix);
		}
		// Read once and used two ways: as the full color table when present and not hidden, and
		// otherwise as the source of endpoint colors when BackColor or BackColor2 is missing, even
		// if hidden.
		ColorBlend colorBlend = accessor.GetColorBlend(prefix + "InterpolationColors", null);
		if (gradientMode == GradientMode.Radial)
		{
			Blend blend;
			Color color;
			Color color2;
			// Radial with a visible color table builds a multi-stop ellipse gradient around the
			// stored center.
			if (colorBlend != null && !accessor.IsHidden(prefix + "InterpolationColors"))
			{
				Point point = accessor.GetPoint(prefix + "GradientCenter", new Point(50, 50));
				// InterpolatedRadialGradientSettings.CenterPoint holds the color table, so the
				// center point itself goes through the base-class property via the cast.
				InterpolatedRadialGradientSettings interpolatedSettings = new InterpolatedRadialGradientSettings
				{
					CenterPoint = colorBlend
				};
				((ThemeRadialBrushBase)interpolatedSettings).CenterPoint = point;
				return interpolatedSettings;
			}
			// Both colors must be present; a lone BackColor falls back to the color table's
			// endpoints.
			if (accessor.HasValue(prefix + "BackColor") && accessor.HasValue(prefix + "BackColor2"))
			{
				color = accessor.GetColor(prefix + "BackColor");
				color2 = accessor.GetColor(prefix + "BackColor2");
			}
			else
			{
				if (colorBlend == null)
				{
					return null;
				}
				// Endpoints of the table, e.g. colors Red, White, Blue give a Red center and a
				// Blue surround.
				color = colorBlend.Colors[0];
				color2 = colorBlend.Colors[colorBlend.Colors.Length - 1];
			}
			blend = accessor.GetBlend(prefix + "Blend", null);
			Point point2 = accessor.GetPoint(prefix + "GradientCenter", new Point(50, 50));
			// RadialGradientSettings.CenterPoint is the center color; as above, the cast reaches
			// the base-class center point.
			RadialGradientSettings radialSettings = new RadialGradientSettings
			{
				CenterPoint = color,
				SurroundColor = color2
			};
			((ThemeRadialBrushBase)radialSettings).CenterPoint = point2;
			radialSettings.Blend = blend;
			return radialSettings;
		}
		// Linear cases start here; the gradient mode becomes an angle, e.g. Vertical gives 90,
		// with true passed as the GammaCorrection default.
		if (colorBlend != null && !accessor.IsHidden(prefix + "InterpolationColors"))
		{
			float angle = GradientSerializer.GetGradientAngle(gradientMode);
			bool useGamma = accessor.GetBool(prefix + "GammaCorrection", true);
			ThemeMultiColorLinearBrush2 multiColorBrush = new ThemeMultiColorLinearBrush2
			{
				Angle = angle
			};
			((ThemeLinearBrushBase)multiColorBrush).GammaCorrection = useGamma;
			multiColorBrush.InterpolationColors = colorBlend;
			return multiColorBrush;
		}
		Color backColor;
		Color backColor2;
		// Two-color linear gradient, using the same both-colors-or-table-endpoints rule as the
		// radial case.
		if (accessor.HasValue(prefix + "BackColor") && accessor.HasValue(prefix + "BackColor2"))
		{
			backColor = accessor.GetColor(prefix + "BackColor");
			backColor2 = accessor.GetColor(prefix + "BackColor2");
		}
		else
		{
			if (colorBlend == null)
			{
				return null;
			}
			backColor = colorBlend.Colors[0];
			backColor2 = colorBlend.Colors[colorBlend.Colors.Length - 1];
		}
		Blend blend2 = accessor.GetBlend(prefix + "Blend", null);
		float gradientAngle = GradientSerializer.GetGradientAngle(gradientMode);
		bool gammaCorrection = accessor.GetBool(prefix + "GammaCorrection", true);
		ThemeTwoColorLinearBrush2 twoColorBrush = new ThemeTwoColorLinearBrush2();
		((ThemeLinearBrushBase)twoColorBrush).Angle = gradientAngle;
		twoColorBrush.Blend = blend2;
		twoColorBrush.StartColor = backColor;
		twoColorBrush.EndColor = backColor2;
		((ThemeLinearBrushBase)twoColorBrush).GammaCorrection = gammaCorrection;
		return twoColorBrush;
	}

	/// <summary>
	/// The current format looks the brush up by the bare prefix, so one trailing backslash is
	/// removed, e.g. Btn\ becomes Btn.
	/// </summary>
	private static ThemeBrush ReadCurrentSettings(ThemeAccessor accessor, string prefix)
	{
		if (prefix.EndsWith("\\"))
		{
			prefix = prefix.Substring(0, prefix.Length - 1);
		}
		return accessor.GetBackgroundBrush(prefix, null);
	}

	/// <summary>
	/// Picks the reader by the accessor's format: 1.0 is below Version11 and uses the legacy keys,
	/// while 1.1, 1.1.1 and later use the current lookup.
	/// </summary>
	public static ThemeBrush ReadSettings(ThemeAccessor accessor, string prefix)
	{
		if (accessor.FormatVersion < ThemeVersions2.Version11)
		{
			return ReadLegacySettings(accessor, prefix);
		}
		return ReadCurrentSettings(accessor, prefix);
	}

	public static ThemeBrush ReadSettingsOrDefault(ThemeAccessor accessor, string prefix, ThemeBrush defaultBrush)
	{
		ThemeBrush settings = ReadSettings(accessor, prefix);
		if (settings != null)
		{
			return settings;
		}
		return defaultBrush;
	}

	/// <summary>
	/// Like ReadSettingsOrDefault, but a solid brush whose color is Transparent or Empty also
	/// yields the default, so an invisible fill never replaces it.
	/// </summary>
	public static ThemeBrush ReadVisibleSettings(ThemeAccessor accessor, string prefix, ThemeBrush defaultBrush)
	{
		ThemeBrush settings = ReadSettings(accessor, prefix);
		if (settings == null)
		{
			return defaultBrush;
		}
		if (!(settings is ThemeSolidBrush2 solidBrush))
		{
			return settings;
		}
		if (!(solidBrush.Color == Color.Transparent) && !solidBrush.Color.IsEmpty)
		{
			return settings;
		}
		return defaultBrush;
	}
}
