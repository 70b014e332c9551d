/*
 * Reduces one source series to the fewer points drawn by price-change charts: three-line break,
 * Kagi and point-and-figure. The abstract adapter runs its subclass's TransformData lazily, on the
 * first read of Data or Indexes, and keeps the result for the adapter's lifetime. Nested providers
 * expose the transformed values and, for each one, the source index it came from. The adapter is
 * also its own label provider, mapping each transformed point back to its source index and asking
 * the external label provider for that label. For inputs of at least two points, each transform
 * appends a trailing 0 to the index list beyond the data.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal abstract class PriceChangeChartDataAdapter : ILabelProvider
    {
        /// <summary>
        /// The source series being transformed; point-and-figure passes its low series here.
        /// </summary>
        protected readonly ISeriesDataProvider _externalSeriesDataProvider;
        protected readonly ILabelProvider _externalLabelProvider;
        private ISeriesDataProvider _seriesDataProvider;
        private ISeriesDataProvider _seriesDataIndexProvider;
        /// <summary>
        /// Stays null until TransformData runs; after that, even an empty result is a non-null
        /// array, so the transform never reruns.
        /// </summary>
        private double[] _data;
        private int[] _indexes;
        protected abstract void TransformData(out double[] data, out int[] indexes);

        public PriceChangeChartDataAdapter(ILabelProvider labelProvider, ISeriesDataProvider seriesDataProvider)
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

        public ILabelProvider LabelData => this;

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
                if (_indexes == null)
                    _ = Data.Length;  // Just to calculate _indexes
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

        public string GetLabel(int pointIndex, int groupLevel)
        {
            // pointIndex is a position in the transformed series, translated through Indexes to
            // the source position. For example, transformed point 2 with Indexes [0,1,3,...] is
            // labelled like source point 3.
            return _externalLabelProvider.GetLabel(Indexes[pointIndex], groupLevel);
        }

        public string Format => _externalLabelProvider.Format;

        public int LevelCount => _externalLabelProvider.LevelCount;

        /// <summary>
        /// Serves the transformed values; no point is ever empty or date-based, whatever the source
        /// was.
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

        private class SeriesDataIndexProvider : ISeriesDataProvider
        {
            private readonly PriceChangeChartDataAdapter _owner;

            public SeriesDataIndexProvider(PriceChangeChartDataAdapter owner)
            {
                _owner = owner;
            }

            public int Count => _owner.Data.Length;

            /// <summary>
            /// Returns the source index of each transformed point as a double, and its Count comes
            /// from Data, so the trailing 0 in Indexes is not counted.
            /// </summary>
            public double this[int index] => _owner.Indexes[index];

            public int DataGeneration => 0;

            public bool IsEmpty(int index) => false;

            public bool IsDateTime => false;
        }
    }

    /// <summary>
    /// ThreeLineBreakData implementation class
    /// </summary>
    internal sealed class ThreeLineBreakDataAdapter : PriceChangeChartDataAdapter
    {
        private readonly int _newLineBreak;

        public ThreeLineBreakDataAdapter(int newLineBreak, ILabelProvider labelProvider, ISeriesDataProvider seriesDataProvider) :
            base(labelProvider, seriesDataProvider)
        {
            _newLineBreak = newLineBreak;
        }

        /// <summary>
        /// Keeps only points that break beyond the recent swing extremes. Each History holds the
        /// last _newLineBreak entries, seeded with the first value. A value is kept when it rises
        /// above the up threshold or falls below the down threshold. Until a history is full, its
        /// last entry is the threshold; after that, the threshold is its maximum or minimum
        /// respectively. Trace with length 3 and values 10, 12, 11, 13, 9: 12 exceeds 10 and is
        /// kept, 11 is skipped, 13 exceeds 12 and is kept, and 9 falls below 12 and is kept. Data
        /// is 10, 12, 13, 9 and indexes are 0, 1, 3, 4, 0.
        /// </summary>
        protected override void TransformData(out double[] data, out int[] indexes)
        {
            var value = _externalSeriesDataProvider;
            // Fewer than two source points give empty arrays, with no trailing index.
            if (value.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }

            var resultData = new List<double>(value.Count);
            var resultIndexes = new List<int>(value.Count);

            var last = value[0];
            resultData.Add(last);
            resultIndexes.Add(0);

            var isUpswing = Math.Sign(value[1] - last) >= 0;
            // These are mutable structs held in locals, so Put updates them in place. History
            // needs a length of at least 1, because LastValue reads the final slot.
            var maxValue = new History(_newLineBreak, last);
            var minValue = new History(_newLineBreak, last);

            for (int index = 1; index < value.Count; ++index)
            {
                var currentValue = value[index];

                var upTrendThreshold = minValue.IsFull ? minValue.MaxValue : minValue.LastValue;
                var downTrendThreshold = maxValue.IsFull ? maxValue.MinValue : maxValue.LastValue;

                if (currentValue > upTrendThreshold)
                {
                    // upswing
                    maxValue.Put(minValue.LastValue);
                    // On an upswing, minValue's previous last entry moves into maxValue and the
                    // new high is pushed onto minValue. A downswing mirrors this.
                    minValue.Put(currentValue);

                    if (!isUpswing) isUpswing = true;

                    // branch points
                    resultData.Add(currentValue);
                    resultIndexes.Add(index);
                }
                else if (currentValue < downTrendThreshold)
                {
                    // downswing
                    minValue.Put(maxValue.LastValue);
                    maxValue.Put(currentValue);

                    if (isUpswing) isUpswing = false;

                    // branch points
                    resultData.Add(currentValue);
                    resultIndexes.Add(index);
                }
            }

            // The trailing 0 makes Indexes one entry longer than Data.
            resultIndexes.Add(0);
            data = resultData.ToArray();
            indexes = resultIndexes.ToArray();
        }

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
            /// Shifts every entry one slot left, dropping the oldest, and writes value last. _count
            /// stops at the length, so IsFull stays true once reached. For example, [10, 10, 12]
            /// after Put(13) becomes [10, 12, 13].
            /// </summary>
            public void Put(double value)
            {
                if (_count < _values.Length) ++_count;

                for (int i = 0; i < _values.Length - 1; ++i)
                    _values[i] = _values[i + 1];

                _values[_values.Length - 1] = value;
            }

            public double MaxValue
            {
                get
                {
                    var value = _values[0];

                    for (int i = 1; i < _values.Length; ++i)
                        value = Math.Max(value, _values[i]);

                    return value;
                }
            }

            public double MinValue
            {
                get
                {
                    var value = _values[0];

                    for (int i = 1; i < _values.Length; ++i)
                        value = Math.Min(value, _values[i]);

                    return value;
                }
            }

            public double LastValue => _values[_values.Length - 1];

            public bool IsFull => _count == _values.Length;
        }
    }

    /// <summary>
    /// KagiData implementation class
    /// </summary>
    internal sealed class KagiDataAdapter : PriceChangeChartDataAdapter
    {
        private readonly SeriesStyleKagi _styleKagi;

        public KagiDataAdapter(SeriesStyleKagi styleKagi, ILabelProvider labelProvider, ISeriesDataProvider seriesDataProvider) :
            base(labelProvider, seriesDataProvider)
        {
            _styleKagi = styleKagi;
        }

        /// <summary>
        /// Builds Kagi turning points. lastReference follows the current extreme. Values within
        /// reversalAmount against the trend are skipped, values in the trend's direction extend it,
        /// and a move of at least reversalAmount against it records the previous extreme and flips
        /// direction. Trace with a fixed amount of 2 and values 10, 13, 12, 9, 8, 11: 13 extends
        /// the upswing, 12 is skipped, 9 records 13 and turns down, 8 extends, and 11 records 8 and
        /// turns up. The final 11 is then appended, giving data 10, 13, 8, 11 and indexes 0, 1, 4,
        /// 5, 0.
        /// </summary>
        protected override void TransformData(out double[] data, out int[] indexes)
        {
            var externalData = _externalSeriesDataProvider;
            // No series, or a series that never moves a full reversal amount away from its first
            // value, gives empty arrays.
            if (externalData.Count < 2 || !FindDirection(out var isUpswing))
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }

            var reversalAmount = _styleKagi.ReversalAmount;
            var seriesData = new List<double>();
            var seriesIndexes = new List<int>();

            var reference = externalData[0];
            seriesData.Add(reference);
            seriesIndexes.Add(0);
            var lastReference = reference;

            int lastCheckedIndex = 0;

            for (int i = 1; i < externalData.Count; ++i)
            {
                var checkedValue = externalData[i];
                if (_styleKagi.ReversalType == ReversalType.Percentage)
                {
                    // Under Percentage, the amount is recomputed from the current reference on
                    // every step: 5 percent of 200 is 10, and of 80 is 4.
                    reversalAmount = lastReference * _styleKagi.ReversalAmount / 100;
                }
                if (isUpswing)
                {
                    // The band is inclusive, so a value exactly reversalAmount below the reference
                    // is skipped rather than treated as a reversal; the downswing branch treats a
                    // value exactly reversalAmount above the same way.
                    if (lastReference - reversalAmount <= checkedValue && checkedValue <= lastReference)
                        continue;
                    if (checkedValue <= lastReference - reversalAmount)
                    {
                        seriesData.Add(lastReference);
                        seriesIndexes.Add(lastCheckedIndex);
                        isUpswing = false;
                    }
                }
                else
                {
                    if (lastReference < checkedValue && checkedValue <= lastReference + reversalAmount)
                        continue;
                    if (checkedValue >= lastReference + reversalAmount)
                    {
                        seriesData.Add(lastReference);
                        seriesIndexes.Add(lastCheckedIndex);
                        isUpswing = true;
                    }
                }

                // Reached on an extension or a reversal; either way, the checked value becomes the
                // new extreme to measure from.
                lastReference = checkedValue;
                lastCheckedIndex = i;
            }

            // support last reference value adding
            if (seriesData[seriesData.Count - 1] != lastReference)
            {
                seriesData.Add(lastReference);
                seriesIndexes.Add(lastCheckedIndex);
            }

            seriesIndexes.Add(0);
            data = seriesData.ToArray();
            indexes = seriesIndexes.ToArray();
        }

        /// <summary>
        /// Finds the first value at least one reversal amount away from the first value: above it
        /// means upswing, below it means downswing. A percentage amount is taken of the first
        /// value. Since the scan starts at index 0, an amount of 0 makes the first point match
        /// "&lt;=" at once, giving a downswing.
        /// </summary>
        private bool FindDirection(out bool isUpswing)
        {
            isUpswing = false;     // start direction (true means 'upswing')
            var isDirectionFound = false;

            var externalData = _externalSeriesDataProvider;
            if (externalData.Count < 2)
            {
                return isDirectionFound;
            }

            // Use the first data value as our initial referential.
            var referential = externalData[0];
            var reversalAmount = _styleKagi.ReversalAmount;

            if (_styleKagi.ReversalType == ReversalType.Percentage)
            {
                reversalAmount = referential * _styleKagi.ReversalAmount / 100;
            }

            for (int i = 0; i < externalData.Count; ++i)
            {
                var checkedValue = externalData[i];
                if (checkedValue <= referential - reversalAmount)
                {
                    isUpswing = false;
                    isDirectionFound = true;
                }
                else if (checkedValue >= referential + reversalAmount)
                {
                    isUpswing = true;
                    isDirectionFound = true;
                }

                if (isDirectionFound) break;
            }
            return isDirectionFound;
        }
    }

    /// <summary>
    /// PointAndFigure implementation class
    /// </summary>
    internal sealed class PointAndFigureDataAdapter : PriceChangeChartDataAdapter
    {
        /// <summary>
        /// Height of one box, used to snap column ends and to measure moves.
        /// </summary>
        private readonly float _boxSize;
        private readonly int _reversalAmount;
        private readonly ISeriesDataProvider _externalHighSeriesDataProvider;
        private ISeriesDataProvider _highSeriesDataProvider;
        private double[] _highData;

        public PointAndFigureDataAdapter(SeriesStylePointAndFigure stylePaf, ILabelProvider labelProvider, ISeriesDataProvider lowSeriesDataProvider, ISeriesDataProvider highSeriesDataProvider) :
            base(labelProvider, lowSeriesDataProvider)
        {
            _externalHighSeriesDataProvider = highSeriesDataProvider;
            _boxSize = stylePaf.BoxSize;
            _reversalAmount = stylePaf.ReversalAmount;
        }

        /// <summary>
        /// Builds point-and-figure columns from paired high and low series. Each column's low goes
        /// into data and its top (high plus one box) into _highData. A column extends by whole
        /// boxes while price keeps moving its way. It closes when price reverses by boxSize times
        /// reversalAmount. For example, with a box of 2 and a reversal of 3, a down column with low
        /// 90 and high 100 closes when a high reaches 96: it records 90 and 102, and the new up
        /// column starts with low 92.
        /// </summary>
        protected override void TransformData(out double[] data, out int[] indexes)
        {
            var externalDataHigh = _externalHighSeriesDataProvider;
            var externalDataLow = _externalSeriesDataProvider;

            // Both series need at least two points; otherwise all three arrays are set empty, so
            // HighData is never left null.
            if (externalDataHigh.Count < 2 || externalDataLow.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                _highData = new double[0];

                return;
            }

            var resultLow = new List<double>();
            var resultHigh = new List<double>();
            var resultIndexes = new List<int>();

            var boxHeight = _boxSize * _reversalAmount;
            // The first column rises only when the second high is at least one box above the first
            // high.
            var isUpswing = (externalDataHigh[1] - externalDataHigh[0] >= _boxSize);
            var renderedAsUpswing = isUpswing;

            double high, low;
            int lastCheckedIndex = 0;

            if (!isUpswing)
            {
                high = externalDataHigh[0];
                // Snaps the starting column to whole boxes. With a high of 100, a first low of 93
                // and a box of 2, the low becomes 100 - 3*2 = 94.
                low = high - Math.Floor((externalDataHigh[0] - externalDataLow[0]) / _boxSize) * _boxSize;
            }
            else
            {
                low = externalDataLow[0];
                // Snaps the rise to whole boxes: a low of 90 with highs moving from 100 to 105 and
                // a box of 2 gives a high of 90 + 2*2 = 94.
                high = low + Math.Floor((externalDataHigh[1] - externalDataHigh[0]) / _boxSize) * _boxSize;
            }

            for (int i = 1; i < externalDataHigh.Count; ++i)
            {
                var checkedHigh = externalDataHigh[i];
                var checkedLow = externalDataLow[i];

                if (!isUpswing)
                {
                    var minBoxLow = low - checkedLow;
                    if (minBoxLow >= _boxSize)
                    {
                        // A fall of at least one box extends the low by whole boxes and skips the
                        // reversal check for this point: low 94 with a checked low of 89 and a box
                        // of 2 moves to 90.
                        low -= _boxSize * Math.Floor(minBoxLow / _boxSize);
                        continue;
                    }

                    if (checkedHigh >= low + boxHeight)
                    {
                        resultLow.Add(low);
                        resultHigh.Add(high + _boxSize);
                        resultIndexes.Add(lastCheckedIndex);
                        high = checkedHigh;
                        // The new up column starts one box above the old low, and its high takes
                        // the unsnapped checked high.
                        low += _boxSize;
                        lastCheckedIndex = i;

                        isUpswing = true;
                    }
                }
                else
                {
                    var minBoxHigh = checkedHigh - high;
                    if (minBoxHigh >= _boxSize)
                    {
                        high += _boxSize * Math.Floor(minBoxHigh / _boxSize);
                        continue;
                    }

                    if (checkedLow <= high - boxHeight)
                    {
                        resultLow.Add(low);
                        resultHigh.Add(high + _boxSize);
                        resultIndexes.Add(lastCheckedIndex);
                        // The new down column starts one box below the old high, and its low takes
                        // the checked low.
                        high -= _boxSize;
                        low = checkedLow;
                        lastCheckedIndex = i;
                        isUpswing = false;
                    }
                }
            }

            // The column still open when the data ends is recorded as well.
            resultLow.Add(low);
            resultHigh.Add(high + _boxSize);
            resultIndexes.Add(lastCheckedIndex);

            resultIndexes.Add(0);

            // When the first column was a falling one, its low and top are swapped, so that
            // entry's data value is the larger of the two.
            if (!renderedAsUpswing)
            {
                var length = (double)(resultLow[0]);

                resultLow[0] = resultHigh[0];
                resultHigh[0] = length;
            }

            data = resultLow.ToArray();
            indexes = resultIndexes.ToArray();

            _highData = resultHigh.ToArray();
        }

        /// <summary>
        /// Created on first use; its values come from the same TransformData run as Data.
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

        private double[] HighData
        {
            get
            {
                if (_highData == null)
                    _ = Data.Length;  // _highData is initialized in TransformData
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
}
