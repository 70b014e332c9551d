/*
 * Converts list data regions between the page report model and the JSON designer model, in both
 * directions. Child report items, grouping and sorting travel with the list, with grouping and
 * sorting handled by ReportItemConverter helpers. Each direction ends by copying the common
 * report-item and data-region properties through ReportItemConverter.
 */
using System.Collections.Generic;
using System.Linq;
using GCRom = GrapeCity.QuaveRen.PageReportModel;
using GCRdl = GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ListConverter
    {
        public static GCRdl.List Convert(GCRom.List list)
        {
            // The child items placed in the array are the model's own instances, and a null
            // ReportItems collection gives an empty array.
            GCRdl.List designer = new GCRdl.List
            {
                ReportItems = (list.ReportItems ?? Enumerable.Empty<GCRom.ReportItem>()).ToArray(),
                Group = ReportItemConverter.ConvertGrouping(list.Grouping),
                SortExpressions = ReportItemConverter.ConvertSorting(list.Sorting),
                DataInstanceElementOutput = list.DataInstanceElementOutput,
                DataInstanceName = list.DataInstanceName,
                OverflowName = list.OverflowName,
                FixedWidth = list.FixedWidth,
                FixedHeight = list.FixedHeight,
                ConsumeWhiteSpace = list.ConsumeWhiteSpace
            };

            ReportItemConverter.ConvertReportItem(designer, list);
            ReportItemConverter.ConvertDataRegion(designer, list);

            return designer;
        }

        public static GCRom.List Convert(GCRdl.List list)
        {
            // A zero FixedWidth or FixedHeight is replaced by the Length converted from a null
            // string rather than kept as zero. Missing names become empty strings, and the other
            // missing settings take their ReportDefaults values.
            GCRom.List rom = new GCRom.List
            {
                Grouping = ReportItemConverter.ConvertGrouping(list.Group),
                DataInstanceElementOutput =
                    list.DataInstanceElementOutput ?? ReportDefaults.DataInstanceElementOutput,
                DataInstanceName = list.DataInstanceName ?? string.Empty,
                OverflowName = list.OverflowName ?? string.Empty,
                FixedWidth = list.FixedWidth.IsZero
                    ? (Length)(string)null
                    : list.FixedWidth,
                FixedHeight = list.FixedHeight.IsZero
                    ? (Length)(string)null
                    : list.FixedHeight,
                ConsumeWhiteSpace = list.ConsumeWhiteSpace ?? ReportDefaults.ConsumeWhiteSpace
            };

            // Items and sort expressions are appended to the lists the new model list already
            // holds. The shared report-item and data-region properties are copied only after that.
            rom.ReportItems.AddRange(list.ReportItems ?? Enumerable.Empty<GCRom.ReportItem>());
            rom.Sorting.AddRange(ReportItemConverter.ConvertSorting(list.SortExpressions));
            ReportItemConverter.ConvertReportItem(rom, list);
            ReportItemConverter.ConvertDataRegion(rom, list);

            return rom;
        }
    }
}
