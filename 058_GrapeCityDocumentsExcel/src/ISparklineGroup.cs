using System.Collections;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of Sparklines in a SparkGroups.
/// </summary>
public interface ISparklineGroup : IEnumerable
{
    /// <summary>
    /// Gets Sparklines by index.
    /// </summary>
    ISparkline this[int index] { get; }

    /// <summary>
    /// Gets SparkAxes.
    /// </summary>
    ISparkAxes Axes { get; }

    /// <summary>
    /// Gets a count of Sparklines in the Sparkline Group.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Shows the dates of the first and last data points.
    /// </summary>
    string DateRange { get; set; }

    /// <summary>
    /// Plots the data as empty cells or as zero values.
    /// </summary>
    DisplayBlanksAs DisplayBlanksAs { get; set; }

    /// <summary>
    /// Whether display the hidden Sparklines.
    /// </summary>
    bool DisplayHidden { get; set; }

    /// <summary>
    /// The weight of Line.
    /// </summary>
    double LineWeight { get; set; }

    /// <summary>
    /// Get or set the range of all sparklines in the group.
    /// </summary>
    IRange Location { get; set; }

    /// <summary>
    /// Get or set the data direction of the source data.
    /// </summary>
    SparklineRowCol PlotBy { get; set; }

    /// <summary>
    /// Gets SparkPoints.
    /// </summary>
    ISparkPoints Points { get; }

    /// <summary>
    /// Gets SeriesColor.
    /// </summary>
    IFormatColor SeriesColor { get; }


    /// <summary>
    /// Gets or sets the data range of all souce data of the group.
    /// </summary>
    string SourceData { get; set; }

    /// <summary>
    /// Gets or sets the type of the sparkline group.
    /// </summary>
    SparkType Type { get; set; }

    /// <summary>
    /// Remove current sparkline group from the parent object.
    /// </summary>
    void Delete();

    /// <summary>
    /// Load settings from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Save settings to JSON data.
    /// </summary>
    string ToJson();
}
