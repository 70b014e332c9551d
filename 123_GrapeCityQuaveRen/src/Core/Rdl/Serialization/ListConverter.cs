/*
 * Converts list data regions between the page report model and the JSON design model. Child report
 * items are passed through as the same objects, not converted, while grouping and sorting go
 * through ReportConverter helpers. The shared report-item properties and then the data-region
 * properties are applied by ConvertReportItem and ConvertDataRegion, in that order, in both
 * directions.
 */
using System;
using System.Linq;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using ReportDesignModel = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ListConverter
    {
        #region Convert

        public static ReportDesignModel.List Convert(PageReportModel.List list)
        {
            var result = new ReportDesignModel.List();
            // A null ReportItems collection yields an empty array instead of null.
            result.ReportItems = (list.ReportItems ?? Enumerable.Empty<PageReportModel.ReportItem>()).ToArray();
            result.Group = ReportConverter.ConvertGrouping(list.Grouping);
            result.SortExpressions = ReportConverter.ConvertSorting(list.Sorting);
            result.DataInstanceElementOutput = list.DataInstanceElementOutput;
            result.DataInstanceName = list.DataInstanceName;
            result.OverflowName = list.OverflowName;
            result.FixedWidth = list.FixedWidth;
            result.FixedHeight = list.FixedHeight;
            result.ConsumeWhiteSpace = list.ConsumeWhiteSpace;
            result.RowsOrColumnsCount = list.RowsOrColumnsCount;
            result.GrowDirection = list.GrowDirection;
            ReportConverter.ConvertReportItem(result, list);
            ReportConverter.ConvertDataRegion(result, list);
            return result;
        }

        public static PageReportModel.List Convert(ReportDesignModel.List list)
        {
            var result = new PageReportModel.List()
            {
                Grouping = ReportConverter.ConvertGrouping(list.Group),
                DataInstanceElementOutput = list.DataInstanceElementOutput ?? ReportDefaults2.DataInstanceElementOutput,
                DataInstanceName = list.DataInstanceName ?? string.Empty,
                OverflowName = list.OverflowName ?? string.Empty,
                FixedWidth = list.FixedWidth.IsZero ? (PageReportModel.Length)(string)null : list.FixedWidth,
                FixedHeight = list.FixedHeight.IsZero ? (PageReportModel.Length)(string)null : list.FixedHeight,
                ConsumeWhiteSpace = list.ConsumeWhiteSpace ?? ReportDefaults2.ConsumeWhiteSpace,
                RowsOrColumnsCount = list.RowsOrColumnsCount.GetValueOrDefault(1),
                GrowDirection = list.GrowDirection.GetValueOrDefault()
            };
            // Children and sort expressions are appended to the collections the new List already
            // holds; a null item array adds nothing.
            result.ReportItems.AddRange(list.ReportItems == null
                ? Enumerable.Empty<PageReportModel.ReportItem>()
                : list.ReportItems);
            result.Sorting.AddRange(ReportConverter.ConvertSorting(list.SortExpressions));
            ReportConverter.ConvertReportItem(result, list);
            ReportConverter.ConvertDataRegion(result, list);
            return result;
        }

        #endregion
    }
}
