/*
 * Describes one entry by an IntegerValue reference, a text string and a read-only list of DataItem
 * values; ItemList, ValueSeries and ValueSeriesSet each keep lists of these.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ValueData
  {
    private IntegerValue reference;
    private string text;
    private IReadOnlyList<DataItem> items;

    public IntegerValue Reference {
      get {
        return this.reference;
      }
      set {
        this.reference = value;
      }
    }

    public string Text {
      get {
        return this.text;
      }
      set {
        this.text = value;
      }
    }

    public IReadOnlyList<DataItem> Items {
      get {
        return this.items;
      }
      set {
        this.items = value;
      }
    }
  }
}
