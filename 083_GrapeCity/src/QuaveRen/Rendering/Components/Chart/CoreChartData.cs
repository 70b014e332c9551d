/*
 * Adapts an IChart into the numeric and text sources a chart renderer reads. CoreChartData
 * forwards counts and series lookups, AxisXDataProvider and SeriesDataProvider turn category
 * labels and data point values into doubles, and the label providers format text through the
 * chart's text layout service. PriceChangeChartDataAdapter and its three-line-break, Kagi and
 * point-and-figure subclasses wrap an existing series and label provider, run a one-time transform
 * into a reduced series, and map each output point back to its source index for labels.
 * DataLabelImpl evaluates a report-model data label lazily through an expression evaluator.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Read-only view of the chart: every member reads the wrapped IChart on each call and caches
    /// nothing, so it always reflects the chart's current state.
    /// </summary>
    internal class CoreChartData : IChartData
    {
        private readonly IChart _chart;

        internal CoreChartData(IChart chart)
        {
            if (chart == null)
                throw new System.ArgumentNullException("chart");

            _chart = chart;
        }

        public int SeriesCount
        {
            get { return _chart.SeriesCount; }
        }

        public int DataPointCategoryCount
        {
            get { return _chart.DataPointCategoryCount; }
        }

        public int DataPointSeriesCount
        {
            get { return _chart.DataPointSeriesCount; }
        }

        public int PlainCategoryMembersCount
        {
            get { return _chart.PlainCategoryMembers.Length; }
        }

        public int PlainSeriesMembersCount
        {
            get { return _chart.PlainSeriesMembers.Length; }
        }

        /// <summary>
        /// Yields an empty string whenever the chart has rows, so callers can test for emptiness
        /// instead of checking NoRows themselves.
        /// </summary>
        public string NoRowsMessage
        {
            get
            {
                if (!_chart.NoRows)
                    return string.Empty;
                return _chart.NoRowsMessage;
            }
        }

        /// <summary>
        /// Fixed at false for this implementation, whatever the chart holds.
        /// </summary>
        public bool IsDesignTimeEnvironment
        {
            get { return false; }
        }

        /// <summary>
        /// Maps a position in the flattened series member list to that member's data point index;
        /// an out-of-range index throws from the array access.
        /// </summary>
        public int GetSeriesPointMemberIndex(int plainSeriesIndex)
        {
            return _chart.PlainSeriesMembers[plainSeriesIndex].MemberDataPointIndex;
        }

        public IChartSeries GetSeries(int index)
        {
            return _chart.ChartSeries[index];
        }
    }

    /// <summary>
    /// X-axis values taken from the flattened category members' label values, one value per
    /// category member.
    /// </summary>
    internal sealed class AxisXDataProvider : ISeriesDataProvider
    {
        private readonly IChart _owner;
        /// <summary>
        /// Cached result of IsDateTime; valid only once _gotIsDateTime is true.
        /// </summary>
        private bool _isDateTime;
        private bool _gotIsDateTime;

        public AxisXDataProvider(IChart chart)
        {
            _owner = chart;
            // The check only writes trace errors; construction always goes on, even for a
            // definition it reports as invalid.
            VerifyChartDefinition(chart);
        }

        /// <summary>
        /// Inspects the report-model chart definition, if the chart exposes one, and traces an
        /// error for category setups that cannot give one value per point: more than one category
        /// grouping, or a single dynamic grouping with other than exactly one group expression.
        /// </summary>
        private static void VerifyChartDefinition(IChart chart)
        {
            // A chart that offers no report-model definition skips every check.
            var chartDef = chart.GetService(typeof(PageReportModel.Chart)) as PageReportModel.Chart;
            if (chartDef == null)
                return;

            string chartName = chart.Name;
            int groupingCount = chartDef.CategoryGroupings.Count;
            if (groupingCount > 1)
            {
                Diagnostics.DiagContext.ReportObjectModel.TraceError(
                    $"The scalar values property for the category axis of the chart {chartName} is set to true. Scalar cannot be true if the axis has more than one grouping");
                return;
            }
            if (groupingCount == 1)
            {
                PageReportModel.CategoryGrouping grouping = chartDef.CategoryGroupings[0];
                // Expression counts are checked only when the single grouping has no static
                // categories.
                if (grouping.StaticCategories.Count == 0)
                {
                    int ge = grouping.DynamicCategories.Grouping.GroupExpressions.Count;
                    if (ge > 1)
                    {
                        Diagnostics.DiagContext.ReportObjectModel.TraceError(
                            $"The scalar values property for the category axis of the chart {chartName} is set to true. Scalar cannot be true if the axis has more than one grouping expression");
                        return;
                    }
                    // Zero expressions is reported but not returned early; execution simply
                    // reaches the end.
                    if (ge < 1)
                        Diagnostics.DiagContext.ReportObjectModel.TraceError(
                            $"Invalid category grouping definition, no grouping expression specified in {chartName}");
                }
            }
        }

        /// <summary>
        /// Constant 0; the value never changes for this provider.
        /// </summary>
        public int DataGeneration => 0;

        public int Count
        {
            get
            {
                return _owner.PlainCategoryMembers.Length;
            }
        }

        public double this[int index]
        {
            get
            {
                // Default result: the index itself, used for out-of-range indexes, null labels and
                // labels that fail to convert.
                double oaDate = index;
                if (index >= 0 && index < _owner.PlainCategoryMembers.Length)
                {
                    object labelValue = _owner.PlainCategoryMembers[index].LabelValue;
                    if (labelValue != null)
                        if (labelValue is System.DateTime)
                            oaDate = ((System.DateTime)labelValue).ToOADate();
                        else
                        {
                            // Only cast and format failures are swallowed; they leave the index as
                            // the value.
                            try
                            {
                                oaDate = System.Convert.ToDouble(labelValue);
                            }
                            catch (System.InvalidCastException)
                            {
                            }
                            catch (System.FormatException)
                            {
                            }
                        }
                }
                return oaDate;
            }
        }

        /// <summary>
        /// Out-of-range indexes count as empty, like a null label.
        /// </summary>
        public bool IsEmpty(int index)
        {
            if (index >= 0 && index < _owner.PlainCategoryMembers.Length)
            {
                object labelValue = _owner.PlainCategoryMembers[index].LabelValue;
                return (null == labelValue);
            }
            return true;
        }

        /// <summary>
        /// Decided once by the first non-null label and then cached: labels [null, DateTime, 5]
        /// give true, and [5, DateTime] give false. With no non-null labels the result is false.
        /// </summary>
        public bool IsDateTime
        {
            get
            {
                if (!_gotIsDateTime)
                {
                    _isDateTime = false;
                    for (int i = 0; i < _owner.PlainCategoryMembers.Length; ++i)
                    {
                        object labelValue = _owner.PlainCategoryMembers[i].LabelValue;
                        if (labelValue != null)
                        {
                            _isDateTime = (labelValue is System.DateTime);
                            break;
                        }
                    }
                    _gotIsDateTime = true;
                }
                return _isDateTime;
            }
        }
    }

    /// <summary>
    /// Y values for one series: point [series, index] of the chart's data point collection, reading
    /// the data value at _valueIndex.
    /// </summary>
    internal sealed class SeriesDataProvider : ISeriesDataProvider
    {
        private readonly IChart _owner;
        private readonly int _seriesIndex;
        private readonly int _valueIndex;

        public SeriesDataProvider(IChart owner, int seriesIndex, int valueIndex)
        {
            _owner = owner;
            _seriesIndex = seriesIndex;
            _valueIndex = valueIndex;
        }

        public int DataGeneration => 0;

        public int Count
        {
            get
            {
                // Follows the chart's category count, not the number of plain category members
                // used by the X provider.
                return _owner.DataPointCategoryCount;
            }
        }

        /// <summary>
        /// Doubles pass through, numbers recognised by CoreUtil.IsNumber are converted, and other
        /// values are parsed as text with the invariant culture. For example "1,234.5" gives 1234.5
        /// because thousands separators are allowed.
        /// </summary>
        public double this[int index]
        {
            get
            {
                IChartDataPoint dataPoint = _owner.DataPointCollection[_seriesIndex, index];
                object val = dataPoint.DataValues[_valueIndex];
                if (val is double)
                    return (double)val;
                if (CoreUtil.IsNumber(val))
                    return System.Convert.ToDouble(val);
                // A null value becomes an empty string and skips parsing, so it yields 0.
                double result = 0;
                string strVal = val != null ? val.ToString() : string.Empty;
                // double.TryParse sets result to 0 when it fails, so text that is neither a number
                // nor a date also ends as 0.
                if (!string.IsNullOrEmpty(strVal) &&
                    !double.TryParse(strVal, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                        NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result))
                {
                    // The date fallback uses DateTime.TryParse without a culture, so the current
                    // culture decides, unlike the invariant number parse above.
                    DateTime dt;
                    if (DateTime.TryParse(strVal, out dt))
                        return dt.ToOADate();
                }
                return result;
            }
        }

        /// <summary>
        /// Empty means the selected data value is null; the indexer returns 0 for the same point.
        /// </summary>
        public bool IsEmpty(int index)
        {
            var dataPoint = _owner.DataPointCollection[_seriesIndex, index];
            var val = dataPoint.DataValues[_valueIndex];
            return (val == null);
        }

        /// <summary>
        /// Judged only from the first category's value: null there, or no categories at all, gives
        /// false, even if later values are DateTime.
        /// </summary>
        public bool IsDateTime
        {
            get
            {
                if (Count>0)
                {
                    var dataPoint = _owner.DataPointCollection[_seriesIndex, 0];
                    object val = dataPoint.DataValues[_valueIndex];
                    if (val != null)
                        return val is DateTime;
                    return false;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Base for label providers that share lazy, one-time lookup of the chart's text layout
    /// service.
    /// </summary>
    internal abstract class FormattableProvider
    {
        protected readonly IChart Owner;
        private Text.ITextLayoutService _textLayoutService;
        /// <summary>
        /// Set after the first failed lookup so the failure is reported once and not retried.
        /// </summary>
        private bool _failedToGetTextLayoutService;

        protected FormattableProvider(IChart chart)
        {
            Owner = chart;
        }

        /// <summary>
        /// Formats through the text layout service when one is available, otherwise falls back to
        /// ToString, with null becoming an empty string.
        /// </summary>
        protected string FormatValue(object value, string format)
        {
            if (_textLayoutService == null && !_failedToGetTextLayoutService)
            {
                // Owner must implement IServiceProvider; otherwise this cast throws
                // InvalidCastException on the first format.
                var serviceProvider = (IServiceProvider)Owner;
                var textLayoutService = (Text.ITextLayoutService)serviceProvider.GetService(typeof(Text.ITextLayoutService));
                // The service found here is a factory: GetTextLayoutService(Owner) yields the
                // per-chart instance actually used for formatting.
                if (textLayoutService == null)
                {
                    _failedToGetTextLayoutService = true;
                    Diagnostics.DiagContext.Layout.Fail("failed to get chart's ITextLayoutService service");
                }
                else
                    _textLayoutService = textLayoutService.GetTextLayoutService(Owner);
            }
            if (_textLayoutService == null)
                return value?.ToString() ?? string.Empty;
            return _textLayoutService.Format(value, format);
        }
    }

    /// <summary>
    /// Category axis labels formatted with one fixed format string.
    /// </summary>
    internal sealed class CategoryLabelProvider : FormattableProvider, ChartItems.ILabelProvider
    {
        private readonly string _labelFormat;

        public CategoryLabelProvider(IChart chart, string labelFormat)
            : base(chart)
        {
            _labelFormat = labelFormat;
        }

        public string GetLabel(int pointIndex, int groupLevel)
        {
            // An index outside the category members is shown as the plain number, formatted with
            // the current culture.
            if (pointIndex < 0 || pointIndex >= Owner.PlainCategoryMembers.Length)
                return pointIndex.ToString(System.Globalization.CultureInfo.CurrentCulture);
            var seriesMember = Owner.PlainCategoryMembers[pointIndex];
            // groupLevel counts steps up the Parent chain: 0 labels the member itself, and 2
            // labels its grandparent.
            while (groupLevel-- > 0)
                seriesMember = seriesMember.Parent;
            return FormatValue(seriesMember.LabelValue, _labelFormat);
        }

        public string Format => _labelFormat;

        /// <summary>
        /// The innermost grouping is level 0, so there is one extra level per additional grouping:
        /// 3 groupings give 2, and 0 or 1 grouping gives 0.
        /// </summary>
        public int LevelCount => System.Math.Max(0, Owner.CategoryGroupingsCount - 1);
    }

    /// <summary>
    /// Data point label text for one series, taken from the point's data label settings.
    /// </summary>
    internal sealed class DataPointLabelProvider : FormattableProvider, ChartItems.IDataPointNameProvider
    {
        private readonly int _plainSeriesIndex;
        private readonly int _dataValueIndexY;

        public DataPointLabelProvider(IChart owner, IChartData chartData, int plainSeriesIndex, int dataValueIndexY)
            : base(owner)
        {
            _plainSeriesIndex = plainSeriesIndex;
            _dataValueIndexY = dataValueIndexY;
        }

        /// <summary>
        /// Returns an empty string unless the point's data label is visible and has a non-empty
        /// value.
        /// </summary>
        public object GetPointName(int index)
        {
            IChartDataPoint point = Owner.DataPointCollection[_plainSeriesIndex, index];
            string strVal = string.Empty;

            if (point.DataLabel.Visible)
            {
                string value = point.DataLabel.Value;
                // An explicit label value takes priority; only an empty one falls back to the raw
                // Y data value.
                object val = string.IsNullOrEmpty(value)
                    ? point.DataValues[_dataValueIndexY]
                    : value;
                if (val != null && val.ToString() != string.Empty)
                {
                    string format = point.DataLabel.Style.Format;
                    // Without a format string the value is formatted as is, including text that is
                    // not a number.
                    if (format == null || format.Length <= 0)
                        strVal = FormatValue(val, string.Empty);
                    else
                    {
                        // With a format, the value is first converted to DateTime or double; if
                        // that conversion fails with a cast or format error, the label stays
                        // empty.
                        try
                        {
                            if ((val.GetType() == typeof(DateTime)) || (val.GetType() == typeof(System.TimeSpan)))
                                strVal = FormatValue(System.Convert.ToDateTime(val), format);
                            else strVal = FormatValue(System.Convert.ToDouble(val), format);
                        }
                        catch (System.InvalidCastException)
                        {
                        }
                        catch (System.FormatException)
                        {
                        }
                    }
                }
            }
            return strVal;
        }
    }

    /// <summary>
    /// Base for price-change charts that rebuild a source series into fewer points. The subclass
    /// transform runs once on first access and is cached; the output values are exposed through
    /// SeriesData, and each output point's source index through SourceDataIndexProvider and
    /// GetLabel.
    /// </summary>
    internal abstract class PriceChangeChartDataAdapter : ChartItems.ILabelProvider
    {
        protected readonly ISeriesDataProvider _externalSeriesDataProvider;
        protected readonly ChartItems.ILabelProvider _externalLabelProvider;

        private ISeriesDataProvider _seriesDataProvider;
        private ISeriesDataProvider _seriesDataIndexProvider;
        /// <summary>
        /// Both arrays are filled together by TransformData; _indexes holds one more entry than
        /// _data, a trailing 0.
        /// </summary>
        private double[] _data;
        private int[] _indexes;

        /// <summary>
        /// Must assign both outputs; the Indexes and Data getters rely on one call filling both.
        /// </summary>
        protected abstract void TransformData(out double[] data, out int[] indexes);

        public PriceChangeChartDataAdapter(ChartItems.ILabelProvider labelProvider, ISeriesDataProvider seriesDataProvider)
        {
            _externalSeriesDataProvider = seriesDataProvider;
            _externalLabelProvider = labelProvider;
        }

        public ISeriesDataProvider SeriesData
        {
            get
            {
                if (_seriesDataProvider == null)
                    _seriesDataProvider = CreateSeriesDataProvider();
                return _seriesDataProvider;
            }
        }

        public ISeriesDataProvider SourceDataIndexProvider
        {
            get
            {
                if (_seriesDataIndexProvider == null)
                    _seriesDataIndexProvider = CreateSeriesDataIndexProvider();
                return _seriesDataIndexProvider;
            }
        }

        /// <summary>
        /// The adapter is its own label provider, so labels follow the remapped point order.
        /// </summary>
        public ChartItems.ILabelProvider LabelData => this;

        protected double[] Data
        {
            get
            {
                if (_data == null)
                    TransformData(out _data, out _indexes);
                return _data;
            }
        }

        protected int[] Indexes
        {
            get
            {
                // Reading Data runs the transform, which fills _indexes as a side effect.
                if (_indexes == null)
                    _ = Data;
                return _indexes;
            }
        }

        protected virtual ISeriesDataProvider CreateSeriesDataProvider()
        {
            return new SeriesDataProvider(this);
        }

        protected virtual ISeriesDataProvider CreateSeriesDataIndexProvider()
        {
            return new SeriesDataIndexProvider(this);
        }

        /// <summary>
        /// Output point i is labelled as source point Indexes[i]; for example, indexes [0, 3, 3, 0]
        /// make output point 1 use source category 3's label.
        /// </summary>
        public string GetLabel(int pointIndex, int groupLevel)
        {
            return _externalLabelProvider.GetLabel(Indexes[pointIndex], groupLevel);
        }

        public string Format => _externalLabelProvider.Format;

        public int LevelCount => _externalLabelProvider.LevelCount;

        /// <summary>
        /// Transformed values; no point is ever empty or a date.
        /// </summary>
        private class SeriesDataProvider : ISeriesDataProvider
        {
            private readonly PriceChangeChartDataAdapter _owner;
            public SeriesDataProvider(PriceChangeChartDataAdapter owner)
            {
                _owner = owner;
            }
            public int Count => _owner.Data.Length;

            public double this[int index] => _owner.Data[index];

            public int DataGeneration => 0;

            public bool IsEmpty(int index) => false;

            public bool IsDateTime => false;
        }

        /// <summary>
        /// Exposes the source index of each output point as a double. Count follows Data, so the
        /// trailing 0 in Indexes is not reached through this provider.
        /// </summary>
        private class SeriesDataIndexProvider : ISeriesDataProvider
        {
            private readonly PriceChangeChartDataAdapter _owner;
            public SeriesDataIndexProvider(PriceChangeChartDataAdapter owner)
            {
                _owner = owner;
            }
            public int Count => _owner.Data.Length;

            public double this[int index] => _owner.Indexes[index];

            public int DataGeneration => 0;

            public bool IsEmpty(int index) => false;

            public bool IsDateTime => false;
        }

    }

    /// <summary>
    /// Three-line-break transform: keeps only points that break above the recent highs or below the
    /// recent lows, where "recent" spans _newLineBreak entries.
    /// </summary>
    internal sealed class ThreeLineBreakDataAdapter : PriceChangeChartDataAdapter
    {
        /// <summary>
        /// Length of both history windows; History needs at least 1, since LastValue reads the
        /// final slot.
        /// </summary>
        private readonly int _newLineBreak;

        public ThreeLineBreakDataAdapter(int newLineBreak, ChartItems.ILabelProvider labelProvider, ISeriesDataProvider seriesDataProvider)
            : base(labelProvider, seriesDataProvider)
        {
            _newLineBreak = newLineBreak;
        }

        // Three Line Break:
        // Traverse the original price serires. Put the peak points to the resulting series.
        // If peak points are not so priced together (within the range of "linebreak"), leave them out.
        protected override void TransformData(out double[] data, out int[] indexes)
        {
            ISeriesDataProvider provider = _externalSeriesDataProvider;
            // Fewer than two source points produce an empty series.
            if (provider.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }
            System.Collections.Generic.List<double> localData = new System.Collections.Generic.List<double>(provider.Count);
            System.Collections.Generic.List<int> localIndexes = new System.Collections.Generic.List<int>(provider.Count);
            double firstValue = provider[0];
            localData.Add(firstValue);
            localIndexes.Add(0);
            bool isUpswing = System.Math.Sign(provider[1] - firstValue) >= 0;
            // history of price for each direction:
            History upH = new History(_newLineBreak, firstValue);
            // Both windows start filled with the first value but not full; until full, only their
            // last entry is compared.
            History dnH = new History(_newLineBreak, firstValue);
            for (int i = 1; i < provider.Count; ++i)
            {
                double value = provider[i];
                // The upper bound comes from dnH, the window of recent highs; the lower bound
                // comes from upH, the window of recent lows.
                double maxUpHistory = dnH.IsFull ? dnH.MaxValue : dnH.LastValue;
                double minDnHistory = upH.IsFull ? upH.MinValue : upH.LastValue;
                // Trace with window 3 and values [10, 12, 11, 13]: 12 exceeds 10 and is kept, 11
                // lies between low 10 and high 12 and is dropped, and 13 exceeds 12 and is kept,
                // giving data [10, 12, 13] and indexes [0, 1, 3, 0].
                if (value > maxUpHistory)
                {
                    // upswing detected, record the last point of decline
                    // in history of price
                    upH.Put(dnH.LastValue);
                    dnH.Put(value);
                    if (!isUpswing)
                        isUpswing = true;
                    localData.Add(value);
                    localIndexes.Add(i);
                }
                else if (value < minDnHistory) //down
                {
                    // A new low pushes the latest low into the highs window first, so the next
                    // upward break is measured from it.
                    dnH.Put(upH.LastValue);
                    upH.Put(value);
                    if (isUpswing)
                        isUpswing = false;
                    localData.Add(value);
                    localIndexes.Add(i);
                }
            }
            // The trailing 0 makes the index array one longer than the data.
            localIndexes.Add(0);
            data = localData.ToArray();
            indexes = localIndexes.ToArray();
        }

        /// <summary>
        /// Fixed-length sliding window. It is a mutable struct, so it must stay in a local or field
        /// and not be copied before calling Put.
        /// </summary>
        private struct History
        {
            private int _count;
            private double[] _values;
            public History(int historyLength, double initialValue)
            {
                _count = 0;
                _values = new double[historyLength];
                for (int i = 0; i < _values.Length; ++i)
                    _values[i] = initialValue;
            }
            /// <summary>
            /// Shifts every slot left, dropping the oldest, and writes the new value last: [a, b,
            /// c] with d put becomes [b, c, d]; _count stops growing at the length.
            /// </summary>
            public void Put(double value)
            {
                if (_count < _values.Length)
                    _count++;
                for (int i = 0; i < _values.Length - 1; ++i)
                    _values[i] = _values[i + 1];
                _values[_values.Length - 1] = value;
            }
            public double MaxValue
            {
                get
                {
                    double max = _values[0];
                    for (int i = 1; i < _values.Length; ++i)
                        max = System.Math.Max(max, _values[i]);
                    return max;
                }
            }
            public double MinValue
            {
                get
                {
                    double min = _values[0];
                    for (int i = 1; i < _values.Length; ++i)
                        min = System.Math.Min(min, _values[i]);
                    return min;
                }
            }
            public double LastValue => _values[_values.Length - 1];
            /// <summary>
            /// True once Put has been called at least as many times as the window length.
            /// </summary>
            public bool IsFull => _count == _values.Length;
        }
    }

    /// <summary>
    /// Kagi transform: emits a turning point each time the price moves against the current
    /// direction by more than the reversal amount.
    /// </summary>
    internal sealed class KagiDataAdapter : PriceChangeChartDataAdapter
    {
        private readonly Items.SeriesStyleKagi _styleKagi;

        public KagiDataAdapter(Items.SeriesStyleKagi styleKagi, ChartItems.ILabelProvider labelProvider, ISeriesDataProvider seriesDataProvider)
            : base(labelProvider, seriesDataProvider)
        {
            _styleKagi = styleKagi;
        }

        protected override void TransformData(out double[] data, out int[] indexes)
        {
            ISeriesDataProvider provider = _externalSeriesDataProvider;
            bool isUpswing;
            // No series is produced unless some value moves the reversal amount away from the
            // first value.
            if (provider.Count < 2 || !FindDirection(out isUpswing))
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }
            // Fixed amount by default; in Percent mode it is recomputed at each step from the
            // current reference value.
            double reversalAmount = _styleKagi.ReversalAmount;
            System.Collections.Generic.List<double> localData = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<int> localIndexes = new System.Collections.Generic.List<int>();
            double firstValue = provider[0];
            localData.Add(firstValue);
            localIndexes.Add(0);
            double lastReference = firstValue;
            int lastReferenceIndex = 0;
            for (int i = 1; i < provider.Count; ++i)
            {
                double value = provider[i];
                // For example, 5 percent of reference 200 gives 10.
                if (_styleKagi.ReversalType == Items.KagiReversalType.Percent)
                    reversalAmount = lastReference * _styleKagi.ReversalAmount / 100.0;
                if (isUpswing)
                {
                    // Pullbacks within the reversal amount are ignored and keep the reference; a
                    // move of exactly the amount lands here too, so a reversal needs strictly
                    // more.
                    if ((lastReference - reversalAmount <= value) && (value <= lastReference))
                        continue;
                    // The turning point records the old extreme but with index i, the point where
                    // the reversal was confirmed.
                    if (value <= lastReference - reversalAmount)
                    {
                        localData.Add(lastReference);
                        localIndexes.Add(i);
                        isUpswing = false;
                    }
                }
                else
                {
                    if ((lastReference < value) && (value <= lastReference + reversalAmount))
                        continue;
                    if (value >= lastReference + reversalAmount)
                    {
                        localData.Add(lastReference);
                        localIndexes.Add(i);
                        isUpswing = true;
                    }
                }
                // Reached by a continuation or a reversal, so the reference follows each new
                // extreme.
                lastReference = value;
                lastReferenceIndex = i;
            }
            // Trace with a fixed amount of 2 and values [10, 13, 12, 9, 10]: 13 extends up, 12 is
            // ignored, 9 reverses and adds 13 at index 3, 10 is ignored, and the final 9 is
            // appended, giving data [10, 13, 9] and indexes [0, 3, 3, 0].
            double lastAddedLocalValue = localData[localData.Count - 1];
            if (lastAddedLocalValue != lastReference)
            {
                localData.Add(lastReference);
                localIndexes.Add(lastReferenceIndex);
            }
            localIndexes.Add(0);
            data = localData.ToArray();
            indexes = localIndexes.ToArray();
        }
        /// <summary>
        /// Scans from the first value for the first point at least the reversal amount away from
        /// it; that point decides the starting direction. A Percent amount is taken from the first
        /// value.
        /// </summary>
        private bool FindDirection(out bool isUpswing)
        {
            isUpswing = false;
            bool found = false;
            ISeriesDataProvider provider = _externalSeriesDataProvider;

            if (provider.Count < 2)
                return found;
            double value0 = provider[0];
            double reversalAmount = _styleKagi.ReversalAmount;
            if (_styleKagi.ReversalType == Items.KagiReversalType.Percent)
                reversalAmount = value0 * _styleKagi.ReversalAmount / 100.0;
            for (int i = 0; i < provider.Count; ++i)
            {
                double value = provider[i];
                if (value <= value0 - reversalAmount)
                {
                    isUpswing = false;
                    found = true;
                }
                else if (value >= value0 + reversalAmount)
                {
                    isUpswing = true;
                    found = true;
                }
                if (found)
                    break;
            }
            return found;
        }
    }

    /// <summary>
    /// Point-and-figure transform over separate low and high series. Each output column stores its
    /// low in Data and its high plus one box in HighData.
    /// </summary>
    internal sealed class PointAndFigureDataAdapter : PriceChangeChartDataAdapter
    {
        private readonly float _boxSize;
        /// <summary>
        /// Number of boxes needed to reverse; multiplied by the box size into a price distance.
        /// </summary>
        private readonly int _reversalAmount;
        private readonly ISeriesDataProvider _externalHighSeriesDataProvider;
        private ISeriesDataProvider _highSeriesDataProvider;
        private double[] _highData;

        public PointAndFigureDataAdapter(Items.SeriesStylePointAndFigure stylePaf, ChartItems.ILabelProvider labelProvider, ISeriesDataProvider lowSeriesDataProvider, ISeriesDataProvider highSeriesDataProvider)
             : base(labelProvider, lowSeriesDataProvider)
        {
            _externalHighSeriesDataProvider = highSeriesDataProvider;
            _boxSize = stylePaf.BoxSize;
            _reversalAmount = stylePaf.ReversalAmount;
        }

        protected override void TransformData(out double[] data, out int[] indexes)
        {
            ISeriesDataProvider highProvider = _externalHighSeriesDataProvider;
            ISeriesDataProvider lowProvider = _externalSeriesDataProvider;
            if (highProvider.Count < 2 || lowProvider.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                _highData = new double[0];
                return;
            }
            System.Collections.Generic.List<double> localData = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> localHighData = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<int> localIndexes = new System.Collections.Generic.List<int>();
            // For example, box 1 and reversal 3 mean a move of 3 against the column starts a new
            // one.
            double reversal = _boxSize * _reversalAmount;
            // The first column rises if the second high is at least one box above the first.
            bool isUpswing = highProvider[1] - highProvider[0] >= _boxSize;
            bool isInitialUpswing = isUpswing;
            double high, low;
            int bottomIndex = 0;
            if (!isUpswing)//down
            {
                high = highProvider[0];
                // A falling start spans the first point's high to its low, rounded down to whole
                // boxes: high 10 and low 7.5 with box 1 give low 8.
                low = high - System.Math.Floor((highProvider[0] - lowProvider[0]) / _boxSize) * _boxSize;
            }
            else
            {
                low = lowProvider[0];
                // A rising start begins at the first low and extends by the whole boxes of the
                // first high-to-high rise: low 9 and highs 10 and 12.5 give high 11.
                high = low + System.Math.Floor((highProvider[1] - highProvider[0]) / _boxSize) * _boxSize;
            }
            // The loop reads lowProvider at every index of highProvider, so the low series must be
            // at least as long.
            for (int i = 1; i < highProvider.Count; ++i)
            {
                double lastHigh = highProvider[i];
                double lastLow = lowProvider[i];
                if (!isUpswing)
                {
                    double d1 = low - lastLow;
                    // A falling column extends downward by whole boxes only; a reversal is tested
                    // only when no new box is reached.
                    if (d1 >= _boxSize)
                        low -= _boxSize * System.Math.Floor(d1 / _boxSize);
                    else if (lastHigh >= low + reversal)
                    {
                        // Closes the falling column and starts a rising one at the reversal high,
                        // one box above the old low.
                        localData.Add(low);
                        localHighData.Add(high + _boxSize);
                        localIndexes.Add(bottomIndex);
                        high = lastHigh;
                        low += _boxSize;
                        bottomIndex = i;
                        isUpswing = true;
                    }
                }
                else
                {
                    // Mirrors the falling case: extend upward by whole boxes, or reverse once the
                    // low drops the reversal distance below the column top.
                    double d2 = lastHigh - high;
                    if (d2 >= _boxSize)
                        high += _boxSize * System.Math.Floor(d2 / _boxSize);
                    else if (lastLow <= high - reversal)
                    {
                        localData.Add(low);
                        localHighData.Add(high + _boxSize);
                        localIndexes.Add(bottomIndex);
                        high -= _boxSize;
                        low = lastLow;
                        bottomIndex = i;
                        isUpswing = false;
                    }
                }
            }
            // The column still open at the end is always emitted, so there is at least one column.
            localData.Add(low);
            localHighData.Add(high + _boxSize);
            localIndexes.Add(bottomIndex);
            localIndexes.Add(0);
            // For a falling first column the first low and high entries are swapped, so Data[0]
            // holds the top and HighData[0] the bottom.
            if (!isInitialUpswing)
            {
                double tempData = localData[0]; localData[0] = localHighData[0]; localHighData[0] = tempData;
            }
            data = localData.ToArray();
            indexes = localIndexes.ToArray();
            _highData = localHighData.ToArray();
        }

        /// <summary>
        /// Companion series of column highs, built lazily and sharing the same transform as
        /// SeriesData.
        /// </summary>
        public ISeriesDataProvider HighSeriesData
        {
            get
            {
                if (_highSeriesDataProvider == null)
                    _highSeriesDataProvider = new HighSeriesDataProvider(this);
                return _highSeriesDataProvider;
            }
        }

        /// <summary>
        /// _highData is set only by TransformData, so reading Data fills it; the empty-input path
        /// sets it to an empty array for the same reason.
        /// </summary>
        private double[] HighData
        {
            get
            {
                if (_highData == null)
                    _ = Data;
                return _highData;
            }
        }

        private class HighSeriesDataProvider : ISeriesDataProvider
        {
            private readonly PointAndFigureDataAdapter _owner;

            public HighSeriesDataProvider(PointAndFigureDataAdapter owner)
            {
                _owner = owner;
            }

            public int Count => _owner.HighData.Length;

            public double this[int index] => _owner.HighData[index];

            public int DataGeneration => 0;

            public bool IsEmpty(int index) => false;

            public bool IsDateTime => false;
        }
    }

    /// <summary>
    /// Data label view over a report-model label; the style and value are evaluated on first access
    /// and cached for the life of the object.
    /// </summary>
    internal sealed class DataLabelImpl : IDataLabel
    {
        private readonly PageReportModel.DataLabel _dataLabel;
        private readonly Expressions.IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private IStyle _style;
        private string _value;

        public DataLabelImpl(PageReportModel.DataLabel dataLabel, Expressions.IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            // The style factory is not checked here; it is first used when Style is read.
            if (dataLabel == null)
                throw new System.ArgumentNullException("dataLabel");
            if (expressionEvaluator == null)
                throw new System.ArgumentNullException("expressionEvaluator");

            _dataLabel = dataLabel;
            _expressionEvaluator = expressionEvaluator;
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        public bool Visible
        {
            get
            {
                return _dataLabel.Visible;
            }
        }

        public IStyle Style
        {
            get
            {
                // The evaluator is created once from the model style and reused on later reads.
                return _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_dataLabel.Style, _expressionEvaluator));
            }
        }

        public string Value
        {
            get
            {
                // An empty result is cached too, since it is non-null, so the expression is
                // evaluated at most once.
                return _value ?? (_value = EvaluateExpressionAsString(_dataLabel.Value));
            }
        }

        public Position Position
        {
            get
            {
                // Converted by numeric value, so the model enum and Position must share values.
                return (Position)_dataLabel.Position;
            }
        }

        public int? Rotation
        {
            get
            {
                return _dataLabel.Rotation;
            }
        }

        /// <summary>
        /// A null result becomes an empty string, which DataPointLabelProvider treats as no
        /// explicit label.
        /// </summary>
        private string EvaluateExpressionAsString(GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo expression)
        {
            object val = _expressionEvaluator.Evaluate(expression);
            if (val == null)
                return string.Empty;
            return val.ToString();
        }
    }
}
