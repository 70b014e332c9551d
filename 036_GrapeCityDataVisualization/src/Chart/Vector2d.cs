/*
 * Immutable two-dimensional vector of doubles with length, dot and cross products, scaling,
 * normalising and subtraction; every operation returns a new instance. The static helpers build a
 * vector from two points or the unit x-axis, and point() turns the vector back into an IPoint.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class Vector2d {
        private readonly double _x;
        public double x {
            get {
                return this._x;
            }
        }

        private readonly double _y;
        public double y {
            get {
                return this._y;
            }
        }

        public Vector2d(double x, double y) {
            this._x = x;
            this._y = y;
        }

        /// <summary>
        /// Euclidean length sqrt(x*x + y*y); for (3, 4) this gives 5.
        /// </summary>
        public double moudule() {
            return Math.sqrt(this.x * this.x + this.y * this.y);
        }

        public Vector2d reverse() {
            return new Vector2d(-this.x, -this.y);
        }

        public double dot(Vector2d v) {
            return this.x * v.x + this.y * v.y;
        }

        /// <summary>
        /// Scalar z-part of the 3D cross product; it is positive when v turns counterclockwise from
        /// this vector in a y-up frame.
        /// </summary>
        public double cross(Vector2d v) {
            return this.x * v.y - this.y * v.x;
        }

        public Vector2d scalar(double n) {
            return new Vector2d(this.x * n, this.y * n);
        }

        /// <summary>
        /// Divides by the length, so a zero vector gives NaN components.
        /// </summary>
        public Vector2d normal() {
            var m = this.moudule();
            return new Vector2d(this.x / m, this.y / m);
        }

        public Vector2d substract(Vector2d v) {
            return new Vector2d(this.x - v.x, this.y - v.y);
        }

        /// <summary>
        /// Result points from a to b, that is b minus a.
        /// </summary>
        public static Vector2d pointSub(IPoint a, IPoint b) {
            return new Vector2d(b.x - a.x, b.y - a.y);
        }

        public static Vector2d horizon() {
            return new Vector2d(1, 0);
        }

        public IPoint point() {
            return new _Point(this.x, this.y);
        }
    }
}
