namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Specifies a line style used for drawing borders.
  /// </summary>
  public enum BorderLineStyle : byte
  {
    /// <summary>
    /// No border.
    /// </summary>
    None = 0,

    /// <summary>
    /// Solid border.
    /// </summary>
    Solid = 1,

    /// <summary>
    /// Dashed border.
    /// </summary>
    Dash = 2,

    /// <summary>
    /// Dotted border.
    /// </summary>
    Dot = 3,

    /// <summary>
    /// A combination of dashed and dotted border.
    /// </summary>
    DashDot = 4,

    /// <summary>
    /// A combination of two dotted borders followed by a dashed border.
    /// </summary>
    DashDotDot = 5,

    /// <summary>
    /// A double border.
    /// </summary>
    Double = 6,

    /// <summary>
    /// Solid border, a bit thicker than the normal solid border line.
    /// </summary>
    ThickSolid = 7,

    /// <summary>
    /// Dashed border, a bit thicker than the normal dashed border line.
    /// </summary>
    ThickDash = 8,

    /// <summary>
    /// A dotted border which is a bit thicker than the normal dotted border line.
    /// </summary>
    ThickDot = 9,

    /// <summary>
    /// A combination of dashed and dotted border which is a bit thicker than the normal DashDot border.
    /// </summary>
    ThickDashDot = 10,

    /// <summary>
    /// A combination of two dotted borders followed by a dashed border. This style is a bit thicker than
    /// the normal DashDotDot border line.
    /// </summary>
    ThickDashDotDot = 11,

    /// <summary>
    /// A thick double border.
    /// </summary>
    ThickDouble = 12,

    /// <summary>
    /// Solid border, a bit thicker than the ThickSolid border line.
    /// </summary>
    ExtraThickSolid = 13,

    /// <summary>
    /// Other name of None that the section document's tables use for an edge without a line.
    /// </summary>
    NotSet = None,

    /// <summary>
    /// Further styles the section report's controls tell apart when they make room for a border
    /// (ARControl.CompensateForBorder).
    /// </summary>
    Single = 14,
    Hairline = 15,
    Groove8pt = 16,
    Inset = 17,
    DashLargeGap = 18,
    DashSmallGap = 19,
    Groove16pt = 20,
  }
}
