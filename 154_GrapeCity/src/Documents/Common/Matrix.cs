/*
 * Holds a 2D affine transform as six doubles. It applies the transform to points, combines it with
 * other transforms, and builds translation, scale, rotation and skew transforms. Points are
 * treated as row vectors, so x' = M11·x + M21·y + M31 and y' = M12·x + M22·y + M32, and
 * A.Multiply(B) applies A first and B second. Operations that produce a transform return a new
 * Matrix and leave this one alone. The instance Translate, Scale, Rotate and Skew methods put
 * their step before the existing transform. Conversions to and from System.Numerics.Matrix3x2
 * narrow to or widen from float, and Invert returns null (or false) when the determinant's
 * magnitude is below float.Epsilon.
 */
using System;
using System.Numerics;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// The six doubles are the first two columns of a 3x3 matrix whose last column is fixed at 0,
    /// 0, 1, so only affine transforms can be held; equality compares the elements exactly, with no
    /// tolerance.
    /// </summary>
    internal class Matrix : IEquatable<Matrix>
    {
        /// <summary>
        /// Shared unit transform; all six fields are readonly, so no operation can alter this
        /// instance once it is built.
        /// </summary>
        public static readonly Matrix Identity = new Matrix(1, 0, 0, 1, 0, 0);

        // m11, m12, 0
		// m21, m22, 0
		// m31, m32, 0
		private readonly double a;
        private readonly double b;
        private readonly double c;
        private readonly double d;
        private readonly double e;
        private readonly double f;
        /// <summary>
        /// Period passed to Math.IEEERemainder by every rotation method; it reduces any angle to
        /// about −π..π before the snapping bands are tested.
        /// </summary>
        private const double TWOPI = 6.283185307179586; 

        public Matrix(double m11, double m12, double m21, double m22, double m31, double m32)
        {
            a = m11;
            b = m12;
            c = m21;
            d = m22;
            e = m31;
            f = m32;
        }

        /// <summary>
        /// Each float element of the Matrix3x2 widens to double without loss; ToMatrix3x2 goes the
        /// other way and can round.
        /// </summary>
        public Matrix(Matrix3x2 m)
        {
            a = m.M11;
            b = m.M12;
            c = m.M21;
            d = m.M22;
            e = m.M31;
            f = m.M32;
        }

        public double M11
        {
            get
            {
                return a;
            }
        }

        public double M12
        {
            get
            {
                return b;
            }
        }

        public double M21
        {
            get
            {
                return c;
            }
        }

        public double M22
        {
            get
            {
                return d;
            }
        }

        public double M31
        {
            get
            {
                return e;
            }
        }
        
        public double M32
        {
            get
            {
                return f;
            }
        }

        /// <summary>
        /// Compares exactly, so a matrix that differs from the unit transform only by rounding (for
        /// example 0.9999999999999999 in M11) reports false.
        /// </summary>
        public bool IsIdentity
        {
            get
            {
                return a == 1.0 && d == 1.0 &&
                    b == 0.0 && c == 0.0 &&
                    e == 0.0 && f == 0.0;
            }
        }

        /// <summary>
        /// Each double is cast to float, so values beyond float range become infinity and low-order
        /// digits are lost.
        /// </summary>
        public Matrix3x2 ToMatrix3x2()
        {
            return new Matrix3x2((float)a, (float)b, (float)c, (float)d, (float)e, (float)f);
        }

        /// <summary>
        /// Computes the row-vector mapping in double and narrows the result back to float. Example:
        /// Matrix(2, 0, 0, 3, 10, 20) sends (1, 1) to (2 + 10, 3 + 20) = (12, 23).
        /// </summary>
        public PointF Transform(PointF point)
        {
            double x = a * point.X + c * point.Y + e;
            double y = b * point.X + d * point.Y + f;
            return new PointF((float)x, (float)y);
        }

        public PointF Transform(float x, float y)
        {
            double resultX = a * x + c * y + e;
            double resultY = b * x + d * y + f;
            return new PointF((float)resultX, (float)resultY);
        }

        /// <summary>
        /// Keeps the full double precision of the result, unlike the two PointF-returning
        /// overloads.
        /// </summary>
        public (double x, double y) Transform(double x, double y)
        {
            double resultX = a * x + c * y + e;
            double resultY = b * x + d * y + f;
            return (resultX, resultY);
        }

        /// <summary>
        /// Overwrites points in place over the half-open range [startIndex, startIndex + count);
        /// e.g. startIndex 2 and count 3 rewrite elements 2, 3 and 4. If the range runs past the
        /// array, IndexOutOfRangeException is thrown after the earlier points have already been
        /// rewritten; a count of 0 or less changes nothing.
        /// </summary>
        public void Transform(PointF[] points, int startIndex, int count)
        {
            double cMatrixElement11 = a;
            double cMatrixElement12 = b;
            double cMatrixElement21 = c;
            double cMatrixElement22 = d;
            double cMatrixElement31 = e;
            double cMatrixElement32 = f;
            // From here on, count is the exclusive end index rather than a length.
            count += startIndex;
            for (int i = startIndex; i < count; ++i)
            {
                PointF ptfPoint = points[i];
                points[i] = new PointF((float)(cMatrixElement11 * ptfPoint.X + cMatrixElement21 * ptfPoint.Y + cMatrixElement31),
                    (float)(cMatrixElement12 * ptfPoint.X + cMatrixElement22 * ptfPoint.Y + cMatrixElement32));
            }
        }

        /// <summary>
        /// Returns this · rightMatrix, so a point goes through this transform first and rightMatrix
        /// second; the right operand's third column is 0, 0, 1, which is why its M31/M32 are simply
        /// added. Example: CreateTranslation(10, 0).Multiply(CreateScale(2)) gives (2, 0, 0, 2, 20,
        /// 0), sending (1, 0) to (11, 0) and then to (22, 0).
        /// </summary>
        public Matrix Multiply(Matrix rightMatrix)
        {
            if ((object)rightMatrix == null)
            {
                throw new ArgumentNullException(nameof(rightMatrix));
            }

            double rightMatrixElement11 = rightMatrix.M11;
            double rightMatrixElement12 = rightMatrix.M12;
            double rightMatrixElement21 = rightMatrix.M21;
            double rightMatrixElement22 = rightMatrix.M22;
            return new Matrix(a * rightMatrixElement11 + b * rightMatrixElement21,
                a * rightMatrixElement12 + b * rightMatrixElement22,
                c * rightMatrixElement11 + d * rightMatrixElement21,
                c * rightMatrixElement12 + d * rightMatrixElement22,
                e * rightMatrixElement11 + f * rightMatrixElement21 + rightMatrix.M31,
                e * rightMatrixElement12 + f * rightMatrixElement22 + rightMatrix.M32);
        }

        /// <summary>
        /// Same product with a Matrix3x2 on the right. The sums are done in double because this
        /// matrix's elements are double, then each one is cast to float.
        /// </summary>
        public Matrix3x2 Multiply(Matrix3x2 rightMatrix)
        {
            float rightMatrixElement11 = rightMatrix.M11;
            float rightMatrixElement12 = rightMatrix.M12;
            float rightMatrixElement21 = rightMatrix.M21;
            float rightMatrixElement22 = rightMatrix.M22;
            return new Matrix3x2(
                (float)(a * rightMatrixElement11 + b * rightMatrixElement21),
                (float)(a * rightMatrixElement12 + b * rightMatrixElement22),
                (float)(c * rightMatrixElement11 + d * rightMatrixElement21),
                (float)(c * rightMatrixElement12 + d * rightMatrixElement22),
                (float)(e * rightMatrixElement11 + f * rightMatrixElement21 + rightMatrix.M31),
                (float)(e * rightMatrixElement12 + f * rightMatrixElement22 + rightMatrix.M32)
            );
        }

        /// <summary>
        /// Closed-form inverse: the adjugate of the 2x2 part and a matching offset, each divided by
        /// the determinant M11·M22 − M21·M12. A zero determinant flattens the plane, so null is
        /// returned and callers must check the result. Example: the inverse of Matrix(2, 0, 0, 4,
        /// 6, 8) is (0.5, 0, 0, 0.25, −3, −2), which sends (8, 12) back to (1, 1).
        /// </summary>
        public Matrix Invert()
        {
            // determinant
            double determinant = M11 * M22 - M21 * M12;
            if (Math.Abs(determinant) < float.Epsilon)
            {
                return null;
            }

            determinant = 1.0 / determinant;
            return new Matrix(
                M22 * determinant,
                -M12 * determinant,
                -M21 * determinant,
                M11 * determinant,
                (M21 * M32 - M31 * M22) * determinant,
                (M31 * M12 - M11 * M32) * determinant);
        }

        /// <summary>
        /// Same arithmetic and threshold as Invert(), but reports a singular matrix through a false
        /// return, with result set to null.
        /// </summary>
        public bool Invert(out Matrix result)
        {
            // determinant
            var determinant = M11 * M22 - M21 * M12;
            if (Math.Abs(determinant) < float.Epsilon)
            {
                result = null;
                return false;
            }

            determinant = 1.0 / determinant;
            result = new Matrix(
                M22 * determinant,
                -M12 * determinant,
                -M21 * determinant,
                M11 * determinant,
                (M21 * M32 - M31 * M22) * determinant,
                (M31 * M12 - M11 * M32) * determinant);
            return true;
        }

        /// <summary>
        /// Prepends a translation. The new offset is (x, y) pushed through this matrix's 2x2 part
        /// plus the old offset, which equals CreateTranslation(point) · this. Example: on
        /// CreateScale(2), Translate(3, 4) sets the offset to (6, 8), the doubled image of (3, 4).
        /// </summary>
        public Matrix Translate(PointF point)
        {
            double resultM31 = point.X * M11 + point.Y * M21 + M31;
            double resultM32 = point.X * M12 + point.Y * M22 + M32;

            return new Matrix(M11, M12, M21, M22, resultM31, resultM32);
        }

        public Matrix Translate(double xPosition, double yPosition)
        {
            double resultM31 = xPosition * M11 + yPosition * M21 + M31;
            double resultM32 = xPosition * M12 + yPosition * M22 + M32;

            return new Matrix(M11, M12, M21, M22, resultM31, resultM32);
        }

        /// <summary>
        /// Equal to CreateScale(scaleFactor) · this: it scales the two 2x2 rows and leaves the
        /// offset row unchanged, so the scale acts on points before the existing translation does.
        /// </summary>
        public Matrix Scale(double scaleFactor)
        {
            return new Matrix(scaleFactor * M11, scaleFactor * M12, scaleFactor * M21,
                scaleFactor * M22, M31, M32);
        }

        /// <summary>
        /// sx multiplies the row that y never touches (the one carrying x) and sy the row carrying
        /// y; a 0 factor makes the determinant 0, so Invert then returns null.
        /// </summary>
        public Matrix Scale(double sx, double sy)
        {
            return new Matrix(sx * M11, sx * M12, sy * M21, sy * M22, M31, M32);
        }

        /// <summary>
        /// Equal to CreateScale(sx, sy, centerPoint) · this. The center shift ((1 − sx)·cx, (1 −
        /// sy)·cy) is pushed through this matrix's 2x2 part and added to the old offset. With this
        /// = Identity, sx = sy = 2 and center (5, 5), the offset is (−5, −5), so (5, 5) stays at
        /// (5, 5).
        /// </summary>
        public Matrix Scale(double sx, double sy, PointF centerPoint)
        {
            double cxDiff = (1.0 - sx) * centerPoint.X;
            double cyDiff = (1.0 - sy) * centerPoint.Y;

            return new Matrix(sx * M11, sx * M12, sy * M21, sy * M22, cxDiff * M11 + cyDiff * M21 + M31, cxDiff * M12 + cyDiff * M22 + M32);
        }

        /// <summary>
        /// Same as the PointF overload, with the center given as doubles.
        /// </summary>
        public Matrix Scale(double sx, double sy, double cx, double cy)
        {
            double cxDiff = (1.0 - sx) * cx;
            double cyDiff = (1.0 - sy) * cy;

            return new Matrix(sx * M11, sx * M12, sy * M21, sy * M22, cxDiff * M11 + cyDiff * M21 + M31, cxDiff * M12 + cyDiff * M22 + M32);
        }

        /// <summary>
        /// Prepends the rotation Matrix(cos, sin, −sin, cos, 0, 0) and leaves the offset unchanged,
        /// so the turn happens about the origin before the existing transform runs.
        /// </summary>
        public Matrix Rotate(double radians)
        {
            var remainder = Math.IEEERemainder(radians, TWOPI);
            double sin;
            double cos;
            // Inside each narrow band, cos and sin are set to exact 0 or ±1 instead of computed,
            // so the matrix gets exact zeros rather than residue such as Math.Cos(Math.PI / 2) ≈
            // 6.1e-17. For example, Math.PI / 2 lands in the second band and yields cos 0, sin 1;
            // angles outside every band use Math.Cos and Math.Sin.
            if (remainder > -0.0000174532943 && remainder < 0.0000174532943)
            {
                cos = 1.0;
                sin = 0.0;
            }
            else if(remainder > 1.5707790000000001 && remainder < 1.5708137800000001)
            {
                cos = 0.0;
                sin = 1.0;
            }
            else if (remainder < -3.14157534 || remainder > 3.14157534)
            {
                // A half turn can reduce to a value near +π or near −π, so this band is tested at
                // both ends.
                cos = -1.0;
                sin = 0.0;
            }
            else if (remainder > -1.57081378 && remainder < -1.5707790000000001)
            {
                cos = 0.0;
                sin = -1.0;
            }
            else
            {
                cos = Math.Cos(remainder);
                sin = Math.Sin(remainder);
            }
            
            // Computes R · this row by row: the new first row is cos·row1 + sin·row2, and the new
            // second row is −sin·row1 + cos·row2.
            double rotatedM11 = cos * M11 + sin * M21;
            double rotatedM12 = cos * M12 + sin * M22;
            double rotatedM21 = -sin * M11 + cos * M21;
            double rotatedM22 = -sin * M12 + cos * M22;

            return new Matrix(rotatedM11, rotatedM12, rotatedM21, rotatedM22, M31, M32);
        }

        /// <summary>
        /// Converts the center to double and defers to the (radians, cx, cy) overload.
        /// </summary>
        public Matrix Rotate(double radians, PointF centerPoint)
        {
            return Rotate(radians, (double)centerPoint.X, (double)centerPoint.Y);
        }

        /// <summary>
        /// Equal to CreateRotation(radians, cx, cy) · this; the angle reduction and snapping bands
        /// match Rotate(radians).
        /// </summary>
        public Matrix Rotate(double radians, double cx, double cy)
        {
            var remainder = Math.IEEERemainder(radians, TWOPI);
            double sin;
            double cos;
            if (remainder > -0.0000174532943 && remainder < 0.0000174532943)
            {
                cos = 1.0;
                sin = 0.0;
            }
            else if (remainder > 1.5707790000000001 && remainder < 1.5708137800000001)
            {
                cos = 0.0;
                sin = 1.0;
            }
            else if (remainder < -3.14157534 || remainder > 3.14157534)
            {
                cos = -1.0;
                sin = 0.0;
            }
            else if (remainder > -1.57081378 && remainder < -1.5707790000000001)
            {
                cos = 0.0;
                sin = -1.0;
            }
            else
            {
                cos = Math.Cos(remainder);
                sin = Math.Sin(remainder);
            }
            // cxDiff and cyDiff are the offset that keeps the center fixed: solving cx = cos·cx −
            // sin·cy + e gives e = cx·(1 − cos) + cy·sin, and f follows likewise. With a snapped
            // cos 0, sin 1 about (1, 0), the offset is (1, −1), so (1, 0) stays put and (2, 0)
            // goes to (1, 1).
            double cosdiff = 1.0 - cos;
            double cxDiff = cx * cosdiff + cy * sin;
            double cyDiff = cy * cosdiff - cx * sin;
            double rotatedM11 = cos * M11 + sin * M21;
            double rotatedM12 = cos * M12 + sin * M22;
            double rotatedM21 = -sin * M11 + cos * M21;
            double rotatedM22 = -sin * M12 + cos * M22;

            // As in Translate, the center offset is pushed through this matrix's 2x2 part and
            // added to the old offset.
            return new Matrix(rotatedM11, rotatedM12, rotatedM21, rotatedM22,
                cxDiff * M11 + cyDiff * M21 + M31,
                cxDiff * M12 + cyDiff * M22 + M32);
        }

        /// <summary>
        /// Prepends the shear CreateSkew(radiansX, radiansY): M21 = tan(radiansX) adds
        /// tan(radiansX)·y to x, and M12 = tan(radiansY) adds tan(radiansY)·x to y; the offset row
        /// is unchanged.
        /// </summary>
        public Matrix Skew(double radiansX, double radiansY)
        {
            var m21 = Math.Tan(radiansX);
            var m12 = Math.Tan(radiansY);
            return new Matrix(m12 * M21 + M11, m12 * M22 + M12, m21 * M11 + M21, m21 * M12 + M22, M31, M32);
        }

        /// <summary>
        /// The offset (−cy·tan(radiansX), −cx·tan(radiansY)) cancels the shear at the center and is
        /// pushed through this matrix's 2x2 part. Example: with Identity, radiansX = Math.PI / 4
        /// (tan ≈ 1), radiansY = 0 and center (0, 2), the offset is about (−2, 0), so (0, 2) stays
        /// near (0, 2) and (0, 0) moves to about (−2, 0).
        /// </summary>
        public Matrix Skew(double radiansX, double radiansY, PointF centerPoint)
        {
            var m21 = Math.Tan(radiansX);
            var m12 = Math.Tan(radiansY);
            double cxdiff = -centerPoint.Y * m21;
            double cydiff = -centerPoint.X * m12;
            return new Matrix(m12 * M21 + M11, m12 * M22 + M12, m21 * M11 + M21, m21 * M12 + M22, cxdiff * M11 + cydiff * M21 + M31, cxdiff * M12 + cydiff * M22 + M32);
        }

        /// <summary>
        /// Same as the PointF overload, with the center given as doubles.
        /// </summary>
        public Matrix Skew(double radiansX, double radiansY, double cx, double cy)
        {
            var m21 = Math.Tan(radiansX);
            var m12 = Math.Tan(radiansY);
            double cxdiff = -cy * m21;
            double cydiff = -cx * m12;
            return new Matrix(m12 * M21 + M11, m12 * M22 + M12, m21 * M11 + M21, m21 * M12 + M22, cxdiff * M11 + cydiff * M21 + M31, cxdiff * M12 + cydiff * M22 + M32);
        }

        /// <summary>
        /// Equal to Skew(radians, 0): only the second row changes, to tan·row1 + row2.
        /// </summary>
        public Matrix SkewX(double radians)
        {
            var temp = Math.Tan(radians);
            return new Matrix(M11, M12, temp * M11 + M21, temp * M12 + M22, M31, M32);
        }

        /// <summary>
        /// Equal to Skew(0, radians): only the first row changes, to row1 + tan·row2.
        /// </summary>
        public Matrix SkewY(double radians)
        {
            var temp = Math.Tan(radians);
            return new Matrix(temp * M21 + M11, temp * M22 + M12, M21, M22, M31, M32);
        }

        /// <summary>
        /// Each builder starts from the unit matrix; CreateTranslation fills only the offset row.
        /// </summary>
        public static Matrix CreateTranslation(PointF point)
        {
            return new Matrix(1.0, 0.0, 0.0, 1.0, (double)point.X, (double)point.Y);
        }

        public static Matrix CreateTranslation(double xPosition, double yPosition)
        {
            return new Matrix(1.0, 0.0, 0.0, 1.0, xPosition, yPosition);
        }

        public static Matrix CreateScale(double scale)
        {
            return new Matrix(scale, 0.0, 0.0, scale, 0.0, 0.0);
        }

        /// <summary>
        /// The offset (1 − scale)·center keeps the center fixed. Example: scale 3 about (2, 1)
        /// gives offset (−4, −2), so (2, 1) maps to (6 − 4, 3 − 2) = (2, 1).
        /// </summary>
        public static Matrix CreateScale(double scale, PointF centerPoint)
        {
            var scaleCo = 1.0 - scale;
            return new Matrix(scale, 0.0, 0.0, scale, scaleCo * centerPoint.X, scaleCo * centerPoint.Y);
        }

        public static Matrix CreateScale(double scale, double cx, double cy)
        {
            var scaleCo = 1.0 - scale;
            return new Matrix(scale, 0.0, 0.0, scale, scaleCo * cx, scaleCo * cy);
        }

        /// <summary>
        /// Non-uniform scale about the origin; a 0 factor gives a zero determinant, so Invert
        /// returns null.
        /// </summary>
        public static Matrix CreateScale(double xScale, double yScale)
        {
            return new Matrix(xScale, 0.0, 0.0, yScale, 0.0, 0.0);
        }

        public static Matrix CreateScale(double xScale, double yScale, PointF centerPoint)
        {
            return new Matrix(xScale, 0.0, 0.0, yScale, (1.0 - xScale) * centerPoint.X,
                (1.0 - yScale) * centerPoint.Y);
        }

        public static Matrix CreateScale(double xScale, double yScale, double cx, double cy)
        {
            return new Matrix(xScale, 0.0, 0.0, yScale, (1.0 - xScale) * cx, (1.0 - yScale) * cy);
        }

        /// <summary>
        /// Uses the same angle reduction and snapping bands as Rotate. With positive radians, (1,
        /// 0) turns toward (0, 1), e.g. Math.PI / 2 maps it to exactly (0, 1).
        /// </summary>
        public static Matrix CreateRotation(double radians)
        {
            var remainder = Math.IEEERemainder(radians, TWOPI);
            double sin;
            double cos;
            if (remainder > -0.0000174532943 && remainder < 0.0000174532943)
            {
                cos = 1.0;
                sin = 0.0;
            }
            else if (remainder > 1.5707790000000001 && remainder < 1.5708137800000001)
            {
                cos = 0.0;
                sin = 1.0;
            }
            else if (remainder < -3.14157534 || remainder > 3.14157534)
            {
                cos = -1.0;
                sin = 0.0;
            }
            else if (remainder > -1.57081378 && remainder < -1.5707790000000001)
            {
                cos = 0.0;
                sin = -1.0;
            }
            else
            {
                cos = Math.Cos(remainder);
                sin = Math.Sin(remainder);
            }
            return new Matrix(cos, sin, -sin, cos, 0.0, 0.0);
        }

        public static Matrix CreateRotation(double radians, PointF centerPoint)
        {
            return CreateRotation(radians, (double)centerPoint.X, (double)centerPoint.Y);
        }

        /// <summary>
        /// Same snapping as CreateRotation(radians), with the center-fixing offset derived as in
        /// Rotate(radians, cx, cy).
        /// </summary>
        public static Matrix CreateRotation(double radians, double cx, double cy)
        {
            var remainder = Math.IEEERemainder(radians, TWOPI);
            double sin;
            double cos;
            if (remainder > -0.0000174532943 && remainder < 0.0000174532943)
            {
                cos = 1.0;
                sin = 0.0;
            }
            else if (remainder > 1.5707790000000001 && remainder < 1.5708137800000001)
            {
                cos = 0.0;
                sin = 1.0;
            }
            else if (remainder < -3.14157534 || remainder > 3.14157534)
            {
                cos = -1.0;
                sin = 0.0;
            }
            else if (remainder > -1.57081378 && remainder < -1.5707790000000001)
            {
                cos = 0.0;
                sin = -1.0;
            }
            else
            {
                cos = Math.Cos(remainder);
                sin = Math.Sin(remainder);
            }
            double cosDiff = 1.0 - cos;
            return new Matrix(cos, sin, -sin, cos, (cosDiff * cx + cy * sin), (cosDiff * cy - cx * sin));
        }

        /// <summary>
        /// Both shear terms sit on a unit diagonal about the origin: M12 = tan(radiansY) and M21 =
        /// tan(radiansX).
        /// </summary>
        public static Matrix CreateSkew(double radiansX, double radiansY)
        {
            var m12 = Math.Tan(radiansY);
            var m21 = Math.Tan(radiansX);
            return new Matrix(1.0, m12, m21, 1.0, 0.0, 0.0);
        }

        /// <summary>
        /// The offset (−cy·tan(radiansX), −cx·tan(radiansY)) cancels the shear at the center, so
        /// the center maps to itself.
        /// </summary>
        public static Matrix CreateSkew(double radiansX, double radiansY, PointF centerPoint)
        {
            var m21 = Math.Tan(radiansX);
            var m12 = Math.Tan(radiansY);
            return new Matrix(1.0, m12, m21, 1.0, -centerPoint.Y * m21, -centerPoint.X * m12);
        }

        public static Matrix CreateSkew(double radiansX, double radiansY, double cx, double cy)
        {
            var m21 = Math.Tan(radiansX);
            var m12 = Math.Tan(radiansY);
            return new Matrix(1.0, m12, m21, 1.0, -cy * m21, -cx * m12);
        }

        /// <summary>
        /// Uses the current thread's culture, so the decimal separator in the text follows that
        /// culture.
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                CultureInfo.CurrentCulture, "[M11:{0} M12:{1}] [M21:{2} M22:{3}] [M31:{4} M32:{5}]", a, b, c, d, e, f);
        }

        /// <summary>
        /// Each element is formatted with formatProvider before insertion, so the provider decides
        /// the number text while the bracket layout stays fixed.
        /// </summary>
        public string ToString(IFormatProvider formatProvider)
        {
            return String.Format(
                formatProvider, "[M11:{0} M12:{1}] [M21:{2} M22:{3}] [M31:{4} M32:{5}]", a.ToString(formatProvider), b.ToString(formatProvider), c.ToString(formatProvider), d.ToString(formatProvider), e.ToString(formatProvider), f.ToString(formatProvider));
        }


        /// <summary>
        /// Folds in each element's hash after rotating it by 5, 10, 15, 20 or 25 bits and XOR-ing
        /// it, so swapping two elements usually changes the result.
        /// </summary>
        public override int GetHashCode()
        {
            uint num = (uint)this.M11.GetHashCode();
            uint num2 = (uint)this.M12.GetHashCode();
            num ^= ((num2 << 5) | (num2 >> 27));
            num2 = (uint)this.M21.GetHashCode();
            num ^= ((num2 << 10) | (num2 >> 22));
            num2 = (uint)this.M22.GetHashCode();
            num ^= ((num2 << 15) | (num2 >> 17));
            num2 = (uint)this.M31.GetHashCode();
            num ^= ((num2 << 20) | (num2 >> 12));
            num2 = (uint)this.M32.GetHashCode();
            num ^= ((num2 << 25) | (num2 >> 7));

            return (int)num;
        }

        /// <summary>
        /// Reference equality is tested first, so a matrix holding NaN equals itself but not an
        /// element-wise copy, because NaN == NaN is false; a null other gives false.
        /// </summary>
        public bool Equals(Matrix other)
        {
            return
                ReferenceEquals(other, this) ||
                !ReferenceEquals(other, null) &&
                a == other.a && b == other.b &&
                c == other.c && d == other.d &&
                e == other.e && f == other.f;
        }

        /// <summary>
        /// The as cast turns null and non-Matrix values into null, which the typed Equals maps to
        /// false.
        /// </summary>
        public override bool Equals(object value)
        {
            return Equals(value as Matrix);
        }

        /// <summary>
        /// Multiplies two matrices.
        /// </summary>
        /// <param name="leftMatrix">The first matrix.</param>
        /// <param name="rightMatrix">The second matrix.</param>
        /// <returns>The result of the matrix multiplication.</returns>
        public static Matrix operator *(Matrix leftMatrix, Matrix rightMatrix)
        {
            // Only the left operand is checked here; a null right operand is rejected by Multiply
            // with its own ArgumentNullException.
            if ((object)leftMatrix == null)
            {
                throw new ArgumentNullException(nameof(leftMatrix));
            }

            return leftMatrix.Multiply(rightMatrix);
        }

        /// <summary>
        /// Matrix3x2 is a struct, so only the left operand can be null; the result has float
        /// elements as described for Multiply(Matrix3x2).
        /// </summary>
        public static Matrix3x2 operator *(Matrix leftMatrix, Matrix3x2 rightMatrix)
        {
            if ((object)leftMatrix == null)
            {
                throw new ArgumentNullException(nameof(leftMatrix));
            }

            return leftMatrix.Multiply(rightMatrix);
        }

        /// <summary>
        /// Exact comparision of two matrices. Please notice round error and loss of 
        /// floating presision can cause problems.
        /// </summary>
        /// <param name="matrix1">The first matrix.</param>
        /// <param name="matrix2">The second matrix.</param>
        /// <returns>True if the matrices are equal, false otherwise.</returns>
        public static bool operator ==(Matrix matrix1, Matrix matrix2)
        {
            // Two nulls are equal and one null is not; otherwise Equals does the exact element
            // comparison.
            if ((object)matrix1 != null)
            {
                return matrix1.Equals(matrix2);
            }

            return (object)matrix2 == null;
        }

        /// <summary>
        /// Exact comparision of two matrices. Please notice round error and loss of 
        /// floating presision can cause problems.
        /// </summary>
        /// <param name="matrix1">The first matrix.</param>
        /// <param name="matrix2">The second matrix.</param>
        /// <returns>True if the matrices are not equal, false otherwise.</returns>
        public static bool operator !=(Matrix matrix1, Matrix matrix2)
        {
            // Mirrors operator == case by case, so the two operators never disagree.
            if ((object)matrix1 != null)
            {
                return !matrix1.Equals(matrix2);
            }

            return (object)matrix2 != null;
        }
    }
}
