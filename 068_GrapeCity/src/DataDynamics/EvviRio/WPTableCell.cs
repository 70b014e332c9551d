/*
 * Represents one table cell that holds already formatted lines of text and pictures and paints
 * them either onto a GDI+ Graphics surface or onto a document page. Layout code stores min and max
 * widths and height through SetMinSize and the IInternalTableCell members, and the table engine
 * assigns Bounds. Both render paths then find the content rectangle by insetting Bounds by border
 * widths and padding in GetContentBounds. Render picks the path by context type: the Graphics path
 * converts inch values to device pixels with the surface DPI, while the page path stays in inches
 * and clips lines to a vertical window. Bounds, borders and padding are in inches, and
 * CalculateValue converts twips and pixels.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.ComponentModel;

using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Controls.Table;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using DataDynamics.EvviRio;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;

namespace DataDynamics.EvviRio
{
    internal class WPTableCell : ITableCell, IInternalTableCell
    {
        internal bool ShouldUpdateBorder = true;

        const string tagName = "TD";
        /// <summary>
        /// Clone and ShallowClone share this object by reference, so changing a clone's attributes
        /// also changes the source cell's.
        /// </summary>
        TableCellAttributes attributes = new TableCellAttributes();
        private WPBorderWidth m_borderWidth;
        private WPTableRow m_parentRow;
        WPTable childTable;
        private TableCellInfo m_tableCellInfo;
        /// <summary>
        /// Fixed at construction and carried into every clone. It decides the default padding,
        /// whether ColSpan multiplies the width in GetContentlayoutWidth, and whether the row
        /// height counts in SetMinSize.
        /// </summary>
        private readonly bool m_isHtmlCell = false;
        private bool hasOwnPadding = false;

        /// <summary>
        /// Starts as White, but the constructor replaces it with Color.Empty, which the page path
        /// treats as no background fill.
        /// </summary>
        private Color backColor = Color.White;
        private Color foreColor = Color.Black;
        private bool hasNoWidthUnit = false;

        // Viewer specific fields.
        internal RichText Parent;

        /// <summary>
        /// Sets up an empty line list and empty content bounds, a border with style None, and
        /// padding measured in inches. HTML cells get a fixed 0.002-inch padding and other cells
        /// get a negative sentinel value.
        /// </summary>
        internal WPTableCell(bool isHtmlCell)
        {
            this.m_isHtmlCell = isHtmlCell;
            this.m_tableCellInfo = new TableCellInfo();
            m_borderWidth = new WPBorderWidth();
            m_contentBounds = RectangleF.Empty;
            m_lines = new ArrayList();
            Attributes.Padding.SameAsWholeTable = false;
            this.attributes.Border = new Border();
            this.attributes.Border.Style = BorderLineStyle.None;
            // Overrides the White initializer so a new cell has no background of its own.
            backColor = Color.Empty;
            Attributes.Padding.Type = UnitType.Inches;
            if (m_isHtmlCell)
            {
                Attributes.Padding.Value = .002f;
                Attributes.Padding.SameAsWholeTable = false;
            }
            else
            {
                Attributes.Padding.Value = -1.100f; // This sentinel value indicates that this cell does not have its own padding.
            }
        }

        /// <summary>
        /// The parameterless form creates a non-HTML cell.
        /// </summary>
        internal WPTableCell()
            : this(false)
        {
        }
        /// <summary>
        /// Hidden cells draw nothing. Page contexts go through RenderToPage. Graphics contexts fill
        /// the background, draw the border and then draw the text, in that order so the text stays
        /// on top.
        /// </summary>
        public void Render(IRenderContext context)
        {
            if (!((ITableCell)this).Visible)
                return;

            if (context is PagesRenderContext)
            {
                PagesRenderContext ctx = (PagesRenderContext)context;
                RenderToPage(ctx);
            }
            else if (context is GraphicsRenderContext)
            {
                GraphicsRenderContext ctx = context as GraphicsRenderContext;
                RectangleF bounds = this.bounds;
                // The context offset is added while the values are still in inches, before the DPI
                // scaling below.
                bounds.Offset(ctx.Offset);

                if (this.BackColor != Color.Transparent || this.BackColor != Color.Empty)
                {
                    // fill backcolor
                    Brush brush = new SolidBrush(this.BackColor);
                    // Bounds are in inches, and multiplying by the DPI gives device pixels; for
                    // example, 1.5 inches at 96 DPI becomes 144 pixels.
                    float x = bounds.X * ctx.Graphics.DpiX;
                    float y = bounds.Y * ctx.Graphics.DpiY;
                    float width = bounds.Width * ctx.Graphics.DpiX;
                    float height = bounds.Height * ctx.Graphics.DpiY;
                    ctx.Graphics.FillRectangle(brush, x, y, width, height);
                    brush.Dispose();
                }

                // render border
                this.Attributes.Border.Render(ctx.Graphics, bounds);

                // render data
                RectangleF bounds1 = GetContentBounds(); // cell content bounds
                bounds1.Offset(ctx.Offset);
                // A start offset of 0 and an end offset of 100 inches lets RenderToGraphics draw
                // every line that fits inside the content bounds.
                this.RenderToGraphics(ctx.Graphics, bounds1, 0f, 100f);

            }
        }

        /// <summary>
        /// Releases nothing itself; it only tells the garbage collector to skip finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shrinks bounds by the border widths, counting negative widths as zero, and then by the
        /// four paddings converted to inches. The result is cached in m_contentBounds. If the
        /// result is RectangleF.Empty, the full bounds are returned, although the cache keeps the
        /// empty value.
        /// </summary>
        private System.Drawing.RectangleF GetContentBounds()
        {
            var rect = this.bounds;

            //deduct border:'Left', 'Right', 'Top' and 'Bottom'. 
            float bLeft = m_borderWidth.Left <= 0 ? 0 : m_borderWidth.Left;
            float bRight = m_borderWidth.Right <= 0 ? 0 : m_borderWidth.Right;
            float bTop = m_borderWidth.Top <= 0 ? 0 : m_borderWidth.Top;
            float bBottom = m_borderWidth.Bottom <= 0 ? 0 : m_borderWidth.Bottom;
            rect = WPTable.OffSet(rect, bLeft, bRight, bTop, bBottom);

            //deduct paddings: 'Left', 'Right', 'Top' and 'Bottom' 
            float left = CalculateValue(null, this.attributes.Padding.Left.Value, this.attributes.Padding.Left.Type);
            float right = CalculateValue(null, this.attributes.Padding.Right.Value, this.attributes.Padding.Right.Type);
            float top = CalculateValue(null, this.attributes.Padding.Top.Value, this.attributes.Padding.Top.Type);
            float bottom = CalculateValue(null, this.attributes.Padding.Bottom.Value, this.attributes.Padding.Bottom.Type);
            rect = WPTable.OffSet(rect, left, right, top, bottom);

            // Cached before the empty check because RenderToPage reads m_contentBounds.Width right
            // after calling this method.
            this.m_contentBounds = rect;
            if (this.m_contentBounds == RectangleF.Empty)
                return this.bounds;

            return this.m_contentBounds;
        }

        /// <summary>
        /// Returns the width available to cell content in inches: the specified width, multiplied
        /// by ColSpan for non-HTML cells, minus left and right padding and left and right border
        /// widths, clamped at zero. For example, a 1-inch non-HTML cell spanning 2 columns with
        /// 0.05-inch padding and 0.01-inch borders on each side gives 2 - 0.1 - 0.02 = 1.88.
        /// </summary>
        internal float GetContentlayoutWidth(float docWidth, bool isDesigntime)
        {
            var width = CalculateValue(null, Attributes.Width.Value, Attributes.Width.Type);
            if (width <= 0)
            {
                // If there is no width or if there is no setting of Width in the cell attributes when the cell is being added,
                // Here its important to set the width to 0
                width = 0;
                return width;
            }
            if (!m_isHtmlCell)
                width *= Attributes.ColSpan;
            // The two paddings are summed first and converted together using the overall
            // Padding.Type, not the per-side types.
            width -= CalculateValue(null, Attributes.Padding.Left.Value + Attributes.Padding.Right.Value, Attributes.Padding.Type);
            width -= CalculateValue(null, this.BorderWidth.Left + this.BorderWidth.Right, UnitType.Inches);
            if (width <= 0) // cannot be less than 0!
            {
                width = 0;
                return width;
            }
            return width;
        }

        /// <summary>
        /// Lazily creates an empty list so the getter never returns null. The setter can still
        /// store null, which the render methods check for because they read the field directly.
        /// </summary>
        internal ArrayList Lines
        {
            get
            {
                if (m_lines == null)
                {
                    // For design-time purposes, the list of lines may not be initialized now because the layout process assumes responsibility
                    // for allocating and freeing this member. Just because this member is null does not mean the table has not been formatted.
                    m_lines = new ArrayList();
                }
                return m_lines;
            }
            set
            {
                m_lines = value;
            }
        }

        /// <summary>
        /// Draws the formatted lines into outRect, given in inches, on g in device pixels, one line
        /// at a time from the top. Each line's pieces are placed at their measured X offsets.
        /// Drawing stops once a line starts below the bottom of outRect or once the height drawn
        /// reaches endOffset inches.
        /// </summary>
        private void RenderToGraphics(Graphics g, RectangleF outRect, float startOffset, float endOffset)
        {
            if (m_lines == null)
                return;

            int count = m_lines.Count;
            if (count <= 0)
                return;

            float dpiX = g.DpiX;
            float dpiY = g.DpiY;

            RectangleF rect = new RectangleF(outRect.Left * dpiX, outRect.Top * dpiY, outRect.Width * dpiX, outRect.Height * dpiY);

            // System-default and single-bit hints are swapped for ClearTypeGridFit during the call
            // and restored at the end, so the caller's Graphics keeps its setting.
            bool isTrasformRequired = false;
            var originalHint = g.TextRenderingHint;
            switch (originalHint)
            {
                case System.Drawing.Text.TextRenderingHint.SystemDefault:
                case System.Drawing.Text.TextRenderingHint.SingleBitPerPixel:
                case System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit:
                    isTrasformRequired = true;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    break;
            }

            RectangleF rectLine = RectangleF.Empty;
            rectLine.Y = rect.Top;

            // GenericTypographic avoids the extra space GDI+ normally adds around strings, which
            // keeps pieces on their measured X positions. Clearing FormatFlags drops its default
            // flags so they can be added back per piece.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags = 0;

            for (int i = 0; i < count; i++)
            {
                WPFormatter.LineDesc line = ((WPFormatter.LineDesc)m_lines[i]);
                // Bottom of the output area in pixels. Lines that start below it are not drawn,
                // and the last visible piece is cut to fit.
                float yLast = (outRect.Bottom * dpiY);

                if (rectLine.Y > yLast)
                    break;

                int pieceCount = line.GetPieceCount();

                for (int j = 0; j < pieceCount; j++)
                {
                    WPFormatter.LineDesc.TextPiece piece = line.GetPiece(j);

                    // piece.X is in inches from the left of the content area, and the rectangle
                    // runs from there to the right edge.
                    rectLine.X = rect.Left + piece.X * dpiX;
                    rectLine.Width = rect.Width - piece.X * dpiX;
                    rectLine.Height = piece.fontHeightInch * dpiY;
                    // Clips the piece height so text does not extend below the cell.
                    if (rectLine.Y + rectLine.Height > yLast)
                        rectLine.Height = yLast - rectLine.Y;

                    // Set Alignment Since each line was measured last time using Near Format

                    if (line.justify == (int)WPFormatter.Justify.rightAlign)
                    {
                        // The last piece of a right-aligned line is drawn flush against the right
                        // edge. Earlier pieces are shifted right by the spare width between the
                        // cell and the line's content.
                        if (j == pieceCount - 1)
                        {
                            format.Alignment = StringAlignment.Far;
                            format.FormatFlags |= StringFormatFlags.FitBlackBox;
                        }
                        else
                        {
                            format.Alignment = StringAlignment.Near;
                            // With outRect 3 inches wide and a contentWidth of 2 inches at 96 DPI,
                            // the shift is 96 pixels.
                            float adjust = (outRect.Width - line.contentWidth) * dpiY;
                            rectLine.X = rectLine.X + adjust;
                            rectLine.Width -= adjust;

                            // This is done to make sure the right part of the string is not appearing outside the cell boundaries
                            // because of the right indent.
                            rectLine.X -= line.rightIndent;
                        }
                    }
                    if (line.righttoleft != 0)
                    {
                        format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }

                    if (piece.pictureIndex == -1)
                    {
                        // Keeps the line top for the background fill, which covers the whole line
                        // height.
                        float piecePosY = rectLine.Y;
                        // Draw Text
                        rectLine.Y = rectLine.Y + (line.baseLinePos - piece.yOffset) * dpiY;

                        // Lines that are neither centered nor right-aligned are drawn at a point,
                        // so GDI+ does no wrapping or clipping for them.
                        if (line.justify != (int)WPFormatter.Justify.center && line.justify != (int)WPFormatter.Justify.rightAlign)
                        {
                            format.Alignment = StringAlignment.Near;
                            var point = new PointF(rectLine.Left, rectLine.Top);

                            if (piece.backColor != Color.Empty)
                            {
                                using (Brush brush = new SolidBrush(piece.backColor))
                                {
                                    g.FillRectangle(brush, point.X, piecePosY, piece.width * dpiX, line.lineHeight * dpiY);
                                }
                            }

                            using (Brush brush = new SolidBrush(piece.color))
                            {
                                g.DrawString(piece.Text, piece.font, brush, point, format);
                            }
                        }
                        else if (line.justify == (int)WPFormatter.Justify.rightAlign)
                        {
                            // Trailing spaces are dropped so they do not push right-aligned text
                            // away from the edge. A piece that is only whitespace draws nothing.
                            var ss = piece.Text.TrimEnd();

                            if (ss.Length != 0)
                            {
                                if (line.righttoleft != 0)
                                {
                                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                                }
                                if (piece.backColor != Color.Empty)
                                {
                                    using (Brush brush = new SolidBrush(piece.backColor))
                                    {
                                        g.FillRectangle(brush, rectLine.Left, piecePosY, piece.width * dpiX, line.lineHeight * dpiY);
                                    }
                                }


                                using (Brush brush = new SolidBrush(piece.color))
                                {
                                    g.DrawString(ss, piece.font, brush, rectLine, format);
                                }
                            }

                        }
                        else if (line.justify == (int)WPFormatter.Justify.center)
                        {
                            format.Alignment = StringAlignment.Center;
                            // trailing spaces at the end of the line don't 
                            // make sense for centered text.
                            // Render any non-whitespace and any whitespace that doesn't
                            // have a trailing linefeed.
                            var text = piece.Text.TrimEnd();

                            if (text.Length != 0)
                            {
                                // Replaces the shared format with a fresh one, so flags added for
                                // earlier pieces no longer apply from here on.
                                format = new StringFormat(StringFormat.GenericTypographic);
                                format.Alignment = StringAlignment.Near;
                                format.FormatFlags = 0;
                                if (line.righttoleft != 0)
                                {
                                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                                }
                                // Half the spare width in pixels centres the line. For example, a
                                // 300-pixel rectangle with 2 inches of content at 96 DPI gives
                                // (300 - 192) / 2 = 54.
                                float adjust = (rect.Width - line.contentWidth * dpiX) / 2;
                                rectLine.Width -= adjust;
                                rectLine.X += adjust;
                                if (piece.backColor != Color.Empty)
                                {
                                    using (Brush brush = new SolidBrush(piece.backColor))
                                    {
                                        g.FillRectangle(brush, rectLine.Left, piecePosY, piece.width * dpiX, line.lineHeight * dpiY);
                                    }
                                }
                                using (Brush brush = new SolidBrush(piece.color))
                                {
                                    g.DrawString(text, piece.font, brush, rectLine, format);
                                }
                            }
                        }

                        rectLine.Y = rectLine.Y - (line.baseLinePos - piece.yOffset) * dpiY;


                    }
                    else
                    {
                        // Draw Image
                        //the images may be offset
                        if (Parent != null && Parent.Pictures != null)
                        {
                            // The picture helper works in inches, so Y is converted back from
                            // pixels before the call and the returned offset is scaled to pixels
                            // again.
                            float y = Parent.Pictures.CalculateImageYOffset(piece.pictureIndex, rectLine.Y / g.DpiY + piece.yOffset, line.baseLinePos);
                            Parent.Pictures.Render(g, piece.pictureIndex, rectLine.X, y * g.DpiY);
                        }
                    }
                }
                // Advances by the full line height and stops once endOffset inches below the top
                // have been used.
                rectLine.Y = rectLine.Y + line.lineHeight * dpiY;
                if ((rectLine.Y - rect.Top) >= (endOffset * dpiY))
                    break;
            }

            if (isTrasformRequired)
                g.TextRenderingHint = originalHint;
        }

        

        /// <summary>
        /// Draws the lines onto a page canvas in inches, showing only the part of the content
        /// between startPos and endPos. rectLine.Y starts at pageOffset.Y - startPos, so lines
        /// before startPos fall above pageOffset.Y and are skipped. The first line that starts past
        /// endPos ends the loop.
        /// </summary>
        private void RenderContentToPage(IImagePersistenceService imageService, DrawCanvas page, PointF pageOffset, float docWidth, float startPos, float endPos)
        {
            // The cell background is painted over the whole bounds before any text.
            if (this.BackColor != Color.Empty)
            {
                page.BackColor = this.BackColor;
                page.FillRect((this.bounds));
            }

            if (this.m_lines == null)
                return;

            int count = m_lines.Count;
            if (count <= 0)
                return;

            RectangleF documentBounds = new RectangleF(pageOffset.X, pageOffset.Y, docWidth, endPos - startPos);
            RectangleF rectLine = RectangleF.Empty;
            rectLine.Y = pageOffset.Y - startPos;

            for (int i = 0; i < count; i++)
            {
                WPFormatter.LineDesc line = ((WPFormatter.LineDesc)m_lines[i]);

                // Check whether this line is unnecessary
                if (rectLine.Y + line.lineHeight < pageOffset.Y)
                {
                    // Move to next line
                    rectLine.Y += line.lineHeight;
                    continue;
                }

                // Check whether we've moved past the bounds of the target page
                if ((rectLine.Y - pageOffset.Y + startPos + 0.00001f) > endPos) // tolerance for floating point arithmetic
                {
                    // Get out!
                    break;
                }

                // Lowest Y on the page that this window may reach; piece heights are cut to it.
                float yLast = pageOffset.Y + endPos - startPos;
                float startingPos = 0;
                int pieceCount = line.GetPieceCount();

                for (int j = 0; j < pieceCount; j++)
                {
                    WPFormatter.LineDesc.TextPiece piece = line.GetPiece(j);
                    // The first piece's X works as the line's left indent and is taken out of the
                    // spare width for right and center alignment.
                    if (j == 0)
                    {
                        startingPos = piece.X;
                    }
                    rectLine.X = documentBounds.Left + piece.X;
                    rectLine.Width = documentBounds.Width - piece.X;
                    rectLine.Height = piece.fontHeightInch;
                    if (rectLine.Y + rectLine.Height > yLast)
                        rectLine.Height = yLast - rectLine.Y;

                    // Set Alignment Since each line was measured last time using Near Format

                    if (line.justify == (int)WPFormatter.Justify.rightAlign)
                    {

                        // If an indentation is specified it needs to be calculated and right indented from the average width
                        // otherwise left indentation will cause problems while printing.
                        float adjust = (documentBounds.Width - line.contentWidth - startingPos);
                        // For example, a 3-inch wide area with 2 inches of content and a first
                        // piece at 0.25 inch gives a 0.75-inch shift to the right, minus the right
                        // indent.
                        rectLine.X = rectLine.X + adjust;
                        rectLine.X -= line.rightIndent;
                        rectLine.Width -= adjust;

                    }

                    if (piece.pictureIndex == -1)
                    {
                        // Draw Text

                        rectLine.Y = rectLine.Y + line.baseLinePos - piece.yOffset;
                        // The piece takes the cell's background colour, overriding its own.
                        piece.backColor = this.BackColor;

                        if (piece.backColor != Color.Empty)
                        {
                            // Canvas colours are reassigned only when they change.
                            if (page.BackColor != piece.backColor)
                            {
                                page.BackColor = piece.backColor;
                            }
                            // The fill starts at the line top, undoing the baseline shift, and
                            // spans the piece width and the full line height.
                            page.FillRect(new RectangleF(rectLine.Left, rectLine.Y - (line.baseLinePos - piece.yOffset), piece.width, line.lineHeight));
                        }

                        // Pieces that are only whitespace get the background fill but no text.
                        if (piece.Text.TrimEnd().Length != 0)
                        {
                            if (page.ForeColor != piece.color)
                            {
                                page.ForeColor = piece.color;
                            }

                            // Left alignment is set explicitly only for lines that are neither
                            // right-aligned nor centered; for other lines the canvas keeps the
                            // alignment it already had.
                            if (line.justify != (int)WPFormatter.Justify.rightAlign && line.justify != (int)WPFormatter.Justify.center)
                            {
                                page.TextAlignment = GrapeCity.QuaveRen.Document.Section.TextAlignment.Left;
                            }

                            page.Font = piece.font;

                            // Direction is set for every drawn piece, so a right-to-left line does
                            // not carry over into the next one.
                            if (line.righttoleft != 0)
                            {
                                page.RightToLeft = true;
                            }
                            else
                            {
                                page.RightToLeft = false;
                            }

                            float adjust = 0f;
                            if (line.justify == (int)WPFormatter.Justify.center)
                            {
                                // Centering uses half of the spare width left after the content
                                // and the first piece's indent.
                                adjust = (documentBounds.Width - line.contentWidth - startingPos) / 2;
                            }

                            // Pieces that have a hyperlink use the DrawText overload that attaches
                            // the link target.
                            if (!String.IsNullOrEmpty(piece.hyperlink))
                            {
                                page.DrawText(new string[1] { piece.Text }, rectLine.Left + adjust, rectLine.Top, rectLine.Width, rectLine.Height, piece.hyperlink);
                            }
                            else
                            {
                                page.DrawText(new string[1] { piece.Text }, rectLine.Left + adjust, rectLine.Top, rectLine.Width, rectLine.Height);
                            }
                        }

                        // Undoes the baseline shift so later pieces of this line start from the
                        // line top.
                        rectLine.Y = rectLine.Y - (line.baseLinePos - piece.yOffset);
                    }
                    else
                    {
                        // Draw Image
                        //the images may be offset
                        float adjust = 0f;
                        if (line.justify == (int)WPFormatter.Justify.center)
                        {
                            // For pictures, the centering shift is half of the area width minus
                            // the content width.
                            adjust = (documentBounds.Width - line.contentWidth) / 2;
                        }
                        if (Parent != null && Parent.Pictures != null)
                        {
                            // Values here are already in inches, so, unlike the Graphics path, no
                            // DPI conversion is needed.
                            float y = Parent.Pictures.CalculateImageYOffset(piece.pictureIndex, rectLine.Y + piece.yOffset, line.baseLinePos);
                            Parent.Pictures.RenderToPage(page, piece.pictureIndex, rectLine.Left + adjust, y);
                        }
                    }
                }
                rectLine.Y = rectLine.Y + line.lineHeight;
            }
        }

        /// <summary>
        /// Builds a DrawCanvas over the page held in ctx.tag. It draws the content from the top of
        /// the cell down to ctx.endPos, then draws the border over the full bounds.
        /// </summary>
        public void RenderToPage(PagesRenderContext ctx)
        {
            GrapeCity.QuaveRen.Core.Document.Page page = (GrapeCity.QuaveRen.Core.Document.Page)ctx.tag;
            float pageStart = ctx.endPos;
            DrawCanvas drawCanvas = new DrawCanvas(DeviceInfo.Default, GdiTextLayoutService.Instance, GdiImagePersistenceService.Instance, page);

            RectangleF rectOut = this.GetContentBounds();
            float docWidth = m_contentBounds.Width;
            this.RenderContentToPage(GdiImagePersistenceService.Instance, drawCanvas, new PointF(rectOut.X, rectOut.Y), docWidth, 0, pageStart);

            var borderRect = this.bounds;
            // The border widths are scaled by 144 and passed in top, left, bottom, right order.
            drawCanvas.DrawBorder(this.Attributes.Border, borderRect, m_borderWidth.Top * 144
                , m_borderWidth.Left * 144, m_borderWidth.Bottom * 144, m_borderWidth.Right * 144);
        }
        /// <summary>
        /// Converts a length to inches. Inches and unknown unit types pass through unchanged, and
        /// Twips are divided by 1440, so 720 twips gives 0.5. Pixel is divided by the Graphics
        /// horizontal DPI, or passes through unchanged when no Graphics is given, as in every call
        /// in this file.
        /// </summary>
        internal static float CalculateValue(Graphics graphics, float val, UnitType unitType)
        {
            switch (unitType)
            {
                case UnitType.Inches:
                    {
                        return val;
                    }
                case UnitType.Pixel:
                    {
                        if (graphics == null)
                            return val;
                        return (val / graphics.DpiX);
                    }
                case UnitType.Twips:
                    {
                        return val / 1440; // 1440 twips in 1 inch
                    }
                default:
                    {
                        return val;
                    }
            }
        }
        /// <summary>
        /// Builds a text dump of each line's piece count, piece X positions, line height and
        /// baseline. It reads m_lines directly, so lines must have been assigned first.
        /// </summary>
        internal string DebugLines()
        {
            var sb = new System.Text.StringBuilder();
            int count = m_lines.Count;
            sb.AppendFormat("\r\nlineCount: " + count);
            for (int i = 0; i < count; i++)
            {
                WPFormatter.LineDesc line = ((WPFormatter.LineDesc)m_lines[i]);
                sb.AppendFormat("\r\nlinePieceCount: " + line.GetPieceCount());
                for (int j = 0; j < line.GetPieceCount(); j++)
                {
                    sb.AppendFormat("\r\npiece.X: " + line.GetPiece(j).X);
                }
                sb.AppendFormat("\r\nline lineHeight: {0} baselinepos: {1} ", line.lineHeight, line.baseLinePos);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the layout rectangle assigned through IInternalTableCell.Bounds, in inches,
        /// before border and padding are removed.
        /// </summary>
        internal RectangleF GetBounds()
        {
            return bounds;
        }

        #region Properties

        string ITableCell.TagName
        {
            get { return tagName; }
        }

        bool ITableCell.Visible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        private bool isVisible = true;

        internal bool HasNoWidthUnit
        {
            get { return hasNoWidthUnit; }
            set { hasNoWidthUnit = value; }
        }

        internal WPTable ChildTable
        {
            get { return childTable; }
            set { childTable = value; }
        }

        public TableCellAttributes Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        #endregion Properties


        #region Viewer Specific

        internal int CurrentPosition
        {
            get { return this.cp; }
            set { this.cp = value; }
        }

        internal int EndPosition
        {
            get { return this.endPos; }
            set { this.endPos = value; }
        }

        internal int Length
        {
            get { return this.len; }
            set
            {
                if (len == value)
                    return;

                this.len = EndPosition - CurrentPosition;
            }
        }

        /// <summary>
        /// All three start at -1. ShallowClone copies cp and endPos, and Clone copies all three.
        /// </summary>
        private int cp = -1;
        private int len = -1;
        private int endPos = -1;

        internal WPTableRow ParentRow
        {
            get { return m_parentRow; }
            set { m_parentRow = value; }
        }
        #endregion

        internal bool HasOwnPadding
        {
            get { return hasOwnPadding; }
            set { hasOwnPadding = value; }
        }

        internal TableCellInfo TableCellInfo
        {
            get { return m_tableCellInfo; }
            set { m_tableCellInfo = value; }
        }

        internal WPBorderWidth BorderWidth //in inches
        {
            get { return m_borderWidth; }
            set { m_borderWidth = value; }
        }

        public override string ToString()
        {
            return Attributes.Width.ToString();
        }
        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IInternalTableCell implementation

        /// <summary>
        /// Layout results, cached by SetMinSize and set by the table engine through the
        /// IInternalTableCell members.
        /// </summary>
        private float minWidth;
        private float maxWidth;
        private float height;

        private float actualWidth;
        private float actualHeight;

        float IInternalTableCell.ActualWidth
        {
            get { return actualWidth; }
            set { actualWidth = value; }
        }

        float IInternalTableCell.ActualHeight
        {
            get { return actualHeight; }
            set { actualHeight = value; }
        }

        float IInternalTableCell.MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        float IInternalTableCell.MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        /// <summary>
        /// Read-only here; only SetMinSize changes it.
        /// </summary>
        float IInternalTableCell.Height
        {
            get { return height; }
        }

        /// <summary>
        /// These Calculate methods ignore their arguments and return the values cached by
        /// SetMinSize, so they return 0 until SetMinSize has run.
        /// </summary>
        float IInternalTableCell.CalculateMinWidth(DeviceInfo info, bool noWrap)
        {
            return minWidth;
        }

        float IInternalTableCell.CalculateMaxWidth(DeviceInfo info, bool noWrap)
        {
            return maxWidth;
        }

        float IInternalTableCell.CalculateHeight(DeviceInfo info, float width)
        {
            return height;
        }

        /// <summary>
        /// Caches the measured content width as both min and max width. The height is the larger of
        /// the row height and the content height, plus the top and bottom borders. rowHeight is in
        /// twips and is ignored for HTML cells. For example, rowHeight 288 (0.2 inch), content 0.15
        /// inch high and 0.01-inch borders give 0.2 + 0.01 + 0.01 = 0.22. An empty size gives zero
        /// widths and only the row height, with no borders added.
        /// </summary>
        internal void SetMinSize(SizeF sizeInDpi, int rowHeight)
        {
            // The given size is used as inches without any conversion.
            SizeF sizeInInches = new SizeF(sizeInDpi.Width, sizeInDpi.Height);

            CalculateValue(null, this.Attributes.Width.Value, this.Attributes.Width.Type);

            float tableSpecifiedHeight = m_isHtmlCell ? 0 : (rowHeight / 1440f);

            // Test if we have a degenerate layout
            // If so, return without adding to min/max
            if (sizeInInches == SizeF.Empty)
            {
                minWidth = 0;
                maxWidth = 0;
                height = tableSpecifiedHeight;

                return;
            }

            float fwMin = sizeInInches.Width;
            if (tableSpecifiedHeight <= sizeInInches.Height)
                tableSpecifiedHeight = sizeInInches.Height;

            minWidth = fwMin;
            maxWidth = fwMin;

            //Add the borders to height

            // Top

            float border = this.m_borderWidth.Top;
            // Negative border widths are not added to the height.
            if (border >= 0)
                tableSpecifiedHeight += border;

            // Bottom

            border = this.m_borderWidth.Bottom;
            if (border >= 0)
                tableSpecifiedHeight += border;

            height = tableSpecifiedHeight;
        }

        /// <summary>
        /// Clears the values the table engine assigns during layout and sets the starting row and
        /// column back to -1, as at construction. Min width, max width and height stay until the
        /// next SetMinSize.
        /// </summary>
        void IInternalTableCell.ResetLayoutData()
        {
            bounds = RectangleF.Empty;
            startingColumn = -1;
            startingRow = -1;
            cellSpacing = SizeF.Empty;
            actualHeight = 0;
            actualWidth = 0;
        }

        /// <summary>
        /// Both interfaces expose the same bounds field; only the internal interface can set it.
        /// </summary>
        RectangleF ITableCell.Bounds
        {
            get { return this.bounds; }
        }

        RectangleF IInternalTableCell.Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        SizeF IInternalTableCell.CellSpacing
        {
            get { return cellSpacing; }
            set { cellSpacing = value; }
        }

        ICellSite IInternalTableCell.Site
        {
            get { return site; }
            set { site = value; }
        }

        int IInternalTableCell.StartingColumn
        {
            get { return startingColumn; }
            set { startingColumn = value; }
        }

        int IInternalTableCell.StartingRow
        {
            get { return startingRow; }
            set { startingRow = value; }
        }

        /// <summary>
        /// Orders cells by starting column, so a cell at column 1 compared with one at column 3
        /// gives -2. The casts throw if obj is not an ITableCell that also implements
        /// IInternalTableCell.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            var cell = (ITableCell)obj;
            return startingColumn - ((IInternalTableCell)cell).StartingColumn;
        }

        /// <summary>
        /// Set by GetContentBounds; it stays empty until then.
        /// </summary>
        private RectangleF m_contentBounds;
        private SizeF cellSpacing;
        private RectangleF bounds;
        private ArrayList m_lines;
        private ICellSite site;
        private int startingColumn = -1;
        private int startingRow = -1;

        #region Serialization


        /// <summary>
        /// Binary and XML persistence do nothing for this cell, and the XML methods simply return
        /// true.
        /// </summary>
        void IInternalTableCell.Save(System.IO.BinaryWriter writer, short fileVersion)
        {
        }

        void IInternalTableCell.Load(System.IO.BinaryReader reader, short fileVersion, IImagePersistenceService imageService)
        {
        }

        /// <summary>
        /// Load ReadXml
        /// </summary>
        /// <param name="cellNode">xml node</param>
        /// <returns>return result</returns>
        bool IInternalTableCell.ReadXml(XmlNode cellNode)
        {
            return true;
        }

        /// <summary>
        /// Save XML
        /// </summary>
        /// <param name="cellNode">xml node</param>
        /// <returns>write result</returns>
        bool IInternalTableCell.WriteXml(XmlElement cellNode)
        {
            return true;
        }
        #endregion
        #endregion
        #region ITableCell Members

        /// <summary>
        /// Deep-copies TableCellInfo and the child table, and copies the lines list so each cell
        /// can change its own list. The attributes object and Parent are shared. Bounds, sizes and
        /// spacing are copied, but startingRow, startingColumn and site keep their constructor
        /// defaults.
        /// </summary>
        ITableCell ITableCell.Clone()
        {
            var tableCell = new WPTableCell(m_isHtmlCell);
            tableCell.m_tableCellInfo = this.m_tableCellInfo.Clone() as TableCellInfo;
            tableCell.BorderWidth = this.BorderWidth;
            tableCell.cp = this.cp;
            tableCell.endPos = this.endPos;
            tableCell.Parent = this.Parent;
            tableCell.backColor = this.backColor;
            tableCell.bounds = this.bounds;
            tableCell.actualWidth = this.actualWidth;
            tableCell.actualHeight = this.actualHeight;
            tableCell.attributes = this.attributes;
            tableCell.cellSpacing = this.cellSpacing;
            tableCell.foreColor = this.foreColor;
            tableCell.height = this.height;
            tableCell.len = this.len;
            tableCell.maxWidth = this.maxWidth;
            tableCell.minWidth = this.minWidth;
            tableCell.isVisible = this.isVisible;
            tableCell.hasOwnPadding = this.hasOwnPadding;
            if (this.childTable != null)
            {
                tableCell.childTable = childTable.Clone() as WPTable;
            }
            tableCell.hasNoWidthUnit = this.hasNoWidthUnit;
            // Reading Lines on the source creates an empty list if it had none, so the copy never
            // gets null.
            tableCell.Lines = new ArrayList(this.Lines);
            return tableCell;
        }


        /// <summary>
        /// Copies only identity and appearance: TableCellInfo and attributes are shared, while
        /// lines, bounds, sizes and layout positions start from constructor defaults. The
        /// constructor's padding setup goes to a separate attributes object, which the initializer
        /// then replaces.
        /// </summary>
        IInternalTableCell IInternalTableCell.ShallowClone()
        {
            return new WPTableCell(m_isHtmlCell)
            {
                TableCellInfo = TableCellInfo,
                attributes = attributes,
                BorderWidth = BorderWidth,
                cp = cp,
                endPos = endPos,
                Parent = Parent,
                BackColor = BackColor
            };
        }
        #endregion
    }
}
