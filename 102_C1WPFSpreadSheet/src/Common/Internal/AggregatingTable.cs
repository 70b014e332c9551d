using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

#if MVVM
namespace C1.WPF.SpreadSheet.Common.Internal
#else
namespace C1.WPF.SpreadSheet
#endif
{
    internal struct DoubleSumAggregator : IAggregator<double>
    {
        double IAggregator<double>.Zero()
        {
            return 0;
        }

        double IAggregator<double>.Sum(double left, double right)
        {
            return left + right;
        }

        int IAggregator<double>.Compare(double x, double y)
        {
            return x.CompareTo(y);
        }
    }

    internal struct IntSumAggregator : IAggregator<int>
    {
        int IAggregator<int>.Zero()
        {
            return 0;
        }

        int IAggregator<int>.Sum(int left, int right)
        {
            return left + right;
        }

        int IAggregator<int>.Compare(int x, int y)
        {
            return x.CompareTo(y);
        }
    }

    /// <summary>
    /// Table of aggregated values with quick search operation.
    /// </summary>
    /// <typeparam name="T">Type of table values.</typeparam>
    /// <typeparam name="Aggregator">Strategy of aggregation and comparison of <typeparamref name="T"/> values.</typeparam>
    internal class AggregatingTable<T, Aggregator> where Aggregator : struct, IAggregator<T>
    {
        private int _count;

        private T[] _array;

        private int _factor;

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregatingTable{T, Aggregator}" /> class
        /// using default <b>factor</b>.
        /// </summary>
        /// <param name="lengths">Table values.</param>
        public AggregatingTable(IEnumerable<T> lengths)
        {
            Init(10, lengths);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregatingTable{T, Aggregator}" /> class.
        /// </summary>
        /// <param name="factor">A factor parameter '<b>k</b>'.</param>
        /// <param name="lengths">Table values.</param>
        [Obsolete]
        public AggregatingTable(int factor, IEnumerable<T> lengths)
        {
            Init(factor, lengths);
        }

        private void Init(int factor, IEnumerable<T> lengths)
        {
            Debug.Assert(factor > 1);
            _factor = factor;
            _count = lengths.Count();
            if (_count > 0)
            {
                _array = new T[ArrayLength(_count)];
                Copy(lengths);
                Aggregate();
            }
        }

        /// <summary>
        /// Gets table length.
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
        }

        /// <summary>
        /// Calculates sum of all table values.
        /// </summary>
        /// <returns>Sum of all table values.</returns>
        public T TotalLength()
        {
            if (_array == null)
            {
                var aggregator = new Aggregator();
                return aggregator.Zero();
            }
            else
                return _array[_array.Length - 1];
        }

        /// <summary>
        /// Searches value in table by index.
        /// </summary>
        /// <param name="index">Index of table value.</param>
        /// <returns>Value of <paramref name="index"/>.</returns>
        public T GetLength(int index)
        {
            Debug.Assert(index < _count);
            return _array[index];
        }


        /// <summary>
        /// Detects index and sum of values by specified index.
        /// </summary>
        /// <param name="index">Aim index.</param>
        /// <returns>Index and sum of values by specified index.</returns>
        public IndexOffset<T> FindByIndex(int index)
        {
            Debug.Assert(0 <= index);
            Debug.Assert(index <= _count);
            T sumAggregation;
            {
                var aggregator = new Aggregator();
                sumAggregation = aggregator.Zero();
            }

            int levelBegin = 0;  // Begin of searched table level.
            int levelIndex = index;  // Index in searched table level.
            int levelCount = _count;  // Length of searched table level.
            while (levelIndex > 0)
            {
                int backLeftoverCount = levelIndex % _factor;  // Length of banch of remaining table values at end of table level.
                int frontLeftoverCount = levelIndex / _factor;  // Length of banch of remaining table values at begining of table level.
                int k = levelIndex - backLeftoverCount;
                while (k < levelIndex)
                {
                    var aggregator = new Aggregator();
                    sumAggregation = aggregator.Sum(sumAggregation, _array[levelBegin + k]);
                    k++;
                }

                levelIndex = frontLeftoverCount;
                levelBegin += levelCount;
                levelCount = (levelCount + _factor - 1) / _factor;  // Length of table level near to the first.
            }
            return new IndexOffset<T>() { Index = index, Offset = sumAggregation };
        }

        public IndexOffset<T> FindByLength(T length)
        {
            var result = FindByLength(length, 0, _count);
            if (result.Index > _count) result.Index = _count;
            return result;
        }

        private IndexOffset<T> FindByLength(T length, int levelBegin, int levelCount)
        {
            var result = new IndexOffset<T>();

            if (levelCount > _factor)
                result = FindByLength(length, levelBegin + levelCount, (levelCount + _factor - 1) / _factor);

            result.Index *= _factor;
            while (result.Index < levelCount)
            {
                T newSum;
                {
                    var aggregator = new Aggregator();
                    newSum = aggregator.Sum(result.Offset, _array[levelBegin + result.Index]);
                }

                var comparator = new Aggregator();
                if (comparator.Compare(newSum, length) > 0)
                {
                    break;
                }
                result.Offset = newSum;
                result.Index++;
            }
            return result;
        }

        public void Update(int index, T newLength)
        {
            Debug.Assert(0 <= index);
            Debug.Assert(index < _count);

            int levelBegin = 0;  // Begin of all table levels with less length.
            int levelIndex = index;  // Index in currenly processed table level.
            int levelCount = _count;  // Length of currenly processed table level.
            T newSum = newLength;
            while (true)
            {
                _array[levelBegin + levelIndex] = newSum;
                if (levelCount == 1)
                    return;

                int backLeftoverCount = levelIndex % _factor;  // Count of leftovers at back side of bunch of sums per one element of upper level.
                int frontLeftoverCount = levelIndex / _factor;  // Count of leftovers at front side of bunch of sums per one element of upper level.

                {
                    var aggregator = new Aggregator();
                    newSum = aggregator.Zero(); // Sum of bunch of sums per one element of upper level.
                }

                for (int k = levelIndex - backLeftoverCount; k < Math.Min(levelIndex - backLeftoverCount + _factor, levelCount); k++)
                {
                    var aggregator = new Aggregator();
                    newSum = aggregator.Sum(newSum, _array[levelBegin + k]);
                }

                levelBegin += levelCount;  // Calculate begin of next table level.
                levelCount = (levelCount + _factor - 1) / _factor;  // Calculate length of next table level.

                levelIndex = frontLeftoverCount;
            }
        }

        private int ArrayLength(int levelCount)
        {
            int arrayLength = 0;  // All sums as linear array.
            while (true)
            {
                arrayLength += levelCount;
                if (levelCount == 1)
                    break;
                levelCount = (levelCount + _factor - 1) / _factor;
            }
            return arrayLength;
        }

        private void Copy(IEnumerable<T> lengths)
        {
            int k = 0;
            foreach (T length in lengths)
            {
                _array[k] = length;
                k++;
            }
        }

        private void Aggregate()
        {
            int levelCount = _count;  // Length of currenly processed table level.
            int levelBegin = 0;  // Index of first sum of currenly processed table level.

            int to = levelCount;
            while (levelCount > 1)
            {
                int levelEnd = to;  // End of currently processed table level.
                do
                {
                    int borderIndex = Math.Min(levelBegin + _factor, levelEnd);  // Calculate index of last value in bunch of levelCount values.
                    T newSum;  // Sum of bunch of levelCount values.
                    {
                        var aggregator = new Aggregator();
                        newSum = aggregator.Zero();
                    }

                    for (; levelBegin < borderIndex; levelBegin++)
                    {
                        var aggregator = new Aggregator();
                        newSum = aggregator.Sum(newSum, _array[levelBegin]);
                    }
                    _array[to] = newSum;  // Save result to next table level.

                    to++;  // Calculate index of next sum at upper table level.
                }
                while (levelBegin < levelEnd);

                levelCount = to - levelBegin;
            }
        }
    }
}
