/*
 * Extension helpers for laid-out report content. They decide whether a report uses fixed-page
 * layout, order an area's children for drawing, resolve an area's style and action, and hit test a
 * point. Hit testing starts at a page's header, body and footer and descends through child areas.
 * A child that contains the point wins; otherwise the area reports itself as interactive or
 * non-interactive. Child ordering pairs each child with its original index so that ties between
 * equal ZIndex values keep the layout order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering;
using TargetDeviceKind = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    public static class LayoutAreaExtensionsPublic
    {

        private const TargetDeviceKind InteractivityTargetDevices = TargetDeviceKind.Screen;


        /// <summary>
        /// A ReportRenderer answers directly. For any other report, the layout counts as fixed-page
        /// when some body item is an IFixedPage. A null report or body yields false.
        /// </summary>
        public static bool IsFixedPage(this IReport report) {
            if (report is ReportRenderer renderer)
                return renderer.IsFpl;
            return report?.Body?.ReportItems.FirstOrDefault(x => x is IFixedPage) != null;
        }
        public static IEnumerable<ILayoutArea> SortedChildren(this ILayoutArea area)
        {
            // A null area or a null child list gives an empty array rather than null.
            if (area?.Children == null)
                return new ILayoutArea[0];
            // Each child is paired with its position because Array.Sort is not stable and the
            // comparer uses the position as the final tie-break. For example, children A(z=1),
            // B(z=0), C(z=1) sort to B, A, C.
            var enumerable = new KeyValuePair<ILayoutArea, int>[area.Children.Count];
            for (var i = 0; i < area.Children.Count; i++)
                enumerable[i] = new KeyValuePair<ILayoutArea, int>(area.Children[i], i);
            Array.Sort(enumerable, LayoutAreaComparer.Compare);
            var result = new ILayoutArea[area.Children.Count];
            for (var index = 0; index < area.Children.Count; ++index)
                result[index] = enumerable[index].Key;
            return result;
        }

        /// <summary>
        /// Gets the action of the area's report item, or null.
        /// </summary>
        public static IAction GetAction(this ILayoutArea area)
        {
            return area.ReportItem?.Action;
        }

        /// <summary>
        /// Checks run in order: content-range owner, then section type, then the report item, then
        /// the range owner's style.
        /// </summary>
        public static IStyle GetStyle(this ILayoutArea area)
        {
            if (area == null) return null;
            if (area.ContentRange != null)
            {
                var item = area.ContentRange?.Owner;
                // List content resolves to no style at all and does not fall through to the later
                // checks.
                if (item is IListContent)
                    return null;

                var toc = area.ContentRange?.Owner as ITocItem;
                if (toc?.Style != null) return toc.Style;

                // A fixed page can style each page differently, so the range's page index picks
                // the style.
                if (area.ContentRange is IFixedPageLayoutRange range && area.ContentRange.Owner is IFixedPage fixedPage)
                    return fixedPage.GetStyle(range.PageIndex);
            }
            // Header, body and footer sections take their style from the report. Header and footer
            // may be absent, which gives null. Other section types fall through to the last line.
            if (area is ILayoutSection section)
            {
                switch (section.SectionType)
                {
                    case Extensibility.Layout.Areas.LayoutPageSectionType.SectionHeader:
                        return section.Report.PageHeader?.Style;
                    case Extensibility.Layout.Areas.LayoutPageSectionType.SectionBody:
                        return section.Report.Body.Style;
                    case Extensibility.Layout.Areas.LayoutPageSectionType.SectionFooter:
                        return section.Report.PageFooter?.Style;
                }
            }
            return area.ReportItem?.Style ?? area.ContentRange?.Owner?.Style;
        }

        public static HitTestInfo HitTest(this ILayoutPage page, PointF point)
        {
            // Sections are tried in header, body, footer order and null sections are skipped. The
            // first section whose result is in the area wins; otherwise the default value is
            // returned.
            var items = new[] {page.Header, page.BodyArea, page.Footer}
                .Where(s => s != null).Select(s => new {s, c = s.HitTest(point)}).Where(b => b.c.IsInArea)
                .Select(b => b.c);
            return items.FirstOrDefault();
        }
        public static HitTestInfo HitTest(this ILayoutArea area, PointF point)
        {
            // Only these two concrete area kinds can be hit tested; any other kind throws.
            switch (area)
            {
                case LayoutAreaBase container:
                    return container.HitTest(point);
                case LayoutArea2 layoutArea:
                    return layoutArea.HitTest(point);
                default:
                    throw new NotSupportedException();
            }
        }

        private static HitTestInfo HitTest(this LayoutAreaBase container, PointF point)
        {
            // Edges count as inside. A point outside the bounds returns an empty HitTestInfo.
            if (point.X < container.Left || point.Y < container.Top ||
                point.X > container.Left + container.Width || point.Y > container.Top + container.Height)
                return new HitTestInfo();

            if (container.Children != null)
            {
                // When there are children, only a child hit is returned, or the default value if
                // no child is hit. The container itself is never reported in that case.
                return container.Children.Select(c => c.HitTest(point)).FirstOrDefault(x => x.IsInArea);
            }

            return new HitTestInfo(HitTestResult.NonIteractiveArea, container, null, null);
        }

        private static HitTestInfo HitTest(this LayoutArea2 layoutArea, PointF point)
        {
            // An invisible area is treated like a miss even when the point lies within its bounds.
            if (!layoutArea.Visible || IsPointOut(layoutArea, point))
                return new HitTestInfo();
            if (layoutArea.Children != null)
            {
                // Unlike LayoutAreaBase, when no child is hit, the area goes on to test itself.
                var val = layoutArea.Children.Select(c => c.HitTest(point)).Where(x => x.IsInArea);
                foreach (var x in val)
                    return x;
            }
            if (layoutArea.IsInteractive && layoutArea.InteractivityAreas != null)
            {
                var area = layoutArea.InteractivityAreas.Where(a => a?.Region?.IsVisible(point) == true).FirstOrDefault();
                if (area != null)
                {
                    // A region counts as interactive when it has an action or no tooltip, and when
                    // the report item, if present, is visible on screen. Otherwise the area is
                    // non-interactive.
                    if ((area.Tooltip == null || area.Action != null) && (layoutArea.ReportItem == null || LayersUtils.IsVisible((TargetDeviceKind)layoutArea.ReportItem.TargetDevice, TargetDeviceKind.Screen)))
                        return new HitTestInfo(HitTestResult.InteractiveArea, layoutArea, area.Id, null);
                }
            }

            return new HitTestInfo(HitTestResult.NonIteractiveArea, layoutArea, null, null);
        }

        private static bool IsPointOut(this LayoutArea2 area, PointF point)
        {
            if (point.X < area.Left || point.Y < area.Top ||
                point.X > area.Left + area.Width || point.Y > area.Top + area.Height)
                return true;
            return false;
        }

        private static class LayoutAreaComparer
        {
            public static int Compare(KeyValuePair<ILayoutArea, int> x, KeyValuePair<ILayoutArea, int> y)
            {
                // Null areas sort before non-null ones.
                if (x.Key == null)
                    return y.Key == null ? 0 : -1;
                return y.Key == null ? 1 : CompareZIndex(x, y);
            }

            private static int CompareZIndex(KeyValuePair<ILayoutArea, int> x,
                KeyValuePair<ILayoutArea, int> y)
            {
                var reportItem1 = x.Key.ReportItem;
                var reportItem2 = y.Key.ReportItem;
                // Areas without a report item sort after those that have one.
                if (reportItem1 == null)
                    return reportItem2 == null ? 0 : 1;
                if (reportItem2 == null)
                    return -1;
                var num = reportItem1.ZIndex.CompareTo(reportItem2.ZIndex);
                // On equal ZIndex, a cumulative text box sorts after the other item so it is drawn
                // later. When both are cumulative, their original order decides.
                if (num == 0 && IsCumulativeItem(reportItem1) && !IsCumulativeItem(reportItem2))
                    return 1;
                if (num == 0 && IsCumulativeItem(reportItem2) && !IsCumulativeItem(reportItem1))
                    return -1;
                return num == 0 ? x.Value.CompareTo(y.Value) : num;
            }

            private static bool IsCumulativeItem(IReportItem xItem)
            {
                // An item is cumulative when it is a text box with the IsCumulative flag set.
                return xItem is ITextBox &&
                       (((ITextBox) xItem).Characteristics & Characteristics.IsCumulative) ==
                       Characteristics.IsCumulative;
            }
        }
    }
}
