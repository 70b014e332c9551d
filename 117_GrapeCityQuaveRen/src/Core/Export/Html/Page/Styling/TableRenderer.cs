/*
 * Turns a table-like layout area into an HTML table. BeginTable opens the table element with the
 * bookmark id and, in galley mode, sticky classes and data attributes for frozen rows or columns.
 * RenderCell writes each td, then hands the cell's inner area to the renderer the main context
 * returns. It wraps that content in a full-size div when borders are transparent, the table is
 * frozen or the content is a nested grid. CloseTable ends the element BeginTable opened. GetStyle
 * maps cell style text to class names through the style manager, adding sticky positioning for
 * frozen cells.
 */
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal class TableRenderer : TableRendererBase
    {
        /// <summary>
        /// Created once per TableRenderer and returned by FallbackRenderer, so every use of the
        /// fallback shares this one splitting renderer.
        /// </summary>
        private readonly AreaRendererBase _renderer = new SplittingLayoutAreaRenderer(false);

        protected override AreaRendererBase FallbackRenderer => _renderer;

        protected override bool UsesAbsoluteLayout => true;

        protected override bool ForceColumnGroups => false;

        protected override bool ShouldRenderHeader(ILayoutArea layoutArea, RenderInfo options)
        {
            // A header is rendered only when frozen rows exist; IsWithHeader returns false
            // whenever the count is 0.
            var frozenRows = HtmlStyleHelper.GetFrozenRowCount(layoutArea, options.Flags);
            return IsWithHeader(layoutArea, frozenRows);
        }

        protected override void BeginTable(IPageContext context, ILayoutArea layoutArea, RenderInfo options)
        {
            int lastFrozenRowNumber = HtmlStyleHelper.GetFrozenRowCount(layoutArea, options.Flags);
            int lastFrozenColumnNumber = HtmlStyleHelper.GetFrozenColumnCount(layoutArea, options.Flags);
            var attributes = new NameValueCollection();
            var reportItem = layoutArea.ReportItem;
            // The id attribute is added only for a non-empty bookmark, using the link provider's
            // target so bookmark links can reach the table.
            if (reportItem != null && !string.IsNullOrEmpty(reportItem.Bookmark))
            {
                attributes.Add("id", context.MainContext.LinkProvider.BookmarkLinkTarget(reportItem.Bookmark));
            }
            // Sticky classes apply only in galley mode with at least one frozen row or column;
            // with null HtmlSettings nothing is added. Example: 2 frozen rows and 0 columns give
            // class " sticky-header" and data-frozen-rows="2".
            if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.Mode == RenderMode.Galley && (lastFrozenRowNumber > 0 || lastFrozenColumnNumber > 0))
            {
                var classes = string.Empty;
                if (lastFrozenRowNumber > 0)
                {
                    classes += " sticky-header";
                    attributes.Add("data-frozen-rows", lastFrozenRowNumber.ToString());
                }
                if (lastFrozenColumnNumber > 0)
                {
                    classes += " sticky-columns";
                    attributes.Add("data-frozen-columns", lastFrozenColumnNumber.ToString());
                }
                attributes.Add("class", classes);
            }
            WriteAreaAttributes(context, layoutArea, options, "table", attributes);
        }

        /// <summary>
        /// For a tablix, collects the report item names in the column hierarchy's header cells:
        /// each child's own header, or its first grandchild that has one, plus the top-level
        /// members' headers. The result is true if any grandchild area of the layout area has one
        /// of those names, or if column headers repeat. For a table, the names are those of the
        /// first item in each header cell, with RepeatOnNewPage as the fallback. If the item is
        /// also an ITable, the table result replaces the tablix one.
        /// </summary>
        private static bool IsWithHeader(ILayoutArea layoutArea, int frozenRows)
        {
            bool withHeader = false;
            if (layoutArea.ReportItem is ITablix tablix)
            {
                if (frozenRows > 0)
                {
                    // Members with no header in reach contribute null entries, which Contains then
                    // compares against the area names.
                    var emptyRepeatedHeaders = tablix.ColumnHierarchy.MemberCollection
                        .SelectMany(c => c.Children.Select(x => x.TablixHeader == null ? x.Children.FirstOrDefault(child => child.TablixHeader != null)?.TablixHeader.CellContents.ReportItem.Name : x.TablixHeader.CellContents.ReportItem.Name));
                    emptyRepeatedHeaders = emptyRepeatedHeaders.Concat(tablix.ColumnHierarchy.MemberCollection.Select(x => x.TablixHeader?.CellContents.ReportItem.Name));

                    withHeader =
                        layoutArea.Children.SelectMany(x => x.Children.Select(y => y.Name)).Any(emptyRepeatedHeaders.Contains)
                        || tablix.RepeatColumnHeaders;
                }
            }

            var table = layoutArea.ReportItem as ITable;
            if (table != null && frozenRows > 0)
            {
                var normalRepeatedHeaders = table.Header.SelectMany(c => c.Cells.Select(x => ((IReportItemContainer)x).ReportItems.FirstOrDefault()?.Name));

                withHeader = layoutArea.Children.SelectMany(x => x.Children.Select(y => y.Name)).Any(normalRepeatedHeaders.Contains)
                    || table.Header.RepeatOnNewPage;
            }

            return withHeader;
        }

        /// <summary>
        /// The td itself gets only InTable. Its content additionally drops borders and background
        /// and fills the full div, because the cell already carries those.
        /// </summary>
        private static RenderOptions RenderOptionsForTableCell => RenderOptions.InTable;
        private static RenderOptions RenderOptionsForTableCellFrozenContent => RenderOptions.NoBorders | RenderOptions.NoBackground | RenderOptions.DivFullSize
        | RenderOptions.InTable;

        protected override void RenderCell(IPageContext context, IGridCell cell, ILayoutArea row, ILayoutArea table, RenderOptions options, HtmlStyleHelper.HtmlBorders borders, NameValueCollection frozenCell = null)
        {
            // Non-zero frozen counts are passed to the content renderer as ParentFrozenRows and
            // ParentFrozenColumns flags.
            int frozenRowsCount = HtmlStyleHelper.GetFrozenRowCount(row, options);
            int frozenColsCount = HtmlStyleHelper.GetFrozenColumnCount(row, options);
            if (frozenRowsCount > 0)
            {
                options |= RenderOptions.ParentFrozenRows;
            }
            if (frozenColsCount > 0)
            {
                options |= RenderOptions.ParentFrozenColumns;
            }
            var tableIsFrozen = (options & RenderOptions.IsFrozen) != 0;

            var cellOptions = RenderOptionsForTableCell;
            var contentOptions = RenderOptionsForTableCellFrozenContent | options;
            // Grid content is marked NestedTable, which later forces a relative-positioned wrapper
            // div. Any other content is forced to relative positioning instead.
            if (table is IGrid)
            {
                contentOptions |= RenderOptions.NestedTable;
            }
            else
            {
                contentOptions |= RenderOptions.ForceRelative;
            }

            if (cell.Content != null && cell.Content.ReportItem != null)
            {
                // Hidden content, or content not visible on the target device (Export when
                // HtmlSettings is null), still gets a td, but without borders or background.
                if (cell.Content.ReportItem.Hidden || !LayersUtils.IsVisible((GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind)cell.Content.ReportItem.TargetDevice, (GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind)(context.MainContext.HtmlSettings?.Target ?? PageReportModel.TargetDeviceKind.Export)))
                {
                    cellOptions |= RenderOptions.NoBorders | RenderOptions.NoBackground;
                }
            }
            if (tableIsFrozen)
            {
                // A frozen td skips absolute positioning, since GetStyle gives it sticky
                // positioning.
                cellOptions |= RenderOptions.NoPositioning | RenderOptions.IsFrozen;
            }

            var attributes = new NameValueCollection();
            var styleOverflow = new NameValueCollection();
            // The style comes from the content area and the incoming options, not cellOptions. The
            // out values supply the top border for frozen content and decide whether a wrapper div
            // is needed.
            attributes.Add("class", GetStyle(context, table, options, frozenCell?["frozencellstyle"], borders, out var topBorder, out var isTransparentBorder));
            if (tableIsFrozen)
            {
                // For frozen tables, the overflow value from frozenCell (null when frozenCell is
                // null) and the border style travel to the content renderer inside RenderInfo.
                styleOverflow.Add("frozenbordersoverflow", frozenCell?["frozenbordersoverflow"]);
                styleOverflow.Add("frozenborderstyle", topBorder);
            }

            WriteAreaAttributes(context, row, new RenderInfo(cellOptions, cell.RowSpan, cell.ColumnSpan), "td", attributes);
            AreaRendererBase.WriteDocumentMapLinks(context, row, null);
            AreaRendererBase.WriteTocLink(context, row, null);
            // The count starts at 1 for the td and gains 1 if a wrapper div opens. The loop then
            // closes them innermost first: with a wrapper, two EndElement calls close the div and
            // then the td.
            var divCount = 1;

            // The td stays empty when the area has no content range, is marked to skip, or has no
            // registered renderer.
            if (table != null && table.ContentRange != null && !HtmlStyleHelper.ShouldSkipRendering(table))
            {
                var contentRenderer = context.MainContext.GetRenderer(table);
                if (contentRenderer != null)
                {
                    if (isTransparentBorder || tableIsFrozen || contentOptions.HasFlag(RenderOptions.NestedTable))
                    {
                        divCount++;

                        context.BodyWriter.StartElement("div");
                        string contentDivStyle =
                            "width:100%;height:100%;overflow:hidden;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";
                        if (contentOptions.HasFlag(RenderOptions.NestedTable))
                        {
                            contentDivStyle += "position:relative;";
                        }

                        context.BodyWriter.AddAttribute("class", context.MainContext.StyleManager.GetStyleName(contentDivStyle, context.PageNumber));
                    }
                    contentRenderer.RenderArea(context, table, new RenderInfo(contentOptions, styleOverflow));
                }
            }

            while (divCount-- > 0)
                context.BodyWriter.EndElement();
        }

        /// <summary>
        /// Returns an empty class and border for a null area. A non-frozen cell gets one class. A
        /// frozen cell gets the cell class, a position:sticky class with frozenBorderStyle
        /// appended, and, for transparent borders, an override class forcing transparent solid
        /// borders. Class names are registered per page number.
        /// </summary>
        private string GetStyle(IPageContext context, ILayoutArea layoutArea, RenderOptions options, string frozenBorderStyle, HtmlStyleHelper.HtmlBorders borders, out string border, out bool isTransparentBorder)
        {
            isTransparentBorder = false;
            border = string.Empty;
            if (layoutArea == null)
            {
                return string.Empty;
            }
            var isFrozen = (options & RenderOptions.IsFrozen) != 0;
            border = context.MainContext.StyleManager.GetStyleForTableCell(layoutArea, context, options.HasFlag(RenderOptions.NestedTable), borders, out isTransparentBorder);
            if (isFrozen)
            {
                string resultFrozenStyle = context.MainContext.StyleManager.GetStyleName(border, context.PageNumber);
                resultFrozenStyle += " " + context.MainContext.StyleManager.GetStyleName($"position:sticky;{frozenBorderStyle}", context.PageNumber);
                if (isTransparentBorder)
                {
                    resultFrozenStyle += " " + context.MainContext.StyleManager.GetStyleName($"border-color:transparent !important;border-style:solid !important;", context.PageNumber);
                }
                return resultFrozenStyle;
            }
            return context.MainContext.StyleManager.GetStyleName(border, context.PageNumber);
        }

        /// <summary>
        /// Ends the single element that BeginTable started through WriteAreaAttributes.
        /// </summary>
        protected override void CloseTable(IPageContext context)
        {
            context.BodyWriter.EndElement();
        }
    }
}
