/*
 * Builds a CSS box from a styled XML element, lays it out and paints it across pages. A
 * constructor reads the computed style into a BoxDecoration and creates the BlockFlow that later
 * owns lines, floats and positioned boxes. EnsureChildren builds child boxes on first use: it
 * groups inline runs and runs bidi resolution over the text boxes. MeasureContent turns CSS width
 * and height into limits, lays the children out inline or as blocks through FlowLayout, and caches
 * the size; OnMeasured then aligns each line. SortedChildren merges lines, floats and positioned
 * boxes into one cached list, which Draw walks against a tree of BoxLayoutNode statuses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Bidi;
using DirectionalOverrideStatus = GrapeCity.QuaveRen.Rendering.Bidi.DirectionalOverrideStatus;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// The caches _children, _sortedChildren and _childSize are filled on first read and emptied
    /// only by Reset. Children may be read from inside EnsureChildren because _children is assigned
    /// before any child is added.
    /// </summary>
    internal class LayoutBox2 : ParentBox, BlockBox, ContainerBox, BoxContainer, IContainingBlock
    {
        #region Fields
        /// <summary>
        /// Style that ComputedStyle returns in place of the element's own style. Only the CssStyle
        /// constructor sets it, and CreateMultiBox uses that to give a group of inline nodes the
        /// parent paragraph's style.
        /// </summary>
        private CssStyle _styleOverride;
        /// <summary>
        /// Result of CheckForInlineContent for the element's child nodes, also read and written
        /// through ContainsBlocks. MeasureContent uses it to choose between FlowLayout.LayoutInline
        /// and LayoutBlock.
        /// </summary>
        private bool _hasInlineChild;
        /// <summary>
        /// Margins, borders and paddings from the computed style. It is BoxDecoration.Empty when
        /// there is no element, and then every edge offset computed from it is zero.
        /// </summary>
        private BoxDecoration _styleInfo;
        /// <summary>
        /// Block formatting state that owns the lines, floats and positioned boxes; most flow
        /// requests made of this box are passed on to it.
        /// </summary>
        private BlockFlow _blockContext;
        /// <summary>
        /// Size from the last BlockFlow.CalcSize. SizeF.Empty means it is not computed yet, and
        /// Size then computes it on demand.
        /// </summary>
        private SizeF _childSize;
        /// <summary>
        /// Sorted union of lines (or the head box of each line), floats and positioned boxes. It is
        /// null until first read and again after Reset.
        /// </summary>
        private List<LayoutBox> _sortedChildren;
        /// <summary>
        /// Widest list marker measured by LayoutListBoxes; it only grows until Reset sets it back
        /// to zero.
        /// </summary>
        private float _maxWidth;
        /// <summary>
        /// Number of list-item children found while building children. When it is above zero,
        /// MeasureContent measures the markers before layout.
        /// </summary>
        private int _listLineCount;
        private PageBreak _pageBreakBefore;
        private PageBreak _pageBreakAfter;
        private IList<LayoutBox> _children;
        /// <summary>
        /// Cached absolute position, computed from the parent on each read while it is still (0,0).
        /// </summary>
        private PointF _offset = Point.Empty;
        /// <summary>
        /// The defaults of 2 apply unless the orphans or widows property yields a length value.
        /// </summary>
        private int _orphanMinimum = 2;
        private int _widowMinimum = 2;
        /// <summary>
        /// Only "auto" and "avoid" in page-break-inside replace this default.
        /// </summary>
        private PageBreak _pageBreakInside = PageBreak.Avoid;
        #endregion

        #region Constructors
        /// <summary>
        /// Starts as an inline box and becomes a block only when display is "block"; without an
        /// element it is a block with no decoration. _styleInfo is assigned before the BlockFlow is
        /// created because ComputeMaxSize and the offset helpers read it.
        /// </summary>
        public LayoutBox2(StyledElement element, ContainerBox container, RenderContext2 context) : base(element == null ? null : ContentRange2.Create(element), container, BoxType.Inline, context)
        {
            if (element != null)
            {
                CssStyle cs = ComputedStyle();
                ExtractBackgroundImageUrl(cs);
                _styleInfo = new BoxDecoration(cs, this);
                // The flow is limited by ComputeMaxSize and inset on each side by the combined
                // margin, border and padding.
                _blockContext = new BlockFlow(this, ComputeMaxSize(), GetTopLeftOffset(_styleInfo), GetBottomRightOffset(_styleInfo), context);

                // display is compared ignoring case, so "BLOCK" also switches BoxKind.
                if ("block".Equals(cs.GetPropertyValue("display"), StringComparison.InvariantCultureIgnoreCase))
                {
                    BoxKind = BoxType.Block;
                }

                FinishConstructor(cs);
            }
            else
            {
                _styleInfo = BoxDecoration.Empty;
                _blockContext = new BlockFlow(this, ComputeMaxSize(), SizeF.Empty, SizeF.Empty, context);
                BoxKind = BoxType.Block;
            }
        }

        /// <summary>
        /// Keeps the given boxType whether or not an element is present. For a null element there
        /// is no decoration and FinishConstructor does not run, so the orphan, widow and page-break
        /// fields keep their defaults.
        /// </summary>
        public LayoutBox2(XmlNode element, ContainerBox container, BoxType boxType, RenderContext2 context) : base(element == null ? null : ContentRange2.Create(element), container, boxType, context)
        {
            if (element != null)
            {
                CssStyle computedStyle = ComputedStyle();
                ExtractBackgroundImageUrl(computedStyle);
                _styleInfo = new BoxDecoration(computedStyle, this);
                _blockContext = new BlockFlow(this, ComputeMaxSize(), GetTopLeftOffset(_styleInfo), GetBottomRightOffset(_styleInfo), context);

                FinishConstructor(computedStyle);
                return;
            }

            _styleInfo = BoxDecoration.Empty;
            _blockContext = new BlockFlow(this, ComputeMaxSize(), SizeF.Empty, SizeF.Empty, context);
        }

        /// <summary>
        /// Always a block with empty decoration, even when the element styles margins or borders.
        /// CreateMultiBox uses it to wrap a single grouped node.
        /// </summary>
        protected LayoutBox2(XmlNode element, ContainerBox container, RenderContext2 context) : base(element == null ? null : ContentRange2.Create(element), container, BoxType.Block, context)
        {
            _styleInfo = BoxDecoration.Empty;
            _blockContext = new BlockFlow(this, ComputeMaxSize(), SizeF.Empty, SizeF.Empty, context);
        }

        /// <summary>
        /// Delegates with a null element, so ComputeMaxSize and EnsureChildren find no content. The
        /// override then drives ComputedStyle, for example for background and overflow in Draw.
        /// </summary>
        public LayoutBox2(CssStyle style, ContainerBox container, BoxType boxType, RenderContext2 context) : this((XmlNode)null, container, boxType, context)
        {
            _styleOverride = style;
        }
        #endregion

        public SizeF TopLeftOffset => GetTopLeftOffset(_styleInfo);

        public SizeF BottomRightOffset => GetBottomRightOffset(_styleInfo);

        /// <summary>
        /// An override set by the CssStyle constructor wins over the element's cascaded style.
        /// </summary>
        public override CssStyle ComputedStyle()
        {
            if (_styleOverride != null)
            {
                return _styleOverride;
            }

            return base.ComputedStyle();
        }

        /// <summary>
        /// Shares the flag that holds CheckForInlineContent's result. EnsureChildren overwrites it
        /// whenever the element has child nodes.
        /// </summary>
        internal bool ContainsBlocks
        {
            get => _hasInlineChild;
            set => _hasInlineChild = value;
        }

        /// <summary>
        /// Reads the pagination properties once, at construction.
        /// </summary>
        private void FinishConstructor(CssStyle style)
        {
            // orphans and widows are cast to int, so a value of 3.7 becomes 3.
            CssValue css = style.GetPropertyCssValue("orphans");
            if (css is CssLengthValue orphans)
            {
                _orphanMinimum = (int)orphans.GetFloatValue(CssPrimitiveType.Number);
            }

            css = style.GetPropertyCssValue("widows");
            if (css is CssLengthValue widows)
            {
                _widowMinimum = (int)widows.GetFloatValue(CssPrimitiveType.Number);
            }

            // Values other than the five keywords, including an empty string, leave the field as
            // it was.
            var pb = style.GetPropertyValue("page-break-before");
            switch (pb)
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

            pb = style.GetPropertyValue("page-break-after");
            switch (pb)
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

            // "left", "right" and "always" are not matched here, so such values keep the Avoid
            // default.
            var pbi = style.GetPropertyValue("page-break-inside");
            switch (pbi)
            {
                case "auto":
                    _pageBreakInside = PageBreak.Auto;
                    break;
                case "avoid":
                    _pageBreakInside = PageBreak.Avoid;
                    break;
            }
        }

        internal BoxDecoration Edges => _styleInfo;

        /// <summary>
        /// MaxSize less the decoration on both sides. Example: 5000x3000 with left 300, right 200,
        /// top 100 and bottom 100 gives 4500x2800.
        /// </summary>
        public virtual SizeF ChildSize
        {
            get
            {
                SizeF maxSize = MaxSize;
                SizeF topLeft = GetTopLeftOffset(_styleInfo);
                SizeF bottomRight = GetBottomRightOffset(_styleInfo);
                maxSize.Height -= topLeft.Height + bottomRight.Height;
                maxSize.Width -= topLeft.Width + bottomRight.Width;
                return maxSize;
            }
        }

        /// <summary>
        /// Recomputed on every read, so changes in style or container size are seen without any
        /// cache.
        /// </summary>
        public virtual SizeF MaxSize => ComputeMaxSize();

        /// <summary>
        /// -1 marks "no child answered". With no children, or if every child reports -1, the box's
        /// own Size.Width is returned.
        /// </summary>
        public override float MinimumWidth
        {
            get
            {
                float maxWidth = -1.0f;
                foreach (LayoutBox child in Children)
                {
                    maxWidth = Math.Max(maxWidth, child.MinimumWidth);
                }
                return maxWidth == -1.0f ? Size.Width : maxWidth;
            }
        }
        /// <summary>
        /// Largest child content width; 0 when there are no children.
        /// </summary>
        public override float MinimumContentWidth
        {
            get
            {
                float maxWidth = 0.0f;
                foreach (LayoutBox child in Children)
                {
                    maxWidth = Math.Max(child.MinimumContentWidth, maxWidth);
                }
                return maxWidth;
            }
        }
        /// <summary>
        /// Reading Children builds the children on first use, so this check can trigger
        /// EnsureChildren.
        /// </summary>
        public override bool HasChildren => Children.Count > 0;
        /// <summary>
        /// Reading SortedChildren builds its cache from the lines, floats and positioned boxes
        /// present at that moment.
        /// </summary>
        public bool HasSortedChildren => SortedChildren.Count > 0;

        /// <summary>
        /// Starts from the container's ChildSize (empty without a container) and narrows it from
        /// CSS. Without an element, the container's size is returned unchanged.
        /// </summary>
        private SizeF ComputeMaxSize()
        {
            SizeF maxSize = SizeF.Empty;
            ContainerBox container = Container;
            if (container != null)
            {
                maxSize = container.ChildSize;
            }

            if (Content == null || Content.Element == null)
            {
                return maxSize;
            }

            CssStyle style = ComputedStyle();
            string positioned = style.GetPropertyValue("position");
            CssValue value;
            // For absolute and fixed boxes, the four insets are turned into edges, and the limit
            // is only ever narrowed. Percentages of top and bottom use the container's MaxSize
            // height, those of left and right its width; other lengths go through
            // FromPointsToTwips.
            if ("absolute".Equals(positioned, StringComparison.InvariantCultureIgnoreCase) || "fixed".Equals(positioned, StringComparison.InvariantCultureIgnoreCase))
            {
                float top = 0f;
                float left = 0f;
                float right = 0f;
                float bottom = 0f;

                value = style.GetPropertyCssValue("top");
                if (value is CssLengthValue topLength)
                {
                    if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        top = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
                        top /= 100f;
                    }
                    else
                    {
                        top = FloatExtensions.FromPointsToTwips((float)topLength.GetFloatValue(CssPrimitiveType.Pt));
                    }
                }

                // If bottom is not a length, height is used to derive the bottom edge from top.
                // Example: top 200 and a height of 50% of a 4000-high container give bottom 2200.
                value = style.GetPropertyCssValue("bottom");
                if (value is CssLengthValue bottomLength)
                {
                    if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        bottom = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
                        bottom /= 100f;
                    }
                    else
                    {
                        bottom = FloatExtensions.FromPointsToTwips((float)bottomLength.GetFloatValue(CssPrimitiveType.Pt));
                    }
                }
                else
                {
                    // The height is added to the top edge, so bottom - top below equals the
                    // height.
                    value = style.GetPropertyCssValue("height");
                    if (value is CssLengthValue heightLength)
                    {
                        if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            bottom = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
                            bottom /= 100f;
                            bottom += top;
                        }
                        else
                        {
                            bottom = FloatExtensions.FromPointsToTwips((float)heightLength.GetFloatValue(CssPrimitiveType.Pt)) + top;
                        }
                    }
                }

                value = style.GetPropertyCssValue("left");
                if (value is CssLengthValue leftLength)
                {
                    if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        left = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
                        left /= 100f;
                    }
                    else
                    {
                        left = FloatExtensions.FromPointsToTwips((float)leftLength.GetFloatValue(CssPrimitiveType.Pt));
                    }
                }

                value = style.GetPropertyCssValue("right");
                if (value is CssLengthValue rightLength)
                {
                    if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        right = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
                        right /= 100f;
                    }
                    else
                    {
                        right = FloatExtensions.FromPointsToTwips((float)rightLength.GetFloatValue(CssPrimitiveType.Pt));
                    }
                }
                else
                {
                    // As with height, width is added to the left edge, so right - left equals the
                    // width.
                    value = style.GetPropertyCssValue("width");
                    if (value is CssLengthValue widthLength)
                    {
                        if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            right = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
                            right /= 100f;
                            right += left;
                        }
                        else
                        {
                            right = FloatExtensions.FromPointsToTwips((float)widthLength.GetFloatValue(CssPrimitiveType.Pt)) + left;
                        }
                    }
                }

                // Example: left 100 and width 300 give right 400, a span of 300, and a 1000-wide
                // limit becomes 300. A span of 0 or less, or one wider than the limit, leaves the
                // limit unchanged.
                if (right - left > 0f && maxSize.Width > right - left)
                {
                    maxSize.Width = right - left;
                }

                if (bottom - top > 0f && maxSize.Height > bottom - top)
                {
                    maxSize.Height = bottom - top;
                }

                return maxSize;
            }

            // For in-flow boxes, a width length replaces the limit and the horizontal decoration
            // is added back. Example: 50% of a 6000-wide container is 3000; with edge offsets of
            // 300 and 200 the limit becomes 3500.
            value = style.GetPropertyCssValue("width");
            if (value is CssLengthValue width)
            {
                if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
                {
                    float childWidth = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
                    childWidth /= 100f;
                    maxSize.Width = childWidth;
                }
                else
                {
                    maxSize.Width = FloatExtensions.FromPointsToTwips((float)width.GetFloatValue(CssPrimitiveType.Pt));
                }

                maxSize.Width += GetTopLeftOffset(_styleInfo).Width;
                maxSize.Width += GetBottomRightOffset(_styleInfo).Width;
            }

            // Heights follow the same rule, with the top and bottom offsets added back.
            value = style.GetPropertyCssValue("height");
            if (value is CssLengthValue height)
            {
                if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
                {
                    float childHeight = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
                    childHeight /= 100f;
                    maxSize.Height = childHeight;
                }
                else
                {
                    maxSize.Height = FloatExtensions.FromPointsToTwips((float)height.GetFloatValue(CssPrimitiveType.Pt));
                }

                maxSize.Height += GetTopLeftOffset(_styleInfo).Height;
                maxSize.Height += GetBottomRightOffset(_styleInfo).Height;
            }

            return maxSize;
        }

        /// <summary>
        /// Returns Color.Empty for anything other than an RGB primitive value, and also when
        /// GetRgbColorValue returns null. Color.Empty has alpha 0, so Draw paints no background for
        /// it. A null argument throws.
        /// </summary>
        internal static Color ParseBackgroundColor(CssValue cssValue)
        {
            if (cssValue == null)
            {
                throw new ArgumentNullException(nameof(cssValue));
            }

            Color color = Color.Empty;
            if (cssValue is CssPrimitiveValue primitive && primitive.PrimitiveType == CssPrimitiveType.RgbColor)
            {
                RgbColorValue rgbColor = primitive.GetRgbColorValue();
                if (rgbColor != null)
                {
                    color = rgbColor.Color;
                }
            }

            return color;
        }

        #region Box flow

        /// <summary>
        /// Turns the CSS width into a limit for BlockFlow.CalcSize, and also the height for
        /// absolute or fixed boxes; then it builds the children, lays them out and caches the size.
        /// childWidth stays 0 and childHeight -1 when the property is not given, and -1 also stands
        /// for auto sizes of non-block boxes.
        /// </summary>
        protected override SizeF MeasureContent(SizeF maxSize)
        {
            // A second measure would otherwise add to the lines, floats and positioned boxes left
            // from the previous pass.
            if (Lines.Count > 0 || Floats.Count > 0 || PositionedBoxes.Count > 0)
            {
                LayoutManager.Reset();
            }

            float childWidth = 0.0f;
            float childHeight = -1.0f;

            if (Content != null && Content.Element != null)
            {
                string positioned = ComputedStyle().GetPropertyValue("position");

                // Width
                var widthValue = ComputedStyle().GetPropertyCssValue("width");
                if (widthValue != null)
                {
                    // Percentage of the container's MaxSize, capped so that the box still fits
                    // once its decoration is added. Example: 100% of 6000 with 400 of horizontal
                    // edges gives min(6000, 5600) = 5600.
                    if (((CssPrimitiveValue)widthValue).PrimitiveType == CssPrimitiveType.Percentage)
                    {
                        childWidth = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)widthValue).GetFloatValue(CssPrimitiveType.Percentage));
                        childWidth /= 100.0f;

                        // can't exceed MaxSize.Width
                        if (!_styleInfo.IsEmpty)
                        {
                            // Indices 3 and 1 are the left and right sides, the same pairing
                            // GetTopLeftOffset and GetBottomRightOffset use.
                            float maxDimension = Container.MaxSize.Width - (_styleInfo.Margins[3] + _styleInfo.Margins[1] + _styleInfo.BorderWidths[3] + _styleInfo.BorderWidths[1] + _styleInfo.Paddings[3] + _styleInfo.Paddings[1]);
                            childWidth = Math.Min(childWidth, maxDimension);
                        }
                    }
                    else if (string.Equals(widthValue.CssText, "auto", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Auto width fills the container: positioned boxes start from its MaxSize,
                        // in-flow blocks from its ChildSize, less this box's horizontal
                        // decoration.
                        if (BoxKind == BoxType.Block)
                        {
                            if (!_styleInfo.IsEmpty)
                            {
                                if (string.Equals(positioned, "absolute", StringComparison.InvariantCulture) || string.Equals(positioned, "fixed", StringComparison.InvariantCultureIgnoreCase))
                                    childWidth = Container.MaxSize.Width - (_styleInfo.Margins[3] + _styleInfo.Margins[1] + _styleInfo.BorderWidths[3] + _styleInfo.BorderWidths[1] + _styleInfo.Paddings[3] + _styleInfo.Paddings[1]);
                                else
                                    childWidth = Container.ChildSize.Width - (_styleInfo.Margins[3] + _styleInfo.Margins[1] + _styleInfo.BorderWidths[3] + _styleInfo.BorderWidths[1] + _styleInfo.Paddings[3] + _styleInfo.Paddings[1]);
                            }
                            else
                            {
                                childWidth = Container.MaxSize.Width;
                            }

                            bool rightDefined = false;
                            bool leftDefined = false;
                            var leftOffset = 0.0f;
                            var rightOffset = 0.0f;

                            // Is left defined?
                            var left = ComputedStyle().GetPropertyCssValue("left");
                            // left and right count as defined only when they are length values.
                            // Example: an auto width of 5000 with left 200 and right 300 becomes
                            // 4500 once the parent has a non-empty MaxSize.
                            if (left is CssLengthValue cssValueLeft)
                            {
                                leftOffset = FloatExtensions.FromPointsToTwips((float)cssValueLeft.GetFloatValue(CssPrimitiveType.Pt));
                                leftDefined = true;
                            }

                            // Is right defined?
                            var right = ComputedStyle().GetPropertyCssValue("right");
                            if (right is CssLengthValue cssValueRight)
                            {
                                rightOffset = FloatExtensions.FromPointsToTwips((float)cssValueRight.GetFloatValue(CssPrimitiveType.Pt));
                                rightDefined = true;
                            }

                            // Absolute positioned boxes with left and right defined must have their maxsize reduced by those amounts
                            if (!Parent.MaxSize.IsEmpty)
                            {
                                if (rightDefined)
                                    childWidth = childWidth - rightOffset;

                                if (leftDefined)
                                    childWidth = childWidth - leftOffset;
                            }
                        }
                        else
                        {
                            childWidth = -1.0f; // Auto width for floating boxes
                        }
                    }
                    else
                    {
                        // For a fixed width, the flow's MaxSize width is set to that width plus
                        // the decoration, with the height kept. Lines then wrap at this width
                        // rather than at the container's.
                        childWidth = FloatExtensions.FromPointsToTwips((float)((CssPrimitiveValue)widthValue).GetFloatValue(CssPrimitiveType.Pt));
                        if (!_styleInfo.IsEmpty)
                        {
                            _blockContext.MaxSize = new SizeF(childWidth + (_styleInfo.Margins[3] + _styleInfo.Margins[1] + _styleInfo.BorderWidths[3] + _styleInfo.BorderWidths[1] + _styleInfo.Paddings[3] + _styleInfo.Paddings[1]), _blockContext.MaxSize.Height);
                        }
                        else
                        {
                            _blockContext.MaxSize = new SizeF(childWidth, _blockContext.MaxSize.Height);
                        }
                    }
                }

                // Height is resolved only for absolute and fixed boxes; in-flow boxes pass -1, and
                // CalcSize takes their height from the content.
                if (string.Equals(positioned, "absolute", StringComparison.InvariantCulture) || string.Equals(positioned, "fixed", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Height
                    var heightValue = ComputedStyle().GetPropertyCssValue("height");
                    if (heightValue != null)
                    {
                        if (((CssPrimitiveValue)heightValue).PrimitiveType == CssPrimitiveType.Percentage)
                        {
                            // Percentage heights use the container's ChildSize, whereas percentage
                            // widths above use its MaxSize.
                            childHeight = (float)(Container.ChildSize.Height * ((CssPrimitiveValue)heightValue).GetFloatValue(CssPrimitiveType.Percentage));
                            childHeight /= 100.0f;
                        }
                        else if (string.Equals(heightValue.CssText, "auto", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (BoxKind == BoxType.Block)
                            {
                                if (!_styleInfo.IsEmpty)
                                {
                                    // Indices 0 and 2 are the top and bottom sides.
                                    childHeight = Container.ChildSize.Height - (_styleInfo.Margins[0] + _styleInfo.Margins[2] + _styleInfo.BorderWidths[0] + _styleInfo.BorderWidths[2] + _styleInfo.Paddings[0] + _styleInfo.Paddings[2]);
                                }
                                else
                                {
                                    childHeight = Container.MaxSize.Height;
                                }

                                var bottomDefined = false;
                                var topDefined = false;
                                var topOffset = 0.0f;
                                var bottomOffset = 0.0f;

                                // Is top of container defined?
                                var top = ComputedStyle().GetPropertyCssValue("top");
                                if (top is CssLengthValue tValue)
                                {
                                    if (((CssPrimitiveValue)top).PrimitiveType == CssPrimitiveType.Percentage)
                                    {
                                        topOffset = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)top).GetFloatValue(CssPrimitiveType.Percentage));
                                        topOffset /= 100.0f;
                                        topDefined = true;
                                    }
                                    else
                                    {
                                        topOffset = FloatExtensions.FromPointsToTwips((float)tValue.GetFloatValue(CssPrimitiveType.Pt));
                                        topDefined = true;
                                    }
                                }

                                // Is bottom of container defined?
                                var bottom = ComputedStyle().GetPropertyCssValue("bottom");
                                if (bottom is CssLengthValue bValue)
                                {
                                    if (((CssPrimitiveValue)bottom).PrimitiveType == CssPrimitiveType.Percentage)
                                    {
                                        bottomOffset = (float)(Container.MaxSize.Height * ((CssPrimitiveValue)bottom).GetFloatValue(CssPrimitiveType.Percentage));
                                        bottomOffset /= 100.0f;
                                        bottomDefined = true;
                                    }
                                    else
                                    {
                                        bottomOffset = FloatExtensions.FromPointsToTwips((float)bValue.GetFloatValue(CssPrimitiveType.Pt));
                                        bottomDefined = true;
                                    }
                                }

                                // Absolute positioned boxes with top and bottom defined must have their maxsize reduced by those amounts
                                if (Parent is LayoutBox && !Parent.MaxSize.IsEmpty)
                                {
                                    // Example: an auto height of 8000 with top 500 and bottom 1000
                                    // becomes 6500; with only top defined it becomes 7500.
                                    if (bottomDefined)
                                    {
                                        if (topDefined)
                                        {
                                            childHeight -= bottomOffset + topOffset;
                                        }
                                        else
                                        {
                                            childHeight -= bottomOffset;
                                        }
                                    }
                                    else
                                    {
                                        if (topDefined)
                                        {
                                            childHeight -= topOffset;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                childHeight = -1.0f;
                            }
                        }
                        else
                        {
                            // A fixed height uses ToTwips and also caps the flow's MaxSize height,
                            // with the vertical decoration added when there is any.
                            childHeight = ((CssPrimitiveValue)heightValue).ToTwips();
                            if (!_styleInfo.IsEmpty)
                            {
                                _blockContext.MaxSize = new SizeF(_blockContext.MaxSize.Width, childHeight + (_styleInfo.Margins[0] + _styleInfo.Margins[2] + _styleInfo.BorderWidths[0] + _styleInfo.BorderWidths[2] + _styleInfo.Paddings[0] + _styleInfo.Paddings[2]));
                            }
                            else
                            {
                                _blockContext.MaxSize = new SizeF(_blockContext.MaxSize.Width, childHeight);
                            }
                        }
                    }
                }
            }

            // _listLineCount is only known once the children are built, so this call must come
            // before the marker check.
            EnsureChildren();

            if (_listLineCount > 0)
            {
                //position the list markers for this box
                LayoutListBoxes(maxSize);
            }

            // Any non-floating child makes inline layout possible; a box whose children are all
            // floats goes through LayoutBlock.
            bool hasInline = false;
            foreach (LayoutBox child in Children)
            {
                if (child.FloatSide == FloatLocation.None)
                {
                    hasInline = true;
                    break;
                }
            }

            // Inline layout runs only when CheckForInlineContent found no block-level descendants
            // and at least one child is not floating; otherwise the children are stacked as
            // blocks.
            if (!_hasInlineChild & hasInline)
            {
                FlowLayout.LayoutInline(this);
            }
            else
            {
                FlowLayout.LayoutBlock(this);
            }

            // The flow's size becomes the cache that Size and ToString read.
            _childSize = _blockContext.CalcSize(childWidth, childHeight);
            return _childSize;
        }

        internal BlockFlow LayoutManager => _blockContext;

        /// <summary>
        /// Runs after measuring. Every line is passed as full, so justify spreads all lines,
        /// including the last.
        /// </summary>
        protected override void OnMeasured()
        {
            foreach (LineBox line in Lines)
            {
                AlignLineBox(line, true);
            }
        }

        /// <summary>
        /// Handles direct ListItemBox children only. Their markers take this box's Depth, and
        /// _maxWidth records the widest one for MaxListMarkerWidth.
        /// </summary>
        private void LayoutListBoxes(SizeF maxSize)
        {
            foreach (LayoutBox child in Children)
            {
                if (!(child is ListItemBox listItem))
                {
                    continue;
                }

                listItem.UpdateMarker();
                ListMarkerBox marker = listItem.Marker;
                if (marker == null)
                {
                    continue;
                }

                SizeF padding = marker.MeasureMarker();
                if (padding.Width > _maxWidth)
                {
                    _maxWidth = padding.Width;
                }

                marker.Depth = Depth;
            }
        }

        /// <summary>
        /// Width is the left total (border, margin and padding at index 3) and height the top total
        /// (index 0), or zero for empty decoration. Example: a left border of 20, margin of 100 and
        /// padding of 50 give width 170.
        /// </summary>
        internal static SizeF GetTopLeftOffset(BoxDecoration boxInfo)
        {
            if (boxInfo.IsEmpty)
            {
                return default(SizeF);
            }

            return new SizeF(
                boxInfo.BorderWidths[3] + boxInfo.Margins[3] + boxInfo.Paddings[3],
                boxInfo.BorderWidths[0] + boxInfo.Margins[0] + boxInfo.Paddings[0]
                );
        }

        /// <summary>
        /// Width is the right total (index 1) and height the bottom total (index 2), or zero for
        /// empty decoration.
        /// </summary>
        internal static SizeF GetBottomRightOffset(BoxDecoration boxInfo)
        {
            if (boxInfo.IsEmpty)
            {
                return default(SizeF);
            }

            return new SizeF(
                boxInfo.BorderWidths[1] + boxInfo.Margins[1] + boxInfo.Paddings[1],
                boxInfo.BorderWidths[2] + boxInfo.Margins[2] + boxInfo.Paddings[2]
            );
        }

        /// <summary>
        /// The first line gets FirstLine pseudo state on the requesting box, and also on the
        /// returned line if Lines is still empty after the flow's call. text-indent is resolved
        /// only for that first line and only when an element exists.
        /// </summary>
        public virtual LineBox RequestLineBox(LayoutBox box)
        {
            float textIndent = 0f;
            if (_blockContext.Lines.Count == 0)
            {
                box.PseudoState |= PseudoSelectors.FirstLine;
                if (Content != null && Content.Element != null)
                {
                    textIndent = TextLayoutHelper.ResolveTextIndent(ComputedStyle(), this);
                }
            }

            LineBox lineBox = _blockContext.RequestLineBox(box, textIndent);
            if (_blockContext.Lines.Count == 0)
            {
                lineBox.PseudoState |= PseudoSelectors.FirstLine;
            }

            return lineBox;
        }

        public bool RequestFloatClearance(Clearance clearance)
        {
            return _blockContext.RequestFloatClearance(clearance);
        }

        public LineBox ResizeLineBox(LineBox lineBox, LayoutBox box, SizeF size)
        {
            return _blockContext.ResizeLineBox(lineBox, box, size);
        }

        public void EstablishFloatBox(LayoutBox box)
        {
            _blockContext.EstablishFloatBox(box);
        }

        public void EstablishPositionedBox(LayoutBox box)
        {
            _blockContext.EstablishPositionedBox(box);
        }

        public IList<LayoutBox> PositionedBoxes => _blockContext.PositionedBoxes;

        /// <summary>
        /// After remeasuring, trailing boxes are dropped one at a time while the line keeps more
        /// than two boxes and the last box's SplitIntoLines(false) returns true; then the line is
        /// committed to the flow.
        /// </summary>
        public void CommitLineBox(LineBox lineBox, bool isFullLine)
        {
            lineBox.Remeasure();
            while (lineBox.Boxes.Count > 2 && lineBox.Boxes[lineBox.Boxes.Count - 1].SplitIntoLines(false))
            {
                lineBox.Boxes.RemoveAt(lineBox.Boxes.Count - 1);
            }

            _blockContext.CommitLineBox(lineBox);
        }

        /// <summary>
        /// Shifts the boxes of a line sideways to match text-align; without an element nothing
        /// moves. An empty text-align means "left" when AllowsSplit is true (direction not rtl),
        /// otherwise "right". Example: a 1000-wide line whose content measures 600 moves by 200 for
        /// center and 400 for right.
        /// </summary>
        internal void AlignLineBox(LineBox lineBox, bool isFullLine)
        {
            XmlNode element = Content?.Element;
            if (element == null)
            {
                return;
            }

            string textAlign = ComputedStyle().GetPropertyValue("text-align");
            if (string.IsNullOrEmpty(textAlign))
            {
                textAlign = AllowsSplit ? "left" : "right";
            }

            float offset = 0f;
            if ("center".Equals(textAlign, StringComparison.InvariantCultureIgnoreCase))
            {
                offset = lineBox.Size.Width - lineBox.Measure(MaxSize).Width;
                offset /= 2f;
            }
            else if ("right".Equals(textAlign, StringComparison.InvariantCultureIgnoreCase))
            {
                offset = lineBox.Size.Width - lineBox.Measure(MaxSize).Width;
            }
            else if ("justify".Equals(textAlign, StringComparison.InvariantCultureIgnoreCase) && isFullLine && lineBox.Boxes.Count > 0)
            {
                // Justify spreads the slack across the gaps with a cumulative shift: 400 of slack
                // over 3 boxes gives 200 per gap, so shifts of 0, 200 and 400. Right-to-left text
                // negates the step, and a single box gets no shift. offset is then cleared so the
                // uniform shift below is skipped.
                offset = lineBox.Size.Width - lineBox.Measure(MaxSize).Width;
                if (!AllowsSplit)
                {
                    offset *= -1f;
                }

                if (lineBox.Boxes.Count > 1)
                {
                    offset /= lineBox.Boxes.Count - 1;
                }

                float shift = 0f;
                foreach (LayoutBox box in lineBox.Boxes)
                {
                    box.Location = new PointF(box.Location.X + shift, box.Location.Y);
                    shift += offset;
                }

                offset = 0f;
            }

            if (offset != 0f)
            {
                foreach (LayoutBox box in lineBox.Boxes)
                {
                    box.Location = new PointF(box.Location.X + offset, box.Location.Y);
                }
            }
        }

        /// <summary>
        /// Draws the whole box as one page, through a status tree that marks every container as
        /// fully laid out.
        /// </summary>
        public void Draw(GraphicsRenderContext context)
        {
            Draw(context, new BoxDrawContext { CurrentBoxStatus = CreateOnPageStatus() });
        }

        /// <summary>
        /// The root node spans SortedChildren with status All; SetBoxStatus adds the nested nodes.
        /// </summary>
        private BoxLayoutNode CreateOnPageStatus()
        {
            var result = new BoxLayoutNode(0, -1, SortedChildren.Count, BoxLayoutStatus.All);
            SetBoxStatus(this, result);
            return result;
        }

        /// <summary>
        /// Adds one child node, in order, for each sorted child that is a BoxContainer with sorted
        /// children of its own. Draw depends on this order because it reads child statuses one by
        /// one for exactly those children.
        /// </summary>
        private static void SetBoxStatus(BoxContainer pagedBox, BoxLayoutNode flowStatus)
        {
            foreach (LayoutBox item in pagedBox.SortedChildren)
            {
                if (!(item is BoxContainer childBox))
                {
                    continue;
                }
                if (childBox.SortedChildren.Count <= 0)
                {
                    continue;
                }
                BoxLayoutNode childStatus = new BoxLayoutNode(0, -1, childBox.SortedChildren.Count, BoxLayoutStatus.All);
                SetBoxStatus(childBox, childStatus);
                flowStatus.Children.Add(childStatus);
            }
        }

        /// <summary>
        /// Draws the part of the box chosen by content.CurrentBoxStatus in the box's own
        /// coordinates: background first, then children, then borders. Complete and None statuses
        /// draw nothing.
        /// </summary>
        public override void Draw(GraphicsRenderContext context, RenderContent content)
        {
            if (content.CurrentBoxStatus.Status == BoxLayoutStatus.Complete)
            {
                // nothing to draw
                return;
            }

            if (content.CurrentBoxStatus.Status == BoxLayoutStatus.None)
            {
                // do not draw.
                return;
            }

            // The incoming status is put back after each descent into a child and at the end, so
            // callers see it unchanged.
            BoxLayoutNode prevStatus = content.CurrentBoxStatus;

            // This state save pairs with the final PopState; the translation makes child Locations
            // relative to this box.
            context.Canvas.PushState();

            context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, Location.X, Location.Y, MatrixOrderEx.Prepend);

            CssStyle style = ComputedStyle();

            // Draw background
            CssValue background = style.GetPropertyCssValue("background-color");
            Color backgroundColor = Color.Transparent;
            if (background != null)
            {
                backgroundColor = ParseBackgroundColor(background);
            }

            // If BorderRenderer2 reports that earlier content of this box was placed elsewhere, or
            // that this status does not cover all of it, the top or bottom of the painted area is
            // trimmed instead of spanning the whole box.
            var extendToTop = true;
            var extendBottom = true;
            if (SortedChildren.Count > 0)
            {
                if (!BorderRenderer2.IsLayoutExhausted(this, prevStatus))
                {
                    extendToTop = false;
                }

                if (!BorderRenderer2.HasFullLayoutStatus(prevStatus))
                {
                    extendBottom = false;
                }
            }

            RectangleF bounds = new RectangleF(0, 0, Size.Width, Size.Height);
            if (!extendToTop)
            {
                // Child Y positions are relative to their containers, so the offset adds each
                // container's Y up to this box. Example: a child at Y 50 inside a nested box at Y
                // 200 gives 250, and the top moves down by 250.
                LayoutBox child = BorderRenderer2.FindFirstVisibleChild(this, prevStatus);

                float yoffset = child.Location.Y;
                LayoutBox container = child.Container as LayoutBox;
                while (container != null)
                {
                    if (container == this)
                    {
                        break;
                    }

                    yoffset += container.Location.Y;
                    container = container.Container as LayoutBox;
                }

                bounds.Y += yoffset;
                bounds.Height -= yoffset;
            }
            if (!extendBottom)
            {
                // Example: a last child at Y 300 with height 100, inside a nested box at Y 200,
                // ends at 600; a box 1000 high then loses 400 at the bottom.
                LayoutBox lastChild = BorderRenderer2.FindLastVisibleChild(this, prevStatus);

                float yOffset = lastChild.Location.Y;
                yOffset += lastChild.Size.Height;

                lastChild = lastChild.Container as LayoutBox;
                while (lastChild != null)
                {
                    if (lastChild == this)
                    {
                        break;
                    }

                    yOffset += lastChild.Location.Y;
                    lastChild = lastChild.Container as LayoutBox;
                }

                bounds.Height = bounds.Height - (Size.Height - yOffset);
            }

            // Margins lie outside the background and border. Left and right are always inset; top
            // and bottom only on sides that were not trimmed above.
            if (!_styleInfo.IsEmpty)
            {
                bounds.X += _styleInfo.Margins[3];
                bounds.Y += extendToTop ? _styleInfo.Margins[0] : 0;
                bounds.Width -= _styleInfo.Margins[1] + _styleInfo.Margins[3];
                bounds.Height -= (extendBottom ? _styleInfo.Margins[2] : 0) + (extendToTop ? _styleInfo.Margins[0] : 0);
            }

            // A background image takes precedence over the color. The color is filled only when
            // its alpha differs from Transparent's alpha of 0.
            if (!string.IsNullOrEmpty(BackgroundImageUrl))
            {
                IImageLocatorService service = RenderContext.ImageService;
                BackgroundRepeatOption backgroundRepeat = TextLayoutHelper.ParseBackgroundRepeat(style.GetPropertyCssValue("background-repeat").CssText);

                FrameRenderer.FillBackground(BorderRenderer2.GetImage(service, BackgroundImageUrl), context.Canvas, bounds, backgroundRepeat);
            }
            else if (backgroundColor.A != Color.Transparent.A)
            {
                using (BrushEx backgroundBrush = context.Canvas.CreateSolidBrush(backgroundColor))
                {
                    context.Canvas.FillRectangle(backgroundBrush, bounds);
                }
            }

            // overflow hidden clips the children to the bounds; the extra PushState is popped
            // right after the children are drawn.
            bool isClipping = false;
            string overFlow = ComputedStyle().GetPropertyValue("overflow");
            if (string.Equals(overFlow, "hidden", StringComparison.InvariantCultureIgnoreCase))
            {
                isClipping = true;
                context.Canvas.PushState();
                context.Canvas.IntersectClip(bounds);
            }

            // Draw children
            int floatOffset = 0;
            // floatOffset indexes the status node's children. It advances only for container
            // children with sorted children, the same order SetBoxStatus uses.
            for (int i = 0; i < SortedChildren.Count; i++)
            {
                var child = SortedChildren[i] as BoxContainer;

                // If the child has children of its own and the the alignment permits
                // and we have additional children statuses to look at
                // then step down to handle it
                if ((child != null) && (child.SortedChildren.Count > 0) && prevStatus.HasChildren && (prevStatus.Children.Count > floatOffset))
                {
                    content.CurrentBoxStatus = content.CurrentBoxStatus.Children[floatOffset];
                    ((LayoutBox)child).Draw(context, content);

                    floatOffset++;

                    content.CurrentBoxStatus = prevStatus;
                }
                else if ((i >= prevStatus.StartPosition) &&
                                (i <= prevStatus.EndPosition || prevStatus.Status == BoxLayoutStatus.All)
                    )
                {
                    // Other children are drawn when their index lies in the status range, or
                    // whenever the status is All. Each gets a fresh full status, so it paints
                    // completely.
                    var paintableBoxStatus = new BoxDrawContext { CurrentBoxStatus = new BoxLayoutNode(0, -1, int.MaxValue, BoxLayoutStatus.All) };
                    SortedChildren[i].Draw(context, paintableBoxStatus);
                }
            }

            if (isClipping)
            {
                context.Canvas.PopState();
            }

            // draw borders
            var drawBorder = new BoxBorderPainter(_styleInfo, bounds, context.Canvas, extendToTop, extendBottom);
            // Borders are painted after the children, so they sit on top of child content.
            drawBorder.ProcessDrawBorders();

            content.CurrentBoxStatus = prevStatus;

            context.Canvas.PopState();
        }

        /// <summary>
        /// If nothing has been measured yet, the flow is asked for its size with -1 limits and the
        /// result is cached.
        /// </summary>
        public override SizeF Size => _childSize.IsEmpty ? (_childSize = _blockContext.CalcSize(-1, -1)) : _childSize;

        #endregion

        #region Info
        public override string ToString()
        {
            return base.ToString()
                + " Size: " + _childSize.ToString()
                + " MaxSize: " + MaxSize.ToString()
                + ", ChildSize: " + ChildSize.ToString();
        }
        #endregion

        #region IBlockFlowContext

        public IList<LineBox> Lines => _blockContext.Lines;

        public IList<LayoutBox> Floats => _blockContext.Floats;

        /// <summary>
        /// Clears the flow and the size, marker, children and sorted caches. Children are rebuilt
        /// on the next Children read, and the sorted list from whatever lines exist then.
        /// </summary>
        public void Reset()
        {
            _blockContext.Reset();

            _childSize = SizeF.Empty;
            _maxWidth = 0.0f;
            _children?.Clear();
            _children = null;
            _sortedChildren?.Clear();
            _sortedChildren = null;
        }

        /// <summary>
        /// When the first line starts with a block container, the head box of each line is listed
        /// instead of the line itself; otherwise the lines themselves are listed. Floats and
        /// positioned boxes are appended, and Sort orders everything by LayoutBox's own comparison.
        /// </summary>
        public override List<LayoutBox> SortedChildren
        {
            get
            {
                if (_sortedChildren == null)
                {
                    _sortedChildren = new List<LayoutBox>();

                    bool hasBlockLines = Lines.Count > 0
                        && Lines[0].Boxes.Count > 0
                        && Lines[0].Boxes[0].BoxKind == BoxType.Block
                        && Lines[0].Boxes[0] is BoxContainer;

                    IEnumerable<LayoutBox> boxes = hasBlockLines
                        ? Lines.Where(line => line.Boxes.Count > 0).Select(line => line.Boxes[0]).Where(box => box is BoxContainer)
                        : Lines;

                    _sortedChildren.AddRange(boxes);
                    _sortedChildren.AddRange(Floats);
                    _sortedChildren.AddRange(PositionedBoxes);
                    _sortedChildren.Sort();
                }

                return _sortedChildren;
            }
        }

        public float MaxListMarkerWidth => _maxWidth;

        public int ListLineCount => _listLineCount;

        public ContainerBox Parent => Container;

        public int OrphanMinimum => _orphanMinimum;

        public bool ContentCanOverflow => false;

        public int WidowMinimum => _widowMinimum;

        public PageBreak PageBreakBefore => _pageBreakBefore;

        public PageBreak PageBreakAfter => _pageBreakAfter;

        public PageBreak PageBreakInside => _pageBreakInside;

        /// <summary>
        /// Every read goes through EnsureChildren, so the list is never null after construction.
        /// </summary>
        public IList<LayoutBox> Children
        {
            get
            {
                EnsureChildren();
                return _children;
            }
        }

        /// <summary>
        /// Cached once it is non-zero, so later Location changes are not reflected; a box whose
        /// position works out to (0,0) recomputes it on every read.
        /// </summary>
        public PointF CurrentOffset
        {
            get
            {
                if (_offset.Equals(PointF.Empty))
                {
                    _offset = new PointF(Parent.CurrentOffset.X + Location.X, Parent.CurrentOffset.Y + Location.Y);
                }

                return _offset;
            }
        }

        /// <summary>
        /// Builds _children once. The list is created first so that the Children reads below return
        /// it without re-entering; without an element it stays empty.
        /// </summary>
        protected virtual void EnsureChildren()
        {
            if (_children != null)
            {
                return;
            }
            _children = new List<LayoutBox>();

            if (Content == null || Content.Element == null)
            {
                return;
            }

            var paragraphStyle = ComputedStyle();

            // The direction of a block applies to its inline children
            if (BoxKind == BoxType.Block)
            {
                // For blocks, rtl sets AllowsSplit to false and Depth to 1, and any other
                // direction gives Depth 0. unicode-bidi bidi-override sets the override to match
                // the direction; otherwise it stays Neutral.
                var directionValue = ComputedStyle().GetPropertyValue("direction");
                AllowsSplit = !"rtl".Equals(directionValue, StringComparison.InvariantCultureIgnoreCase);

                BidiOverride = DirectionalOverrideStatus.Neutral;
                if (AllowsSplit)
                {
                    Depth = 0;
                    var unicodeBidi = paragraphStyle.GetPropertyValue("unicode-bidi");
                    if ("bidi-override".Equals(unicodeBidi, StringComparison.InvariantCultureIgnoreCase))
                    {
                        BidiOverride = DirectionalOverrideStatus.LeftToRight;
                    }
                }
                else
                {
                    Depth = 1;
                    var unicodeBidi = paragraphStyle.GetPropertyValue("unicode-bidi");
                    if ("bidi-override".Equals(unicodeBidi, StringComparison.InvariantCultureIgnoreCase))
                    {
                        BidiOverride = DirectionalOverrideStatus.RightToLeft;
                    }
                }
            }

            // An element with no child nodes becomes its own content; the enumerator flag is false
            // only for img elements.
            if (Content.Element.FirstChild == null)
            {
                var isImage = Content.Element.Name.Equals("img", StringComparison.InvariantCultureIgnoreCase);
                RegisterContentChild(BoxEnumerator.Create(Content.Element, this, !isImage, RenderContext));
                return;
            }

            // Block-level descendants force grouping: consecutive inline nodes collect in blocks
            // and are flushed into one box whenever a block-level sibling appears, so document
            // order is kept.
            bool hasInlined = CheckForInlineContent(Content.Element.ChildNodes);
            _hasInlineChild = hasInlined;
            if (hasInlined)
            {
                BoxKind = BoxType.Block;

                LayoutBox lastBrBlock = null;
                List<LayoutBox> blocks = new List<LayoutBox>();
                List<XmlNode> children = Content.Element.ChildNodes.Cast<XmlNode>().ToList();

                // Example: a paragraph ending in two empty br elements loses both, so no empty
                // trailing lines are produced; a br with inner content stops the trimming.
                while (children.Count > 0 && children[children.Count - 1].LocalName == "br")
                {
                    if (string.IsNullOrEmpty(children[children.Count - 1].InnerXml))
                    {
                        children.RemoveAt(children.Count - 1);
                    }
                    else
                    {
                        break;
                    }
                }

                foreach (XmlNode mime in children)
                {
                    if (mime.NodeType == XmlNodeType.Comment)
                    {
                        continue;
                    }

                    StyledElement styled = mime as StyledElement;
                    if (styled != null)
                    {
                        string displayValue = styled.GetComputedStringValue("display", PseudoSelectors.None);
                        if (string.Equals(displayValue, "none", StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }

                        if (string.Equals(displayValue, "block", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (blocks.Count > 0)
                            {
                                Children.Add(CreateMultiBox(blocks, this, paragraphStyle));
                                blocks.Clear();
                            }

                            // A held run-in goes first inside a new block box built for this
                            // element, so it flows at the start of that block.
                            if (lastBrBlock != null)
                            {
                                var forcedBlocks = new LayoutBox2(mime, this, BoxType.Block, RenderContext);
                                forcedBlocks.Children.Insert(0, lastBrBlock);

                                Children.Add(forcedBlocks);
                                lastBrBlock = null;
                            }
                            else
                            {
                                // These are "forced" blocks occuring in what was otherwise an inlined body
                                // e.g. LI elements following an OL element
                                Children.Add(LayoutBox.Create(ContentRange2.Create(mime), this, RenderContext));
                            }
                        }
                        else if ("run-in".Equals(displayValue, StringComparison.InvariantCultureIgnoreCase) && DetermineBoxType(styled) == BoxType.Inline)
                        {
                            // A run-in that DetermineBoxType rates Inline is held instead of
                            // added, and replaces any run-in held earlier.
                            lastBrBlock = LayoutBox.Create(ContentRange2.Create(mime), this, RenderContext);
                            if (blocks.Count > 0)
                            {
                                Children.Add(CreateMultiBox(blocks, this, paragraphStyle));
                                blocks.Clear();
                            }
                        }
                        else if ("list-item".Equals(displayValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (blocks.Count > 0)
                            {
                                Children.Add(CreateMultiBox(blocks, this, paragraphStyle));
                                blocks.Clear();
                            }

                            Children.Add(LayoutBox.Create(ContentRange2.Create(mime), this, RenderContext));
                            // Each list-item child is counted so MeasureContent knows to measure
                            // markers.
                            _listLineCount += 1;
                        }
                        else if ("table".Equals(displayValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (blocks.Count > 0)
                            {
                                Children.Add(CreateMultiBox(blocks, this, paragraphStyle));
                                blocks.Clear();
                            }

                            Children.Add(LayoutBox.Create(ContentRange2.Create(mime), this, RenderContext));
                        }
                        else if ("inline".Equals(displayValue, StringComparison.InvariantCultureIgnoreCase) && (!mime.HasChildNodes || !CheckForInlineContent(mime.ChildNodes)))
                        {
                            // Inline nodes with no block-level descendants join the current group;
                            // inline nodes that contain blocks fall to the final branch and become
                            // block boxes.
                            blocks.Add(new LayoutBox2(mime, this, BoxType.Inline, RenderContext));
                        }
                        else
                        {
                            if (blocks.Count > 0)
                            {
                                Children.Add(CreateMultiBox(blocks, this, paragraphStyle));
                                blocks.Clear();
                            }

                            Children.Add(new LayoutBox2(mime, this, BoxType.Block, RenderContext));
                        }
                    }
                    else
                    {
                        // Non-styled nodes, such as text, always join the current inline group.
                        blocks.Add(new LayoutBox2(mime, this, BoxType.Inline, RenderContext));
                    }
                }

                // A group left over at the end is flushed, so trailing inline content is kept.
                if (blocks.Count > 0)
                {
                    Children.Add(CreateMultiBox(blocks, this, paragraphStyle));
                    blocks.Clear();
                }
            }
            else
            {
                // With no block-level descendants, the enumerator walks the content starting at
                // the first child node.
                RegisterContentChild(BoxEnumerator.Create(Content.Element.FirstChild, this, false, RenderContext));
            }
        }

        /// <summary>
        /// A single grouped node becomes a plain block box for that node's element. Several become
        /// one block styled with the parent's style, whose children are recreated from each grouped
        /// box's content with container, not the new block, as their container. Null entries are
        /// skipped.
        /// </summary>
        private LayoutBox2 CreateMultiBox(IList<LayoutBox> blocks, ContainerBox container, CssStyle style)
        {
            if (blocks.Count == 1)
            {
                return new LayoutBox2((blocks[0] as LayoutBox2).Content.Element, container, RenderContext);
            }

            LayoutBox2 result = null;
            for (int i = 0; i < blocks.Count; i++)
            {
                if (result == null)
                {
                    result = new LayoutBox2(style, container, BoxType.Block, RenderContext);
                }

                LayoutBox box = blocks[i];
                if (box == null)
                {
                    continue;
                }

                result.Children.Add(LayoutBox.Create(box.Content, container, RenderContext));
            }

            return result;
        }

        /// <summary>
        /// Depth-first search that returns true at the first non-floating block, list-item or table
        /// element anywhere below, or at a run-in that DetermineBoxType rates Block. Comments are
        /// skipped, and an empty list gives false.
        /// </summary>
        private static bool CheckForInlineContent(XmlNodeList children)
        {
            foreach (XmlNode child in children)
            {
                if (child.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }

                if (child is StyledElement dElement)
                {
                    string displayValue = dElement.GetComputedStringValue("display", PseudoSelectors.None);
                    if (string.Equals(displayValue, "block", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string floatValue = dElement.GetComputedStringValue("float", PseudoSelectors.None);
                        if (string.Equals(floatValue, "none", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if (string.Equals(displayValue, "list-item", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string floatValue = dElement.GetComputedStringValue("float", PseudoSelectors.None);
                        if (string.Equals(floatValue, "none", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if (string.Equals(displayValue, "table", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string floatValue = dElement.GetComputedStringValue("float", PseudoSelectors.None);
                        if (string.Equals(floatValue, "none", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if (string.Equals(displayValue, "run-in", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (DetermineBoxType(dElement) == BoxType.Block)
                        {
                            return true;
                        }
                    }
                }

                if (child.HasChildNodes)
                {
                    if (CheckForInlineContent(child.ChildNodes))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the enumerator's boxes as children, handling first-letter, forced breaks and
        /// :before/:after content; for block boxes it then runs bidi over all descendant text.
        /// </summary>
        private void RegisterContentChild(BoxEnumerator boxEnum)
        {
            var styledElement = StyleResolver.DetermineStyledElement(Content.Element);

            // Handle the first-letter pseudo-element
            if (styledElement != null && styledElement.PseudoElements != PseudoSelectors.None)
            {
                // If the first box is text, it is split into a first-letter box and the rest.
                // Otherwise the first-letter state moves to the element's first child and the
                // enumerator is reset, so the consumed box is produced again below.
                if ((styledElement.PseudoElements & PseudoSelectors.FirstLetter) != 0 && boxEnum.MoveNext())
                {
                    LayoutBox box = boxEnum.Current;
                    if (box is TextBox2 textBox)
                    {
                        // Figure out desired first letter match
                        int count = 1;
                        // Leading characters that are neither letters nor digits stay with the
                        // first letter: for a quote mark followed by "He", count ends at 2 and the
                        // first box holds the quote and "H". For "ab" count stays 1. Text made
                        // only of punctuation stays in one box, because count stops at the text
                        // length.
                        while (textBox.Text.Length > count && !char.IsLetterOrDigit(textBox.Text[count - 1]))
                            count++;

                        // Create the box
                        var boxFirstLetters = LayoutBox.Create(new TextContentRange(textBox.Content.Element, 0, count), textBox.Container, RenderContext);
                        boxFirstLetters.PseudoState |= PseudoSelectors.FirstLetter;
                        boxFirstLetters.Depth = Depth;
                        boxFirstLetters.BidiOverride = BidiOverride;
                        Children.Add(boxFirstLetters);

                        // Create the rest of the box
                        if (textBox.Text.Length > count)
                        {
                            var boxRest = LayoutBox.Create(new TextContentRange(textBox.Content.Element, count, textBox.Text.Length - count), textBox.Container, RenderContext);
                            boxRest.Depth = Depth;
                            boxRest.BidiOverride = BidiOverride;
                            Children.Add(boxRest);
                        }
                    }
                    else
                    {
                        // Setup state for inheriting down through to the first child
                        XmlNode firstChild = styledElement.FirstChild;
                        if (firstChild != null)
                        {
                            var firstChildElement = StyleResolver.DetermineStyledElement(firstChild);
                            if (firstChildElement != null)
                            {
                                firstChildElement.PseudoElements |= PseudoSelectors.FirstLetter;
                                firstChildElement.SetAuxilaryStyle(PseudoSelectors.FirstLetter, styledElement);
                            }
                        }

                        boxEnum.Reset();
                    }
                }
            }

            // Create actual boxes
            LayoutBox lastBox = null;
            LayoutBox currentBox = null;
            while (boxEnum.MoveNext())
            {
                // Each box starts with no break before it; only the first box gets one here.
                currentBox = boxEnum.Current;
                currentBox.HasForcedBreakBefore = false;

                if (lastBox == null)
                {
                    currentBox.HasForcedBreakBefore = true;
                }
                else
                {
                    // When the element changes, leaving a nested element for an ancestor marks a
                    // break after the previous box, and entering a descendant marks a break before
                    // the new one. Unrelated elements get both; consecutive boxes of the same
                    // element get neither.
                    if (currentBox.Content.Element != lastBox.Content.Element)
                    {
                        if (IsDescendantOf(lastBox.Content.Element, currentBox.Content.Element))
                        {
                            lastBox.HasForcedBreakAfter = true;
                        }
                        else if (IsDescendantOf(currentBox.Content.Element, lastBox.Content.Element))
                        {
                            currentBox.HasForcedBreakBefore = true;
                        }
                        else
                        {
                            // split the tag into two, so the new line
                            // is nicely wrapped with left and right borders

                            currentBox.HasForcedBreakBefore = true;
                            lastBox.HasForcedBreakAfter = true;
                        }
                    }
                }

                if (currentBox is ListItemBox)
                {
                    _listLineCount += 1;
                }

                currentBox.Depth = Depth;
                currentBox.BidiOverride = BidiOverride;
                Children.Add(currentBox);

                lastBox = currentBox;
            }

            // The last box always gets a break after it.
            if (lastBox != null)
                lastBox.HasForcedBreakAfter = true;

            // Create :before and :after pseudo-element boxes
            if (styledElement != null)
            {
                // :before content that is a non-empty string other than "normal" becomes a text
                // box inserted first, and :after content is appended last. Content values that are
                // not strings give empty text and add nothing. These boxes use Container as their
                // container.
                if ((styledElement.PseudoElements & PseudoSelectors.Before) != 0)
                {
                    var enumValue = StyleResolver.ResolveStyle(styledElement, PseudoSelectors.Before).GetPropertyCssValue("content");
                    if (enumValue != null)
                    {
                        var text = string.Empty;
                        if (((CssPrimitiveValue)enumValue).PrimitiveType == CssPrimitiveType.String)
                        {
                            text = ((CssPrimitiveValue)enumValue).GetStringValue();
                        }

                        if (!string.Equals(text, "normal", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!string.IsNullOrEmpty(text))
                            {
                                var paintableBox = new TextBox2(new UnboundTextContentRange(text, 0, text.Length, styledElement), Container, RenderContext);
                                paintableBox.Depth = Depth;
                                paintableBox.BidiOverride = BidiOverride;
                                Children.Insert(0, paintableBox);
                            }
                        }
                    }
                }

                if ((styledElement.PseudoElements & PseudoSelectors.After) != 0)
                {
                    var enumValue = StyleResolver.ResolveStyle(styledElement, PseudoSelectors.After).GetPropertyCssValue("content");
                    if (enumValue != null)
                    {
                        var text = string.Empty;
                        if (((CssPrimitiveValue)enumValue).PrimitiveType == CssPrimitiveType.String)
                        {
                            text = ((CssPrimitiveValue)enumValue).GetStringValue();
                        }

                        if (!string.Equals(text, "normal", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!string.IsNullOrEmpty(text))
                            {
                                var paintableBox = new TextBox2(new UnboundTextContentRange(text, 0, text.Length, styledElement), Container, RenderContext);
                                paintableBox.Depth = Depth;
                                paintableBox.BidiOverride = BidiOverride;
                                Children.Add(paintableBox);
                            }
                        }
                    }
                }
            }

            // Bidi runs only for block boxes; an inline box is resolved as part of its enclosing
            // block.
            if (BoxKind != BoxType.Block)
            {
                return;
            }

            var map = new List<MapEntry>();
            string sourceText = string.Empty;
            // PreProcess flattens all descendant text, with direction control marks, into
            // sourceText and records each TextBox2's start and length in map. It visits boxes in
            // the same depth-first order that ApplyBidiReordering and SplitBidiRuns later consume.
            PreProcess(this, map, ref sourceText);

            var overrideState = new LevelOverride(Depth, BidiOverride);

            var types = Helper.CreateCharTypesFromText(sourceText, overrideState);
            // When Helper.GetCodes reports code 4 or 6 for any character, the text boxes are
            // rebuilt run by run through SplitBidiRuns instead of from resolved embedding levels.
            if (Helper.GetCodes(sourceText).Any(code => code == 4 || code == 6))
            {
                var offset = 0;
                SplitBidiRuns(Children, map, RenderContext, ref sourceText, ref offset);
                return;
            }

            // PreProcess counts UTF-16 units, but types holds one entry per code point, so the map
            // is moved to code points first: after an emoji and a space a box starts at 2, not 3.
            var points = new int[sourceText.Length + 1];
            for (var i = 0; i < sourceText.Length; i++)
                points[i + 1] = points[i] + (i > 0 && char.IsLowSurrogate(sourceText[i]) && char.IsHighSurrogate(sourceText[i - 1]) ? 0 : 1);
            // Example: with a surrogate pair at 0-1, an entry at Start 3 with Length 2 becomes
            // start points[3] = 2 and length points[5] - points[3] = 2.
            for (var i = 0; i < map.Count; i++)
                map[i] = new MapEntry(points[map[i].Start], points[map[i].Start + map[i].Length] - points[map[i].Start]);

            var resolvedTypes = BiDiHelper.ResolveEmbeddingLevels(new List<CharType>(types), overrideState, map);
            ApplyBidiReordering(Children, map, resolvedTypes, RenderContext);
        }

        /// <summary>
        /// Walks depth-first. Each TextBox2 takes the first map entry and removes it, so map must
        /// list the text boxes in the order PreProcess visited them, and the call empties it. Boxes
        /// with children are recursed into rather than processed.
        /// </summary>
        internal static void ApplyBidiReordering(IList<LayoutBox> boxes, IList<MapEntry> map, CharType[] types, RenderContext2 context)
        {
            for (var i = 0; i < boxes.Count; i++)
            {
                var parentBox = boxes[i];

                if (parentBox.HasChildren)
                {
                    ApplyBidiReordering(((ContainerBox)parentBox).Children, map, types, context);
                    continue;
                }

                if (!(parentBox is TextBox2 textBox))
                {
                    continue;
                }

                // Figure out appropriate portion of new type array to apply to box
                var currentMapEntry = map[0];
                // The slice of resolved types for this box.
                var subset = ExtractArray(types, currentMapEntry.Start, currentMapEntry.Length);

                // New boxes take the old box's place. i ends after the last inserted box and is
                // stepped back, so the loop continues with the next original box. Example: a box
                // at index 2 split into 3 fills 2-4, and the loop resumes at 5.
                var newBoxes = ProcessTextBoxForDirectionality(subset, textBox, context);
                if (newBoxes != null)
                {
                    boxes.RemoveAt(i); // Remove parent
                    foreach (var newBox in newBoxes) // Replace with splits
                    {
                        boxes.Insert(i++, newBox);
                    }

                    i--;
                }

                // Handle next map entry
                map.RemoveAt(0);
            }
        }

        /// <summary>
        /// Copies charCount types starting at startIndex; a surrogate pair is one entry. It reads
        /// past the array end if charCount exceeds what remains.
        /// </summary>
        private static CharType[] ExtractArray(CharType[] types, int startIndex, int charCount)
        {
            var subset = new List<CharType>();
            int count = 0;
            int i = startIndex;
            // Copies exactly charCount consecutive entries: start 2 and count 3 copy types[2],
            // types[3] and types[4].
            while (count < charCount)
            {
                CharType type = types[i];
                subset.Add(type);
                count++;
                i++;
            }

            return subset.ToArray();
        }

        /// <summary>
        /// Cuts each text box's run, plus any direction marks around it, out of the shrinking
        /// originalSting, and replaces the box with one box holding those characters. offset counts
        /// the characters removed so far, so map starts, which are positions in the uncut text, are
        /// shifted back by it.
        /// </summary>
        internal static void SplitBidiRuns(IList<LayoutBox> boxes, IList<MapEntry> map, RenderContext2 context, ref string originalSting, ref int offset)
        {
            for (var i = 0; i < boxes.Count; i++)
            {
                var parentBox = boxes[i];

                if (parentBox.HasChildren)
                {
                    SplitBidiRuns(((ContainerBox)parentBox).Children, map, context, ref originalSting, ref offset);
                    continue;
                }

                if (!(parentBox is TextBox2 textBox))
                {
                    continue;
                }

                // Figure out appropriate portion of new sourceText to apply to box
                var currentMapEntry = map[0];

                var strc = originalSting.ToCharArray();
                int endIndex = currentMapEntry.Length;
                int startIndex = currentMapEntry.Start - offset;

                // Example with offset 2 and an entry at Start 5, Length 3: the run begins at 3. If
                // index 2 classifies as an override or RTL embed, it begins at 2 with length 4; if
                // index 6 classifies as Pop, the length grows to 5. Those 5 characters are removed
                // and offset becomes 7.
                if (startIndex > 0)
                {
                    UnicodeClass unicodeClass = UnicodeClassifier.Classify(strc[startIndex - 1]);
                    if (unicodeClass == UnicodeClass.OverrideRtl || unicodeClass == UnicodeClass.OverrideLtr || unicodeClass == UnicodeClass.EmbedRtl)
                    {
                        startIndex--;
                        endIndex++;
                    }
                }

                int nextIndex = startIndex + endIndex;

                if (nextIndex < strc.Length && UnicodeClassifier.Classify(strc[nextIndex]) == UnicodeClass.Pop)
                {
                    endIndex++;
                }

                // move unprocessed chars to start index
                char[] subset = new char[endIndex];
                Array.Copy(strc, startIndex, subset, 0, endIndex);
                // The string is rebuilt from the whole array, and the removed range is exactly the
                // characters copied into subset.
                string str = new string(strc);
                originalSting = str.Remove(startIndex, endIndex);
                offset = endIndex + offset;

                var newBoxes = ProcessTextBoxForDirectionality(textBox, context, subset);
                if (newBoxes != null)
                {
                    boxes.RemoveAt(i); // Remove parent
                    foreach (var newBox in newBoxes) // Replace with splits
                    {
                        boxes.Insert(i++, newBox);
                    }

                    i--;
                }

                // Handle next map entry
                map.RemoveAt(0);
            }
        }

        /// <summary>
        /// Rebuilds a text box from its resolved types, preparing a replacement when the text
        /// differs from what the box displays. Types that need splitting give one box per range,
        /// with that range's first level and override. Otherwise the replacement, if any, takes the
        /// first type's level; failing that, the box is updated in place and null tells the caller
        /// to keep it. An empty types array leaves levels unchanged.
        /// </summary>
        private static IList<LayoutBox> ProcessTextBoxForDirectionality(CharType[] types, TextBox2 box, RenderContext2 context)
        {
            string text = Helper.StringFromCharType(types);
            TextBox2 replacement = null;
            if (string.Compare(box.ResolveDisplayText(null), text, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                replacement = LayoutBox.Create(new UnboundTextContentRange(text, 0, text.Length, box.Content.Element), box.Container, context) as TextBox2;
                TextLayoutHelper.CopyLayoutState(replacement, box);
            }

            if (Helper.NeedsSplit(types))
            {
                // Yep, we need splits...
                var result = new List<LayoutBox>();
                foreach (MapEntry range in Helper.GetSplitRanges(types))
                {
                    string splitText = Helper.StringFromCharType(types, range.Start, range.Length);
                    TextBox2 splitBox = LayoutBox.Create(new UnboundTextContentRange(splitText, 0, splitText.Length, box.Content.Element), box.Container, context) as TextBox2;
                    TextLayoutHelper.CopyLayoutState(splitBox, box);
                    splitBox.Depth = types[range.Start].LevelOverride.Level;
                    splitBox.BidiOverride = types[range.Start].LevelOverride.OverrideStatus;
                    result.Add(splitBox);
                }

                return result;
            }

            if (replacement != null)
            {
                if (types.Length > 0)
                {
                    replacement.Depth = types[0].LevelOverride.Level;
                    replacement.BidiOverride = types[0].LevelOverride.OverrideStatus;
                }
                return new List<LayoutBox> { replacement };
            }

            if (types.Length > 0)
            {
                box.Depth = types[0].LevelOverride.Level;
                box.BidiOverride = types[0].LevelOverride.OverrideStatus;
            }
            return null;
        }

        /// <summary>
        /// Always returns one new box with the given characters, direction marks included, carrying
        /// the old box's layout state.
        /// </summary>
        private static IList<LayoutBox> ProcessTextBoxForDirectionality(TextBox2 box, RenderContext2 context, char[] text)
        {
            string str = new string(text);
            var splitBox = LayoutBox.Create(new UnboundTextContentRange(str, 0, str.Length, box.Content.Element), box.Container, context) as TextBox2;
            TextLayoutHelper.CopyLayoutState(splitBox, box);
            return new List<LayoutBox> { splitBox };
        }

        /// <summary>
        /// For a container, unicode-bidi embed wraps the children's text in LRE or RLE and
        /// bidi-override in LRO or RLO, each closed by PDF. A leaf text box adds its displayed text
        /// and a map entry; other leaves add nothing. Example: with "ab" already collected, an rtl
        /// embed container holding "cd" appends RLE, records (3, 2), appends "cd", then PDF, giving
        /// 6 characters.
        /// </summary>
        private static void PreProcess(LayoutBox box, IList<MapEntry> map, ref string text)
        {
            if (box.HasChildren)
            {
                var unicodeBidi = box.ComputedStyle().GetPropertyValue("unicode-bidi");

                var embed = "embed".Equals(unicodeBidi, StringComparison.InvariantCultureIgnoreCase);
                var bidiOverride = "bidi-override".Equals(unicodeBidi, StringComparison.InvariantCultureIgnoreCase);

                var directionValue = box.ComputedStyle().GetPropertyValue("direction");
                var isLeftToRight = !"rtl".Equals(directionValue, StringComparison.InvariantCultureIgnoreCase);

                if (embed)
                {
                    if (isLeftToRight)
                    {
                        text += char.ConvertFromUtf32(0x202A); //"LRE"
                    }
                    else
                    {
                        text += char.ConvertFromUtf32(0x202B); //"RLE"
                    }
                }
                else if (bidiOverride)
                {
                    if (isLeftToRight)
                    {
                        text += char.ConvertFromUtf32(0x202D); //"LRO"
                    }
                    else
                    {
                        text += char.ConvertFromUtf32(0x202E); //"RLO"
                    }
                }

                foreach (var child in ((ContainerBox)box).Children)
                {
                    PreProcess(child, map, ref text);
                }

                if (embed || bidiOverride)
                {
                    text += char.ConvertFromUtf32(0x202C); //"PDF"
                }

                return;
            }

            if (!(box is TextBox2 textBox))
            {
                return;
            }

            var originalText = textBox.ResolveDisplayText(null);
            map.Add(new MapEntry(text.Length, originalText.Length));
            text += originalText;
        }

        /// <summary>
        /// True when node is a proper ancestor of nodeToDetermineIfChild. The walk starts at that
        /// node's parent and climbs while parents belong to an HtmlDocument, comparing by
        /// reference, so a node is never its own descendant here.
        /// </summary>
        internal static bool IsDescendantOf(XmlNode nodeToDetermineIfChild, XmlNode node)
        {
            var styledElement = StyleResolver.DetermineStyledElement(nodeToDetermineIfChild.ParentNode);
            var styledNode = StyleResolver.DetermineStyledElement(node);
            while (styledElement != null)
            {
                if ((object)styledElement == (object)styledNode)
                {
                    return true;
                }

                if (styledElement.ParentNode != null && styledElement.ParentNode.OwnerDocument is HtmlDocument)
                {
                    styledElement = StyleResolver.DetermineStyledElement(styledElement.ParentNode);
                }
                else
                {
                    styledElement = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides how a run-in behaves: Block if any styled child has display block; otherwise
        /// Inline when the next sibling is a styled block; otherwise Block. EnsureChildren holds
        /// Inline run-ins for the next block, and CheckForInlineContent counts Block run-ins as
        /// block-level content.
        /// </summary>
        internal static BoxType DetermineBoxType(StyledElement element)
        {
            foreach (XmlNode mime in element.ChildNodes)
            {
                if (!(mime is StyledElement styledChild))
                {
                    continue;
                }

                if (string.Equals(styledChild.GetComputedStringValue("display", PseudoSelectors.None), "block", StringComparison.InvariantCultureIgnoreCase))
                {
                    return BoxType.Block;
                }
            }

            if (element.NextSibling is StyledElement nextSibling && string.Equals(nextSibling.GetComputedStringValue("display", PseudoSelectors.None), "block", StringComparison.InvariantCultureIgnoreCase))
            {
                return BoxType.Inline;
            }

            return BoxType.Block;
        }
        #endregion

        /// <summary>
        /// Carries the BoxLayoutNode that Draw reads and briefly replaces while it descends into a
        /// child container.
        /// </summary>
        private sealed class BoxDrawContext : RenderContent
        {
            private BoxLayoutNode _currentStatus;

            public BoxLayoutNode CurrentBoxStatus
            {
                get => _currentStatus;
                set => _currentStatus = value;
            }
        }
    }
}
