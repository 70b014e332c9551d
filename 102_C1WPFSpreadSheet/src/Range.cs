using System;
using System.Collections.Generic;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// A closed range [LowerBound..UpperBound] of ordered values, such as the indexes of a block of
    /// selected items.
    /// </summary>
    public class Range<T> : IComparable<Range<T>> where T : IComparable<T>
    {
        public Range(T lowerBound, T upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        public T LowerBound { get; private set; }

        public T UpperBound { get; private set; }

        /// <summary>The number of values in the range, both bounds included: [2..5] has 4.</summary>
        public int Length
        {
            get { return Convert.ToInt32(UpperBound, CultureInfo.InvariantCulture) - Convert.ToInt32(LowerBound, CultureInfo.InvariantCulture) + 1; }
        }

        public bool Contains(T value)
        {
            return LowerBound.CompareTo(value) <= 0 && UpperBound.CompareTo(value) >= 0;
        }

        /// <summary>
        /// Returns what is left of this range once other is taken out: nothing, one piece or two.
        /// next and previous step a value up and down, so [1..9] less [4..5] is [1..3] and [6..9].
        /// </summary>
        public IEnumerable<Range<T>> Substract(Range<T> other, Func<T, T> next, Func<T, T> previous)
        {
            if (other.UpperBound.CompareTo(LowerBound) < 0 || other.LowerBound.CompareTo(UpperBound) > 0)
            {
                yield return this;
                yield break;
            }

            if (LowerBound.CompareTo(other.LowerBound) < 0)
                yield return new Range<T>(LowerBound, previous(other.LowerBound));

            if (UpperBound.CompareTo(other.UpperBound) > 0)
                yield return new Range<T>(next(other.UpperBound), UpperBound);
        }

        /// <summary>True when the two ranges overlap or one starts right after the other ends.</summary>
        public bool IsContiguousWith(Range<T> other)
        {
            long lower = Convert.ToInt64(LowerBound, CultureInfo.InvariantCulture), upper = Convert.ToInt64(UpperBound, CultureInfo.InvariantCulture);
            long otherLower = Convert.ToInt64(other.LowerBound, CultureInfo.InvariantCulture), otherUpper = Convert.ToInt64(other.UpperBound, CultureInfo.InvariantCulture);
            return otherLower <= upper + 1 && otherUpper + 1 >= lower;
        }

        /// <summary>The range from the lower of the two lower bounds to the higher of the upper ones.</summary>
        public static Range<T> operator |(Range<T> range1, Range<T> range2)
        {
            return new Range<T>(
                range1.LowerBound.CompareTo(range2.LowerBound) <= 0 ? range1.LowerBound : range2.LowerBound,
                range1.UpperBound.CompareTo(range2.UpperBound) >= 0 ? range1.UpperBound : range2.UpperBound);
        }

        /// <summary>Orders by lower bound, then by upper bound.</summary>
        public int CompareTo(Range<T> other)
        {
            int result = LowerBound.CompareTo(other.LowerBound);
            return result != 0 ? result : UpperBound.CompareTo(other.UpperBound);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Range<T>;
            return other != null && CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            return LowerBound.GetHashCode() ^ (UpperBound.GetHashCode() * 31);
        }

        public override string ToString()
        {
            return "[" + LowerBound + ".." + UpperBound + "]";
        }
    }

    /// <summary>The items a selection change added and removed.</summary>
    public class SelectionChangedEventArgs<T> : EventArgs
    {
        public SelectionChangedEventArgs(IEnumerable<T> addedItems, IEnumerable<T> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IEnumerable<T> AddedItems { get; private set; }

        public IEnumerable<T> RemovedItems { get; private set; }
    }
}
