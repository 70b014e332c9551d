/*
 * Wraps a read-only list of ValueSeriesSet entries; ChartDataSet creates one lazily behind its
 * Series property.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class SeriesList
  {
    private IReadOnlyList<ValueSeriesSet> series;

    public IReadOnlyList<ValueSeriesSet> Series {
      get {
        return this.series;
      }
      set {
        this.series = value;
      }
    }
  }
}
