using System.Collections;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of slicers.
/// </summary>
public interface ISlicers : IEnumerable
{
    /// <summary>
    /// Returns the slicer at the specified position.
    /// </summary>
    ISlicer this[int index] { get; }

    /// <summary>
    /// Returns the slicer with the specified name.
    /// </summary>
    ISlicer this[string name] { get; }

    /// <summary>
    /// Returns the number of slicers in this collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Adds a new slicer.
    /// </summary>
    /// <param name="slicerDestination">The worksheet where the slicer will be placed.</param>
    /// <param name="name">The name of the slicer.</param>
    /// <param name="caption">The caption for the slicer.</param>
    /// <param name="top">The distance in points from the top of the worksheet to the top of the slicer.</param>
    /// <param name="left">The distance in points from the left of the worksheet to the left of the slicer.</param>
    /// <param name="width">The width of the slicer.</param>
    /// <param name="height">The height of the slicer.</param>
    ISlicer Add(IWorksheet slicerDestination, string name, string caption, double top, double left, double width, double height);
}
