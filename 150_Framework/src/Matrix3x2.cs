/*
 * Represents 2D affine transforms as 3x3 float matrices in row-vector layout, where a point (x, y)
 * maps to (x*M11 + y*M21 + OffsetX, x*M12 + y*M22 + OffsetY). Each operation such as Rotate, Scale
 * or Translate builds a small matrix. It hands that matrix to LeftMultiply for Prepend or to
 * RightMultiply for Append, and the overloads without an order use Append. Composite operations
 * like RotateAround chain these calls, so their order decides the result. Vector2 carries points
 * in and out and converts to and from integer Points, and explicit casts exchange values with
 * System.Drawing.Drawing2D.Matrix.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Mathematics;

/// <summary>
///     3x2 Matrix type, useful for geometric transformation.
/// </summary>
/// <remarks>
///     | Row 1 | M11   M12   0 |
///     | Row 2 | M21   M22   0 |
///     | Row 3 | OffsetX OffsetY 1 |
/// </remarks>
internal sealed class Matrix2D : Matrix<float>
{
    /// <summary>
    /// Starts as the identity, so a fresh instance maps every point to itself.
    /// </summary>
    public Matrix2D()
    {
        elements = new float[,] { { 1f, 0f, 0f }, { 0f, 1f, 0f }, { 0f, 0f, 1f } };
    }

    /// <summary>
    ///     Construct a Matrix structure.
    /// </summary>
    /// <param name="m11">Value at Row 1 Column 1</param>
    /// <param name="m12">Value at Row 1 Column 2</param>
    /// <param name="m21">Value at Row 2 Column 1</param>
    /// <param name="m22">Value at Row 2 Column 2</param>
    /// <param name="offsetX">Value at Row 3 Column 1</param>
    /// <param name="offsetY">Value at Row 3 Column 2</param>
    public Matrix2D(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
    {
        elements = new float[,] { { m11, m12, 0f }, { m21, m22, 0f }, { offsetX, offsetY, 1f } };
    }

    /// <summary>
    /// Pure translation: the linear part stays identity and only row 3 holds the offset.
    /// </summary>
    public Matrix2D(float offsetX, float offsetY)
    {
        elements = new float[,] { { 1f, 0f, 0f }, { 0f, 1f, 0f }, { offsetX, offsetY, 1f } };
    }

    /// <summary>
    /// Linear part only, with zero offset; the operation methods below use this form for rotation,
    /// scaling and reflection.
    /// </summary>
    public Matrix2D(float m11, float m12, float m21, float m22)
    {
        elements = new float[,] { { m11, m12, 0f }, { m21, m22, 0f }, { 0f, 0f, 1f } };
    }

    /// <summary>
    /// The named properties map onto cells of the 3x3 array by row and column; the third column has
    /// no property, and the constructors set it to 0, 0, 1.
    /// </summary>
    public float M11
    {
        get { return this[0, 0]; }
        set { this[0, 0] = value; }
    }

    public float M12
    {
        get { return this[0, 1]; }
        set { this[0, 1] = value; }
    }

    public float M21
    {
        get { return this[1, 0]; }
        set { this[1, 0] = value; }
    }

    public float M22
    {
        get { return this[1, 1]; }
        set { this[1, 1] = value; }
    }

    public float OffsetX
    {
        get { return this[2, 0]; }
        set { this[2, 0] = value; }
    }

    public float OffsetY
    {
        get { return this[2, 1]; }
        set { this[2, 1] = value; }
    }

    /// <summary>
    /// rotate the current matrix by degree
    /// </summary>
    public void Rotate(float value)
    {
        Rotate(value, MatrixOrder.Append);
    }

    public void Translate(float dx, float dy)
    {
        Translate(dx, dy, MatrixOrder.Append);
    }

    /// <summary>
    /// Scale
    /// </summary>
    public void Scale(float sx, float sy)
    {
        Scale(sx, sy, MatrixOrder.Append);
    }

    public void SwapScale(float sx, float sy)
    {
        SwapScale(sx, sy, MatrixOrder.Append);
    }

    /// <summary>
    /// Reverse Y Direction
    /// </summary>
    public void FlipY()
    {
        FlipY(MatrixOrder.Append);
    }

    /// <summary>
    /// Reverse X Direction
    /// </summary>
    public void FlipX()
    {
        FlipX(MatrixOrder.Append);
    }

    /// <summary>
    /// switch X Y direction
    /// </summary>
    public void Transpose()
    {
        Transpose(MatrixOrder.Append);
    }

    public void ReflectDiagonal()
    {
        ReflectDiagonal(MatrixOrder.Append);
    }

    public void Rotate(float angle, MatrixOrder order)
    {
        // Converts degrees to radians. With the row-vector layout, 90 degrees sends (1, 0) to
        // about (0, 1), which is a counterclockwise turn when y points up.
        angle = angle * 3.1415927f / 180f;
        float sin = (float)Math.Sin(angle);
        float cos = (float)Math.Cos(angle);
        Matrix2D matrix = new Matrix2D(cos, sin, -sin, cos);
        if (order == MatrixOrder.Prepend)
        {
            LeftMultiply(matrix);
            return;
        }

        RightMultiply(matrix);
    }

    public void Translate(float dx, float dy, MatrixOrder order)
    {
        Matrix2D matrix = new Matrix2D(dx, dy);
        if (order == MatrixOrder.Prepend)
        {
            LeftMultiply(matrix);
            return;
        }

        RightMultiply(matrix);
    }

    public void Scale(float sx, float sy, MatrixOrder order)
    {
        Matrix2D matrix = new Matrix2D(sx, 0f, 0f, sy);
        if (order == MatrixOrder.Prepend)
        {
            LeftMultiply(matrix);
            return;
        }

        RightMultiply(matrix);
    }

    public void SwapScale(float sx, float sy, MatrixOrder order)
    {
        // Scales and swaps the axes at once, so (x, y) becomes (y*sx, x*sy); with sx = 2 and sy =
        // 3, the point (1, 0) goes to (0, 3).
        Matrix2D matrix = new Matrix2D(0f, sy, sx, 0f);
        if (order == MatrixOrder.Prepend)
        {
            LeftMultiply(matrix);
            return;
        }

        RightMultiply(matrix);
    }

    public void FlipY(MatrixOrder order)
    {
        // Negates y only, so (x, y) becomes (x, -y).
        Matrix2D matrix = new Matrix2D(1f, 0f, 0f, -1f);
        if (order == MatrixOrder.Prepend)
        {
            LeftMultiply(matrix);
            return;
        }

        RightMultiply(matrix);
    }

    public void FlipX(MatrixOrder order)
    {
        Matrix2D matrix = new Matrix2D(-1f, 0f, 0f, 1f);
        if (order == MatrixOrder.Prepend)
        {
            LeftMultiply(matrix);
            return;
        }

        RightMultiply(matrix);
    }

    public void Transpose(MatrixOrder order)
    {
        // Swaps x and y, which mirrors points across the line y = x; ReflectDiagonal builds the
        // same matrix.
        Matrix2D matrix = new Matrix2D(0f, 1f, 1f, 0f);
        if (order == MatrixOrder.Prepend)
        {
            LeftMultiply(matrix);
            return;
        }

        RightMultiply(matrix);
    }

    public void ReflectDiagonal(MatrixOrder order)
    {
        Matrix2D matrix = new Matrix2D(0f, 1f, 1f, 0f);
        if (order == MatrixOrder.Prepend)
        {
            LeftMultiply(matrix);
            return;
        }

        RightMultiply(matrix);
    }

    public Vector2 TransformPoint(Vector2 point)
    {
        // Multiplies the row vector by the matrix; for a scale of 2 with OffsetX 10, (2, 3)
        // becomes (14, 6).
        return new Vector2(point.X * M11 + point.Y * M21 + OffsetX, point.X * M12 + point.Y * M22 + OffsetY);
    }

    public Vector2 InverseTransformPoint(Vector2 point)
    {
        // Removes the offset and then solves the linear part by Cramer's rule, so it undoes
        // TransformPoint without building an inverse matrix. Continuing the example, (14, 6) gives
        // ((4*2 - 6*0)/4, (6*2 - 4*0)/4) = (2, 3). A zero determinant divides floats by zero and
        // yields infinite or NaN coordinates rather than an exception.
        float determinant = M11 * M22 - M12 * M21;
        return new Vector2(((point.X - OffsetX) * M22 - (point.Y - OffsetY) * M21) / determinant, ((point.Y - OffsetY) * M11 - (point.X - OffsetX) * M12) / determinant);
    }

    public void RotateAround(Vector2 center, float angle)
    {
        RotateAround(center, angle, MatrixOrder.Append);
    }

    public void RotateAroundAxis(Vector2 start, Vector2 end)
    {
        RotateAroundAxis(start, end, MatrixOrder.Append);
    }

    public void ScaleAround(Vector2 center, float sx, float sy)
    {
        ScaleAround(center, sx, sy, MatrixOrder.Append);
    }

    public void RotateAround(Vector2 center, float angle, MatrixOrder order)
    {
        if (order == MatrixOrder.Prepend)
        {
            // Prepend puts each new step in front of the earlier ones, so the same three steps are
            // issued in reverse order.
            Translate(center.X, center.Y, order);
            Rotate(angle, order);
            Translate(-center.X, -center.Y, order);
            return;
        }

        // Moves the center to the origin, turns, and moves it back, so the center stays fixed.
        Translate(-center.X, -center.Y, order);
        Rotate(angle, order);
        Translate(center.X, center.Y, order);
    }

    public void RotateAroundAxis(Vector2 start, Vector2 end, MatrixOrder order)
    {
        // Gives the angle of the line from start to end in degrees, within -90 to 90 from Atan. A
        // vertical line, including start equal to end, uses 90 instead of dividing by zero.
        float angle = end.X == start.X ? 90f : (float)(Math.Atan((end.Y - start.Y) / (end.X - start.X)) * 180d / Math.PI);
        if (order == MatrixOrder.Prepend)
        {
            Translate(start.X, start.Y, order);
            Rotate(angle, order);
            FlipY(order);
            Rotate(-angle, order);
            Translate(-start.X, -start.Y, order);
            return;
        }

        // Rotating by -angle lays the line on the x-axis, FlipY mirrors across it, and rotating
        // back and translating restore it. The net effect reflects points across the line through
        // start and end. For start (0, 0) and end (1, 1), angle is 45, and (1, 1) is first rotated
        // to about (1.41, 0).
        Translate(-start.X, -start.Y, order);
        Rotate(-angle, order);
        FlipY(order);
        Rotate(angle, order);
        Translate(start.X, start.Y, order);
    }

    public void ScaleAround(Vector2 center, float sx, float sy, MatrixOrder order)
    {
        if (order == MatrixOrder.Prepend)
        {
            Translate(center.X, center.Y, order);
            Scale(sx, sy, order);
            Translate(-center.X, -center.Y, order);
            return;
        }

        // Follows the same fixed-point pattern as RotateAround: the center keeps its position
        // while distances from it are scaled.
        Translate(-center.X, -center.Y, order);
        Scale(sx, sy, order);
        Translate(center.X, center.Y, order);
    }

    public static explicit operator System.Drawing.Drawing2D.Matrix(Matrix2D value)
    {
        return new System.Drawing.Drawing2D.Matrix(value.M11, value.M12, value.M21, value.M22, value.OffsetX, value.OffsetY);
    }

    public static explicit operator Matrix2D(System.Drawing.Drawing2D.Matrix value)
    {
        // Elements lists M11, M12, M21, M22, OffsetX and OffsetY in that order, which matches the
        // six-value constructor.
        float[] elements = value.Elements;
        return new Matrix2D(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public static Matrix2D Identity
    {
        get
        {
            // Builds a new instance on every read, so a caller can change the result without
            // affecting later reads.
            return new Matrix2D();
        }
    }
}

internal sealed class Vector2 : Vector<float>
{
    /// <summary>
    /// Components holds exactly two values, x then y.
    /// </summary>
    public Vector2(float x, float y) : base(new float[] { x, y })
    {
    }

    public float X
    {
        get { return components[0]; }
        set { components[0] = value; }
    }

    public float Y
    {
        get { return components[1]; }
        set { components[1] = value; }
    }

    public static implicit operator Vector2(Point value)
    {
        return new Vector2(value.X, value.Y);
    }

    public static implicit operator Point(Vector2 value)
    {
        // Casting to int truncates toward zero, so (2.9, -1.7) becomes (2, -1) and round trips
        // through Point lose the fraction.
        return new Point((int)value.X, (int)value.Y);
    }
}
