/*
 * Represents one data point of a series, identified by series index and data-point index, and maps
 * point-level settings onto the series model. Getters read a per-point DataPoint record when one
 * exists, calling GetDataPoint with create set to false. Otherwise they fall back to series-level
 * values or defaults. Setters call GetDataPoint with create set to true, so a per-point record is
 * made on first write. Marker setters first give the point its own marker copy so the series
 * marker is not changed. Most setters finish with NotifyUI, which repaints the owning chart
 * object.
 */
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class PointImpl : IPoint, IChartFormatOwner
    {
        ChartObject _chartObject;
        Chart _chart;
        Series _series;
        int _seriesIndex;
        int _dataPointIndex;

        public PointImpl(ChartObject chartObject, Chart chart, Series series, int seriesIndex, int dataPointIndex)
        {
            _chartObject = chartObject;
            _chart = chart;
            _series = series;
            _seriesIndex = seriesIndex;
            _dataPointIndex = dataPointIndex;
        }

        /// <summary>
        /// The series is the parent format owner, so point auto-formatting is derived from the
        /// series.
        /// </summary>
        public IChartFormatOwner Parent => _series;

        public GrapeCity.Spreadsheet.Drawing.ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
        {
            return ChartElementImpl.GetAutoFormat(
                theme,
                _chartObject,
                Parent,
                _chart.DataPointChartElement,
                _chart);
        }

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
        {
            return SchemeColor.Default;
        }

        public IDataLabel DataLabel
        {
            get
            {
                // A new DataLabelImpl is built and generated on each read, and the chart's index
                // within the plot area is looked up every time.
                var dataLabel = new DataLabelImpl(_chartObject, _chart, _series,
                    _chartObject.PlotArea.GetChartIndex(_chart), _seriesIndex, _dataPointIndex);
                dataLabel.Generate();
                return dataLabel;
            }
        }

        public int Explosion
        {
            get
            {
                // Without a per-point record the explosion is 0.
                var dp = _series.GetDataPoint(_dataPointIndex, false, null);
                if (dp != null)
                    return dp.Explosion;
                return 0;
            }
            set
            {
                // Writing creates the per-point record if it does not exist yet.
                var dp = _series.GetDataPoint(_dataPointIndex, true, _chart);
                dp.Explosion = value;
                NotifyUI();
            }
        }

        public IChartFormat Format => new ChartFormatImpl(this, _chartObject);

        public bool ShowDataLabel
        {
            get
            {
                // A point label shows only when the series labels exist and are not deleted; a
                // per-point label then decides by its own Deleted flag and visibility, otherwise
                // the series-level visibility applies.
                var dataLabels = _series.DataLabels;
                if (dataLabels != null && !dataLabels.Deleted)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                    {
                        return !dataLabel.Deleted && dataLabel.Visibility != DataLabelVisibilities.None;
                    }
                    return dataLabels.Visibility != DataLabelVisibilities.None;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    var dataLabels = _series.DataLabels;
                    if (dataLabels == null)
                    {
                        dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                    }
                    else if (dataLabels.Deleted)
                    {
                        // Deleted series labels are recreated and reset to show nothing, so only
                        // this point's label turns on below.
                        dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                        dataLabels.ApplyDataLabels(_chartObject, DataLabelVisibilities.None);
                    }

                    // The point's own label is revived and set to show its value.
                    var dataLabel = dataLabels.GetOrCreate(_dataPointIndex);
                    dataLabel.Deleted = false;
                    dataLabel.ApplyDataLabels(_chartObject, DataLabelVisibilities.Value);
                    NotifyUI();
                }
                else
                {
                    // Hiding marks an existing per-point label deleted. If none exists but the
                    // series labels are visible, a per-point label is created only to carry
                    // Deleted, so this point alone is hidden. When the series has no labels,
                    // nothing changes and nothing repaints.
                    var dataLabels = _series.DataLabels;
                    if (dataLabels != null)
                    {
                        if (dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                        {
                            dataLabel.SetDeleted(true);
                        }
                        else if (dataLabels.Visibility != DataLabelVisibilities.None)
                        {
                            dataLabel = dataLabels.GetOrCreate(_dataPointIndex);
                            dataLabel.Deleted = true;
                        }
                        NotifyUI();
                    }
                }
            }
        }

        public bool InvertIfNegative
        {
            get
            {
                // The per-point value wins, then the bar series setting; non-bar series without a
                // record give false.
                var dp = _series.GetDataPoint(_dataPointIndex, false, null);
                if (dp != null)
                    return dp.InvertIfNegative;

                var barSeries = _series as BarSeries;
                if (barSeries != null)
                    return barSeries.InvertIfNegative;

                return false;
            }
            set
            {
                var dp = _series.GetDataPoint(_dataPointIndex, true, _chart);
                dp.InvertIfNegative = value;
                NotifyUI();
            }
        }

        public bool IsTotal
        {
            get
            {
                // Valid only for SeriesEx series, since the cast throws otherwise. The point is a
                // total when its index is found by binary search in SubTotals, which relies on
                // that list being sorted.
                var chartEx = (SeriesEx)_series;
                return chartEx.Layout.SubTotals.BinarySearch(_dataPointIndex) >= 0;
            }
            set
            {
                var chartEx = (SeriesEx)_series;
                chartEx.SetTotal(_dataPointIndex, value);
                NotifyUI();
            }
        }

        public SchemeColor MarkerBackgroundColor
        {
            get
            {
                // Fill color comes from the point's own marker first, then the series marker, else
                // SchemeColor.Default.
                var dp = _series.GetDataPoint(_dataPointIndex, false, null);
                if (dp != null)
                {
                    var sp = dp.Marker?.ShapeProperties;
                    if (sp?._fill != null)
                        return sp._fill.GetColor();
                }

                var sp2 = _series.Marker.ShapeProperties;
                if (sp2?._fill != null)
                    return sp2._fill.GetColor();

                return SchemeColor.Default;
            }
            set
            {
                // The point gets a clone of the series marker before its fill is changed, so the
                // series marker stays untouched; no NotifyUI call is made here.
                var dp = _series.GetDataPoint(_dataPointIndex, true, _chart);
                if (dp.Marker == null)
                    dp.Marker = _series.Marker?.Clone();

                new ChartFormatImpl(dp.MutableMarker, _chartObject).Fill.BackColor.Color = value;
            }
        }

        public int MarkerBackgroundColorIndex
        {
            get
            {
                // Maps to a 1-based index: an indexed color with Component1 0 gives 1, and any
                // non-indexed color gives -1.
                var color = MarkerBackgroundColor;
                if (color.Space != ColorDefaults.Indexed)
                    return -1;
                return color.Component1 + 1;
            }
            set
            {
                // Reverses the mapping, so 5 becomes indexed color 4, and resolves its RGB from
                // the workbook before assigning it.
                var color = GrapeCity.Core.SchemeColor.CreateIndexedColor(value - 1);
                color.ResolveRgb(_chartObject.Worksheet.Workbook);
                this.MarkerBackgroundColor = color;
            }
        }

        public SchemeColor MarkerForegroundColor
        {
            get
            {
                // Same lookup order as the background color, but it reads the marker's line brush
                // instead of its fill.
                var dp = _series.GetDataPoint(_dataPointIndex, false, null);
                if (dp != null)
                {
                    var sp = dp.Marker?.ShapeProperties;
                    if (sp?._lineProperties?.Brush != null)
                        return sp._lineProperties.Brush.GetColor();
                }

                var sp2 = _series.Marker.ShapeProperties;
                if (sp2?._lineProperties?.Brush != null)
                    return sp2._lineProperties.Brush.GetColor();

                return SchemeColor.Default;
            }
            set
            {
                var dp = _series.GetDataPoint(_dataPointIndex, true, _chart);
                if (dp.Marker == null)
                    dp.Marker = _series.Marker?.Clone();

                new ChartFormatImpl(dp.MutableMarker, _chartObject).Line.ForeColor.Color = value;
            }
        }

        public int MarkerForegroundColorIndex
        {
            get
            {
                // Same 1-based mapping as MarkerBackgroundColorIndex.
                var color = MarkerForegroundColor;
                if (color.Space != ColorDefaults.Indexed)
                    return -1;
                return color.Component1 + 1;
            }
            set
            {
                var color = GrapeCity.Core.SchemeColor.CreateIndexedColor(value - 1);
                color.ResolveRgb(_chartObject.Worksheet.Workbook);
                this.MarkerForegroundColor = color;
            }
        }

        public int MarkerSize
        {
            get
            {
                // The point's marker size comes first, then the line series marker; other series
                // give 0.
                var dp = _series.GetDataPoint(_dataPointIndex, false, null);
                if (dp?.Marker != null)
                    return dp.Marker.Size;

                var lineSeries = _series as ILineSeries;
                if (lineSeries != null)
                    return lineSeries.Marker.Size;

                return 0;
            }
            set
            {
                // Besides cloning a missing marker, a point marker that is the same object as the
                // series marker is also cloned, so the size change stays on this point.
                var dp = _series.GetDataPoint(_dataPointIndex, true, _chart);
                if (dp.Marker == null)
                    dp.Marker = _series.Marker?.Clone();
                else if (dp.Marker == _series.Marker)
                    dp.Marker = dp.Marker.Clone();
                // Repaints only when the size actually changes.
                if (dp.MutableMarker.Size != value)
                {
                    dp.Marker.Size = value;
                    NotifyUI();
                }
            }
        }

        public MarkerStyle MarkerStyle
        {
            get
            {
                var dp = _series.GetDataPoint(_dataPointIndex, false, null);
                // The point's own symbol comes first, then the line series marker; other series
                // give MarkerStyle.None.
                if (dp?.Marker != null)
                    return dp.Marker.Symbol;

                var lineSeries = _series as ILineSeries;
                if (lineSeries != null)
                    return lineSeries.Marker.Symbol;

                return MarkerStyle.None;
            }
            set
            {
                var dp = _series.GetDataPoint(_dataPointIndex, true, _chart);
                if (dp.Marker == null)
                    dp.Marker = _series.Marker?.Clone();
                else if (dp.Marker == _series.Marker)
                    dp.Marker = dp.Marker.Clone();

                if (dp.MutableMarker.Symbol != value)
                {
                    dp.Marker.Symbol = value;
                    // A visible symbol on a line chart also turns on the chart's ShowMarker so the
                    // marker is drawn.
                    if (value != MarkerStyle.None)
                    {
                        var lineChart = _chart as LineChart;
                        if (lineChart != null)
                            lineChart.ShowMarker = true;
                    }
                    NotifyUI();
                }
            }
        }

        public bool SecondaryPlot
        {
            get
            {
                // Valid only when the point's chart is an of-pie chart, since the cast throws
                // otherwise; that chart decides whether this point goes to the secondary plot.
                var pieChart = (OfPieChart)_chartObject.PlotArea.GetChartFromSeries(_series);
                return pieChart.IsSecondaryPlot(_series, _dataPointIndex);
            }
            set
            {
                var pieChart = (OfPieChart)_chartObject.PlotArea.GetChartFromSeries(_series);
                pieChart.SetSecondaryPlot(_dataPointIndex, value);
                NotifyUI();
            }
        }

        GrapeCity.Spreadsheet.Drawing.ShapeProperties IChartFormatOwner.ShapeProperties
        {
            get
            {
                var dp = _series.GetDataPoint(_dataPointIndex, false, null);
                // Null when the point has no record of its own.
                return dp?.ShapeProperties;
            }
            set
            {
                // Setting creates the point record but does not repaint.
                var dp = _series.GetDataPoint(_dataPointIndex, true, _chart);
                dp.ShapeProperties = value;
            }
        }

        public TextDocument TextDocument 
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public void SetText(string text, ChartObject chartObject)
        {
        }

        public void ApplyDataLabels(DataLabelVisibilities visible, string separator)
        {
            // Ensures series labels exist, then gets this point's label. A new label is seeded
            // from the series label settings, and the series label position is always copied.
            var dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
            if (!dataLabels.TryGet(_dataPointIndex, out var dataLabel))
            {
                dataLabel = dataLabels.GetOrCreate(_dataPointIndex);
                dataLabel.CopySettings(dataLabels);
            }
            dataLabel.DataLabelPosition = dataLabels.DataLabelPosition;
            // The series applies the requested label parts and separator to the point's label.
            _series.ApplyDataLabels(_chartObject, dataLabel, visible, separator);

            if (visible == DataLabelVisibilities.None)
            {
                // Hiding deletes the point label, then checks whether any per-point label still
                // shows something.
                dataLabel.SetDeleted(true);

                // series has data label or not
                int count = dataLabels.Count;
                bool hasUseful = false;
                for (int i = 0; i < count; i++)
                {
                    if (dataLabels[i].Visibility != DataLabelVisibilities.None)
                    {
                        hasUseful = true;
                        break;
                    }
                }
                // With no visible per-point label, series labels that show nothing are deleted;
                // otherwise they are deleted only when the label count equals the series' data
                // point count, for example 5 hidden labels for 5 points.
                if (!hasUseful)
                {
                    if (dataLabels.Visibility == DataLabelVisibilities.None)
                        dataLabels.SetDeleted(true);
                    else
                        dataLabels.SetDeleted(count == _series.GetDataPointCount());
                }
            }
            else
            {
                // Any visible part revives the series labels.
                dataLabels.SetDeleted(false);
            }

            NotifyUI();
        }

        /// <summary>
        /// 3D自定义效果
        /// </summary>
        public bool Effect3D
        {
            get
            {
                // Only bubble series support this: the point's own setting comes first, then the
                // bubble chart's 3D setting; other series report false.
                var bubbleSeries = _series as BubbleSeries;
                if (bubbleSeries != null)
                {
                    var dp = _series.GetDataPoint(_dataPointIndex, false, null);
                    if (dp != null)
                        return dp.Effect3D;
                    return bubbleSeries.IsBubble3D((BubbleChart)_chart);
                }
                return false;
            }
            set
            {
                // Writes on non-bubble series are ignored.
                if (!(_series is BubbleSeries))
                    return;
                var dp = _series.GetDataPoint(_dataPointIndex, true, _chart);
                dp.Effect3D = value;
                NotifyUI();
            }
        }

        public bool CanChangeShapeType => false;

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        private void NotifyUI()
        {
            _chartObject.Repaint();
        }

        public void ClearFormats()
        {
            // Removes only the point's shape properties and repaints; a point without its own
            // record is left as it is, with no repaint.
            var dp = _series.GetDataPoint(_dataPointIndex, false, null);
            if (dp != null)
            {
                dp.ShapeProperties = null;
                NotifyUI();
            }
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            return null;
        }

        public void OnUpdatedText()
        {            
        }
    }
}
