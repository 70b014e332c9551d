/*
 * Finds the index of the first tuple whose third value is at or above a given position. The list
 * is kept by reference, and the search uses the shared binary search with a comparison that never
 * reports equality. A position past every item gives the list count, and an empty list gives 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class ContentPositionLookup
    {
        [Serializable]
        private sealed class StartOffsetComparerHolder
        {
            public static readonly StartOffsetComparerHolder Instance = new StartOffsetComparerHolder();

            internal int Compare(ValueTuple<ContentObject, int, int> x, ValueTuple<ContentObject, int, int> y)
            {
                if (x.Item3 < y.Item3)
                {
                    return -1;
                }

                return 1;
            }
        }

        private readonly IList<(GrapeCity.Documents.Word.ContentObject, int, int)> items;
        public ContentPositionLookup(IList<(GrapeCity.Documents.Word.ContentObject, int, int)> items)
        {
            this.items = items;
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
            // Unlike ContentIndexLookup, there is no range check here. Example: for third values
            // 0,5,9 and position 10, low ends at 3, so the result is 3.
            int index = BinarySearchHelper.BinarySearch(items, 0, items.Count(), (null, 0, position), startOffsetComparer);
            if (index < 0)
            {
                return ~index;
            }

            return index;
        }

        private static Comparer<ValueTuple<ContentObject, int, int>> startOffsetComparer = Comparer<ValueTuple<ContentObject, int, int>>.Create(StartOffsetComparerHolder.Instance.Compare);
    }
}
