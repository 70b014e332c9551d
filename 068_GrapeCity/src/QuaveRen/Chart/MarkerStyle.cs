namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Marker styles.
  /// </summary>
  public enum MarkerStyle
  {
    /// <summary>
    /// None.
    /// </summary>
    None = 0,
    /// <summary>
    /// Point.
    /// </summary>
    Point,
    /// <summary>
    /// Square.
    /// </summary>
    Square,
    /// <summary>
    /// Circle.
    /// </summary>
    Circle,
    /// <summary>
    /// Triangle.
    /// </summary>
    Triangle,
    /// <summary>
    /// Inverted triangle.
    /// </summary>
    InvTriangle,
    /// <summary>
    /// Diamond.
    /// </summary>
    Diamond,
    /// <summary>
    /// Pyramid.
    /// </summary>
    Pyramid,
    /// <summary>
    /// Cross.
    /// </summary>
    Cross,
    /// <summary>
    /// Stars of three, four and five points.
    /// </summary>
    Star3,
    Star4,
    Star5
  }
}
