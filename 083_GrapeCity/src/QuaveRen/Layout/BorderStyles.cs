using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Layout
{
  /// <summary>
  /// Defines border styles.
  /// </summary>
  internal struct BorderStyles
  {
    /// <summary>
    /// Gets the left border style. 
    /// </summary>
    public readonly BorderDrawingStyle Left;

    /// <summary>
    /// Gets the top border style. 
    /// </summary>
    public readonly BorderDrawingStyle Top;

    /// <summary>
    /// Gets the right border style. 
    /// </summary>
    public readonly BorderDrawingStyle Right;

    /// <summary>
    /// Gets the bottom border style. 
    /// </summary>
    public readonly BorderDrawingStyle Bottom;

    /// <summary>
    /// Creates a new instance of the BorderStyles structure.
    /// </summary>
    public BorderStyles(BorderDrawingStyle left, BorderDrawingStyle top, BorderDrawingStyle right, BorderDrawingStyle bottom)
    {
      Left = left;
      Top = top;
      Right = right;
      Bottom = bottom;
    }

    /// <summary>
    /// A predefined value for no borders.
    /// </summary>
    public static readonly BorderStyles None =
      new BorderStyles(
        BorderDrawingStyle.None,
        BorderDrawingStyle.None,
        BorderDrawingStyle.None,
        BorderDrawingStyle.None);

    /// <summary>
    /// Constructs border styles for specified area.
    /// </summary>
    public static BorderStyles ForArea(ILayoutArea area)
    {
      // Resolves the area's style; with no style at all, every side is treated as having no
      // border.
      var s = Utils.GetStyle(area);
      if (s == null)
        return None;
      // The extended style exposes already parsed, nullable per-side values, so no string parsing
      // is needed on this path.
      var extendedStyle = s as Rendering.Components.IStyleExtendedInternal;
      if (extendedStyle != null)
      {
        var def = extendedStyle.DefaultBorderStyleValue;
        // A side with no value of its own falls back to the default border style; the same rule
        // applies on both paths.
        var left = extendedStyle.LeftBorderStyleValue ?? def;
        var top = extendedStyle.TopBorderStyleValue ?? def;
        var right = extendedStyle.RightBorderStyleValue ?? def;
        var bottom = extendedStyle.BottomBorderStyleValue ?? def;
        return new BorderStyles(left, top, right, bottom);
      }
      else
      {
        var defaultStyle = s.DefaultBorderStyle;
        var leftStyle = s.LeftBorderStyle;
        var topStyle = s.TopBorderStyle;
        var rightStyle = s.RightBorderStyle;
        var bottomStyle = s.BottomBorderStyle;

        // Null and empty side strings both mean "not set" and take the default, so an empty string
        // never reaches the parser as a real style.
        if (string.IsNullOrEmpty(leftStyle)) leftStyle = defaultStyle;
        if (string.IsNullOrEmpty(topStyle)) topStyle = defaultStyle;
        if (string.IsNullOrEmpty(rightStyle)) rightStyle = defaultStyle;
        if (string.IsNullOrEmpty(bottomStyle)) bottomStyle = defaultStyle;
        // Parsing happens only after the fallback, so a side left unset follows whatever the
        // default style string parses to.
        var left = ParseUtils.ParseBorderStyle(leftStyle);
        var top = ParseUtils.ParseBorderStyle(topStyle);
        var right = ParseUtils.ParseBorderStyle(rightStyle);
        var bottom = ParseUtils.ParseBorderStyle(bottomStyle);
        return new BorderStyles(left, top, right, bottom);
      }
    }
  }
}
