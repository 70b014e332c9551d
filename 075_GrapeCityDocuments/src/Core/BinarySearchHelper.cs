/*
 * Binary search over a sorted slice of an IList. It returns the index of a match or, when nothing
 * compares equal, the bitwise complement of the index where the value would be inserted.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
    internal class BinarySearchHelper
    {
        internal static int BinarySearch<T>(IList<T> list, int index, int count, T value, IComparer<T> comparer)
        {
            int low = index;
            int high = index + count - 1;
            while (low <= high)
            {
                int mid = low + ((high - low) >> 1);
                int order = comparer.Compare(list[mid], value);
                if (order == 0)
                {
                    return mid;
                }

                if (order < 0)
                {
                    low = mid + 1;
                    continue;
                }

                high = mid - 1;
            }

            // Example: for values 2,4,6 and target 5, low ends at 2, so the method returns -3.
            return ~low;
        }
    }
}
