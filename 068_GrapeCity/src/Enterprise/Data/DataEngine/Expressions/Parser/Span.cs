/*
 * A pair of Locations marking where a piece of source starts and finishes. It is valid only when
 * both ends are valid. Equality compares the two index values alone.
 */
using System;

namespace GrapeCity.Enterprise.Data.Expressions.Parser
{
    [Serializable]
    public struct Span
    {
        readonly Location _start;
        readonly Location _finish;
        public static readonly Span Empty = new Span();

        public Span(Location start, Location finish)
        {
            _start = start;
            _finish = finish;
        }

        public Location Start { get { return _start; } }
        public Location Finish { get { return _finish; } }

        public bool IsValid { get { return Start.IsValid && Finish.IsValid; } }

        public override string ToString()
        {
            // Prints, for example, "(1,1) - (5,1)".
            return Start + " - " + Finish;
        }

        public override bool Equals(object obj)
        {
            return (obj is Span) && Equals((Span) obj);
        }

        public bool Equals(Span span)
        {
            return span.Start.Index == Start.Index && span.Finish.Index == Finish.Index;
        }

        public override int GetHashCode()
        {
            // XOR of the two indexes, truncated to 32 bits; swapped endpoints give the same hash
            // but are not equal.
            return (int) ((Start.Index ^ Finish.Index) & 0xFFFFFFFF);
        }
    }
}
