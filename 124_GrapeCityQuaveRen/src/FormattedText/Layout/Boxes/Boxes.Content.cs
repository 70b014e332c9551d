/*
 * Lays out one row of inline boxes and the items of a list. AddBox places each child to the right
 * of the boxes already in the line and asks the child to split when it does not fit in the
 * remaining width. GetYLocation and GetCssOffset then set its vertical position against the line
 * baseline, and GetYLocation can make the line taller. OnMeasure later rebuilds the line area for
 * subscripts and superscripts, using the shifts recorded during placement. ListItemBox widens a
 * margin by a gap taken from its font and creates its marker in EnsureMarkerBox. An inside marker
 * goes into the first requested line; an outside marker is placed beside the content in OnMeasure
 * and drawn separately in Draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    /// <summary>
    /// One horizontal row of child boxes. Its Size and Location are read from mArea, which grows as
    /// children are placed, rather than from the base measurement.
    /// </summary>
    internal class LineBox : Box
    {
        /// <summary>
        /// Current line rectangle. AddBox, GetYLocation and OnMeasure change its height, and
        /// SetLocation and Resize change its position and width.
        /// </summary>
        private RectangleF mArea;
        /// <summary>
        /// Distance from the line top to the baseline that children align to. It is copied into
        /// Baseline whenever it is recomputed.
        /// </summary>
        private float mBaseline;
        /// <summary>
        /// Children in placement order. AddBox sums their widths to find where the next child
        /// starts.
        /// </summary>
        IList<Box> _boxes = new List<Box>();
        private float _indent;
        /// <summary>
        /// The rectangle passed to the constructor, never reassigned. It keeps the original top and
        /// height, so GetYLocation and OnMeasure can measure from them after mArea has grown.
        /// </summary>
        private RectangleF _oldArea;
        /// <summary>
        /// Set by GetYLocation once any keyword sub or super alignment is placed. Together with
        /// SubShift and SupShift, which hold the largest absolute offset seen, it drives the
        /// rebuild in OnMeasure.
        /// </summary>
        private bool HasSupShift { get; set; }
        private bool HasSubShift { get; set; }
        public float SubShift { get; private set; }
        public float SupShift { get; private set; }

        /// <summary>
        /// The baseline comes from firstBox when it is positive, otherwise from the metrics of
        /// firstBox's font. firstBox itself is not added here, so the caller still has to pass it
        /// to AddBox.
        /// </summary>
        public LineBox(RectangleF area, IContainer container, Box firstBox, CreateBoxContext context)
            : base(null, container, BoxType.Inline, context)
        {
            mArea = area;
            _oldArea = area;
            if (firstBox.Baseline > 0)
            {
                mBaseline = firstBox.Baseline;
            }
            else
            {
                var style = firstBox.ComputedStyle();
                var font = context.Resources.GetFontForStyle(style, firstBox.Content?.Element, firstBox.PseudoSelectors,
                    context.MetricsProvider, context.DefaultFont);
                mBaseline = context.MetricsProvider.GetFontMetrics(font).BaseLine;
            }
            Baseline = mBaseline;
        }

        public IList<Box> Boxes
        {
            get { return _boxes; }
        }

        public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
        {
            foreach (var outlinedBox in Boxes)
            {
                outlinedBox.Draw(context, content);
            }
        }

        public override void FillInteractivityMap(IHasActionsMap hasActionsMap, ILayoutArea area, PointF offset)
        {
            base.FillInteractivityMap(hasActionsMap, area, offset);
            foreach (var childBox in Boxes)
            {
                childBox.FillInteractivityMap(hasActionsMap, area, offset);
            }
        }
        /// <summary>
        /// The following calculates the location of the next Box available in the LineBox
        /// after calling to add a new box to it. The method then compares the location derived from
        /// calculations and checks the location is greater than 0(basically +ve value) and also checks 
        /// that the new location obtained is less than the Max height. Based on this comparison
        /// remeasures the LineBox height accordingly
        /// </summary>
        /// <param name="box">box being inserted to the LineBox</param>
        public Box AddBox(Box box)
        {
            Box renderingPostOverflowBox = null;
            bool isEmpty = _boxes.Count == 0;
            // An empty box offered to an empty line is dropped and null is returned, so a line
            // never starts with an empty box. Once the line has boxes, IsEmpty is asked with false
            // instead.
            if (isEmpty && box.IsEmpty(isEmpty)) return renderingPostOverflowBox;
            
            // The box's own selectors are saved before the line's selectors are merged in. A
            // remainder or a rejected box gets the saved selectors back, so it carries no
            // selectors from this line.
            var pseudoSel = box.PseudoSelectors;
            box.PseudoSelectors |= PseudoSelectors;

            var style = box.ComputedStyle();
            float xPos = mArea.Left;
            var font = Context.Resources.GetFontForStyle(style, box.Content?.Element, box.PseudoSelectors, Context.MetricsProvider, Context.DefaultFont);
            // The next x is the left edge plus the widths of every placed box; relative-position
            // shifts do not count. For example, with a left edge of 0 and boxes 300 and 450 wide,
            // the next box starts at 750.
            foreach (var outlinedBox in Boxes)
            {
                xPos += outlinedBox.Size.Width;
            }

            var boxSize = box.Size;
            bool hasOverflow;
            Box newBox = null;
            // Split gets the width still free. It returns the part that must go to a later line
            // and may also supply a replacement box for the part that stays here.
            renderingPostOverflowBox = box.Split(mArea.Right - xPos, font, isEmpty, out hasOverflow,  out newBox);
            if (newBox != null)
            {
                box = newBox;
                // The replacement is measured against its own container's child size before it is
                // placed.
                box.Measure(box.Container.ChildSize);
            }
            if (hasOverflow)
            {
                if (renderingPostOverflowBox != null)
                {
                    renderingPostOverflowBox.PseudoSelectors = pseudoSel;
                    // After a split, the remaining part is remeasured. If its height changed, the
                    // line height becomes the larger of the CSS line height and the box height.
                    // The baseline is then recentred: for example, with an area height of 400 and
                    // a font size of 12, (400 - 240) / 2 = 80 is added to the font baseline.
                    box.Measure(Container.MaxSize);
                    if (!box.IsEmpty(isEmpty))
                    {
                        if (box.Size.Height != boxSize.Height)
                        {
                            var lineHeight = DetermineLineHeight(style, box.Content == null ? null : box.Content.Element, PseudoSelectors);
                            if (lineHeight < box.Size.Height)
                                mArea.Height = box.Size.Height;
                            else
                                mArea.Height = lineHeight;
                            mBaseline = Context.MetricsProvider.GetFontMetrics(font).BaseLine;
                            mBaseline += (mArea.Height - (font.Size * 20)) / 2;
                            Baseline = mBaseline;
                        }
                    }
                }
            }
            else
            {
                // Without overflow, whatever Split returned is dropped, so the caller gets null
                // unless the box is rejected below.
                renderingPostOverflowBox = null;
            }


            // A box that was not split and runs past the right edge goes back whole to the caller
            // for the next line. The first box of an empty line is always placed, even when it is
            // too wide.
            if (xPos + box.Size.Width > mArea.Right && !isEmpty &&(!hasOverflow))
            {
                box.PseudoSelectors = pseudoSel;
                return box;
            }

            float baseline = 0;
            baseline = box.Baseline;
            // A zero box baseline falls back to the baseline of the box's font.
            if (baseline == 0)
            {
                baseline = Context.MetricsProvider.GetFontMetrics(font).BaseLine;
            }
            float fontSize = font.Size * 20;

            // Only keyword values of sub and super mark the box; length values leave both flags
            // false. OnMeasure later reads these flags to restack the line.
            var verticalAlignValue = style.GetPropertyCssValue("vertical-align");
            if ((verticalAlignValue != null) && !(verticalAlignValue is CssPrimitiveLengthValue))
            {
                var verticalAlign = verticalAlignValue.CssText;
                if (verticalAlign == "sub")
                    box.IsSubBox = true;
                else if (verticalAlign == "super")
                    box.IsSupBox = true;
            }
            float offset = 0;
            // Inline boxes get their y from GetYLocation, which may also grow the line and move
            // earlier boxes down. Other box types sit at the original line top.
            if(box.Type == BoxType.Inline)
                offset = GetYLocation(box.Size.Height, baseline, fontSize, style.GetPropertyCssValue("vertical-align"));
            else
                offset = _oldArea.Top;
            
            var position = style.GetPropertyValue("position");
            // Relative positioning reads only length values; anything else counts as 0. A nonzero
            // left wins over right and a nonzero top wins over bottom. For example, left 0 and
            // right 200 move the box 200 to the left.
            if("relative".Equals(position, StringComparison.InvariantCultureIgnoreCase))
            {
                float top = 0, bottom = 0, left = 0, right = 0;
                var cssValue = style.GetPropertyCssValue("top");
                if(cssValue != null && cssValue is CssPrimitiveLengthValue)
                {
                    top = (cssValue as CssPrimitiveLengthValue).ToTwips();
                }
                cssValue = style.GetPropertyCssValue("bottom");
                if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                {
                    bottom = (cssValue as CssPrimitiveLengthValue).ToTwips();
                }
                cssValue = style.GetPropertyCssValue("left");
                if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                {
                    left = (cssValue as CssPrimitiveLengthValue).ToTwips();
                }
                cssValue = style.GetPropertyCssValue("right");
                if (cssValue != null && cssValue is CssPrimitiveLengthValue)
                {
                    right = (cssValue as CssPrimitiveLengthValue).ToTwips();
                }
                if(left != 0)
                {
                    xPos += left;
                }
                else
                {
                    xPos -= right;
                }
                if(top != 0)
                {
                    offset += top;
                }
                else
                {
                    offset -= bottom;
                }
            }
            // The location is final only after the relative shifts. The box is then kept, and the
            // caller gets the split remainder or null.
            box.Location = new PointF(xPos, offset);
            _boxes.Add(box);
            return renderingPostOverflowBox;
        }

        /// <summary>
        /// Computes pos = original top + line baseline - box baseline + cssOffset, clamped at 0.
        /// For example, top 0, line baseline 240, box baseline 200 and no offset give 40. Only an
        /// unshifted box that sticks out below the line grows it: the height and baseline both grow
        /// by the excess, and already placed boxes move down by it, while the returned pos is left
        /// as computed.
        /// </summary>
        internal float GetYLocation(float boxHeight, float fBoxBaseline, float fontSize, ICssValue cssVerticalAlign)
        {
            float pos = 0;
            float lineHeight = mArea.Height;
            float cssOffset = 0;
            //determine value for vertical-align if defined
            if (cssVerticalAlign != null)
            {
                // A positive length value raises the box by that many twips. Keyword values
                // go through GetCssOffset.
                if (cssVerticalAlign is CssPrimitiveLengthValue)
                    cssOffset -= (cssVerticalAlign as CssPrimitiveLengthValue).ToTwips();

                else
                {
                    var cssVerticalAlignValue = cssVerticalAlign.CssText;
                    cssOffset = GetCssOffset(cssVerticalAlignValue, boxHeight, fBoxBaseline,
                        fontSize, lineHeight);
                    // Keyword sub and super record the largest absolute shift in the line, which
                    // OnMeasure uses to size the rebuilt area.
                    if (cssVerticalAlignValue == "sub")
                    {
                        HasSubShift = true;
                        SubShift = SubShift < Math.Abs(cssOffset) ? Math.Abs(cssOffset) : SubShift;
                    }
                    else if (cssVerticalAlignValue == "super")
                    {
                        HasSupShift = true;
                        SupShift = SupShift < Math.Abs(cssOffset) ? Math.Abs(cssOffset) : SupShift;
                    }
                }
            }

            //offset box's y position considering box's baseline 
            //and relative position to linebox's baseline
            pos = _oldArea.Top + mBaseline - fBoxBaseline + cssOffset;
            if (pos < 0)
                pos = 0;

            //check if box will fit LineBox, expand LineBox's height if needed
            //to fit the box
            if ((pos + boxHeight > mArea.Bottom) && cssOffset == 0)
            {
                float expand = (pos + boxHeight) - mArea.Bottom;
                mArea.Height += expand;
                mBaseline += expand;
                //also adjust other boxes in linebox
                foreach (var box in _boxes)
                    box.Location = new PointF(box.Location.X, box.Location.Y + expand);
            }

            return pos;
        }

        /// <summary>
        /// Returns an offset that GetYLocation adds to the baseline-aligned position, with positive
        /// meaning down. For top, pos works out to the line top. For bottom, it works out to line
        /// top + lineHeight - boxHeight, putting the box bottom on the line bottom. For middle, it
        /// is line top + lineHeight/2 - fontSize/2. sub and super move by half the font size.
        /// text-top, text-bottom, baseline and any unknown keyword give 0.
        /// </summary>
        internal float GetCssOffset(string verticalAlign, float boxHeight, float fBoxBaseline,
            float fontSize, float lineHeight)
        {
            float cssOffset = 0;
            switch (verticalAlign)
            {
                case "sub":
                    cssOffset = fontSize / 2;
                    break;
                case "super":
                    cssOffset = -(fontSize / 2);
                    break;
                case "top":
                    cssOffset = fBoxBaseline - mBaseline;
                    break;
                case "middle":
                    cssOffset = fBoxBaseline - mBaseline + (lineHeight / 2 - fontSize / 2);
                    break;
                case "bottom":
                    cssOffset = lineHeight - mBaseline - (boxHeight - fBoxBaseline);
                    break;
                case "text-bottom":
                    break;
                case "text-top":
                    break;
                case "baseline":
                default:
                    break;
            }
            return cssOffset;
        }

        /// <summary>
        /// Reports the line rectangle, so it includes every growth made while boxes were placed.
        /// </summary>
        public override SizeF Size
        {
           get { return mArea.Size; }
        }

        /// <summary>
        /// Moves only the line rectangle; child locations stay where they are, so callers have to
        /// shift the children themselves, as ListItemBox.OnMeasure does.
        /// </summary>
        internal void SetLocation(PointF newLocation)
        {
            mArea.Location = newLocation;
        }


        /// <summary>
        /// Runs OnMeasure for its side effects on the line area and child positions; the returned
        /// size is discarded.
        /// </summary>
        internal void CalculateLineHeight()
        {
            OnMeasure(Size);
        }

        /// <summary>
        /// When sub or super shifts exist, the line area is rebuilt from the original rectangle
        /// with a height that covers them, and the children are restacked. For example, an original
        /// height of 300 with a SupShift of 120 gives 420. The returned size never comes from the
        /// line area: it is the summed width and the tallest height of the children.
        /// </summary>
        protected override SizeF OnMeasure(SizeF maxSize)
        {
            float width = 0;
            float height;

            // Adjust lineHeight and LineBox Offset if we have a sub- or a superscript box
            if (HasSupShift || HasSubShift)
            {
                height = _oldArea.Height;
                float offsetTop = _oldArea.Location.Y;

                foreach (var box in _boxes)
                {
                    if (box.IsSubBox)
                    {
                        if (box.Location.Y - mArea.Location.Y != 0)
                        {
                            // offsetTop starts at the original top, and this Min cannot move it,
                            // so a sub box only affects the height.
                            offsetTop = Math.Min(offsetTop, _oldArea.Location.Y);
                            if (HasSubShift && !HasSupShift)
                            {
                                height = Math.Max(height,
                                    (Math.Abs(((_oldArea.Location.Y + _oldArea.Height) - (box.Location.Y + box.Size.Height))) + _oldArea.Height));
                            }
                            else if (HasSupShift && HasSubShift)
                            {
                                height = (_oldArea.Height + SupShift + SubShift);
                            }
                        }
                    }
                    else if (box.IsSupBox && !box.IsFirstBoxOfInlineElement)
                    {
                        if (mArea.Location.Y - box.Location.Y != 0)
                        {
                            offsetTop = _oldArea.Location.Y;
                            
                            if (HasSupShift && !HasSubShift)
                            {
                                height = Math.Max(height, _oldArea.Height + SupShift);
                            }
                            else if (HasSupShift && HasSubShift)
                            {
                                height = Math.Max(height, (_oldArea.Height + SupShift));
                            }
                        }
                    }
                    else if (!box.IsSupBox && !box.IsSubBox && HasSupShift)
                    {
                        if (mArea.Location.Y - box.Location.Y == 0)
                        {
                            height = Math.Max(height, _oldArea.Height + SupShift);
                        }
                    }
                }

                // The rebuilt rectangle takes its X and width from the original area and is
                // applied only if the top moved or the height grows.
                if (offsetTop != mArea.Top || mArea.Height < height)
                {
                    mArea = new RectangleF(new PointF(_oldArea.Location.X, offsetTop),
                        new SizeF(_oldArea.Width, height));
                }

                // With a superscript present, plain boxes drop to top + SupShift, sub boxes sit on
                // the bottom, and sup boxes go to the original top. For example, with top 0,
                // SupShift 120 and height 420, a plain box goes to 120 and a sub box 200 tall goes
                // to 220.
                if (HasSupShift)
                {
                    foreach (var box in _boxes)
                    {
                        if (!box.IsSupBox && !box.IsSubBox)
                        {
                            box.Location = new PointF(box.Location.X, mArea.Top + SupShift);
                        }
                        if (box.IsSubBox)
                        {
                            box.Location = new PointF(box.Location.X, mArea.Bottom - box.Size.Height);
                        }
                        if (box.IsSupBox)
                        {
                            box.Location = new PointF(box.Location.X, _oldArea.Location.Y);
                        }
                    }
                }
            }

            // The height is reset so the returned size reflects only the children, not the rebuilt
            // area.
            height = 0;
            foreach (var outlinedBox in Boxes)
            {
                width += outlinedBox.Size.Width;
                height = Math.Max(height, outlinedBox.Size.Height);
            }
            return new SizeF(width, height);
        }

        internal void Resize(float newWidth)
        {
            mArea.Width = newWidth;
        }

        /// <summary>
        /// Reading returns the line rectangle, but setting writes the base location, so assigning
        /// Location does not move the line; SetLocation does.
        /// </summary>
        public override PointF Location
        {
            get { return mArea.Location; }
            set { base.Location = value; }
        }

        internal float Indent
        {
            get { return _indent; }
            set { _indent = value; }
        }


        /// <summary>
        /// A line with no boxes never forces a split; otherwise the first box decides.
        /// </summary>
        public override bool ForceToSplit(float maxHeight) => Boxes.Count > 0 && Boxes[0].ForceToSplit(maxHeight);


        /// <summary>
        /// Calculates the line height.
        /// </summary>
        public static float DetermineLineHeight(ICssStyleDeclaration style, System.Xml.XmlNode node, PseudoSelectors selectors)
        {
            float lineHeight = 0;
            ICssValue Value = style.GetPropertyCssValue("line-height");
            // "normal" or no value counts as 1.1 times the font size. A percentage is turned into a factor, so
            // 150% becomes 1.5. Anything else that is not a number is read as ems. This assumes
            // every non-"normal" value is a CssPrimitiveValue.
            if (Value == null || Value.CssText == "normal")
            {
                lineHeight = 1.1f;
            }
            else if (((CssPrimitiveValue)Value).PrimitiveType == CssPrimitiveType.Percentage)
            {
                lineHeight = (float)(((CssPrimitiveValue)Value).GetFloatValue(CssPrimitiveType.Percentage) / 100);
            }
            else if (((CssPrimitiveValue)Value).PrimitiveType == CssPrimitiveType.Number)
            {
                lineHeight = (float)((CssPrimitiveValue)Value).GetFloatValue(CssPrimitiveType.Number);
            }
            else
            {
                lineHeight = (float)((CssPrimitiveValue)Value).GetFloatValue(CssPrimitiveType.Ems);
            }

            // The pixel font size is scaled by 1440/96, which is 15, the same factor as
            // TwipsPerPx. For example, line-height 150% with a 16px font gives 1.5 × 240 = 360.
            float fontSize = ElementFontSize(style, node, selectors) * 1440f / 96f;

            return lineHeight * fontSize;
        }

        public static float ElementFontSize(ICssStyleDeclaration style, System.Xml.XmlNode node, PseudoSelectors selectors)
        {
            // 14 is used when font-size is missing or not a primitive value, and also for a
            // percentage with no node. Other primitive types are read as pixels.
            float fontSize = 14;
            ICssValue Value = style.GetPropertyCssValue("font-size");

            if (Value is CssPrimitiveValue)
            {
                switch (((CssPrimitiveValue)Value).PrimitiveType)
                {
                    case CssPrimitiveType.Percentage:
                        // A percentage resolves recursively against the parent's computed style
                        // until a non-percentage value or a null node ends it. The ratio is
                        // applied only when the element's computed style contains font-size;
                        // otherwise the parent size is inherited unchanged. For example, a 16px
                        // parent and 50% give 8.
                        if (node != null)
                        {
                            CssXmlElement elStyle = StyleManager.DetermineStyledElement(node);
                            System.Xml.XmlNode parent = elStyle.ParentNode;
                            float parentFont = ElementFontSize(StyleManager.ResolveStyle(parent, selectors, false),
                                parent, selectors);
                            float ratio = 1;

                            if (elStyle.GetComputedStyle(selectors).ContainsProperty("font-size"))
                            {
                                ratio = (float)(((CssPrimitiveValue)Value).GetFloatValue(CssPrimitiveType.Percentage) / 100);
                            }
                            fontSize = parentFont * ratio;
                        }
                        break;
                    default:
                        fontSize = (float) ((CssPrimitiveValue) Value).GetFloatValue(CssPrimitiveType.Px);
                        break;
                }
            }

            return fontSize;
        }


        /// <summary>
        /// Stacks child heights from pos, ignoring the children's actual locations. The first child
        /// that does not fit in what is left measures itself from there. For example, with an
        /// available height of 1000 and heights of 400, 400 and 400, the third child gets pos 800,
        /// since 400 exceeds the remaining 200. A line with no children uses the base measurement.
        /// </summary>
        internal override float Measure(float availableHeight, float pos)
        {
            //just measure all boxes inside starting from position
            //and exit once reached availableSpace limit
            if (Boxes != null && Boxes.Any())
            {
                foreach (var box in Boxes)
                {
                    if (box.Size.Height > availableHeight - pos)
                    {
                        return box.Measure(availableHeight, pos);
                    }
                    else
                        pos += box.Size.Height;
                }
                return pos;
            }
            return base.Measure(availableHeight, pos);
        }


    }

    /// <summary>
    /// A block for one list item that owns an optional marker box, created by EnsureMarkerBox.
    /// </summary>
    internal sealed class ListItemBox : ContainingBlock
    {
        private const float TwipsPerPx = 15f;
        /// <summary>
        /// Taken from list-style-position on every EnsureMarkerBox call. When it is true, the
        /// marker lives in the first line box instead of being drawn separately.
        /// </summary>
        bool _isListInside;
        /// <summary>
        /// Set only in right-to-left items whose owner padding is exactly "40px" left and "0"
        /// right. Margin 600 then moves from index 3 to index 1, and OnMeasure subtracts 600 from
        /// the marker's X.
        /// </summary>
        bool _assumeDefaultRtl;
        /// <summary>
        /// Null until EnsureMarkerBox runs, and it stays null for list-style-type none.
        /// </summary>
        ListMarkerBox _listMarkerBox;

        public ListItemBox(GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css.CssXmlElement element, IContainer container, CreateBoxContext context)
            : base(element, container, BoxType.Block, context)
        {
            var style = ComputedStyle();
            // The gap is a third of the font size times 15. For example, a font size of 12 gives 4
            // × 15 = 60, added to margin index 3 for left-to-right items or index 1 for
            // right-to-left ones.
            float gap = Context.Resources.GetFontForStyle(style, Content.Element, PseudoSelectors,
                Context.MetricsProvider, Context.DefaultFont).Size / 3 * TwipsPerPx;
            var direction = style.GetPropertyValue("direction");
            LeftToRight = !"rtl".Equals(direction, StringComparison.InvariantCultureIgnoreCase);
            if (LeftToRight)
            {
                BoxInfo.MarginWidths[3] += gap;
            }
            else
            {
                BoxInfo.MarginWidths[1] += gap;
                // In right-to-left items, the container must be a ContainingBlock, or this cast
                // throws InvalidCastException.
                var ownerStyle = ((ContainingBlock)Container).ComputedStyle();
                if (ownerStyle.GetPropertyValue("padding-left") == "40px" &&
                    ownerStyle.GetPropertyValue("padding-right") == "0")
                {
                    _assumeDefaultRtl = true;
                    BoxInfo.MarginWidths[3] -= 600;
                    BoxInfo.MarginWidths[1] += 600; // Default for markers in RTL usually 600 twip
                }
            }
            // The flow offsets are rebuilt after the margins change, so content is laid out inside
            // the adjusted margins.
            Flow.ResetOffsets(CalculateTopLeftOffset(BoxInfo), CalculateRightBottomOffset(BoxInfo));
        }

        public override LineBox RequestLineBox(Box box)
        {
            // The line count is taken before the base call, so only the item's first line receives
            // the marker, and only for inside markers. The value AddBox returns is ignored.
            bool needInsertMarker = Lines.Count == 0;
            var result = base.RequestLineBox(box);
            if (needInsertMarker && _listMarkerBox != null && _isListInside)
            {
                result.AddBox(_listMarkerBox);
            }
            return result;
        }

        /// <summary>
        /// The marker is measured first, and the item is at least as tall as the marker. An outside
        /// marker gets a location relative to the item, because DrawMarker translates by the item's
        /// location. In right-to-left items, the marker's X is the item width.
        /// </summary>
        protected override SizeF OnMeasure(SizeF maxSize)
        {
            var markerBoxSize = SizeF.Empty;
            if (_listMarkerBox != null)
            {
                markerBoxSize = _listMarkerBox.Measure(maxSize);
            }
            var res = base.OnMeasure(maxSize);
            if (_listMarkerBox != null)
            {
                res.Height = Math.Max(res.Height, markerBoxSize.Height);
                if (!_isListInside)
                {
                    var markerOffset = PointF.Empty;
                    if (_listMarkerBox.Baseline != 0)
                    {
                        if (Lines.Count > 0)
                        {
                            // Lines up the first line's baseline with the marker's baseline. If
                            // the marker baseline is lower, for example 260 against 200, every
                            // line and box moves down 60 and the marker stays at y 0.
                            markerOffset.Y = Lines[0].Baseline - _listMarkerBox.Baseline;
                            if (markerOffset.Y < 0)
                            {
                                foreach (var line in Lines)
                                {
                                    foreach (var box in line.Boxes)
                                    {
                                        box.Location = new PointF(box.Location.X, box.Location.Y - markerOffset.Y);
                                        box.Baseline -= markerOffset.Y;
                                    }
                                    line.SetLocation(new PointF(line.Location.X, line.Location.Y - markerOffset.Y));
                                    line.Baseline -= markerOffset.Y;
                                }
                                markerOffset.Y = 0;
                            }

                        }
                    }
                    else
                    {
                        // Without a marker baseline, the marker is pushed down by the gap between
                        // its measured height and its content height.
                        markerOffset.Y = markerBoxSize.Height - _listMarkerBox.ContentSize().Height;
                    }
                    if (!LeftToRight)
                    {
                        //Default in RTL (indentation)
                        markerOffset.X = res.Width;
                        if (_assumeDefaultRtl)
                            markerOffset.X -= 600; //40 px
                    }
                    _listMarkerBox.Location = markerOffset;
                    _listMarkerBox.EmbeddingLevel = EmbeddingLevel;
                    _listMarkerBox.LeftToRight = LeftToRight;
                }
            }
            return res;
        }

        #region content

        internal ListMarkerBox ListMarkerBox
        {
            get { return _listMarkerBox; }
        }

        /// <summary>
        /// The inside or outside flag is refreshed on every call, but the marker is created only
        /// once. Numbered styles receive the item's 1-based index and the sibling count; every
        /// other style gets -1 for both. This has to run before lines are requested or measured, or
        /// no marker appears.
        /// </summary>
        internal void EnsureMarkerBox()
        {
            var style = ComputedStyle();
            var listStylePosition = style.GetPropertyValue("list-style-position");
            _isListInside = "inside".Equals(listStylePosition, StringComparison.InvariantCultureIgnoreCase);
            if (_listMarkerBox == null)
            {
                var listStyleType = ListMarkerBox.ConvertToListStyleType(style.GetPropertyValue("list-style-type"));
                switch (listStyleType)
                {
                    case ListStyleType.None:
                        break;
                    case ListStyleType.Decimal:
                    case ListStyleType.DecimalLeadingZero:
                    case ListStyleType.UpperLatin:
                    case ListStyleType.LowerLatin:
                    case ListStyleType.LowerGreek:
                    case ListStyleType.Armenian:
                    case ListStyleType.Georgian:
                    case ListStyleType.UpperRoman:
                    case ListStyleType.LowerRoman:
                        var list = Container;
                        _listMarkerBox = new ListMarkerBox(this, listStyleType, ListItemIndex(list, this), ListItemChildrenCount(list), Content.Element, Context);
                        break;
                    default:
                        _listMarkerBox = new ListMarkerBox(this, listStyleType, -1, -1, Content.Element, Context);
                        break;
                }
            }
        }

        #endregion

        #region Draw/GetAll/InteractivityMap

        public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
        {
            // just do nothing if it's not the content we are interested in rendering
            if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete ||
                content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.None)
            {
                return;
            }

            // start tagging for main element
            var renderingAccessible = context.Canvas as IAccessibleCanvas;
            renderingAccessible?.StartElement(new AccessibleListItem());

            // draw inherited boxes first
            base.Draw(context, content);

            // draw bullet if needed
            if (
                (content.CurrentBoxStatus.EndPosition != -1 || content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.All) &&
                SortedChildren.Count > 0 &&
                DrawingHelper.IsFirstBoxInRange(this, content.CurrentBoxStatus) &&
                !_isListInside &&
                _listMarkerBox != null)
            {
                // 'inside' list item markers are drawn as part of the lines collection, so don't render them once again
                DrawMarker(context, content, renderingAccessible);
            }

            // end tagging
            renderingAccessible?.EndElement();
        }

        private void DrawMarker(GraphicsRenderContext context, IBoxStatusContext content, IAccessibleCanvas accessible)
        {
            // The canvas state is pushed so the translation by the item's location, prepended to
            // the current transform, applies only while the marker is drawn and is undone by
            // PopState.
            var area = new RectangleF(Location, Size);
            context.Canvas.PushState();
            context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, area.Location.X,
                area.Location.Y, MatrixOrderEx.Prepend);
            // start tagging for list item label
            accessible?.StartElement(new AccessibleListItemLabel());
            _listMarkerBox.Draw(context, content);
            // end tagging for list item label
            accessible?.EndElement();
            context.Canvas.PopState();
        }

        internal static int ListItemIndex(Layout.IContainer container, Boxes.ListItemBox listItemBox)
        {
            // Gives the 1-based position among ListItemBox siblings; other children are not
            // counted. For example, among a paragraph, item A and item B, item B gets 2. An item
            // that is not found gets the item count plus one.
            int i = 1;
            foreach (Box box in container.Children)
            {
                if (box is ListItemBox)
                {
                    if (box == listItemBox)
                        break;

                    i++;
                }
            }
            return i;
        }

        internal static int ListItemChildrenCount(Layout.IContainer container)
        {
            // A ContainingBlock reports its own ListLineCount; any other container has its
            // ListItemBox children counted.
            var c = container as ContainingBlock;
            if (c != null)
                return c.ListLineCount;

            int i = 0;
            foreach (var child in container.Children)
            {
                if (child is ListItemBox)
                    i++;
            }
            return i;
        }

        internal static float ListItemMarkerWidth(Layout.IContainer container)
        {
            // Only a ContainingBlock provides a maximum marker width; any other container yields
            // 0.
            var c = container as ContainingBlock;
            if (c != null)
                return c.MaxListMarkerWidth;

            return 0f;
        }

        #endregion //Draw/GetAll/InteractivityMap



    }

}
