namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a rectangular gradient.
/// </summary>
public interface IRectangularGradient
{
    /// <summary>
    /// Color Stops
    /// </summary>
    IColorStops ColorStops { get; }

    /// <summary>
    /// Gets/sets Bottom property.
    /// </summary>
    double Bottom { get; set; }

    /// <summary>
    /// Gets/sets Left property.
    /// </summary>
    double Left { get; set; }

    /// <summary>
    /// Gets/sets Right property.
    /// </summary>
    double Right { get; set; }

    /// <summary>
    /// Gets/sets Top property.
    /// </summary>
    double Top { get; set; }
}
