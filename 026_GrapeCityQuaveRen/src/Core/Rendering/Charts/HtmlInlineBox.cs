/*
 * Lays out and draws boxes for inline and block content, where a BlockBox2 behaves as a table row
 * holding cells and an InlineContainerBox stacks its children vertically. Each container builds
 * its children lazily from its element's DOM children through BoxEnumerator, caches them, and
 * keeps a separately cached sorted copy that Draw walks. Measuring places the children in the
 * container's own coordinates, and Draw then translates the canvas by the box's Location. Draw
 * also steps through the layout status tree in parallel, handing each drawable child container the
 * next status child. Both container classes read orphans, widows and page-break settings from CSS
 * when they are built.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Lays out its children in a horizontal run. The children are built from the element's DOM
    /// children on first access and then cached.
    /// </summary>
    internal sealed class InlineBox : LayoutBox
    {
        internal InlineBox(StyledElement element, ContainerBox container, RenderContext2 context)
            : base(ContentRange2.Create(element), container, BoxType.Inline, context) { }

        private IList<LayoutBox> _children;
        public IList<LayoutBox> Children
        {
            get
            {
                if (_children != null)
                    return _children;
                // The list is assigned before enumeration, so an element with no children caches
                // an empty list and is not looked at again.
                _children = new List<LayoutBox>();
                XmlNode currentChildNode = Content.Element.FirstChild;

                if (currentChildNode != null)
                {
                    // The enumerator gets this box's container rather than this box, so the
                    // children resolve their sizes against the same container as this box.
                    BoxEnumerator enumerator = BoxEnumerator.Create(Content.Element.FirstChild, Container, false, RenderContext);
                    while (enumerator.MoveNext())
                    {
                        _children.Add(enumerator.Current);
                    }
                }
                return _children;
            }
        }

        /// <summary>The children side by side: their widths add up, the tallest gives the height.</summary>
        protected override SizeF MeasureContent(SizeF maxSize)
        {
            float width = 0, height = 0;
            foreach (var child in Children)
            {
                var size = child.Measure(maxSize);
                width += size.Width;
                height = Math.Max(height, size.Height);
            }
            return new SizeF(width, height);
        }

        /// <summary>
        /// Draws the children in list order without translating the canvas, so their locations must
        /// already be in the caller's coordinates.
        /// </summary>
        public override void Draw(GraphicsRenderContext context, RenderContent content)
        {
            foreach (var child in Children)
                child.Draw(context, content);
        }
    }
    /// <summary>
    /// Behaves exactly like InlineContainerBox. The separate type only tells span content apart.
    /// </summary>
    internal class SpanBox : InlineContainerBox
    {
        public SpanBox(StyledElement element, ContainerBox container, RenderContext2 context) :
            base(element, container, context)
        { }
    }
    /// <summary>
    /// Behaves exactly like InlineContainerBox. The separate type only tells anonymous content
    /// apart.
    /// </summary>
    internal class AnonymousBox : InlineContainerBox
    {
        public AnonymousBox(StyledElement element, ContainerBox container, RenderContext2 context) :
            base(element, container, context)
        { }
    }
    /// <summary>
    /// Acts as a table row: once the children are built, every child is a TableCellBox, because any
    /// other boxes get wrapped in generated cells. MeasureContent sizes the cells to the row
    /// height, which the table sets through ContentHeight, ChildTop and ExtraSpacing.
    /// </summary>
    internal class BlockBox2 : ParentBox, ContainerBox, BoxContainer
    {
        /// <summary>
        /// Decoration derived from the style. ChildSize subtracts its offsets from the available
        /// size.
        /// </summary>
        private BoxDecoration _flowMetrics;
        private CssStyle _returnCurrentStyle;
        /// <summary>
        /// The row's line height. Outside code sets it through ContentHeight, and MeasureContent
        /// may raise it to a larger CSS height.
        /// </summary>
        private float _lineHeight;
        /// <summary>
        /// The top that MeasureContent gives every cell, set through ChildTop.
        /// </summary>
        private float _lineVerticalAdjust;
        /// <summary>
        /// Extra height added to each cell's bottom when the row's height is computed, set through
        /// ExtraSpacing.
        /// </summary>
        private float _extraSpacing;
        private IList<LayoutBox> _children;
        private PageBreak _breakBefore;
        private PageBreak _breakAfter;
        private List<LayoutBox> _sortedChildren;
        private PointF _currentOffset = PointF.Empty;
        /// <summary>
        /// Orphans and widows default to 2 and page-break-inside defaults to Avoid, unless
        /// ParseStyle finds CSS values.
        /// </summary>
        private int _orphans = 2;
        private int _widows = 2;
        private PageBreak _breakInside = PageBreak.Avoid;

        /// <summary>
        /// Builds a row for a DOM element. Its margins are replaced by four zeros after the
        /// decoration is built from the computed style.
        /// </summary>
        public BlockBox2(StyledElement element, ContainerBox container, RenderContext2 context)
            : base(ContentRange2.Create(element), container, BoxType.Inline, context)
        {
            var style = ComputedStyle();
            _flowMetrics = new BoxDecoration(style, this);
            _flowMetrics.Margins = new float[4];
            ParseStyle(style);
        }

        /// <summary>
        /// Builds a row with no content element, using the given style, which ComputedStyle then
        /// returns. This row's children come only from outside code, and NormalizeChildren wraps
        /// them into cells.
        /// </summary>
        public BlockBox2(CssStyle style, ContainerBox container, RenderContext2 context) :
            base(null, container, BoxType.Inline, context)
        {
            _flowMetrics = new BoxDecoration(style, this);
            _returnCurrentStyle = style;
            ParseStyle(style);
        }

        /// <summary>
        /// Returns the container's ChildSize, or an empty size when there is no container, so
        /// nested containers shrink by each level's decoration.
        /// </summary>
        private SizeF AvailableSize()
        {
            var size = SizeF.Empty;
            ContainerBox container = Container;

            if (container != null)
                size = container.ChildSize;
            return size;
        }

        /// <summary>
        /// Returns the largest first-line baseline among cells with the default vertical alignment
        /// that have at least one line, or -1 when no cell qualifies. MeasureContent passes it to
        /// each cell's AlignVertically.
        /// </summary>
        private float GetMaxBaseLine()
        {
            float maxHeight = -1;
            // The cast in the foreach throws if a child is not a TableCellBox, so the children
            // must already be cells, as EnsureChildren guarantees.
            foreach (TableCellBox cell in Children)
            {
                if (cell.VerticalAlign == default && cell.Lines.Count > 0)
                    maxHeight = Math.Max(maxHeight, cell.Lines[0].Baseline);
            }

            return maxHeight;
        }

        /// <summary>
        /// Maps a column index to the cell covering it by adding up the spans. With spans 2, 1 and
        /// 3 the running totals are 2, 3 and 6, so index 1 gives the first cell, 2 the second, 3 to
        /// 5 the third, and 6 or more gives null.
        /// </summary>
        internal TableCellBox FindChildAt(int index)
        {
            int i = 0;
            foreach (TableCellBox cell in Children)
            {
                i += cell.ColSpan;

                if (index < i)
                    return cell;
            }
            return null;
        }

        internal BoxDecoration Metrics => _flowMetrics;

        /// <summary>
        /// Sets each cell's top and height and aligns it, then returns the row's extent. The height
        /// is the tallest cell's share of its own row, and the width is the farthest cell edge plus
        /// one horizontal spacing.
        /// </summary>
        protected override SizeF MeasureContent(SizeF maxSize)
        {
            var parent = Parent;
            // Climbs the container chain to the nearest TableBox. If none is found, the spacing
            // stays zero and no row border is used.
            while (parent != null && !(parent is TableBox))
                parent = parent.Parent;

            var table = parent as TableBox;
            var useRowBorder = false;
            var horizontalSpacing = 0f;
            var verticalSpacing = 0f;
            if (table != null)
            {
                // Spacing is taken only when borders collapse. Otherwise each cell's width is
                // extended by a BottomBorderValue looked up through the table's Columns.
                if (table.Spacing.CollapseBorders)
                {
                    horizontalSpacing = table.Spacing.HorizontalSpacing;
                    verticalSpacing = table.Spacing.VerticalSpacing;
                }
                else
                {
                    useRowBorder = true;
                }
            }

            if (Content != null && Content.Element != null)
            {
                // Only a length-typed CSS height counts, and only when it is larger than the line
                // height set from outside.
                var height = ComputedStyle().GetPropertyCssValue("height");
                if (height != null && height is CssLengthType)
                {
                    var h = ((CssPrimitiveValue)height).GetLengthValue();
                    if (h > _lineHeight)
                        _lineHeight = h;
                }
            }

            // The baseline is taken before any cell is resized, from the cells' existing lines.
            var maxBaseline = GetMaxBaseLine();
            foreach (TableCellBox child in Children)
            {
                child.Location = new PointF(child.Location.X, _lineVerticalAdjust);
                if (child.RowSpan > 1)
                {
                    // A cell spanning several rows gets the heights of its next RowSpan - 1 rows,
                    // as summed by the table, plus this row's line height. Without a table parent
                    // its height is left as it is.
                    if (parent != null)
                        child.SetHeight(TableBox.SumRowHeights(parent, this, child.RowSpan - 1, verticalSpacing) + _lineHeight);
                }
                else
                {
                    child.SetHeight(_lineHeight);
                }

                child.AlignVertically(maxBaseline);
            }

            var maxHeight = 0f;
            var maxWidth = 0f;
            var marginLeft = 0f;

            foreach (TableCellBox child in Children)
            {
                if (useRowBorder)
                {
                    var row = table.Columns[child.ColumnIndex + child.ColSpan - 1] as TableRowBox;
                    if (row != null)
                        marginLeft = row.BottomBorderValue;
                }
                // A spanning cell counts only its per-row share toward this row. With Y 0, height
                // 60, RowSpan 2, vertical spacing 4 and extra spacing 0, it contributes 60 / 2 - 4
                // = 26.
                maxHeight = Math.Max(child.Location.Y + child.Size.Height / child.RowSpan - verticalSpacing * (child.RowSpan - 1) + _extraSpacing, maxHeight);
                maxWidth = Math.Max(child.Location.X + child.Size.Width + marginLeft, maxWidth);
            }

            // The horizontal spacing is added once for the whole row, not once for each cell.
            maxWidth += horizontalSpacing;

            return new SizeF(maxWidth, maxHeight);
        }

        /// <summary>
        /// The row height that MeasureContent gives a single-row cell, and the base for spanning
        /// cells.
        /// </summary>
        internal float ContentHeight
        {
            get { return _lineHeight; }
            set { _lineHeight = value; }
        }

        internal float ChildTop
        {
            get { return _lineVerticalAdjust; }
            set { _lineVerticalAdjust = value; }
        }

        internal float ExtraSpacing
        {
            get { return _extraSpacing; }
            set { _extraSpacing = value; }
        }

        /// <summary>
        /// Draws the child containers for a status that is neither Complete nor the default. The
        /// canvas state is pushed and popped around a translation to this box's Location.
        /// </summary>
        public override void Draw(GraphicsRenderContext context, RenderContent content)
        {
            if (content.CurrentBoxStatus.Status == BoxLayoutStatus.Complete)
                return;
            if (content.CurrentBoxStatus.Status == default(BoxLayoutStatus))
                return;

            var status = content.CurrentBoxStatus;
            var bounds = new RectangleF(Location, Size);

            context.Canvas.PushState();
            // The translation is prepended, so child locations, which are local to this box, end
            // up offset by this box's position.
            context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, bounds.Location.X, bounds.Location.Y, MatrixOrderEx.Prepend);

            var childIndex = 0;
            for (var i = 0; i < SortedChildren.Count; i++)
            {
                var container = SortedChildren[i] as BoxContainer;
                // Status children are matched by position, counting only children that are
                // BoxContainers with sorted children. Other children are skipped and use up no
                // status entry.
                if (container != null && container.SortedChildren.Count > 0 && status.HasChildren && status.Children.Count > childIndex)
                {
                    content.CurrentBoxStatus = content.CurrentBoxStatus.Children[childIndex];
                    ((LayoutBox)container).Draw(context, content);
                    childIndex++;
                    // The caller's status is restored after each child, so the next child indexes
                    // into the same parent status.
                    content.CurrentBoxStatus = status;
                }
            }

            context.Canvas.PopState();
        }

        /// <summary>
        /// The available size minus the decoration's top-left and bottom-right offsets. With
        /// MaxSize 200x100, top-left (5,3) and bottom-right (5,3), the result is 190x94.
        /// </summary>
        public SizeF ChildSize
        {
            get
            {
                var size = MaxSize;
                var topLeft = LayoutBox2.GetTopLeftOffset(_flowMetrics);
                var bottomRight = LayoutBox2.GetBottomRightOffset(_flowMetrics);
                size.Height -= topLeft.Height + bottomRight.Height;
                size.Width -= topLeft.Width + bottomRight.Width;
                return size;
            }
        }

        public SizeF MaxSize => AvailableSize();

        public ContainerBox Parent => Container;

        public IList<LayoutBox> Children
        {
            get
            {
                EnsureChildren();
                return _children;
            }
        }

        public override bool HasChildren => Children.Count > 0;

        /// <summary>
        /// Builds the cells once. Cells from the enumerator are kept as they are, and each run of
        /// consecutive non-cell boxes is wrapped in one new cell. For text, span, cell, text, the
        /// result is a cell holding text and span, then the cell, then a cell holding the last
        /// text.
        /// </summary>
        protected virtual void EnsureChildren()
        {
            if (_children != null)
                return;
            _children = new List<LayoutBox>();
            // A row built from a style has no content and keeps an empty list until outside code
            // fills it.
            if (Content == null || Content.Element.FirstChild == null)
                return;
            var e = BoxEnumerator.Create(Content.Element.FirstChild, this, false, RenderContext);
            while (e.MoveNext())
            {
                var current = e.Current;
                if (current == null)
                    continue;
                if (current is TableCellBox)
                {
                    // Calling Children here does not rebuild, because _children is already set and
                    // EnsureChildren returns at once.
                    Children.Add(current);
                    continue;
                }

                var pending = true;
                var cell = new TableCellBox(ComputedStyle(), this, RenderContext);
                // Each wrapped box is recreated from its content with the generated cell as its
                // container, so it measures against the cell.
                var box = LayoutBox.Create(current.Content, cell, RenderContext);
                cell.Children.Add(box);
                while (e.MoveNext())
                {
                    current = e.Current;
                    if (current == null)
                        continue;
                    if (current is TableCellBox)
                    {
                        // The pending cell is added before the cell that ended the run, which
                        // keeps document order.
                        Children.Add(cell);
                        pending = false;
                        Children.Add(current);
                        break;
                    }
                    box = LayoutBox.Create(current.Content, cell, RenderContext);
                    cell.Children.Add(box);
                }
                if (pending)
                    Children.Add(cell);
            }
        }

        /// <summary>
        /// Wraps boxes that outside code added to a row with no content children into cells,
        /// grouping runs the same way EnsureChildren does. Rows whose element has children were
        /// already grouped and return at once.
        /// </summary>
        internal void NormalizeChildren()
        {
            if (Content != null && Content.Element.FirstChild != null)
                return;
            if (_children == null)
                EnsureChildren();

            var normalized = new List<LayoutBox>();
            IEnumerator<LayoutBox> enumerator = _children.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var box = enumerator.Current;
                if (box is TableCellBox)
                {
                    normalized.Add(box);
                    continue;
                }

                var pending = true;
                var cell = new TableCellBox(ComputedStyle(), this, RenderContext);
                // These boxes are moved into the cell as they are and are not recreated, so their
                // container is still this row.
                cell.Children.Add(box);
                while (enumerator.MoveNext())
                {
                    box = enumerator.Current;
                    if (box is TableCellBox)
                    {
                        normalized.Add(cell);
                        pending = false;
                        normalized.Add(box);
                        break;
                    }
                    cell.Children.Add(box);
                }
                if (pending)
                    normalized.Add(cell);
            }

            // The existing list is cleared and refilled in place rather than replaced.
            _children.Clear();
            foreach (TableCellBox cell in normalized)
                _children.Add(cell);
        }

        /// <summary>
        /// A style-built row returns the style it was given. Otherwise the element's computed style
        /// is used.
        /// </summary>
        public override CssStyle ComputedStyle()
        {
            if (_returnCurrentStyle != null)
                return _returnCurrentStyle;
            return base.ComputedStyle();
        }

        public int OrphanMinimum => _orphans;

        public int WidowMinimum => _widows;

        public PageBreak PageBreakBefore => _breakBefore;

        public PageBreak PageBreakAfter => _breakAfter;

        public PageBreak PageBreakInside => _breakInside;

        /// <summary>
        /// Rows allow their content to overflow, while inline containers do not.
        /// </summary>
        public bool ContentCanOverflow => true;

        /// <summary>
        /// Built once from _children using the boxes' default ordering. Children must be populated
        /// before the first access, and later changes to the list are not reflected.
        /// </summary>
        public override List<LayoutBox> SortedChildren
        {
            get
            {
                var current = _sortedChildren;
                if (current != null)
                    return current;
                _sortedChildren = new List<LayoutBox>();
                _sortedChildren.AddRange(_children);
                _sortedChildren.Sort();
                return _sortedChildren;
            }
        }
        /// <summary>
        /// The absolute offset, made from the parent's offset plus Location and cached on first
        /// use. A result of exactly (0,0) counts as not cached and is recomputed on the next call.
        /// </summary>
        public PointF CurrentOffset
        {
            get
            {
                if (_currentOffset.Equals(PointF.Empty))
                    _currentOffset = new PointF(Parent.CurrentOffset.X + Location.X, Parent.CurrentOffset.Y + Location.Y);
                return _currentOffset;
            }
        }
        /// <summary>
        /// Reads orphans and widows when they are length values, dropping the fraction, so 3.7
        /// becomes 3. It maps the page-break keywords, and an unknown keyword leaves the earlier
        /// value in place.
        /// </summary>
        private void ParseStyle(CssStyle style)
        {
            var orphanVal = style.GetPropertyCssValue("orphans");
            if (orphanVal is CssLengthValue)
                _orphans = (int)((CssLengthValue)orphanVal).GetFloatValue(CssPrimitiveType.Number);
            var widowVal = style.GetPropertyCssValue("widows");
            if (widowVal is CssLengthValue)
                _widows = (int)((CssLengthValue)widowVal).GetFloatValue(CssPrimitiveType.Number);
            var str = style.GetPropertyValue("page-break-before");
            if (str != null)
            {
                switch (str)
                {
                    case "auto":
                        _breakBefore = PageBreak.Auto;
                        break;
                    case "avoid":
                        _breakBefore = PageBreak.Avoid;
                        break;
                    case "always":
                        _breakBefore = PageBreak.Always;
                        break;
                    case "left":
                        _breakBefore = PageBreak.Left;
                        break;
                    case "right":
                        _breakBefore = PageBreak.Right;
                        break;
                }
            }
            str = style.GetPropertyValue("page-break-after");
            if (str != null)
            {
                switch (str)
                {
                    case "auto":
                        _breakAfter = PageBreak.Auto;
                        break;
                    case "avoid":
                        _breakAfter = PageBreak.Avoid;
                        break;
                    case "always":
                        _breakAfter = PageBreak.Always;
                        break;
                    case "left":
                        _breakAfter = PageBreak.Left;
                        break;
                    case "right":
                        _breakAfter = PageBreak.Right;
                        break;
                }
            }
            str = style.GetPropertyValue("page-break-inside");
            if (str != null)
            {
                // Only auto and avoid are recognised for page-break-inside. Any other value keeps
                // the Avoid default.
                switch (str)
                {
                    case "auto":
                        _breakInside = PageBreak.Auto;
                        return;
                    case "avoid":
                        _breakInside = PageBreak.Avoid;
                        return;
                    default:
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Stacks its children vertically, fills its background and draws child containers. It differs
    /// from BlockBox2 in how it lays out, how it picks its children and in not allowing overflow.
    /// </summary>
    internal class InlineContainerBox : ParentBox, ContainerBox, BoxContainer
    {
        private BoxDecoration _flowMetrics;
        private IList<LayoutBox> _children;
        private PageBreak _breakBefore;
        private PageBreak _breakAfter;
        private List<LayoutBox> _sortedChildren;
        private PointF _currentOffset = PointF.Empty;
        private int _orphans = 2;
        private int _widows = 2;
        private PageBreak _breakInside = PageBreak.Avoid;

        public InlineContainerBox(StyledElement element, ContainerBox container, RenderContext2 context)
            : base(ContentRange2.Create(element), container, BoxType.Inline, context)
        {
            var style = ComputedStyle();
            _flowMetrics = new BoxDecoration(style, this);
            // Margins are replaced by four zeros, as in BlockBox2.
            _flowMetrics.Margins = new float[4];
            ParseStyle(style);
        }

        private SizeF AvailableSize()
        {
            SizeF size = SizeF.Empty;
            ContainerBox container = Container;

            if (container != null)
                size = container.ChildSize;

            return size;
        }

        internal BoxDecoration Metrics => _flowMetrics;

        /// <summary>
        /// Vertical spacing between children applies only when the direct parent is a TableBox
        /// whose borders collapse.
        /// </summary>
        protected override SizeF MeasureContent(SizeF maxSize)
        {
            var spacing = 0f;
            var table = Parent as TableBox;
            if (table != null)
            {
                if (((TableBox)Parent).Spacing.CollapseBorders)
                    spacing = ((TableBox)Parent).Spacing.VerticalSpacing;
            }

            var top = 0f;
            // Each child is measured against this box's available size and placed below the
            // previous one. For heights 10 and 15 with spacing 2, tops are 0 and 12, and the
            // next would be 29.
            foreach (var box in Children)
            {
                var size = box.Measure(MaxSize);
                // Children sit in this box's own coordinates, which Draw translates by Location.
                box.Location = new PointF(0f, top);
                top += size.Height + spacing;
            }

            // The extent is the farthest child edge.
            var maxHeight = 0f;
            var maxWidth = 0f;
            foreach (var box in Children)
            {
                maxHeight = Math.Max(box.Location.Y + box.Size.Height, maxHeight);
                maxWidth = Math.Max(box.Location.X + box.Size.Width, maxWidth);
            }

            return new SizeF(maxWidth, maxHeight);
        }

        /// <summary>
        /// Follows the same status and transform rules as BlockBox2.Draw, and first fills this
        /// box's area with its CSS background color. When no color is set, the fill is transparent.
        /// </summary>
        public override void Draw(GraphicsRenderContext context, RenderContent content)
        {
            if (content.CurrentBoxStatus.Status == BoxLayoutStatus.Complete)
                return;
            if (content.CurrentBoxStatus.Status == default(BoxLayoutStatus))
                return;

            var status = content.CurrentBoxStatus;
            var bounds = new RectangleF(Location, Size);

            context.Canvas.PushState();
            context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, bounds.Location.X, bounds.Location.Y, MatrixOrderEx.Prepend);

            if (Content != null && Content.Element != null)
            {
                var backgroundColor = ComputedStyle().GetPropertyCssValue("background-color");
                var color = Color.Transparent;
                if (backgroundColor != null)
                    color = LayoutBox2.ParseBackgroundColor(backgroundColor);
                // The canvas is already translated to Location, so the fill starts at the local
                // origin.
                bounds.Location = PointF.Empty;
                using (BrushEx brush = context.Canvas.CreateSolidBrush(color))
                {
                    context.Canvas.FillRectangle(brush, bounds);
                }
            }

            var childIndex = 0;
            for (var i = 0; i < SortedChildren.Count; i++)
            {
                var container = SortedChildren[i] as BoxContainer;
                if (container != null && container.SortedChildren.Count > 0 && status.HasChildren && status.Children.Count > childIndex)
                {
                    content.CurrentBoxStatus = content.CurrentBoxStatus.Children[childIndex];
                    ((LayoutBox)container).Draw(context, content);
                    childIndex++;
                    content.CurrentBoxStatus = status;
                }
            }

            context.Canvas.PopState();
        }

        public SizeF ChildSize
        {
            get
            {
                var size = MaxSize;
                var topLeft = LayoutBox2.GetTopLeftOffset(_flowMetrics);
                var bottomRight = LayoutBox2.GetBottomRightOffset(_flowMetrics);
                size.Height -= topLeft.Height + bottomRight.Height;
                size.Width -= topLeft.Width + bottomRight.Width;
                return size;
            }
        }

        public SizeF MaxSize => AvailableSize();

        public ContainerBox Parent => Container;

        public IList<LayoutBox> Children
        {
            get
            {
                EnsureChildren();
                return _children;
            }
        }

        public override bool HasChildren => Children.Count > 0;

        /// <summary>
        /// Keeps only the box kinds listed below. Any other kind of box the enumerator returns is
        /// dropped without being wrapped. Content and its element must not be null.
        /// </summary>
        protected virtual void EnsureChildren()
        {
            if (_children != null)
                return;
            _children = new List<LayoutBox>();
            if (Content.Element.FirstChild == null)
                return;
            var e = BoxEnumerator.Create(Content.Element.FirstChild, this, false, RenderContext);
            while (e.MoveNext())
            {
                var current = e.Current;
                if (current is BlockBox2 || current is InlineContainerBox || current is AnonymousBox || current is SpanBox
                    || current is InlineBox || current is TableRowBox || current is TableCellBox || current is TableBox2
                    || current is TableBox)
                {
                    Children.Add(current);
                }
            }
        }

        public int OrphanMinimum => _orphans;

        public int WidowMinimum => _widows;

        /// <summary>
        /// Unlike BlockBox2, these boxes do not allow their content to overflow.
        /// </summary>
        public bool ContentCanOverflow => false;

        public PageBreak PageBreakBefore => _breakBefore;

        public PageBreak PageBreakAfter => _breakAfter;

        public PageBreak PageBreakInside => _breakInside;

        /// <summary>
        /// Built once through Children, so the children are created if needed. Later changes to
        /// Children are not reflected.
        /// </summary>
        public override List<LayoutBox> SortedChildren
        {
            get
            {
                var current = _sortedChildren;
                if (current != null)
                    return current;
                _sortedChildren = new List<LayoutBox>();
                _sortedChildren.AddRange(Children);
                _sortedChildren.Sort();
                return _sortedChildren;
            }
        }

        /// <summary>
        /// Cached like BlockBox2.CurrentOffset, with the same rule that (0,0) is recomputed.
        /// </summary>
        public PointF CurrentOffset
        {
            get
            {
                if (_currentOffset.Equals(PointF.Empty))
                    _currentOffset = new PointF(Parent.CurrentOffset.X + Location.X, Parent.CurrentOffset.Y + Location.Y);
                return _currentOffset;
            }
        }

        /// <summary>
        /// Follows the same parsing rules and defaults as BlockBox2.ParseStyle.
        /// </summary>
        private void ParseStyle(CssStyle style)
        {
            var orphanVal = style.GetPropertyCssValue("orphans");
            if (orphanVal is CssLengthValue)
                _orphans = (int)((CssLengthValue)orphanVal).GetFloatValue(CssPrimitiveType.Number);
            var widowVal = style.GetPropertyCssValue("widows");
            if (widowVal is CssLengthValue)
                _widows = (int)((CssLengthValue)widowVal).GetFloatValue(CssPrimitiveType.Number);
            var str = style.GetPropertyValue("page-break-before");
            if (str != null)
            {
                switch (str)
                {
                    case "auto":
                        _breakBefore = PageBreak.Auto;
                        break;
                    case "avoid":
                        _breakBefore = PageBreak.Avoid;
                        break;
                    case "always":
                        _breakBefore = PageBreak.Always;
                        break;
                    case "left":
                        _breakBefore = PageBreak.Left;
                        break;
                    case "right":
                        _breakBefore = PageBreak.Right;
                        break;
                }
            }
            str = style.GetPropertyValue("page-break-after");
            if (str != null)
            {
                switch (str)
                {
                    case "auto":
                        _breakAfter = PageBreak.Auto;
                        break;
                    case "avoid":
                        _breakAfter = PageBreak.Avoid;
                        break;
                    case "always":
                        _breakAfter = PageBreak.Always;
                        break;
                    case "left":
                        _breakAfter = PageBreak.Left;
                        break;
                    case "right":
                        _breakAfter = PageBreak.Right;
                        break;
                }
            }
            str = style.GetPropertyValue("page-break-inside");
            if (str != null)
            {
                switch (str)
                {
                    case "auto":
                        _breakInside = PageBreak.Auto;
                        return;
                    case "avoid":
                        _breakInside = PageBreak.Avoid;
                        return;
                    default:
                        return;
                }
            }
        }
    }
}
