namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// A gradient fill: color stops along an angle.
  /// </summary>
  public interface ILinearGradient
  {
    /// <summary>
    ///  Returns the ColorStops of the gradient.
    /// </summary>
    IColorStops ColorStops { get; }

    /// <summary>
    /// Degree is the angle of the gradient.
    /// </summary>
    double Degree { get; set; }
  }
}
