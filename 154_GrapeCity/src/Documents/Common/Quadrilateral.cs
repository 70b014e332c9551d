/*
 * Holds the four corner points of a quadrilateral, which need not be a rectangle, as a mutable
 * value type in bottom-left, top-left, top-right, bottom-right order. It can be built from a
 * RectangleF, either directly or by implicit conversion, then moved or scaled in place, measured
 * by signed area, or reduced back to its axis-aligned bounding rectangle. Equality compares all
 * four points exactly, and the == and != operators go through Equals.
 */
using System;
using System.Drawing;

namespace GrapeCity.Documents.Common
{
    public struct Quadrilateral : IEquatable<Quadrilateral>
    {
        /// <summary>
        /// Bottom left vertex
        /// </summary>
        public PointF A;
        /// <summary>
        /// Top left vertex
        /// </summary>
        public PointF B;
        /// <summary>
        /// Top right vertex
        /// </summary>
        public PointF C;
        /// <summary>
        /// Bottom right vertex
        /// </summary>
        public PointF D;

        public Quadrilateral(PointF bottomLeft, PointF topLeft, PointF topRight, PointF bottomRight)
        {
            this.A = bottomLeft;
            this.B = topLeft;
            this.C = topRight;
            this.D = bottomRight;
        }

        public Quadrilateral(RectangleF rect)
        {
            // A takes rect.Bottom and B takes rect.Top; in a y-down system Bottom is the larger y
            // value.
            this.A = new PointF(rect.Left, rect.Bottom);
            this.B = new PointF(rect.Left, rect.Top);
            this.C = new PointF(rect.Right, rect.Top);
            this.D = new PointF(rect.Right, rect.Bottom);
        }

        public float GetArea()
        {
            // Shoelace formula over the cycle B, C, D, A, giving a signed area: for rect (0,0,2,3)
            // the vertices are A(0,3), B(0,0), C(2,0), D(2,3), so the first sum is 0+6+6+0=12, the
            // second is 0, and the area is 6. Reversing the vertex order flips the sign.
            return ((this.B.X * this.C.Y + this.C.X * this.D.Y + this.D.X * this.A.Y + this.A.X * this.B.Y) -
                (this.C.X * this.B.Y + this.D.X * this.C.Y + this.A.X * this.D.Y + this.B.X * this.A.Y)) / 2;
        }

        /// <summary>
        /// Changes this value's own fields; on a struct read from a property or method result it
        /// changes only a temporary copy. The static Offset returns a new value instead.
        /// </summary>
        public void Offset(float x, float y)
        {
            this.A.X += x;
            this.A.Y += y;
            this.B.X += x;
            this.B.Y += y;
            this.C.X += x;
            this.C.Y += y;
            this.D.X += x;
            this.D.Y += y;
        }

        /// <summary>
        /// Scales about the origin (0,0) rather than the shape's centre, so a shape away from the
        /// origin also moves.
        /// </summary>
        public void Multiply(float x, float y)
        {
            this.A = new PointF(this.A.X * x, this.A.Y * y);
            this.B = new PointF(this.B.X * x, this.B.Y * y);
            this.C = new PointF(this.C.X * x, this.C.Y * y);
            this.D = new PointF(this.D.X * x, this.D.Y * y);
        }

        public RectangleF ToRect()
        {
            // Takes min and max over all four vertices to get a bounding box, e.g. X values 1, 4,
            // 3, 0 give X 0 and Width 4.
            var x1 = Math.Min(Math.Min(Math.Min(A.X, B.X), C.X), D.X);
            var y1 = Math.Min(Math.Min(Math.Min(A.Y, B.Y), C.Y), D.Y);
            var x2 = Math.Max(Math.Max(Math.Max(A.X, B.X), C.X), D.X);
            var y2 = Math.Max(Math.Max(Math.Max(A.Y, B.Y), C.Y), D.Y);

            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }

        public override string ToString() =>
            "{BL=" + A.ToString() + ",TL=" + B.ToString() + ",TR=" + C.ToString() + ",BR=" + D.ToString() + "}";

        public override bool Equals(object obj)
        {
            if (!(obj is Quadrilateral))
            {
                return false;
            }

            return Equals((Quadrilateral)obj);
        }

        public override int GetHashCode() =>
            this.A.GetHashCode() & this.B.GetHashCode() ^ this.C.GetHashCode() ^ this.D.GetHashCode();

        /// <summary>
        /// Compares float coordinates exactly, with no tolerance.
        /// </summary>
        public bool Equals(Quadrilateral other) => this.A == other.A && this.B == other.B && this.C == other.C && this.D == other.D;

        public static Quadrilateral Offset(Quadrilateral q, float x, float y) =>
            new Quadrilateral(
                new PointF(q.A.X + x, q.A.Y + y),
                new PointF(q.B.X + x, q.B.Y + y),
                new PointF(q.C.X + x, q.C.Y + y),
                new PointF(q.D.X + x, q.D.Y + y)
            );

        public static implicit operator Quadrilateral(RectangleF rect)
        {
            return new Quadrilateral(rect);
        }

        public static bool operator ==(Quadrilateral v1, Quadrilateral v2) => v1.Equals(v2);

        public static bool operator !=(Quadrilateral v1, Quadrilateral v2) => !v1.Equals(v2);
    }
}
