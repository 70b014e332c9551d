/*
 * Presents the displayed format of a cell as read-only borders, font, interior, gradient,
 * color-stop and style views, each returning this object. All of them read the snapshot captured
 * when DisplayFormat was built. Setters, Apply methods, Clear and Delete have empty bodies, so
 * writes through these interfaces are discarded. For a fill whose gradient id is int.MinValue,
 * most interior color members read the plain fill. For any other id they return automatic colors,
 * -1 theme colors, -4142 indexes or zero tints. Gradient data comes from the separately cached
 * gradient effect.
 */
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet;

partial class DisplayFormat : IBorders
{
    IBorder IBorders.this[BordersIndex index]
    {
        // Each access creates a new BordersImpl for the requested side, over the snapshot's border
        // passed by reference.
        get { return new BordersImpl(ref _cfExecutedResult.Format._border, index); }
    }
}

partial class DisplayFormat : IBorder
{

    Color IBorder.Color
    {
        get
        {
            // One color is reported only when the border colors are similar, with the top side's
            // color standing for all of them. Mixed colors come back as the automatic color.
            if (_cfExecutedResult.Format._border.IsSimilarColorCellBorders())
            {
                return _cfExecutedResult.Format._border._top._color;
            }
            else
            {
                return Color.AutoInternal;
            }
        }
        set { }
    }
    BorderLineStyle IBorder.LineStyle
    {
        get
        {
            // Like Color, a single style comes from the top side only when all styles are similar.
            // Mixed styles report Unset.
            if (_cfExecutedResult.Format._border.IsSimilarLineStyleCellBorders())
            {
                return _cfExecutedResult.Format._border._top._style;
            }
            else
            {
                return BorderLineStyle.Unset;
            }
        }
        set { }
    }

    void IBorders.ApplyBorder(Border border) { }
}

partial class DisplayFormat : IFont
{
    bool IFont.Bold
    {
        get { return _cfExecutedResult.Format._font.Bold; }
        set { }
    }
    Color IFont.Color
    {
        get
        {
            var c = _cfExecutedResult.Format._font._color;
            // An empty font color is reported as the automatic color.
            return c.IsEmpty() ? Color.AutoInternal : c;
        }
        set { }
    }

    int IFont.ColorIndex
    {
        get
        {
            var color = _cfExecutedResult.Format._font._color;
            if (color._colorType == ColorType.Index)
            {
                // Indexed colors at 8 or above are shifted down by 8, so index 10 returns 2.
                // Indexes below 8 pass through unchanged, and non-indexed colors return -4142.
                return color._index < 8 ? color._index : color._index - 8;
            }
            else
            {
                return -4142;
            }
        }
        set { }
    }
    FontStyle IFont.FontStyle
    {
        get { return _cfExecutedResult.Format._font._fontStyle; }
        set { }
    }

    bool IFont.Italic
    {
        get { return _cfExecutedResult.Format._font.Italic; }
        set { }
    }

    string IFont.Name
    {
        get { return _cfExecutedResult.Format._font._fontName; }
        set { }
    }

    double IFont.Size
    {
        get { return _cfExecutedResult.Format._font._fontSize; }
        set { }
    }

    double IFont.SizeInPixels
    {
        // Converts points to pixels at 96 per inch, so a 12 pt font gives 16 px.
        get { return _cfExecutedResult.Format._font._fontSize * 96d / 72d; }
        set { }
    }

    bool IFont.Strikethrough
    {
        get { return _cfExecutedResult.Format._font.Strikethrough; }
        set { }
    }

    bool IFont.Subscript
    {
        // Subscript and Superscript each test the font's vertical-align value, so at most one of
        // them can be true.
        get { return _cfExecutedResult.Format._font._fontVerticalAlign == VerticalTextAlignment.Subscript; }
        set { }
    }

    bool IFont.Superscript
    {
        get { return _cfExecutedResult.Format._font._fontVerticalAlign == VerticalTextAlignment.Superscript; }
        set { }
    }

    UnderlineStyle IFont.Underline
    {
        get { return _cfExecutedResult.Format._font._fontUnderline; }
        set { }
    }
    ThemeFont IFont.ThemeFont
    {
        get { return _cfExecutedResult.Format._font._themeFont; }
        set { }
    }

    void IFont.ApplyFont(Font font) { }
}
partial class DisplayFormat : IInterior
{
    Color IInterior.Color
    {
        get
        {
            var fill = _cfExecutedResult.Format._fill;
            if (fill._gradientEffectId == int.MinValue)
            {
                // For solid fills the pattern color is reported as the cell color. Other patterns
                // report the background color instead. A color of type None becomes the automatic
                // color.
                var color = fill.PatternType == PatternType.Solid ? fill._patternColor : fill._backgroundColor;
                return color._colorType != ColorType.None ? color : Color.AutoInternal;
            }
            else
            {
                return Color.AutoInternal;
            }
        }
        set { }
    }

    Color IInterior.PatternColor
    {
        get
        {
            var fill = _cfExecutedResult.Format._fill;
            if (fill._gradientEffectId == int.MinValue)
            {
                // Mirrors Color: solid fills report the background color here, and other patterns
                // report the pattern color.
                var color = fill.PatternType == PatternType.Solid ? fill._backgroundColor : fill._patternColor;
                return color._colorType != ColorType.None ? color : Color.AutoInternal;
            }
            else
            {
                return Color.AutoInternal;
            }
        }
        set { }
    }

    GrapeCity.Core.ThemeColors IInterior.ThemeColor
    {
        get
        {
            var fill = _cfExecutedResult.Format._fill;
            if (fill._gradientEffectId == int.MinValue)
            {
                // Reads through IInterior.Color, so the same solid/pattern swap and
                // None-to-automatic mapping apply before the theme test.
                var color = ((IInterior)this).Color;
                return color._colorType == ColorType.Theme ? (GrapeCity.Core.ThemeColors)color._value : (GrapeCity.Core.ThemeColors)(-1);
            }
            else
            {
                return (GrapeCity.Core.ThemeColors)(-1);
            }
        }
        set { }
    }

    GrapeCity.Core.ThemeColors IInterior.PatternThemeColor
    {
        get
        {
            var fill = _cfExecutedResult.Format._fill;
            if (fill._gradientEffectId == int.MinValue)
            {
                var color = ((IInterior)this).PatternColor;
                return color._colorType == ColorType.Theme ? (GrapeCity.Core.ThemeColors)color._value : (GrapeCity.Core.ThemeColors)(-1);
            }
            else
            {
                return (GrapeCity.Core.ThemeColors)(-1);
            }
        }
        set { }
    }

    int IInterior.ColorIndex
    {
        get
        {
            var fill = _cfExecutedResult.Format._fill;
            if (fill._gradientEffectId == int.MinValue)
            {
                // Uses the same color choice as IInterior.Color, then the same down-by-8 shift as
                // the font, so an indexed color 12 returns 4.
                var color = fill.PatternType == PatternType.Solid ? fill._patternColor : fill._backgroundColor;
                if (color._colorType == ColorType.Index)
                {
                    return color._index < 8 ? color._index : color._index - 8;
                }
                else
                {
                    return -4142;
                }
            }
            else
            {
                return -4142;
            }
        }
        set { }
    }

    int IInterior.PatternColorIndex
    {
        get
        {
            var fill = _cfExecutedResult.Format._fill;
            if (fill._gradientEffectId == int.MinValue)
            {
                // Goes through IInterior.PatternColor, so the solid/pattern swap applies before
                // the index shift.
                var color = ((IInterior)this).PatternColor;
                if (color._colorType == ColorType.Index)
                {
                    return color._index < 8 ? color._index : color._index - 8;
                }
                else
                {
                    return -4142;
                }
            }
            else
            {
                return -4142;
            }
        }
        set { }
    }

    PatternType IInterior.Pattern
    {
        // Pattern is read directly, without checking the gradient id.
        get { return _cfExecutedResult.Format._fill._patternType; }
        set { }
    }

    double IInterior.TintAndShade
    {
        get
        {
            var fill = _cfExecutedResult.Format._fill;
            if (fill._gradientEffectId == int.MinValue)
            {
                var color = ((IInterior)this).Color;
                // Tint is read only when the resolved color's type is not None; otherwise the
                // result is 0.
                return color._colorType != ColorType.None ? color.Tint : 0;
            }
            else
            {
                return 0;
            }
        }
        set { }
    }

    IGradient IInterior.Gradient
    {
        // Returns this, so gradient members read the effect cached at construction. That effect is
        // GradientFillEffect.Empty when the fill has no gradient.
        get { return this; }
    }

    double IInterior.PatternTintAndShade
    {
        get
        {
            var fill = _cfExecutedResult.Format._fill;
            if (fill._gradientEffectId == int.MinValue)
            {
                var color = ((IInterior)this).PatternColor;
                return color._colorType != ColorType.None ? color.Tint : 0;
            }
            else
            {
                return 0;
            }
        }
        set { }
    }

    void IInterior.ApplyInterior(Fill fill) { }
}
partial class DisplayFormat : IGradient
{

    IColorStops IGradient.ColorStops
    {
        get { return this; }
    }

    double IGradient.RectangleLeft
    {
        // Rectangle edges and degree come straight from the cached gradient effect, not from the
        // fill.
        get { return _gradientFillEffect._left; }
        set { }
    }

    double IGradient.RectangleRight
    {
        get { return _gradientFillEffect._right; }
        set { }
    }

    double IGradient.RectangleTop
    {
        get { return _gradientFillEffect._top; }
        set { }
    }

    double IGradient.RectangleBottom
    {
        get { return _gradientFillEffect._bottom; }
        set { }
    }

    double IGradient.Degree
    {
        get { return _gradientFillEffect._degree; }
        set { }
    }
}
partial class DisplayFormat : IColorStops
{
    int IColorStops.Count
    {
        // Count is the size of the cached stop list.
        get { return _gradientFillEffect._stops._size; }
    }

    /// <summary>
    /// Each index access creates a new ColorStop over the cached effect, built without a FillImpl.
    /// Its setters and Delete therefore have no effect.
    /// </summary>
    ColorStop IColorStops.this[int index] { get => new ColorStop(ref _gradientFillEffect, index); }
    void IColorStops.Clear() { }

    ColorStop IColorStops.Add(double position)
    {
        return null;
    }
}
partial class DisplayFormat : IStyle
{
    IBorders IStyle.Borders
    {
        get { return this; }
    }

    bool IStyle.BuiltIn
    {
        get
        {
            int parrentStyleID = _cfExecutedResult.Format._parrentStyleID;
            // A parent style id of 0, or one from 3 through 53, counts as built in. So ids 2 and
            // 54 return false and id 10 returns true.
            return parrentStyleID == 0 || (parrentStyleID >= 3 && parrentStyleID <= 53);
        }
    }

    IFont IStyle.Font
    {
        get { return this; }
    }

    HorizontalAlignment IStyle.HorizontalAlignment
    {
        get
        {
            // Alignment, indent, locking, number format, orientation, shrink and wrap all delegate
            // to DisplayFormat's public properties, which read the same snapshot.
            return HorizontalAlignment;
        }
        set { }
    }

    bool IStyle.IncludeAlignment
    {
        get
        {
            // Each Include flag tests one bit of the format's applyment mask and is true when that
            // bit is set.
            return (_cfExecutedResult.Format._applyment & StyleFormatApplyment.Alignment) != 0;
        }
        set { }
    }

    bool IStyle.IncludeBorder
    {
        get
        {
            return (_cfExecutedResult.Format._applyment & StyleFormatApplyment.Border) != 0;
        }
        set { }
    }

    bool IStyle.IncludeFont
    {
        get
        {
            return (_cfExecutedResult.Format._applyment & StyleFormatApplyment.Font) != 0;
        }
        set { }
    }

    bool IStyle.IncludeNumber
    {
        get
        {
            return (_cfExecutedResult.Format._applyment & StyleFormatApplyment.NumberFormat) != 0;
        }
        set { }
    }

    bool IStyle.IncludePatterns
    {
        get
        {
            return (_cfExecutedResult.Format._applyment & StyleFormatApplyment.Fill) != 0;
        }
        set { }
    }

    bool IStyle.IncludeProtection
    {
        get
        {
            return (_cfExecutedResult.Format._applyment & StyleFormatApplyment.Protection) != 0;
        }
        set { }
    }

    int IStyle.IndentLevel
    {
        get
        {
            return IndentLevel;
        }
        set { }
    }

    IInterior IStyle.Interior
    {
        get { return this; }
    }

    bool IStyle.Locked
    {
        get
        {
            return Locked;
        }
        set { }
    }

    string IStyle.Name
    {
        get { return _cfExecutedResult.Format._name; }
    }

    string IStyle.NumberFormat
    {
        get
        {
            return NumberFormat;
        }
        set { }
    }

    int IStyle.Orientation
    {
        get
        {
            return Orientation;
        }
        set { }
    }

    bool IStyle.ShrinkToFit
    {
        get
        {
            return ShrinkToFit;
        }
        set { }
    }

    VerticalAlignment IStyle.VerticalAlignment
    {
        get
        {
            return VerticalAlignment;
        }
        set { }
    }

    bool IStyle.WrapText
    {
        get
        {
            return WrapText;
        }
        set { }
    }

    void IStyle.Delete() { }
}
