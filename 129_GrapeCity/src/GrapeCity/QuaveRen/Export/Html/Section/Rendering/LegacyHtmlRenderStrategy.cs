/*
 * Lays out a page's positioned items as nested HTML tables. RenderPageItems shifts and sorts the
 * items, then groups them into horizontal bands of items that overlap vertically. It writes a
 * spacer table for each gap between bands and passes each band to OutputTableFromPageItems. That
 * method snaps item bounds to a 0.01-inch grid and builds shared row and column boundaries from
 * the item edges. It then writes one table whose cells use rowspan and colspan to cover each item,
 * rendering cell contents through the base class's per-item overloads. Table items recurse:
 * RenderCell turns each cell's page back into page items and calls RenderPageItems while the
 * context is marked as rendering a table cell.
 */
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using DDTable = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using DocumentImage = GrapeCity.QuaveRen.Document.Drawing.Image;

namespace GrapeCity.QuaveRen.Export.Html.Section.Rendering
{
    class LegacyHtmlRenderStrategy : RenderStrategy
    {
        /// <summary>
        /// Scale used by InchesToPixels(float); for example, 1.5 inches becomes 144 pixels.
        /// </summary>
        public const float DEFAULTPIXELSPERINCH = 96f;

        public LegacyHtmlRenderStrategy(PageItemRenderContext renderContext, Func<string, string> onHyperlink)
            : base(renderContext, onHyperlink)
        {
        }

        /// <summary>
        /// The bounds of every kept item are changed in place by the offset, so callers see the
        /// shifted positions afterwards.
        /// </summary>
        public override void RenderPageItems(PageItemCollection pageItems, PointF offset)
        {
            // Clipping markers are removed here, so they never reach the band or grid logic.
            PageItem[] items = pageItems.Cast<PageItem>()
                .Where(p => !(p is PageItemClippingBegin) && !(p is PageItemClippingEnd))
                .ToArray();
            // An empty collection writes nothing at all, not even the trailing filler space.
            if (items.Length < 1)
                return;

            // The offset is applied before sorting so the comparer orders items by their shifted
            // positions.
            OffsetPageItems(items, offset);
            items = items.OrderBy(x => x, SortPageItemsTopToBottomComparer.Singleton).ToArray();

            ArrayList spans = new ArrayList();
            // The first item seeds the first band even if it has zero size; later zero-size items
            // are skipped by the check inside the loop.
            PageItem item = items[0];
            float top = item.Bounds.Top;
            float bottom = item.Bounds.Bottom;
            VerticalSpan span = new VerticalSpan(top, bottom);
            spans.Add(span);
            span.PageItems.Add(item);

            for (int index = 1; index < items.Length; index++)
            {
                item = items[index];
                if (item.Bounds.Height <= 0f || item.Bounds.Width <= 0f)
                    continue;

                bottom = item.Bounds.Bottom;
                top = item.Bounds.Top;
                // An item starts a new band when its top is at or below the band bottom, less a
                // 0.02-inch tolerance. With a band bottom of 1.00, an item at 0.99 starts a new
                // band (0.99 >= 0.98), while an item at 0.97 joins the band.
                if (top >= span.Bottom - 0.02f)
                {
                    span = new VerticalSpan(top, bottom);
                    spans.Add(span);
                    span.PageItems.Add(item);
                }
                else
                {
                    // The band bottom grows to the lowest bottom seen so far, so later items are
                    // compared against the full height of the band.
                    if (bottom > span.Bottom)
                        span.Bottom = bottom;
                    span.PageItems.Add(item);
                }
            }

            // With margins excluded, the first gap is measured from the top margin rather than
            // from the page edge.
            float previousBottom = 0f;
            if (!RenderContext.IncludePageMargins)
                previousBottom = RenderContext.CurrentPage.Margins.Top;

            for (int index = 0; index < spans.Count; index++)
            {
                VerticalSpan current = (VerticalSpan)spans[index];
                if (!RenderContext.RemoveVerticalSpace)
                {
                    float space = current.Top - previousBottom;
                    // Gaps of 0.01 inch or less are ignored, and OutputVerticalHtmlSpace also
                    // drops any gap that rounds to under one pixel.
                    if (space > 0.01f)
                        OutputVerticalHtmlSpace(space, RenderContext);
                }
                OutputTableFromPageItems(current.PageItems);
                previousBottom = current.Bottom;
            }

            // Pads the rest of the page: page height minus the last band bottom minus both
            // vertical margins. For example, an 11-inch page with a last bottom of 9 and margins
            // of 1 and 1 leaves 0, so nothing is written. This padding is skipped inside table
            // cells.
            if (!RenderContext.RemoveVerticalSpace && !RenderContext.IsRenderingTableCell)
            {
                float remaining = RenderContext.CurrentPage.Height - previousBottom;
                remaining -= RenderContext.CurrentPage.Margins.Top + RenderContext.CurrentPage.Margins.Bottom;
                OutputVerticalHtmlSpace(remaining, RenderContext);
            }
        }

        /// <summary>
        /// RectangleF is a struct, so the bounds are copied, offset, and assigned back; calling
        /// Offset on item.Bounds directly would only change a temporary copy.
        /// </summary>
        private static void OffsetPageItems(IEnumerable<PageItem> pageItems, PointF offset)
        {
            if (offset.IsEmpty)
                return;

            foreach (PageItem item in pageItems)
            {
                RectangleF bounds = item.Bounds;
                bounds.Offset(offset.X, offset.Y);
                item.Bounds = bounds;
            }
        }

        /// <summary>
        /// Span counts hold the number of extra rows or columns covered, so 1 is added: a
        /// ColSpanCount of 2 becomes colspan="3". All attributes queued here attach to the td
        /// opened at the end of the method.
        /// </summary>
        private void BeginHtmlTableCellElement(HtmlTableCell td)
        {
            if (td.RowSpanCount > 0)
                RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Rowspan, Convert.ToString(td.RowSpanCount + 1), false);
            if (td.ColSpanCount > 0)
                RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Colspan, Convert.ToString(td.ColSpanCount + 1), false);
            if (td.Width > 0)
                RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Width, td.Width.ToString(NumberFormatInfo.InvariantInfo), false);
            if (td.Height > 0)
                RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Height, td.Height.ToString(NumberFormatInfo.InvariantInfo), false);

            // Each child adds its own style contributions to the cell before the cell's style
            // attribute is built below.
            foreach (PageItem child in td.Children)
                child.RenderStyle(td);

            if (td.Style != null)
            {
                // bgcolor is written only when the back style is not transparent and the color is
                // not Color.Transparent.
                if (!td.Style.BackStyleTransparent && td.Style.BackColor != System.Drawing.Color.Transparent)
                    ARGBColorTranslator.WriteColor(RenderContext.HtmlWriter, HtmlTextWriterAttribute.Bgcolor, td.Style.BackColor);

                td.BuildStyleAttribute(RenderContext.HtmlWriter, RenderContext.Mode);

                // Left alignment has no case here, so it writes no align attribute and the HTML
                // default applies.
                switch (td.Style.TextAlignment)
                {
                    case TextAlignment.Center:
                        RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Align, "center", true);
                        break;

                    case TextAlignment.Justified:
                        RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Align, "justify", true);
                        break;

                    case TextAlignment.Right:
                        RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Align, "right", true);
                        break;
                }

                switch (td.Style.VerticalTextAlignment)
                {
                    case VerticalTextAlignment.Bottom:
                        RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Valign, "bottom", true);
                        break;

                    case VerticalTextAlignment.Middle:
                        RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Valign, "middle", true);
                        break;

                    case VerticalTextAlignment.Top:
                        RenderContext.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Valign, "top", true);
                        break;
                }
            }

            RenderContext.HtmlWriter.WriteLine();
            RenderContext.HtmlWriter.Write("\t");
            RenderContext.HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
        }

        private void EndTableCellElement()
        {
            RenderContext.HtmlWriter.RenderEndTag();
        }

        /// <summary>
        /// Bookmark anchors are written first, then an optional hyperlink wraps all the text. The
        /// text is split on '\n', and a br element goes between lines but not after the last one.
        /// </summary>
        protected override void RenderPageItem(PageItemText piText)
        {
            HtmlTextWriter writer = RenderContext.HtmlWriter;
            RenderBookmarkAnchors(piText);

            // An empty or null encoded URL means no anchor element is opened or closed.
            string hyperlink = TryEncodeUrl(piText.Hyperlink);
            if (!string.IsNullOrEmpty(hyperlink))
                BeginHyperlinkAnchor(hyperlink);

            string[] lines = piText.Text.Split(new char[] { '\n' });
            for (int i = 0; i < lines.Length; i++)
            {
                // Spaces become &nbsp; so that runs of spaces keep their width in HTML. The text
                // is encoded first so the entity isn't escaped.
                string line = HtmlUtils.HtmlEncode(lines[i]).Replace(" ", "&nbsp;");
                writer.Write(line);
                if (i < lines.Length - 1)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Br);
                    writer.RenderEndTag();
                }
            }

            if (!string.IsNullOrEmpty(hyperlink))
                EndHyperlinkAnchor();
        }

        /// <summary>
        /// The SVG markup is fetched with the next index taken from the render context and written
        /// as raw text.
        /// </summary>
        protected override void RenderPageItem(PageItemSvg piSvg)
        {
            HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Width, InchesToPixels(piSvg.Bounds.Width).ToString(), true);
            HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Height, InchesToPixels(piSvg.Bounds.Height).ToString(), true);
            HtmlWriter.Write(piSvg.GetSvgData(RenderContext.GetNextSvgIndex()));
        }

        /// <summary>
        /// An image stream can come from the item itself or from the resource. A resource stream is
        /// looked up in the context's ResourcesStream by InnerKey, and loaded and stored on a miss,
        /// so repeated uses of one resource share a single stream.
        /// </summary>
        protected override void RenderPageItem(PageItemImage piImage)
        {
            MemoryStream imageStream = piImage.Image;
            RectangleF imageBounds = piImage.ImageBounds;
            string imageKey = null;

            if (imageStream == null)
            {
                if (!RenderContext.ResourcesStream.TryGetValue(piImage.ImageRes.InnerKey, out imageStream))
                {
                    imageStream = piImage.ImageRes.GetImageStream();
                    RenderContext.ResourcesStream[piImage.ImageRes.InnerKey] = imageStream;
                }
                // imageKey is set to the resource key only when the whole picture is used. A
                // partially clipped image gets a new stream and keeps a null key.
                imageBounds = piImage.ImageBounds;

                if (piImage.ClipBounds.HasValue && imageStream != null)
                {
                    DocumentImage image = DocumentImage.FromStream(imageStream);
                    // The stream is shared through ResourcesStream, so its position is rewound
                    // after decoding and the next reader starts at the beginning.
                    imageStream.Position = 0L;
                    // Invisible returns without writing anything. WholePicture keeps the shared
                    // stream. Partial replaces the stream with the clipped image's data.
                    switch (CanvasUtils.ClipImage(ref image, ref imageBounds, piImage.ClipBounds.Value))
                    {
                        case CanvasUtils.ClipResult.Invisible:
                            return;

                        case CanvasUtils.ClipResult.WholePicture:
                            imageKey = piImage.ImageRes.InnerKey.ToString();
                            break;

                        case CanvasUtils.ClipResult.Partial:
                            imageStream = new MemoryStream(image.Data) { Position = 0L };
                            break;
                    }
                }
                else
                {
                    imageKey = piImage.ImageRes.InnerKey.ToString();
                }
            }

            // fileName stays empty when there is no outputter, and in that case no img element is
            // written.
            string fileName = "";
            IOutputHtml outputter = RenderContext.HtmlOutputter;
            HtmlImageCache imageCache = RenderContext.ImageCache;
            HtmlTextWriter writer = RenderContext.HtmlWriter;

            if (outputter != null)
            {
                int index = imageCache.Add(imageStream, imageKey);
                fileName = imageCache.GetFileName(index);
                // A null name means this cache entry has not been written out yet. The data is
                // output as PNG, or as JPG for any other format. The stream is rewound, and the
                // name is stored so later references reuse the same file.
                if (fileName == null)
                {
                    GrapeCity.QuaveRen.Core.Document.ImageData imageData = RenderContext.ImageCache.GetImageData(index);
                    HtmlOutputKind kind = imageData.ImageFormat.Guid == GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat.Png.Guid
                        ? HtmlOutputKind.ImagePng
                        : HtmlOutputKind.ImageJpg;
                    fileName = RenderContext.HtmlOutputter.OutputHtmlData(new HtmlOutputInfoArgs(kind, imageData.MemoryStream));
                    imageData.MemoryStream.Position = 0L;
                    imageCache.SetFileName(index, fileName);
                }
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                // Each bookmark becomes an empty named anchor placed just before the image.
                if (piImage.Bookmarks.Count > 0)
                {
                    foreach (HtmlBookmark bookmark in piImage.Bookmarks)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Name, bookmark.AnchorName, true);
                        writer.RenderBeginTag(HtmlTextWriterTag.A);
                        writer.RenderEndTag();
                    }
                }

                string hyperlink = TryEncodeUrl(piImage.Hyperlink);
                if (!string.IsNullOrEmpty(hyperlink))
                    BeginHyperlinkAnchor(hyperlink);

                writer.AddAttribute(HtmlTextWriterAttribute.Src, fileName, false);
                // Sizes come from imageBounds, which clipping may have shrunk.
                writer.AddAttribute(HtmlTextWriterAttribute.Width, InchesToPixels(imageBounds.Width).ToString(), true);
                writer.AddAttribute(HtmlTextWriterAttribute.Height, InchesToPixels(imageBounds.Height).ToString(), true);
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();

                if (!string.IsNullOrEmpty(hyperlink))
                    EndHyperlinkAnchor();
            }
        }

        /// <summary>
        /// Back color items write nothing.
        /// </summary>
        protected override void RenderPageItem(PageItemBackColor piBackColor)
        {
        }

        /// <summary>
        /// Writes a border-collapsed table with one tr per row; each cell is handed to RenderCell,
        /// which recursively lays out the cell's own page.
        /// </summary>
        protected override void RenderPageItem(PageItemTable piTable)
        {
            AddBorderStyleAttributes(piTable.Table.Attributes.Border);
            HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
            GrapeCity.QuaveRen.Document.Section.Table table = piTable.Table;
            HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
            foreach (DDTable.Row row in table.Rows)
            {
                HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (PageCell cell in row.Cells)
                    RenderCell(cell);
                HtmlWriter.RenderEndTag();
            }
            HtmlWriter.RenderEndTag();
        }

        protected override void RenderPageItem(PageItemEllipse piEllipse)
        {
            HtmlShapePainterFactory.ShapePainter().DrawEllipse(piEllipse, HtmlWriter);
        }

        protected override void RenderPageItem(PageItemRoundRectEx piRoundRectEx)
        {
            HtmlShapePainterFactory.ShapePainter().DrawRoundRectEx(piRoundRectEx, HtmlWriter);
        }

        /// <summary>
        /// Clipping markers write nothing; RenderPageItems already filters them out of its own
        /// input.
        /// </summary>
        protected override void RenderPageItem(PageItemClippingBegin piRoundRect)
        {
        }

        protected override void RenderPageItem(PageItemClippingEnd piRoundRect)
        {
        }

        /// <summary>
        /// The finally block calls EndRenderingTableCell on every exit, including when one of the
        /// argument checks throws.
        /// </summary>
        private void RenderCell(DDTable.ITableCell cell)
        {
            try
            {
                if (cell == null)
                    throw new ArgumentNullException("cell");
                if (!(cell is PageCell))
                    throw new ArgumentException("cell must be a PageCell");

                RenderContext.BeginRenderingTableCell(cell as PageCell);

                // A span of 1 or less writes no colspan or rowspan attribute.
                if (cell.Attributes.ColSpan > 1)
                    HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Colspan, cell.Attributes.ColSpan.ToString(), true);
                if (cell.Attributes.RowSpan > 1)
                    HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Rowspan, cell.Attributes.RowSpan.ToString(), true);

                // The invariant culture keeps the decimal point as '.', so a width of 1.5 is
                // written as "1.5in" both as an attribute and as a CSS width.
                string size = cell.Bounds.Width.ToString(CultureInfo.InvariantCulture);
                size += "in";
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Width, size, true);
                HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, size);

                size = cell.Bounds.Height.ToString(CultureInfo.InvariantCulture);
                size += "in";
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Height, size, true);
                HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, size);

                AddBorderStyleAttributes(cell.Attributes.Border);
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Valign, "top", true);
                HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);

                string align;
                switch (cell.Attributes.Align)
                {
                    case DDTable.CellAlignmentTypes.Left:
                        align = "left";
                        break;

                    case DDTable.CellAlignmentTypes.Center:
                        align = "center";
                        break;

                    case DDTable.CellAlignmentTypes.Right:
                        align = "right";
                        break;

                    default:
                        align = "left";
                        break;
                }
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Align, align, true);

                PageCell pageCell = cell as PageCell;
                if (pageCell == null)
                {
                    HtmlWriter.RenderEndTag();
                    return;
                }

                // The negated cell location moves the cell's top-left corner to the origin; for a
                // cell at (2, 3), items are shifted by (-2, -3). The nested RenderPageItems call
                // runs with IsRenderingTableCell set, so it adds no page-height filler.
                PointF offset = new PointF(cell.Bounds.Location.X * -1f, cell.Bounds.Location.Y * -1f);
                PageItemCollection pageItems = HtmlExport.PageItemsFromPage(
                    GrapeCity.QuaveRen.Document.Section.Document.Filters.FilteredDocumentFactory.ConvertToFilteredPage(pageCell.Page),
                    RenderContext.ImageCache,
                    RenderContext.IncludePageMargins,
                    RenderContext.TextLayoutService,
                    RenderContext.Fonts,
                    RenderContext.HtmlOutputter is OutputMht);
                RenderPageItems(pageItems, offset);
                HtmlWriter.RenderEndTag();
            }
            finally
            {
                RenderContext.EndRenderingTableCell();
            }
        }

        private void OutputTableFromPageItems(PageItemCollection pageItems)
        {
            HtmlTextWriter writer = RenderContext.HtmlWriter;
            // Items are sorted into reading order so that both the overlap pass and the grid
            // building see them top to bottom, then left to right.
            pageItems.Sort(SortPageItemsTopToBottomLeftToRightComparer.Singleton);

            Hashtable rows = new Hashtable();
            Hashtable columns = new Hashtable();
            LayoutRow row;
            LayoutColumn column;

            int count = pageItems.Count;
            for (int i = 0; i < count; i++)
            {
                PageItem item = pageItems[i];

                // This pass moves later items that collide with the current one when neither item
                // permits overlap. The colliding item moves right or down by whichever overlap is
                // smaller, with ties moving it down. For item (0,0)-(2,1) and another item at
                // (1.8,0.2), overlapX 0.2 is less than overlapY 0.8, so the other item moves right
                // to x=2.0.
                for (int j = i + 1; j < count; j++)
                {
                    PageItem other = pageItems[j];
                    if (item.IsOverlapPermitted)
                        break;
                    // Items are sorted by top, so once an item starts below the current bottom, no
                    // later item can collide.
                    if (other.Bounds.Top > item.Bounds.Bottom)
                        break;

                    if (!other.IsOverlapPermitted && other.Bounds.IntersectsWith(item.Bounds))
                    {
                        float overlapY = item.Bounds.Bottom - other.Bounds.Top;
                        float overlapX = item.Bounds.Right - other.Bounds.Left;
                        RectangleF bounds = other.Bounds;
                        if (overlapX < overlapY)
                            bounds.Offset(overlapX, 0f);
                        else
                            bounds.Offset(0f, overlapY);
                        other.Bounds = bounds;
                    }
                }

                // Edges are snapped to hundredths of an inch by adding 0.005 and truncating. A top
                // of 1.237 gives 124.2, then 124, then 1.24. Right and bottom are built from the
                // snapped left plus width, so items whose edges meet share the same key.
                int topKey = (int)((item.Bounds.Top + 0.005f) * 100f);
                int leftKey = (int)((item.Bounds.Left + 0.005f) * 100f);
                int widthKey = (int)((item.Bounds.Width + 0.005f) * 100f);
                int heightKey = (int)((item.Bounds.Height + 0.005f) * 100f);
                int rightKey = leftKey + widthKey;
                int bottomKey = topKey + heightKey;
                float left = leftKey / 100f;
                float top = topKey / 100f;
                item.Bounds = new RectangleF(left, top, widthKey / 100f, heightKey / 100f);

                // An item is listed only in the PageItems of its starting row. Its bottom edge
                // only creates or reuses a row boundary.
                row = (LayoutRow)rows[topKey];
                if (row == null)
                {
                    row = new LayoutRow();
                    row.Position = top;
                    rows.Add(topKey, row);
                }
                item.StartingRow = row;
                row.PageItems.Add(item);

                row = (LayoutRow)rows[bottomKey];
                if (row == null)
                {
                    row = new LayoutRow();
                    row.Position = item.Bounds.Bottom;
                    rows.Add(bottomKey, row);
                }
                item.EndingRow = row;

                column = (LayoutColumn)columns[leftKey];
                if (column == null)
                {
                    column = new LayoutColumn();
                    column.Position = left;
                    columns.Add(leftKey, column);
                }
                item.StartingColumn = column;

                column = (LayoutColumn)columns[rightKey];
                if (column == null)
                {
                    column = new LayoutColumn();
                    column.Position = item.Bounds.Right;
                    columns.Add(rightKey, column);
                }
                item.EndingColumn = column;
            }

            // With no items there are no boundaries, so no table is written.
            if (rows.Count < 1)
                return;
            if (columns.Count < 1)
                return;

            ArrayList rowList = new ArrayList(rows.Values);
            ArrayList columnList = new ArrayList(columns.Values);
            rowList.Sort(SortLayoutRowsTopToBottomComparer.Instance);
            columnList.Sort(SortLayoutColumnsLeftToRightComparer.Instance);

            // A leading column is inserted at 0, or at the left margin, so the first content
            // column's offset becomes this spacer column's width.
            if (RenderContext.IncludePageMargins)
                columnList.Insert(0, new LayoutColumn(0f, 0f));
            else
                columnList.Insert(0, new LayoutColumn(RenderContext.CurrentPage.Margins.Left, 0f));

            // Each row is as tall as the distance to the next boundary. For rows at 1.00, 1.50 and
            // 2.00, the first two are 0.5 high, and the last takes the height of the tallest item
            // starting in it.
            for (int r = 0; r < rowList.Count; r++)
            {
                LayoutRow current = (LayoutRow)rowList[r];
                if (r < rowList.Count - 1)
                {
                    LayoutRow next = (LayoutRow)rowList[r + 1];
                    current.Height = next.Position - current.Position;
                }
                else
                {
                    float maxHeight = 0f;
                    foreach (PageItem item in current.PageItems)
                        maxHeight = Math.Max(item.Bounds.Height, maxHeight);
                    current.Height = maxHeight;
                }
            }

            // Each column is as wide as the distance to the next boundary. Outside a table cell,
            // the last column stretches to the page width, less both side margins when
            // IncludePageMargins is set.
            for (int c = 0; c < columnList.Count; c++)
            {
                LayoutColumn current = (LayoutColumn)columnList[c];
                if (c < columnList.Count - 1)
                {
                    LayoutColumn next = (LayoutColumn)columnList[c + 1];
                    current.Width = next.Position - current.Position;
                }
                else if (RenderContext.IsRenderingTableCell)
                {
                    columnList.Remove(c);
                }
                else if (!RenderContext.IncludePageMargins)
                {
                    current.Width = RenderContext.CurrentPage.Width - current.Position;
                }
                else
                {
                    current.Width = RenderContext.CurrentPage.Width - (RenderContext.CurrentPage.Margins.Left + RenderContext.CurrentPage.Margins.Right) - current.Position;
                }
            }

            // Outside a table cell, one more column is appended at the end of the last column,
            // built with the right margin.
            if (!RenderContext.IsRenderingTableCell)
            {
                LayoutColumn last = (LayoutColumn)columnList[columnList.Count - 1];
                columnList.Add(new LayoutColumn(last.Position + last.Width, RenderContext.CurrentPage.Margins.Right));
            }

            // Zero padding, spacing and border plus a -2px margin keep the table from adding space
            // of its own, matching the spacer tables.
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", true);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", true);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", true);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "-2px");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            // A first row of zero-height empty cells fixes each column's pixel width.
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            for (int c = 0; c < columnList.Count; c++)
            {
                LayoutColumn current = (LayoutColumn)columnList[c];
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "0", false);
                writer.AddAttribute(HtmlTextWriterAttribute.Width, InchesToPixels(current.Width).ToString(), false);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();

            // Each row walks the columns left to right while consuming its sorted items. colSpan
            // counts the columns still covered by the previous cell, and rowspan flags mark
            // columns covered from a row above; neither gets a td. Only the first td written in a
            // row carries the row height.
            for (int r = 0; r < rowList.Count; r++)
            {
                row = (LayoutRow)rowList[r];
                // With RemoveVerticalSpace set, rows reported empty are left out entirely.
                if (RenderContext.RemoveVerticalSpace && row.IsRowEmpty)
                    continue;

                row.PageItems.Sort(SortPageItemsOnLayoutRowComparer.Singleton);
                int itemIndex = 0;
                int columnIndex = 0;
                int colSpan = 0;
                bool heightSet = false;
                HtmlTableCell cell;

                writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                while (columnIndex < columnList.Count || itemIndex < row.PageItems.Count)
                {
                    // Once the columns run out, any items still unplaced in this row are not
                    // rendered.
                    if (itemIndex < row.PageItems.Count && columnIndex >= columnList.Count)
                        break;

                    // After the last item, the remaining columns are filled with empty cells
                    // unless they are covered by colspan or rowspan.
                    if (itemIndex >= row.PageItems.Count)
                    {
                        while (columnIndex < columnList.Count)
                        {
                            if (colSpan > 0)
                            {
                                colSpan--;
                            }
                            else if (!row.GetRowSpanForColumn(columnIndex))
                            {
                                cell = new HtmlTableCell();
                                if (!heightSet)
                                {
                                    cell.Height = InchesToPixels(row.Height);
                                    heightSet = true;
                                }
                                cell.Style = row.GetStyleForColumn(columnIndex);
                                BeginHtmlTableCellElement(cell);
                                base.RenderPageItems(cell.Children, RenderContext.CurrentTableCellOffset);
                                EndTableCellElement();
                            }
                            columnIndex++;
                        }
                        break;
                    }

                    PageItem item = row.PageItems[itemIndex];
                    column = (LayoutColumn)columnList[columnIndex];

                    // The span is counted up to the item's ending column. An item ending at the
                    // boundary three columns after its start gives colSpan 2, which becomes
                    // colspan="3".
                    if (item.StartingColumn == column)
                    {
                        for (int c = columnIndex + 1; c < columnList.Count; c++)
                        {
                            LayoutColumn next = (LayoutColumn)columnList[c];
                            if (item.EndingColumn == next)
                                break;
                            if (item.IsOverlapPermitted)
                                row.SetStyleForColumn(c, (ExportContext)item.Style.Clone());
                            colSpan++;
                        }

                        // rowSpan counts the following rows before the item's ending row. In those
                        // rows, the covered columns are flagged so they get no td, or for
                        // overlap-permitted items they receive a copy of the item's style instead.
                        int rowSpan = 0;
                        for (int nr = r + 1; nr < rowList.Count; nr++)
                        {
                            LayoutRow nextRow = (LayoutRow)rowList[nr];
                            if (item.EndingRow == nextRow)
                                break;
                            rowSpan++;
                            for (int c = columnIndex; c <= columnIndex + colSpan; c++)
                            {
                                if (item.IsOverlapPermitted)
                                    nextRow.SetStyleForColumn(c, (ExportContext)item.Style.Clone());
                                else
                                    nextRow.SetRowSpanForColumn(c, true);
                            }
                        }

                        // An overlap-permitted item writes no td of its own. It leaves its style
                        // on its columns and does not advance columnIndex, so the next cell
                        // written at that column picks up the style, including its background
                        // color.
                        if (item.IsOverlapPermitted)
                        {
                            colSpan = 0;
                            row.SetStyleForColumn(columnIndex, (ExportContext)item.Style.Clone());
                        }
                        else
                        {
                            // A normal item gets one td holding only that item, rendered with no
                            // extra offset.
                            cell = new HtmlTableCell();
                            ExportContext style = row.GetStyleForColumn(columnIndex);
                            if (style != null)
                                cell.Style = style;
                            cell.RowSpanCount = rowSpan;
                            cell.ColSpanCount = colSpan;
                            if (!heightSet)
                            {
                                cell.Height = InchesToPixels(row.Height);
                                heightSet = true;
                            }
                            cell.Children.Add(item);
                            BeginHtmlTableCellElement(cell);
                            base.RenderPageItems(cell.Children, PointF.Empty);
                            EndTableCellElement();
                            columnIndex++;
                        }
                        itemIndex++;
                        continue;
                    }

                    // At a column where no item starts, the column is skipped if a span covers it;
                    // otherwise an empty cell carrying any stored style is written.
                    if (colSpan > 0)
                    {
                        colSpan--;
                    }
                    else if (!row.GetRowSpanForColumn(columnIndex))
                    {
                        cell = new HtmlTableCell();
                        cell.Style = row.GetStyleForColumn(columnIndex);
                        if (!heightSet)
                        {
                            cell.Height = InchesToPixels(row.Height);
                            heightSet = true;
                        }
                        BeginHtmlTableCellElement(cell);
                        base.RenderPageItems(cell.Children, PointF.Empty);
                        EndTableCellElement();
                    }
                    columnIndex++;
                }

                writer.RenderEndTag();
            }

            writer.RenderEndTag();
        }

        /// <summary>
        /// Writes a one-cell table of the given height in pixels; a height that rounds below 1
        /// pixel, such as 0.004 inch (0.384 px), writes nothing.
        /// </summary>
        private void OutputVerticalHtmlSpace(float verticalSpace, PageItemRenderContext context)
        {
            int pixels = InchesToPixels(verticalSpace);
            if (pixels < 1)
                return;

            HtmlTextWriter writer = context.HtmlWriter;
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", true);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", true);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", true);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "-2px");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute(HtmlTextWriterAttribute.Height, pixels.ToString(), true);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer with ties going to even, so 49.99 becomes
        /// 50 and 2.5 becomes 2.
        /// </summary>
        internal static int InchesToPixels(float inches, float dpi)
        {
            return Convert.ToInt32(inches * dpi);
        }

        internal static int InchesToPixels(float inches)
        {
            return InchesToPixels(inches, DEFAULTPIXELSPERINCH);
        }
    }
}
