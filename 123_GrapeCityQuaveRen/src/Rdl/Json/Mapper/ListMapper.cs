/*
 * Converts list data regions in both directions between the page report model and the design
 * model. Each Convert copies grouping, sorting, instance naming, size and growth settings in an
 * object initializer. It then runs MapHelper.ConvertReportItem and MapHelper.ConvertDataRegion for
 * the shared report item and data region properties. Toward the page report model, missing design
 * values are filled with defaults.
 */
using System.Linq;
namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class ListMapper
    {
        public static Design.List Convert(PageReportModel.List list)
        {
            var l = new Design.List()
            {
                ReportItems = list.ReportItems?.ToArray() ?? Enumerable.Empty<PageReportModel.ReportItem>().ToArray(),

                Group = MapHelper.ConvertGrouping(list.Grouping),
                SortExpressions = MapHelper.ConvertSorting(list.Sorting),
                DataInstanceElementOutput = list.DataInstanceElementOutput,
                DataInstanceName = list.DataInstanceName,
                OverflowName = list.OverflowName,

                FixedWidth = list.FixedWidth,
                FixedHeight = list.FixedHeight,
                ConsumeWhiteSpace = list.ConsumeWhiteSpace,
                RowsOrColumnsCount = list.RowsOrColumnsCount,
                GrowDirection = list.GrowDirection
            };

            MapHelper.ConvertReportItem(l, list);
            MapHelper.ConvertDataRegion(l, list);

            return l;
        }

        public static PageReportModel.List Convert(Design.List list)
        {
            var l = new PageReportModel.List()
            {
                Grouping = MapHelper.ConvertGrouping(list.Group),
                DataInstanceElementOutput = list.DataInstanceElementOutput ?? Defaults.DataInstanceElementOutput,
                DataInstanceName = list.DataInstanceName ?? string.Empty,
                OverflowName = list.OverflowName ?? string.Empty,

                FixedWidth = list.FixedWidth.IsZero ? (PageReportModel.Length)(string)null : list.FixedWidth,
                FixedHeight = list.FixedHeight.IsZero ? (PageReportModel.Length)(string)null : list.FixedHeight,
                ConsumeWhiteSpace = list.ConsumeWhiteSpace ?? Defaults.ConsumeWhiteSpace,
                RowsOrColumnsCount = list.RowsOrColumnsCount ?? 1,
                GrowDirection = list.GrowDirection ?? 0
            };
            // Children and sort expressions are appended after construction because the
            // initializer above does not assign these collections.
            l.ReportItems.AddRange(list.ReportItems ?? Enumerable.Empty<PageReportModel.ReportItem>());
            l.Sorting.AddRange(MapHelper.ConvertSorting(list.SortExpressions));

            MapHelper.ConvertReportItem(l, list);
            MapHelper.ConvertDataRegion(l, list);

            return l;
        }
    }
}
