/*
 * Paints a list control onto a Graphics object: background, an optional header pane with column
 * headers and sort marks, a focus box for an empty list, the visible rows with check boxes, images
 * and sub-items, and finally grid lines. OnPaint is the entry point and fixes the order, so later
 * layers cover earlier ones and grid lines end up on top of row fills. The drawing steps read
 * shared state from the attached ListRender: work area, viewport, top and left indexes, and the
 * enabled flag. ListRender must therefore be set before any painting method runs. Methods that
 * narrow the clip save g.Clip first and put it back before they return, so the next step sees the
 * caller's clip. Virtual members let a derived skin replace the theme, header, check box, image
 * and sub-item drawing.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Win.Views;
    using GrapeCity.Win.Views.Drawing;
    using GrapeCity.Win.Views.MVC;
    using Renders = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
    using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
    using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;

    /// <summary>
    /// Holds the drawing options for a list (visual styles and the focus rectangle) together with
    /// the render it paints for. ListSkinConverter handles conversion of this type in designers and
    /// property grids.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(ListSkinConverter))]
    internal class ListSkin
    {
        #region field

        /// <summary>
        /// The render whose geometry, indexes and data the drawing methods read. It is null after
        /// the parameterless constructor, and most drawing methods dereference it directly, so it
        /// has to be assigned before painting.
        /// </summary>
        private ListRender _listView;
        /// <summary>
        /// Defaults to true. When false, neither the empty-list focus box in DrawDecorations nor
        /// the focused-row box in DrawListItem is drawn.
        /// </summary>
        private bool _showFocusRectangle = true;
        /// <summary>
        /// Defaults to true, which makes Theme return a SystemTheme; false selects ClassicTheme
        /// instead.
        /// </summary>
        private bool _useVisualStyle = true;

        #endregion

        #region constructor

        /// <summary>
        /// Leaves ListRender null; the ListRender property must be set before any draw call.
        /// </summary>
        public ListSkin()
        {
        }

        /// <summary>
        /// Binds the skin to the render it will paint.
        /// </summary>
        internal ListSkin(ListRender listView)
        {
            this._listView = listView;
        }

        #endregion

        #region property

        internal bool UseVisualStyle
        {
            get { return this._useVisualStyle; }
            set { this._useVisualStyle = value; }
        }

        /// <summary>
        /// The setter only swaps the render reference; the next paint reads the new render's data
        /// and geometry.
        /// </summary>
        internal ListRender ListRender
        {
            get
            {
                return this._listView;
            }
            set
            {
                this._listView = value;
            }
        }

        /// <summary>
        /// Theme used for row check boxes; it returns Theme here. DrawCheckBox can still replace it
        /// with a standard theme or fall back to Theme.Default.
        /// </summary>
        internal virtual Theme CheckBoxTheme
        {
            get
            {
                return this.Theme;
            }
        }

        /// <summary>
        /// Builds a new theme object on every read, so each caller gets its own instance rather
        /// than a shared one.
        /// </summary>
        internal virtual Theme Theme
        {
            get
            {
                if (this.UseVisualStyle)
                    return new SystemTheme();
                else
                    return new ClassicTheme();
            }
        }

        /// <summary>
        /// Virtual so a derived skin can compute the focus rectangle setting instead of using the
        /// stored flag.
        /// </summary>
        internal virtual bool ShowFocusRectangle
        {
            get { return this._showFocusRectangle; }
            set { this._showFocusRectangle = value; }
        }
        #endregion

        #region method

        /// <summary>
        /// Uses Theme when it is non-null and supported on this system, otherwise Theme.Default;
        /// headers are always rendered with a downward direction. With the base Theme property each
        /// read makes a new object, and the one handed to the HeaderRender is the last one read.
        /// </summary>
        internal virtual HeaderRender GetHeaderRender(ComponentState state, ListHeader listHeader)
        {
            return new HeaderRender(this.Theme != null && this.Theme.IsSupported ? this.Theme : Theme.Default, state, HeaderDirection.Down);
        }

        /// <summary>
        /// Maps the header's mouse state to a ComponentState: hover over the body or over the
        /// splitter both give Hot, Pressed stays Pressed, and anything else is Normal. Two
        /// overrides are applied afterwards, in order: a non-clickable pressed header is shown as
        /// Hot, and a disabled list forces Disabled.
        /// </summary>
        private ComponentState GetColumnHearState(ListColumn listColumn)
        {
            ComponentState state;

            switch (listColumn.Header.State)
            {
                case HeaderState.Normal:
                    state = ComponentState.Normal;
                    break;
                case HeaderState.MouseHover:
                    state = ComponentState.Hot;
                    break;
                case HeaderState.MouseHoverSpliter:
                    state = ComponentState.Hot;
                    break;
                case HeaderState.Pressed:
                    state = ComponentState.Pressed;
                    break;
                default:
                    state = ComponentState.Normal;
                    break;
            }

            // A header that cannot be clicked never looks pushed; it keeps the hover look while
            // the mouse is down on it.
            if (state == ComponentState.Pressed && !listColumn.Header.Clickable)
            {
                state = ComponentState.Hot;
            }

            // Checked last so that Disabled wins over every mouse state.
            if (!this.ListRender.Enabled)
            {
                state = ComponentState.Disabled;
            }

            return state;
        }

        /// <summary>
        /// Draws one column header into bounds given in control coordinates: the themed frame, an
        /// optional gradient, then image and text, then the sort mark. The drawable area shrinks in
        /// stages (the frame's content area, capped at the header height, then minus the header
        /// margins). The method returns as soon as a stage leaves no positive width or height.
        /// </summary>
        protected virtual void DrawColumn(Graphics g, ListColumn listColumn, Rectangle bounds)
        {
            // Without ListData there is no header pane font, default column or image list to draw
            // with.
            if (listColumn == null || listColumn.ListData == null)
            {
                return;
            }

            ListHeaderPane listHeaderPane = listColumn.ListData.ListHeaderPane;

            // Skips all work when the header lies outside the current clip.
            if (!g.IsVisible(bounds))
                return;

            Rectangle bckBounds = bounds;
            int columnHeight = bounds.Height;
            // The viewport spans the render's width from x=0 at the header's height, so a header
            // scrolled completely outside the render is not drawn.
            Rectangle viewPort = new Rectangle(new Point(0, 0), new Size(this.ListRender.Size.Width, columnHeight));
            if (!viewPort.IntersectsWith(bounds))
                return;
            ComponentState state = this.GetColumnHearState(listColumn);
            HeaderRender headerRender = this.GetHeaderRender(state, listColumn.Header);
            // The frame is drawn only when it has a positive size, but the content bounds below
            // are computed either way.
            if (bounds.Width > 0 && bounds.Height > 0)
                headerRender.Draw(g, bounds);
            // Converts the frame bounds to the area inside the theme's border.
            bckBounds = headerRender.BoundsComponentToContent(bckBounds);
            // Keeps the content area no taller than the header row.
            if (bckBounds.Height > viewPort.Height)
            {
                bckBounds.Height = viewPort.Height;
            }

            if (bckBounds.Width <= 0 || bckBounds.Height <= 0)
                return;

            GradientEffect gradientEffect = listColumn.Header.GradientEffect;
            // A column without its own gradient inherits the default column's header gradient;
            // with neither, no gradient is drawn.
            if (gradientEffect == null)
            {
                gradientEffect = listColumn.ListData.DefaultColumn.Header.GradientEffect;
            }

            if (gradientEffect != null)
            {
                Rectangle bounds1 = bckBounds;
                GradientElement element = DrawingHelper.GetGradientElement(gradientEffect.Style, gradientEffect.Direction);
                CellType.Drawing.GradientRenderer gradientRenderer = new CellType.Drawing.GradientRenderer(element);
                gradientRenderer.FillRectangle(g, bounds1, gradientEffect.StartColor, gradientEffect.EndColor, Color.Empty);
            }

            Rectangle sortIndicatorRect = Rectangle.Empty;
            Rectangle measureRect = Rectangle.Empty;
            Rectangle bckRect = Rectangle.Empty;
            bckRect = bckBounds;
            // Applies the header margins on every side. For example, a 100x20 content area with a
            // margin of 4 on each side becomes 92x12, starting 4 pixels right of and 4 pixels
            // below the original corner.
            bckRect.Offset(listColumn.Header.Margin.Left, listColumn.Header.Margin.Top);
            bckRect.Width = bckRect.Width - listColumn.Header.Margin.Horizontal;
            bckRect.Height = bckRect.Height - listColumn.Header.Margin.Vertical;

            if (bckRect.Width <= 0 || bckRect.Height <= 0)
            {
                return;
            }

            // Header text is always a single unwrapped line with no hotkey underline; ellipsis and
            // the text effect follow the header's settings.
            TextFormat format = new TextFormat();
            format.AutoEllipsis = listColumn.Header.Ellipsis;
            format.Multiline = false;
            format.WordWrap = false;
            format.Effect = ConvertFrameworkType.ToFrameworkType(listColumn.Header.TextEffect);
            format.HotkeyPrefix = HotkeyPrefix.None;
            format.CompatibleRendering = false;

            // The header image may be an Image, an Icon, a byte array or an image-list index;
            // GetImage resolves each form or gives null.
            Image image = GetImage(listColumn.Header.Image, listColumn.ListData.ImageList);
            // A disabled list draws a grayed copy of the header image.
            if (!this.ListRender.Enabled && image != null)
            {
                image = ImageRender.GrayImage(image);
            }

            //Remove Tab Character and "\r\n"
            string givenHeaderText = listColumn.Header.Text;
            // Tabs and CRLF pairs are removed so the header stays on one line; a lone CR or LF is
            // left in the text.
            givenHeaderText = givenHeaderText.Replace("\t", "");
            givenHeaderText = givenHeaderText.Replace("\r\n", "");

            // When a sort mark is needed, the content area is split between the text-and-image run
            // and the mark, with DISTANCE_OF_TEXT_AND_MARK between them. measureRect receives the
            // text area and sortIndicatorRect the mark. A zero-size measureRect means no text is
            // drawn.
            if (listColumn.Header.NeedDrawSortIndicator)
            {
                Size sortIndicatorSize = new Size(ListHeader.SORT_ORDER_MARK_WIDTH, ListHeader.SORT_ORDER_MARK_HEIGHT);
                Size stringSize = Size.Empty;
                Size dd = Size.Empty;

                // With neither an image nor text, the mark simply sits at the content area's
                // top-left corner and the text area stays empty.
                if (image != null || givenHeaderText.Length > 0)
                {
                    // Text is measured against the width left after reserving the gap and the
                    // mark, so the measured run already tries to fit beside the mark.
                    int width = bckRect.Size.Width - ListHeader.DISTANCE_OF_TEXT_AND_MARK - ListHeader.SORT_ORDER_MARK_WIDTH;
                    dd = new Size(width, bckRect.Size.Height);

                    stringSize = ImageTextRender.Measure(dd, image, givenHeaderText, listHeaderPane.Font, format, ConvertFrameworkType.ToFrameworkType(listColumn.Header.TextAttachAlignment), listColumn.Header.ImageTextSpace);

                    // Mark on the left. If text, gap and mark all fit, the mark comes first and
                    // the text follows at its measured width. If only the gap and mark fit, the
                    // text gets whatever width is left. The remaining cases drop the text, and the
                    // last one shrinks the mark to the content width and at most the mark height.
                    if (listColumn.Header.SortIndicatorAlignment == System.Windows.Forms.LeftRightAlignment.Left)
                    {
                        if (stringSize.Width + ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH <= bckRect.Width)
                        {
                            sortIndicatorRect = new Rectangle(bckRect.Location, sortIndicatorSize);
                            // The text starts one gap past the mark; for example, with a gap of 3
                            // and a mark 8 wide, content at x=10 puts the text at x=21.
                            int cLeft = bckRect.Location.X + sortIndicatorRect.Width + ListHeader.DISTANCE_OF_TEXT_AND_MARK;
                            measureRect = new Rectangle(new Point(cLeft, bckRect.Location.Y), new Size(stringSize.Width, bckRect.Height));
                        }
                        else if (ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH <= bckRect.Width && stringSize.Width + ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH > bckRect.Width)
                        {
                            sortIndicatorRect = new Rectangle(bckRect.Location, sortIndicatorSize);
                            int cLeft = bckRect.Location.X + sortIndicatorRect.Width + ListHeader.DISTANCE_OF_TEXT_AND_MARK;
                            measureRect = new Rectangle(new Point(cLeft, bckRect.Location.Y), new Size(bckRect.Width - ListHeader.DISTANCE_OF_TEXT_AND_MARK - ListHeader.SORT_ORDER_MARK_WIDTH, bckRect.Height));
                        }
                        else if (ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH < bckRect.Width && ListHeader.SORT_ORDER_MARK_WIDTH >= bckRect.Width)
                        {
                            sortIndicatorRect = new Rectangle(bckRect.Location, sortIndicatorSize);
                            measureRect = new Rectangle(bckRect.Location, new Size(0, 0));
                        }
                        else
                        {
                            sortIndicatorRect = new Rectangle(bckRect.Location, new Size(bckRect.Width, bckRect.Height > ListHeader.SORT_ORDER_MARK_HEIGHT ? ListHeader.SORT_ORDER_MARK_HEIGHT : bckRect.Height));
                            measureRect = new Rectangle(bckRect.Location, new Size(0, 0));
                        }
                    }
                    else
                    {
                        // Mark on the right. If everything fits, the text comes first at its
                        // measured width and the mark follows one gap later. Otherwise the mark is
                        // pinned to the right edge and the text gets the width left over, or none.
                        // When even the mark is too wide, it fills the content width.
                        if (stringSize.Width + ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH <= bckRect.Width)
                        {
                            measureRect = new Rectangle(bckRect.Location, new Size(stringSize.Width, bckRect.Height));
                            int cLeft = bckRect.Location.X + ListHeader.DISTANCE_OF_TEXT_AND_MARK + stringSize.Width;
                            sortIndicatorRect = new Rectangle(new Point(cLeft, bckRect.Location.Y), sortIndicatorSize);
                        }
                        else if (stringSize.Width + ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH > bckRect.Width && ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH <= bckRect.Width)
                        {
                            // Pins the mark's right side to the content's right edge; for example,
                            // content at x=10 that is 50 wide with an 8-wide mark puts the mark at
                            // x=52.
                            int cX = bckRect.Location.X + bckRect.Width - ListHeader.SORT_ORDER_MARK_WIDTH;
                            sortIndicatorRect = new Rectangle(new Point(cX, bckRect.Location.Y), sortIndicatorSize);
                            measureRect = new Rectangle(bckRect.Location, new Size(bckRect.Width - ListHeader.DISTANCE_OF_TEXT_AND_MARK - ListHeader.SORT_ORDER_MARK_WIDTH, bckRect.Height));
                        }
                        else if (ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH > bckRect.Width && ListHeader.SORT_ORDER_MARK_WIDTH <= bckRect.Width)
                        {
                            int cX = bckRect.Location.X + bckRect.Width - ListHeader.SORT_ORDER_MARK_WIDTH;
                            sortIndicatorRect = new Rectangle(new Point(cX, bckRect.Location.Y), sortIndicatorSize);
                            measureRect = new Rectangle(bckRect.Location, new Size(0, 0));
                        }
                        else
                        {
                            sortIndicatorRect = new Rectangle(bckRect.Location, new Size(bckRect.Width, bckRect.Height > ListHeader.SORT_ORDER_MARK_HEIGHT ? ListHeader.SORT_ORDER_MARK_HEIGHT : bckRect.Height));
                            measureRect = new Rectangle(bckRect.Location, new Size(0, 0));
                        }
                    }
                }
                else
                {
                    sortIndicatorRect = new Rectangle(bckRect.Location, sortIndicatorSize);
                    measureRect = new Rectangle(bckRect.Location, new Size(0, 0));
                }

                // Centers the mark vertically; for example, a content height of 20 and a mark
                // height of 8 move the mark down (20-8)/2 = 6 pixels.
                int sortY = bckRect.Height - sortIndicatorRect.Height;
                sortIndicatorRect.Offset(0, sortY / 2);

                // When the text measured narrower than the room it was given, the text and the
                // mark are shifted together so that ContentAlignment applies to the whole block;
                // left alignments need no shift. With no image and no text, both widths are zero
                // and nothing moves.
                if (stringSize.Width < dd.Width)
                {
                    // This is the spare width after the text, gap and mark. For example, 100 -
                    // (60+3+8) = 29, so centered content moves 29/2 = 14 pixels and right-aligned
                    // content moves 29.
                    int textY = bckRect.Width - (stringSize.Width + ListHeader.DISTANCE_OF_TEXT_AND_MARK + ListHeader.SORT_ORDER_MARK_WIDTH);

                    switch (listColumn.Header.ContentAlignment)
                    {
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.TopCenter:
                            sortIndicatorRect.Offset(textY / 2, 0);
                            measureRect.Offset(textY / 2, 0);
                            break;
                        case ContentAlignment.BottomRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.TopRight:
                            sortIndicatorRect.Offset(textY, 0);
                            measureRect.Offset(textY, 0);
                            break;
                    }
                }
            }
            else
            {
                // Without a sort mark, the text and image use the whole margin-adjusted area.
                measureRect = bckRect;
            }

            // A disabled list uses the list's disabled fore color; a Transparent text color is
            // drawn as White.
            Color foreColor = this.ListRender.Enabled ? (listColumn.Header.ForeColor) : ListRender.ListData.DisableForeColor;
            if (foreColor == Color.Transparent)
            {
                foreColor = Color.White;
            }

            // Skipped when the layout left no room for text, as in the mark-only cases above.
            if (measureRect.Width > 0 && measureRect.Height > 0)
            {
                ImageTextRender.Draw(g, measureRect, image, givenHeaderText, listHeaderPane.Font, format, foreColor, listColumn.Header.ContentAlignment, ConvertFrameworkType.ToFrameworkType(listColumn.Header.TextAttachAlignment), listColumn.Header.ImageTextSpace);
            }

            if (listColumn.Header.NeedDrawSortIndicator)
            {
                // Need Set region to avoid overflow to other cell
                Region oldRegion = g.Clip;
                // The clip is the margin-adjusted content area widened by one pixel, intersected
                // with the existing clip, not the whole header frame.
                g.IntersectClip(new Rectangle(bckRect.Location, new Size(bckRect.Width + 1, bckRect.Height)));

                // A column whose SortOrder is None keeps the mark's space reserved but draws
                // nothing in it.
                if (listColumn.SortOrder != System.Windows.Forms.SortOrder.None)
                {
                    this.DrawSortOrderMark(g, sortIndicatorRect, listColumn.SortOrder);
                }

                g.Clip = oldRegion;
            }
        }

        /// <summary>
        /// Draws a filled GrayText triangle from horizontal lines, one per pixel row, with the
        /// rectangle height as the row count. Its size comes from the height alone: with a height
        /// h, the widest line has a length of 2h-1, so the caller's clip bounds anything that runs
        /// past the rectangle. A SortOrder of None draws nothing.
        /// </summary>
        private void DrawSortOrderMark(Graphics graphics, Rectangle sortIndicatorRect, SortOrder sortOrder)
        {
            Point startPoint;
            Color sortColor = SystemColors.GrayText;
            int maxLength = sortIndicatorRect.Height;
            // Ascending starts on the bottom row with the longest line and steps up one row and
            // right one pixel each time, while each line shortens by 2. This forms an upward
            // triangle; for h=4 the line lengths from bottom to top are 7, 5, 3 and 1.
            if (sortOrder == System.Windows.Forms.SortOrder.Ascending)
            {
                {
                    startPoint = sortIndicatorRect.Location;
                    startPoint.Offset(0, maxLength - 1);
                    for (int i = maxLength; i > 0; i--)
                    {
                        int length = 2 * i - 1;
                        graphics.DrawLine(new Pen(sortColor), startPoint, new Point(startPoint.X + length, startPoint.Y));
                        startPoint.Offset(1, -1);
                    }
                    return;
                }

            }
            else if (sortOrder == System.Windows.Forms.SortOrder.Descending)
            {
                {
                    // Descending starts on the top row with the longest line and steps down and
                    // right, forming a downward triangle of the same size.
                    startPoint = sortIndicatorRect.Location;
                    for (int i = maxLength; i > 0; i--)
                    {
                        int length = 2 * i - 1;
                        graphics.DrawLine(new Pen(sortColor), startPoint, new Point(startPoint.X + length, startPoint.Y));
                        startPoint.Offset(1, 1);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Resolves an image value in order. Null gives null. A byte array is first converted with
        /// ImageConverter. An Image is returned as it is, and an Icon becomes a new Bitmap. Any
        /// other value is read as an image-list index through its string form. A missing image
        /// list, an unparsable value or an index outside 0..Count-1 gives null.
        /// </summary>
        internal static Image GetImage(object image, ImageList imageList)
        {
            if (image == null)
            {
                return null;
            }
            if (image is byte[])
            {
                try
                {
                    ImageConverter converter = new ImageConverter();
                    // A conversion failure is swallowed and leaves the byte array in place; its
                    // string form does not parse as an index, so the result is null.
                    image = converter.ConvertFrom(image);
                }
                catch
                {

                }
            }
            if (image is Image)
            {
                return image as Image;
            }
            else if (image is Icon)
            {
                // A new bitmap is built from the icon handle on every call.
                return Bitmap.FromHicon((image as Icon).Handle);
            }

            if (imageList == null)
            {
                return null;
            }
            else
            {
                try
                {
                    int index;
                    // For example, the int 2 and the string "2" both select the third image when
                    // the list holds at least three; "-1" or "abc" give null.
                    if (int.TryParse(image.ToString(), out index) && index >= 0 && index < imageList.Images.Count)
                    {
                        return imageList.Images[index];
                    }
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Layers the list from back to front. The background fills the work area with the enabled
        /// or disabled back color, then the gradient and image. The header pane and its column
        /// headers come next, with columns after the pane so they cover its blank fill. Both are
        /// skipped when the pane is hidden. Then the empty-list focus box, the rows, and the grid
        /// lines last so they lie on top of row fills.
        /// </summary>
        internal void OnPaint(List<INotifyObject> modules, Graphics g)
        {
            ListData listData = this.ListRender.ListData;
            Rectangle workAreaBounds = ListRender.WorkArea;

            Color backColor = this.ListRender.Enabled ? listData.BackColor : listData.DisableBackColor;

            DrawBackground(g, workAreaBounds, backColor, listData.GradientEffect, listData.BackgroundImage, listData.BackgroundImageLayout);
            if (listData.ListHeaderPane.Visible)
            {
                this.DrawListHeaderPane(listData, g);
                this.DrawColumns(listData, g);
            }
            this.DrawDecorations(g);
            this.DrawListItems(listData.Items, g);
            this.DrawGridLines(g, listData.GridLines);
        }

        /// <summary>
        /// When the list is focused but has no rows, this draws an inverted focus box across the
        /// top of the work area. Its height is one line of the list font plus 2 pixels, so an empty
        /// focused list still shows focus.
        /// </summary>
        internal void DrawDecorations(Graphics g)
        {

            // Nothing is drawn when the viewport has no height.
            if (this.ListRender.ViewPort.Height <= 0) return;

            if (ShowFocusRectangle && this.ListRender.ListData.Focused)
            {
                if (this.ListRender.ListData.Items.Count == 0)
                {
                    FocusRectangleRender focusRender = new FocusRectangleRender();
                    Rectangle rect = new Rectangle(this.ListRender.WorkArea.Location, new Size(this.ListRender.WorkArea.Width, new MeasuredFontHeightCache(this.ListRender.ListData.Font).FontHeightInPixel + 2));
                    focusRender.DrawInvert(g, rect);
                }
            }
        }

        /// <summary>
        /// Fills the header pane strip across the full render width with the pane's back color.
        /// When columns exist, the space to the right of ColumnsWidth (past the last column) is
        /// drawn as an extra blank themed header, two pixels wider than that space. The pane's
        /// gradient is then laid over that remaining area, or over the whole strip when there are
        /// no columns.
        /// </summary>
        private void DrawListHeaderPane(ListData listData, Graphics g)
        {
            ListHeaderPane listHeaderPane = listData.ListHeaderPane;
            var listRender = this.ListRender;

            Rectangle bounds = new Rectangle(listRender.Location, new Size(listRender.Size.Width, listHeaderPane.GetDisplayHeight()));
            bounds.Inflate(0, 0);

            ComponentRender.FillRectangle(g, listHeaderPane.BackColor, bounds);

            if (listData.Columns.Count > 0)
            {
                // The blank header shows only Normal or Disabled; it never takes a hover or
                // pressed look.
                ComponentState state = ComponentState.Normal;
                if (!listRender.Enabled)
                {
                    state = ComponentState.Disabled;
                }

                bounds.Width -= listHeaderPane.ColumnsWidth;
                bounds.Offset(listHeaderPane.ColumnsWidth, 0);

                var listHeader = new ListHeader();
                listHeader.BackColor = listHeaderPane.BackColor;
                listHeader.GradientEffect = listHeaderPane.GradientEffect;

                HeaderRender headerRender = this.GetHeaderRender(state, listHeader);
                Rectangle workArea = new Rectangle(bounds.Location, new Size(bounds.Width + 2, bounds.Height));
                // When the columns extend at least two pixels past the render width, nothing is
                // left, and both the blank header and the pane gradient are skipped.
                if (workArea.Width <= 0 || workArea.Height <= 0)
                    return;
                headerRender.Draw(g, workArea);
                // Narrows the gradient area to the inside of the blank header's themed border.
                bounds = headerRender.BoundsComponentToContent(bounds);
            }

            GradientEffect gradientEffect = listHeaderPane.GradientEffect;
            if (gradientEffect != null)
            {
                Rectangle bounds1 = bounds;
                if (this.ListRender.ListData.Columns.Count > 0)
                {
                    // Widens the gradient by the same 2 pixels as the blank header.
                    bounds1.Width += 2;
                }
                GradientElement element = DrawingHelper.GetGradientElement(gradientEffect.Style, gradientEffect.Direction);
                CellType.Drawing.GradientRenderer gradientRenderer = new CellType.Drawing.GradientRenderer(element);
                gradientRenderer.FillRectangle(g, bounds1, gradientEffect.StartColor, gradientEffect.EndColor, Color.Empty);
            }
        }

        /// <summary>
        /// Rebuilds ListRender.DisplayItemList with the indexes of rows laid out in this pass. It
        /// walks from TopIndex and draws each visible row whose top or bottom edge lies in the
        /// viewport. After the first row has been shown, the next row that falls outside ends the
        /// walk. ShowLastItemEntirely then records whether the last listed row fits inside the
        /// viewport. When the work area is not visible, the method returns before clearing the
        /// list.
        /// </summary>
        internal void DrawListItems(ListItemCollection items, Graphics g)
        {
            if (!g.IsVisible(this.ListRender.WorkArea))
                return;

            var displayItemList = ListRender.DisplayItemList;

            if (displayItemList.Count > 0)
            {
                displayItemList.Clear();
            }

            if (items.Count == 0)
                return;

            if (this.ListRender.ViewPort.Height <= 0) return;

            Region oldRegion = g.Clip;
            g.IntersectClip(ListRender.WorkArea);
            int startIndex = ListRender.TopIndex;

            // A TopIndex of -1 leaves no row to start from; the clip is restored before leaving.
            if (startIndex == -1)
            {
                g.Clip = oldRegion;
                return;
            }

            bool displayed = false;
            ListItem ddItem = null;
            Rectangle viewPort = ListRender.ViewPort;
            for (int addScrollCount = startIndex; addScrollCount < items.Count; addScrollCount++)
            {
                ddItem = items[addScrollCount];

                if (!ddItem.ActualVisible) continue;

                Rectangle di = ddItem.Bounds;
                // Row bounds are in logical view coordinates and are tested against the viewport
                // before conversion. A row counts as shown if its top or its bottom lies in [Top,
                // Bottom), so rows cut off at either edge are included. For example, with a
                // viewport from 0 to 100, a row spanning 90 to 110 is drawn.
                if ((di.Y >= viewPort.Top && di.Y < viewPort.Bottom) || (di.Bottom >= viewPort.Top && di.Bottom < viewPort.Bottom))
                {
                    // Converts the logical position to viewport coordinates and then to control
                    // coordinates. Rows narrower than the viewport are stretched to its full width
                    // so the row fills span the whole line.
                    di.Location = ListRender.ViewPortToView(ListRender.LogicViewToViewPort(di.Location));
                    if (di.Width < viewPort.Width)
                        di.Width = viewPort.Width;

                    if (ddItem.ActualVisible && g.IsVisible(di))
                        this.DrawListItem(ddItem, di, g);

                    // The index is recorded even when g.IsVisible rejected the row, so the list
                    // reflects the layout rather than only what was painted.
                    displayItemList.Add(addScrollCount);
                    displayed = true;
                }
                else if (displayed && (di.Y < viewPort.Top || di.Y > viewPort.Bottom))
                {
                    // Rows before the first shown one are skipped without stopping; only a row
                    // past the shown range ends the loop.
                    break;
                }
            }

            if (displayItemList.Count > 0)
            {
                ListItem last = items[displayItemList[displayItemList.Count - 1]];
                // True when the viewport's bottom reaches the bottom of the last listed row,
                // comparing logical bounds with the viewport.
                if (viewPort.Bottom >= last.Bounds.Bottom)
                {
                    // items display in a page totally
                    ListRender.ShowLastItemEntirely = true;
                }
                else
                {
                    ListRender.ShowLastItemEntirely = false;
                }
            }
            g.Clip = oldRegion;
        }

        /// <summary>
        /// Paints one row at listItemBounds in control coordinates. Content space is carved from
        /// the left in order: the indent, the check box area and the image area, each with margins.
        /// listItemRect is left where the first column's content begins. The background, gradient
        /// and selection fill cover the whole row clipped to the work area. The check box and image
        /// are cropped to the first column's width. Sub-items, or the item text when there are no
        /// columns, come next, and the focus box is drawn last.
        /// </summary>
        internal virtual void DrawListItem(ListItem listItem, Rectangle listItemBounds, Graphics g)
        {
            ListColumn ListColumn = this.ListRender.InnerListData.FirstDisplayColumn;

            Rectangle workAreaBounds = ListRender.WorkArea;
            Color backColor, foreColor;
            GradientEffect gradientEffect = null;

            Rectangle workArea = Rectangle.Empty;
            Rectangle imageBounds = Rectangle.Empty;
            Rectangle backRect = Rectangle.Empty;

            Image image = null;

            Rectangle listItemRect = listItemBounds;
            Point itemLocation = listItemRect.Location;

            backRect = listItemRect;

            // The first displayed column's width bounds the check box and the image. With no such
            // column, the width runs to the work area's right edge, and a negative result becomes
            // 0.
            var width = (ListColumn == null) ? workAreaBounds.Right - itemLocation.X : ListColumn.Width;
            width = (width < 0) ? 0 : width;

            var itemWidth = new Rectangle(itemLocation, new Size(width, listItem.GetDisplayHeight()));

            // The indent moves the content right; for example, an indent of 16 on a row at x=0
            // that is 200 wide leaves content at x=16, 184 wide.
            if (listItem.Indent > 0)
            {
                listItemRect.X += listItem.Indent;
                listItemRect.Width -= listItem.Indent;
            }

            if (listItem.ShowCheckBox)
            {
                workArea = new Rectangle(listItemRect.Location, CheckController.DefaultCheckIconSize);
                // The box sits one ITEM_MARGIN in from the left and is centered vertically; for
                // example, a 13-pixel box in a 20-pixel row moves (20-13)/2 = 3 down. The content
                // then skips the box plus one margin on each side.
                workArea.Offset(ListItem.ITEM_MARGIN, (listItem.GetDisplayHeight() - CheckController.DefaultCheckIconSize.Height) / 2);
                listItemRect.X += CheckController.DefaultCheckIconSize.Width + 2 * ListItem.ITEM_MARGIN;
                listItemRect.Width -= CheckController.DefaultCheckIconSize.Width + 2 * ListItem.ITEM_MARGIN;
            }

            // Space is reserved at the list's ItemImageWidth even when the row's image resolves to
            // null, so text starts at the same place in rows with and without images.
            if (listItem.ShowImage && listItem.ListData.ItemImageWidth > 0)
            {
                int itemImageWidth = listItem.ItemCollection.Owner.ItemImageWidth;
                imageBounds = new Rectangle(listItemRect.Location, new Size(itemImageWidth, listItem.GetDisplayHeight()));
                imageBounds.Offset(ListItem.ITEM_MARGIN, 0);
                listItemRect.X += itemImageWidth + 2 * ListItem.ITEM_MARGIN;
                listItemRect.Width -= itemImageWidth + 2 * ListItem.ITEM_MARGIN;
                image = GetImage(listItem.Image, listItem.ListData.ImageList);
            }

            // A row is drawn as enabled only when both the list and the row are enabled.
            bool enable = this.ListRender.Enabled && listItem.Enabled;
            if (!enable)
            {
                backColor = listItem.DisableBackColor;
                // Disabled rows take their gradient from the list's DisabledItemStyle. Enabled
                // rows use the row's own gradient, then its template's gradient.
                gradientEffect = this.ListRender.ListData.DisabledItemStyle.GradientEffect;
            }
            else
            {
                backColor = listItem.BackColor;
                gradientEffect = listItem.GradientEffect;
                if (gradientEffect == null && listItem.ItemTemplate != null)
                {
                    gradientEffect = listItem.ItemTemplate.GradientEffect;
                }
            }

            // The back fill uses the whole row rectangle as it was before the indent and check box
            // were carved off, clipped to the work area.
            Rectangle bounds1 = backRect;
            bounds1.Intersect(ListRender.WorkArea);
            ComponentRender.FillRectangle(g, backColor, bounds1);

            if (gradientEffect != null)
            {
                GradientElement element = DrawingHelper.GetGradientElement(gradientEffect.Style, gradientEffect.Direction);
                CellType.Drawing.GradientRenderer gradientRenderer = new CellType.Drawing.GradientRenderer(element);
                gradientRenderer.FillRectangle(g, bounds1, gradientEffect.StartColor, gradientEffect.EndColor, Color.Empty);
            }

            // A selected row is painted again on top of the normal fill, with the selected back
            // color and the SelectedItemStyle gradient.
            if (listItem.Selected)
            {
                backColor = listItem.SelectedBackColor;
                gradientEffect = this.ListRender.ListData.SelectedItemStyle.GradientEffect;

                ComponentRender.FillRectangle(g, backColor, bounds1);

                if (gradientEffect != null)
                {
                    GradientElement element = DrawingHelper.GetGradientElement(gradientEffect.Style, gradientEffect.Direction);
                    CellType.Drawing.GradientRenderer gradientRenderer = new CellType.Drawing.GradientRenderer(element);
                    gradientRenderer.FillRectangle(g, bounds1, gradientEffect.StartColor, gradientEffect.EndColor, Color.Empty);
                }
            }

            if (listItem.ShowCheckBox)
            {
                // Crops the check box to the first column's width, so a narrow first column cuts
                // it off on the right.
                workArea.Intersect(itemWidth);
                //listitem CheckBox may send paint message but no need to paint 
                if (ListRender.WorkArea.IntersectsWith(workArea))
                {
                    this.DrawCheckBox(g, listItem, workArea, enable);
                }
            }

            if (listItem.ShowImage && image != null && listItem.ListData.ItemImageWidth > 0)
            {
                // Crops the row image to the first column's width, in the same way as the check
                // box.
                imageBounds.Intersect(itemWidth);
                //listitem Image may send paint message but no need to paint 
                if (ListRender.WorkArea.IntersectsWith(imageBounds))
                {
                    this.DrawListItemImage(g, image, this.ListRender.ListData.ItemImageAlign, imageBounds, enable);
                }
            }

            // Fore color priority: the disabled color first, then the selected color for a
            // selected enabled row, then the row's own color. Empty falls back to the list's
            // ForeColor, and Transparent becomes White.
            if (!enable)
            {
                foreColor = listItem.DisableForeColor;
            }
            else if (listItem.Selected && listItem.Enabled)
                foreColor = listItem.SelectedForeColor;
            else
                foreColor = listItem.ForeColor;
            if (foreColor == Color.Empty)
                foreColor = this.ListRender.ListData.ForeColor;
            if (foreColor == Color.Transparent)
                foreColor = Color.White;

            Rectangle subItemBounds = Rectangle.Empty;
            int columnCount = this.ListRender.ListData.Columns.Count;
            int subItemCount = listItem.SubItems.Count;
            int firstCol = ListRender.LeftColumnIndex;
            // Sub-items are drawn column by column from LeftColumnIndex up to the smaller of the
            // column and sub-item counts. Sub-items beyond the columns, and columns without a
            // sub-item, are skipped. When columns exist but the row has no sub-items, or
            // LeftColumnIndex is -1, no text is drawn for the row.
            if (subItemCount > 0 && columnCount > 0 && firstCol > -1)
            {
                int length = (columnCount < subItemCount) ? columnCount : subItemCount;
                SubItem subItem = null;
                ListColumn ddColumn = null;
                for (int addScrollCount = firstCol; addScrollCount < length; addScrollCount++)
                {
                    subItem = listItem.SubItems[addScrollCount];
                    ddColumn = subItem.OwnerColumn;
                    if (ddColumn != null && ddColumn.Visible)
                    {
                        subItemBounds = subItem.Bounds;
                        subItemBounds.Location = ListRender.ViewPortToView(ListRender.LogicViewToViewPort(subItemBounds.Location));

                        if (ListColumn == ddColumn)
                        {
                            // The first displayed column's sub-item begins at the carved content
                            // position, after the indent, check box and image, and keeps its right
                            // edge at the row start plus the sub-item width. For example, a first
                            // column ending at x=100 with content starting at x=40 gets a 60-pixel
                            // text area; it is skipped when no width is left.
                            subItemBounds.Location = itemLocation;
                            int witdh = subItemBounds.Right - listItemRect.X;
                            if (witdh <= 0) continue;

                            subItemBounds = new Rectangle(listItemRect.Location, new Size(witdh, subItemBounds.Height));
                        }

                        if (subItemBounds.Width > 0 && subItemBounds.Height > 0)
                        {
                            //just need send paint message but no need to paint
                            if (ListRender.WorkArea.IntersectsWith(subItemBounds))
                            {
                                this.DrawSubItem(g, subItem, subItemBounds, foreColor);
                            }
                            else if (subItemBounds.X >= ListRender.WorkArea.Right)
                            {
                                // Sub-items run left to right, so the first one starting at or
                                // past the work area's right edge ends the loop.
                                break;
                            }
                        }
                    }
                }
            }
            else if (columnCount == 0)
            {
                // With no columns, the row's own text is drawn on one line, left-aligned and
                // vertically centered. It starts 2 pixels into the content area and runs to the
                // work area's right edge; empty text draws nothing.
                workAreaBounds = ListRender.WorkArea;
                int textWidth = workAreaBounds.Right - listItemRect.Location.X;
                textWidth = (textWidth < 0) ? 0 : textWidth;
                subItemBounds = new Rectangle(listItemRect.Location, new Size(textWidth, listItem.GetDisplayHeight()));
                subItemBounds.Offset(2, 0);
                //Remove Tab Character and "\r\n"
                string itemText = listItem.Text;
                // Tabs and CRLF pairs are removed so the row text stays on one line.
                itemText = itemText.Replace("\t", "");
                itemText = itemText.Replace("\r\n", "");

                TextFormat format;
                format = new TextFormat();
                format.AutoEllipsis = false;
                format.Multiline = false;
                format.WordWrap = false;
                format.HotkeyPrefix = HotkeyPrefix.None;
                format.CompatibleRendering = false;

                if (itemText.Length > 0)
                    TextRender.Draw(g, itemText, listItem.Font, subItemBounds, ContentAlignment.MiddleLeft, format, foreColor);
            }

            // The focus box covers the whole row and is drawn only for an enabled focused row in a
            // focused list while ShowFocusRectangle is on.
            if (ShowFocusRectangle && listItem.Focused && ListRender.ListData.Focused && listItem.Enabled)
            {
                FocusRectangleRender focusRender = new FocusRectangleRender();
                focusRender.DrawInvert(g, backRect);
            }
        }
        /// <summary>
        /// Draws one sub-item, either as text or as an image according to DisplayType, inside its
        /// bounds minus padding. Word wrap, ellipsis, alignment and padding come back from
        /// GetDependencyPropertyValues in the order they were requested, so the indexes 0 to 3
        /// below must match that array.
        /// </summary>
        protected virtual void DrawSubItem(Graphics g, SubItem subItem, Rectangle subItemBound, Color foreColor)
        {
            //subitem may send paint message but no need to paint 
            if (!ListRender.WorkArea.IntersectsWith(subItemBound)) return;

            if (subItem == null) return;

            object[] states = subItem.GetDependencyPropertyValues(new[]
                                                                      {
                                                                          SubItemMember.WordWrap,
                                                                          SubItemMember.Ellipsis,
                                                                          SubItemMember.ContentAlignment,
                                                                          SubItemMember.Padding
                                                                      });
            bool wordWrap = (bool)states[0];
            bool ellipsis = (bool)states[1];
            ContentAlignment textAlign = (ContentAlignment)states[2];
            Padding padding = (Padding)states[3];

            // Padding is removed before the empty-size and visibility checks, so padding wider
            // than the bounds draws nothing.
            subItemBound = Alignmentor.DeflateRectangle(subItemBound, padding);
            if (subItemBound.Width <= 0 || subItemBound.Height <= 0 || !g.IsVisible(subItemBound))
                return;
            ListItem ownerListItem = subItem.OwnerListItem;

            Font font = ownerListItem.Font;
            object value = subItem.Value;
            String text = "";

            DataDisplayType displayType = subItem.DisplayType;

            if (displayType == DataDisplayType.Text)
            {
                // A null value leaves the text empty, and nothing is drawn.
                if (value != null)
                {
                    text = value.ToString();
                    //Remove Tab Character and "\r\n"
                    text = text.Replace("\t", "");
                    text = text.Replace("\r\n", "");
                }
                if (text.Length > 0)
                {
                    TextFormat format;
                    format = new TextFormat();
                    format.AutoEllipsis = ellipsis;
                    // Ellipsis wins over word wrap: wrapping and multiline are turned on only when
                    // ellipsis is off.
                    if ((!ellipsis) && wordWrap)
                    {
                        format.Multiline = true;
                        format.WordWrap = wordWrap;
                    }
                    else
                    {
                        format.Multiline = false;
                        format.WordWrap = false;
                    }
                    format.CompatibleRendering = false;
                    format.HotkeyPrefix = HotkeyPrefix.None;

                    //modify the contentalignment if text outside the cell.
                    switch (textAlign)
                    {
                        // TopLeft is never changed. MiddleLeft and BottomLeft are kept only when
                        // the owner row sizes its height automatically; every other alignment
                        // falls through to the overflow checks.
                        case ContentAlignment.TopLeft:
                            break;
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            if (!ownerListItem.AutoItemHeight)
                            {
                                goto default;
                            }
                            break;
                        default:
                            // When the sub-item's text rectangle is wider than the bounds,
                            // centered and right alignments move to the left of the same row so
                            // the start of the text stays visible; for example, MiddleRight
                            // becomes MiddleLeft.
                            Size textSize = subItem.GetTextRect().Size;
                            if (textSize.Width > subItemBound.Width)
                            {
                                switch (textAlign)
                                {
                                    case ContentAlignment.TopCenter:
                                    case ContentAlignment.TopRight:
                                        textAlign = ContentAlignment.TopLeft;
                                        break;
                                    case ContentAlignment.MiddleCenter:
                                    case ContentAlignment.MiddleRight:
                                        textAlign = ContentAlignment.MiddleLeft;
                                        break;
                                    case ContentAlignment.BottomCenter:
                                    case ContentAlignment.BottomRight:
                                        textAlign = ContentAlignment.BottomLeft;
                                        break;
                                }
                            }

                            // When the text is taller than the bounds, the alignment moves to the
                            // top of the same column so the first line stays visible. Both checks
                            // can apply: BottomRight becomes BottomLeft and then TopLeft.
                            if (textSize.Height > subItemBound.Height)
                            {
                                switch (textAlign)
                                {
                                    case ContentAlignment.MiddleLeft:
                                    case ContentAlignment.BottomLeft:
                                        textAlign = ContentAlignment.TopLeft;
                                        break;
                                    case ContentAlignment.MiddleRight:
                                    case ContentAlignment.BottomRight:
                                        textAlign = ContentAlignment.TopRight;
                                        break;
                                    case ContentAlignment.MiddleCenter:
                                    case ContentAlignment.BottomCenter:
                                        textAlign = ContentAlignment.TopCenter;
                                        break;
                                }
                            }
                            break;
                    }
                    //modify the end

                    TextFormatFlags tf = GetTextFormatFlags(textAlign, format);
                    // The clip is narrowed to the padded bounds. The text is drawn with
                    // NoClipping, so this clip alone limits it.
                    Region oldRegion = g.Clip;
                    g.IntersectClip(subItemBound);
                    //workaround for italic text in list
                    if (font.Italic)
                    {
                        // Widens the drawing rectangle by half the font's amend width; for
                        // example, an amend width of 6 adds 3 pixels. The clip set above still
                        // bounds the result.
                        int extraWidth = new TextMeasureAmendWidthCache(font).TextMeasureAmendWidthValue;
                        subItemBound.Width += extraWidth >> 1;
                    }
                    tf |= TextFormatFlags.NoClipping;
                    // Draws with GDI text through TextRenderer, using flags built by
                    // GetTextFormatFlags from the adjusted alignment.
                    TextRenderer.DrawText(g, text, font, subItemBound, foreColor, tf);
                    g.Clip = oldRegion;
                }
            }
            else if (displayType == DataDisplayType.Image)
            {
                // The value is resolved with GetImage; when that gives null, an error image
                // embedded in this assembly's resources is drawn in its place.
                Image image = GetImage(subItem.Value, ListRender.ListData.ImageList);
                bool enable = ListRender.Enabled && ownerListItem.Enabled;
                if (image == null)
                {
                    //show error icon when image cannot be gotten.
                    System.IO.Stream stream = typeof(ListSkin).Assembly.GetManifestResourceStream("GrapeCity.Win.Resources.Error.png");
                    // If the resource cannot be read as an image, Image.FromStream throws
                    // ArgumentException and nothing is drawn; the stream is closed either way.
                    try
                    {
                        image = Image.FromStream(stream);
                        DrawSubItemImage(g, image, textAlign, subItemBound, enable);
                        return;
                    }
                    catch (ArgumentException)
                    {
                        image = null;
                        return;
                    }
                    finally
                    {
                        stream.Close();
                    }
                }
                DrawSubItemImage(g, image, textAlign, subItemBound, enable);
            }
        }

        /// <summary>
        /// Turns a TextFormat and a ContentAlignment into TextRenderer flags. Graphics translation
        /// and clipping are always preserved. NoPadding, SingleLine, WordBreak with TextBoxControl,
        /// NoPrefix or HidePrefix, and EndEllipsis follow the format. One horizontal and one
        /// vertical alignment flag are then added. For example, a single-line, no-prefix MiddleLeft
        /// format gives SingleLine, NoPrefix, Left and VerticalCenter plus the preserve flags.
        /// </summary>
        private static TextFormatFlags GetTextFormatFlags(ContentAlignment alignment, TextFormat format)
        {
            TextFormatFlags textFormatFlags = TextFormatFlags.Default;
            if (!format.TextPadding)
            {
                textFormatFlags |= TextFormatFlags.NoPadding;
            }
            textFormatFlags |= TextFormatFlags.PreserveGraphicsTranslateTransform;
            textFormatFlags |= TextFormatFlags.PreserveGraphicsClipping;
            if (!format.Multiline)
            {
                textFormatFlags |= TextFormatFlags.SingleLine;
            }
            if (format.WordWrap)
            {
                textFormatFlags |= TextFormatFlags.WordBreak;
                textFormatFlags |= TextFormatFlags.TextBoxControl;
            }
            if (format.HotkeyPrefix == HotkeyPrefix.None)
            {
                textFormatFlags |= TextFormatFlags.NoPrefix;
            }
            else if (format.HotkeyPrefix == HotkeyPrefix.Hide)
            {
                textFormatFlags |= TextFormatFlags.HidePrefix;
            }
            if (format.AutoEllipsis)
            {
                textFormatFlags |= TextFormatFlags.EndEllipsis;
            }

            switch (Alignmentor.TranslateToHorizontalAlignment(alignment))
            {
                case HorizontalAlignment.Right:
                    textFormatFlags |= TextFormatFlags.Right;
                    break;
                case HorizontalAlignment.Center:
                    textFormatFlags |= TextFormatFlags.HorizontalCenter;
                    break;
                case HorizontalAlignment.Left:
                    textFormatFlags |= TextFormatFlags.Left;
                    break;
            }
            switch (Alignmentor.TranslateToVerticalAlignment(alignment))
            {
                case VerticalAlignment.Bottom:
                    textFormatFlags |= TextFormatFlags.Bottom;
                    break;
                case VerticalAlignment.Middle:
                    textFormatFlags |= TextFormatFlags.VerticalCenter;
                    break;
                case VerticalAlignment.Top:
                    textFormatFlags |= TextFormatFlags.Top;
                    break;
            }
            return textFormatFlags;
        }
        /// <summary>
        /// Draws the row's check box at the default icon size, clipped to where its bounds meet the
        /// work area. The theme starts as CheckBoxTheme and is replaced by a system-colored
        /// standard theme when ThreeDCheckBoxes is set. It falls back to Theme.Default if
        /// unsupported. The state follows the row's CheckBoxState unless drawing is disabled, and
        /// only Checked or Unchecked is passed on.
        /// </summary>
        protected virtual void DrawCheckBox(Graphics g, ListItem item, Rectangle checkBoxBound, bool enabled)
        {
            Region oldRegion = g.Clip;
            //listItempaint may send paint message but no need to paint
            Rectangle rectangle = checkBoxBound;
            rectangle.Intersect(this._listView.WorkArea);
            // SetClip replaces the current clip rather than intersecting it; the saved clip is
            // restored at the end.
            g.SetClip(rectangle);

            // The location is kept and the size reset, so a box whose bounds were cropped by the
            // caller is still drawn at full size and cut off by the clip.
            checkBoxBound.Size = CheckController.DefaultCheckIconSize;

            Theme theme = this.CheckBoxTheme;
            ComponentState state = item.CheckBoxState;
            if (!enabled)
            {
                state = ComponentState.Disabled;
            }
            CheckState checkState = item.Checked ? CheckState.Checked : CheckState.Unchecked;

            if (ListRender.ListData.ThreeDCheckBoxes)
            {
                theme = new StandardTheme(ColorScheme.System);
            }

            if (!theme.IsSupported)
            {
                theme = Theme.Default;
            }

            CheckBoxRender render = new CheckBoxRender(theme, state, checkState);
            render.Draw(g, checkBoxBound);
            g.Clip = oldRegion;
        }

        /// <summary>
        /// Draws a hand-made check box in Control and ControlText colors, in either the Normal or
        /// the Disabled state.
        /// </summary>
        private static void DrawStandardCheckBox(Graphics graphics, CheckState state, Rectangle rect, bool enabled)
        {
            ThemeState themeState = enabled ? ThemeState.Normal : ThemeState.Disabled;

            DrawListCheckIcon(graphics, rect, themeState, SystemColors.Control, SystemColors.ControlText, state);
        }

        /// <summary>
        /// Draws a classic check box by hand. It draws a 3D border, then an inner fill whose color
        /// depends on the hot, pressed and disabled flags. A Checked box then gets a check mark,
        /// black when enabled. A disabled Checked box or an Indeterminate one gets the mark in the
        /// scheme's shade color.
        /// </summary>
        private static void DrawListCheckIcon(Graphics graphics, Rectangle rectangle, ThemeState state, Color backColor, Color foreColor, CheckState checkState)
        {
            bool isDisabled = (state & ThemeState.Disabled) == ThemeState.Disabled;
            bool isPressed = (state & ThemeState.Pressed) == ThemeState.Pressed;
            bool isHot = (state & ThemeState.Hot) == ThemeState.Hot;
            Rectangle checkBoxBounds = rectangle;

            ColorScheme items = ColorScheme.Standards[backColor, foreColor];

            // Sets the border thickness: a quarter of the width, divided by 4 again by the shift,
            // with a minimum of 2. A width of 13 gives max(2, 3>>2=0) = 2, and a width of 64 gives
            // max(2, 16>>2=4) = 4.
            int num = Math.Max(2, (int)((rectangle.Width * 0.25f)) >> 2);

            ComponentRender.DrawBorder3D(graphics, isDisabled ? items.Shade : items.Frame, isDisabled ? items.Shade : items.Frame, rectangle, num);

            rectangle.Inflate(-num, -num);

            Color color;
            // True when pressed and hot are both set or both clear, which gives the light fill, or
            // the background color when disabled; exactly one of them set gives the dim light
            // fill.
            if ((!isPressed || isHot) && (isPressed || !isHot))
            {
                color = !isDisabled ? items.Light : items.Background;
            }
            else
            {
                color = items.DimLight;
            }
            Color innerColor = color;

            ComponentRender.FillRectangle(graphics, innerColor, rectangle);
            rectangle.Inflate(-1, -1);

            if (checkState == CheckState.Checked && !isDisabled)
            {
                Point point = checkBoxBounds.Location;
                // The mark's position and size come from the full box size, not from the inset
                // interior.
                point.Offset(CalculateCheckMarkPosition(checkBoxBounds.Size));

                using (Pen checkMarkPen = new Pen(Color.Black, 1))
                {
                    DrawCheckMark(graphics, point, CalculateCheckMarkSize(checkBoxBounds.Width), checkMarkPen);
                }
            }
            else if ((checkState == CheckState.Checked && isDisabled) || checkState == CheckState.Indeterminate)
            {
                Point point = checkBoxBounds.Location;
                point.Offset(CalculateCheckMarkPosition(checkBoxBounds.Size));

                Pen checkMarkpen = new Pen(items.Shade);
                DrawCheckMark(graphics, point, CalculateCheckMarkSize(checkBoxBounds.Width), checkMarkpen);
                checkMarkpen.Dispose();
            }
        }

        /// <summary>
        /// Draws a check mark as two strokes from a shared lower vertex. The pair is repeated while
        /// moving up one pixel at a time to thicken it. With size 7, the short-stroke length is
        /// (int)(7*0.429) = 3, and the vertex sits 3 right of and 7 below point. The short stroke
        /// rises 2 pixels up-left and the long one 5 up-right, and the pair is drawn 3 times.
        /// </summary>
        private static void DrawCheckMark(Graphics graphics, Point point, int size, Pen pen)
        {
            int x = point.X;
            int y = point.Y;
            const float basesizef = 0.429f;
            int length = (int)(size * basesizef);
            int offset = length;

            y = y + size;
            x = x + length;

            while (offset > 0)
            {
                graphics.DrawLine(pen, x, y, x - length + 1, y - length + 1);
                graphics.DrawLine(pen, x, y, x + (size - length + 1), y - (size - length + 1));
                offset--;
                y--;
            }
        }

        /// <summary>
        /// The mark size is 53.9% of the box width below 14 pixels and 47.4% from 14 up; for
        /// example, 13 gives 7 and 16 gives 7.
        /// </summary>
        private static int CalculateCheckMarkSize(int size)
        {
            return (int)(size * (size < 14 ? 0.539f : 0.474f));
        }

        /// <summary>
        /// The mark's offset inside the box, as fractions of the box size; for example, a 13x13 box
        /// gives (2, 2).
        /// </summary>
        private static Point CalculateCheckMarkPosition(Size size)
        {
            return new Point((int)(size.Width * 0.229f), (int)(size.Height * 0.219f));
        }
        /// <summary>
        /// Maps the list's horizontal image alignment to a middle-row ContentAlignment, grays the
        /// image for disabled rows, and draws it shrunk and scaled into imageBound.
        /// </summary>
        protected virtual void DrawListItemImage(Graphics g, Image image, System.Windows.Forms.HorizontalAlignment imageAlign, Rectangle imageBound, bool enable)
        {
            ContentAlignment align = ContentAlignment.MiddleLeft;
            switch (imageAlign)
            {
                case System.Windows.Forms.HorizontalAlignment.Left:
                    align = ContentAlignment.MiddleLeft;
                    break;
                case System.Windows.Forms.HorizontalAlignment.Right:
                    align = ContentAlignment.MiddleRight;
                    break;
                case System.Windows.Forms.HorizontalAlignment.Center:
                    align = ContentAlignment.MiddleCenter;
                    break;
            }

            Image tmpImage = image;
            if (!enable && image != null)
            {
                tmpImage = ImageRender.GrayImage(image);
            }
            ImageRender.Draw(g, tmpImage, imageBound, align, ImageSizeMode.Shrink | ImageSizeMode.Scale);
        }
        /// <summary>
        /// Works like the row image drawing but keeps the sub-item's full ContentAlignment, so
        /// vertical placement is honored too.
        /// </summary>
        protected virtual void DrawSubItemImage(Graphics g, Image image, ContentAlignment contentAlignment, Rectangle imageBound, bool enable)
        {
            Image tmpImage = image;
            if (!enable && image != null)
            {
                tmpImage = ImageRender.GrayImage(image);
            }
            ImageRender.Draw(g, tmpImage, imageBound, contentAlignment, ImageSizeMode.Shrink | ImageSizeMode.Scale);
        }
        /// <summary>
        /// Walks the columns from LeftColumnIndex and draws each visible header whose logical
        /// bounds meet the horizontal viewport at header height. Each header is shifted left by the
        /// viewport's X into control coordinates. The first header starting at or past the
        /// viewport's right edge ends the walk. The clip is replaced by the header strip and
        /// restored afterwards.
        /// </summary>
        internal void DrawColumns(ListData listData, Graphics g)
        {
            ListColumnCollection columns = listData.Columns;
            if (columns.Count == 0)
            {
                return;
            }
            var listRender = this.ListRender;
            int columnHeight = listData.ListHeaderPane.GetDisplayHeight();
            Rectangle viewPort = new Rectangle(listRender.ViewPort.X, 0, listRender.ViewPort.Width, columnHeight);


            Region oldRegion = g.Clip;
            // The clip starts at the control origin, spans the viewport's width, and is as tall as
            // the header row, capped at the render height.
            g.SetClip(new Rectangle(0, 0, viewPort.Width, viewPort.Height > listRender.Size.Height ? listRender.Size.Height : viewPort.Height));
            int length = columns.Count;
            {
                // The >= 0 test also covers a LeftColumnIndex of -1, which draws no headers.
                for (int addScrollCount = listRender.LeftColumnIndex; addScrollCount < length && addScrollCount >= 0; addScrollCount++)
                {
                    ListColumn column = columns[addScrollCount];
                    if (!column.Visible)
                        continue;

                    Rectangle bounds = column.Header.Bounds;
                    if (viewPort.IntersectsWith(bounds))
                    {
                        // For example, a header at logical x=300 with the viewport scrolled to
                        // x=250 is drawn at x=50.
                        bounds.Offset(-ListRender.ViewPort.X, 0);
                        this.DrawColumn(g, column, bounds);
                    }
                    else if (bounds.X >= viewPort.Right)
                    {
                        break;
                    }
                }
            }
            g.Clip = oldRegion;
        }

        /// <summary>
        /// Draws horizontal lines under each visible row from TopIndex down and vertical lines at
        /// each visible column's right edge, inside the work area. A direction is skipped when its
        /// line set is missing, its style is None or unknown, or its color is Empty. If both
        /// directions are skipped, nothing is drawn. Style and dash start as Single and Solid, and
        /// TransformLineStyle changes at most one of them.
        /// </summary>
        protected virtual void DrawGridLines(Graphics g, ListGridLines gridLines)
        {
            if (gridLines == null) return;
            LineStyle vLineStyle, hLineStyle;
            Color vColor, hColor;
            if (gridLines.VerticalLines == null)
            {
                vLineStyle = LineStyle.None;
                vColor = Color.Empty;
            }
            else
            {
                vLineStyle = gridLines.VerticalLines.Style;
                vColor = gridLines.VerticalLines.Color;
            }
            if (gridLines.HorizontalLines == null)
            {
                hLineStyle = LineStyle.None;
                hColor = Color.Empty;
            }
            else
            {
                hLineStyle = gridLines.HorizontalLines.Style;
                hColor = gridLines.HorizontalLines.Color;
            }
            Renders.LineStyle vStyle = Renders.LineStyle.Single;
            Renders.LineStyle hStyle = Renders.LineStyle.Single;
            Renders.LineDash vDash = Renders.LineDash.Solid;
            Renders.LineDash hDash = Renders.LineDash.Solid;
            bool vSkip = false;
            bool hSkip = false;

            //Check argument
            if (ListRender == null || ListRender.Module == null)
            {
                return;
            }
            if (ListRender.ViewPort.Height <= 0) return;
            // TransformLineStyle returns true for None or an unrecognised style, which means this
            // direction is skipped.
            hSkip = this.TransformLineStyle(hLineStyle, ref hStyle, ref hDash) || hColor == Color.Empty;
            vSkip = this.TransformLineStyle(vLineStyle, ref vStyle, ref vDash) || vColor == Color.Empty;
            if (vSkip && hSkip)
            {
                return;
            }

            //Draw grid lines
            Region oldRegion = g.Clip;
            g.IntersectClip(ListRender.WorkArea);
            GridRender gridRender = new GridRender();
            gridRender.BeginDraw(g);

            Rectangle hItemBounds = Rectangle.Empty, vItemBounds = Rectangle.Empty;
            Point ptStart, ptEnd;


            if (!hSkip)
            {
                int topIndex = ListRender.TopIndex;

                ListItemCollection items = ListRender.ListData.Items;
                int count = items.Count;

                Rectangle viewPort = ListRender.WorkArea;
                for (int addScrollCount = topIndex;
                    addScrollCount >= 0 && addScrollCount < count;
                    addScrollCount++)
                {
                    ListItem item = items[addScrollCount];

                    if (!item.ActualVisible) continue;
                    hItemBounds = item.Bounds;
                    Point hItemLocation = this.ListRender.LogicViewToViewPort(hItemBounds.Location);
                    hItemLocation = this.ListRender.ViewPortToView(hItemLocation);
                    hItemBounds.Location = hItemLocation;
                    // Rows are laid out top to bottom, so the first row whose bottom is below the
                    // work area ends the horizontal pass, and that row gets no line.
                    if (viewPort.Bottom < hItemBounds.Bottom)
                        break;
                    //If linestyle is double or single,
                    //It will exceed item
                    ptStart = new Point(viewPort.Left, hItemBounds.Bottom);
                    ptEnd = new Point(viewPort.Right, hItemBounds.Bottom);
                    if (hStyle == Renders.LineStyle.Double ||
                        hStyle == Renders.LineStyle.Single)
                    {
                        // Moves the line up one pixel so it sits on the row's last pixel row;
                        // other styles are drawn at the bottom coordinate itself.
                        ptStart.Offset(0, -1);
                        ptEnd.Offset(0, -1);
                    }
                    gridRender.DrawHorizontalLine(ptStart, ptEnd, hStyle, hDash, hColor);
                }
            }


            if (!vSkip)
            {
                // Vertical lines run the full work-area height for every visible column, including
                // columns scrolled out of view, which the clip then removes.
                foreach (ListColumn col in ListRender.ListData.Columns)
                {
                    if (!col.Visible) continue;
                    vItemBounds = col.Header.Bounds;
                    vItemBounds.Offset(-ListRender.ViewPort.X, 0);
                    ptStart = new Point(vItemBounds.Right, ListRender.WorkArea.Top);
                    ptEnd = new Point(vItemBounds.Right, ListRender.WorkArea.Bottom);
                    Renders.Line line = new Renders.Line(ptStart, ptEnd, vStyle, vDash, vColor);
                    gridRender.DrawVerticalLine(line);
                }
            }
            gridRender.EndDraw();
            g.Clip = oldRegion;
        }

        /// <summary>
        /// Maps the list's LineStyle to the renderer's style and dash. Dash styles (Dotted, Dashed,
        /// DashDotDot, DashDot and Hair) set only the dash and keep the caller's style. Shape
        /// styles (Single, Double, Thick, Inset and Raised) set only the style and keep the
        /// caller's dash. Returns true, meaning do not draw, for None and any other value.
        /// </summary>
        private bool TransformLineStyle(LineStyle oldLineStyle, ref Renders.LineStyle lineStyle, ref Renders.LineDash lineDesh)
        {
            bool retval = false;
            switch (oldLineStyle)
            {
                case LineStyle.None:
                    retval = true;
                    break;
                case LineStyle.Dotted:
                    lineDesh = Renders.LineDash.Dotted;
                    break;
                case LineStyle.Dashed:
                    lineDesh = Renders.LineDash.Dashed;
                    break;
                case LineStyle.DashDotDot:
                    lineDesh = Renders.LineDash.DashDotDot;
                    break;
                case LineStyle.DashDot:
                    lineDesh = Renders.LineDash.DashDot;
                    break;
                case LineStyle.Hair:
                    lineDesh = Renders.LineDash.Hair;
                    break;
                case LineStyle.Single:
                    lineStyle = Renders.LineStyle.Single;
                    break;
                case LineStyle.Double:
                    lineStyle = Renders.LineStyle.Double;
                    break;
                case LineStyle.Thick:
                    lineStyle = Renders.LineStyle.Thick;
                    break;
                case LineStyle.Inset:
                    lineStyle = Renders.LineStyle.Inset;
                    break;
                case LineStyle.Raised:
                    lineStyle = Renders.LineStyle.Raised;
                    break;
                default:
                    retval = true;
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Draws the background of specified list.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object for drawing.</param>
        /// <param name="bounds">The bounds of specified list.</param>
        /// <param name="backColor">The background color of specified list.</param>
        /// <param name="backgroundImage">The background image of specified list.</param>
        /// <param name="backgroundImageLayout">The background image layout of specified list.</param>
        protected virtual void DrawBackground(Graphics g, Rectangle bounds, Color backColor, GradientEffect gradientEffect, Image backgroundImage, ImageLayout backgroundImageLayout)
        {
            // A null Graphics throws; bounds with no positive width or height draw nothing.
            if (g == null)
                throw new ArgumentNullException("g");

            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            // Layers are drawn in order: the solid color, then the gradient over it, then the
            // background image on top using the given layout.
            ComponentRender.FillRectangle(g, backColor, bounds);

            if (gradientEffect != null)
            {
                GradientElement element = DrawingHelper.GetGradientElement(gradientEffect.Style, gradientEffect.Direction);
                CellType.Drawing.GradientRenderer gradientRenderer = new CellType.Drawing.GradientRenderer(element);
                gradientRenderer.FillRectangle(g, bounds, gradientEffect.StartColor, gradientEffect.EndColor, Color.Empty);
            }

            if (backgroundImage != null)
                ImageRender.Draw(g, backgroundImage, bounds, backgroundImageLayout);
        }

        #endregion
    }
}
