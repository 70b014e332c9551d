/*
 * Keeps, in their original order, items that are not IToggleReceiver or are not Hidden, plus
 * hidden ones with a non-empty ToggleItem when includeCollapsible is set.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class VisibilityFilterImpl
    {
        public static IEnumerable<T> VisibilityFilter<T>(this IEnumerable<T> seq, bool includeCollapsible = false)
        {
            return seq.Select(item => (item, (item as IToggleReceiver))).Where(a => a.Item2 == null || !a.Item2.Hidden || (includeCollapsible && !string.IsNullOrEmpty(a.Item2.ToggleItem))).Select(a => a.item);
        }
    }
}
