using System.Collections;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of slicer items.
/// </summary>
public interface ISlicerItems : IEnumerable
{
    /// <summary>
    /// Returns the number of slicer items.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns an slicer item at specified position.
    /// </summary>
    ISlicerItem this[int index] { get; }

    /// <summary>
    /// Returns an slicer item with specified name.
    /// </summary>
    ISlicerItem this[string name] { get; }
}
