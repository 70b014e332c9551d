/*
 * Holds a triangle as three PointF vertices and compares triangles by their vertex sets, so the
 * same three points listed in any order count as equal.
 */
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Common
{
    internal struct Triangle : IEquatable<Triangle>
    {
        private PointF _A;
        private PointF _B;
        private PointF _C;

        public PointF VertexA
        {
            get { return _A; }
            set { _A = value; }
        }

        public PointF VertexB
        {
            get { return _B; }
            set { _B = value; }
        }

        public PointF VertexC
        {
            get { return _C; }
            set { _C = value; }
        }

        public Triangle(PointF a, PointF b, PointF c)
        {
            VertexA = a;
            VertexB = b;
            VertexC = c;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Triangle))
                return false;

            return Equals((Triangle)obj);
        }

        public override int GetHashCode()
        {
            // Bitwise AND gives the same result in any order, so triangles whose vertices are
            // permuted, which Equals treats as equal, get the same hash.
            return _A.GetHashCode() & _B.GetHashCode() & _C.GetHashCode();
        }

        public bool Equals(Triangle other)
        {
            // Each vertex of this triangle must appear somewhere among the other's vertices; for
            // example (a, b, c) equals (c, a, b).
            PointF[] pointfArr = { other.VertexA, other.VertexB, other.VertexC };
            return pointfArr.Contains(VertexA) && pointfArr.Contains(VertexB) && pointfArr.Contains(VertexC);
        }

        public static bool operator ==(Triangle v1, Triangle v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(Triangle v1, Triangle v2)
        {
            return !v1.Equals(v2);
        }
    }
}
