/*
 * Pivot items defined by formulas, read by position or name; Add takes a name and formula, Remove
 * takes a name.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  public interface ICalculatedItems : IEnumerable<IPivotItem>
  {
    int Count { get; }

    new IPivotItem this[int index] { get; }

    IPivotItem this[string itemName] { get; }

    IPivotItem Add(string name, string formula);

    void Remove(string itemName);
  }
}
