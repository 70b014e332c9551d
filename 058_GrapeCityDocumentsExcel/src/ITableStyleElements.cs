namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a container for the table style elements.
/// </summary>
public interface ITableStyleElements
{
    /// <summary>
    /// Returns the number of table style elements.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns the table style element.
    /// </summary>
    ITableStyleElement this[TableStyleElementType index] { get; }
}
