namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// The bar type, determines the shape of generated bars in bar charts.
  /// </summary>
  public enum BarType
  {
    /// <summary>
    /// Specifies a rectangular bar.
    /// </summary>
    Bar = 0,
    /// <summary>
    /// A cone shape.
    /// </summary>
    Cone = 2,
    /// <summary>
    /// A custom shape.
    /// </summary>
    Custom = 4,
    /// <summary>
    /// A cylinder shape.
    /// </summary>
    Cylinder = 1,
    /// <summary>
    /// A pyramid shape.
    /// </summary>
    Pyramid = 3
  }
}
