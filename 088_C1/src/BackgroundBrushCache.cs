/*
 * Holds one GDI+ brush for painting a background and rebuilds it only when needed. The brush comes
 * either from a ThemeBrush2 description set through Settings, which GetBrush builds lazily for the
 * requested rectangle, or from an outside brush set through ForeignBrush, which the cache hands
 * back but never disposes. A gradient description is rebuilt whenever the rectangle changes, while
 * other descriptions are built once and reused for any rectangle. The static ReadSettings family
 * turns theme keys under a prefix into a ThemeBrush2, and the theme's format version decides which
 * key layout is read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared;

internal class BackgroundBrushCache : IDisposable
{
    #region destructor

    /// <summary>
    /// Releases the cached brush when the cache is collected without Dispose; a foreign brush is
    /// only dropped, not disposed.
    /// </summary>
    ~BackgroundBrushCache()
    {
        ReleaseBrush();
    }

    #endregion

    #region object model

    public void Dispose()
    {
        ReleaseBrush();
    }

    /// <summary>
    /// Returns the brush for rect. The cached one is reused when IsAutoUpdate is set and there is
    /// no description, the description is not a gradient, or rect equals the last one. Otherwise
    /// the old brush is released and a new one is created. For example, a gradient asked for 100x20
    /// twice gets the same brush, but a later 100x30 disposes it and builds another. The returned
    /// brush belongs to the cache and may be disposed on the next rebuild or on Dispose.
    /// </summary>
    public Brush GetBrush(Rectangle rect)
    {
        if (IsAutoUpdate)
        {
            // With no description this returns whatever is stored: the foreign brush, or null
            // after Settings was cleared.
            if (source == null || !source.IsGradient() || lastRect == rect)
                return brush;
        }
        ReleaseBrush();
        if (source == null)
            brush = null;
        else
            brush = source.CreateBrush(rect);
        lastRect = rect;
        // Marks the brush as current so later calls can reuse it; the Settings setter clears this
        // to force a rebuild on the next call.
        IsAutoUpdate = true;
        return brush;
    }

    public Brush GetBrushAt(int x, int y, int width, int height)
    {
        return GetBrush(new Rectangle(x, y, width, height));
    }

    public ThemeBrush2 Settings
    {
        get
        {
            return source;
        }
        set
        {
            // An equal description keeps the current brush, so assigning the same settings again
            // does not force a rebuild.
            if (ThemeBrush2.AreEqual(source, value))
                return;

            ReleaseBrush();
            source = value;
            // A non-null description leaves IsAutoUpdate false so the next GetBrush builds a
            // brush; with null there is nothing to build and GetBrush returns the null brush.
            IsAutoUpdate = source == null;
            OwnBrush = false;
        }
    }

    /// <summary>
    /// Returns the brush only when it was supplied from outside; a brush built from Settings is not
    /// exposed here.
    /// </summary>
    public Brush ForeignBrush
    {
        get
        {
            if (OwnBrush)
                return brush;
            else
                return null;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("Foreign brush cannot be null");

            // Settings is cleared before the brush is stored, because its setter may call
            // ReleaseBrush and would otherwise drop the new brush.
            Settings = null;
            brush = value;
            // Marks the brush as supplied from outside, so ReleaseBrush forgets it without
            // disposing it.
            OwnBrush = true;
            IsAutoUpdate = true;
        }
    }

    #endregion

    #region implementation (private)

    /// <summary>
    /// Disposes a brush built by the cache but only forgets a foreign one, and resets OwnBrush so
    /// the next brush counts as the cache's own.
    /// </summary>
    private void ReleaseBrush()
    {
        if (brush != null)
        {
            if (!OwnBrush)
                brush.Dispose();
            else
                OwnBrush = false;
            brush = null;
        }
    }

    #endregion

    #region fields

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

    private ThemeBrush2 source;
    private Rectangle lastRect;
    private Brush brush;
    /// <summary>
    /// True when brush matches the current description and last rectangle and may be returned as
    /// is.
    /// </summary>
    private bool IsAutoUpdate;
    /// <summary>
    /// True while brush came from the ForeignBrush setter; such a brush is never disposed here.
    /// </summary>
    private bool OwnBrush;
    #endregion

    #region static methods (public)

    /// <summary>
    /// Reads a solid brush from the legacy keys. BackColor wins; otherwise the first color of
    /// InterpolationColors is used. The result is null when neither key yields a color, including
    /// when the color list is empty.
    /// </summary>
    private static ThemeBrush2 ReadXml19(ThemeReader atheme, string prefix)
    {
        if (atheme.HasValue(prefix + "BackColor"))
        {
            return new ThemeSolidBrush3 { Color = atheme.GetColor(prefix + "BackColor") };
        }
        if (atheme.HasValue(prefix + "InterpolationColors"))
        {
            ColorBlend colorBlend = atheme.GetColorBlend(prefix + "InterpolationColors");
            if (colorBlend != null && colorBlend.Colors.Length > 0)
            {
                return new ThemeSolidBrush3 { Color = colorBlend.Colors[0] };
            }
            else return null;
        }
        else return null;
    }

    private static ThemeBrush2 ReadXml11(ThemeReader atheme, string prefix)
    {
        // Keys are built as prefix plus name, so the prefix must end in a backslash separator.
        if (!prefix.EndsWith("\\"))
            prefix += "\\";
        // A hidden GradientMode or a mode of None means no gradient, so only a solid color is
        // read.
        if (atheme.IsHidden(prefix + "GradientMode"))
            return ReadXml19(atheme, prefix);
        C1.Framework.GradientMode gmode = atheme.GetEnum<C1.Framework.GradientMode>(prefix + "GradientMode", C1.Framework.GradientMode.None);
        if (gmode == C1.Framework.GradientMode.None) return ReadXml19(atheme, prefix);
        ColorBlend colorBlend = atheme.GetColorBlend(prefix + "InterpolationColors", null);
        // Radial mode builds a path gradient, and a visible color list wins over the two-color
        // form.
        if (gmode == C1.Framework.GradientMode.Radial)
        {
            Color color1, color2;
            if (colorBlend != null && !atheme.IsHidden(prefix + "InterpolationColors"))
            {
                // The default center equals PathGradientBase's default point, which
                // CreatePathBrush reads as percentages of the box.
                Point cen = atheme.GetPoint(prefix + "GradientCenter", new Point(0x32, 0x32));
                // PathInterpolatedGradient hides CenterPoint with a ColorBlend property, so the
                // initializer stores the color list and the cast reaches the base point center.
                PathInterpolatedGradient msource = new PathInterpolatedGradient()
                {
                    CenterPoint = colorBlend
                };
                ((PathGradientBase)msource).CenterPoint = cen;
                return msource;
            }
            else
            {
                // Without both BackColor keys, the two colors fall back to the first and last
                // entries of the color list; with no list there is nothing to draw and null is
                // returned.
                if (atheme.HasValue(prefix + "BackColor") && atheme.HasValue(prefix + "BackColor2"))
                {
                    color1 = atheme.GetColor(prefix + "BackColor");
                    color2 = atheme.GetColor(prefix + "BackColor2");
                }
                else
                {
                    if (colorBlend == null) return null;
                    color1 = colorBlend.Colors[0];
                    color2 = colorBlend.Colors[colorBlend.Colors.Length - 1];
                }
                Blend blend = atheme.GetBlend(prefix + "Blend", null);

                Point cen = atheme.GetPoint(prefix + "GradientCenter", new Point(0x32, 0x32));
                // In PathGradientSettings CenterPoint is the center color, so the cast below is
                // needed to set the point.
                PathGradientSettings psource = new PathGradientSettings()
                {
                    CenterPoint = color1,
                    SurroundColor = color2
                };
                ((PathGradientBase)psource).CenterPoint = cen;
                psource.Blend = blend;
                return psource;
            }
        }
        if (colorBlend != null && !atheme.IsHidden(prefix + "InterpolationColors"))
        {
            // Linear forms store the mode as an angle in Factor, e.g. Vertical becomes 90;
            // GammaCorrection defaults to true when its key is absent.
            float angle = GradientConverter.GetGradientAngle(gmode);
            bool gamma = atheme.GetBool(prefix + "GammaCorrection", true);
            // Here the Factor initializer sets the base angle and the derived GammaCorrection
            // holds the color list, so the cast is needed to set the base flag.
            LinearInterpolatedGradient msource = new LinearInterpolatedGradient { Factor = angle };
            ((ThemeGradientBase)msource).GammaCorrection = gamma;
            msource.GammaCorrection = colorBlend;
            return msource;
        }
        else
        {
            Color color1, color2;
            if (atheme.HasValue(prefix + "BackColor") && atheme.HasValue(prefix + "BackColor2"))
            {
                color1 = atheme.GetColor(prefix + "BackColor");
                color2 = atheme.GetColor(prefix + "BackColor2");
            }
            else
            {
                if (colorBlend == null) return null;
                color1 = colorBlend.Colors[0];
                color2 = colorBlend.Colors[colorBlend.Colors.Length - 1];
            }
            Blend blend = atheme.GetBlend(prefix + "Blend", null);
            float angle = GradientConverter.GetGradientAngle(gmode);
            bool gamma = atheme.GetBool(prefix + "GammaCorrection", true);
            // On LinearGradientSettings, GammaCorrection and Factor hold the two colors, so the
            // casts reach the base angle and gamma flag.
            LinearGradientSettings lsource = new LinearGradientSettings();
            ((ThemeGradientBase)lsource).Factor = angle;
            lsource.BlendFactors = blend;
            lsource.GammaCorrection = color1;
            lsource.Factor = color2;
            ((ThemeGradientBase)lsource).GammaCorrection = gamma;
            return lsource;
        }
    }

    /// <summary>
    /// Newer themes are read through the reader's own GetBrush, keyed by the prefix without its
    /// trailing separator.
    /// </summary>
    private static ThemeBrush2 ReadXml20(ThemeReader atheme, string prefix)
    {
        if (prefix.EndsWith("\\"))
            prefix = prefix.Substring(0, prefix.Length - 1);
        return atheme.GetBrush(prefix, null);
    }

    public static ThemeBrush2 ReadSettings(ThemeReader atheme, string prefix)
    {
        // Themes older than format 1.1 use the separate legacy keys; 1.1 and later go through
        // ReadXml20.
        if (atheme.FormatVersion < GradientVersions.Version11Object)
            return ReadXml11(atheme, prefix);
        else
            return ReadXml20(atheme, prefix);
    }

    public static ThemeBrush2 ReadSettingsOrDefault(ThemeReader atheme, string prefix, ThemeBrush2 defaultValue)
    {
        ThemeBrush2 result = ReadSettings(atheme, prefix);
        if (result != null) return result;
        else return defaultValue;
    }

    /// <summary>
    /// Works like ReadSettingsOrDefault, but a solid brush whose color is Transparent or Empty also
    /// yields defaultValue; gradients are returned as read.
    /// </summary>
    public static ThemeBrush2 ReadSettingsIfVisible(ThemeReader atheme, string prefix, ThemeBrush2 defaultValue)
    {
        ThemeBrush2 result = ReadSettings(atheme, prefix);
        if (result == null) return defaultValue;
        ThemeSolidBrush3 sresult = result as ThemeSolidBrush3;
        if (sresult == null) return result;

        if ((sresult.Color == Color.Transparent || (sresult.Color.IsEmpty)))
        {
            return defaultValue;
        }
        else return result;
    }

    #endregion
}
