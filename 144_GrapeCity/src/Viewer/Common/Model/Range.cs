using System;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// immutable value object describing abstract integer range [start, length)
    /// </summary>
    public struct Range
    {
        /// <summary>
        /// empty range constant
        /// </summary>
        public static readonly Range Empty = new Range();

        private const char SplitCharacter = '-';

        public readonly int Start;
        public readonly int Length;
        public int End
        {
            // Length int.MaxValue marks an open end. Otherwise End is inclusive: start 3 with
            // length 2 gives End 4.
            get { return Length == int.MaxValue ? int.MaxValue : Start + Length - 1; }
        }

        public Range(int value) 
            : this(value, 1)
        {
        }

        public Range(int start, int? length)
        {
            if(start < 0)
                throw new ArgumentException("Positive value or 0 is expected");
            if (length.HasValue && length.Value <= 0)
                throw new ArgumentException("Positive length is expected");
            Start = start;
            // A null length makes the range open, extending to int.MaxValue.
            Length = length ?? int.MaxValue;
        }

        /// <summary>
        /// checks if range contains value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(int value)
        {
            return value >= Start && value <= End;
        }

        /// <summary>
        /// checks if range is empty
        /// </summary>
        public bool IsEmpty
        {
            // Empty is (0, 0). Because constructors reject length 0, only default(Range) is empty.
            get { return Equals(Empty); }
        }

        /// <summary>
        /// checks if range is open-ended
        /// </summary>
        public bool IsEndOpen
        {
            get { return End == int.MaxValue; }
        }

        #region Equatable

        public override bool Equals(object o)
        {
            if (ReferenceEquals(null, o)) return false;
            if (!(o is Range)) return false;
            return Equals((Range) o);
        }

        public bool Equals(Range other)
        {
            return other.Start == Start && other.Length == Length;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The + binds before ^, so this is (Start*397) ^ (Length+1).
                return (Start * 397) ^ Length + 1;
            }
        }

        public override string ToString()
        {
            return IsEmpty ? "(empty)" : string.Format("{0} - {1}", Start, End);
        }

        #endregion

        /// <summary>
        /// parses range from string
        /// </summary>
        /// <param name="input">the range in format of 'start - end' or just 'start'. </param>
        /// <param name="isZeroBased">The indicator if the range is zero-based or not</param>
        /// <exception cref="System.ArgumentException">thrown when input is in invalid format
        /// </exception>
        /// <returns></returns>
        public static Range Parse(string input, bool isZeroBased)
        {
            if (string.IsNullOrEmpty(input))
                return Empty;
            var items = input.Trim().Split(SplitCharacter);
            // Each part is trimmed and parsed with int.Parse, which throws FormatException on
            // non-numeric text. An empty part becomes null, as in "-5" or "3-".
            var splits = items.Select(i => string.IsNullOrEmpty(i) ? default(int?) : int.Parse(i.Trim())).ToArray();
            if(splits.Length > 2 || splits.Length == 0)
                throw new ArgumentException("Incorrect range");
            if (splits.Length == 1)
                // one integer denotes range of one element
                return new Range(splits[0].Value);

            if(!splits[0].HasValue && !splits[1].HasValue)
                throw new ArgumentException("Incorrect range");

            // A missing start defaults to the first page index for the chosen base. "5-2" is
            // normalized to start 2, length 4.
            var start = splits[0] ?? (isZeroBased ? 0 : 1);
            // "3-" gives an open range from 3.
            var end = splits[1] ?? int.MaxValue;// if there is an end, we can enumerate as much as we like
            if (!splits[1].HasValue)
                return new Range(start, null);
            return new Range(Math.Min(start, end), Math.Abs(start - end) + 1);
        }


        /// <summary>
        /// the helper function for shifting the range
        /// </summary>
        /// <param name="original">original range</param>
        /// <param name="shift">the shift value</param>
        /// <returns></returns>
        public static Range Translate(Range original, int shift)
        {
            var start = original.Start + shift;
            var length = original.Length;
            if (start < 0)
            {
                // Shifting below zero clips the range. (2, length 5) shifted by -4 becomes (0, 3).
                length = length + start;// decrease the length by the value it gets below 0
                start = 0;
            }
            // An open range stays open after the shift, starting at the new start.
            if (original.IsEndOpen) return new Range(start, null);
            return length > 0 ? new Range(start, length) : Empty;
        }

        /// <summary>
        /// the helper static method for creating of Range
        /// </summary>
        /// <param name="start">range start</param>
        /// <param name="end">range end, inclusive</param>
        /// <returns></returns>
        public static Range For(int start, int end)
        {
            // An end below the start yields Empty. For(4, 4) is the single value 4.
            if (start >= end + 1) return Empty;
            return new Range(start, end - start + 1);
        }
    }
}
