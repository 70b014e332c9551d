/*
 * Presents one trendline of a series as ITrendline, chosen by its position in the series'
 * trendline array. Each property reads and writes that Trendline entry, which is looked up afresh
 * on each access, and each setter repaints the chart object. Delete also removes the trendline's
 * legend entry. That entry's id is found by counting the trendlines of visible series that come
 * before the target across all charts of the plot area.
 */
#nullable disable
namespace GrapeCity.Spreadsheet.Charts
{
  internal sealed class TrendlineImpl : ITrendline
  {
    private ChartObject _chartObject;
    private Series _series;
    /// <summary>
    /// Selects the entry in the series' trendline array and also offsets the legend entry id.
    /// </summary>
    private int _index;

    public TrendlineImpl(ChartObject chartObject, Series series, int index)
    {
      this._chartObject = chartObject;
      this._series = series;
      this._index = index;
    }

    public double Backward
    {
      get => this.Trendlines.Backward;
      set
      {
        // A value the series rejects is dropped silently, with no repaint. Forward has no such
        // check.
        if (!this._series.IsValidBackward(value))
          return;
        this.Trendlines.Backward = value;
        this.NotifyUI();
      }
    }

    public double Forward
    {
      get => this.Trendlines.Forward;
      set
      {
        this.Trendlines.Forward = value;
        this.NotifyUI();
      }
    }

    public IBorder Border => (IBorder) new ChartBorder((IChartFormatOwner) this.Trendlines, this._chartObject);

    public IDataLabel DataLabel
    {
      get
      {
        PlotArea plotArea = this._chartObject.PlotArea;
        Chart chartFromSeries = plotArea.GetChartFromSeries(this._series);
        // A new label wrapper is built on each access from the owning chart's index, the series'
        // index within that chart and this trendline's index.
        return (IDataLabel) new TrendlineLabelImpl(this._chartObject, chartFromSeries, this._series, plotArea.GetChartIndex(chartFromSeries), chartFromSeries.GetSeriesIndex(this._series), this._index);
      }
    }

    public bool DisplayEquation
    {
      get => this.Trendlines.DisplayEquation;
      set
      {
        Trendline trendlines = this.Trendlines;
        trendlines.SetDisplayEquation(this._chartObject, value);
        this.NotifyUI();
      }
    }

    public bool DisplayRSquared
    {
      get => this.Trendlines.DisplayRSquare;
      set
      {
        Trendline trendlines = this.Trendlines;
        trendlines.SetDisplayRSquare(this._chartObject, value);
        // Turning R-squared on makes sure a trendline label object exists by creating a default
        // one when none is set.
        if (value && trendlines.TrendlineLbl == null)
          trendlines.TrendlineLbl = TrendlineLabel.CreateDefault(this._chartObject);
        this.NotifyUI();
      }
    }

    public IChartFormat Format => (IChartFormat) new ChartFormatImpl((IChartFormatOwner) this.Trendlines, this._chartObject);

    public int Index => this._index;

    public double Intercept
    {
      get => this.Trendlines.Intercept;
      set
      {
        this.Trendlines.Intercept = value;
        this.NotifyUI();
      }
    }

    public int Order
    {
      get => this.Trendlines.Order;
      set
      {
        this.Trendlines.Order = value;
        this.NotifyUI();
      }
    }

    public int Period
    {
      get => this.Trendlines.Period;
      set
      {
        this.Trendlines.Period = value;
        this.NotifyUI();
      }
    }

    public TrendlineType Type
    {
      get => this.Trendlines.Type;
      set
      {
        this.Trendlines.Type = value;
        this.NotifyUI();
      }
    }

    /// <summary>
    /// Read on each use, so the wrapper always sees the array's current entry at _index.
    /// </summary>
    private Trendline Trendlines => this._series.Trendlines._innerArray[this._index];

    public void ClearFormats()
    {
      // Resets the formatting to the chart style's trendline shape properties for the workbook
      // theme.
      this.Trendlines.ShapeProperties = this._chartObject.Style.GetChartElementSpPr(ChartElement.Trendline, this._chartObject.Worksheet.Workbook.Theme, true);
      this.NotifyUI();
    }

    public void Delete()
    {
      Series series = this._series;
      // Legend cleanup runs only when the series has trendlines and the chart has a legend. The
      // trendline itself is removed either way.
      if (series.TrendlineCount > 0)
      {
        Legend legend = this._chartObject.Legend;
        if (legend != null)
          this.RemoveLegendEntry(legend, series);
      }
      series.RemoveTrendline(this._index);
      this.NotifyUI();
    }

    private void RemoveLegendEntry(Legend legend, Series series)
    {
      // The entry id starts at the number of visible series. It then adds the trendline count of
      // each visible series met before the target, and finally adds _index. With 3 visible series
      // where the first has 2 trendlines, deleting trendline 1 of the second series gives 3 + 2 +
      // 1 = 6.
      PlotArea plotArea = this._chartObject.PlotArea;
      int seriesVisibleCount = plotArea.GetSeriesVisibleCount();
      int num1 = 0;
      for (int chartCount = plotArea.ChartCount; num1 < chartCount; ++num1)
      {
        Chart chart = plotArea.GetChart(num1);
        int num2 = 0;
        for (int count = chart.Count; num2 < count; ++num2)
        {
          Series s = chart[num2];
          if (ReferenceEquals(s, series))
          {
            int entryId = seriesVisibleCount + this._index;
            legend.RemoveLegendEntry(entryId, true);
            return;
          }
          if (s.Visible)
            seriesVisibleCount += s.TrendlineCount;
        }
      }
    }

    private void NotifyUI() => this._chartObject.Repaint();
  }
}
