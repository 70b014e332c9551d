/*
 * Read-only, countable sequence of ranges that can be indexed and enumerated.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  public interface IAreas : IEnumerable<IRange>
  {
    int Count { get; }

    new IRange this[int index] { get; }
  }
}
