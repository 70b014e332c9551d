/*
 * Generates an arithmetic sequence on demand instead of storing values: item i is minValue plus i
 * times delta, and no index within the count is empty or null.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Core
{
    internal sealed class SequenceDataProvider:ISeriesDataProvider
    {
        public SequenceDataProvider(double minValue, double maxValue, double delta)
        {
            if (delta == 0)
                throw new ArgumentException("delta shouldn't be equal to 0", "delta");
            _startValue = minValue;
            _endValue = maxValue;
            _delta = delta;
            // Counts the whole steps that fit, plus the start, e.g. 0 to 1 by 0.3 gives 1 + 3 = 4
            // items: 0, 0.3, 0.6, 0.9.
            _count = 1 + (int)((_endValue - _startValue) / _delta);
        }

        public SequenceDataProvider(double minValue, double maxValue) : this(minValue, maxValue, 1) {}

        private double _startValue;
        private double _endValue;
        private double _delta;
        private int _count;

        #region Implementation of ISeriesDataProvider
        public int Count { get { return _count; } }
        /// <summary>
        /// No bounds check here; only IsEmpty and IsNull treat indexes outside 0 to Count - 1 as
        /// missing.
        /// </summary>
        public double this[int index] { get { return _startValue + _delta * index;} }

        #endregion

        #region Implementation of IDataChangeObserver

        public int DataGeneration
        {
            get { return 0; }
        }

        public bool IsDateTime { get { return false; } }
        public bool IsEmpty(int index)
        {
            return 0 > index || !(index < Count);
        }

        public bool IsNull(int index)
        {
            return IsEmpty(index);
        }
        #endregion
    }
}
