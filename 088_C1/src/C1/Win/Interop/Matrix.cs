using System;
using System.ComponentModel;

namespace C1.Win.Interop
{
    /// <summary>
    /// The <see cref="Matrix"/> structure represents an affine transformation matrix.
    /// It is used as an auxiliary structure for geometric calculations.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    struct Matrix
    {
        /// <summary>
        /// Gets a <see cref="Matrix"/> structure that represents the identity matrix.
        /// </summary>
        public static readonly Matrix Identity = new Matrix(1, 0, 0, 1, 0, 0);

        /// <summary>
        /// Creates and initializes a matrix. All of the matrix values are specified explicitly.
        /// </summary>
        /// <param name="M11">The multiplier at position (1, 1) in the matrix.</param>
        /// <param name="M12">The multiplier at position (1, 2) in the matrix.</param>
        /// <param name="M21">The multiplier at position (2, 1) in the matrix.</param>
        /// <param name="M22">The multiplier at position (2, 2) in the matrix.</param>
        /// <param name="offsetX">The X distance of the translation vector.</param>
        /// <param name="offsetY">The Y distance of the translation vector.</param>
        public Matrix(double M11, double M12, double M21, double M22, double offsetX, double offsetY)
        {
            this.M11 = M11;
            this.M12 = M12;
            this.M21 = M21;
            this.M22 = M22;
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
        }

        /// <summary>
        /// The multiplier at position (1, 1) in the matrix.
        /// </summary>
        public double M11;
        /// <summary>
        /// The multiplier at position (1, 2) in the matrix.
        /// </summary>
        public double M12;
        /// <summary>
        /// The multiplier at position (2, 1) in the matrix.
        /// </summary>
        public double M21;
        /// <summary>
        /// The multiplier at position (2, 2) in the matrix.
        /// </summary>
        public double M22;
        /// <summary>
        /// The X distance of the translation vector.
        /// </summary>
        public double OffsetX;
        /// <summary>
        /// The Y distance of the translation vector.
        /// </summary>
        public double OffsetY;

        /// <summary>
        /// Converts the numeric values of this Matrix structure to its equivalent string representation.
        /// </summary>
        /// <returns>The string representation of the numeric values of this Matrix structure.</returns>
        public override string ToString()
        {
            return String.Format("{0}; {1}; {2}; {3}; {4}; {5}", M11, M12, M21, M22, OffsetX, OffsetY);
        }

        /// <summary>
        /// Returns a value indicating whether this Matrix represents the identity matrix. This property is read-only.
        /// </summary>
        public bool IsIdentity { get { return Equals(Identity); } }

        /// <summary>
        /// Applies the geometric transformation represented by this <see cref="Matrix"/> to the specified point.
        /// </summary>
        /// <param name="point">The point to transform.</param>
        /// <returns>The result of the transformation.</returns>
        public Point Transform(Point point)
        {
            return Transform(point.X, point.Y);
        }

        /// <summary>
        /// Applies the geometric transformation represented by this <see cref="Matrix"/> to the specified point.
        /// </summary>
        /// <param name="x">X component.</param>
        /// <param name="y">Y component.</param>
        /// <returns>The result of the transformation.</returns>
        public Point Transform(double x, double y)
        {
            // Uses the row-vector convention (x, y, 1) times the matrix, so M21 scales y into the
            // new x and the offsets are added last.
            return new Point(x * M11 + y * M21 + OffsetX, x * M12 + y * M22 + OffsetY);
        }


        /// <summary>
        /// Multiplies this <see cref="Matrix"/> by the matrix specified in the param> and stores
        /// the result in the result. The multiplication is performed this matrix in the leftand the specified matrix on the right.
        /// </summary>
        /// <param name="right">The right matrix in the multiplication operation.</param>
        /// <param name="result">Matrix where the result of multiplication will be placed.</param>
        public void Multiply(ref Matrix right, out Matrix result)
        {
            result = new Matrix();

            // Computes this times right. Because points are row vectors, the result applies this
            // transform first and right second.
            result.M11 = M11 * right.M11 + M12 * right.M21;
            result.M12 = M11 * right.M12 + M12 * right.M22;
            result.M21 = M21 * right.M11 + M22 * right.M21;
            result.M22 = M21 * right.M12 + M22 * right.M22;
            // The translation of this matrix also passes through the linear part of right before
            // right's own offsets are added.
            result.OffsetX = OffsetX * right.M11 + OffsetY * right.M21 + right.OffsetX;
            result.OffsetY = OffsetX * right.M12 + OffsetY * right.M22 + right.OffsetY;
        }

        /// <summary>
        /// Multiplies this <see cref="Matrix"/> by the matrix specified in the param> and returns the result.
        /// The multiplication is performed this matrix in the leftand the specified matrix on the right.
        /// </summary>
        /// <param name="right">The right matrix in the multiplication operation.</param>
        /// <returns>The result of the multiplication.</returns>
        public Matrix Multiply(Matrix right)
        {
            Matrix result;
            // right is a copy held by this method, so passing it by ref cannot change the caller's
            // matrix.
            Multiply(ref right, out result);
            return result;
        }
    }
}
