namespace GrapeCity.QuaveRen.Rendering.Components.Sparkline
{
    /// <summary>
    /// Statistics of the series
    /// </summary>
    public sealed class SeriesStatistics
    {
        private int _count;
        private double _min;
        private double _max;
        private double _sum;

        internal SeriesStatistics()
        {
            _count = 0;
            // Min and Max begin at the infinities, so before any Accumulate call Min is +Infinity
            // and Max is -Infinity, and Count and Sum are 0.
            _min = double.PositiveInfinity;
            _max = double.NegativeInfinity;
            _sum = 0;
        }

        /// <summary>
        /// Accumulates the value
        /// </summary>
        public void Accumulate(double value)
        {
            _count++;
            // The infinity check makes the first value set both ends even when it is NaN, which a
            // plain comparison never would; for example, accumulating 3, then 1, then 7 gives Min
            // 1, Max 7, Sum 11, Count 3.
            if (double.IsPositiveInfinity(_min) || value < _min)
            {
                _min = value;
            }
            if (double.IsNegativeInfinity(_max) || value > _max)
            {
                _max = value;
            }
            _sum += value;
        }

        /// <summary>
        /// Number of values accumulated
        /// </summary>
        public int Count
        {
            get { return _count; }
        }

        /// <summary>
        /// Minimum accumulated value
        /// </summary>
        public double Min
        {
            get { return _min; }
        }

        /// <summary>
        /// Maximum accumulated value
        /// </summary>
        public double Max
        {
            get { return _max; }
        }

        /// <summary>
        /// Sum of accumulated values
        /// </summary>
        public double Sum
        {
            get { return _sum; }
        }
    }
}
