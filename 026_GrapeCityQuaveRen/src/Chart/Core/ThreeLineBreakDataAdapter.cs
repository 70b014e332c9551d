/*
 * Turns a single value series into line-break chart points, where newLineBreak sets how many past
 * lines a reversal must beat. The History struct keeps a fixed window of the latest values, seeded
 * with the first data value, in two copies: white for rising lines and black for falling ones. A
 * value is kept only when it rises above the white bound or falls below the black bound. A new
 * high first copies white's last value into black, and a new low copies black's last value into
 * white, so the two windows stay linked.
 */
using System;
using System.Collections;

using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core
{
    internal sealed class ThreeLineBreakDataAdapter : PriceChangeChartDataAdapter
    {
        private readonly int _newLineBreak;
        public ThreeLineBreakDataAdapter(int newLineBreak, IDataPointNameProvider labelProvider, ISeriesDataProvider seriesDataProvider)
            : base(labelProvider, seriesDataProvider)
        {
            _newLineBreak = newLineBreak;
        }

        struct History
        {
            /// <summary>
            /// Fills the whole window with initialValue but starts the count at 0, so IsFull waits
            /// for historyLength real Puts.
            /// </summary>
            public History(int historyLength, double initialValue)
            {
                _count = 0;
                _values = new double[historyLength];
                for (int i = 0; i < _values.Length; i++)
                {
                    _values[i] = initialValue;
                }
            }

            private int _count;
            private double[] _values;
            /// <summary>
            /// Shifts the window left, dropping the oldest value, and appends the new one; the
            /// count stops at the window length.
            /// </summary>
            public void Put(double value)
            {
                if (_count < _values.Length)
                    _count++;
                for (int i = 0; i < _values.Length - 1; i++)
                {
                    _values[i] = _values[i + 1];
                }
                _values[_values.Length - 1] = value;
            }

            public double MaxValue
            {
                get
                {
                    double res = _values[0];
                    for (int i = 1; i < _values.Length; i++)
                    {
                        res = Math.Max(res, _values[i]);
                    }
                    return res;
                }
            }

            public double MinValue
            {
                get
                {
                    double res = _values[0];
                    for (int i = 1; i < _values.Length; i++)
                    {
                        res = Math.Min(res, _values[i]);
                    }
                    return res;
                }
            }

            public double LastValue
            {
                get
                {
                    return _values[_values.Length - 1];
                }
            }

            public bool IsFull
            {
                get
                {
                    return _count == _values.Length;
                }
            }
        }

        protected override void TransformData(out double[] data, out int[] indexes)
        {
            var dataProvider = _externalSeriesDataProvider;
            if (dataProvider.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }
            var resData = new ArrayList(dataProvider.Count);
            var resIndexes = new ArrayList(dataProvider.Count);
            double valueToPut = dataProvider[0];
            resData.Add(valueToPut);
            resIndexes.Add(0);
            bool isUpswing = Math.Sign(dataProvider[1] - valueToPut) >= 0;

            var white = new History(_newLineBreak, valueToPut);
            var black = new History(_newLineBreak, valueToPut);

            // Trace with newLineBreak 3 and input 10, 12, 11, 13, 14, 11, 9: 12, 13 and 14 each
            // beat white's last value and are kept, while 11 is skipped. Black now holds 10, 12,
            // 13 and is full, so 11 is not below its minimum of 10, but 9 is. This gives data 10,
            // 12, 13, 14, 9 with indexes 0, 1, 3, 4, 6.
            for (int i = 1; i < dataProvider.Count; i++)
            {
                var cur = dataProvider[i];
                // Before a window is full only its last value is the bound; once full, a rise must
                // beat white's maximum and a fall must go under black's minimum.
                var maxWhite = white.IsFull ? white.MaxValue : white.LastValue;
                var maxBlack = black.IsFull ? black.MinValue : black.LastValue;

                if (cur > maxWhite)
                {
                    black.Put(white.LastValue);
                    white.Put(cur);

                    if (!isUpswing)
                        isUpswing = true;
                    resData.Add(cur);
                    resIndexes.Add(i);
                }
                else if (cur < maxBlack)
                {
                    white.Put(black.LastValue);
                    black.Put(cur);

                    if (isUpswing)
                        isUpswing = false;
                    resData.Add(cur);
                    resIndexes.Add(i);
                }
            }
            resIndexes.Add(0); // this is the blank item, if the indexes are attached to the provider they are ignored

            data = (double[])resData.ToArray(typeof(double));
            indexes = (int[])resIndexes.ToArray(typeof(int));
        }
    }
}
