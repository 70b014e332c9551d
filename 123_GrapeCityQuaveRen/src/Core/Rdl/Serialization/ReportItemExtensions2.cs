/*
 * Flattens a report's item tree into one sequence of report items. The walk starts from the
 * report's sections, or from its own header, body and footer, and each item is yielded before its
 * descendants. The private helpers choose how to descend by the item's shape: fixed pages through
 * their pages, containers through their report items, and component containers through their
 * components. Custom report items also contribute the items held in their data row and column
 * groupings, nested at any depth.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ReportItemExtensions2
    {

        public static IEnumerable<ReportItem> AllReportItems(this Report report)
        {
            // When the report has sections, each section's page header, body and page footer are
            // walked in that order, section by section. Otherwise the report-level header, body
            // and footer are used.
            if (report.ReportSections.Count>0)
                return report.ReportSections.SelectMany(s=>s.Page.PageHeader.AllReportItems().Concat(s.Body.AllReportItems()).Concat(s.Page.PageFooter.AllReportItems()));
            return report.PageHeader.AllReportItems().Concat(report.Body.AllReportItems()).Concat(report.PageFooter.AllReportItems());
        }

        public static IEnumerable<ReportItem> SelfAndDescendants(this ReportItem item)
        {
            if (item == null)
                return Enumerable.Empty<ReportItem>();

            // The order is pre-order: the item comes first, then each child followed by its own
            // descendants.
            return new[] { item }.Concat(item.SelfAndDescendantsNotSelf());
        }

        private static IEnumerable<ReportItem> SelfAndDescendantsNotSelf(this ReportItem a)
        {
            if (a == null)
                return Enumerable.Empty<ReportItem>();

            // The tests run in order and the first match wins, so a FixedPage is walked through
            // its pages even if it also fits a later branch. Items matching none of the tests have
            // no descendants.
            if (a is FixedPage)
            {
                var fixedPage = (FixedPage)a;
                return fixedPage.Pages.SelectMany(p => p.AllReportItems(), (_, ri) => ri);
            }

            if (a is IRdlContainer c)
                return c.AllReportItems();

            if (a is IReportComponentContainer d)
            {
                return d.Components.SelectMany(r => r.AllReportItemsComponent(), (_, ri) => ri);
            }

            return Enumerable.Empty<ReportItem>();
        }

        private static IEnumerable<ReportItem> AllReportItemsComponent(this IReportComponent a)
        {
            if (a == null)
                return Enumerable.Empty<ReportItem>();

            // A component that is itself a report item is included along with its descendants.
            // Other components contribute only what they hold.
            if (a is ReportItem r)
                return r.SelfAndDescendants();

            if (a is IRdlContainer c)
                return c.AllReportItems();

            if (a is IReportComponentContainer d)
            {
                return d.Components.SelectMany(component => component.AllReportItemsComponent(), (_, ri) => ri);
            }
            return Enumerable.Empty<ReportItem>();
        }


        private static IEnumerable<ReportItem> AllReportItems(this IRdlContainer a)
        {
            if (a == null || a.ReportItems == null)
                return Enumerable.Empty<ReportItem>();

            // Grouping items are collected eagerly into this list, then appended after the
            // ordinary items and expanded the same way.
            var grpReportItems = new List<ReportItem>();
            if (a is CustomReportItem cri && cri.CustomData != null)
            {
                foreach (var gr in cri.CustomData.DataRowGroupings)
                {
                    grpReportItems.AddRange(gr.ReportItems);
                    AddChildrenItems(grpReportItems, gr.DataGroupings);
                }
                foreach (var gr in cri.CustomData.DataColumnGroupings)
                {
                    grpReportItems.AddRange(gr.ReportItems);
                    AddChildrenItems(grpReportItems, gr.DataGroupings);
                }
            }

            return a.ReportItems.SelectMany(ri => ri.SelfAndDescendants()).Concat(grpReportItems.SelectMany(ri => ri.SelfAndDescendants()));
        }

        /// <summary>
        /// Recurses depth-first over nested groupings and stops at groupings whose DataGroupings
        /// are empty.
        /// </summary>
        private static void AddChildrenItems(List<ReportItem> a, DataGroupingCollection b)
        {
            foreach (var dataGrouping in b)
            {
                a.AddRange(dataGrouping.ReportItems);
                AddChildrenItems(a, dataGrouping.DataGroupings);
            }
        }
    }
}
