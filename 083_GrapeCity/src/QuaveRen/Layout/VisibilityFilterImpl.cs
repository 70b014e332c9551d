/*
 * Adds a lazy LINQ filter that drops items that are toggle receivers with Hidden set; all other
 * items pass through in their order.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Contains visibility filtering code.
    /// </summary>
    internal static class VisibilityFilterImpl
    {
        public static IEnumerable<T> VisibilityFilter<T>(this IEnumerable<T> seq) =>
            seq.Select(item => new { item, r = item as IToggleReceiver }).Where(a => a.r == null || !a.r.Hidden)
                .Select(a => a.item);
    }
}
