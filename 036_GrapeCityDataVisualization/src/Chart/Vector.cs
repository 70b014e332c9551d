/*
 * A mutable two-dimensional vector, plus static helpers for chart geometry: the angle between
 * vectors, the extreme point of a set along a direction, a perpendicular on a chosen side, and
 * point-to-point differences. Most helpers return a new Vector and leave their inputs unchanged.
 * The exceptions are subtract, which can write into a caller-supplied result, and the x and y
 * setters.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;

    public class Vector
    {
        private double _x;
        private double _y;
        public double x
        {
            get => 
                this._x;
            set
            {
                this._x = value;
            }
        }
        public double y
        {
            get => 
                this._y;
            set
            {
                this._y = value;
            }
        }
        public Vector(double x = 0.0, double y = 0.0)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Gets the cosine from the dot product divided by both lengths. If either vector has zero
        /// length, the result is 0. A cosine within 9E-05 of 1 or -1 is snapped to 0 or π.
        /// Otherwise acos gives a value in [0, π], and that value is subtracted from _Utility._PI2
        /// when the cross product is positive. For example, a=(1,0) and b=(0,1) give cosine 0 and
        /// acos π/2. Their cross product is 1, so the result is _Utility._PI2 − π/2.
        /// </summary>
        public static double angle(Vector a, Vector b)
        {
            double num = a.moudule();
            if ((num == 0.0) || (b.moudule() == 0.0))
            {
                return 0.0;
            }
            double num2 = a.dot(b) / num / b.moudule();
            if (Math.abs(num2 - 1.0) < 9E-05)
            {
                return 0.0;
            }
            if (Math.abs(num2 + 1.0) < 9E-05)
            {
                return Math.PI;
            }
            double num3 = Math.acos(num2);
            return ((a.cross(b) <= 0.0) ? num3 : (_Utility._PI2 - num3));
        }

        /// <summary>
        /// Picks the point with the largest projection onto dir. The result is a new Vector holding
        /// that point's coordinates, not the IPoint itself. An empty list yields (0,0), and on ties
        /// the first point found wins.
        /// </summary>
        public static Vector farthestPoint(List<IPoint> points, Vector dir)
        {
            double num = 0.0;
            double num2 = -2147483648.0;
            Vector vector = new Vector(0.0, 0.0);
            using (List<IPoint>.Enumerator enumerator = points.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IPoint current = enumerator.Current;
                    if ((num = dir.dot(new Vector(current.x, current.y))) > num2)
                    {
                        num2 = num;
                        vector.x = current.x;
                        vector.y = current.y;
                    }
                }
            }
            return vector;
        }

        public static Vector getPerp(Vector dir, bool isLeftHand = false)
        {
            Vector vector = new Vector(0.0, 0.0);
            // A direction whose components are both zero or NaN skips the construction and returns
            // (0,0).
            if (((dir.x != 0.0) && !Functions.isNaN(dir.x)) || ((dir.y != 0.0) && !Functions.isNaN(dir.y)))
            {
                if (dir.x == 0.0)
                {
                    vector.x = 1.0;
                    vector.y = 0.0;
                }
                else
                {
                    // Setting y to 1 and x to −dir.y/dir.x makes the dot product −dir.y + dir.y =
                    // 0, so the result is perpendicular but not unit length.
                    vector.y = 1.0;
                    vector.x = -dir.y / dir.x;
                }
                double num = dir.cross(vector);
                // The cross sign fixes the side. For dir=(1,0) the candidate is (0,1) with cross
                // 1: it is kept for the default case and reversed to (0,−1) when isLeftHand is
                // true.
                if (((num > 0.0) & isLeftHand) || ((num < 0.0) && !isLeftHand))
                {
                    vector = vector.reverse();
                }
            }
            return vector;
        }

        public static Vector horizon() => 
            new Vector(1.0, 0.0);

        /// <summary>
        /// Mirrors farthestPoint, picking the smallest projection instead. It has the same
        /// empty-list and tie behaviour.
        /// </summary>
        public static Vector nearestPoint(List<IPoint> points, Vector dir)
        {
            double num = 0.0;
            double num2 = 2147483647.0;
            Vector vector = new Vector(0.0, 0.0);
            using (List<IPoint>.Enumerator enumerator = points.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IPoint current = enumerator.Current;
                    if ((num = dir.dot(new Vector(current.x, current.y))) < num2)
                    {
                        num2 = num;
                        vector.x = current.x;
                        vector.y = current.y;
                    }
                }
            }
            return vector;
        }

        /// <summary>
        /// The order is b minus a, so the result points from a to b; subtract below uses the
        /// opposite order.
        /// </summary>
        public static Vector pointSub(IPoint a, IPoint b) => 
            new Vector(b.x - a.x, b.y - a.y);

        public static Vector pointSubByVector(Vector a, Vector b) => 
            new Vector(b.x - a.x, b.y - a.y);

        public double cross(Vector v) => 
            ((this.x * v.y) - (this.y * v.x));

        public double dot(Vector v) => 
            ((this.x * v.x) + (this.y * v.y));

        public static IPoint endPoint(IPoint start, Vector direction, double distance)
        {
            // Rescales direction so its length equals distance, then offsets start by it.
            Vector vector = direction.scalar(distance / direction.moudule());
            return new _Point(vector.x + start.x, vector.y + start.y);
        }

        public double moudule() => 
            Math.sqrt(new double?((this.x * this.x) + (this.y * this.y)));

        public double mouduleSquare() => 
            ((this.x * this.x) + (this.y * this.y));

        public IPoint point() => 
            new _Point(this.x, this.y);

        public Vector reverse() => 
            new Vector(-this.x, -this.y);

        public Vector scalar(double n) => 
            new Vector(this.x * n, this.y * n);

        /// <summary>
        /// Computes a − b. When result is supplied, it is overwritten and returned instead of
        /// allocating a new Vector.
        /// </summary>
        public static Vector subtract(Vector a, Vector b, Vector result = null)
        {
            result = (result != null) ? result : new Vector(0.0, 0.0);
            result.x = a.x - b.x;
            result.y = a.y - b.y;
            return result;
        }

        /// <summary>
        /// Rescales to length `to` by dividing by the current length.
        /// </summary>
        public Vector standard(double to = 1.0) => 
            this.scalar(to / this.moudule());

        public static Vector vertical() => 
            new Vector(0.0, 1.0);
    }
}
