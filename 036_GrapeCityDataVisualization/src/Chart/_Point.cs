/*
 * A mutable 2-D point with setters that check their values, exact-value equality and cloning by
 * construction, plus shared comparer instances for single points and for point arrays.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _Point : IPoint, ICloneable<IPoint>, IEquatable<IPoint>
    {
        private double _x;
        private double _y;

        public _Point(double x, double y)
        {
            this._x = x;
            this._y = y;
        }

        public double x
        {
            get
            {
                return this._x;
            }
            set
            {
                // Throws RuntimeError when TypeOf of the value is not "number" or the value is
                // NaN; the constructor writes the fields directly and skips this check.
                if (Functions.TypeOf(value) != "number" || Functions.isNaN(value))
                    throw new RuntimeError(
                        ErrorCode.ArgumentUnexpectedValueTypeError,
                        value);

                if (this._x != value)
                    this._x = value;
            }
        }

        public double y
        {
            get
            {
                return this._y;
            }
            set
            {
                // Throws RuntimeError when TypeOf of the value is not "number".
                if (Functions.TypeOf(value) != "number")
                    throw new RuntimeError(
                        ErrorCode.ArgumentUnexpectedValueTypeError,
                        value);

                if (this._y != value)
                    this._y = value;
            }
        }

        public IPoint clone()
        {
            return new _Point(this.x, this.y);
        }

        public bool equalsWith(IPoint other)
        {
            // Exact == on doubles, so 0.1 + 0.2 and 0.3 count as different; a null other is never
            // equal.
            return (other != null) &&
                this.x == other.x &&
                this.y == other.y;
        }
    }

    public class _PointEqualityComparer : _ObjectEqualityComparer<IPoint>
    {
        /// <summary>
        /// Must stay declared before the array comparer: static initializers run in textual order,
        /// so _pointArrayEqualityComparer receives this instance rather than null.
        /// </summary>
        public static readonly _PointEqualityComparer _pointEqualityComparer =
            new _PointEqualityComparer();

        public static readonly _ArrayEqualityComparer<IPoint> _pointArrayEqualityComparer =
            new _ArrayEqualityComparer<IPoint>(_pointEqualityComparer);
    }
}
