/*
 * Extension that appends every item of one sequence to an existing collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Tools.ReportUpgrade
{
    internal static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> range)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            // A null collection throws, but a null or empty range leaves the collection unchanged.
            if (range == null || !range.Any())
                return;
            foreach (var item in range)
                collection.Add(item);
        }
    }
}
