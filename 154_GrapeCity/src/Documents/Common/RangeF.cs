/*
 * Holds a float interval as mutable Min and Max fields that can be shifted or scaled in place and
 * compared exactly.
 */
using System;

namespace GrapeCity.Documents.Common
{
    internal struct RangeF : IEquatable<RangeF>
    {
        public float Min, Max;

        public RangeF(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public void Offset(float v)
        {
            Min += v;
            Max += v;
        }

        /// <summary>
        /// A negative v leaves Min greater than Max, because nothing reorders the two fields.
        /// </summary>
        public void Multiply(float v)
        {
            Min *= v;
            Max *= v;
        }

        public override string ToString() =>
            "{Min=" + Min.ToString() + ",Max=" + Max.ToString() + "}";

        public override bool Equals(object obj)
        {
            if (obj is RangeF)
            {
                RangeF r = (RangeF)obj;
                return this.Equals(r);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Truncates both ends to int before combining them, e.g. Min 1.5 and Max 2.9 give (1
            // << 16) | 2 = 65538, so ranges that differ only in fractions share a hash.
            return (int)Min << 16 | (int)Max;
        }

        public bool Equals(RangeF other)
        {
            return (Min == other.Min) && (Max == other.Max);
        }

        public static bool operator ==(RangeF v1, RangeF v2) => v1.Equals(v2);
        public static bool operator !=(RangeF v1, RangeF v2) => !v1.Equals(v2);
    }
}
