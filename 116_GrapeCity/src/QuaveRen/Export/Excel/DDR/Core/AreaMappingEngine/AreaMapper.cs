/*
 * Turns the layout items of each page area into worksheet ranges. Both CalculateRenderingArea
 * overloads pass the shared CalcRenderingArea row and column boundary maps and two callbacks: one
 * writes an evaluation banner and one builds a rendering area, so the two paths differ only in how
 * ranges are made. For each item, GetBoundary turns positions into boundary indices, and
 * SpanBounds clips them to the worksheet limits. The resulting area, or null for a skipped item,
 * goes into a per-page map handed to PageArea.SetMap. When toggles are enabled, grids and grid
 * cells are also registered for collapsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.Banners;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.SharpCells;
using OpenXmlWrappers = GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine
{
    internal static class AreaMapper
    {
        /// <summary>
        /// OpenXml path: the banner callback builds its own ExcelRange and applies styles right
        /// after converting it. The single page area is wrapped in an array so it runs through the
        /// same loop as the multi-page overload.
        /// </summary>
        internal static void CalculateRenderingArea(OpenXmlWrappers.PageArea pageArea, OpenXmlWrappers.ExcelWorksheet workSheet, string evalMessage = null)
        {
            CalcRenderingArea(pageArea.PageRowBoundariesMapMap.Boundaries,
                pageArea.PageRowBoundariesMapMap.Ignored,
                pageArea.SheetColBoundariesMap.Boundaries,
                pageArea.SheetColBoundariesMap.Ignored,
                new[] { pageArea },
                bounds =>
                {
                    var range = new OpenXmlWrappers.ExcelRange(bounds.VertBounds.StartBoundary, bounds.VertBounds.Count, bounds.HorBounds.StartBoundary, bounds.HorBounds.Count, workSheet);
                    range.ConvertToEvalBanner(evalMessage);
                    range.ApplyStyles();
                },
                bounds => new OpenXml.RenderingArea(bounds.VertBounds.StartBoundary, bounds.VertBounds.Count, bounds.HorBounds.StartBoundary, bounds.HorBounds.Count, workSheet,
                    bounds.VertBounds.Overflow, bounds.HorBounds.Overflow),
                workSheet.Workbook.EnableToggles,
                workSheet);
        }

        /// <summary>
        /// Every page area of the worksheet is resolved against the same BoundaryInfo, so pages
        /// stacked on one sheet share one set of row and column indices.
        /// </summary>
        internal static void CalculateRenderingArea(WorksheetInfo worksheetInfo, string evalMessage = null)
        {
            CalcRenderingArea(worksheetInfo.BoundaryInfo.Vertical, worksheetInfo.BoundaryInfo.IgnoredVertical,
                worksheetInfo.BoundaryInfo.Horizontal, worksheetInfo.BoundaryInfo.IgnoredHorizontal,
                worksheetInfo.PageAreas,
                bounds => worksheetInfo.Worksheet.AddRange(bounds.VertBounds.StartBoundary, bounds.VertBounds.Count, bounds.HorBounds.StartBoundary, bounds.HorBounds.Count).ConvertToEvalBanner(evalMessage),
                bounds => new RenderingArea(bounds.VertBounds.StartBoundary, bounds.VertBounds.Count, bounds.HorBounds.StartBoundary, bounds.HorBounds.Count, worksheetInfo.Worksheet,
                    bounds.VertBounds.Overflow, bounds.HorBounds.Overflow),
                worksheetInfo.Worksheet.Workbook.EnableToggles,
                worksheetInfo.Worksheet);
        }
        /// <summary>
        /// Tracks one axis of the item being mapped: its start and end boundary indices, clipped so
        /// the span never reaches past _maxBoundary. One instance is reused for every item, so
        /// SetBounds must run before Count or Overflow is read.
        /// </summary>
        class SpanBounds
        {
            readonly int _maxValue;
            readonly int _maxBoundary;
            int _endBoundary;
            SpanInfo? _spanInfo;

            public int StartBoundary;
            public SpanBounds(int maxValue, int maxBoundary)
            {
                _maxValue = maxValue;
                _maxBoundary = maxBoundary;
            }

            struct SpanInfo
            {
                public int Count;
                public bool Overflow;
            }
            /// <summary>
            /// Computed on first read and cached until SetBounds clears it. Example with
            /// _maxBoundary 100: start 95 and end 120 give Count 5 and Overflow true, while start
            /// 95 and end 98 give Count 3 and Overflow false.
            /// </summary>
            SpanInfo Span
            {
                get
                {
                    if (_spanInfo.HasValue)
                        return _spanInfo.Value;
                    var spanInfo = _endBoundary > _maxBoundary
                            ? new SpanInfo { Count = _maxBoundary - StartBoundary, Overflow = true }
                            : new SpanInfo { Count = _endBoundary - StartBoundary, Overflow = false };
                    _spanInfo = spanInfo;
                    return spanInfo;
                }
            }
            public int Count => Span.Count;
            public bool Overflow => Span.Overflow;
            /// <summary>
            /// An item whose start index lies past _maxValue is skipped by CalcRenderingArea.
            /// </summary>
            public bool Outside => StartBoundary > _maxValue;
            /// <summary>
            /// Compares raw indices, so an item whose two edges resolve to the same boundary counts
            /// as empty.
            /// </summary>
            public bool IsEmpty => StartBoundary == _endBoundary;

            public void SetBounds(int startBoundary, int endBoundary)
            {
                StartBoundary = startBoundary;
                _endBoundary = endBoundary;
                // Clears the cached span so that Count and Overflow reflect the new indices.
                _spanInfo = default;
            }
        }

        class RenderingAreaBounds
        {
            public RenderingAreaBounds(int maxRowCount, int maxColCount, int maxRowBoundary, int maxColBoundary)
            {
                VertBounds = new SpanBounds(maxRowCount, maxRowBoundary);
                HorBounds = new SpanBounds(maxColCount, maxColBoundary);
            }
            public SpanBounds VertBounds { get; }
            public SpanBounds HorBounds { get; }
            public bool Outside => VertBounds.Outside || HorBounds.Outside;
            /// <summary>
            /// Empty on either axis is enough; CalcRenderingArea exempts lines from this test.
            /// </summary>
            public bool IsEmpty => VertBounds.IsEmpty || HorBounds.IsEmpty;
        }

        /// <summary>
        /// Maps every item of every page area to a rendering area or to null and stores the map on
        /// its page area. Items without an Area become evaluation banners and get no map entry.
        /// Dictionary.Add throws if the same Area appears twice within one page area.
        /// </summary>
        static void CalcRenderingArea(
            Dictionary<float, int> verticalBoundaries, Dictionary<float, float> ignoredVerticalBoundaries,
            Dictionary<float, int> horizontalBoundaries, Dictionary<float, float> ignoredHorizontalBoundaries,
            IEnumerable<PageArea> pageAreas,
            Action<RenderingAreaBounds> createEvalBanner,
            Func<RenderingAreaBounds, IRenderingArea> createRenderingArea,
            bool enableToggles,
            ICollapsibleWorksheet collapsibleWorksheet)
        {
            // The first limit, passed as the row bound, drops to MaxRowsCount - 1 when the
            // vertical boundaries span more than MaxRowsCount rows. That is the same condition
            // under which MarkOutWorksheet fills row MaxRowsCount with the overflow banner; the
            // second limit does the same for columns.
            var maxColumnCount = verticalBoundaries.Count - 1 > WorksheetLimits.MaxRowsCount ? WorksheetLimits.MaxRowsCount -1 : WorksheetLimits.MaxRowsCount;
            var maxRowCount = horizontalBoundaries.Count - 1 > WorksheetLimits.MaxColumnsCount ? WorksheetLimits.MaxColumnsCount - 1 : WorksheetLimits.MaxColumnsCount;
            // End indices beyond these are clipped by SpanBounds and flagged as overflow rather
            // than skipped.
            var maxRowBoundary = WorksheetLimits.MaxRowsCount + 1;
            var maxColBoundary = WorksheetLimits.MaxColumnsCount + 1;
            var bounds = new RenderingAreaBounds(maxColumnCount, maxRowCount, maxRowBoundary, maxColBoundary);
            foreach (var pageArea in pageAreas)
            {
                var map = new Dictionary<ILayoutArea, IRenderingArea>();
                foreach (var boundaryArea in pageArea.Items)
                {
                    bounds.VertBounds.SetBounds(
                        GetBoundary(verticalBoundaries, ignoredVerticalBoundaries, boundaryArea.Top),
                        GetBoundary(verticalBoundaries, ignoredVerticalBoundaries, boundaryArea.Bottom));
                    bounds.HorBounds.SetBounds(
                        GetBoundary(horizontalBoundaries, ignoredHorizontalBoundaries, boundaryArea.Left),
                        GetBoundary(horizontalBoundaries, ignoredHorizontalBoundaries, boundaryArea.Right));

                    // Skipped items are empty non-line spans and spans that start beyond the
                    // limits; their Area, if any, still gets a null entry in the map.
                    if ((!(boundaryArea.Area?.ReportItem is ILine) && bounds.IsEmpty) || bounds.Outside)
                    {
                        if (boundaryArea.Area != null)
                        {
                            map.Add(boundaryArea.Area, null);
                        }
                    }
                    else if (boundaryArea.Area == null)
                    {
                        createEvalBanner(bounds);
                    }
                    else
                    {
                        var renderingArea = createRenderingArea(bounds);

                        //If container has not children merge it`s range.After that rendered content do not touch boundaries of container
                        if (boundaryArea.Area.Children != null && !boundaryArea.Area.Children.Any())
                        {
                            // Shapes and lines keep their cells unmerged, while every other
                            // childless item merges its whole range. An item whose Children is
                            // null is not merged.
                            switch (boundaryArea.Area.ReportItem)
                            {
                                case IShape _:
                                case ILine _:
                                    break;
                                default:
                                    renderingArea.Range.Merge();
                                    break;
                            }
                        }
                        
                        map.Add(boundaryArea.Area, renderingArea);

                        // Runs after the area is in the map and uses the range just created.
                        if (enableToggles && renderingArea != null)
                        {
                            BuildToggleMap(boundaryArea.Area, renderingArea.Range, collapsibleWorksheet);
                        }
                    }
                }
                pageArea.SetMap(map);
            }
        }
        /// <summary>
        /// Resolves a position to a boundary index. A position missing from boundaries is
        /// redirected through ignoredBoundaries to another position that must be present; if it is
        /// in neither, the indexer throws KeyNotFoundException.
        /// </summary>
        private static int GetBoundary(Dictionary<float, int> boundaries, Dictionary<float, float> ignoredBoundaries, float boundary)
        {
            if (boundaries.TryGetValue(boundary, out var value))
                return value;
            return boundaries[ignoredBoundaries[boundary]];
        }
        /// <summary>
        /// A grid's toggle structure is built only once per report item, and a grid cell links its
        /// content's report item to the cell's range. Other kinds of area are ignored.
        /// </summary>
        private static void BuildToggleMap(ILayoutArea area, IExcelRange excelRange, ICollapsibleWorksheet worksheet)
        {
            switch (area)
            {
                case IGrid _ when area.ReportItem != null && !worksheet.ToggleMap.ContainsItem(area.ReportItem):
                    worksheet.ToggleMap.BuildToggleMap(area.ReportItem);
                    break;
                case IGridCell cell:
                    if (cell.Content.ReportItem != null)
                        worksheet.UpdateCollapsibleData(cell.Content.ReportItem, excelRange);
                    break;
            }
        }
    }
}
