/*
 * Enumerable filter collection indexed by position; Add creates a filter from its type, with both
 * values and options defaulting to null.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

public interface IPivotFilters : IEnumerable<IPivotFilter>
{
    IPivotFilter Add(
        PivotFilterType type,
        object value1 = null,
        object value2 = null,
        PivotFilterOptions options = null);

    int Count { get; }

    IPivotFilter this[int index] { get; }
}
