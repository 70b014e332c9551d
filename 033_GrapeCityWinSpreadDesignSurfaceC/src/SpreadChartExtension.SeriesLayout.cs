/*
 * Manages how series sit in a spread chart's model: it adds a series modeled on the last modified
 * one, cuts series off from a flat position onward, names series by position, recomputes data
 * visibility after sheet rows or columns change, and binds data sources to a given spread. Most
 * methods walk the same hierarchy of plot areas, then their series, then the inner series of any
 * composite series. Composite series are not treated as data carriers themselves; the traversals
 * act on their inner series instead.
 */
namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    using FarPoint.Win;
    using FarPoint.Win.Chart;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Chart;
    using System;
    using System.Drawing;

    internal partial class SpreadChartExtension
    {
        /// <summary>
        /// Builds a series of the same runtime type as the chart's last modified series and places
        /// it in the model, reusing the last plot area and last composite container when their
        /// types match. For a composite type it returns the new inner series if an existing
        /// container was reused, otherwise the new container, which already holds that inner
        /// series.
        /// </summary>
        public FarPoint.Win.Chart.Series GenerateNewSeries(FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            SpreadChartExtension _SpreadChartExtension = SpreadChartExtension.Instance;

            Type lastSeriesType = chart.LastModifiedSeries.GetType();

            // Settings are copied from the last modified series so the new series starts with its
            // appearance.
            Series series = _SpreadChartExtension.CreateSeries(lastSeriesType);
            series.Visible = true;
            _SpreadChartExtension.CopySeriesSetting(chart.LastModifiedSeries, series, false, true);

            // Only the last plot area is considered for reuse; earlier plot areas of the same type
            // are ignored.
            PlotArea lastPlotStyleType = chart.Model.PlotAreas.Count > 0 ? chart.Model.PlotAreas[chart.Model.PlotAreas.Count - 1] : null;
            PlotArea plotStyle = _SpreadChartExtension.CreatePlotArea(lastSeriesType);

            // Types are compared exactly, so a plot area built for a different series kind always
            // gets a new plot area.
            if (lastPlotStyleType != null && lastPlotStyleType.GetType() == plotStyle.GetType())
            {
                plotStyle = lastPlotStyleType;
            }
            else
            {
                chart.Model.PlotAreas.Add(plotStyle);
                if (lastPlotStyleType != null)
                {
                    // A new plot area inherits the geometry and color variation of the previous
                    // one so it overlays the same region; only the first plot area in an empty
                    // model gets default initialization.
                    plotStyle.Location = lastPlotStyleType.Location;
                    plotStyle.Size = lastPlotStyleType.Size;
                    plotStyle.ManualLayout = lastPlotStyleType.ManualLayout;
                    plotStyle.VaryColorMultiSeries = lastPlotStyleType.VaryColorMultiSeries;
                }
                else
                {
                    _SpreadChartExtension.InitPlotArea(plotStyle);
                }
            }

            if (series is ICompositeSeries)
            {
                // Reuse is allowed only when the last series in the chosen plot area has exactly
                // the same type as the new container.
                Series lastSeries = plotStyle.Series.Count == 0 ? null : plotStyle.Series[plotStyle.Series.Count - 1];
                if (lastSeries != null && series.GetType() == lastSeries.GetType())
                {
                    // The freshly built container is dropped here and the existing one receives
                    // the inner series below.
                    series = lastSeries;
                }
                else
                {
                    plotStyle.Series.Add(series);
                }

                Series innerSeries = CreateInnerSeries(lastSeriesType);
                // The last modified series is cast to the composite interface as well, and its
                // last inner series, if any, supplies the settings of the new inner series.
                ICompositeSeries OldComSeries = (ICompositeSeries)chart.LastModifiedSeries;
                if (OldComSeries.Series.Count > 0)
                    _SpreadChartExtension.CopySeriesSetting(OldComSeries.Series[OldComSeries.Series.Count - 1], innerSeries, false, true);
                ((ICompositeSeries)series).Series.Add(innerSeries);

                // When the container was reused, the caller gets the inner series, because the
                // container itself is not new.
                if (series == lastSeries)
                    series = innerSeries;

            }
            else
            {
                plotStyle.Series.Add(series);
            }
            return series;
        }

        /// <summary>
        /// Removes the series at a flat position and everything after it in model order. Positions
        /// count each plain series and each inner series of a composite as one slot, across all
        /// plot areas. Example: plot 0 holds plain A and composite C with inner X and Y, plot 1
        /// holds B; then A=0, X=1, Y=2, B=3. For index 2, plot 1 is removed and Y is removed, while
        /// C keeps X. An index below zero or past the last slot changes nothing.
        /// </summary>
        private void RemoveSeriesFrom(FarPoint.Win.Spread.Chart.SpreadChart chart, int index)
        {
            int innerIndex = -1, outerIndex = -1, plotIndex = -1, _index = 0;
            bool found = false;
            foreach (PlotArea plot in chart.Model.PlotAreas)
            {
                plotIndex++;
                // Both indexes restart for each plot area so they always refer to the plot area
                // where the search stops.
                outerIndex = -1;
                innerIndex = -1;
                foreach (Series series in plot.Series)
                {
                    outerIndex++;
                    if (series is ICompositeSeries)
                    {
                        innerIndex = -1;
                        foreach (Series inner in ((ICompositeSeries)series).Series)
                        {
                            innerIndex++;
                            if (_index == index)
                            {
                                found = true;
                                break;
                            }
                            _index++;
                        }
                        if (found)
                            break;
                        // Reset after a composite that did not contain the target, so a later
                        // plain match is not mistaken for an inner match.
                        innerIndex = -1;
                    }
                    else
                    {
                        if (_index == index)
                        {
                            found = true;
                            break;
                        }
                        _index++;
                    }
                }
                if (found)
                    break;
            }
            // Without a match the indexes would point past the data, so removal must not run.
            if (!found)
                return;

            // Removes from the end toward the match so the remaining indexes stay valid while
            // items are deleted.
            for (int i = chart.Model.PlotAreas.Count - 1; i > plotIndex; i--)
            {
                chart.Model.PlotAreas.RemoveAt(i);
            }
            for (int i = chart.Model.PlotAreas[plotIndex].Series.Count - 1; i > outerIndex; i--)
            {
                chart.Model.PlotAreas[plotIndex].Series.RemoveAt(i);
            }
            if (innerIndex >= 0)
            {
                ICompositeSeries comSeries = (ICompositeSeries)chart.Model.PlotAreas[plotIndex].Series[outerIndex];
                // Removes the target inner series and every inner series after it in the same
                // container.
                for (int i = comSeries.Series.Count - 1; i >= innerIndex; i--)
                {
                    comSeries.Series.RemoveAt(i);
                }
                // An emptied container is removed, and an emptied plot area with it, so no empty
                // shells remain.
                if (comSeries.Series.Count == 0)
                {
                    chart.Model.PlotAreas[plotIndex].Series.RemoveAt(outerIndex);
                    if (chart.Model.PlotAreas[plotIndex].Series.Count == 0)
                    {
                        chart.Model.PlotAreas.RemoveAt(plotIndex);
                    }
                }
            }
            else
            {
                chart.Model.PlotAreas[plotIndex].Series.RemoveAt(outerIndex);
                if (chart.Model.PlotAreas[plotIndex].Series.Count == 0)
                {
                    chart.Model.PlotAreas.RemoveAt(plotIndex);
                }
            }
        }

        /// <summary>
        /// Returns the zero-based position of the series in the chart's SeriesContainsData sequence
        /// using the == comparison, or -1 when it is absent.
        /// </summary>
        public int GetSeriesIndex(FarPoint.Win.Spread.Chart.SpreadChart chart, Series series)
        {
            int i = 0;
            foreach (Series _series in chart.SeriesContainsData)
            {
                if (_series == series)
                    return i;
                i++;
            }
            return -1;
        }

        public bool GenerateSeriesNames(FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            bool changed = false;
            // The non-short-circuit |= makes every series get visited even after one reports a
            // change.
            foreach (Series series in chart.SeriesContainsData)
            {
                changed |= SpreadChartExtension.Instance.GenerateSeriesName(chart, series);
            }
            return changed;
        }
        /// <summary>
        /// Only series whose name has no data source get a generated name; true is returned
        /// whenever a name was assigned, even if it equals the old one.
        /// </summary>
        public bool GenerateSeriesName(FarPoint.Win.Spread.Chart.SpreadChart chart, Series series)
        {
            if (series.SeriesNameDataSource == null)
            {
                series.SeriesName = SpreadChartExtension.Instance.GetAvailableSeriesName(chart, series);
                return true;
            }
            return false;
        }

        private string GetAvailableSeriesName(FarPoint.Win.Spread.Chart.SpreadChart chart, Series series)
        {
            // The name is one-based: the third series in SeriesContainsData becomes "Series 3",
            // and a series absent from it becomes "Series 0".
            string name = "Series " + (SpreadChartExtension.Instance.GetSeriesIndex(chart, series) + 1).ToString();
            return (name);
        }

        /// <summary>
        /// Marks each data field of the series visible or hidden from the current column widths and
        /// row heights of the sheet, setting changed when any field flips. Returns whether the
        /// series should be shown: its own Visible flag, also requiring some visible row and column
        /// unless the data setting shows hidden data.
        /// </summary>
        private bool UpdateLayout(FarPoint.Win.Spread.Chart.SpreadChart chart, SheetView sheetView, Series series, int row, int column, int rowCount, int columnCount, ref bool changed)
        {
            bool result = false;
            bool columnVisible = false, rowVisible = false;

            SeriesDataSource dataSource = SpreadChartExtension.Instance.CreateSeriesDataSource(series, chart);

            if (row == -1)
            {
                row = 0;
                rowCount = sheetView.RowCount;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = sheetView.ColumnCount;
            }
            bool isSpreadSheetview = false, anyRowVisible = false, anyColumnVisible = false;
            foreach (SeriesDataField data in dataSource.Data)
            {
                if (data != null)
                {
                    // The flags are reset per field but accumulate across that field's segments,
                    // so a visible column in one segment and a visible row in another together
                    // make the field visible.
                    rowVisible = columnVisible = isSpreadSheetview = false;
                    foreach (ISegmentData segment in data.Segments)
                    {
                        if (segment is ArraySegmentData)
                        {
                            // Array data does not depend on the sheet, so it always counts as
                            // visible.
                            rowVisible = columnVisible = true;
                            break;
                        }
                        else if (segment is SheetCellRange)
                        {
                            SheetCellRange range = ((SheetCellRange)segment);
                            // The range is resolved first so the sheet comparison and index loops
                            // use the resolved range.
                            range = GetRealSheetCellRange(range);
                            if (range.SheetView == sheetView)
                            {
                                isSpreadSheetview = true;
                                // A range counts as visible in a direction when at least one
                                // column has width above zero and at least one row has height
                                // above zero.
                                for (int i = range.Column, end = range.Column + range.ColumnCount; i < end; i++)
                                {
                                    if (sheetView.GetColumnWidth(i) > 0)
                                    {
                                        columnVisible = true;
                                        break;
                                    }
                                }

                                for (int i = range.Row, end = range.Row + range.RowCount; i < end; i++)
                                {
                                    if (sheetView.GetRowHeight(i) > 0)
                                    {
                                        rowVisible = true;
                                        break;
                                    }
                                }
                                if ((rowVisible & columnVisible))
                                    break;
                            }
                        }
                    }
                    // Only fields that reference this sheet are toggled; fields whose ranges lie
                    // on other sheets keep their current flag.
                    if (isSpreadSheetview && data.Visible != (rowVisible & columnVisible))
                    {
                        changed = true;
                        data.Visible = !data.Visible;
                    }
                    anyRowVisible |= rowVisible;
                    anyColumnVisible |= columnVisible;
                }
            }
            // With more than one data field, a hidden first field hides the whole series
            // regardless of the others.
            if (dataSource.Data.Count > 1 && !dataSource.Data[0].Visible)
                anyColumnVisible = anyRowVisible = false;

            result = (dataSource.DataSetting != null && dataSource.DataSetting.ShowHiddenData) ? series.Visible : series.Visible && anyRowVisible && anyColumnVisible;
            return result;
        }

        /// <summary>
        /// Called after cells in a row and column block of the sheet change, it refreshes every
        /// series and label whose data touches that block. With forceRefresh the visibility pass is
        /// skipped by short-circuit and data is refreshed directly; otherwise a refresh fires only
        /// when the series stays visible and refreshData is set. The chart is notified once at the
        /// end if any field's visibility flipped.
        /// </summary>
        public void UpdateLayout(FarPoint.Win.Spread.Chart.SpreadChart chart, SheetView sheetView, int row, int column, int rowCount, int columnCount, bool refreshData, bool forceRefresh)
        {
            // Returns at once while the sheet suspends chart data updates or the chart has no
            // model.
            if (sheetView.StopUpdatingChartDataSource || chart.Model == null)
                return;
            bool changed = false;

            SpreadChartExtension _SpreadChartExtension = SpreadChartExtension.Instance;

            foreach (PlotArea plot in chart.Model.PlotAreas)
            {
                foreach (Series series in plot.Series)
                {
                    // Inner series of a composite are processed individually; the container has no
                    // data source of its own here.
                    if (series is ICompositeSeries)
                    {
                        ICompositeSeries comSeries = (ICompositeSeries)series;
                        foreach (Series s in comSeries.Series)
                        {
                            SeriesDataSource dataSource = _SpreadChartExtension.CreateSeriesDataSource(s, chart);
                            {
                                if (dataSource != null && _SpreadChartExtension.IntersectWith(dataSource, sheetView, row, column, rowCount, columnCount))
                                {
                                    if (forceRefresh || (_SpreadChartExtension.UpdateLayout(chart, sheetView, s, row, column, rowCount, columnCount, ref changed) && refreshData))
                                        dataSource.FireDataChanged(forceRefresh || refreshData);
                                }
                            }
                        }
                        continue;
                    }
                    else
                    {
                        SeriesDataSource dataSource = _SpreadChartExtension.CreateSeriesDataSource(series, chart);
                        {
                            if (dataSource != null && _SpreadChartExtension.IntersectWith(dataSource, sheetView, row, column, rowCount, columnCount))
                            {
                                if (forceRefresh || (_SpreadChartExtension.UpdateLayout(chart, sheetView, series, row, column, rowCount, columnCount, ref changed) && refreshData))
                                    dataSource.FireDataChanged(forceRefresh || refreshData);
                            }
                        }
                    }
                }
            }

            foreach (LabelArea label in chart.Model.LabelAreas)
            {
                if (label.TextDataSource is SeriesDataField)
                {
                    SeriesDataField data = (SeriesDataField)label.TextDataSource;
                    // The label's text field is wrapped in a temporary data source so the same
                    // intersection test can be reused.
                    SeriesDataSource dataSource = new SeriesDataSource(data.DataSetting, null, null, new SeriesDataField[] { data });
                    if (_SpreadChartExtension.IntersectWith(dataSource, sheetView, row, column, rowCount, columnCount))
                    {
                        // Unlike series, labels are always notified on intersection, with the
                        // refresh flag passed through even when it is false.
                        dataSource.FireDataChanged(refreshData || forceRefresh);
                    }
                }
            }
            // The chart is notified only when a refresh was requested and at least one field
            // changed visibility.
            if (refreshData && changed)
            {
                chart.OnChanged();
            }
        }

        /// <summary>
        /// Same as the full overload without forcing a refresh.
        /// </summary>
        public void UpdateLayout(FarPoint.Win.Spread.Chart.SpreadChart chart, SheetView sheetView, int row, int column, int rowCount, int columnCount, bool refreshData)
        {
            SpreadChartExtension.Instance.UpdateLayout(chart, sheetView, row, column, rowCount, columnCount, refreshData, false);
        }

        /// <summary>
        /// Returns true as soon as any sheet range in the category, series name or data fields lies
        /// on the given sheet and intersects the block; segments of other kinds are ignored. Unlike
        /// the visibility pass, ranges are compared as stored, without being resolved first.
        /// </summary>
        public bool IntersectWith(SeriesDataSource dataSource, SheetView sheetView, int row, int column, int rowCount, int columnCount)
        {
            SheetCellRange range = null;
            if (dataSource.Category != null && dataSource.Category.Segments != null)
            {
                foreach (ISegmentData segment in dataSource.Category.Segments)
                {
                    if (segment is SheetCellRange)
                    {
                        range = (SheetCellRange)segment;
                        if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                            return true;
                    }
                }
            }
            if (dataSource.SeriesName != null && dataSource.SeriesName.Segments != null)
            {
                foreach (ISegmentData segment in dataSource.SeriesName.Segments)
                {
                    if (segment is SheetCellRange)
                    {
                        range = (SheetCellRange)segment;
                        if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                            return true;
                    }
                }
            }
            foreach (SeriesDataField data in dataSource.Data)
            {
                if (data != null && data.Segments != null)
                {
                    foreach (ISegmentData segment in data.Segments)
                    {
                        if (segment is SheetCellRange)
                        {
                            range = (SheetCellRange)segment;
                            if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Find the corresponding sheetview for each SheetCellRange in the data field of the chart.
        /// </summary>
        /// <param name="chart">chart</param>
        /// <param name="preferSpread">RalraNo, the preferred spread.</param>
        public void FindSheetViewForSheetCellRanges(FarPoint.Win.Spread.Chart.SpreadChart chart, RalraNo preferSpread)
        {
            // The result of the model pass is discarded; afterward every series with data that
            // lacks its own data setting takes the chart's setting.
            FindSheetViewForSheetCellRanges(chart.Model, preferSpread);
            foreach (Series series in chart.SeriesContainsData)
            {
                SeriesDataSource ds = CreateSeriesDataSource(series, chart);
                if (ds != null && ds.DataSetting == null)
                    ds.DataSetting = chart.DataSetting;
            }
        }

        /// <summary>
        /// Find the corresponding sheetview for each SheetCellRange in the data field of the chart.
        /// </summary>
        /// <param name="chartModel">ChartModel</param>
        /// <param name="preferSpread">RalraNo, the preferred spread.</param>
        public bool FindSheetViewForSheetCellRanges(ChartModel chartModel, RalraNo preferSpread)
        {
            // Uses replace set to true, so ranges already bound to a spread are rebound.
            return FindSheetViewForSheetCellRanges(chartModel, preferSpread, true);
        }

        /// <summary>
        /// Find the corresponding sheetview for each SheetCellRange in the data field of the chart.
        /// </summary>
        /// <param name="chartModel">ChartModel</param>
        /// <param name="preferSpread">RalraNo, the preferred spread.</param>
        /// <param name="replace">If the sheet view has been set, whether replace the sheet view or not.</param>
        public bool FindSheetViewForSheetCellRanges(ChartModel chartModel, RalraNo preferSpread, bool replace)
        {
            // Returns false without changes when either argument is null.
            if (preferSpread == null || chartModel == null)
                return false;
            bool changed = false;
            foreach (PlotArea plot in chartModel.PlotAreas)
            {
                foreach (Series series in plot.Series)
                {
                    if (series is ICompositeSeries)
                    {
                        // Inner series of composites are bound one by one, and the container
                        // itself is skipped.
                        foreach (Series s in ((ICompositeSeries)series).Series)
                        {
                            changed |= SpreadChartExtension.Instance.AttachSpread2DataSources(s, preferSpread, replace);
                        }
                        continue;
                    }
                    changed |= SpreadChartExtension.Instance.AttachSpread2DataSources(series, preferSpread, replace);
                }
            }
            foreach (LabelArea label in chartModel.LabelAreas)
            {
                if (label.TextDataSource is SeriesDataField)
                {
                    SeriesDataField data = (SeriesDataField)label.TextDataSource;
                    // A label field is rebound when it has no spread or replace is set, and that
                    // counts as a change even if the spread was already the same.
                    if (data.Spread == null || replace)
                    {
                        data.Spread = preferSpread;
                        changed = true;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Returns the plot area that directly holds the series, or the composite series whose
        /// inner list holds it, or null. Plot areas are searched in order; a composite series is
        /// only looked for at the top level, since composites are not nested inside composites.
        /// </summary>
        public object GetSeriesContainer(ChartModel model, Series series)
        {
            foreach (PlotArea plot in model.PlotAreas)
            {
                if (plot.Series.Contains(series))
                {
                    return plot;
                }
                else if (!(series is ICompositeSeries))
                {
                    foreach (Series s in plot.Series)
                    {
                        if (s is ICompositeSeries && ((ICompositeSeries)s).Series.Contains(series))
                        {
                            return s;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Holds a single extension instance in a static readonly field; the runtime runs the
        /// static initializer once per type and in a thread-safe way.
        /// </summary>
        private class MultithreadSafe
        {
            public static readonly SpreadChartExtension SpreadChartExtensionInstance = new SpreadChartExtension();
        }
    }
}
