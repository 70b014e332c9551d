/*
 * Holds a series name, a TextPair header and a read-only list of ValueData items as plain fields;
 * ValueSeriesSet creates one lazily to store its Name and Header.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ValueSeries
  {
    private string name;
    private TextPair header;
    private IReadOnlyList<ValueData> items;

    public string Name {
      get {
        return this.name;
      }
      set {
        this.name = value;
      }
    }

    public TextPair Header {
      get {
        return this.header;
      }
      set {
        this.header = value;
      }
    }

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
