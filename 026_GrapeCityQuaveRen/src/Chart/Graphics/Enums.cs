using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
  /// <summary>
  /// Describes text alignment when drawing new lines.
  /// </summary>
  /// <remarks>
  /// This enumeration describes how multiple text lines should be aligned when text
  /// is drawn using the <see cref="Device.DrawText">. To align whole text blocks, use <see cref="TextAnchor">
  /// instead.
  /// </remarks>
  public enum TextAlign
  {
    /// <summary>
    /// Left aligned. All following lines are left aligned too.
    /// </summary>
    Left,
    /// <summary>
    /// Centered. All following lines are centered too.
    /// </summary>
    Center,
    /// <summary>
    /// Right aligned. All following lines are right aligned too.
    /// </summary>
    Right
  }

  /// <summary>
  /// Describes the AntiAliasMode to use for drawing.
  /// </summary>
  public enum AntiAliasMode
  {
    /// <summary>
    /// Automatic antialiasing.
    /// </summary>
    Auto,
    /// <summary>
    /// No antialiasing.
    /// </summary>
    None,
    /// <summary>
    /// Antialiasing for graphics.
    /// </summary>
    Graphics,
    /// <summary>
    /// Antialiasing for text.
    /// </summary>
    Text,
    /// <summary>
    /// Antialiasing for both.
    /// </summary>
    Both
  }

  /// <summary>
  /// Describes a line style.
  /// </summary>
  public enum LineStyle
  {
    /// <summary>
    /// No line.
    /// </summary>
    None,
    /// <summary>
    /// A solid line.
    /// </summary>
    Solid,
    /// <summary>
    /// A line that has dashes in it.
    /// </summary>
    Dash,
    /// <summary>
    /// A line that has dots in it.
    /// </summary>
    Dot,
    /// <summary>
    /// A line that has dashes and dots in it.
    /// </summary>
    DashDot,
    /// <summary>
    /// A line that has dots and two dashes in it.
    /// </summary>
    DashDotDot
  }

  /// <summary>
  /// Describes different backdrop styles.
  /// </summary>
  public enum BackdropStyle
  {
    /// <summary>
    /// Display transparently.
    /// </summary>
    Transparent,
    /// <summary>
    /// Display with a solid color.
    /// </summary>
    Solid,
    /// <summary>
    /// Display a gradient fill.
    /// </summary>
    Gradient,
    /// <summary>
    /// Display a pattern fill.
    /// </summary>
    Pattern,
    /// <summary>
    /// Display a picture fill.
    /// </summary>
    Picture
  }

  /// <summary>
  /// Describes gradient types.
  /// </summary>
  public enum GradientType
  {
    /// <summary>
    /// Horizontal gradient.
    /// </summary>
    Horizontal,
    /// <summary>
    /// Vertical gradient.
    /// </summary>
    Vertical,
    /// <summary>
    /// Diagonal upwards gradient.
    /// </summary>
    DiagonalUp,
    /// <summary>
    /// Diagonal downwards gradient.
    /// </summary>
    DiagonalDown,
    /// <summary>
    /// Gradient from center.
    /// </summary>
    FromCenter,
    /// <summary>
    /// Gradient from corner.
    /// </summary>
    FromCorner
  }


  /// <summary>
  /// Describes available text anchors.
  /// </summary>
  public enum TextAnchor
  {
    /// <summary>
    /// Align at top left.
    /// </summary>
    TopLeft,
    /// <summary>
    /// Align at top middle.
    /// </summary>
    TopMiddle,
    /// <summary>
    /// Align at top right.
    /// </summary>
    TopRight,
    /// <summary>
    /// Align at middle left.
    /// </summary>
    MiddleLeft,
    /// <summary>
    /// Align at center.
    /// </summary>
    Center,
    /// <summary>
    /// Align at middle right.
    /// </summary>
    MiddleRight,
    /// <summary>
    /// Align at bottom left.
    /// </summary>
    BottomLeft,
    /// <summary>
    /// Align at bottom middle.
    /// </summary>
    BottomMiddle,
    /// <summary>
    /// Align at bottom right.
    /// </summary>
    BottomRight
  }

  /// <summary>
  /// Describes the projection type.
  /// </summary>
  public enum ProjectionType
  {
    /// <summary>
    /// Identical projection.
    /// </summary>
    Identical,
    /// <summary>
    /// Orthogonal projection.
    /// </summary>
    Orthogonal,
    /// <summary>
    /// Perspective projection.
    /// </summary>
    Perspective
  }
}
