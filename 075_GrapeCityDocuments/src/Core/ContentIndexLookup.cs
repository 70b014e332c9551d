/*
 * Maps a position to the index of the first stored item whose position is at or above it. It
 * returns -1 for an empty list, a negative position or a position past the last item. The
 * constructor copies each source tuple's third value and content into a list, and the search
 * expects that list to be sorted by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class ContentIndexLookup
    {
        private readonly List<(int, ContentObject)> items;
        /// <summary>
        /// The comparison never returns 0, so the search always misses and ends on the complement
        /// of the first item whose position is at or above the target.
        /// </summary>
        private Comparer<ValueTuple<int, GrapeCity.Documents.Word.ContentObject>> comparer = Comparer<ValueTuple<int, GrapeCity.Documents.Word.ContentObject>>.Create(FirstItemComparerHolder.CachedComparison ?? (FirstItemComparerHolder.CachedComparison = FirstItemComparerHolder.Instance.Compare));

        public ContentIndexLookup(IList<(GrapeCity.Documents.Word.ContentObject, int, int)> source)
        {
            items = new List<ValueTuple<int, GrapeCity.Documents.Word.ContentObject>>(source.Count());
            foreach (var (content, _, position) in source)
            {
                items.Add((position, content));
            }
        }
        public int this[int position]
        {
            get
            {
                return FindIndex(position);
            }
        }
        private int FindIndex(int position)
        {
            if (!items.Any() || position < 0 || position > items.Last().Item1)
            {
                return -1;
            }

            int index = items.BinarySearch((position, null), comparer);
            if (index < 0)
            {
                // Example: for positions 0,5,9 and target 6, the search ends with low at 2, so
                // ~(-3) gives index 2.
                return ~index;
            }

            return index;
        }

        [Serializable]
        private sealed class FirstItemComparerHolder
        {
            public static Comparison<ValueTuple<int, ContentObject>> CachedComparison;
            public static readonly FirstItemComparerHolder Instance = new FirstItemComparerHolder();

            internal int Compare(ValueTuple<int, ContentObject> x, ValueTuple<int, ContentObject> y)
            {
                if (x.Item1 < y.Item1)
                {
                    return -1;
                }

                return 1;
            }
        }
    }
}
