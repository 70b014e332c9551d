/*
 * Defines the gradient descriptions that the background cache turns into GDI+ brushes. There is a
 * linear and a radial form driven by a color list, and a linear and a radial form driven by two
 * colors with an optional Blend; the radial forms share PathGradientBase for their center point.
 * Each WriteState lets the base class write first and then appends its own tokens, and ReadState
 * must consume them in the same order, returning false at the first missing or unreadable token.
 * CreateBrush returns a new brush on each call, or null for a zero-width or zero-height rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared;

/// <summary>
/// Linear gradient whose colors come from a ColorBlend. The angle is the base Factor, and the list
/// is exposed through the GammaCorrection property declared here.
/// </summary>
internal class LinearInterpolatedGradient : ThemeGradientBase
{
    #region Fields (private)

    private ColorBlend colorBlend;

    #endregion

    #region Implementation (protected, private)


    /// <summary>
    /// Token order is the base state followed by the color list, which is empty when there is none.
    /// </summary>
    protected override void WriteState(ValueTokenizer tw)
    {
        base.WriteState(tw);
        tw.AppendValue(GradientConverter.ColorBlendToString(this.colorBlend));
    }

    protected override bool ReadState(ValueTokenizer tr)
    {
        if (!base.ReadState(tr))
            return false;
        if (!tr.MoveNext())
            return false;
        // An empty token restores a null list, as written when there is no list.
        if (!GradientConverter.TryParseColorBlend(tr.Current, out this.colorBlend))
            return false;
        return true;
    }

    #endregion

    #region Overrides

    public override void CopyFrom(ThemeBrush2 source)
    {
        base.CopyFrom(source);
        LinearInterpolatedGradient msource = source as LinearInterpolatedGradient;
        if (msource != null)
        {
            // The list reference is shared with the source, so changes to its arrays show in both
            // objects.
            colorBlend = msource.colorBlend;
        }
    }

    /// <summary>
    /// Returns a Brush object.
    /// </summary>
    /// <returns></returns>
    public override Brush CreateBrush(Rectangle rect)
    {
        if (rect.Width == 0 || rect.Height == 0) return null;
        // The brush starts as white to black at the angle held in the base Factor, and a color
        // list, when set, replaces those two colors.
        LinearGradientBrush nbrush = new LinearGradientBrush(rect, Color.White, Color.Black, this.Factor);
        nbrush.GammaCorrection = base.GammaCorrection;
        if (this.colorBlend != null)
            nbrush.InterpolationColors = this.colorBlend;
        return nbrush;
    }

    /// <summary>
    /// Serves as a hash function for a particular type, suitable
    /// for use in hashing algorithms and data structures like a hash table.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // Combines the angle, the gamma flag and only the number of colors; the entries themselves
        // are compared in Equals.
        return (int)this.Factor ^ base.GammaCorrection.GetHashCode() ^
            (colorBlend == null || colorBlend.Colors == null ? 0 : colorBlend.Colors.Length);
    }

    public override bool Equals(object obj)
    {
        LinearInterpolatedGradient other = obj as LinearInterpolatedGradient;
        if (other == null)
            return false;

        // colorBlend
        if (!GradientConverter.ColorBlendsEqual(this.colorBlend, other.colorBlend))
            return false;

        return base.GammaCorrection == ((ThemeGradientBase)other).GammaCorrection && this.Factor == other.Factor;
    }

    #endregion

    #region Properties (public)

    /// <summary>
    /// Hides the base GammaCorrection flag. On this class the name holds the color list, so the
    /// flag is reached by casting to ThemeGradientBase.
    /// </summary>
    public new ColorBlend GammaCorrection
    {
        get { return colorBlend; }
        set { colorBlend = value; }
    }

    #endregion

}

/// <summary>
/// Common base of the radial brushes. It holds the center point as percentages used by
/// CreatePathBrush, and reports each radial description as a gradient so the cache rebuilds it for
/// each new rectangle.
/// </summary>
internal abstract class PathGradientBase : ThemeBrush2
{
    #region implementation (protected, private)

    /// <summary>
    /// Writes only the center, in PointToString's compact form, e.g. "50" for the default.
    /// </summary>
    protected override void WriteState(ValueTokenizer tw)
    {
        tw.AppendValue(GradientConverter.PointToString(gradientCenter));
    }

    protected override bool ReadState(ValueTokenizer tr)
    {
        if (!tr.MoveNext())
            return false;
        if (!GradientConverter.TryParsePoint(tr.Current, out gradientCenter))
            return false;
        return true;
    }

    #endregion

    #region overrides

    /// <summary>
    /// Copies only the center; derived classes copy their own fields after calling this.
    /// </summary>
    public override void CopyFrom(ThemeBrush2 source)
    {
        PathGradientBase gsource = source as PathGradientBase;
        if (gsource != null)
        {
            gradientCenter = gsource.gradientCenter;
        }
    }

    public override bool IsGradient()
    {
        return true;
    }

    #endregion

    #region properties (public)

    public Point CenterPoint
    {
        get { return gradientCenter; }
        set { gradientCenter = value; }
    }

    #endregion

    #region fields (private)

    private static readonly Point DefaultCenterPoint = new Point(50, 50);

    Point gradientCenter = DefaultCenterPoint;

    #endregion

    #region methods (protected, private)

    /// <summary>
    /// Builds the radial brush over an ellipse enlarged by a quarter of the size on each side, so
    /// the ellipse reaches past the rectangle's corners, and places the center as a percentage of
    /// that enlarged box. E.g. rect 0,0,100x40 inflates to -25,-10,150x60, and the default 50,50
    /// center lands at 50,20, the middle of the original rectangle.
    /// </summary>
    protected PathGradientBrush CreatePathBrush(Rectangle rect)
    {
        PathGradientBrush nbrush;
        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
        {
            // Integer division means a side shorter than 4 is not enlarged on that axis.
            rect.Inflate(rect.Width / 4, rect.Height / 4);
            path.AddEllipse(rect);
            nbrush = new PathGradientBrush(path);
        }
        nbrush.CenterPoint = new Point(
            rect.Left + (int)(gradientCenter.X * rect.Width / 100.0f),
            rect.Top + (int)(gradientCenter.Y * rect.Height / 100.0f));
        return nbrush;
    }

    #endregion

}

/// <summary>
/// Linear gradient between two colors with an optional Blend. The colors are exposed as the
/// GammaCorrection and Factor properties declared here, which hide the base gamma flag and angle.
/// </summary>
internal class LinearGradientSettings : ThemeGradientBase
{
    #region Fields (private)
    private static readonly Color DefaultColor1 = Color.Transparent;
    private static readonly Color DefaultColor2 = Color.Transparent;
    private Color color1 = DefaultColor1;
    private Color color2 = DefaultColor2;
    private Blend blend;
    #endregion

    #region implementation (protected, private)

    /// <summary>
    /// Token order is base state, first color, second color, blend, and ReadState reads them in the
    /// same order.
    /// </summary>
    protected override void WriteState(ValueTokenizer tw)
    {
        base.WriteState(tw);
        tw.AppendValue(GradientConverter.ColorToString(this.color1));
        tw.AppendValue(GradientConverter.ColorToString(this.color2));
        tw.AppendValue(GradientConverter.BlendToString(blend));
    }

    protected override bool ReadState(ValueTokenizer tr)
    {
        if (!base.ReadState(tr))
            return false;
        if (!tr.MoveNext())
            return false;
        if (!GradientConverter.TryParseColor(tr.Current, out this.color1))
            return false;
        if (!tr.MoveNext())
            return false;
        if (!GradientConverter.TryParseColor(tr.Current, out this.color2))
            return false;
        if (!tr.MoveNext())
            return false;
        // An empty blend token leaves blend null.
        if (!GradientConverter.TryParseBlend(tr.Current, out this.blend))
            return false;
        return true;
    }

    #endregion

    #region overrides

    public override void CopyFrom(ThemeBrush2 source)
    {
        base.CopyFrom(source);
        LinearGradientSettings nsource = source as LinearGradientSettings;
        if (nsource != null)
        {
            color1 = nsource.color1;
            color2 = nsource.color2;
            blend = nsource.blend;
        }
    }

    public override Brush CreateBrush(Rectangle rect)
    {
        if (rect.Width == 0 || rect.Height == 0) return null;
        // The two colors run along the angle held in the base Factor.
        LinearGradientBrush nbrush = new LinearGradientBrush(rect, color1, color2, base.Factor);
        nbrush.GammaCorrection = base.GammaCorrection;
        if (blend != null)
            nbrush.Blend = blend;
        return nbrush;
    }

    public override int GetHashCode()
    {
        return (int)base.Factor ^ base.GammaCorrection.GetHashCode() ^
            color1.ToArgb() ^ color2.ToArgb() ^ (blend == null || blend.Factors == null ? 0 : blend.Factors.Length);
    }

    public override bool Equals(object obj)
    {
        LinearGradientSettings other = obj as LinearGradientSettings;
        if (other == null)
            return false;

        // Colors compare by ARGB value, so a named color equals the same unnamed color.
        return base.GammaCorrection == ((ThemeGradientBase)other).GammaCorrection &&
            base.Factor == ((ThemeGradientBase)other).Factor &&
            color1.ToArgb() == other.color1.ToArgb() &&
            color2.ToArgb() == other.color2.ToArgb() &&
            GradientConverter.BlendsEqual(blend, other.blend);
    }

    #endregion

    #region properties (public)

    public new Color GammaCorrection
    {
        get { return color1; }
        set { color1 = value; }
    }

    public new Color Factor
    {
        get { return color2; }
        set { color2 = value; }
    }

    public Blend BlendFactors
    {
        get { return blend; }
        set { blend = value; }
    }

    #endregion
}

/// <summary>
/// Radial gradient whose colors come from a ColorBlend, exposed through the CenterPoint property
/// declared here; the point center lives in the base class.
/// </summary>
internal class PathInterpolatedGradient : PathGradientBase
{
    #region Fields (private)

    private ColorBlend colorBlend;

    #endregion

    #region Implementation (protected, private)

    protected override void WriteState(ValueTokenizer tw)
    {
        base.WriteState(tw);
        tw.AppendValue(GradientConverter.ColorBlendToString(this.colorBlend));
    }

    protected override bool ReadState(ValueTokenizer tr)
    {
        if (!base.ReadState(tr))
            return false;
        if (!tr.MoveNext())
            return false;
        if (!GradientConverter.TryParseColorBlend(tr.Current, out this.colorBlend))
            return false;
        return true;
    }

    #endregion

    #region Overrides

    public override void CopyFrom(ThemeBrush2 source)
    {
        base.CopyFrom(source);
        PathInterpolatedGradient msource = source as PathInterpolatedGradient;
        if (msource != null)
        {
            colorBlend = msource.colorBlend;
        }
    }

    /// <summary>
    /// Returns a Brush object.
    /// </summary>
    /// <returns></returns>
    public override Brush CreateBrush(Rectangle rect)
    {
        if (rect.Width == 0 || rect.Height == 0) return null;
        PathGradientBrush nbrush = CreatePathBrush(rect);
        if (this.colorBlend != null)
            nbrush.InterpolationColors = this.colorBlend;
        return nbrush;
    }

    public override bool Equals(object obj)
    {
        PathInterpolatedGradient other = obj as PathInterpolatedGradient;
        // The point center is reached by a cast, because CenterPoint on this class is the color
        // list; the lists are compared entry by entry.
        return (other != null) && (base.CenterPoint == ((PathGradientBase)other).CenterPoint)
            && GradientConverter.ColorBlendsEqual(this.colorBlend, other.colorBlend);
    }

    public override int GetHashCode()
    {
        return base.CenterPoint.X ^
            base.CenterPoint.Y ^
            (colorBlend == null || colorBlend.Colors == null ? 0 : colorBlend.Colors.Length);
    }

    #endregion

    #region Properties (public)

    public new ColorBlend CenterPoint
    {
        get { return colorBlend; }
        set { colorBlend = value; }
    }

    #endregion

}

/// <summary>
/// Radial gradient from a center color to one surround color, with an optional Blend. CenterPoint
/// declared here is the center color and hides the base point.
/// </summary>
internal class PathGradientSettings : PathGradientBase
{
    #region Fields (private)
    private static readonly Color DefaultCenterColor = Color.Transparent;
    private static readonly Color DefaultSurroundColor = Color.Transparent;
    private Color centerColor = DefaultCenterColor;
    private Color surroundColor = DefaultSurroundColor;
    private Blend blend;
    #endregion

    #region implementation (protected, private)

    /// <summary>
    /// Token order is base center, center color, surround color, blend.
    /// </summary>
    protected override void WriteState(ValueTokenizer tw)
    {
        base.WriteState(tw);
        tw.AppendValue(GradientConverter.ColorToString(this.centerColor));
        tw.AppendValue(GradientConverter.ColorToString(this.surroundColor));
        tw.AppendValue(GradientConverter.BlendToString(blend));
    }

    protected override bool ReadState(ValueTokenizer tr)
    {
        if (!base.ReadState(tr))
            return false;
        if (!tr.MoveNext())
            return false;
        if (!GradientConverter.TryParseColor(tr.Current, out this.centerColor))
            return false;
        if (!tr.MoveNext())
            return false;
        if (!GradientConverter.TryParseColor(tr.Current, out this.surroundColor))
            return false;
        if (!tr.MoveNext())
            return false;
        if (!GradientConverter.TryParseBlend(tr.Current, out this.blend))
            return false;
        return true;
    }

    #endregion

    #region overrides

    public override void CopyFrom(ThemeBrush2 source)
    {
        base.CopyFrom(source);
        PathGradientSettings nsource = source as PathGradientSettings;
        if (nsource != null)
        {
            centerColor = nsource.centerColor;
            surroundColor = nsource.surroundColor;
            blend = nsource.blend;
        }
    }

    public override Brush CreateBrush(Rectangle rect)
    {
        if (rect.Width == 0 || rect.Height == 0) return null;
        PathGradientBrush nbrush = CreatePathBrush(rect);
        nbrush.CenterColor = centerColor;
        // A single surround color applies to the whole boundary of the ellipse.
        nbrush.SurroundColors = new Color[] { surroundColor };
        if (blend != null)
            nbrush.Blend = blend;
        return nbrush;
    }

    public override bool Equals(object obj)
    {
        PathGradientSettings other = obj as PathGradientSettings;
        if (other == null)
            return false;
        return base.CenterPoint == ((PathGradientBase)other).CenterPoint &&
            this.centerColor.ToArgb() == other.centerColor.ToArgb() &&
            this.surroundColor.ToArgb() == other.surroundColor.ToArgb() &&
            GradientConverter.BlendsEqual(blend, other.blend);
    }

    public override int GetHashCode()
    {
        return base.CenterPoint.X ^ base.CenterPoint.Y ^
            centerColor.ToArgb() ^ surroundColor.ToArgb() ^
            (blend == null || blend.Factors == null ? 0 : blend.Factors.Length);
    }

    #endregion

    #region properties (public)

    public new Color CenterPoint
    {
        get { return centerColor; }
        set { centerColor = value; }
    }

    public Color SurroundColor
    {
        get { return surroundColor; }
        set { surroundColor = value; }
    }

    public Blend Blend
    {
        get { return blend; }
        set { blend = value; }
    }

    #endregion
}
