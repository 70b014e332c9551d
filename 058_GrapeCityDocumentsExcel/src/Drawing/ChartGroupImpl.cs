/*
 * Adapts chart-group models to the public IChartGroup and IChartGroups interfaces. ChartGroupImpl
 * forwards each setting to the ChartGroup held in owner and hands out wrapped sub-objects (lines,
 * up/down bars, series and the parent chart) through GetOrCreateExtension. ChartGroupsImpl wraps a
 * ChartGroupCollection and AllChartGroupsImpl wraps a ChartLineCollection, and both produce a
 * ChartGroupImpl for each element on demand when indexed or enumerated. None of these classes keep
 * data beyond owner, so every read and write goes to the model object.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Each property reads or writes the ChartGroup in owner directly, with no range check in this
    /// wrapper; if owner holds another type, the as-cast yields null and any member access throws
    /// NullReferenceException.
    /// </summary>
    internal class ChartGroupImpl : ExtensionFactory, IChartGroup
    {
        ChartGroup ChartGroupObj
        {
            get => owner as ChartGroup;
            set => owner = value;
        }

        public AxisGroup AxisGroup
        {
            get => ChartGroupObj.AxisGroup;
            set => ChartGroupObj.AxisGroup = value;
        }

        public int BubbleScale
        {
            get => ChartGroupObj.BubbleScale;
            set => ChartGroupObj.BubbleScale = value;
        }

        public int DoughnutHoleSize
        {
            get => ChartGroupObj.DoughnutHoleSize;
            set => ChartGroupObj.DoughnutHoleSize = value;
        }

        public int FirstSliceAngle
        {
            get => ChartGroupObj.FirstSliceAngle;
            set => ChartGroupObj.FirstSliceAngle = value;
        }

        public int GapWidth 
        { 
            get => ChartGroupObj.GapWidth;
            set => ChartGroupObj.GapWidth = value;
        }

        public bool HasDropLines 
        { 
            get => ChartGroupObj.HasDropLines;
            set => ChartGroupObj.HasDropLines = value;
        }

        public bool HasHiLoLines 
        { 
            get => ChartGroupObj.HasHiLoLines;
            set => ChartGroupObj.HasHiLoLines = value;
        }

        public bool HasSeriesLines 
        { 
            get => ChartGroupObj.HasSeriesLines;
            set => ChartGroupObj.HasSeriesLines = value;
        }

        public bool HasUpDownBars 
        { 
            get => ChartGroupObj.HasUpDownBars;
            set => ChartGroupObj.HasUpDownBars = value;
        }

        public int Overlap 
        { 
            get => ChartGroupObj.Overlap;
            set => ChartGroupObj.Overlap = value;
        }

        public IChart Parent => GetOrCreateExtension<ChartImpl>(ChartGroupObj.ParentChart);

        /// <summary>
        /// SecondPlotSize is stored in the model's GapDepth field.
        /// </summary>
        public int SecondPlotSize 
        { 
            get => ChartGroupObj.GapDepth;
            set => ChartGroupObj.GapDepth = value;
        }

        /// <summary>
        /// SeriesLines, HiLoLines and DropLines each wrap their own ChartLines model as a
        /// ChartLinesImpl through GetOrCreateExtension on every read.
        /// </summary>
        public IChartLines SeriesLines => GetOrCreateExtension<ChartLinesImpl>(ChartGroupObj.SeriesLines);

        public IChartLines HiLoLines => GetOrCreateExtension<ChartLinesImpl>(ChartGroupObj.HiLoLines);

        public IChartLines DropLines => GetOrCreateExtension<ChartLinesImpl>(ChartGroupObj.DropLines);

        /// <summary>
        /// ShowNegativeBubbles is backed by the model's IsBubble3D flag.
        /// </summary>
        public bool ShowNegativeBubbles 
        { 
            get => ChartGroupObj.IsBubble3D; 
            set => ChartGroupObj.IsBubble3D = value;
        }

        public SizeRepresents SizeRepresents 
        { 
            get => ChartGroupObj.BubbleSizeRepresents; 
            set => ChartGroupObj.BubbleSizeRepresents = value;
        }

        public ChartSplitType SplitType 
        { 
            get => ChartGroupObj.SplitType; 
            set => ChartGroupObj.SplitType = value;
        }

        public int SplitValue 
        { 
            get => ChartGroupObj.SplitValue; 
            set => ChartGroupObj.SplitValue = value;
        }

        /// <summary>
        /// UpBars and DownBars wrap two separate ChartUpDownBars models, both as ChartBarsImpl.
        /// </summary>
        public IChartBars UpBars => GetOrCreateExtension<ChartBarsImpl>(ChartGroupObj.UpBars);

        public IChartBars DownBars => GetOrCreateExtension<ChartBarsImpl>(ChartGroupObj.DownBars);

        /// <summary>
        /// VaryByCategories is backed by the model's UseAutomaticFill flag.
        /// </summary>
        public bool VaryByCategories 
        { 
            get => ChartGroupObj.UseAutomaticFill; 
            set => ChartGroupObj.UseAutomaticFill = value;
        }

        /// <summary>
        /// This is a lazy iterator: the model's Series list is walked only when enumerated, and
        /// each element is wrapped as a Series at that moment, so the result reflects the group's
        /// series at enumeration time.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ISeries> SeriesCollection
        {
            get
            {
                foreach (var series in ChartGroupObj.Series)
                    yield return GetOrCreateExtension<Series>(series);
            }
        }

        /// <summary>
        /// The histogram members map onto model fields with other names: BinsCountValue to
        /// HistogramBinCount, BinsOverflowEnabled to HistogramAutoBinCount, BinsOverflowValue to
        /// HistogramBinWidth, BinsUnderflowEnabled to HistogramOverflow, BinsUnderflowValue to
        /// HistogramUnderflowValue and BinWidthValue to HistogramOverflowValue.
        /// </summary>
        public BinsType BinsType
        {
            get => ChartGroupObj.HistogramBinsType;
            set => ChartGroupObj.HistogramBinsType = value;
        }

        public long BinsCountValue
        {
            get => ChartGroupObj.HistogramBinCount;
            set => ChartGroupObj.HistogramBinCount = value;
        }

        public bool BinsOverflowEnabled
        {
            get => ChartGroupObj.HistogramAutoBinCount;
            set => ChartGroupObj.HistogramAutoBinCount = value;
        }
        public double BinsOverflowValue
        {
            get => ChartGroupObj.HistogramBinWidth;
            set => ChartGroupObj.HistogramBinWidth = value;
        }

        public bool BinsUnderflowEnabled
        {
            get => ChartGroupObj.HistogramOverflow;
            set => ChartGroupObj.HistogramOverflow = value;
        }

        public double BinsUnderflowValue
        {
            get => ChartGroupObj.HistogramUnderflowValue;
            set => ChartGroupObj.HistogramUnderflowValue = value;
        }

        public double BinWidthValue
        {
            get => ChartGroupObj.HistogramOverflowValue;
            set => ChartGroupObj.HistogramOverflowValue = value;
        }

    }

    /// <summary>
    /// Count and the indexer go straight to the wrapped ChartGroupCollection; the indexer wraps the
    /// element at index, and any bounds check is left to the collection.
    /// </summary>
    internal class ChartGroupsImpl : ExtensionFactory, IChartGroups, IEnumerable<IChartGroup>, IEnumerable
    {
        ChartGroupCollection ChartGroupsObj
        {
            get => owner as ChartGroupCollection;
            set => owner = value;
        } 

        public int Count => ChartGroupsObj.Count;

        public IChart Parent => GetOrCreateExtension<ChartImpl>(ChartGroupsObj.Chart);

        /// <summary>
        /// Enumeration is deferred, and each group is wrapped as it is yielded; the non-generic
        /// GetEnumerator below returns this same iterator.
        /// </summary>
        public IEnumerator<IChartGroup> GetEnumerator()
        {
            foreach (var g in ChartGroupsObj)
                yield return GetOrCreateExtension<ChartGroupImpl>(g);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IChartGroup this[int index] => GetOrCreateExtension<ChartGroupImpl>(ChartGroupsObj[index]);
    }

    /// <summary>
    /// Mirrors ChartGroupsImpl but is backed by a ChartLineCollection, whose Owner supplies the
    /// parent chart; ChartImpl.ChartGroups builds it from NonEmptyChartGroups.
    /// </summary>
    internal class AllChartGroupsImpl : ExtensionFactory, IChartGroups, IEnumerable<IChartGroup>, IEnumerable
    {
        ChartLineCollection ChartGroupsObj
        {
            get => owner as ChartLineCollection;
            set => owner = value;
        }

        public int Count => ChartGroupsObj.Count;

        public IChart Parent => GetOrCreateExtension<ChartImpl>(ChartGroupsObj.Owner);

        /// <summary>
        /// Walks GetEnumerator2 by hand; the using block disposes that enumerator when iteration
        /// finishes or when the caller disposes this iterator early.
        /// </summary>
        public IEnumerator<IChartGroup> GetEnumerator()
        {
            using (var groups = ChartGroupsObj.GetEnumerator2())
            {
                while (groups.MoveNext())
                    yield return GetOrCreateExtension<ChartGroupImpl>(groups.Current);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IChartGroup this[int index] => GetOrCreateExtension<ChartGroupImpl>(ChartGroupsObj[index]);
    }
}
