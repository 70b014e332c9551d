/*
 * Describes one cell border as a line style plus an RGB color, also kept as an ExcelColor, and
 * turns that style into a drawing pattern. The > operator ranks two borders by style value first
 * and darker color second, and Max and Compare both build on it. GetPattern maps each style to a
 * LinePattern preset from BorderPresets, which builds its presets lazily and keeps a separate set
 * on each thread. DoubleList holds the segment lengths those presets use.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class BorderLine2 : ICopyable<BorderLine2>, IEquatable<BorderLine2>, IComparer<BorderLine2>
  {
    /// <summary>
    /// All three fields are set only by the constructors and Clone, so an instance never changes
    /// after it is built.
    /// </summary>
    BorderLineStyle3 _borderLineStyle;
    Color2 _borderColor;
    /// <summary>
    /// Comes from the three-argument constructor, or is built as RGB from _borderColor; Equals and
    /// GetHashCode ignore it.
    /// </summary>
    ExcelColor _borderColorTheme;

    public BorderLine2() : this(Color2.Black, BorderLineStyle3.GridLine)
    {
    }

    public BorderLine2(Color2 color)
        : this(color, BorderLineStyle3.Thin)
    {
    }

    public BorderLine2(ExcelColor color, Color2 borderColor, BorderLineStyle lineStyle)
    {
      _borderColorTheme = color;
      _borderColor = borderColor;
      // BorderLineStyle.None leaves the style at its zero default; any other value is shifted up
      // by one in the cast, so a lineStyle whose numeric value is 2 becomes the BorderLineStyle3
      // value 3.
      if (lineStyle != BorderLineStyle.None)
      {
        _borderLineStyle = (BorderLineStyle3)((int)lineStyle + 1);
      }
    }

    public BorderLine2(Color2 color, BorderLineStyle3 style)
    {
      _borderColor = color;
      // Mirrors the color as an RGB ExcelColor holding its Argb value; Flags is not set here.
      _borderColorTheme = new ExcelColor();
      _borderColorTheme.Kind = ColorKind.RGB;
      _borderColorTheme.Value = _borderColor.Argb;
      _borderLineStyle = style;
    }

    public Color2 Color
    {
      get
      {
        return _borderColor;
      }
    }

    public ExcelColor ColorValue
    {
      get
      {
        return _borderColorTheme;
      }
    }

    /// <summary>
    /// Style
    /// </summary>
    public BorderLineStyle3 Style
    {
      get
      {
        return _borderLineStyle;
      }
    }

    /// <summary>
    /// Gets the line pattern of the style.
    /// </summary>
    /// <param name="onExcel">if true, gridline=0.2</param>
    /// <returns></returns>
    public LinePattern GetPattern(bool onExcel)
    {
      // Presets are cached per thread, so changing a returned LinePattern changes it for later
      // lookups on that thread. Only GridLine depends on onExcel: true gives the 0.2-wide
      // horizontal preset, false the 1-wide vertical one. A style not listed below throws
      // InvalidOperationException.
      switch (_borderLineStyle)
      {
        case BorderLineStyle3.GridLine:
          return onExcel ? BorderPresets.GridLineHorizontal : BorderPresets.GridLineVertical;
        case BorderLineStyle3.Dotted:
          return BorderPresets.Dotted;
        case BorderLineStyle3.Dashed:
          return BorderPresets.Dashed;
        case BorderLineStyle3.DashDotDot:
          return BorderPresets.DashDotDot;
        case BorderLineStyle3.DashDot:
          return BorderPresets.DashDot;
        case BorderLineStyle3.Hair:
          return BorderPresets.Hair;
        case BorderLineStyle3.Thin:
          return BorderPresets.Thin;
        case BorderLineStyle3.MediumDashDotDot:
          return BorderPresets.MediumDashDotDot;
        case BorderLineStyle3.SlantDashDot:
          return BorderPresets.SlantDashDot;
        case BorderLineStyle3.MediumDashDot:
          return BorderPresets.MediumDashDot;
        case BorderLineStyle3.MediumDashed:
          return BorderPresets.MediumDashed;
        case BorderLineStyle3.Medium:
          return BorderPresets.Medium;
        case BorderLineStyle3.Thick:
          return BorderPresets.Thick;
        case BorderLineStyle3.Double:
          return BorderPresets.DoubleLine;
      }
      throw new InvalidOperationException();
    }

    /// <summary>
    /// A higher Style value wins; with equal styles line1 wins when its color is no brighter than
    /// line2's. Example: two Thin lines, black (brightness 0) and white (255): black &gt; white is
    /// true and white &gt; black is false. A non-null line beats null, two nulls give true, and a
    /// tie in both style and brightness gives true in either order.
    /// </summary>
    public static bool operator >(BorderLine2 line1, BorderLine2 line2)
    {
      if (line1 == null && line2 == null)
      {
        return true;
      }
      if (line1 == null)
      {
        return false;
      }
      if (line2 == null)
      {
        return true;
      }
      if (line1.Style == line2.Style)
      {
        return GetBrightness(line1.Color) <= GetBrightness(line2.Color);
      }
      else
      {
        return line1.Style > line2.Style;
      }
    }

    /// <summary>
    /// Plain negation of &gt;, so on a tie in style and brightness a &lt; b is false in either
    /// order.
    /// </summary>
    public static bool operator <(BorderLine2 line1, BorderLine2 line2)
    {
      return !(line1 > line2);
    }

    /// <summary>
    /// Returns a when a &gt; b holds, which includes ties; with exactly one null argument the other
    /// one comes back.
    /// </summary>
    public static BorderLine2 Max(BorderLine2 a, BorderLine2 b)
    {
      return a > b ? a : b;
    }

    /// <summary>
    /// Weighted integer sum of the channels: pure red (255, 0, 0) gives 255 * 299 / 1000 = 76, pure
    /// green gives 149 and pure blue gives 29.
    /// </summary>
    private static int GetBrightness(Color2 color)
    {
      /* http://www.w3.org/TR/AERT
      *  Perceived brightness is calculated using the algorithm.
      *  ((Red value X 299) + (Green value X 587) + (Blue value X 114)) / 1000
      *  // value for brightness returns a number between 0-255
      */
      return (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as BorderLine2);
    }

    /// <summary>
    /// Only style and Color2 are compared, and GetHashCode hashes the same two fields; two lines
    /// built from different ExcelColor values but the same Color2 are equal.
    /// </summary>
    public bool Equals(BorderLine2 other)
    {
      if (other == null) return false;
      return this._borderLineStyle == other._borderLineStyle
          && this._borderColor == other._borderColor;
    }

    public override int GetHashCode()
    {
      return _borderLineStyle.GetHashCode() ^ _borderColor.GetHashCode();
    }

    public BorderLine2 Clone()
    {
      // Starts from the parameterless constructor (a black GridLine) and overwrites all three
      // fields; the ExcelColor struct is copied by value.
      return new BorderLine2
      {
        _borderLineStyle = this._borderLineStyle,
        _borderColorTheme = this._borderColorTheme,
        _borderColor = this._borderColor
      };
    }

    /// <summary>
    /// Gives 0 only for the same reference or two nulls; otherwise &gt; decides, so two distinct
    /// lines tied on style and brightness give 1.
    /// </summary>
    public int Compare(BorderLine2 x, BorderLine2 y)
    {
      if (ReferenceEquals(x, y))
        return 0;

      return x > y ? 1 : -1;
    }
  }

  /// <summary>
  /// Describes how a border is drawn as three bands, each with a width and an optional segment
  /// list; a band counts as present only when its width is above zero. Code is fixed at
  /// construction, and a new pattern starts with Repeat 0, Weight 1 and visible unless a preset's
  /// initializer changes them.
  /// </summary>
  internal class LinePattern
  {
    private DoubleList primarySegments;
    private DoubleList secondarySegments;
    private DoubleList tertiarySegments;
    private double primaryWidth;
    private double secondaryWidth;
    private double tertiaryWidth;
    private readonly int code;
    private int repeat;
    private int weight;
    private bool visible;

    internal LinePattern(int code, double primaryWidth, DoubleList primarySegments, double secondaryWidth, DoubleList secondarySegments, double tertiaryWidth, DoubleList tertiarySegments)
    {
      this.code = code;
      this.primaryWidth = primaryWidth;
      this.primarySegments = primarySegments;
      this.secondaryWidth = secondaryWidth;
      this.secondarySegments = secondarySegments;
      this.tertiaryWidth = tertiaryWidth;
      this.tertiarySegments = tertiarySegments;
      repeat = 0;
      weight = 1;
      Visible = true;
    }

    public DoubleList PrimarySegments
    {
      get { return primarySegments; }
      set { primarySegments = value; }
    }

    public DoubleList SecondarySegments
    {
      get { return secondarySegments; }
      set { secondarySegments = value; }
    }

    public DoubleList TertiarySegments
    {
      get { return tertiarySegments; }
      set { tertiarySegments = value; }
    }

    public double PrimaryWidth
    {
      get { return primaryWidth; }
      set { primaryWidth = value; }
    }

    public double SecondaryWidth
    {
      get { return secondaryWidth; }
      set { secondaryWidth = value; }
    }

    public double TertiaryWidth
    {
      get { return tertiaryWidth; }
      set { tertiaryWidth = value; }
    }

    public bool HasPrimary
    {
      // Width alone decides presence: the gridline presets have no secondary segment list, yet
      // HasSecondary is true for both.
      get { return primaryWidth > 0; }
    }

    public bool HasSecondary
    {
      get { return secondaryWidth > 0; }
    }

    public bool HasTertiary
    {
      get { return tertiaryWidth > 0; }
    }

    public int Repeat
    {
      get { return repeat; }
      set { repeat = value; }
    }

    public int Code
    {
      get { return code; }
    }

    public double TotalWidth
    {
      // For example Thick gives 1 + 1 + 1 = 3, Medium gives 2 and Hair gives 0.2.
      get { return primaryWidth + secondaryWidth + tertiaryWidth; }
    }

    public int Weight
    {
      get { return weight; }
      internal set { weight = value; }
    }

    public bool Visible
    {
      get { return visible; }
      internal set { visible = value; }
    }
  }

  /// <summary>
  /// A ThreadStatic field starts null on every thread, so each getter builds its preset on first
  /// access instead of relying on a field initializer, which would run for one thread only. The
  /// Create methods return a new instance on every call and bypass the cache. Codes run from 10
  /// (Hair) to 130 (DoubleLine) in steps of 10, with -1 for both gridlines.
  /// </summary>
  internal sealed class BorderPresets
  {
    [ThreadStatic]
    private static LinePattern gridLineHorizontal;
    [ThreadStatic]
    private static LinePattern gridLineVertical;
    [ThreadStatic]
    private static LinePattern dotted;
    [ThreadStatic]
    private static LinePattern dashed;
    [ThreadStatic]
    private static LinePattern dashDotDot;
    [ThreadStatic]
    private static LinePattern dashDot;
    [ThreadStatic]
    private static LinePattern hair;
    [ThreadStatic]
    private static LinePattern thin;
    [ThreadStatic]
    private static LinePattern mediumDashDotDot;
    [ThreadStatic]
    private static LinePattern slantDashDot;
    [ThreadStatic]
    private static LinePattern mediumDashDot;
    [ThreadStatic]
    private static LinePattern mediumDashed;
    [ThreadStatic]
    private static LinePattern medium;
    [ThreadStatic]
    private static LinePattern thick;
    [ThreadStatic]
    private static LinePattern doubleLine;

    internal static LinePattern GridLineHorizontal
    {
      get
      {
        if (gridLineHorizontal == null)
          gridLineHorizontal = CreateGridLineHorizontal();
        return gridLineHorizontal;
      }
    }

    internal static LinePattern CreateGridLineHorizontal()
    {
      return new LinePattern(-1, 0, null, 0.2, null, 0, null);
    }

    internal static LinePattern GridLineVertical
    {
      get
      {
        if (gridLineVertical == null)
          gridLineVertical = CreateGridLineVertical();
        return gridLineVertical;
      }
    }

    internal static LinePattern CreateGridLineVertical()
    {
      return new LinePattern(-1, 0, null, 1, null, 0, null);
    }

    public static LinePattern Dotted
    {
      get
      {
        if (dotted == null)
          dotted = CreateDotted();
        return dotted;
      }
    }

    internal static LinePattern CreateDotted()
    {
      // Dotted is the only preset with Repeat 1; Dashed and DashDot keep the default 0.
      var segments = new DoubleList { 1, 1 };
      return new LinePattern(40, 0, null, 1, segments, 0, null) { Repeat = 1 };
    }

    public static LinePattern Dashed
    {
      get
      {
        if (dashed == null)
          dashed = CreateDashed();
        return dashed;
      }
    }

    internal static LinePattern CreateDashed()
    {
      var segments = new DoubleList { 3, 1 };
      return new LinePattern(50, 0, null, 1, segments, 0, null);
    }

    public static LinePattern DashDotDot
    {
      get
      {
        if (dashDotDot == null)
          dashDotDot = CreateDashDotDot();
        return dashDotDot;
      }
    }

    internal static LinePattern CreateDashDotDot()
    {
      // Six segments totalling 24 at width 1; MediumDashDotDot reuses this layout at half length
      // (4.5 and 1.5, total 12) at width 2.
      var segments = new DoubleList { 9, 3, 3, 3, 3, 3 };
      return new LinePattern(20, 0, null, 1, segments, 0, null) { Repeat = 5 };
    }

    public static LinePattern DashDot
    {
      get
      {
        if (dashDot == null)
          dashDot = CreateDashDot();
        return dashDot;
      }
    }

    internal static LinePattern CreateDashDot()
    {
      var segments = new DoubleList { 8, 2, 2, 2 };
      return new LinePattern(30, 0, null, 1, segments, 0, null);
    }

    public static LinePattern Hair
    {
      get
      {
        if (hair == null)
          hair = CreateHair();
        return hair;
      }
    }

    internal static LinePattern CreateHair()
    {
      return new LinePattern(10, 0, null, 0.2, null, 0, null);
    }

    public static LinePattern Thin
    {
      get
      {
        if (thin == null)
          thin = CreateThin();
        return thin;
      }
    }

    internal static LinePattern CreateThin()
    {
      return new LinePattern(60, 0, null, 1, null, 0, null);
    }

    public static LinePattern MediumDashDotDot
    {
      get
      {
        if (mediumDashDotDot == null)
          mediumDashDotDot = CreateMediumDashDotDot();
        return mediumDashDotDot;
      }
    }

    internal static LinePattern CreateMediumDashDotDot()
    {
      var segments = new DoubleList { 4.5, 1.5, 1.5, 1.5, 1.5, 1.5 };
      return new LinePattern(70, 0, null, 2, segments, 0, null) { Repeat = 2, Weight = 2 };
    }

    public static LinePattern SlantDashDot
    {
      get
      {
        if (slantDashDot == null)
          slantDashDot = CreateSlantDashDot();
        return slantDashDot;
      }
    }

    internal static LinePattern CreateSlantDashDot()
    {
      // The only preset with two segment lists, one per band, each totalling 18.
      var primary = new DoubleList { 11, 1, 5, 1 };
      var secondary = new DoubleList { 10, 2, 4, 2 };
      return new LinePattern(80, 1, primary, 1, secondary, 0, null) { Weight = 1 };
    }

    public static LinePattern MediumDashDot
    {
      get
      {
        if (mediumDashDot == null)
          mediumDashDot = CreateMediumDashDot();
        return mediumDashDot;
      }
    }

    internal static LinePattern CreateMediumDashDot()
    {
      var segments = new DoubleList { 4.5, 1.5, 1.5, 1.5 };
      return new LinePattern(90, 0, null, 2, segments, 0, null) { Weight = 2 };
    }

    public static LinePattern MediumDashed
    {
      get
      {
        if (mediumDashed == null)
          mediumDashed = CreateMediumDashed();
        return mediumDashed;
      }
    }

    internal static LinePattern CreateMediumDashed()
    {
      var segments = new DoubleList { 4.5, 1.5 };
      return new LinePattern(100, 0, null, 2, segments, 0, null) { Repeat = 3, Weight = 2 };
    }

    public static LinePattern Medium
    {
      get
      {
        if (medium == null)
          medium = CreateMedium();
        return medium;
      }
    }

    internal static LinePattern CreateMedium()
    {
      return new LinePattern(110, 0, null, 2, null, 0, null) { Weight = 2 };
    }

    public static LinePattern Thick
    {
      get
      {
        if (thick == null)
          thick = CreateThick();
        return thick;
      }
    }

    internal static LinePattern CreateThick()
    {
      return new LinePattern(120, 1, null, 1, null, 1, null) { Weight = 3 };
    }

    public static LinePattern DoubleLine
    {
      get
      {
        if (doubleLine == null)
          doubleLine = CreateDoubleLine();
        return doubleLine;
      }
    }

    internal static LinePattern CreateDoubleLine()
    {
      // Same three 1-wide bands and Weight 3 as Thick; only Code and Visible being false differ.
      return new LinePattern(130, 1, null, 1, null, 1, null) { Visible = false, Weight = 3 };
    }
  }

  /// <summary>
  /// List of doubles for segment lengths; the second constructor copies the given values into the
  /// new list.
  /// </summary>
  internal class DoubleList : List<double>
  {
    public DoubleList()
    {
    }

    public DoubleList(IEnumerable<double> values) : base(values)
    {
    }
  }

  /// <summary>
  /// Two public range maps with no behavior of their own; both start null.
  /// </summary>
  internal class BorderCollections
  {
    public RangeMap3<BorderLine2> PrimaryBorders;
    public RangeMap3<BorderLine2> SecondaryBorders;
  }
}
