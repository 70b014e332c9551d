using System;
using System.Collections.Generic;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// A closed range [LowerBound..UpperBound] of ordered values, such as the indexes of a block of
    /// selected items.
    /// </summary>
    public struct Range<T> where T : IComparable<T>
    {
        public Range(T lowerBound, T upperBound)
            : this()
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
