/*
 * Holds four mutable float margins, one per side, as a value type whose equality compares every
 * field with exact float equality.
 */
using System;

namespace GrapeCity.Documents.Common
{
    public struct Offsets : IEquatable<Offsets>
    {

        public float Left;
        public float Top;
        public float Right;
        public float Bottom;

        public Offsets(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Each float is formatted with the current culture, so the separator inside numbers can
        /// differ by culture.
        /// </summary>
        public override string ToString()
        {
            return "{" +
                "Left=" + Left.ToString() + "," +
                "Top=" + Top.ToString() + "," +
                "Right=" + Right.ToString() + "," +
                "Bottom=" + Bottom.ToString() + "" +
                "}";
        }

        public override bool Equals(object obj)
        {
            // Boxed values that are not Offsets, including null, return false before the unboxing
            // cast.
            if (!(obj is Offsets))
            {
                return false;
            }

            var otherOffsets = (Offsets)obj;
            return Equals(otherOffsets);
        }

        public override int GetHashCode()
        {
            // & binds tighter than ^, so this evaluates as (Left & Top) ^ Right ^ Bottom.
            return Left.GetHashCode() & Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
        }

        public bool Equals(Offsets other)
        {
            // Exact float comparison: NaN in any field makes a value unequal even to itself.
            return Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
        }

        public static bool operator ==(Offsets v1, Offsets v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(Offsets v1, Offsets v2)
        {
            return !(v1.Equals(v2));
        }
    }
}
