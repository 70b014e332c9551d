/*
 * Holds one table cell's layout state and draws it: border widths, padding, colours, a list of
 * laid-out text lines, and the geometry that table layout writes through IInternalTableCell.
 * SetMinSize fixes the stored minimum width, maximum width and height, and the Calculate* members
 * just return those stored values, so SetMinSize has to run before table layout asks for sizes.
 * Table layout then sets bounds, and RenderToPage insets those bounds by border and padding. It
 * paints the background and the lines onto a DrawCanvas over the page, then draws the border last.
 * Clone and ShallowClone copy different subsets of this state, and ResetLayoutData clears only the
 * geometry.
 */
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using ds = GrapeCity.QuaveRen.Document.Section;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.Drawing;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Win.Internal
{
    /// <summary>
    /// CompareTo orders cells by starting column, so sorting a row puts its cells left to right;
    /// for example, columns 3 and 1 give 2, which puts the first cell after the second.
    /// </summary>
    internal class ReportTableCell : ITableCell, IDisposable, IInternalTableCell, IComparable
    {
        /// <summary>
        /// These are compared against line.justify by both renderers; any other value takes the
        /// left-aligned (Near) path.
        /// </summary>
        private const int JustifyCenter = 1;
        private const int JustifyFull = 2;

        /// <summary>
        /// Per-side border widths; negative sides add nothing in SetMinSize and GetContentBounds,
        /// and RenderToPage scales them by 144 before passing them to DrawBorder.
        /// </summary>
        private BorderWidths m_borderWidth;
        private SplitTableRow m_parentRow;
        private ReportTable childTable;
        private CellProperties m_tableCellInfo;
        private readonly bool m_isHtmlCell;
        /// <summary>
        /// Text positions start at -1 until a caller sets them; both clone methods copy cp and
        /// endPos.
        /// </summary>
        private int cp = -1;
        private int len = -1;
        private int endPos = -1;
        private bool hasOwnPadding;
        /// <summary>
        /// The White initialiser is replaced with Color.Empty in the constructor, so a new cell
        /// paints no background until BackColor is set.
        /// </summary>
        private Color backColor = Color.White;
        private Color foreColor = Color.Black;
        private bool hasNoWidthUnit;
        internal bool ShouldUpdateBorder = true;
        /// <summary>
        /// Supplies the Pictures collection for pieces that carry a picture index; when Parent or
        /// its Pictures is null, image pieces are skipped while drawing.
        /// </summary>
        internal RichTextDocument Parent;
        private TableCellAttributes attributes = new TableCellAttributes();
        private readonly string tagName = "TD";
        /// <summary>
        /// Starting column and row stay -1 until table layout assigns them, and ResetLayoutData
        /// puts them back to -1; CompareTo relies on these values.
        /// </summary>
        private int startingColumn = -1;
        private int startingRow = -1;
        private bool isVisible = true;

        /// <summary>
        /// Every cell starts with point-unit padding, no border and an empty back colour; only the
        /// padding value depends on whether the cell is an HTML cell.
        /// </summary>
        internal ReportTableCell(bool isHtmlCell)
        {
            m_isHtmlCell = isHtmlCell;
            m_tableCellInfo = new CellProperties();
            m_borderWidth = new BorderWidths();
            m_contentBounds = RectangleF.Empty;
            m_lines = new ArrayList();
            Attributes.Padding.SameAsWholeTable = false;
            attributes.Border = new Border();
            attributes.Border.Style = BorderLineStyle.None;
            backColor = Color.Empty;
            Attributes.Padding.Type = UnitType.Pt;

            // The two branches store different padding values; m_isHtmlCell also decides later
            // whether SetMinSize uses a row-height floor and whether GetContentlayoutWidth
            // multiplies by ColSpan.
            if (!m_isHtmlCell)
            {
                Attributes.Padding.Value = -1.1f;
            }
            else
            {
                Attributes.Padding.Value = 0.002f;
                Attributes.Padding.SameAsWholeTable = false;
            }
        }

        /// <summary>
        /// Builds a non-HTML cell; ShallowClone uses it, so a shallow clone is always non-HTML
        /// whatever the source was.
        /// </summary>
        internal ReportTableCell()
            : this(false)
        {
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        internal bool HasNoWidthUnit
        {
            get { return hasNoWidthUnit; }
            set { hasNoWidthUnit = value; }
        }

        internal ReportTable ChildTable
        {
            get { return childTable; }
            set { childTable = value; }
        }

        internal SplitTableRow ParentRow
        {
            get { return m_parentRow; }
            set { m_parentRow = value; }
        }

        internal CellProperties TableCellInfo
        {
            get { return m_tableCellInfo; }
            set { m_tableCellInfo = value; }
        }

        internal BorderWidths BorderWidth
        {
            get { return m_borderWidth; }
            set { m_borderWidth = value; }
        }

        internal int CurrentPosition
        {
            get { return cp; }
            set { cp = value; }
        }

        internal int EndPosition
        {
            get { return endPos; }
            set { endPos = value; }
        }

        internal int Length
        {
            get
            {
                return len;
            }
            set
            {
                if (len == value)
                    return;
                len = EndPosition - CurrentPosition;
            }
        }

        internal bool HasOwnPadding
        {
            get { return hasOwnPadding; }
            set { hasOwnPadding = value; }
        }

        /// <summary>
        /// Returns the width attribute as text, so a debugger shows a cell by its width.
        /// </summary>
        public override string ToString()
        {
            return Attributes.Width.ToString();
        }

        public Color BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
            }
        }

        public Color ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                foreColor = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region IInternalTableCell Members

        /// <summary>
        /// The actual width and height are written by table layout through the interface, and
        /// ResetLayoutData zeroes both.
        /// </summary>
        private float actualWidth;
        float IInternalTableCell.ActualWidth
        {
            get { return actualWidth; }
            set { actualWidth = value; }
        }

        private float actualHeight;
        float IInternalTableCell.ActualHeight
        {
            get { return actualHeight; }
            set { actualHeight = value; }
        }

        private float minWidth;
        float IInternalTableCell.MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        /// <summary>
        /// Ignores the device and the noWrap flag and returns whatever SetMinSize or the MinWidth
        /// setter last stored; a cell that never had SetMinSize called reports 0.
        /// </summary>
        float IInternalTableCell.CalculateMinWidth(DeviceInfo info, bool noWrap)
        {
            return minWidth;
        }

        private float maxWidth;
        float IInternalTableCell.MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        /// <summary>
        /// Like CalculateMinWidth, this returns the stored value; SetMinSize stores the same number
        /// in both, so the table sees a fixed-width cell.
        /// </summary>
        float IInternalTableCell.CalculateMaxWidth(DeviceInfo info, bool noWrap)
        {
            return maxWidth;
        }

        /// <summary>
        /// Height has no interface setter; only SetMinSize and Clone write this field.
        /// </summary>
        private float height;
        float IInternalTableCell.Height
        {
            get { return height; }
        }

        /// <summary>
        /// The width argument is ignored; the result is the height fixed by SetMinSize.
        /// </summary>
        float IInternalTableCell.CalculateHeight(DeviceInfo info, float width)
        {
            return height;
        }

        /// <summary>
        /// Outer cell rectangle shared by both Bounds properties, GetBounds, the background fill
        /// and the border; GetContentBounds derives the content area from it.
        /// </summary>
        private RectangleF bounds;
        RectangleF IInternalTableCell.Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        private SizeF cellSpacing;
        SizeF IInternalTableCell.CellSpacing
        {
            get { return cellSpacing; }
            set { cellSpacing = value; }
        }

        private ICellSite site;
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
        /// Clears only layout geometry; minWidth, maxWidth, height and the lines survive, so stored
        /// sizes stay valid across layout passes.
        /// </summary>
        void IInternalTableCell.ResetLayoutData()
        {
            bounds = RectangleF.Empty;
            cellSpacing = SizeF.Empty;
            startingColumn = -1;
            startingRow = -1;
            actualWidth = 0F;
            actualHeight = 0F;
        }

        /// <summary>
        /// Casts the argument to IInternalTableCell, so an object of any other type throws;
        /// unassigned cells (-1) sort before column 0.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            return startingColumn - ((IInternalTableCell)obj).StartingColumn;
        }

        void IInternalTableCell.Save(BinaryWriter writer, short fileVersion)
        {
            return;
        }

        void IInternalTableCell.Load(BinaryReader reader, short fileVersion, IImageConverterService imageConverterService)
        {
            return;
        }

        bool IInternalTableCell.ReadXml(System.Xml.XmlNode cellNode)
        {
            return true;
        }

        bool IInternalTableCell.WriteXml(System.Xml.XmlElement cellNode)
        {
            return true;
        }

        #endregion IInternalTableCell Members

        #region ITableCell Members

        /// <summary>
        /// Read-only view of the same bounds field that IInternalTableCell.Bounds sets.
        /// </summary>
        RectangleF ITableCell.Bounds
        {
            get { return bounds; }
        }

        public TableCellAttributes Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        /// <summary>
        /// Always "TD", whether or not the cell is an HTML cell.
        /// </summary>
        string ITableCell.TagName
        {
            get { return tagName; }
        }

        bool ITableCell.Visible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// Shares TableCellInfo and Attributes with the source and copies positions, parent and
        /// back colour. Sizes, geometry, lines, child table, fore colour and visibility start at
        /// constructor defaults.
        /// </summary>
        IInternalTableCell IInternalTableCell.ShallowClone()
        {
            return new ReportTableCell { TableCellInfo = this.TableCellInfo, attributes = this.attributes, BorderWidth = this.BorderWidth, cp = this.cp, endPos = this.endPos, Parent = this.Parent, BackColor = this.BackColor };
        }

        /// <summary>
        /// Clones CellProperties and any child table through their own Clone methods but shares the
        /// Attributes object. It keeps the HTML flag and copies sizes and geometry; starting
        /// column, starting row and site keep their defaults.
        /// </summary>
        ITableCell ITableCell.Clone()
        {
            ReportTableCell clone = new ReportTableCell(m_isHtmlCell);
            clone.m_tableCellInfo = m_tableCellInfo.Clone() as CellProperties;
            clone.BorderWidth = BorderWidth;
            clone.cp = cp;
            clone.endPos = endPos;
            clone.Parent = Parent;
            clone.backColor = backColor;
            clone.bounds = bounds;
            clone.actualWidth = actualWidth;
            clone.actualHeight = actualHeight;
            clone.attributes = attributes;
            clone.cellSpacing = cellSpacing;
            clone.foreColor = foreColor;
            clone.height = height;
            clone.len = len;
            clone.maxWidth = maxWidth;
            clone.minWidth = minWidth;
            clone.isVisible = isVisible;
            clone.hasOwnPadding = hasOwnPadding;
            if (childTable != null)
                clone.childTable = childTable.Clone() as ReportTable;
            clone.hasNoWidthUnit = hasNoWidthUnit;
            // A new ArrayList holds the same line objects, so adding or removing lines on the
            // clone leaves the source's list unchanged.
            clone.Lines = new ArrayList(Lines);

            return clone;
        }

        /// <summary>
        /// Stores minimum and maximum width equal to the constraint width, and a height built from
        /// the larger of the row-height floor and the constraint height, plus the top and bottom
        /// borders.
        /// </summary>
        internal void SetMinSize(SizeF sizeInDpi, int rowHeight)
        {
            float constraintWidth = sizeInDpi.Width;
            float constraintHeight = sizeInDpi.Height;

            float cx = CalculateValue(null, Attributes.Width.Value, Attributes.Width.Type);

            // Non-HTML cells use rowHeight / 1440 as a height floor; for example, rowHeight 720
            // gives 0.5. HTML cells have no floor.
            float cy = m_isHtmlCell ? 0 : rowHeight / 1440f;

            float w, h = cy;

            SizeF constraint = new SizeF(constraintWidth, constraintHeight);
            // A zero width and zero height constraint sets both widths to 0 and the height to the
            // floor alone, with no border added.
            if (constraint == SizeF.Empty)
            {
                minWidth = 0f;
                maxWidth = 0f;
                height = h;
                return;
            }

            w = constraint.Width;
            // The constraint height only raises h; with a floor of 0.5 and a constraint of 0.3, h
            // stays 0.5.
            if (h <= constraint.Height)
                h = constraint.Height;

            minWidth = w;
            maxWidth = w;

            // Only non-negative border widths count; with 0.5 and top and bottom borders of 0.01
            // each, height becomes 0.52.
            float bw = this.m_borderWidth.Top;
            if (bw >= 0f) h += bw;
            bw = this.m_borderWidth.Bottom;
            if (bw >= 0f) h += bw;

            height = h;
        }

        /// <summary>
        /// Insets bounds first by the border widths and then by the padding, and caches the result
        /// in m_contentBounds, which RenderToPage reads for the content width.
        /// </summary>
        private RectangleF GetContentBounds()
        {
            RectangleF outerBounds = bounds;
            float x = 0f;

            float left = m_borderWidth.Left;
            // The left border is added when it is at least zero, and the other sides when they are
            // above zero; both tests give the same result for a zero width.
            if (left >= 0f) x += left;

            float right = m_borderWidth.Right <= 0 ? 0 : m_borderWidth.Right;

            float top = m_borderWidth.Top <= 0 ? 0 : m_borderWidth.Top;

            float bottom = m_borderWidth.Bottom <= 0 ? 0 : m_borderWidth.Bottom;

            outerBounds = ReportTable.OffSet(outerBounds, x, right, top, bottom);

            // Contents are drawn inside Padding area
            // instead of Cell area.
            left = CalculateValue(null, attributes.Padding.Left.Value, attributes.Padding.Left.Type);
            // Padding is converted with a null Graphics, so pixel padding passes through unscaled
            // and CalculateValue's unit rules apply.
            right = CalculateValue(null, attributes.Padding.Right.Value, attributes.Padding.Right.Type);
            top = CalculateValue(null, attributes.Padding.Top.Value, attributes.Padding.Top.Type);
            bottom = CalculateValue(null, attributes.Padding.Bottom.Value, attributes.Padding.Bottom.Type);

            outerBounds = ReportTable.OffSet(outerBounds, left, right, top, bottom);

            m_contentBounds = outerBounds;

            // If the inset leaves an empty rectangle, the outer bounds are returned instead, but
            // the cached field keeps the empty value.
            if (m_contentBounds != RectangleF.Empty)
                return m_contentBounds;
            return bounds;
        }

        /// <summary>
        /// Computes the width available for text: the width attribute, times ColSpan for non-HTML
        /// cells, minus left and right padding and the left and right borders. For example, 100
        /// with ColSpan 2 gives 200, minus padding 5+5 gives 190, minus borders 1+1 gives 188.
        /// </summary>
        internal float GetContentlayoutWidth(float docWidth, bool isDesigntime)
        {
            float width = CalculateValue(null, Attributes.Width.Value, Attributes.Width.Type);

            // A zero or negative width attribute returns 0 straight away, before padding or
            // borders are subtracted.
            if (width <= 0)
                return 0f;

            if (!m_isHtmlCell)
                width *= Attributes.ColSpan;

            width -= CalculateValue(null, (Attributes.Padding.Left.Value + Attributes.Padding.Right.Value), Attributes.Padding.Type);

            width -= CalculateValue(null, BorderWidth.Left + BorderWidth.Right, UnitType.Pt);

            // Large padding or borders can push the result below zero; it is clamped to 0.
            if (width <= 0)
                width = 0f;

            return width;
        }

        private ArrayList m_lines;

        /// <summary>
        /// The getter creates an empty list on first read, but both renderers read m_lines directly
        /// and draw no text when it is null or empty.
        /// </summary>
        internal ArrayList Lines
        {
            get
            {
                if (m_lines == null)
                    m_lines = new ArrayList();
                return m_lines;
            }
            set { m_lines = value; }
        }

        private RectangleF m_contentBounds;

        /// <summary>
        /// Multiplies outRect and piece coordinates by the Graphics DPI, so they are taken as
        /// inches and converted to device units. Each line's pieces are drawn from the line top,
        /// and drawing stops past the rectangle bottom or after endOffset inches of lines.
        /// </summary>
        private void RenderToGraphics(Graphics g, RectangleF outRect, float startOffset, float endOffset)
        {
            if (m_lines == null)
                return;

            int lineCount = m_lines.Count;
            if (lineCount <= 0)
                return;

            float dpiX = g.DpiX;
            float dpiY = g.DpiY;

            float x = outRect.Left * dpiX;
            float y = outRect.Top * dpiY;
            float width = outRect.Width * dpiX;
            float height = outRect.Height * dpiY;

            RectangleF _cellRectF = new RectangleF(x, y, width, height);

            bool isTextRenderingHintChanged = false;
            System.Drawing.Text.TextRenderingHint oldTextRenderingHint = g.TextRenderingHint;

            // Single-bit and system-default text hints are swapped for ClearTypeGridFit for this
            // method and restored after the loop.
            switch (oldTextRenderingHint)
            {
                case System.Drawing.Text.TextRenderingHint.SingleBitPerPixel:
                case System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit:
                case System.Drawing.Text.TextRenderingHint.SystemDefault:
                    isTextRenderingHintChanged = true;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    break;
            }

            RectangleF rectText = RectangleF.Empty;
            rectText.Y = _cellRectF.Top;

            // One StringFormat serves every piece, so flags OR-ed in for one piece stay set for
            // later pieces until the centred branch replaces sf.
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            sf.FormatFlags = 0;

            for (int i = 0; i < lineCount; i++)
            {
                LayoutEngine.LayoutLine line = (LayoutEngine.LayoutLine)m_lines[i];

                // The line loop stops once the running line top has passed the bottom of the
                // output rectangle.
                float bounds_bottom = (outRect.Bottom) * dpiY;

                if (rectText.Y > bounds_bottom)
                    break;

                int pieceCount = line.GetPieceCount();

                for (int j = 0; j < pieceCount; j++)
                {
                    LayoutEngine.LayoutLine.LinePiece piece = line.GetPiece(j);

                    // Piece X is relative to the cell's left edge, so the rectangle narrows by the
                    // same amount it moves right.
                    rectText.X = _cellRectF.Left + piece.X * dpiX;
                    rectText.Width = _cellRectF.Width - piece.X * dpiX;

                    rectText.Height = piece.fontHeightInch * dpiY;

                    // Clips the last visible piece so its rectangle ends at the output bottom.
                    if (rectText.Y + rectText.Height > bounds_bottom)
                        rectText.Height = bounds_bottom - rectText.Y;

                    // In full justification the last piece is right-aligned without wrapping;
                    // earlier pieces move right by the unused line width and back by the line's
                    // right indent.
                    if (line.justify == JustifyFull)
                    {
                        if (j == pieceCount - 1)
                        {
                            sf.Alignment = StringAlignment.Far;
                            sf.FormatFlags |= StringFormatFlags.NoWrap;
                        }
                        else
                        {
                            sf.Alignment = StringAlignment.Near;
                            // note the rectangle must be adjust to exclude the letter indent of the next piece
                            float addWidth = (outRect.Width - line.contentWidth) * dpiY;
                            rectText.X += addWidth;
                            rectText.Width -= addWidth;
                            rectText.X -= line.rightIndent;
                        }
                    }

                    if (line.righttoleft != 0)
                    {
                        sf.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
                    }

                    // A picture index of -1 marks a text piece; any other index draws an image
                    // from Parent.Pictures.
                    if (piece.pictureIndex == -1)
                    {
                        float yPos = rectText.Y;
                        // Moves down to this piece's baseline offset; the matching subtraction
                        // after drawing returns to the line top for the next piece.
                        rectText.Y += (line.baseLinePos - piece.yOffset) * dpiY;

                        // Left-aligned text is drawn at a point, so the clipped rectangle height
                        // has no effect; the background fill spans the piece width and the full
                        // line height from the line top.
                        if (line.justify != JustifyCenter && line.justify != JustifyFull)
                        {
                            sf.Alignment = StringAlignment.Near;

                            PointF ptStart = new PointF(rectText.Left, rectText.Top);

                            if (piece.backColor != Color.Empty)
                            {
                                using (var bs = new SolidBrush(piece.backColor))
                                {
                                    g.FillRectangle(bs, ptStart.X, yPos, piece.width * dpiX,
                                        line.lineHeight * dpiY);
                                }
                            }

                            using (var b = new SolidBrush(piece.color))
                            {
                                g.DrawString(piece.Text, piece.font, b, ptStart, sf);
                            }
                        }
                        else if (line.justify == JustifyFull)
                        {
                            // Trailing whitespace is dropped, and a piece that is only whitespace
                            // draws neither background nor text.
                            string s2 = piece.Text.TrimEnd();
                            if (s2.Length != 0)
                            {
                                if (line.righttoleft != 0)
                                {
                                    sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                                }

                                if (piece.backColor != Color.Empty)
                                {
                                    using (var bs = new System.Drawing.SolidBrush(piece.backColor))
                                    {
                                        g.FillRectangle(bs, rectText.Left, yPos, piece.width * dpiX,
                                            line.lineHeight * dpiY);
                                    }
                                }

                                using (var b = new SolidBrush(piece.color))
                                {
                                    g.DrawString(s2, piece.font, b, rectText, sf);
                                }
                            }
                        }
                        else if (line.justify == JustifyCenter)
                        {
                            sf.Alignment = StringAlignment.Center;
                            string s2 = piece.Text.TrimEnd();

                            if (s2.Length != 0)
                            {
                                // A fresh Near format replaces sf, so the Center alignment set
                                // just above is discarded; centring comes from shifting the
                                // rectangle instead.
                                sf = new StringFormat(StringFormat.GenericTypographic);
                                sf.Alignment = StringAlignment.Near;
                                sf.FormatFlags = 0;

                                if (line.righttoleft != 0)
                                {
                                    sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                                }

                                // Half the free width in device units; for example, a 400-pixel
                                // cell with 300 pixels of content shifts the text by 50.
                                float cp = (_cellRectF.Width - (line.contentWidth * dpiX)) / 2;

                                rectText.Width -= cp;
                                rectText.X += cp;

                                if (piece.backColor != Color.Empty)
                                {
                                    using (var bs = new SolidBrush(piece.backColor))
                                    {
                                        g.FillRectangle(bs, rectText.Left, yPos, piece.width * dpiX,
                                            line.lineHeight * dpiY);
                                    }
                                }

                                using (var b = new SolidBrush(piece.color))
                                {
                                    g.DrawString(s2, piece.font, b, rectText, sf);
                                }
                            }
                        }

                        rectText.Y -= (line.baseLinePos - piece.yOffset) * dpiY;
                    }
                    else if (this.Parent != null && this.Parent.Pictures != null)
                    {
                        // The image position is worked out in inches (pixel Y divided by DPI, plus
                        // the piece offset) and then converted back to device units for Render.
                        float yOffset = this.Parent.Pictures.CalculateImageYOffset(piece.pictureIndex,
                            rectText.Y / g.DpiY + piece.yOffset, line.baseLinePos);

                        this.Parent.Pictures.Render(g, piece.pictureIndex, rectText.X, yOffset * g.DpiY);

                    }
                }

                // Advances by the full line height after all pieces, then stops once the drawn
                // height reaches endOffset.
                rectText.Y += line.lineHeight * dpiY;

                if (rectText.Y - _cellRectF.Top >= endOffset * dpiY)
                    break;
            }

            if (isTextRenderingHintChanged)
            {
                g.TextRenderingHint = oldTextRenderingHint;
            }
        }

        /// <summary>
        /// Draws the lines on the canvas in unscaled canvas units. The text origin is pageOffset.Y
        /// minus startPos, so content above startPos falls above pageOffset and is skipped, and
        /// lines whose top is past endPos are not drawn.
        /// </summary>
        private void RenderContentToPage(ds.DrawCanvas page, PointF pageOffset, float docWidth, float startPos, float endPos)
        {
            Color old_bkColor = page.BackColor;

            // Background color should be applied to the whole cell area including padding
            if (BackColor != Color.Empty)
            {
                page.BackColor = BackColor;
                page.FillRect(bounds);
            }

            // On either early return, the back colour changed by the fill is restored before
            // leaving.
            if (m_lines == null)
            {
                if (page.BackColor != old_bkColor)
                    page.BackColor = old_bkColor;
                return;
            }

            int lineCount = m_lines.Count;

            if (lineCount <= 0)
            {
                if (page.BackColor != old_bkColor)
                    page.BackColor = old_bkColor;

                return;
            }

            // Saves the canvas state that the piece loop changes; each value is written back at
            // the end only if it differs.
            Color old_foreColor = page.ForeColor;
            var old_align = page.TextAlignment;
            bool oldR2L = page.RightToLeft;
            var old_font = page.Font;

            RectangleF docRectF = new RectangleF(pageOffset.X, pageOffset.Y, docWidth,
                    endPos - startPos);
            RectangleF rectText = RectangleF.Empty;
            rectText.Y = pageOffset.Y - startPos;

            for (int i = 0; i < lineCount; i++)
            {
                LayoutEngine.LayoutLine line = (LayoutEngine.LayoutLine)m_lines[i];

                // Lines whose bottom lies above the window top are only counted, not drawn.
                if (rectText.Y + line.lineHeight < pageOffset.Y)
                {
                    rectText.Y += line.lineHeight;
                    continue;
                }

                // Stops at the first line whose top, measured from the content start, reaches
                // endPos; the 1e-5 tolerance excludes a line that begins at endPos but lands a
                // hair below it through rounding.
                if (rectText.Y - pageOffset.Y + startPos + 1e-5f > endPos)
                    break;

                // Bottom of the window in page coordinates; piece heights are clipped to it.
                float docBottom = pageOffset.Y + endPos - startPos;

                float lineIndentX = 0;
                int pieceCount = line.GetPieceCount();
                for (int j = 0; j < pieceCount; j++)
                {
                    LayoutEngine.LayoutLine.LinePiece piece = line.GetPiece(j);
                    // The first piece's X serves as the line indent for the justified and centred
                    // offsets.
                    if (j == 0)
                        lineIndentX = piece.X;

                    rectText.X = docRectF.Left + piece.X;
                    rectText.Width = docRectF.Width - piece.X;
                    rectText.Height = piece.fontHeightInch;

                    if (rectText.Y + rectText.Height > docBottom)
                        rectText.Height = docBottom - rectText.Y;

                    if (line.justify == JustifyFull)
                    {
                        // note subtract line.indent which may not be 0 for line with
                        // un-displayable characters at the end of the line (such as l/F)
                        float justifiedLineIndentX = docRectF.Width - line.contentWidth - lineIndentX;
                        // The shift is width minus content width minus indent, then minus the
                        // right indent; for example, width 4, content 3 and indent 0.25 move the
                        // piece by 0.75.
                        rectText.X += justifiedLineIndentX;
                        rectText.X -= line.rightIndent;
                        rectText.Width -= justifiedLineIndentX;
                    }

                    if (piece.pictureIndex == -1)
                    {
                        rectText.Y += line.baseLinePos - piece.yOffset;

                        // Text pieces get the cell's back colour instead of their own, so the
                        // whole line area under the text is filled with the cell background.
                        piece.backColor = BackColor;
                        if (piece.backColor != Color.Empty)
                        {
                            if (page.BackColor != piece.backColor)
                                page.BackColor = piece.backColor;

                            page.FillRect(new RectangleF(rectText.Left, rectText.Y - (line.baseLinePos - piece.yOffset),
                                piece.width, line.lineHeight));
                        }

                        if (piece.Text.TrimEnd().Length != 0)
                        {
                            if (page.ForeColor != piece.color)
                                page.ForeColor = piece.color;

                            // Only left-aligned lines set the canvas alignment; justified and
                            // centred lines are positioned by their rectangle offsets.
                            if (line.justify != JustifyFull && line.justify != JustifyCenter)
                                page.TextAlignment = ds.TextAlignment.Left;

                            // Each piece's GDI font is converted to the section font type before
                            // drawing.
                            page.Font = GdiConversions.ToSection(piece.font);

                            if (line.righttoleft != 0)
                                page.RightToLeft = true;
                            else
                                page.RightToLeft = false;

                            float cp = 0;
                            // The centring offset is half of the width minus the content width
                            // minus the indent; for example, width 4, content 3 and indent 0 give
                            // 0.5.
                            if (line.justify == JustifyCenter)
                                cp = (docRectF.Width - line.contentWidth - lineIndentX) / 2f;

                            // Pieces with a hyperlink use the DrawText overload that takes the
                            // link; drawing is otherwise the same.
                            if (!string.IsNullOrEmpty(piece.hyperlink))
                            {
                                page.DrawText(new string[] { piece.Text }, rectText.Left + cp, rectText.Top, rectText.Width, rectText.Height, piece.hyperlink);
                            }
                            else
                                page.DrawText(new string[] { piece.Text }, rectText.Left + cp, rectText.Top, rectText.Width, rectText.Height);
                        }

                        rectText.Y -= line.baseLinePos - piece.yOffset;
                    }
                    else
                    {
                        // Image pieces centre on width minus content width only, without
                        // subtracting the indent, and use page-space Y directly.
                        float toPageLeft = 0;
                        if (line.justify == JustifyCenter)
                            toPageLeft = (docRectF.Width - line.contentWidth) / 2f;

                        if (this.Parent != null && this.Parent.Pictures != null)
                        {
                            float yOffset = this.Parent.Pictures.CalculateImageYOffset(piece.pictureIndex,
                                rectText.Y + piece.yOffset, line.baseLinePos);

                            this.Parent.Pictures.RenderToPage(page, piece.pictureIndex, rectText.Left + toPageLeft, yOffset);
                        }
                    }
                }

                rectText.Y += line.lineHeight;
            }

            // restore the state.
            if (page.Font != old_font)
                page.Font = old_font;

            if (page.RightToLeft != oldR2L)
                page.RightToLeft = oldR2L;

            if (page.TextAlignment != old_align)
                page.TextAlignment = old_align;

            if (page.ForeColor != old_foreColor)
                page.ForeColor = old_foreColor;

            if (page.BackColor != old_bkColor)
                page.BackColor = old_bkColor;
        }

        /// <summary>
        /// Expects ctx.tag to be a Page; the cast throws for anything else. Content bounds are
        /// computed before drawing because that call also fills the cached width. Content is drawn
        /// from position 0 to ctx.endPos, and the border is drawn last so it sits over the
        /// background and text.
        /// </summary>
        public void RenderToPage(TableRenderContext ctx)
        {
            Page page = (Page)ctx.tag;

            float contentStartPos = 0f;
            float contentEndPos = ctx.endPos;
            ds.DrawCanvas sectionCanvas = new ds.DrawCanvas(DeviceInfo.Default,
                GdiTextLayoutService.Instance, GdiImageConverterService.Instance, page);

            RectangleF Contentbounds = GetContentBounds();

            PointF sbOffset = new PointF(Contentbounds.X, Contentbounds.Y);
            float contentWidth = m_contentBounds.Width;

            RenderContentToPage(sectionCanvas, sbOffset, contentWidth, contentStartPos, contentEndPos);
            RectangleF pageCellBounds = bounds;

            sectionCanvas.DrawBorder(Attributes.Border, pageCellBounds, m_borderWidth.Top * 144f, m_borderWidth.Left * 144f, m_borderWidth.Bottom * 144f, m_borderWidth.Right * 144f);
        }        
        #endregion

        /// <summary>
        /// Point values and unknown units pass through unchanged, Pixel is divided by the Graphics
        /// horizontal DPI when a Graphics is given and returned unchanged otherwise, and Mm is
        /// divided by 1440. Every call in this class passes null.
        /// </summary>
        internal static float CalculateValue(Graphics graphics, float val, UnitType unitType)
        {
            switch (unitType)
            {
                case UnitType.Pt:
                    return val;
                case UnitType.Pixel:
                    if (graphics == null)
                        return val;
                    return val / graphics.DpiX;
                case UnitType.Mm:
                    return val / 1440;
                default:
                    return val;
            }
        }

        /// <summary>
        /// Dumps the line count, then each line's piece count, each piece's X, and the line's
        /// height and baseline position; it reads m_lines directly.
        /// </summary>
        internal string DebugLines()
        {
            StringBuilder sb = new StringBuilder();
            int lineCount = m_lines.Count;
            sb.AppendFormat("\r\nlineCount: " + lineCount);

            for (int i = 0; i < lineCount; ++i)
            {
                LayoutEngine.LayoutLine line = (LayoutEngine.LayoutLine)m_lines[i];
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
        /// Gives internal callers the outer bounds without casting to either interface.
        /// </summary>
        internal RectangleF GetBounds()
        {
            return bounds;
        }
    }
}
