/*
 * Renders a table or tablix layout area as an HTML table, with sticky rows and columns when rows
 * or columns are frozen. The opening tag gets a bookmark id and, in interactive mode, sticky
 * classes plus data attributes holding the frozen counts. WithThead asks IsFreezeHeader whether
 * the frozen rows actually hold header cells, or whether headers repeat. Each cell becomes a
 * table-data element whose class comes from GetCellStyleClass. The cell's content is drawn by the
 * renderer the main context returns for its area, sometimes inside a full-size wrapper div.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Properties;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using ITable = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITable;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal class TableHtmlRenderer : TableRenderer
    {
        /// <summary>
        /// One rectangle renderer is created per table renderer, and NoRowsRenderer returns that
        /// same instance on every call.
        /// </summary>
        private readonly ReportItemRendererBase _noRowsRenderer = new RectangleHtmlRenderer(false);

        #region RendererBase overridables
        protected override ReportItemRendererBase NoRowsRenderer
        {
            get { return _noRowsRenderer; }
        }

        protected override bool SupportsTOC
        {
            get { return true; }
        }
        protected override bool WithColgroup
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true only when at least one row is frozen and IsFreezeHeader confirms header
        /// content. With zero frozen rows the report item is never inspected.
        /// </summary>
        protected override bool WithThead(ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            int frozenRows = HtmlUtils.GetFrozenRows(layoutArea, renderInfo.Flags);
            return frozenRows > 0 && IsFreezeHeader(layoutArea, frozenRows);

        }
        protected override void RenderOpenTag(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            int frozenRows = HtmlUtils.GetFrozenRows(layoutArea, renderInfo.Flags);
            int frozenColumns = HtmlUtils.GetFrozenColumns(layoutArea, renderInfo.Flags);

            var attributes = new NameValueCollection();
            IReportItem ri = layoutArea.ReportItem;
            if (ri != null && !string.IsNullOrEmpty(ri.Bookmark))
            {
                attributes.Add("id", context.MainContext.LinkProvider.BookmarkLinkTarget(ri.Bookmark));
            }
            // Frozen attributes are written only in Interactive mode. A missing HtmlSettings
            // counts as non-interactive, so in that case the table gets only the bookmark id.
            if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.Mode == HtmlRenderingMode.Interactive)
            {
                if (frozenRows > 0 || frozenColumns > 0)
                {
                    // Class names are appended with a leading space. For example, 2 frozen rows
                    // and 1 frozen column give class " sticky-header sticky-columns",
                    // data-frozen-rows "2" and data-frozen-columns "1".
                    string style = string.Empty;
                    if (frozenRows > 0)
                    {
                        style += " sticky-header";
                        attributes.Add("data-frozen-rows", frozenRows.ToString());
                    }
                    if (frozenColumns > 0)
                    {
                        style += " sticky-columns";
                        attributes.Add("data-frozen-columns", frozenColumns.ToString());
                    }
                    attributes.Add("class", style);
                }
            }

            WriteOpeningTag(context, layoutArea, renderInfo, HtmlTags.Table, attributes);
        }

        /// <summary>
        /// For a tablix, collects the header item names from the column hierarchy. For each child
        /// of a top-level member it takes that child's header item, or, when the child has none,
        /// the header of its first child that has one. The top-level members' own header names are
        /// added as well, and these are null when a member has no header. The result is true when
        /// any grandchild of the layout area has a matching name, or when column headers repeat.
        /// The plain-table branch runs afterwards, so for an item implementing both interfaces its
        /// result wins.
        /// </summary>
        private static bool IsFreezeHeader(ILayoutArea layoutArea, int frozenRows)
        {
            bool rtn = false;
            ITablix tablix = layoutArea.ReportItem as ITablix;
            if (tablix != null && frozenRows > 0)
            {
                // headerNames is a deferred LINQ query, so it is re-enumerated for every Contains
                // call in the Any below.
                IEnumerable<string> headerNames = tablix.ColumnHierarchy.MemberCollection
                    .SelectMany(x => x.Children.Select(t =>
                     {
                         return t.TablixHeader == null
                             ? t.Children.FirstOrDefault(c => c.TablixHeader != null)?.TablixHeader.CellContents.ReportItem.Name
                             : t.TablixHeader.CellContents.ReportItem.Name;
                     }))
                    .Concat(tablix.ColumnHierarchy.MemberCollection.Select(x => x.TablixHeader?.CellContents.ReportItem.Name));

                rtn = layoutArea.Children.SelectMany(x => x.Children.Select(c => c.Name))
                    .Any(x => headerNames.Contains(x)) || tablix.RepeatColumnHeaders;
            }
            var table = layoutArea.ReportItem as ITable;
            if (table != null && frozenRows > 0)
            {
                // For a plain table, only the first report item of each header cell supplies a
                // name. Cells with no items contribute null.
                IEnumerable<string> headerNames = table.Header.SelectMany(x => x.Cells.Select(c => c.ReportItems.FirstOrDefault()?.Name));

                rtn = layoutArea.Children.SelectMany(x => x.Children.Select(c => c.Name))
                    .Any(x => headerNames.Contains(x)) || table.Header.RepeatOnNewPage;
            }

            return rtn;
        }

        #region Cells

        /// <summary>
        /// Options for the table-data element itself. The inner content gets
        /// CellContentRenderOptions instead.
        /// </summary>
        private static RenderOptions CellRenderOptions
        {
            get { return RenderOptions.InTable; }
        }

        /// <summary>
        /// The content is drawn without its own borders and background and fills the cell at full
        /// size. The cell's own class is computed separately by GetCellStyleClass.
        /// </summary>
        private static RenderOptions CellContentRenderOptions
        {
            get
            {
                return RenderOptions.NoBorders | RenderOptions.NoBackground | RenderOptions.DivFullSize | RenderOptions.InTable;
            }
        }

        /// <summary>
        /// Frozen counts found on cellArea are turned into Parent* flags. These flags reach both
        /// the content renderer and GetCellStyleClass. Whether this cell is itself frozen comes
        /// only from the flags the caller passes in.
        /// </summary>
        protected override void RenderCell(IPageRenderingContext context, IGridCell cell, ILayoutArea cellArea, ILayoutArea area, RenderOptions inheritRenderFlags, HtmlUtils.HtmlBorders border, NameValueCollection attributes = null)
        {
            var frozenRows = HtmlUtils.GetFrozenRows(cellArea, inheritRenderFlags);
            var frozenColumns = HtmlUtils.GetFrozenColumns(cellArea, inheritRenderFlags);
            if (frozenRows > 0)
            {
                inheritRenderFlags |= RenderOptions.ParentFrozenRows;
            }
            if (frozenColumns > 0)
            {
                inheritRenderFlags |= RenderOptions.ParentFrozenColumns;
            }

            var isFrozen = (inheritRenderFlags & RenderOptions.IsFrozen) != 0;
            RenderOptions flags = CellRenderOptions;
            RenderOptions innerFlags = CellContentRenderOptions | inheritRenderFlags;

            // Content that is itself a grid is marked as a nested table. Any other content is
            // forced to relative positioning.
            if (area is Extensibility.Layout.IGrid)
            {
                innerFlags |= RenderOptions.NestedTable;
            }
            else
            {
                innerFlags |= RenderOptions.ForceRelative;
            }

            if (cell.Content != null && cell.Content.ReportItem != null)
            {
                // A hidden item, or one not visible on the target device, still gets its table
                // cell, just without borders or background. Export is the assumed target when no
                // HTML settings exist.
                if (cell.Content.ReportItem.Hidden ||
                    !LayersUtils.IsVisible(cell.Content.ReportItem.TargetDevice, context.MainContext.HtmlSettings?.Target ?? TargetDeviceKind.Export))
                {
                    flags |= RenderOptions.NoBorders | RenderOptions.NoBackground;
                }
            }

            // Frozen cells skip positioning and carry IsFrozen so the sticky class applies.
            if (isFrozen)
            {
                flags |= RenderOptions.NoPositioning | RenderOptions.IsFrozen;
            }

            var cellAttributes = new NameValueCollection();
            var innerAttributes = new NameValueCollection();
            string style;
            bool hasBorders;
            // The caller's "frozencellstyle" value is appended to the sticky style. It is null
            // when no attributes are passed.
            cellAttributes.Add("class", GetCellStyleClass(context, area, inheritRenderFlags, attributes?["frozencellstyle"], border, out style, out hasBorders));
            // The raw border style and overflow setting travel to the content renderer.
            // GetCellStyleClass makes the cell's own borders transparent when the cell is frozen.
            if (isFrozen)
            {
                innerAttributes.Add("frozenbordersoverflow", attributes?["frozenbordersoverflow"]);
                innerAttributes.Add("frozenborderstyle", style);
            }

            // Row and column spans reach the opening tag through RenderInfo.
            WriteOpeningTag(context, cellArea, new RenderInfo(flags, cell.RowSpan, cell.ColumnSpan), HtmlTags.TableData, cellAttributes);

            RenderTocEntry(context, cellArea, null);
            RenderTocBookmark(context, cellArea, null);

            // Counts the elements left open: the table-data element, plus one wrapper div if it is
            // written. For example, a bordered cell closes two tags at the end.
            int closeTags = 1;
            // Content is skipped when the area is null, has no content range, or is hidden. In
            // that case only the empty cell is closed.
            if (area != null && area.ContentRange != null && !HtmlUtils.IsHidden(area))
            {
                ReportItemRendererBase renderer = context.MainContext.GetRenderer(area);
                if (renderer != null)
                {
                    // The wrapper div is needed when the cell has borders, is frozen, or holds a
                    // nested table.
                    if (hasBorders || isFrozen || (innerFlags).HasFlag(RenderOptions.NestedTable))
                    {
                        ++closeTags;

                        context.BodyWriter.RenderBeginTag(HtmlTags.Div);

                        // The div fills the cell and clips overflow. It uses border-box sizing,
                        // with vendor-prefixed copies for older browsers.
                        string divStyle = @"width:100%;height:100%;overflow:hidden;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";

                        if ((innerFlags).HasFlag(RenderOptions.NestedTable))
                        {
                            // position:relative gives absolutely positioned content in a nested
                            // table a containing block inside this div.
                            divStyle += "position:relative;";
                        }

                        context.BodyWriter.AddAttribute(HtmlAttributes.Class, context.MainContext.StyleManager.GetStyleName(divStyle, context.PageNumber));
                    }
                    renderer.Render(context, area, new RenderInfo(innerFlags, innerAttributes));
                }
            }

            while (closeTags-- > 0)
            {
                context.BodyWriter.RenderEndTag();
            }
        }

        /// <summary>
        /// Returns one or more style class names separated by spaces. It also returns the raw style
        /// string and whether the cell has borders. A null area yields an empty class, an empty
        /// style and no borders.
        /// </summary>
        private string GetCellStyleClass(IPageRenderingContext context, ILayoutArea area, RenderOptions inheritRenderFlags, string customCellStyle, 
                                        HtmlUtils.HtmlBorders  border, out string style, out bool hasBorders)
        {
            hasBorders = false;
            style = string.Empty;
            if (area == null)
            {
                return string.Empty;
            }            
            bool isFrozen = (inheritRenderFlags & RenderOptions.IsFrozen) != 0;
            style = context.MainContext.StyleManager.GetStyleForTableCell(area, context, (inheritRenderFlags).HasFlag(RenderOptions.NestedTable), border, out hasBorders);            
            // A frozen cell gets its base class plus a sticky class. If it has borders, it also
            // gets a class that makes its border transparent, so a frozen bordered cell ends up
            // with three class names.
            if (isFrozen)
            {
                string cellstyle = context.MainContext.StyleManager.GetStyleName(style, context.PageNumber);
                cellstyle += " " + context.MainContext.StyleManager.GetStyleName("position:sticky;" + customCellStyle, context.PageNumber);
                if (hasBorders)
                {
                    // The real border is kept in the style string, which RenderCell hands to the
                    // content as "frozenborderstyle".
                    cellstyle += " " + context.MainContext.StyleManager.GetStyleName("border-color:transparent !important;border-style:solid !important;", context.PageNumber);
                }
                return cellstyle;
            }
            return context.MainContext.StyleManager.GetStyleName(style, context.PageNumber);
        }

        /// <summary>
        /// Writes the single end tag that closes the table opened by RenderOpenTag.
        /// </summary>
        protected override void RenderCloseTag(IPageRenderingContext context)
        {
            context.BodyWriter.RenderEndTag();
        }
        #endregion Cells
        #endregion RendererBase overridables
    }
}
