/*
 * Supplies helpers that a chart design surface uses to inspect and copy Spread charts, reached
 * through a shared instance returned by Instance. Callers can map a hit-test result to a resize
 * cursor, find the first FpChart nested under a control, and expand whole-row or whole-column
 * ranges into explicit cell counts. GetSwapRowColumnStatus uses a temporary ChartIndicatorAdapter
 * and that range expansion to decide whether series should run down columns. The clone methods
 * clone a ChartModel and then walk it in parallel with the source by plot-area and series index to
 * carry over data sources. The remaining methods copy plot-area settings and pad pie detachments.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;

using ChartLine = FarPoint.Win.Chart.Line;
using ChartFill = FarPoint.Win.Chart.Fill;
using ChartMarker = FarPoint.Win.Chart.Marker;
using SpreadChart = FarPoint.Win.Spread.Chart.SpreadChart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    partial class SpreadChartExtension
    {
        /// <summary>
        /// Returns the instance held by MultithreadSafe rather than creating one, so every caller
        /// of Instance works with that same object.
        /// </summary>
        public static SpreadChartExtension Instance
        {
            get
            {
                return MultithreadSafe.SpreadChartExtensionInstance;
            }
        }

        // internal methods
        #region internal method
        internal System.Windows.Forms.Cursor GetCursorFromHitTest(NativeMethods.NCHITTEST result)
        {
            // The caption area gets the pivot table field list cursor, each edge or corner gets
            // the matching two-way resize cursor, and any other hit-test code falls back to the
            // default arrow.
            switch (result)
            {
                case NativeMethods.NCHITTEST.HTCAPTION:
                    return NativeMethods.Util.PivotTableFieldListCursor;
                case NativeMethods.NCHITTEST.HTLEFT:
                case NativeMethods.NCHITTEST.HTRIGHT:
                    return Cursors.SizeWE;
                case NativeMethods.NCHITTEST.HTTOP:
                case NativeMethods.NCHITTEST.HTBOTTOM:
                    return Cursors.SizeNS;
                case NativeMethods.NCHITTEST.HTTOPLEFT:
                case NativeMethods.NCHITTEST.HTBOTTOMRIGHT:
                    return Cursors.SizeNWSE;
                case NativeMethods.NCHITTEST.HTTOPRIGHT:
                case NativeMethods.NCHITTEST.HTBOTTOMLEFT:
                    return Cursors.SizeNESW;
                default:
                    return Cursors.Default;
            }

        }

        public FpChart GetFpChartFromDesigner(Control designer)
        {
            var fpChart = this.GetFpChart(designer);
            return fpChart;
        }

        /// <summary>
        /// Searches depth-first in child order and returns the first FpChart found. The control
        /// passed in is not itself tested, only its descendants. Returns null when no descendant is
        /// an FpChart.
        /// </summary>
        private FpChart GetFpChart(Control ctl)
        {
            foreach (Control c in ctl.Controls)
            {
                if (c is FpChart)
                {
                    return c as FpChart;
                }
                else if (c.Controls.Count > 0)
                {
                    FpChart chart = GetFpChart(c);
                    if (chart != null)
                    {
                        return chart;
                    }
                }
            }
            return null;
        }
        internal SheetCellRange GetRealSheetCellRange(SheetCellRange range)
        {
            // A Row or Column of -1 marks a whole row or column. Expansion needs SheetView for the
            // sheet's counts, so a range without one is returned unchanged.
            if (range.SheetView != null && (range.Column == -1 || range.Row == -1))
            {
                bool isWholeColumn = (range.Column == -1);
                int column = isWholeColumn ? 0 : range.Column;
                int columnCount = isWholeColumn ? range.SheetView.ColumnCount : range.ColumnCount;

                bool isWholeRow = (range.Row == -1);
                int row = isWholeRow ? 0 : range.Row;
                int rowCount = isWholeRow ? range.SheetView.RowCount : range.RowCount;
                // For example Row -1, Column 2 and ColumnCount 1 on a 500-row sheet become row 0,
                // column 2, 500 rows and 1 column.
                return new SheetCellRange(range.SheetView, row, column, rowCount, columnCount);
            }
            return range;
        }
        public bool GetSwapRowColumnStatus(FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            // With no series there is no data to inspect, so the chart's previously recorded
            // switch status is returned and no indicator is created.
            if (SpreadChartExtension.Instance.GetSeriesCount(chart.Model) == 0)
                return chart.LastSwitchStatus;
            // default SeriesDataSource
            bool swapRowColumn = false;
            ChartIndicatorAdapter indicator = new ChartIndicatorAdapter(chart);
            indicator.CreateIndicator();

            // The result starts as false and flips to true only when the indicator reports it
            // cannot combine with true but can with false.
            if (!indicator.CanCombine(!swapRowColumn) && indicator.CanCombine(swapRowColumn))
            {
                swapRowColumn = !swapRowColumn;
            }
            // The layout check below runs only when the indicator found neither a series name nor
            // a category and the chart holds exactly one series.
            if (indicator.GetSeriesName() == null && indicator.GetCategory() == null && SpreadChartExtension.Instance.GetSeriesCount(chart.Model) == 1)
            {
                bool iscontinue = true;
                var series = chart.GetSeries(0);
                // The branch depends on GetDataRowCount for the series type: under 2 uses the
                // combined indicator range, otherwise each data field's segments are inspected.
                if (this.GetDataRowCount(series.GetType()) < 2)
                {
                    if (series is XYZSurfaceSeries)
                    {
                        var surfaceSeries = (XYZSurfaceSeries)series;
                        // A surface series with more than one value set skips the range check, so
                        // the result stays as decided above.
                        if (surfaceSeries.Values.Count > 1)
                        {
                            iscontinue = false;
                        }
                    }

                    if (iscontinue)
                    {
                        SheetCellRange range = indicator.CombineData();
                        if (range != null)
                        {
                            //compute actual range if has whole column.
                            range = GetRealSheetCellRange(range);
                            // A single column with more than one row means data runs down a
                            // column. For example, B2:B10 gives ColumnCount 1 and RowCount 9, so
                            // the result is true. A whole-column range is expanded first so
                            // RowCount is the sheet's row count, not the unexpanded value.
                            swapRowColumn = (range.ColumnCount == 1 && range.RowCount > 1);
                        }
                    }
                }
                else
                {
                    //pie
                    var source = CreateSeriesDataSource(series, chart);
                    if (source != null && source.Data != null)
                    {
                        foreach (SeriesDataField data in source.Data)
                        {
                            // Both loops stop as soon as any segment has set the result, including
                            // a true carried over from the combine check, so one qualifying range
                            // is enough.
                            if (swapRowColumn) break;
                            if (data != null && data.Segments != null && data.Segments.Count > 0)
                            {
                                foreach (ISegmentData segment in data.Segments)
                                {
                                    if (swapRowColumn) break;
                                    if (segment is SheetCellRange)
                                    {
                                        SheetCellRange range = (SheetCellRange)segment;
                                        if (range != null)
                                        {
                                            //compute actual range if has whole column.
                                            range = GetRealSheetCellRange(range);
                                            // Only segments that are SheetCellRange take part. The
                                            // |= keeps an earlier true result.
                                            swapRowColumn |= (range.ColumnCount == 1 && range.RowCount > 1);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            // Every path that created the indicator reaches this call, so the indicator is always
            // released before returning.
            indicator.DestoryIndicator();
            return swapRowColumn;
        }

        /// <summary>
        ///  Clone(Series).DataSource not clone. This Method to copy DataSource and Values.
        /// </summary>
        public ChartModel CloneChartModel(ChartModel sourceModel, SpreadChart chart)
        {
            // The loops below index targetModel with the source's plot-area, series and
            // inner-series indexes, so they rely on the clone having the same structure as the
            // source.
            ChartModel targetModel = (ChartModel)sourceModel.Clone();
            for (int plotAreaIndex = 0; plotAreaIndex < sourceModel.PlotAreas.Count; plotAreaIndex++)
            {
                PlotArea plotArea = sourceModel.PlotAreas[plotAreaIndex];
                for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
                {
                    var series = plotArea.Series[seriesIndex];
                    // For composite series the data source is copied for each inner series, not
                    // for the composite itself.
                    if (series is ICompositeSeries)
                    {
                        var compositeSeries = series as ICompositeSeries;
                        for (int i = 0; i < compositeSeries.Series.Count; i++)
                        {
                            var s = compositeSeries.Series[i];
                            if (ContainsSeriesDataSource(s))
                            {
                                Series series2 = ((ICompositeSeries)targetModel.PlotAreas[plotAreaIndex].Series[seriesIndex]).Series[i];
                                CopyDataSource(s, series2, chart);
                                CopyDataField(s, series2, true);
                            }
                        }
                    }
                    else if (ContainsSeriesDataSource(series))
                    {
                        Series targetSeries = targetModel.PlotAreas[plotAreaIndex].Series[seriesIndex];
                        CopyDataSource(series, targetSeries, chart);
                        CopyDataField(series, targetSeries, true);
                    }
                }
            }
            return targetModel;
        }
        public ChartModel CloneDeeplyChartModel(ChartModel sourceModel, SpreadChart chart)
        {
            // Unlike CloneChartModel, every series is handled without a ContainsSeriesDataSource
            // check and CopyDataField is not called. When CreateSeriesDataSource yields a source,
            // a clone of it is assigned to the target series. Otherwise CopyDataSource is used.
            ChartModel targetModel = (ChartModel)sourceModel.Clone();
            for (int plotAreaIndex = 0; plotAreaIndex < sourceModel.PlotAreas.Count; plotAreaIndex++)
            {
                PlotArea plotArea = sourceModel.PlotAreas[plotAreaIndex];
                for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
                {
                    var series = plotArea.Series[seriesIndex];
                    if (series is ICompositeSeries)
                    {
                        var cSeries = series as ICompositeSeries;
                        for (int i = 0; i < cSeries.Series.Count; i++)
                        {
                            var s = cSeries.Series[i];
                            Series targetSeries = ((ICompositeSeries)targetModel.PlotAreas[plotAreaIndex].Series[seriesIndex]).Series[i];
                            var _ds = CreateSeriesDataSource(s, chart);
                            if (_ds != null)
                            {
                                AssignDataSource(targetSeries, _ds.Clone());
                            }
                            else
                            {
                                CopyDataSource(s, targetSeries, chart);
                            }
                        }
                    }
                    else
                    {
                        var _ds = CreateSeriesDataSource(series, chart);
                        Series targetSeries = targetModel.PlotAreas[plotAreaIndex].Series[seriesIndex];
                        if (_ds != null)
                        {
                            AssignDataSource(targetSeries, _ds.Clone());
                        }
                        else
                        {
                            CopyDataSource(series, targetSeries, chart);
                        }
                    }
                }
            }
            return targetModel;
        }

        #endregion

        // private methods
        #region private method


        #region access properties
        private ChartLine[] CreateArray(LineCollection lines)
        {
            // A null collection gives an empty array instead of null, so a caller can iterate the
            // result without a check. The other overloads below follow the same pattern.
            if (lines == null)
            {
                return new ChartLine[0];
            }
            ChartLine[] result = new ChartLine[lines.Count];
            lines.CopyTo(result, 0);
            return result;
        }

        private ChartFill[] CreateArray(FillCollection fills)
        {
            if (fills == null)
            {
                return new ChartFill[0];
            }
            ChartFill[] result = new ChartFill[fills.Count];
            fills.CopyTo(result, 0);
            return result;
        }

        private FarPoint.Win.Chart.Bevel[] CreateArray(FarPoint.Win.Chart.BevelCollection bevels)
        {
            if (bevels == null)
            {
                return new FarPoint.Win.Chart.Bevel[0];
            }
            FarPoint.Win.Chart.Bevel[] result = new FarPoint.Win.Chart.Bevel[bevels.Count];
            bevels.CopyTo(result, 0);
            return result;
        }

        private float[] CreateArray(DetachmentCollection values)
        {
            if (values == null)
            {
                return new float[0];
            }
            float[] result = new float[values.Count];
            values.CopyTo(result, 0);
            return result;
        }

        private ChartMarker[] CreateArray(MarkerCollection values)
        {
            if (values == null)
            {
                return new ChartMarker[0];
            }
            ChartMarker[] result = new ChartMarker[values.Count];
            values.CopyTo(result, 0);
            return result;
        }
        #endregion

        public void CopyChartModelSetting(ChartModel sourceModel, ChartModel targetModel)
        {
            // Only the model's Fill is carried over.
            targetModel.Fill = sourceModel.Fill;
        }

        public void CopyPlotArea(PlotArea sourcePlotArea, PlotArea destPlotArea)
        {
            // If either plot area is null, nothing is copied.
            if (sourcePlotArea == null || destPlotArea == null)
                return;
            destPlotArea.Depth = sourcePlotArea.Depth;
            destPlotArea.Elevation = sourcePlotArea.Elevation;
            destPlotArea.GlobalAmbientLight = sourcePlotArea.GlobalAmbientLight;
            // Clearing first means the destination ends up with exactly the source's lights in the
            // source's order, not an addition to its own.
            destPlotArea.Lights.Clear();

            foreach (FarPoint.Win.Chart.Light light in sourcePlotArea.Lights)
            {
                destPlotArea.Lights.Add(light);
            }

            destPlotArea.Location = sourcePlotArea.Location;
            destPlotArea.Projection = sourcePlotArea.Projection;
            destPlotArea.Rotation = sourcePlotArea.Rotation;
            destPlotArea.Size = sourcePlotArea.Size;
            destPlotArea.ManualLayout = sourcePlotArea.ManualLayout;
            destPlotArea.VaryColorMultiSeries = sourcePlotArea.VaryColorMultiSeries;

            // The pie angles and hole size are copied only when both sides are pie plot areas.
            // Likewise, Vertical is copied only when both are YPlotArea, so mismatched types keep
            // just the common settings.
            if (sourcePlotArea is PiePlotArea && destPlotArea is PiePlotArea)
            {
                FarPoint.Win.Chart.PiePlotArea sourcePiePA = (PiePlotArea)sourcePlotArea;
                FarPoint.Win.Chart.PiePlotArea destPiePA = (FarPoint.Win.Chart.PiePlotArea)destPlotArea;
                destPiePA.StartAngle = sourcePiePA.StartAngle;
                destPiePA.SweepAngle = sourcePiePA.SweepAngle;
                destPiePA.HoleSize = sourcePiePA.HoleSize;
                destPiePA.Clockwise = sourcePiePA.Clockwise;
            }

            if (sourcePlotArea is YPlotArea && destPlotArea is YPlotArea)
            {
                FarPoint.Win.Chart.YPlotArea sourcePA = (YPlotArea)sourcePlotArea;
                FarPoint.Win.Chart.YPlotArea destPA = (YPlotArea)destPlotArea;
                destPA.Vertical = sourcePA.Vertical;
            }
        }

        public void CorrectPieDetachmentsAfterChangeChartType(PieSeries series)
        {
            // Runs only when values come from a SeriesDataField and at least one detachment exists
            // to use as the padding value.
            if (series.Values.DataSource is SeriesDataField && series.PieDetachments.Count > 0)
            {
                var lastVal = series.PieDetachments[series.PieDetachments.Count - 1];
                var ds = (SeriesDataField)series.Values.DataSource;
                if (ds.Count > series.PieDetachments.Count)
                {
                    // Pads with the last detachment until there is one per data value. For
                    // example, 3 values with detachments [0.1] become [0.1, 0.1, 0.1]. Surplus
                    // detachments are left untouched.
                    while (ds.Count > series.PieDetachments.Count)
                    {
                        series.PieDetachments.Add(lastVal);
                    }
                }
            }
        }
        #endregion
    }
}
