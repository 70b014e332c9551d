/*
 * Exposes a chart object's series as ISeries wrappers and adds series to it from worksheet ranges.
 * When built with a specific Chart, the indexer and Count cover only that chart. Otherwise they
 * span every chart in the plot area through a flattened index. The Add and Extend overloads that
 * take an IRange or a string first turn their input into a WorksheetReference, then hand off to
 * the WorksheetReference overload, which works on the plot area's first chart and repaints.
 * NewSeries appends one series to that same first chart.
 */
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.UI;
#nullable disable

namespace GrapeCity.Spreadsheet.Charts
{
  internal sealed class SeriesCollection : ISeriesCollection
  {
    private bool _visibleSeriesOnly;
    private ChartObject _chartObject;
    /// <summary>
    /// When non-null, this chart alone is the scope for Count and the indexer, instead of the whole
    /// plot area.
    /// </summary>
    private Chart _chart;

    public SeriesCollection(ChartObject chartObject, bool visibleSeriesOnly = false, Chart chart = null)
    {
      this._chartObject = chartObject;
      this._visibleSeriesOnly = visibleSeriesOnly;
      this._chart = chart;
    }

    public ISeries this[int index]
    {
      get
      {
        // Out-of-range indexes yield null rather than throwing, and Count uses the same scope as
        // the lookup below. For example, index 3 with a Count of 3 returns null.
        if (index < 0 || index >= this.Count)
          return (ISeries) null;
        if (this._chart != null)
          return (ISeries) new SeriesImpl(this._chartObject, this._chart, this._chart[index]);
        Chart chart;
        // With no fixed chart, the flattened index is resolved across the plot area, and the out
        // parameter supplies the chart that owns the series, so the wrapper is bound to that
        // chart.
        Series series = this._chartObject.PlotArea.GetSeriesFromFlattenIndex(index, out chart);
        return series != null ? (ISeries) new SeriesImpl(this._chartObject, chart, series) : (ISeries) null;
      }
    }

    public int Count => this._chart == null ? this._chartObject.PlotArea.GetSeriesCount() : this._chart.Count;

    public ISeries Add(
      IRange source,
      RowCol? plotBy = null,
      bool? seriesLabels = null,
      bool? categoryLabels = null,
      bool replace = false)
    {
      // The range's corner coordinates are copied into a WorksheetReference on the range's own
      // worksheet.
      return this.Add(new WorksheetReference(source.Worksheet, source.Row, source.Column, source.Row2, source.Column2), plotBy, seriesLabels, categoryLabels, replace);
    }

    public ISeries Add(
      string source,
      RowCol? plotBy = null,
      bool? seriesLabels = null,
      bool? categoryLabels = null,
      bool replace = false)
    {
      Worksheet worksheetInternal = this._chartObject.Worksheet;
      // The text is parsed relative to row 0, column 0 of this chart object's worksheet, in
      // whichever reference style the calc engine's IsA1Reference flag selects.
      bool isA1Reference = worksheetInternal.WorkbookSet._calcEngine.IsA1Reference;
      int rowIndex1 = 0;
      int columnIndex1 = 0;
      string formula = source;
      WorksheetReference source1 = UIHelper.ParseReference(worksheetInternal, rowIndex1, columnIndex1, formula, isA1Reference);
      RowCol? plotBy1 = plotBy;
      bool? seriesLabels1 = seriesLabels;
      bool? categoryLabels1 = categoryLabels;
      int num = replace ? 1 : 0;
      return this.Add(source1, plotBy1, seriesLabels1, categoryLabels1, num != 0);
    }

    public ISeries Add(
      WorksheetReference source,
      RowCol? plotBy = null,
      bool? seriesLabels = null,
      bool? categoryLabels = null,
      bool replace = false)
    {
      // DetectChartRanges splits the range into series-name, values and category references. New
      // series are then generated on the first chart, and their category data is filled in.
      ChartObject chartObject = this._chartObject;
      Worksheet worksheetInternal = source.WorksheetInternal;
      // A null label flag counts as false.
      bool flag1 = seriesLabels.HasValue && seriesLabels.Value;
      bool flag2 = categoryLabels.HasValue && categoryLabels.Value;
      ChartType chartType = chartObject.GetChartType();
      Chart chart = chartObject.PlotArea.GetChart(0);
      Reference seriesRef;
      Reference valuesRef;
      Reference categoryRef;
      bool coupleValuesWithCategories;
      ChartHelper.DetectChartRanges(worksheetInternal, flag1, flag2, plotBy, source.Row, source.Column, source.Row2, source.Column2, chartType, out seriesRef, out categoryRef, out valuesRef, out coupleValuesWithCategories);
      // count1 is the series count before generation and marks where the new series begin. With 2
      // existing series, the series returned at the end is chart[2].
      int count1 = chart.Count;
      chart.GenerateSeries(chartObject, worksheetInternal, chartType, seriesRef, valuesRef, categoryRef, coupleValuesWithCategories, 0, count1);
      // With category labels and replace, one category source built from the new range is applied
      // to indexes 0 through count1-1, which are the series that existed before this call.
      if (flag2 && replace)
      {
        ICategoryAxis categoryAxis = flag2 ? chartObject.GetAxis(chart.CategoryAxisId) as ICategoryAxis : (ICategoryAxis) null;
        AxisDataSource dataSource = (AxisDataSource) null;
        int num1 = 0;
        int count2 = count1;
        while (num1 < count2)
        {
          Series series = chart[num1];
          // The shared AxisDataSource is built once, from the first series'
          // PreferXValuesAsNumeric, and reused for every later series in the loop.
          if (dataSource == null)
            dataSource = ChartHelper.CreateAxisDataSource(chartObject, categoryAxis, (AxisDataSource) null, worksheetInternal, categoryRef.Row, categoryRef.Column, categoryRef.Row2, categoryRef.Column2, new bool?(series.PreferXValuesAsNumeric), true);
          series.SetCategorySourceData(chartObject, worksheetInternal, (IAxisDataSource) dataSource);
          ++num1;
        }
      }
      else if (count1 > 0 && categoryRef.IsEmpty())
      {
        // The new range gave no categories, so the new series (count1 onward) take the category
        // source of the existing first series, when it has one.
        Series series = chart[0];
        IAxisDataSource categoryAxisSource = series.GetCategoryAxisSource(chart, false, false, true);
        if (categoryAxisSource != null)
        {
          int num2 = count1;
          int count3 = chart.Count;
          while (num2 < count3)
          {
            Series series2 = chart[num2];
            series2.SetCategorySourceData(chartObject, worksheetInternal, categoryAxisSource);
            ++num2;
          }
        }
      }
      // Repainting happens before the wrapper for the first new series, chart[count1], is
      // returned.
      chartObject.Repaint();
      return (ISeries) new SeriesImpl(chartObject, chart, chart[count1]);
    }

    public ISeries Extend(
      IRange source,
      RowCol? plotBy = null,
      bool? categoryLabels = null)
    {
      return this.Extend(new WorksheetReference(source.Worksheet, source.Row, source.Column, source.Row2, source.Column2), plotBy, categoryLabels);
    }

    public ISeries Extend(string source, RowCol? plotBy = null, bool? categoryLabels = null)
    {
      Worksheet worksheetInternal = this._chartObject.Worksheet;
      bool isA1Reference = worksheetInternal.WorkbookSet._calcEngine.IsA1Reference;
      int rowIndex1 = 0;
      int columnIndex1 = 0;
      string formula = source;
      WorksheetReference source1 = UIHelper.ParseReference(worksheetInternal, rowIndex1, columnIndex1, formula, isA1Reference);
      RowCol? plotBy1 = plotBy;
      bool? categoryLabels1 = categoryLabels;
      return this.Extend(source1, plotBy1, categoryLabels1);
    }

    public ISeries Extend(
      WorksheetReference source,
      RowCol? plotBy = null,
      bool? categoryLabels = null)
    {
      // Rewrites the value formula of each existing series on the first chart into a union of the
      // old formula and one row or column of the new range. Returns the first series, or null when
      // the chart has no series.
      ChartObject chartObject = this._chartObject;
      Worksheet worksheetInternal = source.WorksheetInternal;
      // Only an explicit RowCol.Rows steps by rows. A null value or any other value steps by
      // columns.
      bool flag = plotBy.HasValue && plotBy.Value == RowCol.Rows;
      bool? nullable = categoryLabels;
      bool flag1 = nullable.HasValue && categoryLabels.Value;
      ChartType chartType = chartObject.GetChartType();
      PlotArea plotArea = chartObject.PlotArea;
      Chart chart = plotArea.GetChart(0);
      int count1 = chart.Count;
      Reference valuesRef;
      Reference categoryRef;
      // The series-name reference and the coupling flag are discarded, and series labels are
      // treated as absent.
      ChartHelper.DetectChartRanges(worksheetInternal, false, flag1, plotBy, source.Row, source.Column, source.Row2, source.Column2, chartType, out Reference _, out categoryRef, out valuesRef, out bool _);
      if (count1 > 0)
      {
        int columnStep;
        int rowStep;
        int count2;
        int count3;
        // By rows, series i gets row valuesRef.Row + i across every column of the values range.
        // Otherwise it gets column valuesRef.Column + i down every row. For values B2:D4 by rows,
        // series 0 gets B2:D2 and series 1 gets B3:D3.
        if (flag)
        {
          columnStep = 0;
          rowStep = 1;
          count2 = valuesRef.ColumnCount - 1;
          count3 = 0;
        }
        else
        {
          columnStep = 1;
          rowStep = 0;
          count2 = 0;
          count3 = valuesRef.RowCount - 1;
        }
        int num1 = valuesRef.Row;
        int num2 = valuesRef.Column;
        for (int index = 0; index < count1; ++index)
        {
          Series series = chart[index];
          INumberDataSource valueSource = series.GetValueSource(true);
          string valuesFormula = valueSource.GetFormula(true);
          WorksheetReference worksheetReference = new WorksheetReference(worksheetInternal, new Reference(num1, num2, num1 + count3, num2 + count2));
          bool a1Reference = worksheetInternal._workbook._formulaEngine._isA1Reference;
          string str = worksheetReference.ToFormula(a1Reference);
          // The old formula and the new slice are joined as "(old,new)", so the series reads both
          // areas.
          string formula = "(" + valuesFormula + "," + str + ")";
          valueSource.SetFormula(chartObject, series, formula, a1Reference);
          num1 += rowStep;
          num2 += columnStep;
          // The loop stops once the cursor passes the end of the values range. With 3 value
          // columns and 5 series, only series 0 to 2 are extended.
          if (num2 > valuesRef.Column2 || num1 > valuesRef.Row2)
            break;
        }
        chartObject.Repaint();
        return (ISeries) new SeriesImpl(chartObject, chart, chart[0]);
      }
      return (ISeries) null;
    }

    public ISeries NewSeries()
    {
      // The new series is initialized with its position, which is the previous count, and with the
      // chart type.
      ChartObject chartObject = this._chartObject;
      PlotArea plotArea = chartObject.PlotArea;
      ChartType chartType = chartObject.GetChartType();
      Chart chart = plotArea.GetChart(0);
      int count = chart.Count;
      bool categories = chart.VaryByCategories(chartObject);
      Series newSeries = chart.AddSeries();
      newSeries.Initialize(count, chartObject, chart, chartType);
      // If adding a series changes the chart's vary-by-categories result, the earlier series that
      // have no shape properties of their own are re-initialized with the chart type.
      if (categories != chart.VaryByCategories(chartObject))
      {
        int num = 0;
        while (num < count)
        {
          Series series = chart[num];
          if (series.ShapeProperties == null)
          {
            ChartType? chartType1 = new ChartType?(chartType);
            series.Initialize(chartObject, chart, chartType1, new int?());
          }
          ++num;
        }
      }
      return (ISeries) new SeriesImpl(chartObject, chart, newSeries);
    }
  }
}
