namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents the axes of the sparkline.
/// </summary>
public interface ISparkAxes
{
    /// <summary>
    /// Returns ISparkHorizontalAxis.
    /// </summary>
    ISparkHorizontalAxis Horizontal { get; }

    /// <summary>
    /// Returns ISparkVerticalAxis.
    /// </summary>
    ISparkVerticalAxis Vertical { get; }
}
