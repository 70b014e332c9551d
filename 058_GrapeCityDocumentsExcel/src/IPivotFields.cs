/*
 * Enumerable pivot fields with a count and lookup by index or by name.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  public interface IPivotFields : IEnumerable<IPivotField>
  {
    int Count { get; }
    new IPivotField this[int index] { get; }
    IPivotField this[string name] { get; }
  }
}
