/*
 * Enumerable pivot caches with a count, an indexer, and Create from untyped source data.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  public interface IPivotCaches : IEnumerable<IPivotCache>
  {
    int Count { get; }
    IPivotCache this[int index] { get; }
    IPivotCache Create(object SourceData);
  }
}
