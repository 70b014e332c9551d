using System;
using System.Linq;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Defines a two-dimensional point with the real coordinates.
    /// </summary>
    internal struct FloatPoint
    {
        #region Public fields

        /// <summary>
        /// Gets the structure containing zero parameters.
        /// </summary>
        public static readonly FloatPoint Zero;

        private float x;
        private float y;


        /// <summary>
        /// Gets or sets the x coordinate of the point.
        /// </summary>
        public float X
        {
          get { return x; }
          set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y coordinate of the point.
        /// </summary>
        public float Y
        {
          get { return y; }
          set { y = value; }
        }
        
        /// <summary>
        /// Initializes a new instance of the FloatPoint structure.
        /// </summary>
        /// <param name="x">The x coordinate of the point.</param>
        /// <param name="y">The y coordinate of the point.</param>
        public FloatPoint(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Initializes a new instance of the FloatPoint structure.
        /// </summary>
        /// <param name="p">The PointF instance to store the coordinates from.</param>
        public FloatPoint(PointF p)
        {
            x = p.X;
            y = p.Y;
        }

        /// <summary>
        /// Returns a value indicating whether the structure has the same parameters as the other.
        /// </summary>
        /// <param name="p1">The first point to compare.</param>
        /// <param name="p2">The second point to compare.</param>
        /// <returns>The value indicating whether the structure has the same parameters as the other.</returns>
        public static bool operator ==(FloatPoint p1, FloatPoint p2)
        {
            if((object)p1 == null)
                return ((object)p2 == null);
            return p1.Equals(p2);
        }

        /// <summary>
        /// Returns a value indicating whether the structure does not have the same parameters as the other.
        /// </summary>
        /// <param name="p1">The first point to compare.</param>
        /// <param name="p2">The second point to compare.</param>
        /// <returns>The value indicating whether the structure does not have the same parameters as the other.</returns>
        public static bool operator !=(FloatPoint p1, FloatPoint p2)
        {
            // Defined as the negation of ==, so the two operators always agree.
            return !(p1 == p2);
        }

        /// <summary>
        /// Gets the hash code for the point.
        /// </summary>
        /// <returns>The hash code for the point.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gets the unit normal of the input vector.
        /// </summary>
        /// <param name="point">The point to get the normal of.</param>
        /// <returns>The unit normal of the input vector.</returns>
        public static FloatPoint operator !(FloatPoint point)
        {
            // Same as Normalize: a unit perpendicular, not the input direction scaled.
            return Normalize(point);
        }

        /// <summary>
        /// Gets the unit normal of the input vector.
        /// </summary>
        /// <param name="point">The point to get the normal of.</param>
        /// <returns>The unit normal of the input vector.</returns>
        public static FloatPoint Normalize(FloatPoint point)
        {
            // Returns (-Y, X) divided by the length, which is the input turned a quarter turn and
            // scaled to length 1. For (3, 4) the length is 5 and the result is (-0.8, 0.6). A zero
            // vector divides 0 by 0 and gives NaN components.
            float l = point.Length;
            return new FloatPoint(-point.Y / l, point.X / l);
        }

        /// <summary>
        /// Gets the product of the vector to the scalar value.
        /// </summary>
        /// <param name="scalar">The real number value.</param>
        /// <param name="point">The two-dimensional point.</param>
        /// <returns>The product of the vector to the scalar value.</returns>
        public static FloatPoint operator *(double scalar, FloatPoint point)
        {
          return Scale(scalar, point);
        }

        /// <summary>
        /// Gets the product of the vector to the scalar value.
        /// </summary>
        /// <param name="scalar">The real number value.</param>
        /// <param name="point">The two-dimensional point.</param>
        /// <returns>The product of the vector to the scalar value.</returns>
        private static FloatPoint Scale(double scalar, FloatPoint point)
        {
            // Products are formed in double and then narrowed to float.
            return new FloatPoint((float)(scalar * point.X), (float)(scalar * point.Y));
        }

        /// <summary>
        /// Returns the scalar product of the two vectors.
        /// </summary>
        /// <param name="p1">The first vector.</param>
        /// <param name="p2">The second vector.</param>
        /// <returns>The scalar product of the two vectors.</returns>
        public static float operator *(FloatPoint p1, FloatPoint p2)
        {
            return DotProduct(p1, p2);
        }

        /// <summary>
        /// Returns the scalar product of the two vectors.
        /// </summary>
        /// <param name="p1">The first vector.</param>
        /// <param name="p2">The second vector.</param>
        /// <returns>The scalar product of the two vectors.</returns>
        private static float DotProduct(FloatPoint p1, FloatPoint p2)
        {
            // Zero when the vectors are perpendicular. For (1, 2) and (3, 4) it is 11.
            return p1.X * p2.X + p1.Y * p2.Y;
        }

        /// <summary>
        /// Returns the vector multiplied by 1 divided by the given number.
        /// </summary>
        /// <param name="point">The vector to multiply by.</param>
        /// <param name="scalar">The number to divide 1 by.</param>
        /// <returns>The vector multiplied by 1 divided by the given number.</returns>
        public static FloatPoint operator /(FloatPoint point, double scalar)
        {
            // Multiplies by the reciprocal. A scalar of zero gives an infinite reciprocal, so (2,
            // 0) / 0 becomes (∞, NaN).
            return Scale(1 / scalar, point);
        }

        /// <summary>
        /// Gets the sum of two vectors.
        /// </summary>
        /// <param name="p1">The first term.</param>
        /// <param name="p2">The second term.</param>
        /// <returns>The sum of two vectors.</returns>
        public static FloatPoint operator +(FloatPoint p1, FloatPoint p2)
        {
            return Add(p1, p2);
        }

        /// <summary>
        /// Gets the sum of two vectors.
        /// </summary>
        /// <param name="p1">The first term.</param>
        /// <param name="p2">The second term.</param>
        /// <returns>The sum of two vectors.</returns>
        private static FloatPoint Add(FloatPoint p1, FloatPoint p2)
        {
            return new FloatPoint(p1.X + p2.X, p1.Y + p2.Y);
        }

        /// <summary>
        /// Gets the difference of two vectors.
        /// </summary>
        /// <param name="p1">The second subtrahend in the operation.</param>
        /// <param name="p2">The first subtrahend in the operation.</param>
        /// <returns>The difference of two vectors.</returns>
        public static FloatPoint operator -(FloatPoint p1, FloatPoint p2)
        {
            return Subtract(p1, p2);
        }

        /// <summary>
        /// Gets the difference of two vectors.
        /// </summary>
        /// <param name="p1">The second subtrahend in the operation.</param>
        /// <param name="p2">The first subtrahend in the operation.</param>
        /// <returns>The difference of two vectors.</returns>
        private static FloatPoint Subtract(FloatPoint p1, FloatPoint p2)
        {
            // Returns p1 - p2 componentwise, so (5, 5) - (2, 1) is (3, 4).
            return new FloatPoint(p1.X - p2.X, p1.Y - p2.Y);
        }

        /// <summary>
        /// Converts a point to the PointF variable.
        /// </summary>
        /// <param name="p">The point to convert.</param>
        public static implicit operator PointF(FloatPoint p)
        {
            // Both types hold two floats, so conversion in either direction loses nothing.
            return ToPointF(p);
        }

        /// <summary>
        /// Converts a PointF variable to the FloatPoint variable.
        /// </summary>
        /// <param name="p">The PointF variable to convert.</param>
        public static implicit operator FloatPoint(PointF p)
        {
            return new FloatPoint(p);
        }

        /// <summary>
        /// Converts a point to the PointF variable.
        /// </summary>
        /// <param name="p">The point to convert.</param>
        private static PointF ToPointF(FloatPoint p)
        {
            return new PointF(p.X, p.Y);
        }

        #endregion Public fields

            #region Public members

        /// <summary>
        /// Gets the vector length.
        /// </summary>
        public float Length
        {
            // Euclidean length, so (3, 4) gives 5. The squares are summed in float before the
            // square root, so components beyond about 1.8e19 overflow to infinity.
            get { return (float)Math.Sqrt(this.X * this.X + this.Y * this.Y); }
        }
        #endregion Public members
    }
}
