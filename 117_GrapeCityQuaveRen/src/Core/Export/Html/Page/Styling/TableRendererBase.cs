/*
 * Renders a grid layout area as an HTML table, with each subclass supplying how the table opens
 * and closes, how a cell is written and a few layout switches. RenderArea screens the area, sends
 * anything that is not a grid to FallbackRenderer, then calls BeginTable, writes an optional
 * colgroup, walks every row and cell into RenderCell, and finishes with a filler row and
 * CloseTable. In paginated mode with frozen preview on, cells get extra attributes carrying
 * z-index, sticky offsets and border-overflow margins. With frozen preview off, the header rows
 * may instead be wrapped in a thead. Row widths and the summed grid height gathered during the
 * walk decide whether filler elements stretch the table to the area's size.
 */
using System;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal abstract class TableRendererBase : AreaRendererBase
    {
        /// <summary>
        /// Tolerance for the filler checks: a row or grid within this many units of the area's
        /// width or height gets no filler element.
        /// </summary>
        private const float TwipsPerPoint = 20f;
        /// <summary>
        /// Starting value handed to GetZIndexMatrix, from which the per-cell stacking order is
        /// built.
        /// </summary>
        private const int BaseZIndex = 1;

        protected abstract void CloseTable(IPageContext control);

        /// <summary>
        /// cellContentArea is null when the cell's content is not a layout area; extraAttributes
        /// stays null unless frozen preview is on.
        /// </summary>
        protected abstract void RenderCell(IPageContext control, IGridCell cell, ILayoutArea cellArea,
            ILayoutArea cellContentArea, RenderOptions cellOptions, HtmlStyleHelper.HtmlBorders htmlBorders,
            NameValueCollection extraAttributes = null);

        /// <summary>
        /// When true, RenderArea also writes document map links for the table.
        /// </summary>
        protected abstract bool UsesAbsoluteLayout { get; }

        /// <summary>
        /// When true, RenderColumnGroups writes a colgroup even with no column spans or frozen
        /// columns.
        /// </summary>
        protected abstract bool ForceColumnGroups { get; }

        /// <summary>
        /// Asked only in paginated mode with frozen preview off; a true result opens a thead that
        /// closes after the last frozen row.
        /// </summary>
        protected abstract bool ShouldRenderHeader(ILayoutArea area, RenderInfo info);

        protected abstract void BeginTable(IPageContext control, ILayoutArea area, RenderInfo info);

        protected abstract AreaRendererBase FallbackRenderer { get; }

        /// <summary>
        /// An area with no content range draws nothing, and a grid with zero rows or columns writes
        /// no table at all, not even BeginTable.
        /// </summary>
        internal override void RenderArea(IPageContext context, ILayoutArea area, RenderInfo info)
        {
            if (area.ContentRange == null)
                return;

            var grid = area as IGrid;
            if (grid == null)
            {
                if (!HtmlStyleHelper.ShouldSkipRendering(area))
                    FallbackRenderer.RenderArea(context, area, info);

                return;
            }

            if (grid.Rows == 0 || grid.Columns == 0)
                return;

            // Top is measured from the parent's top, or from 0 when there is no parent.
            var top = HtmlStyleHelper.GetTranslatedLength(area.Top - (area.Parent?.Top ?? 0f), context.MainContext.Units);
            var attributes = new NameValueCollection
            {
                {"style", "position:absolute; top:" + top}
            };

            if (UsesAbsoluteLayout)
                AreaRendererBase.WriteDocumentMapLinks(context, area, attributes);

            AreaRendererBase.WriteTocLink(context, area, attributes);

            // The nested-table flag is passed so the border matrix can be worked out for the
            // nested case.
            var bordersMatrix = HtmlStyleHelper.CalculateBorderMatrix(grid, info.Flags.HasFlag(RenderOptions.NestedTable));

            // The colgroup belongs inside the table element, so BeginTable must come first.
            BeginTable(context, area, info);
            RenderColumnGroups(context, area, info);

            // left and gridTop are the origin for frozen cell offsets; in paginated mode each
            // shifts inward by half the grid's border width, so a 30-unit left border moves left
            // by 15.
            var left = area.Left;
            var gridTop = area.Top;
            var gridHeight = 0f;
            var maxRowsWidth = new float[grid.Rows];
            var renderThead = false;
            var frozenRows = 0;
            var frozenColumns = 0;

            // True only when HTML settings, preview settings and FrozenEnabled are all present and
            // FrozenEnabled is true.
            var frozenSupported = context.MainContext.HtmlSettings?.PreviewSettings?.FrozenEnabled == true;
            HtmlStyleHelper.HtmlBordersOverflow[][] bordersOverflowMatrix = null;

            if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.Mode == RenderMode.Paginated)
            {
                // Outside paginated mode both counts stay 0, so no cell is marked frozen and no
                // row closes a thead.
                frozenRows = HtmlStyleHelper.GetFrozenRowCount(area, info.Flags);
                frozenColumns = HtmlStyleHelper.GetFrozenColumnCount(area, info.Flags);

                var gridBorders = HtmlStyleHelper.GetBorders(area.GetStyle());
                if (gridBorders.Styles.Left != HtmlStyleHelper.BorderHtmlStyle.None)
                    left += gridBorders.Widths.Left / 2f;

                if (gridBorders.Styles.Top != HtmlStyleHelper.BorderHtmlStyle.None)
                    gridTop += gridBorders.Widths.Top / 2f;

                // The frozen rendering and the thead are alternatives; only one of them applies.
                if (frozenSupported)
                    bordersOverflowMatrix = HtmlStyleHelper.GetBordersOverflowMatrix(grid, context);
                else if (ShouldRenderHeader(area, info))
                {
                    renderThead = true;
                    context.BodyWriter.StartElement("thead");
                }
            }

            var zindexMatrix = HtmlStyleHelper.GetZIndexMatrix(grid, BaseZIndex);
            for (var rowIndex = 0; rowIndex < grid.Rows; rowIndex++)
            {
                var maxRowHeight = 0f;
                var rowAttributes = GetFrozenRowAttributes(context, grid, rowIndex, rowIndex < frozenRows && frozenSupported);
                RenderRowStart(context, grid, rowIndex, rowAttributes);

                for (var columnIndex = 0; columnIndex < grid.Columns; columnIndex++)
                {
                    var cell = grid.GetCellAt(rowIndex, columnIndex);
                    // Positions that hold no layout-area cell write no td.
                    if (!(cell is ILayoutArea cellArea))
                        continue;

                    var cellContentArea =
                        cell.Content as ILayoutArea;
                    maxRowHeight = Math.Max(maxRowHeight, cellArea.Height);

                    // Only the parent-frozen flags pass from the caller down to the cell; every
                    // other flag in info is dropped.
                    var cellOptions = info.Flags &
                                      (RenderOptions.ParentFrozenRows | RenderOptions.ParentFrozenColumns);

                    if (frozenSupported)
                        if (rowIndex < frozenRows || columnIndex < frozenColumns)
                            cellOptions |= RenderOptions.IsFrozen;

                    // A spanning cell's width counts toward every row it covers, so a cell at row
                    // 2 with RowSpan 3 adds its width to rows 2, 3 and 4.
                    for (var s = 0; s < cell.RowSpan; s++)
                        maxRowsWidth[rowIndex + s] += cellArea.Width;

                    var currentZIndex = zindexMatrix[rowIndex, columnIndex];
                    var overflow = GetBordersOverflow(bordersOverflowMatrix, rowIndex, columnIndex);

                    // Offsets are relative to the grid origin set above, not to the page.
                    var extraAttributes = GetCellAttributes(context, currentZIndex, cellArea.Left - left, cellArea.Top - gridTop,
                        overflow, frozenSupported, rowIndex < frozenRows, columnIndex < frozenColumns);

                    RenderCell(context, cell, cellArea, cellContentArea, cellOptions,
                        bordersMatrix.Cells[rowIndex][columnIndex], extraAttributes);
                }

                // Pads the row with a full-width cell when the widths gathered for it fall short
                // of the area width.
                RenderFillerCell(context, area, maxRowsWidth[rowIndex]);
                // Closes the tr opened by RenderRowStart.
                context.BodyWriter.EndElement();

                // With frozenRows 2, the thead closes after row index 1.
                if (rowIndex + 1 == frozenRows && renderThead)
                    context.BodyWriter.EndElement();

                // Adds the tallest cell in the row; a row-spanning cell counts its full height in
                // the row where it starts.
                gridHeight += maxRowHeight;
            }

            RenderFillerRow(context, area, gridHeight);
            CloseTable(context);
        }
        
        /// <summary>
        /// Attributes are written in the collection's key order; a null or empty collection leaves
        /// a bare tr.
        /// </summary>
        protected virtual void RenderRowStart(IPageContext context, IGrid grid, int rowIndex, NameValueCollection attributes = null)
        {
            context.BodyWriter.StartElement("tr");

            if (attributes == null)
                return;

            if (attributes.Count <= 0)
                return;
            foreach (var attributeKey in attributes.AllKeys)
                context.BodyWriter.AddAttribute(attributeKey, attributes[attributeKey]);
        }
        /// <summary>
        /// A frozen row gets a relative-position class registered with the style manager for this
        /// page, plus an explicit height from GetMaxRowHeight.
        /// </summary>
        private NameValueCollection GetFrozenRowAttributes(IPageContext context, IGrid grid, int rowIndex, bool isFrozen)
        {
            if (!isFrozen)
                return null;

            var rowClass = context.MainContext.StyleManager.GetStyleName("position:relative", context.PageNumber);
            return new NameValueCollection
            {
                {"class", rowClass},
                {
                    "style",
                    $"height:{HtmlStyleHelper.GetTranslatedLength(GetMaxRowHeight(grid, rowIndex), context.MainContext.Units)};"
                }
            };
        }

        /// <summary>
        /// Returns null when frozen preview is off. Otherwise the overflow becomes negative top and
        /// left margins, and a frozen cell gets its z-index plus left for a frozen column and top
        /// for a frozen row; a cell in both gets both.
        /// </summary>
        private NameValueCollection GetCellAttributes(IPageContext context, int zIndex, float left, float top,
            HtmlStyleHelper.HtmlBordersOverflow? overflow, bool frozenSupported, bool isFrozenRow, bool isFrozenColumn)
        {
            if (!frozenSupported)
                return null;

            var attributes = new NameValueCollection();
            if (overflow != null)
                attributes.Add("frozenbordersoverflow",
                    $"margin-top:-{HtmlStyleHelper.GetTranslatedLength(overflow?.Top ?? 0f, context.MainContext.Units)};margin-left:-{HtmlStyleHelper.GetTranslatedLength(overflow?.Left ?? 0f, context.MainContext.Units)};");

            if (isFrozenRow || isFrozenColumn)
            {
                var style = $"z-index:{zIndex};";
                if (isFrozenColumn)
                {
                    var leftValue = HtmlStyleHelper.GetTranslatedLength(left, context.MainContext.Units);
                    style += $"left:{leftValue};";
                }

                if (isFrozenRow)
                {
                    var topValue = HtmlStyleHelper.GetTranslatedLength(top, context.MainContext.Units);
                    style += $"top:{topValue};";
                }

                attributes.Add("frozencellstyle", style);
            }

            return attributes;
        }

        /// <summary>
        /// A null matrix or an out-of-range index gives null, so that cell gets no overflow
        /// attribute.
        /// </summary>
        private HtmlStyleHelper.HtmlBordersOverflow? GetBordersOverflow(HtmlStyleHelper.HtmlBordersOverflow[][] matrix, int rowIndex, int columnIndex)
        {
            if (matrix != null && matrix.Length > rowIndex && matrix[rowIndex].Length > columnIndex)
                return matrix[rowIndex][columnIndex];

            return null;
        }

        /// <summary>
        /// Skips empty positions, cells spanning more than one row and cells without content; it
        /// measures the content area, or the cell itself, minus top and bottom border widths.
        /// Content 400 high with borders converting to 40 gives 360, and the result is 0 if no cell
        /// qualifies.
        /// </summary>
        protected static float GetMaxRowHeight(IGrid grid, int rowIndex)
        {
            var maxHeight = 0f;
            for (var columnIndex = 0; columnIndex < grid.Columns; columnIndex++)
            {
                var cell = grid.GetCellAt(rowIndex, columnIndex);
                if (cell == null || cell.RowSpan > 1 ||
                    cell.Content == null)
                    continue;

                var content = cell.Content as ILayoutArea ?? cell as ILayoutArea;
                var cellBordersHeight = cell.EffectiveBorders == null
                    ? 0f
                    : (cell.EffectiveBorders.TopBorderWidth + cell.EffectiveBorders.BottomBorderWidth).ToTwips();

                maxHeight = Math.Max(maxHeight, content.Height - cellBordersHeight);
            }

            return maxHeight;
        }

        private static void RenderFillerCell(IPageContext context, ILayoutArea area, float rowWidth)
        {
            // With area width 5000, a row of 4990 exceeds 4980 and gets no filler, while a row of
            // 4900 gets a width:100% cell.
            if (rowWidth > area.Width - TwipsPerPoint)
                return;

            context.BodyWriter.WriteRawContent("<td style='width:100%' />");
        }

        private static void RenderFillerRow(IPageContext context, ILayoutArea area, float gridHeight)
        {
            // The same tolerance, applied to height: a short grid gets one trailing row with
            // height:100%.
            if (gridHeight > area.Height - TwipsPerPoint)
                return;

            context.BodyWriter.WriteRawContent("<tr style='height:100%' />");
        }

        /// <summary>
        /// True as soon as any cell spans more than one column.
        /// </summary>
        private static bool HasColumnSpans(IGrid grid)
        {
            for (var rowIndex = 0; rowIndex < grid.Rows; rowIndex++)
            for (var columnIndex = 0; columnIndex < grid.Columns; columnIndex++)
            {
                var cell = grid.GetCellAt(rowIndex, columnIndex);
                if (cell != null && cell.ColumnSpan > 1)
                    return true;
            }

            return false;
        }

        private static void RenderColumn(IPageContext context, int columnWidth)
        {
            // A zero width becomes 100%, so that column takes up the leftover space.
            var width = columnWidth == 0 ? "100%" : HtmlStyleHelper.GetTranslatedLength(columnWidth, context.MainContext.Units);
            context.BodyWriter.StartElement("col");
            context.BodyWriter.AddStyleAttribute("width", width);
            context.BodyWriter.EndElement();
        }

        /// <summary>
        /// The colgroup is written only for grids that expose column widths, and only when forced,
        /// when a grid of several columns has a column span, or when at least one column is frozen.
        /// </summary>
        private void RenderColumnGroups(IPageContext context, ILayoutArea area, RenderInfo info)
        {
            var colGroup = area as IGridColumns;
            if (colGroup == null)
                return;

            var grid = area as IGrid;
            if (!(grid != null && (ForceColumnGroups || (grid.Columns > 1 && HasColumnSpans(grid)) ||
                                   HtmlStyleHelper.GetFrozenColumnCount(area, info.Flags) >= 1)))
                return;

            context.BodyWriter.StartElement("colgroup");
            foreach (var width in colGroup.ColumnWidths)
                RenderColumn(context, width);
            context.BodyWriter.EndElement();
        }
    }
}
