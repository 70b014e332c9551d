namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a table style element.
/// </summary>
public interface ITableStyleElement
{
    /// <summary>
    /// Returns the border of the specified style element.
    /// </summary>
    IBorders Borders { get; }

    /// <summary>
    /// Returns the interior of the specified style element.
    /// </summary>
    IInterior Interior { get; }

    /// <summary>
    /// Returns the font of the specified style element.
    /// </summary>
    IFont Font { get; }

    /// <summary>
    /// Returns or sets the number of stripes for a style element that uses striping.
    /// 0 to 255.
    /// </summary>
    int StripeSize { get; set; }
}
