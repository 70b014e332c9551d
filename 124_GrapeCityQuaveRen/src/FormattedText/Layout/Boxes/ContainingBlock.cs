/*
 * Builds, lays out and paints a CSS block box for a styled XML element. Constructors read margins,
 * borders and padding into BoxInfo, create a FlowImpl that holds the box's lines, floats and
 * positioned boxes, and load pagination settings. EnsureChildren lazily turns child nodes into
 * boxes: it groups inline runs into merged or anonymous blocks, or splits inline text for
 * first-letter styling, pseudo-element content and bidi levels. OnMeasure turns CSS width and
 * height into limits, runs inline or block layout and takes the flow's size; AfterOnMeasure then
 * aligns each line. Draw paints the part of the box that a BoxStatus places on the current page.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Bidi;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    /// <summary>
    /// A box that is both a formatting context for its children and a pageable unit. Layout results
    /// live in the FlowImpl in _flow. The child list, the sorted child list and the size are caches
    /// that Reset clears together.
    /// </summary>
    internal class ContainingBlock : ContainerWithSortedChildren, IFlow, IContainer, IPaged,
        IContainingBlock,
        ICuttingBlock
    {

        /// <summary>
        /// Style supplied directly by the anonymous-block constructor. When it is set,
        /// ComputedStyle returns it instead of the element's style, so an anonymous block inherits
        /// the style of the block that created it.
        /// </summary>
        private ICssStyleDeclaration _style;
        /// <summary>
        /// Set by EnsureChildren when any descendant is block-level. OnMeasure uses it to pick
        /// block layout over inline layout. The HasBlockElements setter can also change it from
        /// outside.
        /// </summary>
        private bool _hasBlockElements;
        private BoxInfo _boxInfo;
        private FlowImpl _flow;
        /// <summary>
        /// Size found by the last measure. An empty value makes the Size getter compute it on
        /// demand from the flow.
        /// </summary>
        private SizeF _size;
        /// <summary>
        /// Lazily built list of lines or child blocks, floats and positioned boxes in sorted order.
        /// Draw and the BoxStatus tree both index into it, so it must not change between building a
        /// status and drawing with it.
        /// </summary>
        private List<Box> _sortedChildren;
        /// <summary>
        /// Widest list-marker content width among ListItemBox children. InitializeListInformation
        /// fills it, and Reset sets it back to 0.
        /// </summary>
        private float _maxListMarkerWidth;
        /// <summary>
        /// Number of list items seen while building children, counted from list-item elements and
        /// ListItemBox boxes. A positive count makes OnMeasure prepare list markers.
        /// </summary>
        private int _listLineCount;
        private PageBreak _pageBreakBefore;
        private PageBreak _pageBreakAfter;
        private IList<Box> _children;
        /// <summary>
        /// Orphan and widow minimums default to 2 lines, and page-break-inside defaults to Avoid.
        /// These hold until LoadPaginationValues finds a usable CSS value.
        /// </summary>
        private int _orphans = 2;
        private int _widows = 2;
        private PageBreak _pageBreakInside = PageBreak.Avoid;

        /// <summary>
        /// Element names that get an accessibility tag while drawing. EndTags checks this whole
        /// list, so every name that AddTags opens here is closed once.
        /// </summary>
        private static readonly string[] accessibleTags = { "p", "h1", "h2", "h3", "h4", "h5", "h6", "ol", "ul" };

        #region Constructors

        /// <summary>
        /// Builds a box for a styled element. The box is inline unless its computed display is
        /// block. A null element gives an empty BoxInfo, zero offsets and a block type.
        /// </summary>
        public ContainingBlock(CssXmlElement element, IContainer container, CreateBoxContext context) :
            base(element == null ? null : ContentRange.Create(element), container, BoxType.Inline, context)
        {
            if (element != null)
            {

                ICssStyleDeclaration styleDeclaration = ComputedStyle();


                // The style is looked up once and shared by the background, BoxInfo and pagination
                // steps below.
                FindBackgroungImage(styleDeclaration);

                // BoxInfo must be set before the flow is created, because DetermineMaxSize and the
                // offset helpers read _boxInfo when width or height is given.
                _boxInfo = new BoxInfo(styleDeclaration, this);
                // The flow gets the available size plus the top-left and bottom-right offsets
                // (margin, border and padding) that frame its content.
                _flow = new FlowImpl(this, DetermineMaxSize(), CalculateTopLeftOffset(_boxInfo), CalculateRightBottomOffset(_boxInfo), context);

                string display = styleDeclaration.GetPropertyValue("display");
                if ("block".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                {
                    Type = BoxType.Block;
                }

                LoadPaginationValues(styleDeclaration);
            }
            else
            {
                // Without an element there are no margins, borders or padding, so the flow gets
                // zero offsets and the container's child size as its maximum.
                _boxInfo = BoxInfo.Empty;
                _flow = new FlowImpl(this, DetermineMaxSize(), SizeF.Empty, SizeF.Empty, context);
                Type = BoxType.Block;
            }
        }


        /// <summary>
        /// Same as the element constructor, except the caller chooses the box type and display is
        /// not checked. EnsureChildren uses it for text nodes and other child nodes with an
        /// explicit inline or block type.
        /// </summary>
        public ContainingBlock(XmlNode element, IContainer container, BoxType boxType, CreateBoxContext context)
            : base(element == null ? null : ContentRange.Create(element), container, boxType, context)
        {
            if (element != null)
            {

                ICssStyleDeclaration styleDeclaration = ComputedStyle();


                FindBackgroungImage(styleDeclaration);

                _boxInfo = new BoxInfo(styleDeclaration, this);
                _flow = new FlowImpl(this, DetermineMaxSize(), CalculateTopLeftOffset(_boxInfo), CalculateRightBottomOffset(_boxInfo), context);

                LoadPaginationValues(styleDeclaration);
            }
            else
            {
                _boxInfo = BoxInfo.Empty;
                _flow = new FlowImpl(this, DetermineMaxSize(), SizeF.Empty, SizeF.Empty, context);
            }
        }

        /// <summary>
        /// Block box with no BoxInfo and no pagination values, so defaults stay in place.
        /// MergeBlocks uses it to rewrap a single inline node as a block.
        /// </summary>
        protected ContainingBlock(XmlNode element, IContainer container, CreateBoxContext context) :
            base(element == null ? null : ContentRange.Create(element), container, BoxType.Block, context)
        {
            _boxInfo = BoxInfo.Empty;
            _flow = new FlowImpl(this, DetermineMaxSize(), SizeF.Empty, SizeF.Empty, context);
        }

        /// <summary>
        /// Constructs a ContainingBlock
        /// </summary>
        /// <param name="style">CSS style declaration for this block</param>
        /// <param name="container">IContainer in which this ContainingBlock is contained</param>
        /// <param name="boxType">Type of the Box</param>
        public ContainingBlock(ICssStyleDeclaration style, IContainer container, BoxType boxType, CreateBoxContext context)
            : this((XmlNode)null, container, boxType, context)
        {
            _style = style;
        }
        #endregion

        /// <summary>
        /// Left and top extent of margin, border and padding, recomputed from BoxInfo on each read.
        /// </summary>
        public SizeF TopLeftOffset
        {
            get
            {
                return CalculateTopLeftOffset(_boxInfo);
            }
        }

        /// <summary>
        /// Right and bottom extent of margin, border and padding, recomputed from BoxInfo on each
        /// read.
        /// </summary>
        public SizeF BottomRightOffset
        {
            get
            {
                return CalculateRightBottomOffset(_boxInfo);
            }
        }

        /// <summary>
        /// Returns the style given to the anonymous-block constructor when there is one; otherwise
        /// the base lookup for the element.
        /// </summary>
        public override ICssStyleDeclaration ComputedStyle()
        {
            if (_style != null)
            {
                return _style;
            }
            return base.ComputedStyle();
        }
        internal bool HasBlockElements
        {
            get { return _hasBlockElements; }
            set { _hasBlockElements = value; }
        }

        /// <summary>
        /// Reads orphans, widows and the three page-break properties. A numeric value is truncated
        /// to an int, so 2.9 becomes 2. The switches match exact strings, so a value not listed, or
        /// one in a different case, leaves the current field as it is.
        /// </summary>
        private void LoadPaginationValues(ICssStyleDeclaration style)
        {
            ICssValue orphans = style.GetPropertyCssValue("orphans");
            if (orphans != null && orphans is CssPrimitiveLengthValue)
            {
                _orphans = (int)(((CssPrimitiveLengthValue)orphans).GetFloatValue(CssPrimitiveType.Number));
            }
            ICssValue widows = style.GetPropertyCssValue("widows");
            if (widows != null && widows is CssPrimitiveLengthValue)
            {
                _widows = (int)(((CssPrimitiveLengthValue)widows).GetFloatValue(CssPrimitiveType.Number));
            }

            string pageBreakBefore = style.GetPropertyValue("page-break-before");
            if (pageBreakBefore != null)
            {
                switch (pageBreakBefore)
                {

                    case "auto":
                        _pageBreakBefore = PageBreak.Auto;
                        break;

                    case "avoid":
                        _pageBreakBefore = PageBreak.Avoid;
                        break;

                    case "always":
                        _pageBreakBefore = PageBreak.Always;
                        break;

                    case "left":
                        _pageBreakBefore = PageBreak.Left;
                        break;

                    case "right":
                        _pageBreakBefore = PageBreak.Right;
                        break;

                }
            }

            string pageBreakAfter = style.GetPropertyValue("page-break-after");
            if (pageBreakAfter != null)
            {
                switch (pageBreakAfter)
                {

                    case "auto":
                        _pageBreakAfter = PageBreak.Auto;
                        break;

                    case "avoid":
                        _pageBreakAfter = PageBreak.Avoid;
                        break;

                    case "always":
                        _pageBreakAfter = PageBreak.Always;
                        break;

                    case "left":
                        _pageBreakAfter = PageBreak.Left;
                        break;

                    case "right":
                        _pageBreakAfter = PageBreak.Right;
                        break;

                }
            }

            // page-break-inside accepts only auto and avoid here. Any other value keeps the
            // default, Avoid.
            string pageBreakInside = style.GetPropertyValue("page-break-inside");
            if (pageBreakInside != null)
            {
                switch (pageBreakInside)
                {

                    case "auto":
                        _pageBreakInside = PageBreak.Auto;
                        break;

                    case "avoid":
                        _pageBreakInside = PageBreak.Avoid;
                        break;

                }
            }
        }

        internal BoxInfo BoxInfo
        {
            get { return _boxInfo; }
        }
        /// <summary>
        /// Space left for children after this box's own margin, border and padding. Example: a
        /// MaxSize of 10000x8000 with left 200, right 300, top 100 and bottom 100 gives 9500x7800.
        /// </summary>
        public virtual SizeF ChildSize
        {
            get
            {
                SizeF result = MaxSize;
                SizeF topLeft = CalculateTopLeftOffset(_boxInfo);
                SizeF rightBottom = CalculateRightBottomOffset(_boxInfo);

                result.Height -= topLeft.Height + rightBottom.Height;
                result.Width -= topLeft.Width + rightBottom.Width;
                return result;
            }
        }

        /// <summary>
        /// Recomputed from CSS on every read through DetermineMaxSize; it is not cached.
        /// </summary>
        public virtual SizeF MaxSize
        {
            get
            {
                return DetermineMaxSize();
            }
        }

        /// <summary>
        /// Largest minimum width among the children. The -1 start value marks that no child raised
        /// it, and the box then falls back to its own measured width. Reading Children here builds
        /// the children if needed.
        /// </summary>
        public override float MinimumWidth
        {
            get
            {
                float res = -1;
                foreach (var item in Children)
                {
                    res = Math.Max(res, item.MinimumWidth);
                }
                if (res == -1)
                    return Size.Width;
                return res;
            }
        }

        /// <summary>
        /// Largest content minimum width among the children, or 0 when there are none.
        /// </summary>
        public override float MinimumContentWidth
        {
            get
            {
                float res = 0;
                foreach (var item in Children)
                {
                    res = Math.Max(item.MinimumContentWidth, res);
                }
                return res;
            }
        }

        /// <summary>
        /// Reading Children triggers EnsureChildren, so this can build the child boxes.
        /// </summary>
        public override bool HasChildren
        {
            get
            {
                return Children.Count > 0;
            }
        }

        /// <summary>
        /// Reading SortedChildren builds the sorted list from the current flow if it has not been
        /// built yet.
        /// </summary>
        public bool HasSortedChildren
        {
            get
            {
                return SortedChildren.Count > 0;
            }
        }

        #region Private Methods

        /// <summary>
        /// Gives the maximum outer size for this box, starting from the container's child size.
        /// Absolutely or fixed positioned boxes shrink it to the span between the resolved edges.
        /// Other boxes replace it with an explicit width or height plus this box's margins, borders
        /// and padding. Lengths are converted from points to twips, and percentages are taken of
        /// the container's MaxSize.
        /// </summary>
        private SizeF DetermineMaxSize()
        {
            var result = SizeF.Empty;

            IContainer container = Container;
            if (container != null)
            {
                result = container.ChildSize;
            }


            // Anonymous boxes have no element and simply take the container's child size.
            if (Content != null && Content.Element != null)
            {

                float left = 0;
                float top = 0;
                float bottom = 0;
                float right = 0;

                ICssStyleDeclaration styleDeclaration = ComputedStyle();
                var positionStatic = styleDeclaration.GetPropertyValue("position");
                // For absolute or fixed positioning, each edge is resolved in twips. A missing
                // bottom is taken as top plus height, and a missing right as left plus width.
                if ("absolute".Equals(positionStatic, StringComparison.InvariantCultureIgnoreCase) ||
                    "fixed".Equals(positionStatic, StringComparison.InvariantCultureIgnoreCase))
                {
                    ICssValue cssValue = styleDeclaration.GetPropertyCssValue("top");
                    if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                    {
                        if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            // The percentage value is a number such as 50, so the product is
                            // divided by 100: 50% of a 10000 height gives 5000.
                            top = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                            top /= 100;
                        }
                        else
                        {
                            // Point lengths become twips, 20 per point, so 36pt gives 720.
                            top = ((float)((CssPrimitiveLengthValue)cssValue).GetFloatValue(CssPrimitiveType.Pt))
                                .FromPointsToTwips();
                        }
                    }
                    cssValue = styleDeclaration.GetPropertyCssValue("bottom");
                    if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                    {
                        if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            bottom = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                            bottom /= 100;
                        }
                        else
                        {
                            bottom = ((float)((CssPrimitiveLengthValue)cssValue).GetFloatValue(CssPrimitiveType.Pt))
                                .FromPointsToTwips();
                        }
                    }
                    else
                    {
                        cssValue = styleDeclaration.GetPropertyCssValue("height");
                        if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                        {
                            if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                            {
                                bottom = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                                bottom /= 100;
                                // With no bottom, the height is placed after top so that bottom
                                // minus top equals the height. Example: top 720 and height 50% of
                                // 8000 give bottom 4720 and a span of 4000.
                                bottom += top;
                            }
                            else
                            {
                                bottom = ((float)((CssPrimitiveLengthValue)cssValue).GetFloatValue(CssPrimitiveType.Pt))
                                .FromPointsToTwips() + top;
                            }
                        }
                    }
                    cssValue = styleDeclaration.GetPropertyCssValue("left");
                    if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                    {
                        if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            left = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                            left /= 100;
                        }
                        else
                        {
                            left = ((float)((CssPrimitiveLengthValue)cssValue).GetFloatValue(CssPrimitiveType.Pt))
                                .FromPointsToTwips();
                        }
                    }
                    cssValue = styleDeclaration.GetPropertyCssValue("right");
                    if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                    {
                        if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            right = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                            right /= 100;
                        }
                        else
                        {
                            right = ((float)((CssPrimitiveLengthValue)cssValue).GetFloatValue(CssPrimitiveType.Pt))
                                .FromPointsToTwips();
                        }
                    }
                    else
                    {
                        cssValue = styleDeclaration.GetPropertyCssValue("width");
                        if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                        {
                            if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                            {
                                right = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                                right /= 100;
                                // With no right, the width is added to left the same way. Example:
                                // left 720 and width 5000 give right 5720 and a span of 5000.
                                right += left;
                            }
                            else
                            {
                                right = ((float)((CssPrimitiveLengthValue)cssValue).GetFloatValue(CssPrimitiveType.Pt))
                                .FromPointsToTwips() + left;
                            }
                        }
                    }
                    // The span only narrows the size and only when it is positive. A 5000 span
                    // inside a 9000 child width gives 5000, while a span of 0 or less leaves 9000.
                    if (right - left > 0 && result.Width > (right - left))
                    {
                        result.Width = right - left;
                    }
                    if (bottom - top > 0 && result.Height > (bottom - top))
                    {
                        result.Height = bottom - top;
                    }
                }
                else
                {
                    // Non-positioned boxes use an explicit width as the content width and add the
                    // horizontal offsets, giving a full outer width. Example: 100pt is 2000 twips,
                    // plus offsets of 250 each side, gives 2500.
                    ICssValue cssValue = styleDeclaration.GetPropertyCssValue("width");
                    if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                    {
                        if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            float w = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                            w /= 100;
                            result.Width = w;
                        }
                        else
                        {
                            double value = ((CssPrimitiveLengthValue)cssValue).GetFloatValue(CssPrimitiveType.Pt);
                            result.Width = ((float)value).FromPointsToTwips();
                        }
                        result.Width += CalculateTopLeftOffset(_boxInfo).Width;
                        result.Width += CalculateRightBottomOffset(_boxInfo).Width;
                    }
                    // Height follows the same rule as width, using the vertical offsets.
                    cssValue = styleDeclaration.GetPropertyCssValue("height");
                    if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                    {
                        if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            float h = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                            h /= 100;
                            result.Height = h;
                        }
                        else
                        {
                            double value = ((CssPrimitiveLengthValue)cssValue).GetFloatValue(CssPrimitiveType.Pt);
                            result.Height = ((float)value).FromPointsToTwips();
                        }
                        result.Height += CalculateTopLeftOffset(_boxInfo).Height;
                        result.Height += CalculateRightBottomOffset(_boxInfo).Height;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a CSS value to a Color. Only an RGB primitive with a non-null color gives a
        /// real color. Any other value, such as a keyword, gives Color.Empty, whose alpha of 0
        /// makes Draw skip the background fill.
        /// </summary>
        internal static Color ColorFromCss(ICssValue cssValue)
        {
            if (cssValue == null)
            {
                throw new ArgumentNullException();
            }
            Color result = Color.Empty;
            CssPrimitiveValue primitiveValue = cssValue as CssPrimitiveValue;
            if (primitiveValue == null)
            {
                return result;
            }
            if (primitiveValue.PrimitiveType == CssPrimitiveType.RgbColor)
            {
                IRgbColor rgbColor = primitiveValue.GetRgbColorValue();
                if (rgbColor != null)
                {
                    result = rgbColor.Color;
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Draws the whole box on one surface, with a status tree that marks every nested pageable
        /// child as fully laid out.
        /// </summary>
        public void Draw(GraphicsRenderContext context)
        {
            Draw(context, new SimpleBoxStatusContext()
            {
                CurrentBoxStatus = CreateInitialBoxStatus()
            });
        }

        /// <summary>
        /// The root status covers all sorted children with layout status All. Nested statuses are
        /// added for pageable children so that Draw can hand each one its own status.
        /// </summary>
        private BoxStatus CreateInitialBoxStatus()
        {
            BoxStatus flowStatus = new BoxStatus(0, -1, SortedChildren.Count, BoxLayoutStatus.All);
            AddChildBoxStates(this, flowStatus);
            return flowStatus;
        }

        /// <summary>
        /// Adds one child status, recursively, for each sorted child that is IPaged and has sorted
        /// children of its own, in sorted order. Draw walks its children with the same filter and
        /// order and a running counter, so the two must stay in step.
        /// </summary>
        private static void AddChildBoxStates(IPaged pagedBox, BoxStatus flowStatus)
        {
            foreach (Box b in pagedBox.SortedChildren)
            {
                if (b is IPaged && ((IPaged)b).SortedChildren.Count > 0)
                {
                    BoxStatus childStatus = new BoxStatus(0, -1, ((IPaged)b).SortedChildren.Count, BoxLayoutStatus.All);
                    AddChildBoxStates(b as IPaged, childStatus);
                    flowStatus.ChildStates.Add(childStatus);
                }
            }
        }

        /// <summary>
        /// Draws this box for the range of children that the current status allows. Complete and
        /// None statuses draw nothing. The steps below are paired and must stay nested:
        /// accessibility tags, canvas state pushes, and the swap of the context's current status
        /// when descending into a pageable child.
        /// </summary>
        public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
        {
            if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete)
                return;
            if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.None)
            {
                return;
            }
            AddTags(context);
            BoxStatus boxStatus = content.CurrentBoxStatus;

            context.Canvas.PushState();
            // Prepending the box location makes all later coordinates, children included, relative
            // to this box's top-left corner.
            context.Canvas.Transform = context.Canvas.Transform.Translate(Location.X, Location.Y, MatrixOrderEx.Prepend);

            var styl = ComputedStyle();
            var backgroundColor01 = styl.GetPropertyCssValue("background-color");

            Color backgroundColor = Color.Transparent;
            if (backgroundColor01 != null)
            {
                backgroundColor = ColorFromCss(backgroundColor01);
            }

            // When this box's children are split across pages, the top edge is drawn only on the
            // page holding the first child and the bottom edge only on the page holding the last.
            // A box without sorted children always draws both.
            bool drawtop = true;
            bool drawbottom = true;
            if (SortedChildren.Count > 0)
            {
                if (!DrawingHelper.IsFirstBoxInRange(this, boxStatus))
                    drawtop = false;
                if (!DrawingHelper.IsLastBoxInRange(boxStatus))
                    drawbottom = false;
            }

            RectangleF ContainerRectangle = new RectangleF(0, 0, Size.Width, Size.Height);

            // The rectangle starts at the first child handled on this page. Its Y is summed with
            // each ancestor's Y up to this box. Example: a first box at Y 300 inside a child block
            // at Y 1000 moves the top to 1300 and takes 1300 off the height.
            if (!drawtop)
            {
                Box First_b = DrawingHelper.FirstBoxHandled(this, boxStatus);
                float locationHolder = First_b.Location.Y;
                float locations = locationHolder;
                var parentBox = First_b.Container as Box;
                while (parentBox != null)
                {
                    if (parentBox == this)
                        break;
                    locationHolder = parentBox.Location.Y;
                    locations += locationHolder;
                    parentBox = parentBox.Container as Box;
                }
                ContainerRectangle.Y += locations;
                ContainerRectangle.Height -= locations;
            }
            // The bottom is cut to the end of the last handled child in this box's coordinates.
            // Example: a last box at Y 200, height 400, inside a block at Y 3000 ends at 3600, so
            // the rectangle ends there.
            if (!drawbottom)
            {
                Box Last_b = DrawingHelper.LastBoxHandled(this, boxStatus);
                float locHeightHolder = Last_b.Location.Y;
                float locHeight = locHeightHolder;
                locHeight += Last_b.Size.Height;
                var parent = Last_b.Container as Box;
                while (parent != null)
                {
                    if (parent == this)
                        break;
                    locHeightHolder = parent.Location.Y;
                    locHeight += locHeightHolder;
                    parent = parent.Container as Box;
                }
                ContainerRectangle.Height -= (Size.Height - locHeight);
            }


            // Margins sit outside the painted area. Margin index 0 is top, 1 right, 2 bottom and 3
            // left. Top and bottom margins are removed only on the edges drawn on this page.
            if (!_boxInfo.IsEmpty)
            {
                ContainerRectangle.X += _boxInfo.MarginWidths[3];
                ContainerRectangle.Y += drawtop ? _boxInfo.MarginWidths[0] : 0;
                ContainerRectangle.Width -= (_boxInfo.MarginWidths[1] + _boxInfo.MarginWidths[3]);
                ContainerRectangle.Height -= ((drawbottom ? _boxInfo.MarginWidths[2] : 0) + (drawtop ? _boxInfo.MarginWidths[0] : 0));
            }

            // A background image takes precedence over a background color.
            if (!string.IsNullOrEmpty(BackgroundImage))
            {
                var backgroundRepeat = styl.GetPropertyCssValue("background-repeat");
                var imageLocatorService = Context.ImageService;
                var image = DrawingHelper.GetImage(imageLocatorService, BackgroundImage);

                var backgroundRepeatValue =
                    TextHelper.ParseBackgroundRepeat(backgroundRepeat.CssText);

                GraphicalUtils.FillBackground(image, context.Canvas, ContainerRectangle, backgroundRepeatValue);
            }
            else if (backgroundColor.A != Color.Transparent.A)
            {
                using (var oBrush = context.Canvas.CreateSolidBrush(backgroundColor))
                {
                    context.Canvas.FillRectangle(oBrush, ContainerRectangle);
                }
            }


            // overflow: hidden pushes a second state and clips children to the painted rectangle.
            // That state is popped before the borders, so borders are not clipped.
            bool needsClipping = false;
            string overflow = ComputedStyle().GetPropertyValue("overflow");
            if ("hidden".Equals(overflow, StringComparison.InvariantCultureIgnoreCase))
            {
                needsClipping = true;
                context.Canvas.PushState();
                context.Canvas.IntersectClip(ContainerRectangle);
            }

            int counter = 0;

            // Pageable children with their own status get the next nested status, and the parent
            // status is restored right after. All other children are drawn only when their index
            // is at or after the start position and either at or before the end position or the
            // status is All. They get a fresh all-covering status and the current page number.
            for (int i = 0; i < SortedChildren.Count; i++)
            {
                IPaged pagedBox = SortedChildren[i] as IPaged;
                if (pagedBox != null && pagedBox.SortedChildren.Count > 0 && boxStatus.HasChildren &&
                    boxStatus.ChildStates.Count > counter)
                {
                    content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[counter];
                    ((Box)pagedBox).Draw(context, content);
                    ++counter;
                    content.CurrentBoxStatus = boxStatus;
                }
                else if (i >= boxStatus.StartPosition)
                {
                    if ((i <= boxStatus.EndPosition) || boxStatus.LayoutStatus == BoxLayoutStatus.All)
                    {
                        var childContext = new SimpleBoxStatusContext
                        {
                            CurrentBoxStatus = new BoxStatus(0, -1, int.MaxValue, BoxLayoutStatus.All),
                            CurrentPageNumber = content.CurrentPageNumber
                        };
                        SortedChildren[i].Draw(context, childContext);
                    }
                }
            }




            if (needsClipping)
                context.Canvas.PopState();

            // Borders are drawn after the children so they sit on top. The drawtop and drawbottom
            // flags leave out the edges that belong to other pages.
            var dbm = new DrawBordersManager(_boxInfo, ContainerRectangle, context.Canvas, drawtop, drawbottom);
            dbm.ProcessDrawBorders();

            // Restores the status that a child may have replaced, then pops the state pushed at
            // the start and closes any tag opened by AddTags.
            content.CurrentBoxStatus = boxStatus;

            context.Canvas.PopState();
            EndTags(context);
        }

        /// <summary>
        /// Opens a list, paragraph or heading tag when the canvas supports accessibility. Names are
        /// compared in lower case. The heading level comes from the digits after the first letter,
        /// so "h3" gives level 3.
        /// </summary>
        private void AddTags(GraphicsRenderContext context)
        {
            var canvas = context.Canvas as IAccessibleCanvas;
            if (canvas != null)
            {
                if (LocalName.ToLower() == "ol" || LocalName.ToLower() == "ul")
                    canvas.StartElement(new AccessibleList());
                if (LocalName.ToLower() == "p")
                    canvas.StartElement(new AccessibleParagraph());
                if (LocalName.ToLower().StartsWith("h") && accessibleTags.Contains(LocalName.ToLower()))
                {
                    int level = 1;
                    int.TryParse(LocalName.Substring(1), out level);
                    canvas.StartElement(new AccessibleHeading(level));
                }
            }
        }

        /// <summary>
        /// Closes exactly one element for every name in accessibleTags, matching the one element
        /// AddTags opened for it.
        /// </summary>
        private void EndTags(GraphicsRenderContext context)
        {
            var canvas = context.Canvas as IAccessibleCanvas;
            if (canvas != null)
            {
                var name = LocalName.ToLower();
                if (accessibleTags.Contains(name))
                    canvas.EndElement();
            }
        }

        #region ICuttingBox Implementation

        /// <summary>
        /// A box that fits returns the full available height, meaning no cut. A taller box asks
        /// Measure for the cut position, starting at 0.
        /// </summary>
        public float CalcCut(float availableHeight)
        {
            float pos = 0;
            if (Size.Height > availableHeight)
            {
                return Measure(availableHeight, pos);
            }
            return availableHeight;
        }

        #endregion

        /// <summary>
        /// Before measuring the content, the box's top margin, border and padding must fit. If they
        /// fill the space left (availableHeight minus pos), the cut falls before this box. Example:
        /// available 1000, pos 900 and a top offset of 150 return 900; a top offset of 50 continues
        /// at 950.
        /// </summary>
        internal override float Measure(float availableHeight, float pos)
        {
            if (HasChildren)
            {
                SizeF locationOnPage = TopLeftOffset;
                if (locationOnPage.Height >= (availableHeight - pos))
                {
                    return pos;
                }
                pos += locationOnPage.Height;
            }
            return base.Measure(availableHeight, pos);
        }

        /// <summary>
        /// Turns CSS width and height into limits for the flow, builds the children, runs inline or
        /// block layout and stores the flow's size. For blocks it then clamps the size to an
        /// explicit width or height. A limit of -1 is the same value the Size getter passes to
        /// CalcSize when no measure has run.
        /// </summary>
        protected override SizeF OnMeasure(SizeF maxSize)
        {
            // Layout results from an earlier pass are cleared so this measure starts from an empty
            // flow.
            if (Lines.Count > 0 || Floats.Count > 0 || PositionedBoxes.Count > 0)
            {
                Flow.Reset();
            }
            float computedMaxWidth = 0;
            float computedMaxHeight = 0;

            bool maxWidthSet = false;
            bool maxHeightSet = false;
            if (Content != null && Content.Element != null)
            {
                var position = ComputedStyle().GetPropertyValue("position");
                ICssValue cssValue = ComputedStyle().GetPropertyCssValue("width");
                if (cssValue != null)
                {
                    // A percentage width is taken of the container's MaxSize and then limited to
                    // what is left after horizontal margins, borders and padding. Example: 80% of
                    // 10000 is 8000; with 2400 of extras, 7600 is used.
                    if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        computedMaxWidth = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                        computedMaxWidth /= 100;
                        if (!_boxInfo.IsEmpty)
                        {
                            float availableWidth = Container.MaxSize.Width -
                                                   (_boxInfo.MarginWidths[3] + _boxInfo.MarginWidths[1] +
                                                    _boxInfo.BorderWidths[3] + _boxInfo.BorderWidths[1] +
                                                    _boxInfo.PaddingWidths[3] + _boxInfo.PaddingWidths[1]);
                            computedMaxWidth = Math.Min(computedMaxWidth, availableWidth);
                        }
                    }
                    else if ("auto".Equals(cssValue.CssText, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // An auto-width block fills the available width minus its horizontal
                        // extras. That width is the container's MaxSize when positioned and its
                        // ChildSize otherwise; any left or right offset is then subtracted. An
                        // inline box with auto width gets -1.
                        if (Type == BoxType.Block)
                        {
                            if (!_boxInfo.IsEmpty)
                            {
                                if ("absolute".Equals(position, StringComparison.InvariantCulture) ||
                                    "fixed".Equals(position, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    computedMaxWidth =
                                    Container.MaxSize.Width -
                                    (_boxInfo.MarginWidths[3] + _boxInfo.MarginWidths[1] + _boxInfo.BorderWidths[3] +
                                     _boxInfo.BorderWidths[1] + _boxInfo.PaddingWidths[3] + _boxInfo.PaddingWidths[1]);
                                }
                                else
                                {
                                    computedMaxWidth =
                                    Container.ChildSize.Width -
                                    (_boxInfo.MarginWidths[3] + _boxInfo.MarginWidths[1] + _boxInfo.BorderWidths[3] +
                                     _boxInfo.BorderWidths[1] + _boxInfo.PaddingWidths[3] + _boxInfo.PaddingWidths[1]);
                                }
                            }
                            else
                            {
                                computedMaxWidth = Container.MaxSize.Width;
                            }

                            bool right = false;
                            bool left = false;
                            float left_value = 0;
                            float right_value = 0;
                            ICssValue cssLeftValue = ComputedStyle().GetPropertyCssValue("left");
                            if (cssLeftValue != null && cssLeftValue is CssPrimitiveLengthValue)
                            {
                                left_value = ((float)((CssPrimitiveLengthValue)cssLeftValue).GetFloatValue(CssPrimitiveType.Pt)).FromPointsToTwips();
                                left = true;
                            }

                            ICssValue cssRightValue = ComputedStyle().GetPropertyCssValue("right");
                            if (cssRightValue != null && cssRightValue is CssPrimitiveLengthValue)
                            {
                                right_value = ((float)((CssPrimitiveLengthValue)cssRightValue).GetFloatValue(CssPrimitiveType.Pt)).FromPointsToTwips();
                                right = true;
                            }

                            // The left and right offsets are subtracted only when the parent has a
                            // non-empty maximum size.
                            if (Parent != null && !(Parent.MaxSize.IsEmpty))
                            {
                                if (right)
                                {
                                    computedMaxWidth -= right_value;
                                }
                                if (left)
                                {
                                    computedMaxWidth -= left_value;
                                }
                            }
                        }
                        else
                        {
                            computedMaxWidth = -1;
                        }
                    }
                    else
                    {
                        // An explicit width is a content width in twips. The flow's maximum width
                        // is set to that width plus the horizontal extras, so the flow spans the
                        // whole outer box; its height limit stays as it was.
                        computedMaxWidth = ((float)((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Pt)).FromPointsToTwips();
                        maxWidthSet = true;

                        if (!_boxInfo.IsEmpty)
                        {
                            _flow.MaxSize = new SizeF(computedMaxWidth +
                                                      (_boxInfo.MarginWidths[3] + _boxInfo.MarginWidths[1] +
                                                       _boxInfo.BorderWidths[3] + _boxInfo.BorderWidths[1] +
                                                       _boxInfo.PaddingWidths[3] + _boxInfo.PaddingWidths[1]),
                                                      _flow.MaxSize.Height);
                        }
                        else
                        {
                            _flow.MaxSize = new SizeF(computedMaxWidth, _flow.MaxSize.Height);
                        }
                    }
                }

                cssValue = ComputedStyle().GetPropertyCssValue("height");
                if (cssValue != null)
                {
                    // A percentage height is taken of the container's ChildSize, while a
                    // percentage width above uses MaxSize.
                    if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        computedMaxHeight = (float)(Container.ChildSize.Height * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
                        computedMaxHeight /= 100;
                    }
                    else if ("auto".Equals(cssValue.CssText, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Auto height gives a real limit only for positioned blocks: the
                        // container's max height minus vertical extras, or the full max height
                        // when there is no BoxInfo. Normal-flow blocks and inline boxes get -1.
                        // Any top or bottom offsets are then subtracted when the parent is a box
                        // with a non-empty maximum size.
                        if (Type == BoxType.Block)
                        {
                            if (!_boxInfo.IsEmpty)
                            {
                                if ("absolute".Equals(position, StringComparison.InvariantCulture) ||
                                    "fixed".Equals(position, StringComparison.InvariantCultureIgnoreCase))
                            {
                                    computedMaxHeight =
                                    Container.MaxSize.Height -
                                    (_boxInfo.MarginWidths[0] + _boxInfo.MarginWidths[2] + _boxInfo.BorderWidths[0] +
                                     _boxInfo.BorderWidths[2] + _boxInfo.PaddingWidths[0] + _boxInfo.PaddingWidths[2]);
                            }
                                else
                                {
                                    computedMaxHeight = -1;
                                }
                            }
                            else if ("absolute".Equals(position, StringComparison.InvariantCulture) ||
                                    "fixed".Equals(position, StringComparison.InvariantCultureIgnoreCase))
                            {
                                computedMaxHeight = Container.MaxSize.Height;
                            }
                            else
                            {
                                computedMaxHeight = -1;
                            }

                            bool top = false;
                            bool bottom = false;
                            float top_value = 0;
                            float bottom_value = 0;
                            ICssValue cssTopValue = ComputedStyle().GetPropertyCssValue("top");
                            if (cssTopValue != null && cssTopValue is CssPrimitiveLengthValue)
                            {
                                if (((CssPrimitiveValue)cssTopValue).PrimitiveType == CssPrimitiveType.Percentage)
                                {
                                    top_value = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)cssTopValue).GetFloatValue(CssPrimitiveType.Percentage));
                                    top_value /= 100;
                                    top = true;
                                }
                                else
                                {
                                    top_value = ((float)((CssPrimitiveLengthValue)cssTopValue).GetFloatValue(CssPrimitiveType.Pt)).FromPointsToTwips();
                                    top = true;
                                }
                            }

                            ICssValue cssbottomValue = ComputedStyle().GetPropertyCssValue("bottom");
                            if (cssbottomValue != null && cssbottomValue is CssPrimitiveLengthValue)
                            {
                                if (((CssPrimitiveValue)cssbottomValue).PrimitiveType == CssPrimitiveType.Percentage)
                                {
                                    bottom_value = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)cssbottomValue).GetFloatValue(CssPrimitiveType.Percentage));
                                    bottom_value /= 100;
                                    bottom = true;
                                }
                                else
                                {
                                    bottom_value = ((float)((CssPrimitiveLengthValue)cssbottomValue).GetFloatValue(CssPrimitiveType.Pt)).FromPointsToTwips();
                                    bottom = true;
                                }
                            }

                            if ((Parent as Box) != null)
                            {
                                if (!Parent.MaxSize.IsEmpty)
                                {
                                    if (bottom)
                                    {
                                        if (top)
                                        {
                                            computedMaxHeight -= (bottom_value + top_value);
                                        }
                                        else
                                        {
                                            computedMaxHeight -= bottom_value;
                                        }
                                    }
                                    else
                                    {
                                        if (top)
                                        {
                                            computedMaxHeight -= top_value;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            computedMaxHeight = -1;
                        }
                        
                    }
                    else
                    {
                        // An explicit height is converted to twips, marked as set, and the flow's
                        // height limit becomes it plus the vertical extras.
                        computedMaxHeight = ((CssPrimitiveValue)cssValue).ToTwips();
                        maxHeightSet = true;

                        if (!_boxInfo.IsEmpty)
                        {
                            _flow.MaxSize = new SizeF(_flow.MaxSize.Width, computedMaxHeight +
                                                      (_boxInfo.MarginWidths[0] + _boxInfo.MarginWidths[2] +
                                                       _boxInfo.BorderWidths[0] + _boxInfo.BorderWidths[2] +
                                                       _boxInfo.PaddingWidths[0] + _boxInfo.PaddingWidths[2]));
                        }
                        else
                        {
                            _flow.MaxSize = new SizeF(_flow.MaxSize.Width, computedMaxHeight);
                        }
                    }
                }
            }

            // Children must exist before list markers are measured and before layout runs.
            EnsureChildren();
            if (_listLineCount > 0)
            {
                InitializeListInformation(maxSize);
            }

            // Inline layout runs only when no descendant is block-level and at least one child is
            // not floated. A box with only floated children, or no children, goes through block
            // layout.
            bool hasNonFloat = false;
            foreach (Box b in Children)
            {
                if (b.FloatLocation == FloatLocation.None)
                {
                    hasNonFloat = true;
                    break;
                }
            }

            if (!_hasBlockElements && hasNonFloat)
            {
                LayoutManager.LayoutInline(this);
            }
            else
            {
                LayoutManager.LayoutBlock(this);
            }

            _size = _flow.CalcSize(computedMaxWidth, computedMaxHeight);

            // The limits above are content sizes and the flow size includes the offsets, so the
            // offsets are added before comparing. Example: an explicit 2000 width with 250 on each
            // side clamps a 2700 flow width to 2500. Only explicitly set, positive limits clamp.
            if (Type == BoxType.Block)
            {
                computedMaxHeight += (BottomRightOffset.Height + TopLeftOffset.Height);
                computedMaxWidth += (BottomRightOffset.Width + TopLeftOffset.Width);

                if (maxWidthSet && computedMaxWidth > 0 && _size.Width > computedMaxWidth)
                    _size.Width = computedMaxWidth;
                if (maxHeightSet && computedMaxHeight > 0 && _size.Height > computedMaxHeight)
                    _size.Height = computedMaxHeight;
            }

            return _size;
        }

        internal FlowImpl Flow
        {
            get { return _flow; }
        }

        /// <summary>
        /// Runs once measuring has placed all lines. Each line is shifted for text-align, and the
        /// last line is flagged so that justify leaves it alone.
        /// </summary>
        protected override void AfterOnMeasure()
        {
            var lastLine = Lines.LastOrDefault();
            foreach (LineBox lineBox in Lines)
            {
                Adjust(lineBox, lineBox.Equals(lastLine));
            }
        }

        /// <summary>
        /// Creates a marker for each list item, records the widest marker content width, and gives
        /// each marker this block's bidi embedding level.
        /// </summary>
        private void InitializeListInformation(SizeF maxSize)
        {
            foreach (Box c in Children)
            {
                if (c is ListItemBox)
                {
                    ((ListItemBox)c).EnsureMarkerBox();
                    ListMarkerBox markerBox = ((ListItemBox)c).ListMarkerBox;
                    if (markerBox != null)
                    {
                        SizeF size = markerBox.ContentSize();
                        if (size.Width > _maxListMarkerWidth)
                        {
                            _maxListMarkerWidth = size.Width;
                        }
                        markerBox.EmbeddingLevel = EmbeddingLevel;
                    }
                }
            }
        }

        /// <summary>
        /// Sums left border, margin and padding (index 3) for the width and top ones (index 0) for
        /// the height. Example: border 20, margin 100 and padding 80 on the left give a width of
        /// 200. An empty BoxInfo gives a zero size.
        /// </summary>
        internal static SizeF CalculateTopLeftOffset(BoxInfo boxInfo)
        {
            if (boxInfo.IsEmpty)
            {
                return SizeF.Empty;
            }
            SizeF result = SizeF.Empty;
            result.Width = boxInfo.BorderWidths[3];
            result.Width += boxInfo.MarginWidths[3];
            result.Width += boxInfo.PaddingWidths[3];
            result.Height = boxInfo.BorderWidths[0];
            result.Height += boxInfo.MarginWidths[0];
            result.Height += boxInfo.PaddingWidths[0];
            return result;
        }

        /// <summary>
        /// Same as CalculateTopLeftOffset, but for the right (index 1) and bottom (index 2) edges.
        /// </summary>
        internal static SizeF CalculateRightBottomOffset(BoxInfo boxInfo)
        {
            if (boxInfo.IsEmpty)
            {
                return SizeF.Empty;
            }
            SizeF result = SizeF.Empty;
            result.Width = boxInfo.BorderWidths[1];
            result.Width += boxInfo.MarginWidths[1];
            result.Width += boxInfo.PaddingWidths[1];
            result.Height = boxInfo.BorderWidths[2];
            result.Height += boxInfo.MarginWidths[2];
            result.Height += boxInfo.PaddingWidths[2];
            return result;
        }

        #region FormattingContext

        /// <summary>
        /// The first line request marks the asking box with the first-line pseudo selector and
        /// applies text-indent, for element-backed blocks only. The returned line is also marked
        /// first-line while the flow still has no committed lines.
        /// </summary>
        public virtual LineBox RequestLineBox(Box box)
        {
            float indent = 0;
            if (_flow.Lines.Count == 0)
            {
                box.PseudoSelectors |= PseudoSelectors.FirstLine;
                if (Content != null && Content.Element != null)
                {
                    indent = TextHelper.CalculateTextIndent(ComputedStyle(), this);
                }
            }
            LineBox result = _flow.RequestLineBox(box, indent);
            if (_flow.Lines.Count == 0)
            {
                result.PseudoSelectors |= PseudoSelectors.FirstLine;
            }
            return result;
        }

        /// <summary>
        /// The formatting-context members below pass straight through to the flow, which owns all
        /// line, float and positioned-box state.
        /// </summary>
        public bool RequestFloatClearance(Clearance clearance)
        {
            return _flow.RequestFloatClearance(clearance);
        }

        public LineBox ResizeLineBox(LineBox lineBox, Box box, SizeF size)
        {
            return _flow.ResizeLineBox(lineBox, box, size);
        }

        public void EstablishFloatBox(Box box)
        {
            _flow.EstablishFloatBox(box);
        }

        public void EstablishPositionedBox(Box box)
        {

            _flow.EstablishPositionedBox(box);
        }

        /// <summary>
        /// Positioned boxes are kept by the flow, and Reset clears them along with the lines and
        /// floats.
        /// </summary>
        public IList<Box> PositionedBoxes
        {
            get
            {
                return _flow.PositionedBoxes;
            }
        }

        /// <summary>
        /// Line height is computed first, so trailing boxes can be trimmed after it. The trim
        /// removes empty boxes from the end but stops at the first non-empty box and never leaves
        /// fewer than two boxes. The line is then committed to the flow.
        /// </summary>
        public void CommitLineBox(LineBox lineBox, bool isFullLine)
        {
            lineBox.CalculateLineHeight();



            while (lineBox.Boxes.Count > 2)
            {
                if (!lineBox.Boxes[lineBox.Boxes.Count - 1].IsEmpty(false))
                    break;
                lineBox.Boxes.RemoveAt(lineBox.Boxes.Count - 1);
            }

            _flow.CommitLineBox(lineBox);
        }

        /// <summary>
        /// Moves the boxes of one line horizontally for text-align. Boxes without an element are
        /// skipped. With no text-align, the direction decides: left for left-to-right, right
        /// otherwise. Free space is the line width minus the measured content width.
        /// </summary>
        internal void Adjust(LineBox lineBox, bool isLastLineBox)
        {
            if (Content == null || Content.Element == null)
            {
                return;
            }
            string textAlign = ComputedStyle().GetPropertyValue("text-align");
            if (string.IsNullOrEmpty(textAlign))
            {
                textAlign = LeftToRight ? "left" : "right";
            }
            float move = 0;
            // Centering moves every box by half the free space. Example: a 5000 line holding 4000
            // of content moves by 500; right alignment moves by the full 1000.
            if ("center".Equals(textAlign, StringComparison.InvariantCultureIgnoreCase))
            {
                move = lineBox.Size.Width;
                move -= lineBox.Measure(MaxSize).Width;
                move /= 2;
            }
            else if ("right".Equals(textAlign, StringComparison.InvariantCultureIgnoreCase))
            {
                move = lineBox.Size.Width;
                move -= lineBox.Measure(MaxSize).Width;
            }
            else if ("justify".Equals(textAlign, StringComparison.InvariantCultureIgnoreCase) && !isLastLineBox &&
                     lineBox.Boxes.Count > 0)
            {
                move = lineBox.Size.Width;
                move -= lineBox.Measure(MaxSize).Width;

                bool hasNormalWhiteSpace = lineBox.Boxes.OfType<TextBox>().Any(s => s.IsNormalWhiteSpace);
                if (!hasNormalWhiteSpace) return;
                float extraSpace = 0;
                int count = lineBox.Boxes.OfType<TextBox>().Where(x => x.IsNormalWhiteSpace).Count();
                // This is the even share per box, used only when none of those boxes holds a
                // whitespace character.
                float wordSpacingToAdd = move / (float)count;
                int length = lineBox.Boxes.OfType<TextBox>().Where(x => x.IsNormalWhiteSpace).Select(o => o.Text).Sum(s => s.ToCharArray().Count(char.IsWhiteSpace));
                // Each box is widened by its whitespace count times the free space per whitespace
                // character. Later boxes are shifted by the running total. Example: 600 free over
                // boxes with 2 and 1 spaces gives 200 per space, so the boxes grow by 400 and 200.
                if (length > 0)
                {
                    foreach (Box b in lineBox.Boxes)
                    {
                        var textBox = b as TextBox;
                        if (textBox != null && textBox.IsNormalWhiteSpace)
                        {
                            wordSpacingToAdd = (textBox.Text.ToCharArray().Count(char.IsWhiteSpace) * (move / (float)length));
                            textBox.SetTextBoxSize(new SizeF(textBox.Size.Width + wordSpacingToAdd, textBox.Size.Height));
                        }
                        b.Location = new PointF(b.Location.X + extraSpace, b.Location.Y);
                        extraSpace += wordSpacingToAdd;
                    }
                }
                else
                {
                    foreach (Box b in lineBox.Boxes)
                    {
                        var textBox = b as TextBox;
                        if (textBox != null && textBox.IsNormalWhiteSpace)
                        {
                            textBox.SetTextBoxSize(new SizeF(textBox.Size.Width + wordSpacingToAdd, textBox.Size.Height));
                        }
                        b.Location = new PointF(b.Location.X + extraSpace, b.Location.Y);
                        extraSpace += wordSpacingToAdd;
                    }
                }
                // Justify has already placed the boxes, so no uniform shift follows.
                move = 0;
            }
            if (move != 0)
            {
                foreach (Box box in lineBox.Boxes)
                {
                    box.Location = new PointF(box.Location.X + move, box.Location.Y);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the cached size. Before any measure it computes one from the flow with no width
        /// or height limit and caches it.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                if (_size.IsEmpty)
                {
                    _size = _flow.CalcSize(-1, -1);
                }
                return _size;
            }
        }

        /// <summary>
        /// Uses the _size field so that printing does not trigger a size calculation. MaxSize and
        /// ChildSize are still recomputed.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + " Size: " + _size + " MaxSize: " + MaxSize + ", ChildSize: " + ChildSize;
        }

        public IList<LineBox> Lines
        {
            get { return _flow.Lines; }
        }

        public IList<Box> Floats
        {
            get
            {
                return _flow.Floats;
            }
        }

        /// <summary>
        /// Clears the flow and every cached result, so the next access rebuilds children, sorted
        /// children and size from scratch.
        /// </summary>
        public void Reset()
        {
            _flow.Reset();
            _size = SizeF.Empty;
            _maxListMarkerWidth = 0;
            if (_children != null)
            {
                _children.Clear();
                _children = null;
            }
            if (_sortedChildren != null)
            {
                _sortedChildren.Clear();
                _sortedChildren = null;
            }
        }

        /// <summary>
        /// Built once from the flow. When the first line starts with a pageable block, block layout
        /// is assumed: the first box of each line that is pageable is taken. Otherwise the line
        /// boxes themselves are used. Floats and positioned boxes follow, and the list is sorted
        /// with Box's own ordering. Only Reset rebuilds it.
        /// </summary>
        public override List<Box> SortedChildren
        {
            get
            {
                if (_sortedChildren == null)
                {
                    _sortedChildren = new List<Box>();
                    IEnumerable<Box> directChildren = (Lines.Count > 0 && Lines[0].Boxes.Count > 0 && Lines[0].Boxes[0].Type == BoxType.Block && Lines[0].Boxes[0] is IPaged ?
                        (from line in Lines
                        where line.Boxes.Count > 0
                        select line.Boxes[0]
                        into x
                        where x is IPaged
                        select (Box)x) :
                        (IEnumerable<Box>)Lines);
                    _sortedChildren.AddRange(directChildren);
                    _sortedChildren.AddRange((IEnumerable<Box>)Floats);
                    _sortedChildren.AddRange(PositionedBoxes);
                    _sortedChildren.Sort();
                }
                return _sortedChildren;
            }
        }

        public float MaxListMarkerWidth
        {
            get { return _maxListMarkerWidth; }
        }

        public int ListLineCount
        {
            get { return _listLineCount; }
        }

        /// <summary>
        /// The container this box was created in.
        /// </summary>
        public IContainer Parent
        {
            get
            {
                return Container;
            }
        }

        public int OrphanMinimum
        {
            get { return _orphans; }
        }

        /// <summary>
        /// Always false for this box type.
        /// </summary>
        public bool ContentCanOverflow
        {
            get { return false; }
        }

        public int WidowMinimum
        {
            get { return _widows; }
        }

        public PageBreak PageBreakBefore
        {
            get { return _pageBreakBefore; }
        }

        public PageBreak PageBreakAfter
        {
            get { return _pageBreakAfter; }
        }

        public PageBreak PageBreakInside
        {
            get { return _pageBreakInside; }
        }

        /// <summary>
        /// Reading children always builds them first.
        /// </summary>
        public IList<Box> Children
        {
            get
            {
                EnsureChildren();
                return _children;
            }
        }

        /// <summary>
        /// Absolute offset of this box, found by adding its location to its parent's offset and
        /// cached on first read. A result of exactly (0,0) is treated as not yet computed and is
        /// recomputed each time.
        /// </summary>
        PointF currentOffset = Point.Empty;
        public PointF CurrentOffset
        {
            get
            {
                if (currentOffset.Equals(PointF.Empty))
                {
                    currentOffset = new PointF(Parent.CurrentOffset.X + Location.X, Parent.CurrentOffset.Y + Location.Y);
                }
                return currentOffset;
            }
        }

        /// <summary>
        /// Builds the child boxes once; later calls return right away. _children is assigned before
        /// any Children access below, so the Children getter does not recurse back into this
        /// method. Blocks first set their direction and embedding level from CSS.
        /// </summary>
        protected virtual void EnsureChildren()
        {
            if (_children != null)
            {
                return;
            }
            _children = new List<Box>();
            if (Content == null || Content.Element == null)
            {
                return;
            }
            var style = ComputedStyle();
            if (Type == BoxType.Block)
            {
                string direction = ComputedStyle().GetPropertyValue("direction");
                // Only rtl gives right-to-left, at embedding level 1; anything else, including no
                // value, gives left-to-right at level 0. unicode-bidi: bidi-override adds an
                // override in the same direction.
                LeftToRight = !"rtl".Equals(direction, StringComparison.InvariantCultureIgnoreCase);
                DirectionalOverrideStatus = DirectionalOverrideStatus.Neutral;
                if (LeftToRight)
                {
                    EmbeddingLevel = 0;
                    string unicodeBidi = style.GetPropertyValue("unicode-bidi");
                    if ("bidi-override".Equals(unicodeBidi, StringComparison.InvariantCultureIgnoreCase))
                    {
                        DirectionalOverrideStatus = DirectionalOverrideStatus.LeftToRight;
                    }
                }
                else
                {
                    EmbeddingLevel = 1;
                    string unicodeBidi = style.GetPropertyValue("unicode-bidi");
                    if ("bidi-override".Equals(unicodeBidi, StringComparison.InvariantCultureIgnoreCase))
                    {
                        DirectionalOverrideStatus = DirectionalOverrideStatus.RightToLeft;
                    }
                }
            }
            // An element with no child nodes is turned into boxes from itself. The third argument
            // is false only for img elements.
            if (Content.Element.FirstChild == null)
            {
                bool createImageContentBox = Content.Element.Name.Equals("img", StringComparison.InvariantCultureIgnoreCase); ;
                ProcessInlineElements(BoxFromContentCreator.Create(Content.Element, this, !createImageContentBox, Context));
            }
            else
            {
                // Elements with block-level descendants become blocks whose children are blocks
                // too. Runs of adjacent inline nodes are collected in combined and turned into one
                // block each time a block-level sibling appears, and again at the end.
                bool hasBlockElements = ContainsBlockElements(Content.Element.ChildNodes);
                _hasBlockElements = hasBlockElements;
                if (hasBlockElements)
                {
                    Type = BoxType.Block;
                    Box lastRunIn = null;
                    List<Box> combined = new List<Box>();

                    var childs = Content.Element.ChildNodes.Cast<XmlNode>().ToList();
                    // Trailing empty br elements are dropped so they add no empty line at the end
                    // of the block.
                    while (childs.Count > 0 && childs[childs.Count - 1].LocalName == "br" && string.IsNullOrEmpty((childs[childs.Count - 1].InnerXml)))
                    {
                        childs.RemoveAt(childs.Count - 1);
                    }

                    foreach (XmlNode child in childs)
                    {
                        if (child.NodeType == XmlNodeType.Comment)
                        {
                            continue;
                        }
                        CssXmlElement element = child as CssXmlElement;
                        if (element == null)
                        {
                            // Nodes that are not styled elements, such as text nodes, join the
                            // current inline run.
                            combined.Add(new ContainingBlock(child, this, BoxType.Inline, Context));
                            continue;
                        }
                        string display = element.GetComputedStringValue("display", PseudoSelectors.None);
                        if ("none".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }

                        if ("block".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (combined.Count > 0)
                            {
                                Children.Add(MergeBlocks(combined, this, style));
                                combined.Clear();
                            }
                            // A pending inline run-in becomes the first child of the next block
                            // sibling, so it is drawn inside that block.
                            if (lastRunIn != null)
                            {
                                ContainingBlock cb = new ContainingBlock(child, this, BoxType.Block, Context);
                                cb.Children.Insert(0, lastRunIn);
                                Children.Add(cb);
                                lastRunIn = null;
                            }
                            else
                            {
                                AddNotNullBox(ContentRange.Create(child), this, Context, Children);
                            }
                            continue;
                        }
                        if ("run-in".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // A run-in that resolves to inline is held until the next block. One
                            // that resolves to block falls through to the plain block case at the
                            // end of the loop.
                            if (DetermineRunInBoxType(element) == BoxType.Inline)
                            {
                                lastRunIn = Create(ContentRange.Create(child), this, Context);
                                if (combined.Count > 0)
                                {
                                    Children.Add(MergeBlocks(combined, this, style));
                                    combined.Clear();
                                }
                                continue;
                            }
                        }
                        else if ("list-item".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (combined.Count > 0)
                            {
                                Children.Add(MergeBlocks(combined, this, style));
                                combined.Clear();
                            }
                            AddNotNullBox(ContentRange.Create(child), this, Context, Children);
                            // Counted so OnMeasure prepares list markers.
                            _listLineCount++;
                            continue;
                        }
                        else if ("table".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (combined.Count > 0)
                            {
                                Children.Add(MergeBlocks(combined, this, style));
                                combined.Clear();
                            }
                            AddNotNullBox(ContentRange.Create(child), this, Context, Children);
                            continue;
                        }
                        else if ("inline".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // An inline element joins the run unless it has block-level
                            // descendants. In that case it becomes its own block, like any
                            // unlisted display value.
                            if (!child.HasChildNodes || !ContainsBlockElements(child.ChildNodes))
                            {
                                combined.Add(new ContainingBlock(child, this, BoxType.Inline, Context));
                                continue;
                            }
                        }
                        if (combined.Count > 0)
                        {
                            Children.Add(MergeBlocks(combined, this, style));
                            combined.Clear();
                        }

                        Children.Add(new ContainingBlock(child, this, BoxType.Block, Context));
                    }
                    if (combined.Count > 0)
                    {
                        Children.Add(MergeBlocks(combined, this, style));
                        combined.Clear();
                    }
                }
                else
                {
                    // Content without block-level descendants is turned into boxes from the first
                    // child onwards and handled as inline.
                    ProcessInlineElements(BoxFromContentCreator.Create(Content.Element.FirstChild, this, false, Context));
                }
            }
        }

        #region Ensure Children
        /// <summary>
        /// Box.Create can return null for content that yields no box, and such content is skipped.
        /// </summary>
        private void AddNotNullBox(ContentRange contentRange, IContainer block, CreateBoxContext context, ICollection<Box> collectionToAdd)
        {
            var box = Box.Create(contentRange, block, context);
            if (box != null)
            {
                collectionToAdd.Add(box);
            }
        }

        /// <summary>
        /// Turns an inline run into one block. A single node is rebuilt: an a element becomes an
        /// inline hyperlink box, and any other node a plain block with no BoxInfo. Several nodes go
        /// into an anonymous block that shares the given style; their new boxes are created with
        /// the given container and added to the anonymous block's Children. An empty run gives
        /// null.
        /// </summary>
        private ContainingBlock MergeBlocks(IList<Box> blocks, IContainer container, ICssStyleDeclaration style)
        {
            if (blocks.Count == 1) //just one block, avoid creating anonymous block
            {
                ContainingBlock block = (ContainingBlock)blocks[0];
                if (Equals(block.LocalName, "a"))
                    return new HyperLinkBox(block.Content.Element as CssXmlElement, container, BoxType.Inline,
                        Context);
                return new ContainingBlock(block.Content.Element, container, Context);
            }
            if (blocks.Count == 0)
            {
                return null;
            }
            ContainingBlock anonymous = new ContainingBlock(style, container, BoxType.Block, Context);
            for (int i = 0; i < blocks.Count; i++)
            {
                var block = blocks[i];
                if (block != null)
                {
                    AddNotNullBox(block.Content, container, Context, anonymous.Children);
                }
            }
            return anonymous;
        }

        /// <summary>
        /// checks if child nodes of this element contain block elements
        /// </summary>
        /// <param name="children"></param>
        /// <returns></returns>
        private static bool ContainsBlockElements(XmlNodeList children)
        {
            // Returns true on the first non-floated block, list-item or table element, or run-in
            // that resolves to block. The check also descends into children, so a div inside a
            // span inside this element counts. Comments are ignored.
            foreach (XmlNode childNode in children)
            {
                if (childNode.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }
                if (childNode is CssXmlElement)
                {
                    string display = ((CssXmlElement)childNode).GetComputedStringValue("display", PseudoSelectors.None);
                    if ("block".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string styleFloat = ((CssXmlElement)childNode).GetComputedStringValue("float", PseudoSelectors.None);
                        if ("none".Equals(styleFloat, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if ("list-item".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string styleFloat = ((CssXmlElement)childNode).GetComputedStringValue("float", PseudoSelectors.None);
                        if ("none".Equals(styleFloat, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if ("table".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string styleFloat = ((CssXmlElement)childNode).GetComputedStringValue("float", PseudoSelectors.None);
                        if ("none".Equals(styleFloat, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if ("run-in".Equals(display, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (DetermineRunInBoxType((CssXmlElement)childNode) == BoxType.Block)
                        {
                            return true;
                        }
                    }
                }
                if (childNode.HasChildNodes && ContainsBlockElements(childNode.ChildNodes))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Content of this box contains just inline elements (including text run).
        /// We have to ensure that we find and style (set pseudo selector)
        /// first letters (if there is any)
        /// and create boxes from first letters, other characters will be put into separate boxes
        /// in general text will be split into text boxes, 
        /// each box will contain all text that have the same CSS styling.
        /// For bidirectional contents (according to Unicode standard) we have to
        /// insert boxes that represent directional override characters and pop
        /// directional formatting character and also if the content
        /// represents legacy bidirectional text (already classified for certain locales, like Arabic, Hebrew) we have
        /// to resolve embedding levels to eventual mixed bidirectional text and project
        /// resolved embedding levels to boxes.
        /// </summary>
        /// <param name="boxEnum">BoxFromContentCreator</param>
        private void ProcessInlineElements(BoxFromContentCreator boxEnum)
        {
            // The first-letter handling below consumes the first box from the enumerator. If that
            // box is not text, it marks the first child element instead and resets the enumerator,
            // so no box is lost.
            CssXmlElement styledElement = StyleManager.DetermineStyledElement(Content.Element);

            if (styledElement != null && styledElement.PseudoElements != PseudoSelectors.None &&
                (styledElement.PseudoElements & PseudoSelectors.FirstLetter) != 0)
            {
                if (boxEnum.MoveNext())
                {
                    Box current = boxEnum.Current;
                    if (current is TextBox)
                    {
                        TextBox text = current as TextBox;
                        int length = 1;
                        string content = text.Text;
                        // The first letter grows to include leading non-alphanumeric characters up
                        // to the first letter or digit. Example: "(Abc" gives "(A" as the first
                        // letter and "bc" as the rest.
                        while (content.Length > length && !Char.IsLetterOrDigit(content[length - 1]))
                        {
                            length++;
                        }
                        Box firstLetter = Box.Create(
                            new TextContentRange(text.Content.Element, 0, length),
                            text.Container, Context);
                        firstLetter.PseudoSelectors |= PseudoSelectors.FirstLetter;
                        firstLetter.EmbeddingLevel = EmbeddingLevel;
                        firstLetter.DirectionalOverrideStatus = DirectionalOverrideStatus;
                        Children.Add(firstLetter);
                        if (content.Length > length)
                        {
                            Box rest = Box.Create(
                                new TextContentRange(text.Content.Element, length, content.Length - length),
                                text.Container, Context);
                            rest.EmbeddingLevel = EmbeddingLevel;
                            rest.DirectionalOverrideStatus = DirectionalOverrideStatus;
                            Children.Add(rest);
                        }
                    }
                    else
                    {
                        XmlNode firstChild = styledElement.FirstChild;
                        if (firstChild != null)
                        {
                            var s = StyleManager.DetermineStyledElement(firstChild);
                            if (s != null)
                            {
                                s.PseudoElements |= PseudoSelectors.FirstLetter;
                                s.MergePsuedoStyleInfo(PseudoSelectors.FirstLetter, styledElement);
                            }
                        }
                        boxEnum.Reset();
                    }
                }
            }
            // Marks the first and last box of each inline element. When the element changes, the
            // previous box ends its element if the new element is an ancestor of it; the new box
            // starts its element if the previous one is its ancestor; siblings get both marks.
            // Every box gets this block's embedding level and override status.
            Box previous = null, current2 = null;
            while (boxEnum.MoveNext())
            {
                current2 = boxEnum.Current;
                current2.IsFirstBoxOfInlineElement = false;
                if (previous == null)
                {
                    current2.IsFirstBoxOfInlineElement = true;
                }
                else if (current2.Content.Element != previous.Content.Element)
                {
                    if (IsChildNode(previous.Content.Element, current2.Content.Element)) // this is parent-child
                    {
                        previous.IsLastBoxOfInlineElement = true;
                    }
                    else if (IsChildNode(current2.Content.Element, previous.Content.Element))
                    {
                        current2.IsFirstBoxOfInlineElement = true;
                    }
                    else
                    {
                        // do not have relation, inline sibling
                        current2.IsFirstBoxOfInlineElement = true;
                        previous.IsLastBoxOfInlineElement = true;
                    }
                }
                if (current2 is ListItemBox)
                {
                    _listLineCount++;
                }
                current2.EmbeddingLevel = EmbeddingLevel;
                current2.DirectionalOverrideStatus = DirectionalOverrideStatus;
                Children.Add(current2);
                previous = current2;
            }
            if (previous != null)
            {
                previous.IsLastBoxOfInlineElement = true;
            }
            //now the first-letter has been captured and styled (should have its own IBox representation).
            // Apply before and after pseudo elements
            if (styledElement != null)
            {
                if ((styledElement.PseudoElements & PseudoSelectors.Before) != 0)
                {
                    // ::before content is inserted as the first child and ::after content appended
                    // as the last, but only for a non-empty string other than normal. Non-string
                    // content gives an empty text and is skipped.
                    ICssStyleDeclaration styles = StyleManager.ResolveStyle(styledElement, PseudoSelectors.Before, true);
                    ICssValue cv = styles.GetPropertyCssValue("content");
                    if (cv != null)
                    {
                        string text = string.Empty;
                        if (((CssPrimitiveValue)cv).PrimitiveType == CssPrimitiveType.String)
                        {
                            text = ((CssPrimitiveValue)cv).GetStringValue();
                        }
                        if (!"normal".Equals(text, StringComparison.InvariantCultureIgnoreCase) && text != null &&
                            text.Length > 0)
                        {
                            TextBox textBox = new TextBox(new UnboundTextContentRange(text, 0, text.Length, styledElement), Container, Context);
                            textBox.EmbeddingLevel = EmbeddingLevel;
                            textBox.DirectionalOverrideStatus = DirectionalOverrideStatus;
                            Children.Insert(0, textBox);
                        }
                    }
                }
                if ((styledElement.PseudoElements & PseudoSelectors.After) != 0)
                {
                    ICssStyleDeclaration styles = StyleManager.ResolveStyle(styledElement, PseudoSelectors.After, true);
                    ICssValue cv = styles.GetPropertyCssValue("content");
                    if (cv != null)
                    {
                        string text = string.Empty;
                        if (((CssPrimitiveValue)cv).PrimitiveType == CssPrimitiveType.String)
                        {
                            text = ((CssPrimitiveValue)cv).GetStringValue();
                        }
                        if (!"normal".Equals(text, StringComparison.InvariantCultureIgnoreCase) && text != null &&
                            text.Length > 0)
                        {
                            TextBox textBox = new TextBox(new UnboundTextContentRange(text, 0, text.Length, styledElement), Container, Context);
                            textBox.EmbeddingLevel = EmbeddingLevel;
                            textBox.DirectionalOverrideStatus = DirectionalOverrideStatus;
                            Children.Add(textBox);
                        }
                    }
                }
            }
            // Blocks resolve bidi over the whole text of their descendants. GetChildText builds
            // one string, with embedding marks, and a map of each text box's slice of it. The text
            // boxes are then updated or split along that map.
            if (Type == BoxType.Block)
            {
                var mapping = new List<MapEntry>();
                string s = string.Empty;
                GetChildText(this, mapping, ref s);
                LevelOverride parentLevelOverride = new LevelOverride(EmbeddingLevel, DirectionalOverrideStatus);
                List<CharType> l_list = Helper.CreateCharTypesFromTextInternal(s, parentLevelOverride);

                // When the code check matches, the text is copied slice by slice without level
                // resolution. Otherwise embedding levels are resolved from the character types.
                if (Helper.GetCodes(s).Any(x => x == 4 || x == 6)) //has arabic, legacy bidi formatting
                {
                    int offset = 0;
                    ProcessChildArabicBoxesForBidi(Children, mapping, Context,
                        ref s, ref offset);
                }
                else
                {
                    CharType[] types = BiDiHelper.ResolveEmbeddingLevels(l_list, parentLevelOverride, mapping);
                    ProcessChildBoxesForBidi(Children, mapping, types, Context);
                }
            }
        }

        /// <summary>
        /// Walks the boxes depth-first, in the same order GetChildText used, and takes the front
        /// map entry for each text box, so the map and the tree must match one to one. A replaced
        /// box's new boxes are inserted in place. Example: one box at index 2 replaced by three
        /// fills indexes 2 to 4, and the loop resumes at 5.
        /// </summary>
        internal static void ProcessChildBoxesForBidi(IList<Box> boxes, IList<MapEntry> map, CharType[] types,
            CreateBoxContext context)
        {
            for (int i = 0; i < boxes.Count; i++)
            {
                Box child = boxes[i];
                if (child.HasChildren)
                {
                    ProcessChildBoxesForBidi(((IContainer)child).Children, map, types, context);
                }
                else
                {
                    TextBox textBox = child as TextBox;
                    if (textBox != null)
                    {
                        MapEntry item = map[0];
                        IList<Box> final = UpdateBoxes(GetChars(types, item.Start, item.Length), textBox, context);
                        if (final != null)
                        {
                            boxes.RemoveAt(i);
                            foreach (Box box in final)
                            {
                                boxes.Insert(i++, box);
                            }
                            i--;
                        }
                        map.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the character types for charCount UTF-16 units starting at startIndex. An entry
        /// whose high value is a high surrogate counts as two units. Example: charCount 3 over a
        /// letter, a surrogate pair and a letter returns the first two entries.
        /// </summary>
        private static CharType[] GetChars(CharType[] types, int startIndex, int charCount)
        {
            var before = new List<CharType>();
            int count = 0;
            int index = startIndex;
            while (count < charCount)
            {
                var charType = types[index];
                if (char.IsHighSurrogate(charType.HighValue))
                {
                    count++;
                }
                before.Add(charType);
                count++;
                index++;
            }
            return before.ToArray();
        }

        /// <summary>
        /// Cuts each text box's slice out of the shared string. originalSting shrinks by each
        /// slice, and offset counts the removed characters so that map starts, measured on the full
        /// string, still index the shortened one. Example: start 10 with offset 4 reads from index
        /// 6.
        /// </summary>
        internal static void ProcessChildArabicBoxesForBidi(IList<Box> boxes, IList<MapEntry> map, CreateBoxContext context,
            ref string originalSting, ref int offset)
        {
            for (int i = 0; i < boxes.Count; i++)
            {
                Box child = boxes[i];
                if (child.HasChildren)
                {
                    ProcessChildArabicBoxesForBidi(((IContainer)child).Children, map, context, ref originalSting, ref offset);
                }
                else
                {
                    if (child is TextBox)
                    {
                        MapEntry item = map[0];
                        char[] original = originalSting.ToCharArray();
                        int length = item.Length;
                        int startIndex = item.Start - offset;
                        // An override or right-to-left embedding mark just before the slice, and a
                        // pop mark just after it, are pulled into the slice so the box text
                        // carries its own directional marks.
                        if (startIndex > 0)
                        {
                            var before = BiDiClassifier.Classify(original[startIndex - 1]);
                            if (before == UnicodeClass.OverrideLtr ||
                                before == UnicodeClass.OverrideRtl ||
                                before == UnicodeClass.EmbedRtl)
                            {
                                startIndex--;
                                length++;
                            }
                        }
                        int lastIndex = startIndex + length;
                        if (lastIndex < original.Length)
                        {
                            var after = BiDiClassifier.Classify(original[lastIndex]);
                            if (after == UnicodeClass.Pop)
                            {
                                length++;
                            }
                        }

                        char[] text = new char[length];
                        Array.Copy(original, startIndex, text, 0, length);

                        string textString = new string(original);
                        originalSting = textString.Remove(startIndex, length);
                        offset = length + offset;

                        // This path always replaces the text box with a new one holding the cut
                        // slice.
                        IList<Box> final = UpdateArabicBox((TextBox)child, context, text);
                        if (final != null)
                        {
                            boxes.RemoveAt(i);
                            foreach (Box box in final)
                            {
                                boxes.Insert(i++, box);
                            }
                            i--;
                        }
                        
                        map.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a text box from its resolved character types. Text that differs from the box's
        /// prepared text gets a replacement box. Types that need splitting give one box per range,
        /// each with the level and override of its first character. Otherwise the first character's
        /// level is applied and null is returned, meaning the original box stays.
        /// </summary>
        private static IList<Box> UpdateBoxes(CharType[] types, TextBox box, CreateBoxContext context)
        {
            TextBox textBox = null;
            string text = Helper.StringFromCharType(types);
            if (String.Compare(box.PrepareText(null), text, false, CultureInfo.InvariantCulture) != 0)
            {
                textBox = Create(
                    new UnboundTextContentRange(text, 0, text.Length,
                                                box.Content.Element), box.Container, context) as TextBox;
                TextHelper.CopyProperties(textBox, box);
            }

            if (Helper.NeedsSplit(types))
            {
                var result = new List<Box>();
                foreach (MapEntry entry in Helper.GetSplitRanges(types))
                {
                    text = Helper.StringFromCharType(types, entry.Start, entry.Length);
                    TextBox tb = Create(
                        new UnboundTextContentRange(text, 0, text.Length,
                                                    box.Content.Element), box.Container, context) as TextBox;
                    TextHelper.CopyProperties(tb, box);
                    tb.EmbeddingLevel = types[entry.Start].LevelOverride.Level;
                    tb.DirectionalOverrideStatus = types[entry.Start].LevelOverride.OverrideStatus;
                    result.Add(tb);
                }
                return result;
            }
            if (textBox != null)
            {
                if (types.Length > 0)
                {
                    textBox.EmbeddingLevel = types[0].LevelOverride.Level;
                    textBox.DirectionalOverrideStatus = types[0].LevelOverride.OverrideStatus;
                }
                return new List<Box> { textBox };
            }

            if (types.Length > 0)
            {
                box.EmbeddingLevel = types[0].LevelOverride.Level;
                box.DirectionalOverrideStatus = types[0].LevelOverride.OverrideStatus;
            }
            return null;
        }

        /// <summary>
        /// Always returns a single new text box holding the given characters, with the properties
        /// of the original copied over.
        /// </summary>
        private static IList<Box> UpdateArabicBox(TextBox box, CreateBoxContext context, char[] text)
        {
            TextBox textBox = null;
            string textString = new string(text);
            textBox = Create(
                new UnboundTextContentRange(textString, 0, text.Length,
                                            box.Content.Element), box.Container, context) as TextBox;
            TextHelper.CopyProperties(textBox, box);
            return new List<Box> { textBox };
        }

        /// <summary>
        /// Appends the prepared text of each text box in depth-first order and records its start
        /// and length in the map. Containers with unicode-bidi embed or bidi-override wrap their
        /// children in the matching embedding or override mark and a closing pop. Example: "x" then
        /// an rtl embed span holding "ab" gives map entries (0,1) and (2,2).
        /// </summary>
        private static void GetChildText(Box box, IList<MapEntry> map, ref string text)
        {
            if (box.HasChildren)
            {
                var unicodeBidi = box.ComputedStyle().GetPropertyValue("unicode-bidi");

                bool isEmbed = "embed".Equals(unicodeBidi, StringComparison.InvariantCultureIgnoreCase);
                bool isBidiOverride = "bidi-override".Equals(unicodeBidi, StringComparison.InvariantCultureIgnoreCase);

                var direction = box.ComputedStyle().GetPropertyValue("direction");

                bool isLeftToRight = !"rtl".Equals(direction, StringComparison.InvariantCultureIgnoreCase);


                if (isEmbed)
                {
                    if (isLeftToRight)
                    {
                        text += char.ConvertFromUtf32((int)UnicodeChar.Lre);
                    }
                    else
                    {
                        text += char.ConvertFromUtf32((int)UnicodeChar.Rle);
                    }
                }
                else if (isBidiOverride)
                {
                    if (isLeftToRight)
                    {
                        text += char.ConvertFromUtf32((int)UnicodeChar.Lro);
                    }
                    else
                    {
                        text += char.ConvertFromUtf32((int)UnicodeChar.Rlo);
                    }
                }
                foreach (Box child in ((IContainer)box).Children)
                {
                    GetChildText(child, map, ref text);
                }
                if (isEmbed || isBidiOverride)
                {
                    text += char.ConvertFromUtf32((int)UnicodeChar.Pdf);
                }
            }
            else
            {
                var textBox = box as TextBox;
                if (textBox != null)
                {
                    string s = textBox.PrepareText(null);
                    map.Add(new MapEntry(text.Length, s.Length));
                    text += s;
                }
            }
        }




        /// <summary>
        /// Returns true when node's styled element is an ancestor of nodeToDetermineIfChild. The
        /// walk starts at the latter's parent and stops when a parent is outside a CssXmlDocument.
        /// Example: for a b element inside a p, the call (b, p) is true and (p, b) is false.
        /// </summary>
        internal static bool IsChildNode(XmlNode nodeToDetermineIfChild, XmlNode node)
        {
            CssXmlElement parent = StyleManager.DetermineStyledElement(nodeToDetermineIfChild.ParentNode);
            CssXmlElement child = StyleManager.DetermineStyledElement(node);
            while (parent != null)
            {
                if (parent == child)
                {
                    return true;
                }
                XmlNode parentNode = parent.ParentNode;
                if (parentNode != null && parentNode.OwnerDocument is CssXmlDocument)
                {
                    parent = StyleManager.DetermineStyledElement(parent.ParentNode);
                }
                else
                {
                    parent = null;
                }
            }
            return false;
        }

        /// <summary>
        /// A run-in with a block child is a block. Otherwise it is inline only when its immediate
        /// next sibling is a block element, and a block in every other case, including when that
        /// sibling is a whitespace text node.
        /// </summary>
        internal static BoxType DetermineRunInBoxType(CssXmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                CssXmlElement childElement = child as CssXmlElement;
                if (childElement != null && "block".Equals(childElement.GetComputedStringValue("display", PseudoSelectors.None), StringComparison.InvariantCultureIgnoreCase))
                {
                    return BoxType.Block;
                }
            }
            if (element.NextSibling != null && element.NextSibling is CssXmlElement && "block".Equals(((CssXmlElement)element.NextSibling).GetComputedStringValue("display", PseudoSelectors.None),
                StringComparison.InvariantCultureIgnoreCase))
            {
                return BoxType.Inline;
            }
            return BoxType.Block;
        }

        #endregion

        #region ICuttingBlock

        /// <summary>
        /// A box taller than the given height must be split across pages.
        /// </summary>
        public override bool ForceToSplit(float maxHeight)
        {
            if (Size.Height > maxHeight)
                return true;
            else
                return false;
        }

        #endregion ICuttingBlock

        /// <summary>
        /// Minimal status holder passed down through Draw. Draw replaces CurrentBoxStatus while
        /// drawing a pageable child and restores it afterwards, and the page number is copied into
        /// each child's context.
        /// </summary>
        private sealed class SimpleBoxStatusContext : IBoxStatusContext
        {
            public BoxStatus CurrentBoxStatus { get; set; }

            public int CurrentPageNumber { get; set; }
        }
    }
}
