/*
 * Converts list data regions between the page report model and the JSON design model. Each
 * direction maps child report items, grouping, sorting and the list-level output and sizing
 * fields, then calls ReportConverter2.ConvertReportItem followed by ConvertDataRegion with the new
 * object and its source.
 */
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ListMapper
    {
        /// <summary>
        /// Converts a GrapeCity.QuaveRen.PageReportModel.List to the JSON counter part.
        /// </summary>
        /// <param name="list">The ROM list to convert.</param>
        /// <returns>The converted JSON list.</returns>
        public static GrapeCity.QuaveRen.Rdl.Json.Design.List Convert(GrapeCity.QuaveRen.PageReportModel.List list)
        {
            GrapeCity.QuaveRen.Rdl.Json.Design.List jsonList = new GrapeCity.QuaveRen.Rdl.Json.Design.List();
            // A null model item collection becomes an empty array, so the JSON list always gets a
            // non-null ReportItems.
            jsonList.ReportItems = list.ReportItems?.ToArray() ?? Enumerable.Empty<ReportItem>().ToArray();
            jsonList.Group = ReportConverter2.ConvertGrouping(list.Grouping);
            jsonList.SortExpressions = ReportConverter2.ConvertSorting(list.Sorting);
            jsonList.DataInstanceElementOutput = list.DataInstanceElementOutput;
            jsonList.DataInstanceName = list.DataInstanceName;
            jsonList.OverflowName = list.OverflowName;
            // Fixed sizes are copied unchanged here; the reverse direction turns a zero size back
            // into an unset length.
            jsonList.FixedWidth = list.FixedWidth;
            jsonList.FixedHeight = list.FixedHeight;
            jsonList.ConsumeWhiteSpace = list.ConsumeWhiteSpace;

            ReportConverter2.ConvertReportItem(jsonList, list);
            ReportConverter2.ConvertDataRegion(jsonList, list);

            return jsonList;
        }

        /// <summary>
        /// Converts the JSON list to the ROM counter part.
        /// </summary>
        /// <param name="list">The JSON list to convert.</param>
        /// <returns>The converted ROM list.</returns>
        public static GrapeCity.QuaveRen.PageReportModel.List Convert(GrapeCity.QuaveRen.Rdl.Json.Design.List list)
        {
            GrapeCity.QuaveRen.PageReportModel.List romList = new GrapeCity.QuaveRen.PageReportModel.List()
            {
                Grouping = ReportConverter2.ConvertGrouping(list.Group),
                DataInstanceElementOutput = list.DataInstanceElementOutput ?? DefaultValues3.DataInstanceElementOutput,
                DataInstanceName = list.DataInstanceName ?? string.Empty,
                OverflowName = list.OverflowName ?? string.Empty,
                FixedWidth = list.FixedWidth.IsZero ? (Length)(string)null : list.FixedWidth,
                FixedHeight = list.FixedHeight.IsZero ? (Length)(string)null : list.FixedHeight,
                ConsumeWhiteSpace = list.ConsumeWhiteSpace ?? DefaultValues3.ConsumeWhiteSpace
            };

            // Children and sort expressions are added to the collections the new list already
            // holds; a null JSON item array adds nothing.
            romList.ReportItems.AddRange(list.ReportItems ?? Enumerable.Empty<ReportItem>());
            romList.Sorting.AddRange(ReportConverter2.ConvertSorting(list.SortExpressions));

            ReportConverter2.ConvertReportItem(romList, list);
            ReportConverter2.ConvertDataRegion(romList, list);

            return romList;
        }
    }
}
