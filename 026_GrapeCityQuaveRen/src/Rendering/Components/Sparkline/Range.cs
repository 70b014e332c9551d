using System;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;

namespace GrapeCity.QuaveRen.Rendering.Components.Sparkline
{
    /// <summary>
    /// Range of values.
    /// </summary>
    public sealed class Range
    {
        private double _lowerValue;
        private double _upperValue;

        public const string MinPropertyName = "Min";
        public const string MaxPropertyName = "Max";

        private FillStyle _backdrop;

        /// <summary>
        /// Creates new instance of range.
        /// </summary>
        /// <param name="lowValue">One end of range. Order of lowValue and highValue isn't important.</param>
        /// <param name="highValue">Another end of range.</param>
        /// <param name="fillStyle">Backdrop for range. Must be a valid instance.</param>
        public Range(double lowValue, double highValue, FillStyle fillStyle)
        {
            if (fillStyle == null)
            {
                throw new ArgumentNullException("fillStyle");
            }

            // The bounds are put in order, so LowerBound is never greater than UpperBound,
            // whatever order the arguments came in.
            _lowerValue = Math.Min(lowValue, highValue);
            _upperValue = Math.Max(lowValue, highValue);
            _backdrop = fillStyle;
        }

        /// <summary>
        /// True if the range is empty (Equal values of bounds).
        /// </summary>
        public bool IsEmpty
        {
            // The range counts as empty when the bounds differ by at most float.Epsilon, so bounds
            // such as 5 and 5 make it empty, while 5 and 5.0001 do not.
            get { return Math.Abs(_upperValue - _lowerValue) <= float.Epsilon; }
        }

        /// <summary>
        /// Left bound of range.
        /// </summary>
        public double LowerBound
        {
            get { return _lowerValue; }
        }

        /// <summary>
        /// Right bound of range.
        /// </summary>
        public double UpperBound
        {
            get { return _upperValue; }
        }

        /// <summary>
        /// Backdrop for range.
        /// </summary>
        public FillStyle Backdrop
        {
            get { return _backdrop; }
        }
    }
}
