using System.Collections;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of Sparkline Group.
/// </summary>
public interface ISparklineGroups : IEnumerable
{
    /// <summary>
    /// Returns a count of sparkline groups.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Get the ISparklineGroup by index.
    /// </summary>
    ISparklineGroup this[int index] { get; }

    /// <summary>
    /// Creates a sparkline group and return the reference to this new ISparklineGroup.
    /// </summary>
    ISparklineGroup Add(SparkType type, string sourceData);

    /// <summary>
    /// Clear all the existing sparkline groups in the collection.
    /// </summary>
    void Clear();

    /// <summary>
    /// Clear all the existing sparkline groups in the specified range.
    /// </summary>
    void ClearGroups();

    /// <summary>
    /// Combines all the existing sparkline groups in the collection into one,
    /// or combines all the sparkline in the given range or cells into one group.
    /// </summary>
    void Group(IRange Location = null);

    /// <summary>
    /// Ungroups all ungrouped Sparklines in the given range.
    /// </summary>
    void Ungroup();
}
