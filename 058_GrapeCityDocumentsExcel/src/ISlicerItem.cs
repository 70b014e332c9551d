namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a slicer item.
/// </summary>
public interface ISlicerItem
{
    /// <summary>
    /// Gets the value.
    /// </summary>
    string Value { get; }

    /// <summary>
    /// Gets or sets whether this item is Selected.
    /// </summary>
    bool Selected { get; set; }
}
