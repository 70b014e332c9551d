/*
 * TypedTextSpan<T> is a half-open column run [Start, End) paired with a RangeMap<T> of values; it
 * is built like TextSpan but holds typed values instead of formats. It copies itself, resets,
 * shifts and merges with another span or with a CellRange4 edit, and merging with an edit also
 * requires the edit's value to match the Tag of the one stored segment.
 */
using System;
using System.Linq;


namespace GrapeCity.Documents.Excel
{
    internal class TypedTextSpan<T> : IEquatable<TypedTextSpan<T>> where T : IEquatable<T>
    {
        public int Start;
        public int End;

        private RangeMap<T> _formatConditionValues;

        public int Length
        {
            get
            {
                return End - Start;
            }

            set
            {
                End = Start + value;
            }
        }

        public RangeMap<T> Values
        {
            get { return _formatConditionValues; }
            set
            {
                _formatConditionValues = value;
            }
        }

        /// <summary>
        /// The map starts with the given default value and sparse flag; Clone reuses both.
        /// </summary>
        public TypedTextSpan(T value, bool isSparse)
        {
            _formatConditionValues = new RangeMap<T>(value, isSparse);
        }

        public bool Equals(TypedTextSpan<T> other)
        {
            if (other == null)
                return false;

            if (Start != other.Start ||
                End != other.End)
                return false;

            return Values.Equals(other.Values);
        }

        /// <summary>
        /// An empty map is not cloned: the copy keeps the new map its constructor made, with the
        /// same default value and sparse flag.
        /// </summary>
        public TypedTextSpan<T> Clone()
        {
            var sr = new TypedTextSpan<T>(_formatConditionValues.DefaultValue, _formatConditionValues.IsSparse) { Start = Start, End = End };
            if (_formatConditionValues.Count > 0)
                sr._formatConditionValues = _formatConditionValues.Clone();
            return sr;
        }

        /// <summary>
        /// Clears the map's contents but keeps the same map object.
        /// </summary>
        public void Reset()
        {
            Start = 0;
            End = 0;
            if (Values != null)
                Values.Clear();
        }

        public void SetBounds(int start, int end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Same union rule as TextSpan.TryMerge, using equal value maps instead of equal formats.
        /// </summary>
        public bool TryMerge(TypedTextSpan<T> other)
        {
            if (End < other.Start ||
                other.End < Start)
                return false;
            if (!Values.Equals(other.Values))
                return false;

            SetBounds(Math.Min(Start, other.Start), Math.Max(End, other.End));
            return true;
        }

        /// <summary>
        /// Adds a Tag check to the TextSpan rule: a non-null Tag must equal fc, and a null Tag
        /// matches only a null fc.
        /// </summary>
        public bool TryMergeEdit(CellRange4 other, T fc)
        {
            if (End < other.Column ||
                other.EndColumn < Start)
                return false;
            if (Values.Count != 1 ||
                Values.Segments[0].Start != other.Row ||
                Values.Segments[0].Length != other.RowCount)
                return false;
            if (Values.Segments[0].Tag != null && !Values.Segments[0].Tag.Equals(fc))
                return false;
            if (Values.Segments[0].Tag == null && fc != null)
                return false;

            SetBounds(Math.Min(Start, other.Column), Math.Max(End, other.EndColumn));
            return true;
        }

        public void Shift(int offset)
        {
            Start += offset;
            End += offset;
        }

    }
}
