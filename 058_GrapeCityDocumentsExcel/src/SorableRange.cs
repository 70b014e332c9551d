/*
 * Keeps text runs as half-open spans: ItemSequence<T> is an ordered item list with set-style
 * operations, and TextSpan is a range [Start, End) that carries a RangeSet of format segments.
 * TextSpan moves its bounds for removals and shifts, copies itself deeply, and merges with a
 * neighbouring span or with a CellRange4 edit. FromEdit and TryMergeEdit use the same mapping: an
 * edit's columns become the span bounds and its rows become the one format segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Ordered list that allows duplicates; equality compares items position by position, so [a,b]
    /// and [b,a] are not equal.
    /// </summary>
    class ItemSequence<T> : IEquatable<ItemSequence<T>> where T : IEquatable<T>
    {
        #region Public
        public List<T> Items
        {
            get
            {
                return _values;
            }
        }
        

        public bool IsEmpty
        {
            get
            {
                return _values.Count == 0;
            }
        }

        #endregion Public

        #region Private & Internals

        readonly List<T> _values = new List<T>();
        
        #endregion Private & Internals


        #region Constructors

        public ItemSequence()
        {                        
        }

        public ItemSequence(T value)
        {
            _values.Add(value);
        }

        public ItemSequence(IEnumerable<T> values)
        {
            _values.AddRange(values);
        }

        #endregion Constructors

        #region Public Methods

        public bool Equals(ItemSequence<T> obj)
        {
            if (obj == null || _values.Count != obj._values.Count)
                return false;
            for (int i = 0; i < _values.Count; i++)
                if (!_values[i].Equals(obj._values[i]))
                    return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ItemSequence<T>);
        }

        /// <summary>
        /// XOR of item hashes ignores order and cancels pairs, so [a,a] hashes to 0; sequences that
        /// are equal under Equals still get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            if (_values != null && _values.Count > 0)
            {
                foreach (var n in _values)
                    hash ^= n.GetHashCode();
            }
            return hash;
        }

        public void AddAll(ItemSequence<T> set)
        {
            if (set._values.Count == 0)
                return;
            _values.AddRange(set._values);
        }

        /// <summary>
        /// Removes items that are not in set, keeping this list's order and duplicates. Each test
        /// is a linear Contains, so cost grows with the product of both counts. An empty set
        /// empties this one.
        /// </summary>
        public void IntersectWith(ItemSequence<T> set)
        {
            if (_values.Count == 0)
                return;
            if (set._values.Count == 0)
            {
                _values.Clear();
                return;
            }
            
            var i = 0;
            while(i < _values.Count)
            {
                if (!set._values.Contains(_values[i]))
                    _values.RemoveAt(i);
                else
                    i++;
            }

        }

        /// <summary>
        /// Opposite of IntersectWith: drops every item that appears in set; a null or empty set
        /// leaves this list unchanged.
        /// </summary>
        public void ExceptWith(ItemSequence<T> set)
        {
            if (_values.Count == 0 || set == null || set._values.Count == 0)
                return;
            var i = 0;
            while (i < _values.Count)
            {
                if (set._values.Contains(_values[i]))
                    _values.RemoveAt(i);
                else
                    i++;
            }
        }

        /// <summary>
        /// New sequence over a copy of the list; the items themselves are not cloned.
        /// </summary>
        public ItemSequence<T> Clone()
        {
            var ret = new ItemSequence<T>();
            if (_values.Count > 0)
                ret._values.AddRange(_values);
            return ret;
        }

        #endregion
    }
    
    internal class TextSpan : IEquatable<TextSpan>
    {
        public int Start;
        public int End;
        public RangeSet FormatRuns;

        public int Length
        {
            get
            {
                return End - Start;
            }

            set
            {
                // Setting Length moves End from the current Start, so Start must be set first;
                // FromEdit relies on that order.
                End = Start + value;
            }
        }

        /// <summary>
        /// Creates an empty RangeSet on first read, so Equals and TryMerge never see a null format
        /// set.
        /// </summary>
        public RangeSet Formats
        {
            get
            {
                if (FormatRuns == null)
                    FormatRuns = new RangeSet();
                return FormatRuns;
            }

            set
            {
                FormatRuns = value;
            }
        }

        /// <summary>
        /// Shrinks the span by the part that overlaps the removed range [start, start+count) and
        /// returns true on any overlap. For span [10,20): removing 5..15 gives Start 15, removing
        /// 12..15 gives End 17, removing 15..25 gives End 15, and a removal covering the whole span
        /// leaves zero length at Start.
        /// </summary>
        public bool ApplyRemoval(int start, int count)
        {
            int end = start + count;
            if (start < End && end > Start)  //has intersection
            {
                if (start <= Start)
                {
                    if (end < End)
                    {
                        Start = end; 
                    }
                    else
                    {
                        End = Start;
                    }
                }
                else
                {
                    if (end < End)
                    {
                        End -= count;
                    }
                    else
                    {
                        End = start;
                    }
                }
                return true;
            }
            return false;
        }
       
        public bool Equals(TextSpan other)
        {
            if (other == null)
                return false;

            if (Start != other.Start ||
                End != other.End)
                return false;

            return Formats.Equals(other.Formats);
        }

        public TextSpan Clone()
        {
            TextSpan sr = new TextSpan();
            sr.Start = Start;
            sr.End = End;
            if (FormatRuns != null)
                sr.FormatRuns = FormatRuns.Clone();
            return sr;
        }

        public void SetBounds(int start, int end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Merges overlapping or touching spans with equal formats into their union; [0,5) and
        /// [5,8) become [0,8) because the tests use strict less-than.
        /// </summary>
        public bool TryMerge(TextSpan other)
        {
            if (End < other.Start ||
                other.End < Start)
                return false;
            if (!Formats.Equals(other.Formats))
                return false;

            SetBounds(Math.Min(Start, other.Start), Math.Max(End, other.End));
            return true;
        }

        /// <summary>
        /// Merges an edit whose columns overlap or touch this span, but only when the span holds
        /// exactly one format segment whose start and length equal the edit's Row and RowCount.
        /// </summary>
        public bool TryMergeEdit(CellRange4 other)
        {
            if (End < other.Column ||
                other.EndColumn < Start)
                return false;
            if (Formats.Count != 1 ||
                Formats.SegmentArray[0].Start != other.Row ||
                Formats.SegmentArray[0].Length != other.RowCount)
                return false;

            SetBounds(Math.Min(Start, other.Column), Math.Max(End, other.EndColumn));
            return true;
        }

        public void Shift(int offset)
        {
            Start += offset;
            End += offset;
        }

        /// <summary>
        /// The initializer sets Start before Length, so End becomes Column + ColumnCount; the
        /// edit's rows are then added as the only segment.
        /// </summary>
        public static TextSpan FromEdit(CellRange4 range)
        {
            var r = new TextSpan()
            {
                Start = range.Column,
                Length = range.ColumnCount,
                Formats = new RangeSet()
            };
            IndexSpan span = default(IndexSpan);
            span.Start = range.Row;
            span.Length = range.RowCount;
            r.Formats.AddSegment(span, true);
            return r;
        }

    }
}
