/*
 * Wraps a read-only list of ValueData items in one settable property with no logic.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ItemList
  {
    private IReadOnlyList<ValueData> items;

    public IReadOnlyList<ValueData> Items {
      get {
        return this.items;
      }
      set {
        this.items = value;
      }
    }
  }
}
