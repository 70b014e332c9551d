/*
 * Writes a report grid into Word-compatible HTML: each grid item becomes an empty VML rectangle
 * shape followed by a div bound to that shape by id, and the div holds an HTML table built from
 * the grid's cell positions. Render sets the shared writer and drives the rest.
 * RenderTableStructure walks rows and columns, tracks positions covered by spans in a set, and
 * passes each cell's content to RenderCellItem. RenderCellItem writes text boxes as styled
 * paragraphs and hands other items to the renderer the context supplies. Non-grid items go to a
 * container renderer instead, and each row's height comes from its smallest uncovered cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Export.Word.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using TargetDeviceKind = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind;
using ILayoutAreaCollapsible = GrapeCity.QuaveRen.Extensibility.Layout.ILayoutAreaCollapsible;

namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
    /// <summary>
    /// The writer and the shape counter are instance state, so the ids in one instance's output
    /// depend on how many grid tables it has already rendered.
    /// </summary>
    internal sealed class TableRenderer : ReportItemRenderer
    {
        /// <summary>
        /// Taken from the context at the start of Render for a grid; the private helpers write
        /// through it, so they only work after Render has set it.
        /// </summary>
        private WordHtmlWriter _htmlWriter;
        /// <summary>
        /// Receives every item that is not an IGrid, unless the item is hidden.
        /// </summary>
        private readonly ContainerRenderer _intrinsicContainerRenderer;
        /// <summary>
        /// Row/column pair used as a key in the set of positions already rendered or covered by a
        /// span; as a struct its default equality compares both fields, so two instances with the
        /// same row and column match.
        /// </summary>
        private struct CellCoordinate
        {
            public readonly int Row;
            public readonly int Column;

            public CellCoordinate(int row, int column)
            {
                Row = row;
                Column = column;
            }
        }

        public TableRenderer(ContainerRenderer intrinsicContainerRenderer)
        {
            _intrinsicContainerRenderer = intrinsicContainerRenderer;
        }

        /// <summary>
        /// Context.InTableCount is raised on entry and lowered on both exit paths, including the
        /// early return for a hidden item, so it is back at its entry value when Render returns
        /// normally.
        /// </summary>
        public override void Render(ILayoutArea item, WordRendererContext context)
        {
            context.InTableCount++;
            if (item is IGrid grid)
            {
                _htmlWriter = context.WordHtmlWriter;

                // Passed by reference to GetTableStyle, and whatever value it holds afterwards
                // sets the shape size.
                var height = 0F;
                var table = GetTableStyle(item, TableItem.Table, ref height);

                // The rectangle has no stroke or fill and its textbox has zero inset, so it only
                // reserves a positioned area; the table itself is written afterwards inside the
                // div.
                _htmlWriter.WriteBeginTag("v:rect"); 
                var shapeStyle = GetLocationStyle(item, context) + GetSizeStyle(item, height);
                _htmlWriter.WriteStyle(shapeStyle);
                _htmlWriter.WriteAttribute("stroked",
                    "f"); 
                _htmlWriter.WriteAttribute("filled",
                    "f"); 
                _htmlWriter.WriteAttribute("id"
                    , Id); 

                _htmlWriter.CloseTag();

                // inside

                _htmlWriter.WriteBeginTag("v:textbox");
                _htmlWriter.WriteAttribute("inset",
                    "0pt,0pt,0pt,0pt"); 
                _htmlWriter.CloseTag();
                _htmlWriter.WriteEndTag("v:textbox");

                // inside end

                _htmlWriter.WriteEndTag("v:rect"); 

                // render table
                _htmlWriter.WriteBeginTag("div"); 
                // v:shape repeats the Id written on the rectangle, which links the div to it; both
                // read _shapeIdNumber before it is incremented below.
                _htmlWriter.WriteAttribute("v:shape",
                    Id); 
                _htmlWriter.CloseTag();

                // inside

                _htmlWriter.WriteBeginTag("table"); 
                _htmlWriter.WriteStyle(table); 
                _htmlWriter.CloseTag();

                RenderTableStructure(context,
                    item);

                _htmlWriter.WriteEndTag("table");

                // inside end

                _htmlWriter.WriteEndTag("div"); 
                
                // Advancing only after both uses gives the next grid table this instance renders a
                // different id, for example suffix 36 and then 37.
                _shapeIdNumber++;
            }
            else
            {
                // Hidden non-grid items write nothing; the counter is lowered here because this
                // path skips the final decrement.
                if (Utils.IsHidden(item))
                {
                    context.InTableCount--;
                    return;
                }
                _intrinsicContainerRenderer.Render(item, context);
            }
            context.InTableCount--;
        }

        /// <summary>
        /// Prefix followed by the current counter value, formatted with the invariant culture so
        /// the text does not depend on the current culture.
        /// </summary>
        private string Id => string.Format(CultureInfo.InvariantCulture, "{0}{1}", ShapeIdPrefix, _shapeIdNumber);

        private const string ShapeIdPrefix = "_c70a77c7_";

        private int _shapeIdNumber = 36;

        /// <summary>
        /// Requires the item to be an IGrid that also implements ISpanCellMethodResolver; otherwise
        /// it throws before writing anything.
        /// </summary>
        private void RenderTableStructure(WordRendererContext context, ILayoutArea item)
        {
            if (!(item is IGrid grid))
                throw new ArgumentException("item");
            if (!(grid is ISpanCellMethodResolver spanResolver))
                throw new NullReferenceException("spanResolver");

            // With the NullCell method, a spanning cell marks its whole span rectangle as
            // rendered; with any other method only the cell's own position is recorded, so covered
            // positions are skipped only when GetCellAt returns null for them.
            var isCellBasedResolveMethod =
                spanResolver.SpanResolveMethod == SpanCellResolveMethod.NullCell;


            // Find beginning of table
            var firstRowIndex = 0;
            // Used to tag the first and last rows; in a one-row grid the row gets only the
            // first-row tag because that test comes first.
            var lastRowIndex = grid.Rows - 1;
            var renderedCells = new HashSet<CellCoordinate>();

            for (var rowIndex = 0; rowIndex < grid.Rows; rowIndex++)
            {
                var rowRendered = false;
                // write rows
                for (var colIndex = 0; colIndex < grid.Columns; colIndex++)
                {
                    // The row's tr is opened on its first column, so every row gets a tr when the
                    // grid has columns and none when Columns is zero.
                    if (!rowRendered)
                    {
                        _htmlWriter.WriteBeginTag("tr");
                        var firstlast = rowIndex == firstRowIndex ? "mso-yfti-firstrow:yes;" :
                            rowIndex == lastRowIndex ? "mso-yfti-lastrow:yes;" : string.Empty;
                        var trStyle = new StringBuilder();
                        trStyle.AppendFormat(CultureInfo.InvariantCulture, "mso-yfti-irow:{0};{1}", rowIndex, firstlast);

                        // Computed before this row's cells are added to the set, so it sees all of
                        // the row's cells except positions covered by spans from earlier rows. The
                        // value is in twips: 300 twips gives height:15pt, and a row with no
                        // measurable cell gets 0.1pt instead.
                        var minHeight = GetRowHeightFromMinSpan(grid, rowIndex, renderedCells);
                        if (minHeight > 0)
                        {
                            trStyle.AppendFormat(CultureInfo.InvariantCulture, "height:{0}pt;mso-height-rule:exactly;",
                                Length.FromTwips(minHeight, Length.Unit.Point).ToPoints());
                        }
                        else
                        {
                            trStyle.AppendFormat(CultureInfo.InvariantCulture, "height:{0}pt;mso-height-rule:exactly;",
                                0.1);
                        }

                        _htmlWriter.WriteStyle(trStyle.ToString());
                        _htmlWriter.CloseTag();
                        rowRendered = true;
                    }

                    var cell = grid.GetCellAt(rowIndex, colIndex);
                    // Null cells and covered positions produce no td, so the spanning cell's
                    // colspan and rowspan fill that space.
                    if (cell == null || renderedCells.Contains(new CellCoordinate(rowIndex, colIndex)))
                        continue;

                    renderedCells.Add(new CellCoordinate(rowIndex, colIndex));

                    if (isCellBasedResolveMethod)
                    {
                        // Cell resolved for spanning
                        var cellRowSpan = cell.RowSpan;
                        var cellColumnSpan = cell.ColumnSpan;
                        var spanStartCellRowIndex = rowIndex;
                        // Example: a cell at row 1, column 2 with RowSpan 2 and ColumnSpan 3 marks
                        // rows 1 to 2 and columns 2 to 4, so the five other positions are skipped
                        // later.
                        for (var rowOffset = 0; rowOffset < cellRowSpan; rowOffset++)
                        {
                            var spanStartCellCollumnIndex = colIndex;
                            for (var columnSpan = 0; columnSpan < cellColumnSpan; columnSpan++)
                            {
                                renderedCells.Add(new CellCoordinate(
                                    spanStartCellRowIndex + rowOffset, spanStartCellCollumnIndex + columnSpan));
                            }
                        }
                    }

                    var areaToRender = cell.Content;
                    var areaToRenderCollapsible = areaToRender as ILayoutAreaCollapsible;
                    // Items that cannot collapse count as visible; an invisible item still gets
                    // its td so the table grid keeps its shape, and only the content is left out.
                    var visible = areaToRenderCollapsible == null || areaToRenderCollapsible.Visible;

                    var colSpan = cell.ColumnSpan;
                    var rowSpan = cell.RowSpan;
                    _htmlWriter.WriteBeginTag("td");
                    _htmlWriter.WriteAttribute("colspan", colSpan.ToString(CultureInfo.InvariantCulture)); 
                    _htmlWriter.WriteAttribute("rowspan", rowSpan.ToString(CultureInfo.InvariantCulture)); 
                    if (areaToRender != null && areaToRender.ContentRange != null &&
                        areaToRender.ContentRange.Owner != null)
                    {
                        // Images supply both horizontal and vertical alignment; any other owner
                        // supplies only the vertical alignment from its style.
                        if (areaToRender.ContentRange.Owner is IImage image)
                        {
                            _htmlWriter.WriteAttribute("align",
                                image.HorizontalAlignment); 
                            _htmlWriter.WriteAttribute("valign",
                                image.VerticalAlignment); 
                        }
                        else
                        {
                            _htmlWriter.WriteAttribute("valign",
                                areaToRender.ContentRange.Owner.Style.VerticalAlign); 
                        }

                        // Cell style is written only when the owner is visible for the current
                        // target device.
                        if (LayersUtils.IsVisible((TargetDeviceKind)areaToRender.ContentRange.Owner.TargetDevice, (TargetDeviceKind)context.Target))
                        {
                            _htmlWriter.WriteStyle(GetTableStyle(areaToRender, TableItem.Cell));
                        }
                    }

                    _htmlWriter.CloseTag();
                    // The table's bookmark and TOC entry go inside the first cell, so they are
                    // written only when cell (0,0) exists and produced a td.
                    if (rowIndex == 0 && colIndex == 0)
                    {
                        _htmlWriter.WriteBookmark(item.ReportItem.Bookmark);
                        WriteTocBookmark(context, item);
                    }

                    if (visible && areaToRender != null && areaToRender.ContentRange != null &&
                        areaToRender.ContentRange.Owner != null)
                    {
                        RenderCellItem(areaToRender,
                            context);
                    }

                    _htmlWriter.WriteEndTag("td");
                }

                if (rowRendered)
                {
                    _htmlWriter.WriteEndTag("tr");
                }
            }
        }

        private void RenderCellItem(ILayoutArea cellArea, WordRendererContext context)
        {
            // Owners that are not text boxes are rendered, unless hidden, by whatever renderer the
            // context returns for the area; text boxes are written here directly.
            var reportItem = cellArea.ContentRange.Owner;
            if (!(reportItem is ITextBox textbox))
            {
                if (!Utils.IsHidden(cellArea))
                    context.GetRenderer(cellArea,
                        context.Target).Render(cellArea, context);
                return;
            }

            // The p is always written, but it stays empty when the text box is not visible for the
            // target device.
            _htmlWriter.WriteBeginTag("p"); 
            if (LayersUtils.IsVisible((TargetDeviceKind)textbox.TargetDevice, (TargetDeviceKind)context.Target))
            {
                var textValue = Utils.GetTextBoxValue(cellArea, context.RenderersFactory, context.BookmarkService);
                // For an empty value, text alignment, direction and paragraph style are left out,
                // and the empty flag also goes to GetTextStyle; padding margins are written either
                // way.
                var emptyTextBox = string.IsNullOrEmpty(textValue);
                var paragraphStyle =
                    new StringBuilder("mso-element:frame;mso-element-wrap:around;"); 
                if (!emptyTextBox)
                    paragraphStyle.Append(string.Format("text-align:{0};",
                        Utils.GetTextAlign(reportItem.Style.TextAlign, reportItem.Style.Direction, textbox.Value))
                    );
                // Padding goes out in CSS order top, right, bottom, left, converted to points.
                paragraphStyle.AppendFormat(CultureInfo.InvariantCulture, "margin:{0}pt {1}pt {2}pt {3}pt;",
                    new object[]
                    {
                        reportItem.Style.PaddingTop.ToPoints(), reportItem.Style.PaddingRight.ToPoints(),
                        reportItem.Style.PaddingBottom.ToPoints(), reportItem.Style.PaddingLeft.ToPoints()
                    });
                if (!emptyTextBox)
                {
                    // The comparison ignores case, so RTL or Rtl also add direction:rtl.
                    if (string.Compare(reportItem.Style.Direction, "rtl", true, CultureInfo.InvariantCulture) == 0)
                        paragraphStyle.Append("direction:rtl;");

                    paragraphStyle.Append(GetParagraphStyle(reportItem.Style, context.MetricsProvider));
                }

                _htmlWriter.WriteStyle(paragraphStyle.ToString());
                _htmlWriter.CloseTag();
                _htmlWriter.WriteBeginTag(DefaultWrapperTag);
                var textStyle = GetTextStyle(reportItem, emptyTextBox);
                _htmlWriter.WriteStyle(textStyle);
                _htmlWriter.CloseTag();
                WriteTocBookmark(context, cellArea);
                _htmlWriter.WriteBookmark(textbox.Bookmark);
                var actionLink = Utils.GetActionLink(textbox.Action);
                var hrefOpened = _htmlWriter.WriteBeginHref(actionLink);
                // Tabs are written as character entities between tokens: the value a, tab, b is
                // written as a, the tab entity, then b.
                var tokens = textValue.Split('\t');
                for (var index = 0; index < tokens.Length; index++)
                {
                    _htmlWriter.Write(tokens[index]);
                    if (index < tokens.Length - 1)
                        _htmlWriter.WriteCharEntity('\t');
                }

                // The href is closed only when WriteBeginHref reported success, so tags
                // stay balanced.
                if (hrefOpened)
                {
                    _htmlWriter.WriteEndHref();
                }

                _htmlWriter.WriteEndTag(DefaultWrapperTag);
            }

            _htmlWriter.WriteEndTag("p"); 
        }

        /// <summary>
        /// Returns the smallest Height among cells in the row that are not yet in the set, using
        /// the cell itself when it is an ILayoutArea and otherwise its Content; cells with neither
        /// are ignored. Example: uncovered cells of 300 and 500 give 300.
        /// </summary>
        private static float GetRowHeightFromMinSpan(IGrid grid, int rowIndex, HashSet<CellCoordinate> renderedCells)
        {
            // The float.MaxValue start survives only when no cell counted, which is why rowContain
            // decides between it and the 0 that makes the caller fall back to 0.1pt.
            var minHeight = float.MaxValue;
            var rowContain = false;
            for (var colIndex = 0; colIndex < grid.Columns; colIndex++)
            {
                var cell = grid.GetCellAt(rowIndex, colIndex);
                if (cell != null && !renderedCells.Contains(new CellCoordinate(rowIndex, colIndex)))
                {
                    var areaToRender = cell as ILayoutArea ?? cell.Content;
                    if (areaToRender == null)
                        continue;
                    minHeight = Math.Min(minHeight, areaToRender.Height);
                    rowContain = true;
                }
            }

            return rowContain ? minHeight : 0;
        }
    }
}
