using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    /// <summary>
    /// Provides extensions methods based on <see cref="IEnumerable<T>" />.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns a sequence made by eliminating part of elements from the specified sequence.
        /// </summary>
        /// <param name="items">The sequence which elements will be used to produce a new sequence.</param>
        /// <param name="step">The interval of elements, starting from the first element, to keep.</param>
        /// <returns>The new sequence.</returns>
        public static IEnumerable<T> Step<T>(this IEnumerable<T> items, int step)
        {
            // Yields the first item and then every step-th item after it. For example, step 3 over
            // 0..7 yields 0, 3, 6. Execution is deferred, so nothing runs until the result is
            // enumerated.
            int index = 0;
            foreach (var item in items)
            {
                if (index == 0)
                    yield return item;
                index++;
                // If step is zero or negative, index never returns to zero, so only the first item
                // is yielded. With step 1, every item is yielded.
                if (index == step)
                    index = 0;
            }
        }
    }
}
