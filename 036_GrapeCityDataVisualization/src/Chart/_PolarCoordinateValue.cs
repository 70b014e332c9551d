/*
 * Holds a mutable radius and radian pair, with copying and exact field-by-field comparison.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _PolarCoordinateValue : IPolarCoordinateValue
    {
        private double _radiusValue;
        private double _radianValue;

        public _PolarCoordinateValue(double radius, double radian)
        {
            _radius = radius;
            _radian = radian;
        }

        public double _radius { get => _radiusValue; set => _radiusValue = value; }
        public double _radian { get => _radianValue; set => _radianValue = value; }

        /// <summary>
        /// Returns a new object, so changing the copy leaves this one as it was.
        /// </summary>
        public IPolarCoordinateValue clone()
        {
            return new _PolarCoordinateValue(_radius, _radian);
        }

        /// <summary>
        /// Uses exact double equality, so NaN fields never compare equal.
        /// </summary>
        public bool equalsWith(IPolarCoordinateValue other)
        {
            return _radius == other._radius && _radian == other._radian;
        }
    }
}
