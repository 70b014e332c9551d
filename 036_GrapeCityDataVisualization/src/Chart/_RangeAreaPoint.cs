/*
 * Immutable point for a range area. Both x and y may be null, and a flag set in the constructor
 * records whether the point has a negative range.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RangeAreaPoint : IRangeAreaPoint
    {
        private readonly double? _x;
        private readonly double? _y;
        private readonly bool _negativeRange;
        public _RangeAreaPoint(double? x, double? y, bool hasNegativeRange)
        {
            _x = x;
            _y = y;
            _negativeRange = hasNegativeRange;
        }

        public bool _hasNegativeRange => _negativeRange;

        /// <summary>
        /// The getters return the stored nullable values unchanged, so callers must handle null
        /// themselves.
        /// </summary>
        public double? _getX() => _x;

        public double? _getY() => _y;
    }
}
