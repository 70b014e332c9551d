namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents the point of spark.
/// </summary>
public interface ISparkPoints
{
    /// <summary>
    /// Gets StartPoint.
    /// </summary>
    ISparkColor Firstpoint { get; }

    /// <summary>
    /// Gets HighPoint.
    /// </summary>
    ISparkColor Highpoint { get; }

    /// <summary>
    /// Gets EndPoint.
    /// </summary>
    ISparkColor Lastpoint { get; }

    /// <summary>
    /// Gets LowPoint.
    /// </summary>
    ISparkColor Lowpoint { get; }

    /// <summary>
    /// Gets Marker.
    /// </summary>
    ISparkColor Markers { get; }

    /// <summary>
    /// Gets Negitive.
    /// </summary>
    ISparkColor Negative { get; }
}
