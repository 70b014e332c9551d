namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents the shrink to fit settings.
/// </summary>
public interface IShrinkToFitSettings
{
    /// <summary>
    /// Gets or sets whether text can be shrunk to fit when wrap text is enabled.
    /// </summary>
    bool CanShrinkToFitWrappedText { get; set; }

    /// <summary>
    /// Gets or sets the minimum font size for shrinking to fit.
    /// </summary>
    double MinimumFont { get; set; }

    /// <summary>
    /// Gets or sets the ellipsis that is appended to text which does not fit.
    /// </summary>
    string Ellipsis { get; set; }
}
