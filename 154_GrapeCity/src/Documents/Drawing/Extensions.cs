namespace GrapeCity.Documents.Drawing
{
    internal static class Extensions
    {
        /// <summary>
        /// Applies this <see cref="System.Numerics.Matrix3x2"/> to the specified point.
        /// </summary>
        public static System.Drawing.PointF Transform(this System.Numerics.Matrix3x2 m, float x, float y)
        {
            System.Numerics.Vector2 p = new System.Numerics.Vector2(x, y);
            // Vector2.Transform treats the point as a row vector, so M31 and M32 add the
            // translation.
            System.Numerics.Vector2 pt = System.Numerics.Vector2.Transform(p, m);
            return new System.Drawing.PointF(pt.X, pt.Y);
        }
        /// <summary>
        /// Applies this <see cref="System.Numerics.Matrix3x2"/> to the specified point.
        /// </summary>
        public static System.Drawing.PointF Transform(this System.Numerics.Matrix3x2 matrix, System.Drawing.PointF p)
        {
            System.Numerics.Vector2 point = new System.Numerics.Vector2(p.X, p.Y);
            System.Numerics.Vector2 result = System.Numerics.Vector2.Transform(point, matrix);
            return new System.Drawing.PointF(result.X, result.Y);
        }

        /// <summary>
        /// Applies this <see cref="System.Numerics.Matrix3x2"/> to the specified rectangle.
        /// </summary>
        public static Common.Quadrilateral Transform(this System.Numerics.Matrix3x2 matrix, System.Drawing.RectangleF r)
        {
            // Corners are passed as bottom-left, top-left, top-right, bottom-right, so the
            // quadrilateral's A to D follow that order.
            return new Common.Quadrilateral(
                Transform(matrix, new System.Drawing.PointF (r.Left, r.Bottom)),
                Transform(matrix, new System.Drawing.PointF (r.Left, r.Top)),
                Transform(matrix, new System.Drawing.PointF(r.Right, r.Top)),
                Transform(matrix, new System.Drawing.PointF(r.Right, r.Bottom)));
        }
        /// <summary>
        /// Applies this <see cref="System.Numerics.Matrix3x2"/> to the specified quadrilateral.
        /// </summary>
        public static Common.Quadrilateral Transform(this System.Numerics.Matrix3x2 matrix, Common.Quadrilateral q)
        {
            // Each corner is mapped on its own, so a rotation or skew keeps the four points but
            // the result need not be a rectangle.
            return new Common.Quadrilateral(
                Transform(matrix, q.A),
                Transform(matrix, q.B),
                Transform(matrix, q.C),
                Transform(matrix, q.D));
        }
    }
}
