/*
 * Groups a chart's format code, a read-only list of ChartDataSet entries and a text item list as
 * plain settable fields with no defaults, so each reads null until it is assigned.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartDataSource
  {
    private FormatCode format;
    private IReadOnlyList<ChartDataSet> data;
    private TextItemList texts;

    public FormatCode Format {
      get {
        return this.format;
      }
      set {
        this.format = value;
      }
    }

    public IReadOnlyList<ChartDataSet> Data {
      get {
        return this.data;
      }
      set {
        this.data = value;
      }
    }

    public TextItemList Texts {
      get {
        return this.texts;
      }
      set {
        this.texts = value;
      }
    }
  }
}
