namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents the point of spark.
/// </summary>
public interface ISparkColor
{
    /// <summary>
    /// Gets InterColor.
    /// </summary>
    IFormatColor Color { get; }

    /// <summary>
    /// Gets or sets Visible in boolean value.
    /// </summary>
    bool Visible { get; set; }
}
