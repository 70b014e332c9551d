namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a single sort field.
/// </summary>
public interface ISortField
{
    /// <summary>
    /// Range to sort on.
    /// </summary>
    IRange Key { get; }

    /// <summary>
    /// Priority of the key. Currently 1 is highest; larger number is less important.
    /// </summary>
    int Priority { get; set; }

    /// <summary>
    /// Attribute to sort by.
    /// </summary>
    SortOnType SortOn { get; }
}
