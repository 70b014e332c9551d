/*
 * Pivot fields defined by formulas, read by position or name; Add takes a name and formula, Remove
 * takes a name.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  public interface ICalculatedFields : IEnumerable<IPivotField>
  {
    int Count { get; }

    new IPivotField this[int index] { get; }

    IPivotField this[string fieldName] { get; }

    IPivotField Add(string Name, string Formula);

    void Remove(string fieldName);
  }
}
