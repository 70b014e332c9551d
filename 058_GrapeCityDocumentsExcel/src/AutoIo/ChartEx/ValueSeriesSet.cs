/*
 * Routes Name and Header to an inner ValueSeries that the first setter of either one creates, so
 * both read null before that.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ValueSeriesSet
  {
    private ValueSeries series;
    private ItemList itemList;
    private IReadOnlyList<ValueData> items;

    public string Name {
      get {
        return this.series?.Name;
      }
      set {
        if (this.series == null)
        {
          this.series = new ValueSeries();
        }
        this.series.Name = value;
      }
    }

    public TextPair Header {
      get {
        return this.series?.Header;
      }
      set {
        if (this.series == null)
        {
          this.series = new ValueSeries();
        }
        this.series.Header = value;
      }
    }

    public IReadOnlyList<ValueData> Items {
      get {
        return this.items;
      }
      // Items is stored in this object's own field rather than in the inner ValueSeries's Items,
      // so the two lists stay independent.
      set {
        this.items = value;
      }
    }

  }
}
