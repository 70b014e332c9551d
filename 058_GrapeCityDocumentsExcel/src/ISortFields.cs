namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of sort fields.
/// </summary>
public interface ISortFields
{
    /// <summary>
    /// Returns the sort field at the specified position.
    /// </summary>
    ISortField this[int index] { get; }

    /// <summary>
    /// Adds a sort field.
    /// </summary>
    void Add(ISortField sortField);

    /// <summary>
    /// Returns whether the sort field is removed.
    /// </summary>
    bool Remove(ISortField sortField);

    /// <summary>
    /// Returns the number of sort fields.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Clears all sort fields.
    /// </summary>
    void Clear();
}
