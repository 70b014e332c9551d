/*
 * Wraps a read-only list of TextItem entries; ReferenceData and ChartDataSource each hold one.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class TextItemList
  {
    private IReadOnlyList<TextItem> items;

    public IReadOnlyList<TextItem> Items {
      get {
        return this.items;
      }
      set {
        this.items = value;
      }
    }

  }
}
