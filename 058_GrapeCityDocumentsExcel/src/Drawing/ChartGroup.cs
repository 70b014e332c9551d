/*
 * Keeps the group-level settings for the series of one chart that share an axis group and a chart
 * group kind. These cover gap width, overlap, pie splitting, doughnut hole size, drop, high-low
 * and series lines, up/down bars, varied colors and histogram bins. Membership is not stored:
 * GetSeries filters the chart's series collection on each enumeration, so a series joins or leaves
 * the group as its axis group or effective chart type changes. The constructor caches the chart's
 * first histogram series and then runs ApplyChartTypeDefaults, which derives defaults from the
 * chart's ChartKind. LoadFromModel can later overwrite these from a loaded model, picking the
 * model element that matches this group's kind and axis group. Public setters ignore out-of-range
 * values, while the loaders often write the backing fields directly.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// When a Has flag is true, its line or bar object is non-null, so the loaders can set the flag
    /// and call Apply straight after. ApplyChartTypeDefaults establishes this and the Has setters
    /// keep it. The setters do not drop an object when its flag turns false; the public getters
    /// hide it by returning null instead.
    /// </summary>
    internal class ChartGroup : ChartObjectHolder
    {
        /// <summary>
        /// Owning chart; it supplies the series collection that GetSeries filters, the ChartKind
        /// used for defaults, and the change notifications.
        /// </summary>
        ChartObject _chart;
        ChartGroupKind _chartGroupType;
        AxisGroup _axisGroup;

        /// <summary>
        /// Starts at 75 and is not reset by ApplyChartTypeDefaults; only the GapDepth setter,
        /// limited to 5 to 200, changes it.
        /// </summary>
        int _gapDepth = 75;
        ChartSplitType _splitType;
        /// <summary>
        /// The initial 2 equals the SplitByPosition default that the SplitType setter assigns.
        /// </summary>
        int _splitValue = 2;
        ChartLines _seriesLines;
        ChartLines _hiLoLines;
        ChartLines _dropLines;
        ChartUpDownBars _upBars;
        ChartUpDownBars _downBars;
        /// <summary>
        /// Always overwritten in the constructor by ApplyChartTypeDefaults, with 50 or 75.
        /// </summary>
        int _doughnutHoleSize = 75;
        /// <summary>
        /// Backs UseAutomaticFill. The loaders write this field directly, so loading never recolors
        /// series the way the public setter does.
        /// </summary>
        bool _varyColorsByPoint;
        bool _hasDropLines;
        bool _hasHiLowLines;
        bool _hasSeriesLines;
        bool _hasUpDownBars;
        SizeRepresents _sizeRepresents;
        /// <summary>
        /// The 0 to 300 range is enforced only by the BubbleScale setter; the bubble loader stores
        /// the model value unchecked.
        /// </summary>
        int _bubbleScale = 100;
        /// <summary>
        /// The 0 to 360 range is enforced only by the FirstSliceAngle setter; ConvertFromFormatPie
        /// assigns the model value as is.
        /// </summary>
        int _firstSliceAgle = 0;
        /// <summary>
        /// Set per group kind by ApplyChartTypeDefaults, together with _overlap; for example, a
        /// non-stacked column group gets 150 and -27.
        /// </summary>
        int _gapWidth;
        int _overlap;
        /// <summary>
        /// First series of the whole chart, on any axis group, whose ChartType is Histogram, or
        /// null if there is none.
        /// </summary>
        private ChartSeries _histogramSeries;

        /// <summary>
        /// Field order matters here: ApplyChartTypeDefaults calls ContainsNonStandardSeries, which
        /// enumerates GetSeries and so needs _chart, _axisGroup and _chartGroupType already
        /// assigned.
        /// </summary>
        public ChartGroup(ChartObject chart, ChartGroupKind chartGroupType, AxisGroup axisGroup)
        {
            _chart = chart;
            _chartGroupType = chartGroupType;
            _axisGroup = axisGroup;
            // Looked up once only, so a histogram series added after construction is not seen by
            // the histogram properties.
            _histogramSeries = FindHistogramSeries();
            ApplyChartTypeDefaults();
        }

        /// <summary>
        /// Get or sets attached object from external code。
        /// </summary>
        public object Extension
        {
            // Stored in tag and returned unchanged; the group itself never interprets it.
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        /// <summary>
        /// Gets the AxisGroup of the ChartSeriesGroup is attached to.
        /// </summary>
        public AxisGroup AxisGroup
        {
            get
            {
                return _axisGroup;
            }
            set
            {
                // Moving the group moves every member series, with updates suspended so the chart
                // gets one change for "AxisGroup" instead of one per series. The series are
                // collected before _axisGroup is changed, so they are matched by the old axis group.
                if (value != _axisGroup)
                {
                    // ToList is required because GetSeries is lazy. Enumerated after _axisGroup
                    // changes, it would match series by the new axis group. Setting each series'
                    // AxisGroup during enumeration would also change what the filter sees.
                    var series = GetSeries().ToList();
                    _axisGroup = value;
                    _chart.SuspendUpdates();
                    foreach (var item in series)
                    {
                        item.AxisGroup = value;
                    }
                    // Only the object kind and property name are reported here, with no sender;
                    // the SplitType and SplitValue setters pass the group itself to HandleChange.
                    _chart.ResumeUpdates(ChartObjectKind.ChartGroup, null, "AxisGroup");
                }
            }
        }

        /// <summary>
        /// Gets or sets the bubble scale of the chart group.
        /// </summary>
        public int BubbleScale
        {
            get
            {
                return _bubbleScale;
            }
            set
            {
                if (value != _bubbleScale)
                {
                    // Values outside 0 to 300 are dropped without error: setting 350 leaves the
                    // previous scale, while 300 is accepted. No change is reported to the chart.
                    if (value >= 0 && value <= 300)
                    {
                        _bubbleScale = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the doughnut hole size of the chart group.
        /// </summary>
        public int DoughnutHoleSize
        {
            get
            {
                return _doughnutHoleSize;
            }
            set
            {
                if (value != _doughnutHoleSize)
                {
                    // Accepts 10 to 90 inclusive; 5 or 95 leave the current size unchanged.
                    if (value >= 10 && value <= 90)
                    {
                        _doughnutHoleSize = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the first-slice angle of the chart group.
        /// </summary>
        public int FirstSliceAngle
        {
            get
            {
                return _firstSliceAgle;
            }
            set
            {
                if (value != _firstSliceAgle)
                {
                    // Both ends are inclusive, so 0 and 360 are both stored; 361 or -1 are
                    // ignored.
                    if (value >= 0 && value <= 360)
                    {
                        _firstSliceAgle = value;
                    }
                }
            }
        }

        /// <summary>
        /// Limited to 0 to 500 in the setter; -1 or 600 leave the old value. ApplyChartTypeDefaults
        /// and ConvertDefaultProperties write _gapWidth directly instead.
        /// </summary>
        public int GapWidth
        {
            get
            {
                return _gapWidth;
            }
            set
            {
                if (value != _gapWidth)
                {
                    if (value >= 0 && value <= 500)
                    {
                        _gapWidth = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the chart group has DropLines.
        /// </summary>
        public bool HasDropLines
        {
            get
            {
                return _hasDropLines;
            }
            set
            {
                // Turning the flag on creates the ChartLines only once. Turning it off keeps the
                // object and its formatting, so switching back on restores it. The loaders rely on
                // this creation before calling _dropLines.Apply.
                if (value != _hasDropLines)
                {
                    _hasDropLines = value;
                    if (value && _dropLines == null)
                    {
                        _dropLines = new ChartLines(this, ChartLineKind.DropLines);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the chart group has HiLowLines.
        /// </summary>
        public bool HasHiLoLines
        {
            get
            {
                return _hasHiLowLines;
            }
            set
            {
                if (value != _hasHiLowLines)
                {
                    // Same pattern as drop lines: the high-low line object is created on the first
                    // switch to true and then reused.
                    _hasHiLowLines = value;
                    if (value && _hiLoLines == null)
                    {
                        _hiLoLines = new ChartLines(this, ChartLineKind.HiLoLines);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the chart group has SeriesLines.
        /// </summary>
        public bool HasSeriesLines
        {
            get
            {
                return _hasSeriesLines;
            }
            set
            {
                if (value != _hasSeriesLines)
                {
                    // Creates _seriesLines on the first switch to true; the bar and pie loaders
                    // set this flag before applying series-line formatting.
                    _hasSeriesLines = value;
                    if (value && _seriesLines == null)
                    {
                        _seriesLines = new ChartLines(this, ChartLineKind.SeriesLines);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the chart group has UpDownBars.
        /// </summary>
        public bool HasUpDownBars
        {
            get
            {
                return _hasUpDownBars;
            }
            set
            {
                if (value != _hasUpDownBars)
                {
                    _hasUpDownBars = value;
                    // Up and down bars are created together under one flag, so UpBars and DownBars
                    // are either both null or both set.
                    if (value && _upBars == null)
                    {
                        _upBars = new ChartUpDownBars(this, ChartBarKind.Up);
                    }
                    if (value && _downBars == null)
                    {
                        _downBars = new ChartUpDownBars(this, ChartBarKind.Down);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the overlap value of the chart group.
        /// </summary>
        public int Overlap
        {
            get
            {
                return _overlap;
            }
            set
            {
                if (value != _overlap)
                {
                    // A loaded Items value outside -100 to 100 is ignored here, leaving the
                    // overlap from ApplyChartTypeDefaults.
                    if (value >= -100 && value <= 100)
                    {
                        _overlap = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the owner Chart of this ChartGroup.
        /// </summary>
        public ChartObject ParentChart
        {
            get
            {
                return _chart;
            }
        }

        /// <summary>
        /// Settable from 5 to 200; it stays 75 until changed, because neither the defaults nor the
        /// constructor reset it.
        /// </summary>
        public int GapDepth
        {
            get
            {
                return _gapDepth;
            }
            set
            {
                if (value != _gapDepth)
                {
                    if (value >= 5 && value <= 200)
                    {
                        _gapDepth = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null while the flag is off, even though _seriesLines may still hold an object
        /// from earlier.
        /// </summary>
        public ChartLines SeriesLines
        {
            get
            {
                if (!HasSeriesLines)
                    return null;
                return _seriesLines;
            }
        }

        public ChartLines HiLoLines
        {
            get
            {
                if (!HasHiLoLines)
                    return null;
                return _hiLoLines;
            }
        }

        public ChartLines DropLines
        {
            get
            {
                if (!HasDropLines)
                    return null;
                return _dropLines;
            }
        }

        /// <summary>
        /// Plain auto-property filled by the bubble loader; ApplyChartTypeDefaults does not reset
        /// it.
        /// </summary>
        public bool IsBubble3D { get; set; }

        public SizeRepresents BubbleSizeRepresents
        {
            // Unlike the numeric settings, this has no range or change check and writes straight
            // to the field.
            get { return _sizeRepresents; }
            set { _sizeRepresents = value; }
        }

        public ChartSplitType SplitType
        {
            get
            {
                return _splitType;
            }
            set
            {
                if (value != _splitType)
                {
                    _splitType = value;
                    // Each new split type resets SplitValue to that type's default: position 2,
                    // value 50, percent 10. A custom split keeps the previous value. For example,
                    // switching from SplitByPosition to SplitByPercentValue turns 2 into 10.
                    switch (_splitType)
                    {
                        case ChartSplitType.SplitByPosition:
                            _splitValue = 2;
                            break;
                        case ChartSplitType.SplitByValue:
                            _splitValue = 50;
                            break;
                        case ChartSplitType.SplitByPercentValue:
                            _splitValue = 10;
                            break;
                        case ChartSplitType.SplitByCustomSplit:
                            break;
                    }
                    // Reported after _splitValue is reset, so the handler already sees both new
                    // values; the reset itself raises no separate SplitValue notification.
                    _chart.HandleChange(ChartObjectKind.ChartGroup, this, "SplitType", null, null);
                }
            }
        }

        public int SplitValue
        {
            get
            {
                return _splitValue;
            }
            set
            {
                // No range check: any differing value is stored and reported. The pie loader
                // writes _splitValue directly, so loading raises no notification.
                if (value != _splitValue)
                {
                    _splitValue = value;
                    _chart.HandleChange(ChartObjectKind.ChartGroup, this, "SplitValue", null, null);
                }
            }
        }

        public ChartUpDownBars UpBars
        {
            get
            {
                if (!HasUpDownBars)
                    return null;
                return _upBars;
            }
        }

        public ChartUpDownBars DownBars
        {
            get
            {
                // Both bar getters test the same shared flag.
                if (!HasUpDownBars)
                    return null;
                return _downBars;
            }
        }

        /// <summary>
        /// Gets or sets whether vary colors for ChartSeriesGroup.
        /// </summary>
        public bool UseAutomaticFill
        {
            get
            {
                return _varyColorsByPoint;
            }
            set
            {
                if (value != _varyColorsByPoint)
                {
                    _varyColorsByPoint = value;
                    // Only switching on touches the series: each member of a non-line type gets an
                    // automatic fill color, and each line-like member gets an automatic line
                    // color. Switching off leaves the series colors as they are.
                    if (value)
                    {
                        foreach (var aSeries in GetSeries())
                        {
                            if (ChartTypeHelper.IsNonLineType(aSeries.EffectiveChartType))
                            {
                                if (aSeries.ChartFormat.Fill.Color.ColorType != SolidColorType.Automatic)
                                    aSeries.ChartFormat.Fill.Color.ColorType = SolidColorType.Automatic;
                            }
                            else if (ChartTypeHelper.IsLineLikeType(aSeries.EffectiveChartType) && !ChartTypeHelper.IsStockType(_chart.ChartKind))
                            {
                                if (aSeries.ChartFormat.Line.Color.ColorType != SolidColorType.Automatic)
                                    aSeries.ChartFormat.Line.Color.ColorType = SolidColorType.Automatic;
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable<ChartSeries> Series
        {
            get
            {
                // Lazy and recomputed on every enumeration, like GetSeries.
                return GetSeries();
            }
        }

        #region Histogram
        /// <summary>
        /// Each histogram property forwards to the cached _histogramSeries. Without one, the
        /// getters return a fixed fallback (automatic bins, 0 or false) and the setters do nothing.
        /// Setters write only when the value differs.
        /// </summary>
        public BinsType HistogramBinsType
        {
            get
            {
                if (_histogramSeries != null)
                {
                    return _histogramSeries.Bins;
                }
                return BinsType.BinsTypeAutomatic;
            }
            set
            {
                if (_histogramSeries != null && _histogramSeries.Bins != value)
                {
                    _histogramSeries.Bins = value;
                }
            }
        }
        /// <summary>
        /// Reads and writes BinCount of the histogram series; 0 when there is none.
        /// </summary>
        public long HistogramBinCount
        {
            get
            {
                if (_histogramSeries != null)
                {
                    return _histogramSeries.BinCount;
                }
                return 0;
            }
            set
            {
                if (_histogramSeries != null && _histogramSeries.BinCount != value)
                {
                    _histogramSeries.BinCount = value;
                }
            }
        }
        /// <summary>
        /// Maps to IsUpperBoundAutoValue of the histogram series.
        /// </summary>
        public bool HistogramAutoBinCount
        {
            get
            {
                if (_histogramSeries != null)
                {
                    return _histogramSeries.IsUpperBoundAutoValue;
                }
                return false;
            }
            set
            {
                if (_histogramSeries != null && _histogramSeries.IsUpperBoundAutoValue != value)
                {
                    _histogramSeries.IsUpperBoundAutoValue = value;
                }
            }
        }
        /// <summary>
        /// Maps to UpperBound of the histogram series.
        /// </summary>
        public double HistogramBinWidth
        {
            get
            {
                if (_histogramSeries != null)
                {
                    return _histogramSeries.UpperBound;
                }
                return 0;
            }
            set
            {
                if (_histogramSeries != null && _histogramSeries.UpperBound != value)
                {
                    _histogramSeries.UpperBound = value;
                }
            }
        }
        /// <summary>
        /// Maps to IsLowerBoundAutoValue of the histogram series.
        /// </summary>
        public bool HistogramOverflow
        {
            get
            {
                if (_histogramSeries != null)
                {
                    return _histogramSeries.IsLowerBoundAutoValue;
                }
                return false;
            }
            set
            {
                if (_histogramSeries != null && _histogramSeries.IsLowerBoundAutoValue != value)
                {
                    _histogramSeries.IsLowerBoundAutoValue = value;
                }
            }
        }
        /// <summary>
        /// Maps to LowerBound of the histogram series.
        /// </summary>
        public double HistogramUnderflowValue
        {
            get
            {
                if (_histogramSeries != null)
                {
                    return _histogramSeries.LowerBound;
                }
                return 0;
            }
            set
            {
                if (_histogramSeries != null && _histogramSeries.LowerBound != value)
                {
                    _histogramSeries.LowerBound = value;
                }
            }
        }
        /// <summary>
        /// Maps to BinSize of the histogram series.
        /// </summary>
        public double HistogramOverflowValue
        {
            get
            {
                if (_histogramSeries != null)
                {
                    return _histogramSeries.BinSize;
                }
                return 0;
            }
            set
            {
                if (_histogramSeries != null && _histogramSeries.BinSize != value)
                {
                    _histogramSeries.BinSize = value;
                }
            }
        }
        #endregion

        public override bool Equals(object obj)
        {
            // Two groups are equal when their axis group and group kind match; the owning chart is
            // not part of the comparison.
            ChartGroup other = obj as ChartGroup;
            if (other == null)
                return false;
            return other.AxisGroup == _axisGroup && other._chartGroupType == _chartGroupType;
        }

        public override int GetHashCode()
        {
            int chartHash = EqualityComparer<ChartObject>.Default.GetHashCode(_chart);
            int typeHash = EqualityComparer<ChartGroupKind>.Default.GetHashCode(_chartGroupType);
            // << binds tighter than ^, so the kind hash is shifted 13 bits before mixing. With
            // chartHash 5 and typeHash 1, the result is 5 ^ 8192 = 8197.
            return chartHash ^ typeHash << 13;
        }

        /// <summary>
        /// Iterator: nothing runs until enumerated, and each pass rescans every series of the
        /// chart. It keeps those on this axis group whose effective chart type maps to this group
        /// kind. Callers that change those properties while iterating must copy the result first.
        /// </summary>
        internal IEnumerable<ChartSeries> GetSeries()
        {
            foreach (var aSeries in _chart.SeriesCollection.GetAllSeries())
            {
                if (aSeries.AxisGroup == _axisGroup && ChartTypeHelper.GetChartGroup(aSeries.EffectiveChartType) == _chartGroupType)
                    yield return aSeries;
            }
        }

        private ChartSeries FindHistogramSeries()
        {
            // Checks ChartType rather than EffectiveChartType and ignores axis groups, returning
            // the first match in enumerator order. The using block disposes the enumerator on the
            // early return too.
            using (var enumerator = _chart.SeriesCollection.GetSeriesEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ChartSeries series = enumerator.Current;
                    if (series.ChartType == ChartType.Histogram)
                        return series;
                }
            }
            return null;
        }

        private object tag;

        #region internal

        public bool HasMarkers
        {
            get
            {
                // Scans every series of the chart, not only this group's members; true at the
                // first marker symbol other than None, false for a chart without series.
                using (var enumerator = _chart.SeriesCollection.GetSeriesEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.Current.MarkerSymbol != MarkerStyle.None)
                            return true;
                    }
                }
                return false;
            }
        }

        internal int SeriesCount
        {
            // Materializes GetSeries, so each read scans the chart's whole series collection;
            // ChartGroupCollection reads this on every visibility check.
            get { return GetSeries().ToList<ChartSeries>().Count; }
        }

        public ChartGroupKind GroupType
        {
            get { return _chartGroupType; }
        }

        internal bool ContainsNonStandardSeries()
        {
            // True as soon as any member series has a stacked effective chart type; a group
            // without series gives false.
            foreach (var item in GetSeries())
            {
                if (ChartTypeHelper.IsStackedType(item.EffectiveChartType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the series lines, high-low lines and up/down bars with new objects or null, so
        /// formatting applied to them earlier is discarded. Drop lines, gap depth, split settings,
        /// first slice angle and bubble settings are left untouched.
        /// </summary>
        internal void ApplyChartTypeDefaults()
        {
            ChartType chartType = _chart.ChartKind;
            switch (_chartGroupType)
            {
                case ChartGroupKind.BarGroup:
                    // A stacked chart kind, or any stacked member series, gives gap 150 and
                    // overlap 100; otherwise a flat bar group gets gap 182 and overlap 0.
                    if (ChartTypeHelper.IsStackedType(chartType) || ContainsNonStandardSeries())
                    {
                        _gapWidth = 150;
                        _overlap = 100;
                    }
                    else
                    {
                        _gapWidth = 182;
                        _overlap = 0;
                    }
                    break;
                case ChartGroupKind.Bar3DGroup:
                case ChartGroupKind.Column3DGroup:
                case ChartGroupKind.ColumnGroup:
                    // Same stacked test as for bars; non-stacked 3-D bar, 3-D column and column
                    // groups get gap 150 and overlap -27.
                    if (ChartTypeHelper.IsStackedType(chartType) || ContainsNonStandardSeries())
                    {
                        _gapWidth = 150;
                        _overlap = 100;
                    }
                    else
                    {
                        _gapWidth = 150;
                        _overlap = -27;
                    }
                    break;
                case ChartGroupKind.LineGroup:
                    // Only the gap width is set; overlap keeps its current value, which is 0 on a
                    // new group.
                    _gapWidth = 150;
                    break;
                case ChartGroupKind.PieGroup:
                    // Pie-type chart kinds get gap 100 here.
                    if (ChartTypeHelper.IsOfPieType(chartType))
                    {
                        _gapWidth = 100;
                        _hasSeriesLines = true;
                    }
                    else
                        _hasSeriesLines = false;
                    break;
                case ChartGroupKind.OtherGroup:
                    // Tested in order: funnel 6, waterfall 50, histogram or Pareto 0, any other
                    // kind 100.
                    if (ChartTypeHelper.IsFunnel(chartType))
                        _gapWidth = 6;
                    else if (ChartTypeHelper.IsWaterfall(chartType))
                        _gapWidth = 50;
                    else if (ChartTypeHelper.IsHistogram(chartType) || ChartTypeHelper.IsPareto(chartType))
                        _gapWidth = 0;
                    else
                        _gapWidth = 100;
                    break;
                default:
                    break;
            }

            // Runs for every group kind: the hole is 50 only for kinds that are both doughnut and
            // exploded, and 75 otherwise.
            if (ChartTypeHelper.IsDoughnutType(chartType) && ChartTypeHelper.IsExplodedPieType(chartType))
                _doughnutHoleSize = 50;
            else
                _doughnutHoleSize = 75;
            // These assignments run for every group kind and fix the final state. Series lines
            // exist only for pie split kinds, high-low lines only for stock kinds, and up/down
            // bars only for kinds with an open price.
            _hasSeriesLines = ChartTypeHelper.IsPieSplitType(chartType);
            _seriesLines = _hasSeriesLines ? new ChartLines(this, ChartLineKind.SeriesLines) : null;
            _hasHiLowLines = ChartTypeHelper.IsStockChartType(chartType);
            _hiLoLines = _hasHiLowLines ? new ChartLines(this, ChartLineKind.HiLoLines) : null;
            _hasUpDownBars = ChartTypeHelper.HasOpenPrice(chartType);
            _upBars = _hasUpDownBars ? new ChartUpDownBars(this, ChartBarKind.Up) : null;
            _downBars = _hasUpDownBars ? new ChartUpDownBars(this, ChartBarKind.Down) : null;
            // Varied colors start on only for pie, 3-D pie and doughnut groups.
            _varyColorsByPoint = _chartGroupType == ChartGroupKind.PieGroup || _chartGroupType == ChartGroupKind.Pie3DGroup || _chartGroupType == ChartGroupKind.DoughnutGroup;
        }

        internal void LoadFromModel(ObjectContainer model, WorkbookContext3 context)
        {
            // Values the model lacks keep the defaults set in the constructor. XY groups read
            // scatter data and then bubble data, so a set bubble value wins for varied colors. Pie
            // groups read both pie elements, and the second may overwrite varied colors and first
            // slice angle.
            switch (_chartGroupType)
            {
                case ChartGroupKind.Area3DGroup:
                    ConvertFromFormatArea3DDataToChartGroup(model, context);
                    break;
                case ChartGroupKind.AreaGroup:
                    ConvertFromFormatAreaDataToChartGroup(model, context);
                    break;
                case ChartGroupKind.Bar3DGroup:
                    ConvertFromFormatBar3DDataToChartGroup(model);
                    break;
                case ChartGroupKind.BarGroup:
                    ConvertFromFormatBarDataToChartGroup(model, true, context);
                    break;
                case ChartGroupKind.Column3DGroup:
                    ConvertFromFormatBar3DDataToChartGroup(model);
                    break;
                case ChartGroupKind.ColumnGroup:
                    ConvertFromFormatBarDataToChartGroup(model, false, context);
                    break;
                case ChartGroupKind.DoughnutGroup:
                    ConvertFromFormatDonutDataToChartGroup(model);
                    break;
                case ChartGroupKind.Line3DGroup:
                    ConvertFromFormat3DChartDataToChartGroup(model, context);
                    break;
                case ChartGroupKind.LineGroup:
                    if (ChartTypeHelper.IsStockType(_chart.ChartKind))
                    {
                        ConvertFromFormatStockDataToChartGroup(model, context);
                        // Passes false for isBarChart, so only column-direction elements, or those
                        // with no direction, are considered for stock charts.
                        ConvertFromFormatBarDataToChartGroup(model, false, context);
                    }
                    else
                        ConvertFromFormatLineDataToChartGroup(model, context);
                    break;
                case ChartGroupKind.Pie3DGroup:
                    ConvertFromFormatPie3DDataToChartGroup(model);
                    break;
                case ChartGroupKind.PieGroup:
                    ConvertFromFormatPieChartDataToChartGroup(model);
                    ConvertFromFormatPieDataToChartGroup(model, context);
                    break;
                case ChartGroupKind.RadarGroup:
                    ConvertALLFormatRadarDataToChartGroup(model);
                    break;
                case ChartGroupKind.XYGroup:
                    ConvertFromFormatScatterDataToChartGroup(model);
                    ConvertFromFormatBubbleDataToChartGroup(model);
                    break;
                case ChartGroupKind.OtherGroup:
                    ConvertDefaultProperties(model);
                    break;
            }
        }

        /// <summary>
        /// Uses only the first matching element. Overlap goes through its setter, so a value
        /// outside -100 to 100 keeps the current overlap, and missing Items set 0. Series lines are
        /// switched on before Apply so that _seriesLines exists.
        /// </summary>
        void ConvertFromFormatBarDataToChartGroup(ObjectContainer model, bool isBarChart, WorkbookContext3 context)
        {
            List<PlotAreaElement> bars = PickBarChartGroups(model, _axisGroup, isBarChart);
            if (bars.Count > 0)
            {
                PlotAreaElement bar = bars[0];
                Convert(bar);
                if (bar.Items != null)
                    Overlap = bar.Items.Value;
                else
                    Overlap = 0;
                if (bar.Insets != null && bar.Insets.Count > 0)
                {
                    HasSeriesLines = true;
                    _seriesLines.Apply(bar.Insets[0], context);
                }
                else
                    HasSeriesLines = false;
            }
        }

        void Convert(ChartAreaElement element)
        {
            // GapWidth passes through the 0 to 500 check. Varied colors are taken only when the
            // element is present and marked set; otherwise the current value stays.
            if (element.Caption != null)
                GapWidth = element.Caption.Value;
            if (element.Text != null && element.Text.IsSet)
                _varyColorsByPoint = element.Text.Value;
        }

        /// <summary>
        /// A bar group requires an explicit bar direction, while an element without a direction
        /// counts as a column. An element therefore never lands in both a bar and a column group,
        /// and one with another direction lands in neither.
        /// </summary>
        private List<PlotAreaElement> PickBarChartGroups(ObjectContainer model, AxisGroup group, bool isBarChart)
        {
            List<PlotAreaElement> groups = PickFormatChartGroupFromFormatModelChartGroups<PlotAreaElement>(model, group);
            List<PlotAreaElement> result = new List<PlotAreaElement>();
            foreach (PlotAreaElement item in groups)
            {
                if (isBarChart)
                {
                    if (item.Sizing != null && item.Sizing.Sizing == BarDirection.bar)
                        result.Add(item);
                }
                else if (item.Sizing == null || item.Sizing.Sizing == BarDirection.col)
                    result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Flags are set to true before Apply so the objects exist. Up bars take the Insets border
        /// element and down bars its shadow element.
        /// </summary>
        void ConvertFromFormatLineDataToChartGroup(ObjectContainer model, WorkbookContext3 context)
        {
            List<ChartAxisElement> lines = PickFormatChartGroupFromFormatModelChartGroups<ChartAxisElement>(model, _axisGroup);
            if (lines.Count > 0)
            {
                ChartAxisElement line = lines[0];
                ConvertFromFormatLine(line, context);
                if (line.Items != null)
                {
                    HasHiLoLines = true;
                    _hiLoLines.Apply(line.Items, context);
                }
                else
                    HasHiLoLines = false;
                if (line.Insets != null)
                {
                    HasUpDownBars = true;
                    _upBars.Apply(line.Insets.Border, context);
                    _downBars.Apply(line.Insets.Shadow, context);
                }
                else
                    HasUpDownBars = false;
            }
        }

        /// <summary>
        /// Shared by 2-D and 3-D line loading. Varied colors change only when Offset is present and
        /// set; Options present turns drop lines on and formats them, absent turns them off.
        /// </summary>
        void ConvertFromFormatLine(ChartElement element, WorkbookContext3 context)
        {
            if (element.Offset != null && element.Offset.IsSet)
                _varyColorsByPoint = element.Offset.Value;
            if (element.Options != null)
            {
                HasDropLines = true;
                _dropLines.Apply(element.Options, context);
            }
            else
                HasDropLines = false;
        }

        /// <summary>
        /// Each optional part toggles its own flag: Options drives drop lines, Layout high-low
        /// lines, and Frame up/down bars. Frame.Fill also supplies the gap width, through the 0 to
        /// 500 check.
        /// </summary>
        void ConvertFromFormatStockDataToChartGroup(ObjectContainer model, WorkbookContext3 context)
        {
            List<LegendElement> formatStocks = PickFormatChartGroupFromFormatModelChartGroups<LegendElement>(model, _axisGroup);
            if (formatStocks.Count > 0)
            {
                LegendElement formatStock = formatStocks[0];
                if (formatStock.Options != null)
                {
                    HasDropLines = true;
                    _dropLines.Apply(formatStock.Options, context);
                }
                else
                    HasDropLines = false;
                if (formatStock.Layout != null)
                {
                    HasHiLoLines = true;
                    _hiLoLines.Apply(formatStock.Layout, context);
                }
                else
                    HasHiLoLines = false;
                if (formatStock.Frame != null)
                {
                    HasUpDownBars = true;
                    _upBars.Apply(formatStock.Frame.Border, context);
                    _downBars.Apply(formatStock.Frame.Shadow, context);
                    if (formatStock.Frame.Fill != null)
                        GapWidth = formatStock.Frame.Fill.Value;
                }
                else
                    HasUpDownBars = false;
            }
        }

        /// <summary>
        /// Only varied colors are read for scatter groups, and only when the value is marked set.
        /// </summary>
        void ConvertFromFormatScatterDataToChartGroup(ObjectContainer model)
        {
            List<DataPointElement> scatters = PickFormatChartGroupFromFormatModelChartGroups<DataPointElement>(model, _axisGroup);
            if (scatters.Count > 0)
            {
                DataPointElement scatter = scatters[0];
                if (scatter.Text != null && scatter.Text.IsSet)
                    _varyColorsByPoint = scatter.Text.Value;
            }
        }

        /// <summary>
        /// Stops at the first link with Visibility and Lock both 0. If that link is not a
        /// ShapeModel, the as cast yields null and the gap width stays, even when a later link
        /// would match. The value bypasses the setter's range check.
        /// </summary>
        void ConvertDefaultProperties(ObjectContainer model)
        {
            ShapeModel defaultProperties = null;
            foreach (SeriesFormatDetail aItem in model.Links)
            {
                if (aItem.Visibility == 0 && aItem.Lock == 0)
                {
                    defaultProperties = aItem as ShapeModel;
                    break;
                }
            }
            if (defaultProperties != null)
                _gapWidth = defaultProperties.Fill2.Value;
        }

        /// <summary>
        /// The bubble scale is truncated to int and stored without the 0 to 300 check. 3-D bubbles
        /// and size representation change only when their elements exist.
        /// </summary>
        void ConvertFromFormatBubbleDataToChartGroup(ObjectContainer model)
        {
            List<AxisElement> bubbles = PickFormatChartGroupFromFormatModelChartGroups<AxisElement>(model, _axisGroup);
            if (bubbles.Count > 0)
            {
                AxisElement bubble = bubbles[0];
                if (bubble.Items != null && bubble.Items.IsSet)
                    _varyColorsByPoint = bubble.Items.Value;
                if (bubble.Gradient != null)
                    _bubbleScale = (int)bubble.Gradient.Value;
                if (bubble.Offset != null)
                    IsBubble3D = bubble.Offset.Value;
                if (bubble.Bounds != null)
                    BubbleSizeRepresents = ChartTypeHelper.FromModelSizeRepresents(bubble.Bounds.Area);
            }
        }

        /// <summary>
        /// The primary group takes Textboxes[0]. The secondary group takes Textboxes[1] when the
        /// first chart group in Connectors is a SeriesLineElement, and Textboxes[0] otherwise. A
        /// missing index leaves pie null, and nothing changes.
        /// </summary>
        void ConvertFromFormatPieChartDataToChartGroup(ObjectContainer model)
        {
            SeriesLineElement pie = null;
            if (_axisGroup == AxisGroup.Primary)
            {
                if (model.Textboxes.Length > 0)
                    pie = model.Textboxes[0];
            }
            else
            {
                if (ChartTypeHelper.GetFirstChartGroup(model.Connectors) is SeriesLineElement)
                {
                    if (model.Textboxes.Length > 1)
                        pie = model.Textboxes[1];
                }
                else
                {
                    if (model.Textboxes.Length > 0)
                        pie = model.Textboxes[0];
                }
            }
            if (pie != null)
                ConvertFromFormatPie(pie);
        }

        /// <summary>
        /// Same index choice over Buttons, keyed on SeriesDetailElement. Split type and value go
        /// straight to the fields, which skips the SplitType setter's reset to defaults and its
        /// notification, so the loaded split value survives.
        /// </summary>
        void ConvertFromFormatPieDataToChartGroup(ObjectContainer model, WorkbookContext3 context)
        {
            SeriesDetailElement pie = null;
            if (_axisGroup == AxisGroup.Primary)
            {
                if (model.Buttons.Length > 0)
                    pie = model.Buttons[0];
            }
            else
            {
                if (ChartTypeHelper.GetFirstChartGroup(model.Connectors) is SeriesDetailElement)
                {
                    if (model.Buttons.Length > 1)
                        pie = model.Buttons[1];
                }
                else
                {
                    if (model.Buttons.Length > 0)
                        pie = model.Buttons[0];
                }
            }

            if (pie != null)
            {
                ConvertFromFormatPie(pie);
                if (pie.Legend != null && pie.Legend.Count > 0)
                {
                    HasSeriesLines = true;
                    _seriesLines.Apply(pie.Legend[0], context);
                }
                else
                    HasSeriesLines = false;
                // GapDepth and GapWidth go through their setters, so values outside 5 to 200 and 0
                // to 500 keep the current ones.
                if (pie.Insets7 != null)
                    GapDepth = pie.Insets7.Value;
                if (pie.Insets != null)
                    GapWidth = pie.Insets.Value;
                if (pie.Scale != null)
                    _splitType = ChartTypeHelper.FromModelSplitType(pie.Scale.Mode);
                if (pie.Alignment != null)
                    _splitValue = (int)pie.Alignment.Number;

                // Custom split: each data point of each member series is put on the secondary plot
                // exactly when its Index is listed in Items7. A missing or empty list leaves the
                // points untouched. The other split types let each series apply its split itself.
                if (_splitType == ChartSplitType.SplitByCustomSplit)
                {
                    if (pie.Items7 != null && pie.Items7.Items != null && pie.Items7.Items.Count > 0)
                    {
                        foreach (var aSeries in GetSeries())
                        {
                            foreach (var aPoint in aSeries.DataPoints)
                            {
                                // Exists scans the listed indexes for every point, so n points
                                // against m listed entries cost n times m comparisons.
                                aPoint.SetSecondaryPlot(pie.Items7.Items.Exists(p => p.Index == aPoint.Index));
                            }
                        }
                    }
                }
                else
                {
                    foreach (var aSeries in GetSeries())
                    {
                        aSeries.ApplySplit();
                    }
                }
            }
        }

        /// <summary>
        /// Same index choice as for pie, over Slicers and keyed on SeriesNoteElement. The hole size
        /// goes through DoughnutHoleSize, so loaded values outside 10 to 90 keep the default.
        /// </summary>
        void ConvertFromFormatDonutDataToChartGroup(ObjectContainer model)
        {
            SeriesNoteElement donut = null;
            if (_axisGroup == AxisGroup.Primary)
            {
                if (model.Slicers.Length > 0)
                    donut = model.Slicers[0];
            }
            else
            {
                if (ChartTypeHelper.GetFirstChartGroup(model.Connectors) is SeriesNoteElement)
                {
                    if (model.Slicers.Length > 1)
                        donut = model.Slicers[1];
                }
                else
                {
                    if (model.Slicers.Length > 0)
                        donut = model.Slicers[0];
                }
            }
            if (donut != null)
            {
                ConvertFromFormatPie(donut);
                if (donut.Items != null)
                    DoughnutHoleSize = donut.Items.Value;
            }
        }

        /// <summary>
        /// Shared by 2-D pie, 3-D pie and doughnut elements. Fields are written directly, so a
        /// first slice angle outside 0 to 360 is stored as is.
        /// </summary>
        void ConvertFromFormatPie(ChartSeriesElement pie)
        {
            if (pie.Items != null)
                _varyColorsByPoint = pie.Items.Value;
            if (pie.Legend != null)
                _firstSliceAgle = pie.Legend.Value;
        }

        /// <summary>
        /// Takes varied colors from the first radar element for this axis group whenever Text is
        /// present.
        /// </summary>
        void ConvertALLFormatRadarDataToChartGroup(ObjectContainer model)
        {
            List<LineSeriesElement> radars = PickFormatChartGroupFromFormatModelChartGroups<LineSeriesElement>(model, _axisGroup);
            if (radars.Count > 0)
            {
                LineSeriesElement radar = radars[0];
                if (radar.Text != null)
                    _varyColorsByPoint = radar.Text.Value;
            }
        }

        void ConvertFromFormatAreaDataToChartGroup(ObjectContainer model, WorkbookContext3 context)
        {
            List<ShapeGroupWide> areas = PickFormatChartGroupFromFormatModelChartGroups<ShapeGroupWide>(model, _axisGroup);
            if (areas.Count > 0)
            {
                ShapeGroupWide area = areas[0];
                ConvertFromFormatArea(area, context);
            }
        }

        /// <summary>
        /// Varied colors come from Text when present. Options present turns drop lines on and
        /// formats them, absent turns them off.
        /// </summary>
        void ConvertFromFormatArea(ShapeGroupElement area, WorkbookContext3 context)
        {
            if (area.Text != null)
                _varyColorsByPoint = area.Text.Value;
            if (area.Options != null)
            {
                HasDropLines = true;
                _dropLines.Apply(area.Options, context);
            }
            else
                HasDropLines = false;
        }

        /// <summary>
        /// One model.Hyperlink element feeds 3-D area groups on either axis group, and its Items
        /// value goes to the chart's GapWidth rather than the group's.
        /// </summary>
        void ConvertFromFormatArea3DDataToChartGroup(ObjectContainer model, WorkbookContext3 context)
        {
            if (model.Hyperlink != null)
            {
                ShapeGroupCaption area3D = model.Hyperlink;
                ConvertFromFormatArea(area3D, context);
                if (area3D.Items != null)
                    _chart.GapWidth = area3D.Items.Value;
            }
        }

        /// <summary>
        /// Used for both 3-D bar and 3-D column groups. Convert sets this group's gap width and
        /// varied colors, Items becomes the chart-level GapWidth, and the bar shape is set on the
        /// chart.
        /// </summary>
        void ConvertFromFormatBar3DDataToChartGroup(ObjectContainer model)
        {
            if (model.Comment != null)
            {
                ValueAxisElement bar3D = model.Comment;
                Convert(bar3D);
                if (bar3D.Items != null)
                    _chart.GapWidth = bar3D.Items.Value;
                if (bar3D.Insets != null)
                    _chart.SetBarShape(ChartTypeHelper.FromModelBarShape(bar3D.Insets.Shape));
            }
        }

        /// <summary>
        /// model.Table supplies the line settings (varied colors and drop lines) and the
        /// chart-level GapWidth for 3-D line groups.
        /// </summary>
        void ConvertFromFormat3DChartDataToChartGroup(ObjectContainer model, WorkbookContext3 context)
        {
            if (model.Table != null)
            {
                ConvertFromFormatLine(model.Table, context);
                if (model.Table.Items != null)
                    _chart.GapWidth = model.Table.Items.Value;
            }
        }

        /// <summary>
        /// Only varied colors and first slice angle are read for 3-D pies, from model.Pivot.
        /// </summary>
        private void ConvertFromFormatPie3DDataToChartGroup(ObjectContainer model)
        {
            if (model.Pivot != null)
                ConvertFromFormatPie(model.Pivot);
        }

        /// <summary>
        /// Splits the model items of type T by axis. An element with any Items id among those from
        /// GetCategoryAxisIds goes to the primary list, and any id not among them adds it to the
        /// secondary list, so one element can appear in both. Example: with ids [10], an element
        /// with ids 10 and 20 is in both lists, and one with only 30 is only secondary.
        /// </summary>
        private List<T> PickFormatChartGroupFromFormatModelChartGroups<T>(ObjectContainer model, AxisGroup group) where T : ChartGroupBase
        {
            List<int> bars = ChartTypeHelper.GetCategoryAxisIds(model);
            List<T> lists = new List<T>();
            List<T> list2 = new List<T>();
            foreach (ChartGroupBase child in model.Items)
            {
                T item = child as T;
                if (item != null)
                {
                    foreach (IntValue f in item.Items)
                    {
                        if (!bars.Contains(f.Count))
                        {
                            // Contains keeps each element at most once per list, and order follows
                            // model.Items, so callers taking the first entry get the earliest
                            // match.
                            if (!list2.Contains(item))
                                list2.Add(item);
                        }
                        else if (!lists.Contains(item))
                        {
                            lists.Add(item);
                        }
                    }
                }
            }
            // Any axis group other than Primary receives the secondary list.
            if (group == AxisGroup.Primary)
                return lists;
            else
                return list2;
        }
        #endregion
    }
}
