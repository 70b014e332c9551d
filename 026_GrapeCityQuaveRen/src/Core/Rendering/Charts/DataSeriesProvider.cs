/*
 * Turns a chart model's category members and data points into numeric SeriesValues sequences, and
 * derives line-break, Kagi and Renko series from them for plotting. CategoryData and
 * SeriesPointData read raw values from the IChart model and convert dates to OLE Automation
 * doubles. The two label providers turn model values into text through the chart's text layout
 * service when one can be obtained. ChartSeriesBase computes its reduced series once, on first
 * access to its values or indexes, and exposes the values, the source index of each output point,
 * and labels looked up through those indexes. DrawingScope flushes a rendering device when created
 * and renders a mouse-handled object when disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Exposes the chart's flat array of category members as a numeric series, one value per
    /// member, falling back to the member's position when its label gives no number.
    /// </summary>
    internal sealed class CategoryData : SeriesValues
    {
        private readonly IChart _chart;
        /// <summary>
        /// Cache for IsDateTime, valid once _isDateTimeDetermined is set; after that, later changes
        /// to the category members are not re-examined.
        /// </summary>
        private bool _isDateTime;
        private bool _isDateTimeDetermined;

        public CategoryData(IChart chart)
        {
            _chart = chart;
            // The check only writes trace messages, so construction succeeds even for a grouping
            // definition the messages report as invalid.
            CheckCategoryAxis(chart);
        }

        /// <summary>
        /// Traces a message for more than one category grouping, or for a single dynamic grouping
        /// whose group expression count is not exactly one. No chart model, no groupings, or a
        /// grouping with static categories all return silently.
        /// </summary>
        private static void CheckCategoryAxis(IChart chart)
        {
            // The chart model comes from the service provider; if the service gives nothing of
            // this type, no check is made.
            var categoryAxis = chart.GetService(typeof(PageReportModel.Chart)) as PageReportModel.Chart;
            if (categoryAxis == null) return;
            var name = chart.Name;
            if (categoryAxis.CategoryGroupings.Count > 1)
            {
                Trace.TraceError($"The scalar values property for the category axis of the chart {name} is set to true. Scalar cannot be true if the axis has more than one grouping");
                return;
            }

            var grouping = categoryAxis.CategoryGroupings.Count == 1 ? categoryAxis.CategoryGroupings[0] : null;
            if (grouping == null || grouping.StaticCategories.Count != 0) return;
            var exprCount = grouping.DynamicCategories.Grouping.GroupExpressions.Count;
            if (exprCount > 1)
            {
                Trace.TraceError($"The scalar values property for the category axis of the chart {name} is set to true. Scalar cannot be true if the axis has more than one grouping expression");
                return;
            }
            // One group expression is the accepted case, so reaching the trace below means the
            // count is zero.
            if (exprCount >= 1) return;
            Trace.TraceError($"Invalid category grouping definition, no grouping expression specified in {name}");
        }

        public int DataGeneration => 0;

        /// <summary>
        /// Read from the live member array on each call, not cached.
        /// </summary>
        public int Count => _chart.PlainCategoryMembers.Length;

        /// <summary>
        /// Out-of-range indexes and null labels yield the index itself, so unlabeled categories
        /// still plot at 0, 1, 2 and so on. Example: a label "12.5" gives 12.5, while a label
        /// "North" fails to parse and gives its index.
        /// </summary>
        public double this[int index]
        {
            get
            {
                var value = (double)index;
                if (index < 0 || index >= _chart.PlainCategoryMembers.Length) return value;
                var label = _chart.PlainCategoryMembers[index].LabelValue;
                if (label == null) return value;
                if (label is DateTime time)
                    value = time.ToOADate();
                else
                    try
                    {
                        // For strings this parses with the current culture; a failed cast or parse
                        // is swallowed and the index is kept as the value.
                        value = Convert.ToDouble(label);
                    }
                    catch (InvalidCastException)
                    {
                    }
                    catch (FormatException)
                    {
                    }
                return value;
            }
        }

        /// <summary>
        /// Out of range counts as empty here, while the indexer returns the index for such
        /// positions.
        /// </summary>
        public bool IsEmpty(int index)
        {
            if (index < 0 || index >= _chart.PlainCategoryMembers.Length) return true;
            var value = _chart.PlainCategoryMembers[index].LabelValue;
            return value == null;
        }

        /// <summary>
        /// Decided by the first non-null label only; when every label is null, or there are none,
        /// the result is false. The answer is computed once and then cached.
        /// </summary>
        public bool IsDateTime
        {
            get
            {
                if (_isDateTimeDetermined) return _isDateTime;
                _isDateTime = false;
                for (var i = 0; i < _chart.PlainCategoryMembers.Length; i++)
                {
                    var value = _chart.PlainCategoryMembers[i].LabelValue;
                    if (value == null) continue;
                    _isDateTime = value is DateTime;
                    break;
                }

                _isDateTimeDetermined = true;
                return _isDateTime;
            }
        }
    }

    /// <summary>
    /// Reads value slot _valueIndex of the series at _seriesIndex from the chart's point matrix,
    /// one entry per category.
    /// </summary>
    internal sealed class SeriesPointData : SeriesValues
    {
        private readonly IChart _owner;
        private readonly int _seriesIndex;
        private readonly int _valueIndex;

        public SeriesPointData(IChart owner, int seriesIndex, int valueIndex)
        {
            _owner = owner;
            _seriesIndex = seriesIndex;
            _valueIndex = valueIndex;
        }

        public int DataGeneration => 0;

        /// <summary>
        /// Length comes from the chart's data point category count, not from the category member
        /// array that CategoryData uses.
        /// </summary>
        public int Count => _owner.DataPointCategoryCount;

        /// <summary>
        /// The point's value as a number: dates as OLE Automation dates (as the category data
        /// reads its labels), an empty or not convertible value as 0.
        /// </summary>
        public double this[int index]
        {
            get
            {
                var value = _owner.DataPointCollection[_seriesIndex, index].DataValues[_valueIndex];
                // A null reads as 0 here, whereas CategoryData falls back to the index; IsEmpty is
                // how callers tell a missing value from a real zero.
                if (value == null) return 0;
                if (value is DateTime time) return time.ToOADate();
                try
                {
                    return Convert.ToDouble(value);
                }
                catch (InvalidCastException)
                {
                }
                catch (FormatException)
                {
                }
                return 0;
            }
        }

        public bool IsEmpty(int index)
        {
            // Only null counts as empty; a value that fails conversion is not empty, yet the
            // indexer reads it as 0.
            return _owner.DataPointCollection[_seriesIndex, index].DataValues[_valueIndex] == null;
        }

        /// <summary>
        /// Not cached: each call rescans from the first point until it finds a non-null value, and
        /// that value alone decides the result.
        /// </summary>
        public bool IsDateTime
        {
            get
            {
                var ptCount = Count;
                for (var i = 0; i < ptCount; i++)
                {
                    var value = _owner.DataPointCollection[_seriesIndex, i].DataValues[_valueIndex];
                    if (value == null) continue;
                    return value is DateTime;
                }

                return false;
            }
        }
    }

    /// <summary>
    /// Shared formatting for label providers. The text layout service is looked up lazily on the
    /// first FormatValue call, and a failed lookup is recorded so it is not repeated.
    /// </summary>
    internal abstract class LabelFormatterBase
    {
        protected readonly IChart chartModel;
        private ITextLayoutService _textLayoutService;
        private bool _notInititalized;

        protected LabelFormatterBase(IChart chart)
        {
            chartModel = chart;
        }

        protected string FormatValue(object value, string format)
        {
            // If the provider has no ITextLayoutService, the flag stops future lookups. If
            // GetTextLayoutService returns null, the flag stays unset and the next call tries
            // again.
            if (_textLayoutService == null && !_notInititalized)
            {
                if (!(chartModel.GetService(typeof(ITextLayoutService)) is ITextLayoutService service))
                {
                    _notInititalized = true;
                }
                else
                {
                    // The chart model must implement IReportItem here; otherwise the cast throws
                    // InvalidCastException.
                    _textLayoutService = service.GetTextLayoutService((IReportItem)chartModel);
                }
            }
            // Without the service, the format string is ignored and plain ToString is used; a null
            // value becomes the empty string.
            return _textLayoutService != null
                ? ((IFormattingService)_textLayoutService).Format(value, format)
                : value?.ToString() ?? string.Empty;
        }
    }

    /// <summary>
    /// Supplies category axis labels from the category members, formatted with one fixed format
    /// string.
    /// </summary>
    internal sealed class CategoryLabelProvider : LabelFormatterBase, AxisLabelProvider
    {
        private readonly string _format;

        public CategoryLabelProvider(IChart chart, string labelFormat) : base(chart)
        {
            _format = labelFormat;
        }

        public string GetLabel(int pointIndex, int groupLevel)
        {
            // An out-of-range index is labeled with its own number, matching CategoryData's
            // numeric fallback for such positions.
            if (pointIndex < 0 || pointIndex >= chartModel.PlainCategoryMembers.Length)
                return pointIndex.ToString(CultureInfo.CurrentCulture);
            var member = chartModel.PlainCategoryMembers[pointIndex];
            // groupLevel climbs the member hierarchy: 0 labels the member itself, 1 its parent, 2
            // its grandparent.
            while (groupLevel-- > 0)
                member = member.Parent;
            return FormatValue(member.LabelValue, _format);
        }

        public string Format => _format;

        /// <summary>
        /// One fewer than the grouping count, floored at zero: 3 groupings give 2 levels, while 1
        /// or 0 groupings give 0.
        /// </summary>
        public int LevelCount => Math.Max(0, chartModel.CategoryGroupingsCount - 1);
    }

    /// <summary>
    /// Builds the data label text for each point of one series from the point's label settings,
    /// falling back to its Y value.
    /// </summary>
    internal sealed class PointLabelProvider : LabelFormatterBase, DataPointLabelProviderBase
    {
        private readonly int _plainSeriesIndex;
        private readonly int _dataValueIndexY;

        public PointLabelProvider(IChart owner, ChartDataBase chartData, int plainSeriesIndex, int dataValueIndexY) : base(owner)
        {
            _plainSeriesIndex = plainSeriesIndex;
            _dataValueIndexY = dataValueIndexY;
        }

        public object GetPointName(int index)
        {
            var pt = chartModel.DataPointCollection[_plainSeriesIndex, index];
            var value = string.Empty;
            // A point whose data label is not visible gets the empty string.
            if (pt.DataLabel.Visible)
            {
                var labelValue = pt.DataLabel.Value;
                // An explicit label text takes precedence over the point's Y data value.
                object dataValue = string.IsNullOrEmpty(labelValue) ? pt.DataValues[_dataValueIndexY] : labelValue;
                // A null value, or one whose text is empty, leaves the label empty.
                if (dataValue != null && dataValue.ToString() != string.Empty)
                {
                    var format = pt.DataLabel.Style.Format;
                    // With no format, the value goes to the formatter unconverted; with a format,
                    // it is converted first so that number and date formats apply.
                    if (format == null || format.Length <= 0)
                    {
                        value = FormatValue(dataValue, string.Empty);
                    }
                    else
                    {
                        try
                        {
                            if (dataValue.GetType() == typeof(DateTime) || dataValue.GetType() == typeof(TimeSpan))
                                value = FormatValue(Convert.ToDateTime(dataValue), format);
                            else
                                value = FormatValue(Convert.ToDouble(dataValue), format);
                        }
                        catch (InvalidCastException)
                        {
                        }
                        catch (FormatException)
                        {
                        }
                    }
                }
            }

            return value;
        }
    }

    /// <summary>
    /// Base for series derived from seriesDataProvider. ComputeSeries produces the reduced values
    /// together with an index array that maps each output point back to its source point, and both
    /// run once, on first access.
    /// </summary>
    internal abstract class ChartSeriesBase : AxisLabelProvider
    {
        protected readonly SeriesValues seriesDataProvider;
        protected readonly AxisLabelProvider labelProvider;
        private SeriesValues _seriesDataProvider;
        private SeriesValues _sourceDataIndexProvider;
        private double[] _data;
        /// <summary>
        /// For non-empty results, each ComputeSeries here appends a trailing 0 after the last real
        /// index, so this array is one longer than the values array.
        /// </summary>
        private int[] _indexes;

        public ChartSeriesBase(AxisLabelProvider labelProvider, SeriesValues seriesDataProvider)
        {
            this.seriesDataProvider = seriesDataProvider;
            this.labelProvider = labelProvider;
        }

        protected abstract void ComputeSeries(out double[] data, out int[] indexes);

        public SeriesValues SeriesData => _seriesDataProvider ?? (_seriesDataProvider = CreateSeriesData());

        public SeriesValues SourceDataIndexProvider => _sourceDataIndexProvider ?? (_sourceDataIndexProvider = CreateSourceDataIndexProvider());

        public AxisLabelProvider LabelData => this;

        protected double[] Values
        {
            get
            {
                if (_data == null)
                {
                    // The out parameters write straight into the cache fields, so values and
                    // indexes are always filled together.
                    ComputeSeries(out _data, out _indexes);
                }
                return _data;
            }
        }

        protected int[] Indexes
        {
            get
            {
                if (_indexes == null)
                {
                    // Read only for its side effect: computing Values also fills _indexes.
                    _ = Values.Length;
                }
                return _indexes;
            }
        }

        protected virtual SeriesValues CreateSeriesData() => new ValuesSeriesData(this);

        protected virtual SeriesValues CreateSourceDataIndexProvider() => new IndexesSeriesData(this);

        public string GetLabel(int pointIndex, int groupLevel)
        {
            // Labels a reduced point with the category label of the source point it came from.
            return labelProvider.GetLabel(Indexes[pointIndex], groupLevel);
        }

        public string Format => labelProvider.Format;

        public int LevelCount => labelProvider.LevelCount;

        /// <summary>
        /// Live view of the owner's computed values, reporting no empty points and no dates.
        /// </summary>
        private class ValuesSeriesData : SeriesValues
        {
            private readonly ChartSeriesBase _owner;

            public ValuesSeriesData(ChartSeriesBase owner)
            {
                _owner = owner;
            }

            public int Count => _owner.Values.Length;

            public double this[int index] => _owner.Values[index];

            public int DataGeneration => 0;

            public bool IsEmpty(int index)
            {
                return false;
            }

            public bool IsDateTime => false;
        }

        private class IndexesSeriesData : SeriesValues
        {
            private readonly ChartSeriesBase _owner;

            public IndexesSeriesData(ChartSeriesBase owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// Count follows the values array, so the trailing extra index is never exposed through
            /// this view.
            /// </summary>
            public int Count => _owner.Values.Length;

            public double this[int index] => _owner.Indexes[index];

            public int DataGeneration => 0;

            public bool IsEmpty(int index)
            {
                return false;
            }

            public bool IsDateTime => false;
        }
    }

    /// <summary>
    /// Keeps only points that break out of a range: a new point is emitted when it rises above the
    /// recent up-line values or falls below the recent down-line values, over a history of
    /// _historyLength entries.
    /// </summary>
    internal sealed class LineBreakSeries : ChartSeriesBase
    {
        private readonly int _historyLength;

        public LineBreakSeries(int newLineBreak, AxisLabelProvider labelProvider, SeriesValues seriesDataProvider) : base(labelProvider, seriesDataProvider)
        {
            _historyLength = newLineBreak;
        }

        protected override void ComputeSeries(out double[] data, out int[] indexes)
        {
            var ds = seriesDataProvider;
            // Fewer than two source points produce an empty series with no indexes.
            if (ds.Count < 2)
            {
                data = new double[0]; indexes = new int[0];
                return;
            }

            var dataList = new List<double>(ds.Count);
            var sourceIndexes = new List<int>(ds.Count);

            var first = ds[0];
            dataList.Add(first);
            sourceIndexes.Add(0);
            var lastUpswing = Math.Sign(ds[1] - first) >= 0;
            // Both windows start filled with the first value, but each counts as full only after
            // that many Put calls.
            var downswingHistory = new RollingWindow(_historyLength, first);
            var upswingHistory = new RollingWindow(_historyLength, first);
            for (var i = 1; i < ds.Count; i++)
            {
                var value = ds[i];
                // Until a window has taken N values, only its last value is the threshold; after
                // that, the extreme across the window is used. Example with N = 2 and data 10, 12,
                // 11, 9: 12 breaks above 10 and is emitted, 11 stays within 10 to 12 and is
                // skipped, 9 breaks below 10 and is emitted. The output is 10, 12, 9 with indexes
                // 0, 1, 3 plus the trailing 0.
                var lastUpValue = upswingHistory.IsFull ? upswingHistory.MaxValue : upswingHistory.LastValue;
                var lastDownValue = downswingHistory.IsFull ? downswingHistory.MinValue : downswingHistory.LastValue;
                if (value > lastUpValue)
                {
                    // On an upswing, the previous up value moves into the down history, so a later
                    // down break must fall below it.
                    downswingHistory.Put(upswingHistory.LastValue);
                    upswingHistory.Put(value);
                    if (lastUpswing == false) lastUpswing = true;
                    dataList.Add(value);
                    sourceIndexes.Add(i);
                    continue;
                }
                // Values equal to either threshold, or lying between them, emit nothing.
                if (value < lastDownValue)
                {
                    upswingHistory.Put(downswingHistory.LastValue);
                    downswingHistory.Put(value);
                    if (lastUpswing) lastUpswing = false;
                    dataList.Add(value);
                    sourceIndexes.Add(i);
                }
            }

            // Trailing sentinel index, as in the other derived series.
            sourceIndexes.Add(0);
            data = dataList.ToArray();
            indexes = sourceIndexes.ToArray();
        }

        /// <summary>
        /// Fixed-length first-in-first-out buffer: Put shifts every entry one place left and writes
        /// the new value last, while _top counts puts up to the length.
        /// </summary>
        private struct RollingWindow
        {
            private int _top;
            private readonly double[] _data;

            public RollingWindow(int historyLength, double initialValue)
            {
                _top = 0;
                _data = new double[historyLength];
                for (var i = 0; i < _data.Length; i++)
                {
                    _data[i] = initialValue;
                }
            }

            /// <summary>
            /// Each Put costs time proportional to the history length because of the shift.
            /// </summary>
            public void Put(double value)
            {
                if (_top < _data.Length)
                {
                    _top++;
                }
                for (var i = 0; i < _data.Length - 1; i++)
                {
                    _data[i] = _data[i + 1];
                }
                _data[_data.Length - 1] = value;
            }

            public double MaxValue
            {
                get
                {
                    var max = _data[0];
                    for (var i = 1; i < _data.Length; i++)
                    {
                        max = Math.Max(max, _data[i]);
                    }
                    return max;
                }
            }

            public double MinValue
            {
                get
                {
                    var min = _data[0];
                    for (var i = 1; i < _data.Length; i++)
                    {
                        min = Math.Min(min, _data[i]);
                    }
                    return min;
                }
            }

            public double LastValue => _data[_data.Length - 1];

            public bool IsFull => _top == _data.Length;
        }
    }

    /// <summary>
    /// Kagi-style series: a turning point is emitted when the price moves against the current
    /// direction by at least the reversal amount, measured from the latest extreme p2.
    /// </summary>
    internal sealed class KagiSeries : ChartSeriesBase
    {
        private readonly CandlestickStyle2 _style;

        public KagiSeries(CandlestickStyle2 styleKagi, AxisLabelProvider labelProvider, SeriesValues seriesDataProvider) : base(labelProvider, seriesDataProvider)
        {
            _style = styleKagi;
        }

        protected override void ComputeSeries(out double[] data, out int[] indexes)
        {
            var ds = seriesDataProvider;
            if (ds.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }

            // A fixed amount, or under the percentage type recomputed at every point from the
            // current extreme.
            var reversalQuantity = _style.ReversalAmount;
            var tmp = new List<double>();
            var outIndexes = new List<int>();
            var p1 = ds[0];
            tmp.Add(p1);
            outIndexes.Add(0);
            var p2 = p1;
            var localIndex = 0;
            // If no point ever moves away from the first by the reversal amount, the direction is
            // unknown and the series is empty.
            if (!GetFirstSwingDirection(out var goingUpDef))
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }
            for (var i = 1; i < ds.Count; i++)
            {
                var p = ds[i];
                if (_style.ReversalType == CandlestickStyle2.ReversalAmountType.Percentage)
                {
                    // Example: p2 = 200 with a reversal amount of 5 percent gives a threshold of
                    // 10.
                    reversalQuantity = (float)(p2 * _style.ReversalAmount / 100);
                }
                if (goingUpDef)
                {
                    // Going up, prices from p2 minus r to p2 are ignored, higher prices extend the
                    // line, and a drop to p2 minus r or lower records p2 as a turn. Example with r
                    // = 2 and p2 = 10: 9 is ignored, 12 moves p2 to 12, then 10 records 12 and
                    // switches to going down.
                    if (p2 - reversalQuantity <= p && p <= p2)
                    {
                        continue;
                    }
                    if (p <= p2 - reversalQuantity)
                    {
                        tmp.Add(p2);
                        outIndexes.Add(localIndex);
                        goingUpDef = false;
                    }
                }
                else
                {
                    // Going down is the mirror case: prices above p2 up to p2 plus r are ignored,
                    // lower prices extend the line, and a rise of at least r records p2 as a turn.
                    if (p2 < p && p <= p2 + reversalQuantity)
                    {
                        continue;
                    }
                    if (p >= p2 + reversalQuantity)
                    {
                        tmp.Add(p2);
                        outIndexes.Add(localIndex);
                        goingUpDef = true;
                    }
                }
                // p2 and localIndex follow the latest extreme or reversal price and its source
                // position.
                p2 = p;
                localIndex = i;
            }

            // The final extreme is added unless it equals the last recorded value.
            if (tmp[tmp.Count - 1] != p2)
            {
                tmp.Add(p2);
                outIndexes.Add(localIndex);
            }

            outIndexes.Add(0);
            data = tmp.ToArray();
            indexes = outIndexes.ToArray();
        }

        /// <summary>
        /// Finds the first point that differs from the first price by at least the reversal amount
        /// and returns the direction of that move. With an amount of zero, the first point itself
        /// meets the downward test.
        /// </summary>
        private bool GetFirstSwingDirection(out bool isUpswing)
        {
            isUpswing = false;
            var firstSwingDefined = false;
            var ds = seriesDataProvider;
            if (ds.Count < 2) return firstSwingDefined;
            var p = ds[0];
            var reversalQuantity = _style.ReversalAmount;
            if (_style.ReversalType == CandlestickStyle2.ReversalAmountType.Percentage)
            {
                reversalQuantity = (float)(p * _style.ReversalAmount / 100);
            }
            for (var i = 0; i < ds.Count; i++)
            {
                var pn = ds[i];
                if (pn <= p - reversalQuantity)
                {
                    isUpswing = false;
                    firstSwingDefined = true;
                }
                else
                {
                    if (pn >= p + reversalQuantity)
                    {
                        isUpswing = true;
                        firstSwingDefined = true;
                    }
                }

                if (firstSwingDefined) break;
            }
            return firstSwingDefined;
        }
    }

    /// <summary>
    /// Builds Renko-style columns of whole boxes from two input series. The lower column edges are
    /// exposed through SeriesData and the upper edges through HighSeriesData, and both arrays are
    /// filled by one ComputeSeries run.
    /// </summary>
    internal sealed class RenkoSeries : ChartSeriesBase
    {
        private readonly float _pafBoxSize;
        private readonly int _pafReversalAmount;
        private readonly SeriesValues _secondaryDataSeriesProvider;
        private SeriesValues _secondarySeriesDataProvider;
        private double[] _secondaryData;

        public RenkoSeries(IRenkoStyle stylePaf, AxisLabelProvider labelProvider, SeriesValues lowSeriesDataProvider, SeriesValues highSeriesDataProvider) : base(labelProvider, lowSeriesDataProvider)
        {
            _secondaryDataSeriesProvider = highSeriesDataProvider;
            _pafBoxSize = stylePaf.BoxSize;
            _pafReversalAmount = stylePaf.ReversalAmount;
        }

        public SeriesValues HighSeriesData => _secondarySeriesDataProvider ?? (_secondarySeriesDataProvider = new HighValuesData(this));

        protected override void ComputeSeries(out double[] data, out int[] indexes)
        {
            var ds = _secondaryDataSeriesProvider;
            var sec = seriesDataProvider;
            if (ds.Count < 2 || sec.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                _secondaryData = new double[0];
                return;
            }
            var lowData = new List<double>();
            var highData = new List<double>();
            var outIndexes = new List<int>();
            // Distance needed to reverse direction, for example box 2 times amount 3 gives 6.
            var rangeForReversal = _pafBoxSize * _pafReversalAmount;
            // The series starts upward only if the second value of ds exceeds the first by at
            // least one box.
            var isGoingUp = ds[1] - ds[0] >= _pafBoxSize;
            var isGoingUpInitial = isGoingUp;
            double currentHigh;
            double currentLow;
            var localIndex = 0;

            const int goingDownInStepsFrom = 0;
            if (!isGoingUp)
            {
                currentHigh = ds[goingDownInStepsFrom];
                // Starting edges snap to whole boxes: going down with ds[0] = 100, sec[1] = 95 and
                // box 2, the floor of 2.5 is 2, so the low becomes 96.
                currentLow = currentHigh - Math.Floor((ds[goingDownInStepsFrom] - sec[1]) / _pafBoxSize) * _pafBoxSize;
            }
            else
            {
                currentLow = sec[goingDownInStepsFrom];
                // Going up with ds rising from 100 to 105 and box 2, the high sits two boxes (4)
                // above the low.
                currentHigh = currentLow + Math.Floor((ds[1] - ds[goingDownInStepsFrom]) / _pafBoxSize) * _pafBoxSize;
            }

            for (var i = 1; i < ds.Count; i++)
            {
                var lowDataPoint = ds[i];
                var highDataPoint = sec[i];
                if (!isGoingUp)
                {
                    // A drop of a box or more below the current low extends the column by whole
                    // boxes; otherwise a rise of the full reversal range closes the column and
                    // turns upward.
                    var lowDelta = currentLow - highDataPoint;
                    if (lowDelta >= _pafBoxSize)
                    {
                        currentLow -= _pafBoxSize * Math.Floor(lowDelta / _pafBoxSize);
                    }
                    else if (lowDataPoint >= currentLow + rangeForReversal)
                    {
                        lowData.Add(currentLow);
                        // The upper edge is stored as currentHigh plus one box, the top of the
                        // highest box.
                        highData.Add(currentHigh + _pafBoxSize);
                        outIndexes.Add(localIndex);
                        currentHigh = lowDataPoint;
                        currentLow += _pafBoxSize;
                        localIndex = i;
                        isGoingUp = true;
                    }
                }
                else
                {
                    var highDelta = lowDataPoint - currentHigh;
                    // Mirror of the down case: whole-box extension upward, or closing the column
                    // on a fall of the reversal range.
                    if (highDelta >= _pafBoxSize)
                    {
                        currentHigh += _pafBoxSize * Math.Floor(highDelta / _pafBoxSize);
                    }
                    else if (highDataPoint <= currentHigh - rangeForReversal)
                    {
                        lowData.Add(currentLow);
                        highData.Add(currentHigh + _pafBoxSize);
                        outIndexes.Add(localIndex);
                        currentHigh -= _pafBoxSize;
                        currentLow = highDataPoint;
                        localIndex = i;
                        isGoingUp = false;
                    }
                }
            }

            // The open column is always appended, followed by the trailing sentinel index.
            lowData.Add(currentLow);
            highData.Add(currentHigh + _pafBoxSize);
            outIndexes.Add(localIndex);
            outIndexes.Add(0);
            // When the series started downward, the first column's two edges are swapped.
            if (!isGoingUpInitial)
            {
                var tmp = lowData[0];
                lowData[0] = highData[0];
                highData[0] = tmp;
            }

            data = lowData.ToArray();
            indexes = outIndexes.ToArray();
            _secondaryData = highData.ToArray();
        }

        /// <summary>
        /// Filled only as a side effect of computing Values, so reading it forces the computation
        /// first.
        /// </summary>
        private double[] SecondaryData
        {
            get
            {
                if (_secondaryData == null)
                {
                    _ = Values.Length;
                }
                return _secondaryData;
            }
        }

        /// <summary>
        /// Live view of the upper column edges, reporting no empty points and no dates.
        /// </summary>
        private class HighValuesData : SeriesValues
        {
            private readonly RenkoSeries _owner;

            public HighValuesData(RenkoSeries owner)
            {
                _owner = owner;
            }

            public int Count => _owner.SecondaryData.Length;

            public double this[int index] => _owner.SecondaryData[index];

            public int DataGeneration => 0;

            public bool IsEmpty(int index)
            {
                return false;
            }

            public bool IsDateTime => false;
        }
    }

    /// <summary>
    /// Meant for a using block: creation flushes the device, and disposal renders the handler with
    /// draw parameters, a point index, or neither. Each constructor sets at most one of those two.
    /// </summary>
    internal sealed class DrawingScope : IDisposable
    {
        private readonly MouseHandler _mouseEventsDrawnObject;
        private readonly ProjectedDeviceBase _renderingDevice;
        private readonly DrawParameters _drawParams;
        private readonly int _pointIndex;
        private readonly bool _usePointIndex;

        public DrawingScope(MouseHandler handler, ProjectedDeviceBase device)
        {
            _mouseEventsDrawnObject = handler;
            _renderingDevice = device;

            // A null handler or device makes the scope inert: nothing is flushed and Dispose
            // renders nothing.
            if (_mouseEventsDrawnObject == null || _renderingDevice == null)
            {
                return;
            }
            device.Flush();
        }

        public DrawingScope(MouseHandler handler, ProjectedDeviceBase device, int pointIndex) : this(handler, device)
        {

            _pointIndex = pointIndex;
            _usePointIndex = true;
        }

        public DrawingScope(MouseHandler handler, ProjectedDeviceBase device, DrawParameters drawParams) : this(handler, device)
        {
            _drawParams = drawParams;
        }

        /// <summary>
        /// A null object gives a null handler, so the scope is inert.
        /// </summary>
        public DrawingScope(MouseHandledObject drawnObject, ProjectedDeviceBase device) : this(drawnObject?.ControlMouseHandler, device)
        {
        }

        public DrawingScope(MouseHandledObject drawnObject, ProjectedDeviceBase device, DrawParameters drawParams) : this(drawnObject, device)
        {
            _drawParams = drawParams;
        }

        public DrawingScope(MouseHandledObject drawnObject, ProjectedDeviceBase device, int pointIndex) : this(drawnObject, device)
        {
            _pointIndex = pointIndex;
            _usePointIndex = true;
        }

        public void Dispose()
        {
            if (_mouseEventsDrawnObject != null && _renderingDevice != null)
            {
                // Draw parameters are checked before the point index, so RenderItem runs only for
                // the point-index constructors.
                if (_drawParams != null)
                {
                    _renderingDevice.Render(_mouseEventsDrawnObject, _drawParams);
                }
                else if (_usePointIndex)
                {
                    _renderingDevice.RenderItem(_mouseEventsDrawnObject, _pointIndex);
                }
                else
                {
                    _renderingDevice.Render(_mouseEventsDrawnObject);
                }
            }
        }
    }
}
