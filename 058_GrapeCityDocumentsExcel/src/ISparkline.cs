namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a Sparkline.
/// </summary>
public interface ISparkline
{
    /// <summary>
    /// Gets or sets the location of Sparkline
    /// </summary>
    IRange Location { get; set; }

    /// <summary>
    /// Gets or sets the source of data of Sparkline.
    /// Setting to empty string is not allowed.
    /// </summary>
    string SourceData { get; set; }

    /// <summary>
    /// Load settings from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Save settings to JSON data.
    /// </summary>
    string ToJson();
}
