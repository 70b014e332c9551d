/*
 * Builds point-and-figure columns from separate low and high series, which must have at least two
 * points each. TransformData walks both series together, tracking the current column's low and
 * high. It grows the column in whole boxes while price keeps moving its way and closes it once
 * price turns back by BoxSize times ReversalAmount. Each closed column adds its low to the base's
 * data, its top plus one box to _highData and its starting source index to indexes. HighSeriesData
 * exposes _highData, which the same transform pass fills alongside Data.
 */
using System;
using System.Collections;

using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core
{
    internal sealed class PointAndFigureDataAdapter : PriceChangeChartDataAdapter
    {
        private readonly float _boxSize;
        private readonly int _reversalAmount;

        public PointAndFigureDataAdapter(SeriesStylePointAndFigure stylePaf, IDataPointNameProvider labelProvider, ISeriesDataProvider lowSeriesDataProvider, ISeriesDataProvider highSeriesDataProvider)
            : base(labelProvider, lowSeriesDataProvider)
        {
            _externalHighSeriesDataProvider = highSeriesDataProvider;
            _boxSize = stylePaf.BoxSize;
            _reversalAmount = stylePaf.ReversalAmount;
        }

        protected override void TransformData(out double[] data, out int[] indexes)
        {
            var dataProvider = _externalSeriesDataProvider;
            var highDataProvider = _externalHighSeriesDataProvider;
            // The empty branch also empties _highData, so HighData sees a computed, zero-length
            // array.
            if (highDataProvider.Count < 2 || dataProvider.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                _highData = new double[0];
                return;
            }
            var resData = new ArrayList();
            var resIndexes = new ArrayList();
            var resHighData = new ArrayList();

            var reversalAmount = _boxSize * _reversalAmount;
            // The first column rises when the second high beats the first by at least a box; it
            // then spans whole boxes up from the first low, otherwise whole boxes down from the
            // first high.
            var isUpswing = highDataProvider[1] - highDataProvider[0] >= _boxSize;
            var firstIsUpswing = isUpswing;

            double curHi, curLo;
            int lastIndex = 0;
            if (!isUpswing)
            {
                curHi = highDataProvider[0];
                curLo = curHi - Math.Floor((highDataProvider[0] - dataProvider[0]) / _boxSize) * _boxSize;
            }
            else
            {
                curLo = dataProvider[0];
                curHi = curLo + Math.Floor((highDataProvider[1] - highDataProvider[0]) / _boxSize) * _boxSize;
            }

            // Trace with box 1, ReversalAmount 3, highs 10, 12, 13, 9 and lows 9, 11, 12, 8: the
            // column starts rising from 9 to 11 and grows to 12 and 13. The low of 8 is at least 3
            // below 13, so 9 with top 14 at index 0 is recorded. The falling column from 8 to 12
            // closes at the end as 8 with top 13 at index 3.
            for (int i = 1; i < highDataProvider.Count; ++i)
            {
                var hi = highDataProvider[i];
                var lo = dataProvider[i];

                if (!isUpswing)
                {
                    var delta = curLo - lo;
                    if (delta >= _boxSize)
                    {
                        // Moves the low by whole boxes only, e.g. curLo 10, box 2 and low 6.5 give
                        // delta 3.5 and a new curLo of 8.
                        curLo -= _boxSize * Math.Floor(delta / _boxSize);
                        continue;
                    }
                    else if (hi >= curLo + reversalAmount)
                    {
                        resData.Add(curLo);
                        resHighData.Add(curHi + _boxSize);
                        resIndexes.Add(lastIndex);

                        curHi = hi;
                        // The new rising column starts one box above the previous column's bottom.
                        curLo += _boxSize;

                        lastIndex = i;
                        isUpswing = true;
                    }
                }
                else
                {
                    var delta = hi - curHi;
                    if (delta >= _boxSize)
                    {
                        curHi += _boxSize * Math.Floor(delta / _boxSize);
                        continue;
                    }
                    else if (lo <= curHi - reversalAmount)
                    {
                        resData.Add(curLo);
                        resHighData.Add(curHi + _boxSize);
                        resIndexes.Add(lastIndex);

                        // The new falling column starts one box below the previous column's top.
                        curHi -= _boxSize;
                        curLo = lo;

                        lastIndex = i;
                        isUpswing = false;
                    }
                }
            }
            // The column still open at the end is always recorded.
            resData.Add(curLo);
            resHighData.Add(curHi + _boxSize);
            resIndexes.Add(lastIndex);

            resIndexes.Add(0); // this is the blank item, if the indexes are attached to the provider they are ignored

            // When the first column falls, its low and top entries trade places, so data[0] holds
            // the larger value.
            if (!firstIsUpswing)
            {
                var tmp = (double)resData[0];
                resData[0] = (double)resHighData[0];
                resHighData[0] = tmp;
            }

            data = (double[])resData.ToArray(typeof(double));
            indexes = (int[])resIndexes.ToArray(typeof(int));
            _highData = (double[])resHighData.ToArray(typeof(double));
        }

        private double[] _highData;

        public ISeriesDataProvider HighSeriesData
        {
            get
            {
                if (_highSeriesDataProvider == null)
                {
                    _highSeriesDataProvider = new HighSeriesDataProvider(this);
                }
                return _highSeriesDataProvider;
            }
        }
        private double[] HighData
        {
            get
            {
                // Reading Data runs TransformData, which assigns _highData on every path.
                if (_highData == null)
                {
                    var data = Data;
                }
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

            public int Count
            {
                get { return _owner.HighData.Length; }
            }

            public double this[int index]
            {
                get { return _owner.HighData[index]; }
            }

            public int DataGeneration
            {
                get { return 0; }
            }

            public bool IsEmpty(int index)
            {
                return false;
            }

            public bool IsNull(int index)
            {
                return false;
            }

            public bool IsDateTime
            {
                get { return false; }
            }
        }

        private readonly ISeriesDataProvider _externalHighSeriesDataProvider;
        private ISeriesDataProvider _highSeriesDataProvider;
    }
}
