/*
 * Provides geometry helpers for layout items, an ancestor check for grid cells, and action lookup.
 * All comparisons are made in twips, on half-open intervals.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal static class LayoutItemExtension
    {
        public static bool InROpenInterval(this Length point, Length start, Length end)
        {
            // Checks membership in the interval [start, end), so an item ending at 10 does not
            // touch one starting at 10.
            return point.ToTwips() >= start.ToTwips() && point.ToTwips() < end.ToTwips();
        }

        private static bool IsIntersected(Length start1, Length end1, Length start2, Length end2)
        {
            // Two half-open intervals overlap when the start of either one lies inside the other.
            // For example, [0,10) and [5,20) overlap because 5 is in [0,10).
            return InROpenInterval(start2, start1, end1) ||
                InROpenInterval(start1, start2, end2);
        }

        public static bool IsIntersected(this ILayoutItem i1, ILayoutItem i2)
        {
            // Two items intersect only when both their vertical and their horizontal extents
            // overlap.
            return IsIntersected(i1.Top, i1.Bottom(), i2.Top, i2.Bottom()) &&
                    IsIntersected(i1.Left, i1.Right(), i2.Left, i2.Right());
        }

        public static Length Bottom(this ILayoutItem item)
        {
            return item.Height + item.Top;
        }

        public static Length Right(this ILayoutItem item)
        {
            return item.Width + item.Left;
        }

        public static bool IsInGrid(this ILayoutItem item)
        {
            // Only the ancestors are checked; the item itself is never tested.
            while (item.Parent != null)
            {
                item = item.Parent;
                if (item is GridCell)
                {
                    return true;
                }
            }

            return false;
        }

        public static IAction GetAction(this ILayoutItem item)
        {
            // Returns the item's own report item action when it is set and not None. Otherwise it
            // walks up to the nearest enclosing grid cell with a real action. If none is found, it
            // returns the original action, which can be null or of type None. Items that are not
            // AbstractLayoutItem get null.
            if (item is AbstractLayoutItem abItem)
            {
                var action = abItem?.ReportItem?.Action;
                if (action == null || action.ActionType == ActionType.None)
                {
                    for (var par = abItem.Parent; par != null; par = par.Parent)
                    {
                        if (par is GridCell cell && cell.Action != null && cell.Action.ActionType != ActionType.None)
                        {
                            action = cell.Action;
                            break;
                        }
                    }
                }
                return action;
            }

            return null;
        }
    }
}
