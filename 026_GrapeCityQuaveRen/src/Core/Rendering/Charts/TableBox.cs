/*
 * Builds, measures and draws a CSS table box. Child boxes are created lazily from the styled
 * element and sorted into a caption, row-like children and a separate list of column boxes. The
 * list of column boxes is padded to the widest row. Measuring runs fixed or automatic table
 * layout, stacks the children vertically with the caption above or below, and then positions the
 * columns over the row area. The two Resolve methods collapse cell borders against neighbouring
 * cells, the column, the row and the table edge: left and right first, then top and bottom. Draw
 * clips the background to the part of the table covered by the current layout status, then draws
 * the children, the collapsed borders and the caption.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// For more information of the different properties,
    /// see <see cref="http://www.w3.org/TR/CSS21/tables.html#model"/>.
    /// </summary>
    internal class TableBox : ParentBox, ContainerBox, BoxContainer
    {
        /// <summary>
        /// Margins, border widths, styles, colours and paddings taken from the computed style. In
        /// this file, indices 0, 1, 2 and 3 are read as the top, right, bottom and left sides.
        /// </summary>
        private BoxDecoration decoration;
        private TableBorderModel borderModel;
        /// <summary>
        /// The caption box. In the main loop only the first caption is kept, but the anonymous-row
        /// loop assigns any caption it meets, replacing an earlier one.
        /// </summary>
        private TableBox2 captionBox;
        /// <summary>
        /// Null until EnsureChildren runs. After that it holds the row-like children in document
        /// order, with any AnonymousBox children placed at the front.
        /// </summary>
        private IList<LayoutBox> children;
        /// <summary>
        /// Column boxes, stored as TableRowBox instances. EnsureChildren fills it and pads it up to
        /// the computed column count. MeasureContent then positions each column and sets its
        /// height.
        /// </summary>
        private IList<LayoutBox> columns;
        /// <summary>
        /// Set only by MeasureContent. Size returns this value, so it stays Empty until the table
        /// has been measured.
        /// </summary>
        private SizeF measuredSize;
        private PageBreak pageBreakBefore;
        private PageBreak pageBreakAfter;
        /// <summary>
        /// Built once on the first read of SortedChildren and never rebuilt, so later changes to
        /// Children are not reflected.
        /// </summary>
        private List<LayoutBox> sortedChildren;
        /// <summary>
        /// PointF.Empty means the offset has not been computed yet. See CurrentOffset.
        /// </summary>
        private PointF currentOffset = PointF.Empty;
        /// <summary>
        /// Defaults of 2 apply unless the orphans or widows style gives a length value.
        /// </summary>
        private int orphanMinimum = 2;
        private int widowMinimum = 2;
        /// <summary>
        /// Defaults to Avoid. The page-break-inside style can only change it to Auto or back to
        /// Avoid.
        /// </summary>
        private PageBreak pageBreakInside = PageBreak.Avoid;

        public TableBox(StyledElement element, ContainerBox container, BoxType type, RenderContext2 context) : base(ContentRange2.Create(element), container, type,
            context)
        {
            // The style is computed once and shared by the background URL, the decoration, the
            // border model and the pagination settings.
            var style = ComputedStyle();
            ExtractBackgroundImageUrl(style);
            decoration = new BoxDecoration(style, this);
            borderModel = new TableBorderModel(style);
            ReadPaginationStyle(style);
        }

        public SizeF ChildSize
        {
            get
            {
                // MaxSize is recomputed from the container and the style on each read. Its width
                // has already had the left and right decoration removed.
                var size = MaxSize;
                var topLeft = LayoutBox2.GetTopLeftOffset(decoration);
                var bottomRight = LayoutBox2.GetBottomRightOffset(decoration);

                // This is the space left for children after the decoration on both sides is
                // subtracted from MaxSize, whose width already excludes it.
                size.Height -= topLeft.Height + bottomRight.Height;

                return size;
            }
        }

        public SizeF MaxSize => ComputeMaxSize();

        private SizeF ComputeMaxSize()
        {
            // With no container the starting size is Empty, so only the decoration subtraction
            // below applies.
            var maxSize = SizeF.Empty;
            var container = Container;

            if (container != null)
                maxSize = container.ChildSize;

            if (Content != null && Content.Element != null)
            {
                var style = ComputedStyle();
                var width = style.GetPropertyCssValue("width");

                // Only CSS length values narrow the width. Keywords such as auto leave the
                // container's width in place.
                if (width != null && width is CssLengthValue)
                {
                    var computedWidth = -1f;

                    if (((CssPrimitiveValue)width).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        // A percentage is taken of the container's child width. For example, 50%
                        // of 6000 gives 6000 × 50 / 100 = 3000.
                        computedWidth = (float)(Container.ChildSize.Width * ((CssPrimitiveValue)width).GetFloatValue(CssPrimitiveType.Percentage));
                        computedWidth /= 100f;
                    }
                    else
                    {
                        // An absolute length is read in points and converted with
                        // FromPointsToTwips.
                        computedWidth = ((float)((CssLengthValue)width).GetFloatValue(CssPrimitiveType.Pt)).FromPointsToTwips();
                    }

                    // The CSS width can only narrow the available width, never widen it. With a
                    // container width of 6000, a computed 3000 gives 3000, while a computed 8000
                    // keeps 6000.
                    if (computedWidth != -1f && computedWidth < maxSize.Width)
                    {
                        maxSize.Width = computedWidth;
                    }
                }

                // The left and right decoration widths are removed only when the box has an
                // element. The vertical part is removed later in ChildSize.
                maxSize.Width -= LayoutBox2.GetTopLeftOffset(decoration).Width;
                maxSize.Width -= LayoutBox2.GetBottomRightOffset(decoration).Width;
            }

            return maxSize;
        }


        public ContainerBox Parent => Container;

        public IList<LayoutBox> Children
        {
            get
            {
                // Reading Children triggers the one-time build, so callers never see a null list.
                EnsureChildren();
                return children;
            }
        }

        /// <summary>
        /// Asking HasChildren also forces the children to be built.
        /// </summary>
        public override bool HasChildren => Children.Count > 0;

        protected virtual void EnsureChildren()
        {
            // The build runs once. Later calls return at once, even if the element tree has
            // changed since.
            if (children != null)
                return;
            children = new List<LayoutBox>();
            // An element with no child nodes leaves Children empty and returns before the column
            // count is computed, so Columns is not padded.
            if (Content.Element.FirstChild == null)
                return;
            var enumerator = BoxEnumerator.Create(Content.Element.FirstChild, this, false, RenderContext);
            // insertIndex is where the next row-like child goes. Inserting an AnonymousBox at
            // position 0 shifts the existing entries, so it also advances insertIndex to keep
            // pointing after them.
            var insertIndex = 0;
            while (enumerator.MoveNext())
            {
                LayoutBox current = enumerator.Current;
                if (current == null)
                    continue;
                {
                    if (current is TableBox2)
                    {
                        if (captionBox == null)
                            captionBox = ((TableBox2)current);
                    }
                    else if (current is AnonymousBox)
                    {
                        // For example, with [R1] and insertIndex 1, an AnonymousBox X gives [X,
                        // R1] with insertIndex 2.
                        Children.Insert(0, current);
                        insertIndex++;
                    }
                    else if (current is SpanBox)
                    {
                        // A SpanBox is inserted without advancing insertIndex, so later rows are
                        // inserted before it. For example, [R1] plus span S gives [R1, S], and a
                        // following R2 gives [R1, R2, S].
                        Children.Insert(insertIndex, current);
                    }
                    else if (current is TableRowBox)
                    {
                        // Column boxes never become children. They only feed the Columns list.
                        Columns.Add(current);
                    }
                    else if (current is InlineBox)
                    {
                        // The children of an InlineBox are taken as column boxes one by one.
                        Columns.AddRange(((InlineBox)current).Children);
                    }
                    else if (current is InlineContainerBox || current is BlockBox2)
                    {
                        Children.Insert(insertIndex, current);
                        insertIndex++;
                    }
                    else
                    {
                        // Anonymous row box.
                        var castTolerant = true;
                        // Any other box starts an anonymous row that uses the table's computed
                        // style. Following boxes of unknown kinds are gathered into this row until
                        // a recognised kind ends it.
                        var anonymousRow = new BlockBox2(ComputedStyle(), this, RenderContext);
                        anonymousRow.Children.Add(current);
                        // This inner loop consumes items from the same enumerator, so the outer
                        // loop resumes after whatever box ended the anonymous row.
                        while (enumerator.MoveNext())
                        {
                            current = enumerator.Current;
                            if (current == null)
                                continue;
                            // A caption closes the anonymous row and replaces any caption already
                            // found.
                            if (current is TableBox2)
                            {
                                anonymousRow.NormalizeChildren();
                                captionBox = ((TableBox2)current);

                                Children.Insert(insertIndex, anonymousRow);
                                insertIndex++;
                                castTolerant = false;
                                break;
                            }
                            if (current is AnonymousBox)
                            {
                                anonymousRow.NormalizeChildren();
                                Children.Insert(insertIndex, anonymousRow);
                                insertIndex++;
                                castTolerant = false;
                                Children.Insert(0, current);
                                insertIndex++;
                                break;
                            }
                            if (current is SpanBox)
                            {
                                anonymousRow.NormalizeChildren();
                                Children.Insert(insertIndex, anonymousRow);
                                insertIndex++;
                                castTolerant = false;
                                Children.Insert(insertIndex, current);
                                break;
                            }
                            // A column box ends the gathering, but castTolerant stays true, so the
                            // anonymous row is still inserted after the loop.
                            if (current is TableRowBox)
                            {
                                Columns.Add(current);
                                break;
                            }
                            if (current is InlineContainerBox || current is BlockBox2)
                            {
                                anonymousRow.NormalizeChildren();
                                Children.Insert(insertIndex, anonymousRow);
                                insertIndex++;
                                castTolerant = false;
                                Children.Insert(insertIndex, current);
                                insertIndex++;
                                break;
                            }

                            // Boxes of any kind not listed above are added to the anonymous row.
                            anonymousRow.Children.Add(current);
                        }
                        // This is reached when the enumerator ran out, or when a column box ended
                        // the row, because in both cases the row has not been inserted yet.
                        if (castTolerant)
                        {
                            anonymousRow.NormalizeChildren();
                            Children.Insert(insertIndex, anonymousRow);
                            insertIndex++;
                        }
                    }
                }
            }
            
            var maxCols = 0;
            var firstRow = FindFirstRow(this);

            if (firstRow != null)
            {
                // The first row defines the minimum number of columns of the table
                // See REC-CSS2-20080411 section 17.5.2.1 step 2
                foreach (TableCellBox column in firstRow.Children)
                {
                    maxCols += column.ColSpan;
                }
            }

            // Under automatic layout, every row is checked, so a row wider than the first raises
            // the column count.
            var layoutMethod = ComputedStyle().GetPropertyValue("table-layout");
            if (!"fixed".Equals(layoutMethod, StringComparison.InvariantCultureIgnoreCase))
            {
                // If the first row defines 3 columns in the table. If one of the other rows has 4 columns then the
                // first row is effectively corrected to have 4 columns (pretending it was declared with [0 0 0 0] columns)
                // See REC-CSS2-20080411 section 17.5.2.1 step 3; similar comment for items 3a to 3d
                int rows = GetRowIndex(this, FindLastRow(this)) + 1;

                // Each entry pairs the number of rows still covered by a cell spanning down from
                // an earlier row with that cell's colspan.
                var duplicateLayout = new List<KeyValuePair<int, int>>();

                for (int i = 0; i < rows; i++)
                {
                    var row = GetRowAt(this, i);

                    if (row != null)
                    {
                        int rowCols = 0;

                        // For example, a cell with colspan 2 and rowspan 3 in row 0 adds (2, 2).
                        // Row 1 counts 2 extra columns, leaving (1, 2). Row 2 counts 2, leaving
                        // (0, 2). From row 3 on the entry adds nothing. Entries are never removed.
                        for (int j = 0; j < duplicateLayout.Count; j++)
                        {
                            if (duplicateLayout[j].Key > 0)
                            {
                                rowCols += duplicateLayout[j].Value;
                                duplicateLayout[j] = new KeyValuePair<int, int>(duplicateLayout[j].Key - 1, duplicateLayout[j].Value);
                            }
                        }

                        foreach (TableCellBox column in row.Children)
                        {
                            rowCols += column.ColSpan;

                            if (column.RowSpan > 1)
                            {
                                int cols = column.ColSpan, rs = column.RowSpan - 1;
                                duplicateLayout.Add(new KeyValuePair<int, int>(rs, cols));
                            }
                        }

                        // For example, row 0 has a rowspan-2 cell plus one more cell, giving 2
                        // columns. Row 1 has two cells plus the carried column, giving 3. maxCols
                        // becomes 3.
                        maxCols = Math.Max(rowCols, maxCols);
                    }
                }
            }


            // Columns are only added, never removed. Column boxes already gathered beyond maxCols
            // are kept.
            while (Columns.Count < maxCols)
                Columns.Add(new TableRowBox(this, RenderContext));
        }

        internal float ResolvedWidth
        {
            get
            {
                // Every branch below caps the result at MaxSize's width.
                var size = MaxSize;
                float result;
                var tableWidth = ComputedStyle().GetPropertyCssValue("width");

                if (tableWidth != null)
                {
                    // Every non-null width is cast to CssPrimitiveValue, so the style value must
                    // be a primitive value.
                    if (((CssPrimitiveValue)tableWidth).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        var containerSize = Container.ChildSize;
                        // For example, with a container child width of 6000 and 25%, the result is
                        // 6000 × 25 / 100 = 1500, and MaxSize's width caps it.
                        result = (float)(containerSize.Width * ((CssPrimitiveValue)tableWidth).GetFloatValue(CssPrimitiveType.Percentage));

                        result /= 100f;
                        if (result >= size.Width)
                            result = size.Width;
                    }
                    else
                    {
                        if ("auto".Equals(tableWidth.CssText, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var containerSize = Container.ChildSize;
                            // For auto, the left (index 3) and right (index 1) margins, border
                            // widths and paddings are removed from the container's child width.
                            result = containerSize.Width - (decoration.Margins[3] + decoration.Margins[1] + decoration.BorderWidths[3] + decoration.BorderWidths[1] + decoration.Paddings[3] + decoration.Paddings[1]);
                            if (result >= size.Width)
                                result = size.Width;
                        }
                        else
                        {
                            // Any other value uses the number returned by vfo, capped in the same
                            // way.
                            result = ((CssPrimitiveValue)tableWidth).vfo();
                            if (result >= size.Width)
                                result = size.Width;
                        }
                    }
                }
                else
                {
                    // With no width property at all, the full MaxSize width is used.
                    result = size.Width;
                }

                return result;
            }
        }

        internal bool HasAutoWidth
        {
            get
            {
                // This returns true only when a width value is present and its text is not "auto".
                // A missing width returns false.
                var tableWidth = ComputedStyle().GetPropertyCssValue("width");

                if (tableWidth != null)
                {
                    return !"auto".Equals(tableWidth.CssText, StringComparison.InvariantCultureIgnoreCase);
                }
                return false;
            }
        }

        internal TableBorderModel Spacing => borderModel;

        internal IList<LayoutBox> Columns
        {
            get
            {
                // Columns is created on first use, so EnsureChildren can add to it before anything
                // else has run.
                if (columns == null)
                    columns = new List<LayoutBox>();
                return columns;
            }
        }

        protected override SizeF MeasureContent(SizeF maxSize)
        {
            // See http://www.w3.org/TR/CSS2/tables.html#width-layout
            // Compute anonymous table objects
            EnsureChildren();
            // margin holds the full top-left decoration offset and padding holds the full
            // bottom-right offset. Content positions start inside the top-left offset.
            var margin = LayoutBox2.GetTopLeftOffset(decoration);
            var padding = LayoutBox2.GetBottomRightOffset(decoration);
            var tableLocation = new PointF(margin.Width, margin.Height);
            var height = 0f;
            var contentWidth = 0f;

            var layoutMethod = ComputedStyle().GetPropertyValue("table-layout");

            // Each layout routine returns the table's content width. A top caption or wider
            // children can change it below.
            if ("fixed".Equals(layoutMethod, StringComparison.InvariantCultureIgnoreCase))
            {
                contentWidth = FlowLayout.LayoutFixedTable(this);
            }
            else
            {
                contentWidth = FlowLayout.LayoutAutomaticTable(this);
            }

            var captionBottom = false;

            if (captionBox != null)
            {
                var captionSide = captionBox.ComputedStyle().GetPropertyValue("caption-side");
                if ("bottom".Equals(captionSide, StringComparison.InvariantCultureIgnoreCase))
                    captionBottom = true;
                // A top caption is measured against the layout width and placed at the current
                // top, which pushes the rows down by its height. contentWidth is reset to the
                // caption's right edge, and the child loop below can widen it again.
                if (!captionBottom)
                {
                    var captionMaxSize = new SizeF(contentWidth, maxSize.Height);
                    var captionSize = captionBox.Measure(captionMaxSize);
                    captionBox.Location = new PointF(tableLocation.X, tableLocation.Y);
                    tableLocation.Y += captionSize.Height;
                    height = tableLocation.Y;
                    contentWidth = captionBox.Location.X + captionBox.Size.Width;
                }
            }

            var contentTop = tableLocation.Y;
            var verticalSpacing = 0f;
            var horizontalSpacing = 0f;

            // Row and column spacing come from the border model only when CollapseBorders is set.
            // Otherwise both stay 0.
            if (borderModel.CollapseBorders)
            {
                verticalSpacing = borderModel.VerticalSpacing;
                horizontalSpacing = borderModel.HorizontalSpacing;
            }

            tableLocation.Y += verticalSpacing;

            // Children are stacked top to bottom, each measured against ChildSize. For example,
            // with top 10, spacing 2 and child heights 100 and 50, the children land at 12 and
            // 114, and the next y is 166.
            foreach (var child in Children)
            {
                child.Location = PointF.Empty;
                child.Measure(ChildSize);
                child.Location = new PointF(tableLocation.X, tableLocation.Y);
                tableLocation.Y += child.Size.Height + verticalSpacing;
            }

            // height becomes the lowest child bottom, or the top caption's height when there are
            // no children. contentWidth becomes the widest right edge.
            foreach (var child in Children)
            {
                height = Math.Max(child.Location.Y + child.Size.Height, height);
                // Collect the maximum size of the element box for calculation bottom caption box.
                contentWidth = Math.Max(child.Location.X + child.Size.Width, contentWidth);
            }

            // Spacing is also added after the last child. In the example above, height becomes 164
            // + 2 = 166.
            height += verticalSpacing;

            // contentBottom marks the end of the row area, before any bottom caption. The columns
            // use it for their height.
            var contentBottom = height;

            if (captionBottom)
            {
                var captionMaxSize = new SizeF(contentWidth, maxSize.Height);
                var captionSize = captionBox.Measure(captionMaxSize);
                // The bottom caption is placed at the y the child loop reached, which already
                // includes the trailing spacing.
                captionBox.Location = new PointF(tableLocation.X, tableLocation.Y);
                height += captionSize.Height;
                contentWidth = Math.Max(captionBox.Location.X + captionBox.Size.Width, contentWidth);
            }

            // Columns start one horizontal spacing in from the left. Each one advances the x
            // position by its ColumnWidthValue plus spacing, so widths 100 and 80 with spacing 2
            // put them at x + 2 and x + 104.
            var cc1 = tableLocation.X + horizontalSpacing;

            foreach (TableRowBox column in Columns)
            {
                column.Location = new PointF(cc1, contentTop);
                // Every column gets the same height: the row area, from below any top caption down
                // to contentBottom.
                column.ApplyRowHeight(contentBottom - contentTop);
                cc1 += column.ColumnWidthValue + horizontalSpacing;
            }

            // Only the bottom-right decoration is added here, because the positions above already
            // include the top-left offset.
            measuredSize = new SizeF(contentWidth + padding.Width, height + padding.Height);

            return measuredSize;
        }

        public override SizeF Size => measuredSize;

        public override void Draw(GraphicsRenderContext context, RenderContent content)
        {
            var status = content.CurrentBoxStatus.Status;
            // Nothing is drawn when the layout status marks this box as Empty or None.
            if (status == BoxLayoutStatus.Empty || status == BoxLayoutStatus.None)
                return;

            var tableBoxLocation = Location;
            var tableBoxSize = Size;
            var drawingRect = new RectangleF(tableBoxLocation, tableBoxSize);
            // The canvas state is saved and the origin moved to the table's location, so children
            // draw in table coordinates. PopState at the end restores it.
            context.Canvas.PushState();
            context.Canvas.Transform =
            MatrixEx.Translate(context.Canvas.Transform, drawingRect.Location.X, drawingRect.Location.Y, MatrixOrderEx.Prepend);
            var style = ComputedStyle();
            var col = style.GetPropertyCssValue("background-color");
            var bgcol = Color.Transparent;

            if (col != null)
            {
                bgcol = LayoutBox2.ParseBackgroundColor(col);
            }

            var drawTop = true;

            var drawBottom = true;

            var bs = content.CurrentBoxStatus;

            // Top and bottom edges are treated as cut only when there are children.
            // IsLayoutExhausted failing means the table's top is not on this page, and
            // HasFullLayoutStatus failing means its bottom is not.
            if (SortedChildren.Count > 0)
            {
                if (!BorderRenderer2.IsLayoutExhausted(this, bs))
                {
                    drawTop = false;
                }

                if (!BorderRenderer2.HasFullLayoutStatus(bs))
                {
                    drawBottom = false;
                }
            }


            // Compute the rect of the background color rect.
            var bgrect = new RectangleF(0f, 0f, Size.Width, Size.Height);

            // The background starts at the first visible child. Its Y is added up through its
            // containers until this table is reached. For example, a row at 200 inside a container
            // at 30 gives an offset of 230, so the rect starts at 230 and is 230 shorter.
            if (!drawTop)
            {
                LayoutBox box = BorderRenderer2.FindFirstVisibleChild(this, bs);
                var offset = box.Location.Y;
                box = box.Container as LayoutBox;

                for (; box != null; box = box.Container as LayoutBox)
                {
                    if (box == this)
                        break;
                    offset += box.Location.Y;
                }

                bgrect.Y += offset;
                bgrect.Height -= offset;
            }

            // top becomes the bottom of the last visible child in table coordinates. The
            // background loses everything below it, that is Size.Height − top.
            if (!drawBottom)
            {
                LayoutBox box = BorderRenderer2.FindLastVisibleChild(this, bs);
                var top = box.Location.Y;
                top += box.Size.Height;
                box = box.Container as LayoutBox;

                for (; box != null; box = box.Container as LayoutBox)
                {
                    if (box == this)
                        break;
                    top += box.Location.Y;
                }

                bgrect.Height = bgrect.Height - (Size.Height - top);
            }

            // The background sits inside the margins. The top and bottom margins are removed only
            // for edges drawn on this page.
            if (!decoration.IsEmpty)
            {
                bgrect.X += decoration.Margins[3];
                bgrect.Y += drawTop ? decoration.Margins[0] : 0f;
                bgrect.Width -= decoration.Margins[1] + decoration.Margins[3];
                bgrect.Height -= (drawBottom ? decoration.Margins[2] : 0f) + (drawTop ? decoration.Margins[0] : 0f);
            }

            // A background image takes precedence over the background colour.
            if (!string.IsNullOrEmpty(BackgroundImageUrl))
            {
                var image = RenderContext.ImageService;
                var repeatOption = TextLayoutHelper.ParseBackgroundRepeat(style.GetPropertyCssValue("background-repeat").CssText);

                FrameRenderer.FillBackground(
                    BorderRenderer2.GetImage(image, BackgroundImageUrl), context.Canvas, bgrect, repeatOption);
            }
            else if (bgcol.A != Color.Transparent.A)
            {
                // Skip transparent.
                using (var brush = context.Canvas.CreateSolidBrush(bgcol))
                {
                    context.Canvas.FillRectangle(brush, bgrect);
                }
            }

            // Container children are paired in order with the children of the table's status node.
            // rowIndex counts how many of those nodes have been used.
            var rowIndex = 0;

            for (var index = 0; index < SortedChildren.Count; index++)
            {
                if (SortedChildren[index] is BoxContainer cbox && bs.HasChildren && bs.Children.Count > rowIndex)
                {
                    // The child's own status node is swapped in for its draw and then restored, so
                    // later children, the borders and the caption see the table's node again.
                    content.CurrentBoxStatus = content.CurrentBoxStatus.Children[rowIndex];

                    ((LayoutBox)cbox).Draw(context, content);

                    rowIndex++;

                    content.CurrentBoxStatus = bs;
                }
                else
                {
                    // Other children are drawn only when their index is at or after StartPosition,
                    // and at or before EndPosition unless the status is All.
                    if (index < bs.StartPosition)
                    {
                        continue;
                    }
                    if (index > bs.EndPosition && bs.Status != BoxLayoutStatus.All)
                    {
                        continue;
                    }
                    // A drawn non-container child gets its own context whose node has the All
                    // status.
                    var selected = new BoxStatusContext
                    {
                        CurrentBoxStatus = new BoxLayoutNode(0, -1, int.MaxValue,
                            BoxLayoutStatus.All)
                    };

                    SortedChildren[index].Draw(context, selected);
                }
            }

            // Borders are painted only when CollapseBorders is set, inside the same clipped rect,
            // and top or bottom edges are skipped when cut by the page.
            if (borderModel.CollapseBorders)
            {
                var drawborder = new BoxBorderPainter(decoration, bgrect, context.Canvas, drawTop, drawBottom);

                drawborder.ProcessDrawBorders();
            }

            // The caption is drawn with the table's own status, after the rows and borders.
            if (captionBox != null)
                captionBox.Draw(context, content);

            content.CurrentBoxStatus = bs;
            context.Canvas.PopState();
        }

        internal static BlockBox2 FindFirstRow(ContainerBox box)
        {
            // Only the first child is inspected: a BlockBox2 is returned and an InlineContainerBox
            // is searched the same way. Anything else, or an empty box, gives null. The loop body
            // runs at most once.
            var count = box.Children.Count;
            for (var i = 0; i < count; i++)
            {
                LayoutBox child = box.Children[0];

                if (child is BlockBox2)
                    return child as BlockBox2;

                if (child is InlineContainerBox)
                    return FindFirstRow((InlineContainerBox)child);

                break;
            }

            return null;
        }

        internal static BlockBox2 FindLastRow(ContainerBox box)
        {
            // This mirrors FindFirstRow using the last child.
            var count = box.Children.Count;
            for (var i = 0; i < count; i++)
            {
                LayoutBox child = box.Children[box.Children.Count - 1];

                if (child is BlockBox2)
                    return child as BlockBox2;

                if (child is InlineContainerBox)
                    return FindLastRow((InlineContainerBox)child);

                break;
            }

            return null;
        }

        internal static float SumRowHeights(ContainerBox box, BlockBox2 row, int count, float verticalSpacing)
        {
            // Null arguments or a count of zero or less give 0.
            if (box == null || row == null || count <= 0)
                return 0f;

            var y = 0f;
            var i = GetRowIndex(box, row);

            // count rows are summed from the row's grid index, each as ContentHeight plus spacing.
            // For example, heights 20 and 30 with spacing 2 give 54. Indices past the last row add
            // nothing, and a row not found starts from index 0.
            for (var j = i; j < i + count; j++)
            {
                var col = GetRowAt(box, j);
                if (col != null)
                    y += col.ContentHeight + verticalSpacing;
            }

            return y;
        }


        /// <summary>
        /// The grid index counts rows in order, those inside an InlineContainerBox included. For
        /// example, a row followed by an inline container holding 3 rows supplies indices 0 to 3.
        /// </summary>
        internal static BlockBox2 GetRowAt(ContainerBox box, int index)
        {
            // Children that are neither BlockBox2 nor InlineContainerBox take no index. Inside an
            // inline container, only BlockBox2 grandchildren are counted. Negative or too large
            // indices give null.
            var rowNumber = 0;
            for (var i = 0; i < box.Children.Count; i++)
            {
                var child = box.Children[i];
                var row = child as BlockBox2;

                if (row != null)
                {
                    if (rowNumber++ == index)
                        return row;
                    continue;
                }

                if (child is InlineContainerBox)
                {
                    for (var j = 0; j < ((InlineContainerBox)child).Children.Count; j++)
                    {
                        var grandChild = ((InlineContainerBox)child).Children[j];

                        if (grandChild is BlockBox2)
                        {
                            if (rowNumber++ == index)
                                return grandChild as BlockBox2;
                        }
                    }
                }
            }

            return null;
        }

        internal static int GetRowIndex(ContainerBox box, BlockBox2 row)
        {
            // This uses the same numbering as GetRowAt.
            var rowNumber = 0;
            for (var i = 0; i < box.Children.Count; i++)
            {
                var child = box.Children[i];

                if (child is BlockBox2)
                {
                    if (child == row)
                        return rowNumber;
                    rowNumber++;
                    continue;
                }

                if (child is InlineContainerBox)
                {
                    for (var j = 0; j < ((InlineContainerBox)child).Children.Count; j++)
                    {
                        var grandChild = ((InlineContainerBox)child).Children[j];

                        if (grandChild is BlockBox2)
                        {
                            if (grandChild == row)
                                return rowNumber;
                            rowNumber++;
                        }
                    }
                }
            }
            // A row that is not found also gives 0, the same as the first row.
            return 0;
        }

        internal void ResolveHorizontalBorders()
        {
            // The rows are flattened in grid order. Every grandchild of an inline container is
            // added, so those grandchildren must be BlockBox2 rows for the loop below.
            var rows = new System.Collections.ArrayList();
            foreach (var child in Children)
            {
                if (child is BlockBox2)
                {
                    rows.Add(child);
                }
                else if (child is InlineContainerBox)
                {
                    foreach (var grandChild in ((InlineContainerBox)child).Children)
                    {
                        rows.Add(grandChild);
                    }
                }
            }

            for (var rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                var row = rows[rowIndex] as BlockBox2;

                for (var cellIndex = 0; cellIndex < row.Children.Count; cellIndex++)
                {
                    // Each row child is expected to be a TableCellBox whose ColumnIndex lies
                    // within Columns.
                    var c = row.Children[cellIndex] as TableCellBox;
                    var columnInfo = Columns[c.ColumnIndex] as TableRowBox;

                    // Also, left border only applies to the leftmost column, and
                    // Right border of the bottom/right most column.
                    var c_w = new BorderEdge(c.Edges, BoxSide.Left); // Side of c's width to check if it should overwrite.

                    // For the leftmost column, the candidate edge is the stronger of the table's
                    // and the column's left edge, and the row's edge is then raised to it. The
                    // cell takes the result only if it beats the cell's own edge. Which edge is
                    // stronger is decided by BorderEdge's comparison.
                    if (c.ColumnIndex == 0)
                    {
                        // Left edge of the table.

                        var table_w = new BorderEdge(decoration,
                            BoxSide.Left);

                        // Comparing collapsed and non-clamped values.

                        var w = new BorderEdge(columnInfo.Borders,
                            BoxSide.Left);

                        if (table_w > w)
                        {
                            // Use highest value for comparison.
                            w = table_w;
                        }

                        var row_w = new BorderEdge(row.Metrics, BoxSide.Left);
                        if (w > row_w)
                        {
                            // Use highest value for comparison.
                            row_w = w;
                        }
                        if (row_w > c_w)
                        {
                            // Collapsing border on a given border-width/border-style/border-color.
                            c.Edges.BorderStyles[3] = row_w.Style;
                            c.Edges.BorderColors[3] = row_w.Color;
                            c.Edges.BorderWidths[3] = row_w.Width;
                            c.ApplyPadding();
                        }

                        // For the leftmost column, TopBorderValue keeps the full left width. Inner
                        // columns below keep half, because there the width is shared between two
                        // cells.
                        columnInfo.TopBorderValue = Math.Max(columnInfo.TopBorderValue,
                           c.Edges.BorderWidths[3]);
                    }
                    else
                    {
                        // Not left edge of the table.

                        // Comparing collapsed and non-clamped values.

                        var w = new BorderEdge(columnInfo.Borders,
                            BoxSide.Left);
                        // An inner cell first takes the column's left edge if that is stronger.
                        if (w > c_w)
                        {
                            // Collapsing border on a given border-width/border-style/border-color.
                            c_w = w;
                            c.Edges.BorderStyles[3] = w.Style;
                            c.Edges.BorderColors[3] = w.Color;
                            c.Edges.BorderWidths[3] = w.Width;

                            c.ApplyPadding();
                        }

                        var leftNeighbour = Columns[c.ColumnIndex - 1] as TableRowBox;

                        if (leftNeighbour != null)
                        {
                            var leftNeighbourCell = leftNeighbour.CellAt(rowIndex);
                            if (leftNeighbourCell != null)
                            {
                                var leftn_w = new BorderEdge(leftNeighbourCell.Edges,
                                    BoxSide.Right);

                                // After this step the neighbour's right edge and the cell's left
                                // edge match. On a tie, the left neighbour's edge wins.
                                if (leftn_w < c_w)
                                {
                                    // Collapsing border on a given border-width/border-style/border-color.
                                    leftNeighbourCell.Edges.BorderStyles[1] = c_w.Style;
                                    leftNeighbourCell.Edges.BorderColors[1] = c_w.Color;
                                    leftNeighbourCell.Edges.BorderWidths[1] = c_w.Width;

                                    leftNeighbourCell.ApplyPadding();
                                }
                                else
                                {
                                    c.Edges.BorderStyles[3] = leftn_w.Style;
                                    c.Edges.BorderColors[3] = leftn_w.Color;
                                    c.Edges.BorderWidths[3] = leftn_w.Width;

                                    c.ApplyPadding();
                                }
                            }

                            // Half the resulting width is recorded on the left neighbour column's
                            // BottomBorderValue.
                            leftNeighbour.BottomBorderValue = Math.Max(leftNeighbour.BottomBorderValue,
                                c.Edges.BorderWidths[3] / 2f);
                        }

                        columnInfo.TopBorderValue = Math.Max(columnInfo.TopBorderValue,
                             c.Edges.BorderWidths[3] / 2f);
                    }

                    // Now repeat the process for the right side of the cell
                    if (c.ColSpan > 1)
                    {
                        // If the cell is alone in its column, and spans more than one
                        // via its span attribute, its right border will be non-existent.
                        // This fixes that.
                        columnInfo = Columns[c.ColumnIndex + c.ColSpan - 1] as TableRowBox;
                    }

                    c_w = new BorderEdge(c.Edges, BoxSide.Right);

                    // The right table edge is used when the last spanned column is the last one.
                    // With 4 columns, ColumnIndex 1 and ColSpan 3 give 3 ≥ 3.
                    if (c.ColumnIndex + c.ColSpan - 1 >= Columns.Count - 1)
                    {
                        // Table right edge
                        var table_w = new BorderEdge(decoration,
                            BoxSide.Right);

                        // Comparing collapsed and non-clamped values.

                        var w = new BorderEdge(columnInfo.Borders,
                            BoxSide.Right);

                        if (table_w > w)
                        {
                            // Use highest value for comparison.
                            w = table_w;
                        }

                        var row_w = new BorderEdge(row.Metrics, BoxSide.Right);
                        if (w > row_w)
                        {
                            // Use highest value for comparison.
                            row_w = w;
                        }
                        if (row_w > c_w)
                        {
                            // Collapsing border on a given border-width/border-style/border-color.
                            c.Edges.BorderStyles[1] = row_w.Style;
                            c.Edges.BorderColors[1] = row_w.Color;
                            c.Edges.BorderWidths[1] = row_w.Width;

                            c.ApplyPadding();
                        }

                        columnInfo.BottomBorderValue = Math.Max(columnInfo.BottomBorderValue,
                            c.Edges.BorderWidths[1] / 2f);
                    }
                    else
                    {
                        var w = new BorderEdge(columnInfo.Borders,
                            BoxSide.Right);

                        if (w > c_w)
                        {
                            // Collapsing border on a given border-width/border-style/border-color.
                            c_w = w;
                            c.Edges.BorderStyles[1] = w.Style;
                            c.Edges.BorderColors[1] = w.Color;
                            c.Edges.BorderWidths[1] = w.Width;

                            c.ApplyPadding();
                        }

                        // The right neighbour is the column just after the span.
                        var rightNeighbour = Columns[c.ColumnIndex + c.ColSpan] as TableRowBox;

                        if (rightNeighbour != null)
                        {
                            var rightNeighbourCell = rightNeighbour.CellAt(rowIndex);
                            if (rightNeighbourCell != null)
                            {
                                var rightn_w = new BorderEdge(rightNeighbourCell.Edges,
                                    BoxSide.Left);

                                // On a tie here the current cell's edge is copied to the
                                // neighbour, which is the opposite of the tie rule on the left
                                // side.
                                if (rightn_w > c_w)
                                {
                                    // Collapsing border on a given border-width/border-style/border-color.
                                    c.Edges.BorderStyles[1] = rightn_w.Style;
                                    c.Edges.BorderColors[1] = rightn_w.Color;
                                    c.Edges.BorderWidths[1] = rightn_w.Width;

                                    c.ApplyPadding();
                                }
                                else
                                {
                                    rightNeighbourCell.Edges.BorderStyles[3] = c_w.Style;
                                    rightNeighbourCell.Edges.BorderColors[3] = c_w.Color;
                                    rightNeighbourCell.Edges.BorderWidths[3] = c_w.Width;

                                    rightNeighbourCell.ApplyPadding();
                                }
                            }

                            rightNeighbour.TopBorderValue = Math.Max(
                                rightNeighbour.TopBorderValue, c.Edges.BorderWidths[1] / 2f);
                        }

                        columnInfo.BottomBorderValue = Math.Max(columnInfo.BottomBorderValue,
                             c.Edges.BorderWidths[1] / 2f);
                    }
                }
            }

            // The vertical pass runs as the second step, so calling ResolveHorizontalBorders
            // resolves all four sides.
            ResolveVerticalBorders();
        }

        internal void ResolveVerticalBorders()
        {
            var rows = new System.Collections.ArrayList();
            foreach (var child in Children)
            {
                if (child is BlockBox2)
                {
                    rows.Add(child);
                }
                else if (child is InlineContainerBox)
                {
                    foreach (var grandChild in ((InlineContainerBox)child).Children)
                    {
                        rows.Add(grandChild);
                    }
                }
            }

            for (var rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                // colIndex is the cell's grid position, summed from the colspans of earlier cells
                // in this row. It is used to find the cell above and the cell below.
                var colIndex = 0;
                var row = rows[rowIndex] as BlockBox2;

                for (var cellIndex = 0; cellIndex < row.Children.Count; cellIndex++)
                {
                    var c = row.Children[cellIndex] as TableCellBox;
                    var columnInfo = Columns[c.ColumnIndex] as TableRowBox;

                    var c_w = new BorderEdge(c.Edges, BoxSide.Top); // Side of c's width to check if it should overwrite.

                    // For the first row, the candidate top edge is the stronger of the table's,
                    // the column's and the row's, applied the same way as on the left side.
                    if (rowIndex == 0)
                    {
                        // Top edge of the table.
                        var table_w = new BorderEdge(decoration,
                            BoxSide.Top);

                        // comparing collapsed and non-clamped values.

                        var w = new BorderEdge(columnInfo.Borders,
                            BoxSide.Top);

                        if (table_w > w)
                        {
                            // Use highest value for comparison.
                            w = table_w;
                        }

                        var row_w = new BorderEdge(row.Metrics, BoxSide.Top);
                        if (w > row_w)
                        {
                            // Use highest value for comparison.
                            row_w = w;
                        }
                        if (row_w > c_w)
                        {
                            // Collapsing border on a given border-width/border-style/border-color.
                            c.Edges.BorderStyles[0] = row_w.Style;
                            c.Edges.BorderColors[0] = row_w.Color;
                            c.Edges.BorderWidths[0] = row_w.Width;

                            c.ApplyPadding();
                        }

                        // ChildTop keeps the full top width on the first row and half the width on
                        // other rows.
                        row.ChildTop = Math.Max(row.ChildTop, c.Edges.BorderWidths[0]);
                    }
                    else
                    {
                        // Not top edge of the table.

                        // Comparing collapsed and non-clamped values.

                        var aboveNeighbour = rows[rowIndex - 1] as BlockBox2;

                        if (aboveNeighbour != null)
                        {
                            var aboveNeighbourCell = aboveNeighbour.FindChildAt(colIndex);

                            if (aboveNeighbourCell != null)
                            {
                                var aboven_w = new BorderEdge(aboveNeighbourCell.Edges,
                                    BoxSide.Bottom);
                                // The stronger top edge is written to both cells. On a tie, the
                                // edge of the cell above wins.
                                if (c_w > aboven_w)
                                {
                                    // Collapsing border on a given border-width/border-style/border-color.
                                    aboveNeighbourCell.Edges.BorderStyles[2] = c_w.Style;
                                    aboveNeighbourCell.Edges.BorderColors[2] = c_w.Color;
                                    aboveNeighbourCell.Edges.BorderWidths[2] = c_w.Width;

                                    aboveNeighbourCell.ApplyPadding();
                                }
                                else
                                {
                                    c.Edges.BorderStyles[0] = aboven_w.Style;
                                    c.Edges.BorderColors[0] = aboven_w.Color;
                                    c.Edges.BorderWidths[0] = aboven_w.Width;

                                    c.ApplyPadding();
                                }
                            }

                            // Half the shared width is added to the above row's ExtraSpacing and
                            // to this row's ChildTop.
                            aboveNeighbour.ExtraSpacing = Math.Max(aboveNeighbour.ExtraSpacing,
                                c.Edges.BorderWidths[0] / 2f);
                        }

                        row.ChildTop = Math.Max(row.ChildTop,
                           c.Edges.BorderWidths[0] / 2f);
                    }


                    if (c.RowSpan > 1)
                    {
                        // If the cell is alone in its row, and spans more than one via its
                        // rowspan attribute, its bottom border otherwise will be non-existent.
                        row = rows[Math.Min(rowIndex + c.RowSpan, rows.Count) - 1] as BlockBox2;
                    }

                    c_w = new BorderEdge(c.Edges, BoxSide.Bottom);

                    // The bottom table edge is used when the last spanned row is the last row.
                    if (rowIndex + c.RowSpan - 1 >= rows.Count - 1)
                    {
                        // Table bottom edge
                        var table_w = new BorderEdge(decoration,
                            BoxSide.Bottom);

                        // Comparing collapsed and non-clamped values.

                        var w = new BorderEdge(columnInfo.Borders,
                            BoxSide.Bottom);

                        if (table_w > w)
                        {
                            // Use highest value for comparison.
                            w = table_w;
                        }

                        var row_w = new BorderEdge(row.Metrics, BoxSide.Bottom);
                        if (w > row_w)
                        {
                            // Use highest value for comparison.
                            row_w = w;
                        }
                        if (row_w > c_w)
                        {
                            // Collapsing border on a given border-width/border-style/border-color.
                            c.Edges.BorderStyles[2] = row_w.Style;
                            c.Edges.BorderColors[2] = row_w.Color;
                            c.Edges.BorderWidths[2] = row_w.Width;

                            c.ApplyPadding();
                        }

                        row.ExtraSpacing = Math.Max(row.ExtraSpacing,
                            c.Edges.BorderWidths[2] / 2f);
                    }
                    else
                    {
                        // The below neighbour is the row just after the span.
                        var belowNeighbour = rows[rowIndex + c.RowSpan] as BlockBox2;

                        if (belowNeighbour != null)
                        {
                            var belowNeighourCell = belowNeighbour.FindChildAt(colIndex);
                            if (belowNeighourCell != null)
                            {
                                var belown_w = new BorderEdge(belowNeighourCell.Edges,
                                  BoxSide.Top);

                                // On a tie, the current cell's bottom edge is copied to the cell
                                // below.
                                if (belown_w > c_w)
                                {
                                    // Collapsing border on a given border-width/border-style/border-color.
                                    c.Edges.BorderStyles[2] = belown_w.Style;
                                    c.Edges.BorderColors[2] = belown_w.Color;
                                    c.Edges.BorderWidths[2] = belown_w.Width;
                                    c.ApplyPadding();
                                }
                                else
                                {
                                    belowNeighourCell.Edges.BorderStyles[0] = c_w.Style;
                                    belowNeighourCell.Edges.BorderColors[0] = c_w.Color;
                                    belowNeighourCell.Edges.BorderWidths[0] = c_w.Width;

                                    belowNeighourCell.ApplyPadding();
                                }
                            }

                            // Half the shared width becomes the below row's ChildTop and this
                            // row's ExtraSpacing.
                            belowNeighbour.ChildTop = Math.Max(
                               belowNeighbour.ChildTop,
                               c.Edges.BorderWidths[2] / 2f);
                        }

                        row.ExtraSpacing = Math.Max(row.ExtraSpacing,
                             c.Edges.BorderWidths[2] / 2f);
                    }

                    colIndex += c.ColSpan;
                }
            }
        }

        public override float MinimumContentWidth
        {
            get
            {
                // This is the sum of every column's minimum width. It reads the columns field
                // directly, so the columns must already have been built.
                var widthOfWidestWord = 0f;

                foreach (TableRowBox column in columns)
                {
                    widthOfWidestWord += column.MinimumContentWidth;
                }
                return widthOfWidestWord;
            }
        }

        public int OrphanMinimum => orphanMinimum;

        public int WidowMinimum => widowMinimum;

        /// <summary>
        /// A table never reports that its content can overflow.
        /// </summary>
        public bool ContentCanOverflow => false;

        public PageBreak PageBreakBefore => pageBreakBefore;

        public PageBreak PageBreakAfter => pageBreakAfter;

        public PageBreak PageBreakInside => pageBreakInside;

        public override List<LayoutBox> SortedChildren
        {
            get
            {
                // The list is built once: the caption first if there is one, then the children. It
                // is then ordered by LayoutBox's default comparison, and List.Sort is not stable,
                // so equal items may change order.
                if (sortedChildren == null)
                {
                    sortedChildren = new List<LayoutBox>();

                    var caption = captionBox;
                    if (caption != null)
                        sortedChildren.Add(captionBox);

                    sortedChildren.AddRange(Children);
                    sortedChildren.Sort();
                }

                return sortedChildren;
            }
        }

        public PointF CurrentOffset
        {
            get
            {
                // The offset is cached as the parent's offset plus this box's location. If that
                // sum is (0, 0), it is recomputed on every read.
                if (currentOffset.Equals(PointF.Empty))
                    currentOffset = new PointF(Parent.CurrentOffset.X + Location.X, Parent.CurrentOffset.Y + Location.Y);

                return currentOffset;
            }
        }

        private void ReadPaginationStyle(CssStyle style)
        {
            // Get the minimum number of lines which will be allowed at the
            // start of a page.
            var orpKV = style.GetPropertyCssValue("orphans");
            // orphans and widows are used only when they are CSS length values. The number is
            // truncated to an int, so 2.7 gives 2.
            if (orpKV != null)
            {
                if (orpKV is CssLengthValue)
                {
                    orphanMinimum = (int)((CssLengthValue)orpKV)
                        .GetFloatValue(CssPrimitiveType.Number);
                }
            }

            // Get the minimum number of lines which will be allowed on
            // the final page of the box.
            orpKV = style.GetPropertyCssValue("widows");
            if (orpKV != null)
            {
                if (orpKV is CssLengthValue)
                {
                    widowMinimum = (int)((CssLengthValue)orpKV)
                        .GetFloatValue(CssPrimitiveType.Number);
                }
            }

            // Get information about page breaks before the block box.
            var s1 = style.GetPropertyValue("page-break-before");
            // Values must match the lowercase keywords exactly. Any other value leaves the field
            // unchanged.
            if (s1 != null)
            {
                switch (s1)
                {
                    case "auto":
                        pageBreakBefore = PageBreak.Auto;
                        break;
                    case "avoid":
                        pageBreakBefore = PageBreak.Avoid;
                        break;
                    case "always":
                        pageBreakBefore = PageBreak.Always;
                        break;
                    case "left":
                        pageBreakBefore = PageBreak.Left;
                        break;
                    case "right":
                        pageBreakBefore = PageBreak.Right;
                        break;
                }
            }

            // Get information about page breaks after the block box.
            s1 = style.GetPropertyValue("page-break-after");
            if (s1 != null)
            {
                switch (s1)
                {
                    case "auto":
                        pageBreakAfter = PageBreak.Auto;
                        break;
                    case "avoid":
                        pageBreakAfter = PageBreak.Avoid;
                        break;
                    case "always":
                        pageBreakAfter = PageBreak.Always;
                        break;
                    case "left":
                        pageBreakAfter = PageBreak.Left;
                        break;
                    case "right":
                        pageBreakAfter = PageBreak.Right;
                        break;
                }
            }

            // Get information about the page breaks inside the block box.
            s1 = style.GetPropertyValue("page-break-inside");
            // Only auto and avoid are recognised for page-break-inside.
            if (s1 != null)
            {
                switch (s1)
                {
                    case "auto":
                        pageBreakInside = PageBreak.Auto;
                        break;
                    case "avoid":
                        pageBreakInside = PageBreak.Avoid;
                        break;
                }
            }
        }

        /// <summary>
        /// A minimal RenderContent that carries only a status node. Draw uses it to draw a
        /// non-container child with the All status.
        /// </summary>
        private sealed class BoxStatusContext : RenderContent
        {
            public BoxLayoutNode CurrentBoxStatus
            {
                get { return currentBoxStatus; }
                set { currentBoxStatus = value; }
            }

            private BoxLayoutNode currentBoxStatus;
        }
    }
}
