/*
 * Plans and sets up worksheets for the Excel export. BuildWorksheetsInfos turns layout pages into
 * WorksheetInfo records, either one per page or one for all pages stacked vertically, each holding
 * the boundaries gathered by WorksheetDataBuilder. CreateWorksheet adds the worksheet to the
 * workbook and applies page setup. It then calls MarkOutWorksheet to size every column and row
 * from consecutive boundaries and to place overflow banners where the boundaries exceed the
 * worksheet limits. Both builders are iterators, so pages are processed only as the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.Banners;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine
{
    internal static class WorksheetInfoBuilder
    {
        internal static IEnumerable<WorksheetInfo> BuildWorksheetsInfos(EvalSettings evalSettings, IEnumerable<ILayoutPage> pages, ExcelExportSettings settings)
        {
            // PagePerSheet gives one worksheet per page; otherwise every page is stacked onto a
            // single worksheet.
            if (settings.SheetMode != SheetMode.PagePerSheet)
            {
                return BuildWorksheetsInfosSingle(evalSettings, pages, settings);
            }

            return BuildWorksheetsInfosMulti(evalSettings, pages, settings);
        }

        /// <summary>
        /// Each page gets a fresh context, so boundaries never carry over between sheets. pageIndex
        /// is the zero-based page number stored as the start page.
        /// </summary>
        private static IEnumerable<WorksheetInfo> BuildWorksheetsInfosMulti(EvalSettings evalSettings, IEnumerable<ILayoutPage> pages, ExcelExportSettings settings)
        {
            var evalBannerNeeded = !string.IsNullOrEmpty(evalSettings.EvaluationMessage);
            var evalBannerPosition = evalSettings.EvaluationPosition;
            var pageIndex = 0;
            foreach (var lPage in pages)
            {
                var worksheetContext = new WorksheetDataContext(evalBannerNeeded, evalBannerPosition, settings.RightToLeft);
                PageArea pageArea = WorksheetDataBuilder.PageProcessing(worksheetContext, lPage);
                var boundariesInfo = WorksheetDataBuilder.GetBoundaries(worksheetContext);
                yield return new WorksheetInfo(pageIndex, boundariesInfo, new[] { pageArea }, worksheetContext.PageName);
                pageIndex++;
            }
        }

        /// <summary>
        /// A single context collects every page, so all page areas share one merged set of
        /// boundaries.
        /// </summary>
        private static IEnumerable<WorksheetInfo> BuildWorksheetsInfosSingle(EvalSettings evalSettings, IEnumerable<ILayoutPage> lPages, ExcelExportSettings settings)
        {
            var evalBannerNeeded = !string.IsNullOrEmpty(evalSettings.EvaluationMessage);
            var evalBannerPosition = evalSettings.EvaluationPosition;
            var worksheetContext = new WorksheetDataContext(evalBannerNeeded, evalBannerPosition, settings.RightToLeft);
            var pageAreaList = new List<PageArea>();

            foreach (var lPage in lPages)
            {
                pageAreaList.Add(WorksheetDataBuilder.PageProcessing(worksheetContext, lPage));
                // Shifts the next page below this one by the page height, rounded to a multiple of
                // TwipsPerPixelY; the last page adds nothing because nothing follows it.
                if (!lPage.IsLastInDocument)
                {
                    worksheetContext.VerticalOffset +=
                        Utils.RoundPointsToMultiple(
                            ExcelRenderingContext.GetPageHeight(settings, lPage),
                            WorksheetDataBuilder.TwipsPerPixelY);
                }
            }

            // Boundaries are read only after every page is processed, so they cover all pages.
            var boundariesInfo = WorksheetDataBuilder.GetBoundaries(worksheetContext);
            yield return new WorksheetInfo(0, boundariesInfo, pageAreaList, worksheetContext.PageName);
        }

        internal static ExcelWorksheet CreateWorksheet(BiffExcelRenderingContext context, WorksheetInfo worksheetInfo)
        {
            var settings = context.Settings;
            // Start page numbers are zero-based, so the first sheet is added with 1.
            ExcelWorksheet worksheet = context.Workbook.AddWorksheet(worksheetInfo.Name, worksheetInfo.StartPageNumber + 1);
            var pageSettings = settings.PageSettings;
            worksheet.PageSetup.PageOrientation = ConvertPageOrientation(pageSettings.Orientation);
            // A Default setting takes the report's paper size; if that is Default too,
            // ConvertPaperSize turns it into A4.
            worksheet.PageSetup.PaperSize = ConvertPaperSize(pageSettings.PaperSize == Page.PaperSizes.Default ? context.ReportPaperSize : pageSettings.PaperSize);
            if (pageSettings.IncludeMargins)
            {
                worksheet.PageSetup.LeftMargin = pageSettings.LeftMarginIn;
                worksheet.PageSetup.RightMargin = pageSettings.RightMarginIn;
                worksheet.PageSetup.TopMargin = pageSettings.TopMarginIn;
                worksheet.PageSetup.BottomMargin = pageSettings.BottomMarginIn;
            }
            MarkOutWorksheet(context, worksheetInfo, worksheet);
            // With toggles on, outline summary rows are placed above their detail rows.
            if(settings.EnableToggles)
                worksheet.WorksheetData.WsBoolData.RowSummaryBelow = false;
            return worksheet;
        }

        internal static GrapeCity.SharpCells.PageOrientation ConvertPageOrientation(
            GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation pageOrientation)
        {
            // Default is treated as Portrait; any unlisted value throws.
            switch (pageOrientation)
            {
                case GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation.Default:
                case GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation.Portrait:
                    return GrapeCity.SharpCells.PageOrientation.Portrait;
                case GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation.Landscape:
                    return GrapeCity.SharpCells.PageOrientation.Landscape;
                default:
                    throw new ArgumentOutOfRangeException("pageOrientation");
            }
        }
        internal static GrapeCity.SharpCells.PaperSize ConvertPaperSize(GrapeCity.QuaveRen.Export.Excel.Page.PaperSizes paperSize)
        {
            try
            {
                // A plain enum cast, so each paper size keeps its numeric value in the SharpCells
                // enum.
                var size = (GrapeCity.QuaveRen.Export.Excel.Page.PaperSizes)(paperSize == Page.PaperSizes.Default ? Page.PaperSizes.A4 : paperSize);
                return (GrapeCity.SharpCells.PaperSize)size;
            }
            catch (Exception)
            {
                return PaperSize.User;
            }
        }

        internal static void MarkOutWorksheet(ExcelRenderingContext context, WorksheetInfo worksheetInfo, ExcelWorksheet excelWorksheet)
        {
            var boundaryInfo = worksheetInfo.BoundaryInfo;

            // hasOverflowVertical is true when the Horizontal boundaries hold more than
            // MaxColumnsCount + 1 entries, that is, more columns than the sheet allows.
            // hasOverflowHorizontal applies the same test to rows.
            var hasOverflowVertical = boundaryInfo.Horizontal.Count > WorksheetLimits.MaxColumnsCount + 1;
            var hasOverflowHorizontal = boundaryInfo.Vertical.Count > WorksheetLimits.MaxRowsCount + 1;

            // Keeping MaxColumnsCount boundaries yields MaxColumnsCount - 1 columns, which leaves
            // the last column free for the banner added below; rows are cut the same way.
            var xBounderies = hasOverflowVertical ? boundaryInfo.Horizontal.Take(WorksheetLimits.MaxColumnsCount) : boundaryInfo.Horizontal;
            var yBounderies = hasOverflowHorizontal ? boundaryInfo.Vertical.Take(WorksheetLimits.MaxRowsCount) : boundaryInfo.Vertical;

            // Each column width is the key difference of two neighbouring boundaries in
            // enumeration order. For example, keys 0, 1440 and 2880 give columns 1 and 2 a width
            // of 1440 each. After the loop, i is one past the last column set.
            var i = 1;
            using (var boundEnumerator = xBounderies.GetEnumerator())
            {
                // Each axis needs at least one boundary; an empty set throws.
                if (!boundEnumerator.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                var prev = boundEnumerator.Current;
                while (boundEnumerator.MoveNext())
                {
                    var current = boundEnumerator.Current;
                    excelWorksheet.SetWidth(i, current.Key - prev.Key, context.DefaultCharactersPerInch);
                    prev = current;
                    i++;
                }
            }

            // Rows are sized the same way, and j ends one past the last row set.
            var j = 1;
            using (var boundEnumerator = yBounderies.GetEnumerator())
            {
                if (!boundEnumerator.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                var prev = boundEnumerator.Current;
                while (boundEnumerator.MoveNext())
                {
                    var current = boundEnumerator.Current;
                    excelWorksheet.SetHeight(j, current.Key - prev.Key);
                    prev = current;
                    j++;
                }
            }

            if (hasOverflowVertical)
            {
                // The banner column gets a fixed width of twice 12.75 points in twips and spans
                // rows 1 to j - 1.
                excelWorksheet.SetWidth(WorksheetLimits.MaxColumnsCount, 12.75F * Utils.TwipsPerPoint * 2, context.DefaultCharactersPerInch);
                Banners.ConvertToHorOverflowBanner(excelWorksheet.AddRange(1, j - 1, WorksheetLimits.MaxColumnsCount, 1));
            }

            if (hasOverflowHorizontal)
            {
                excelWorksheet.SetHeight(WorksheetLimits.MaxRowsCount, 12.75F * Utils.TwipsPerPoint * 2);
                // The banner row spans columns 1 to i - 1.
                Banners.ConvertToVertOverflowBanner(excelWorksheet.AddRange(WorksheetLimits.MaxRowsCount, 1, 1, i - 1));
            }

            if (hasOverflowVertical & hasOverflowHorizontal)
            {
                // When both limits are exceeded, the corner cell where the two banners meet is
                // filled red.
                excelWorksheet.AddRange(WorksheetLimits.MaxRowsCount, 1, WorksheetLimits.MaxColumnsCount, 1).SetBackgroundColor(Color.Red);
            }
        }
    }
}
