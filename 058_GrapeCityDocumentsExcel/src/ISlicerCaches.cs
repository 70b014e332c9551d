using System.Collections;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of slicer cache.
/// </summary>
public interface ISlicerCaches : IEnumerable
{
    /// <summary>
    /// Returns the number of slicer caches.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns the slicer cache at the specified position.
    /// </summary>
    ISlicerCache this[int index] { get; }

    /// <summary>
    /// Returns the slicer cache with the specified name.
    /// </summary>
    ISlicerCache this[string name] { get; }

    /// <summary>
    /// Adds a new slicer cache.
    /// </summary>
    ISlicerCache Add(object source, string sourceField, string name = null);
}
