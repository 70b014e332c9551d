namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents the spark horizontal axis.
/// </summary>
public interface ISparkHorizontalAxis
{
    /// <summary>
    /// Returns the SparkColor.
    /// </summary>
    ISparkColor Axis { get; }

    /// <summary>
    /// Returns the boolean value of IsDateAxis.
    /// </summary>
    bool IsDateAxis { get; }

    /// <summary>
    /// Gets or sets the boolean value of whether to plot points from right to left.
    /// True: from right to left; False: from left to right.
    /// </summary>
    bool RightToLeftPlotOrder { get; set; }
}
