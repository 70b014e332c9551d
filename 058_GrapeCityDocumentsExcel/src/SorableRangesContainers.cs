/*
 * Two parallel container types, TextSegment<T> and TextRegion<T>, each describe a run by Start and
 * Length with End derived, and hold a list of SpanWithValues<T> or SpanWithItems<T> entries. Both
 * provide value equality, a deep Clone and a SetRange with the same logic; they differ only in
 * element type and the constraint on T.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class TextSegment<T> : IEquatable<TextSegment<T>> where T: IComparable<T>, IEquatable<T>
    {
        public int Start;
        public int Length;
        public List<SpanWithValues<T>> Segments;
        

        public int End
        {
            get
            {
                return Start + Length;
            }
        }

        /// <summary>
        /// A null list and an empty list count as equal; otherwise entries are compared pairwise,
        /// in order.
        /// </summary>
        public bool Equals(TextSegment<T> other)
        {
            if (other == null)
                return false;
            if(other.Start != Start ||
                other.Length != Length)
                return false;
            if(Segments == null || Segments.Count == 0)
            {
                if (other.Segments == null || other.Segments.Count == 0)
                    return true;
                return false;
            }
            
            if(other.Segments == null || other.Segments.Count != Segments.Count)
                return false;

            for(var i = 0; i < Segments.Count; i++)
            {
                if(!Segments[i].Equals(other.Segments[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Each entry is cloned, so the copy's list can change without affecting this one; a null
        /// list stays null.
        /// </summary>
        public TextSegment<T> Clone()
        {
            var r = new TextSegment<T>();
            r.Start = Start;
            r.Length = Length;

            if (Segments != null)
            {
                r.Segments = new List<SpanWithValues<T>>();
                foreach (var sr in Segments)
                {
                    r.Segments.Add(sr.Clone());
                }
            }
            
            return r;
        }

        /// <summary>
        /// Start is assigned first, so Length is end minus the new start: SetRange(3, 10) gives
        /// Length 7 and End 10.
        /// </summary>
        public void SetRange(int start, int end)
        {
            Start = start;
            Length = end - Start;         
        }
    }

    internal class TextRegion<T> : IEquatable<TextRegion<T>> where T : IEquatable<T>
    {
        public int Start;
        public int Length;
        public List<SpanWithItems<T>> Regions;


        public int End
        {
            get
            {
                return Start + Length;
            }
        }

        /// <summary>
        /// Same rules as TextSegment.Equals: null and empty Regions match, and other lists must
        /// agree entry by entry.
        /// </summary>
        public bool Equals(TextRegion<T> other)
        {
            if (other == null)
                return false;
            if (other.Start != Start ||
                other.Length != Length)
                return false;
            if (Regions == null || Regions.Count == 0)
            {
                if (other.Regions == null || other.Regions.Count == 0)
                    return true;
                return false;
            }

            if (other.Regions == null || other.Regions.Count != Regions.Count)
                return false;

            for (var i = 0; i < Regions.Count; i++)
            {
                if (!Regions[i].Equals(other.Regions[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Deep copy like TextSegment.Clone, cloning each region entry.
        /// </summary>
        public TextRegion<T> Clone()
        {
            var r = new TextRegion<T>();
            r.Start = Start;
            r.Length = Length;

            if (Regions != null)
            {
                r.Regions = new List<SpanWithItems<T>>();
                foreach (var sr in Regions)
                {
                    r.Regions.Add(sr.Clone());
                }
            }

            return r;
        }

        /// <summary>
        /// Same as TextSegment.SetRange: Length becomes end minus start.
        /// </summary>
        public void SetRange(int start, int end)
        {
            Start = start;
            Length = end - Start;
        }
    }
}
