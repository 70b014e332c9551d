/*
 * Models the SVG use element, which displays a clone of the element its href names.
 * UpdateShadowTree looks the target up by ID in the document and puts a clone into a one-item
 * collection owned by this element; it rebuilds that clone only when the target's Version has
 * changed since the last build, and the Href setter drops the clone so the next update rebuilds
 * it. HitTest, RenderElement and PaintElement apply style, the transform attribute and an x, y
 * translation, set the clone's Parent back to this element and delegate to it. The width, height
 * and min/max attributes are read by a symbol clone's ApplyViewport, and by RenderElement when
 * there is no clone.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
    internal class SvgUseElement : SvgGraphicsElement
    {
        /// <summary>
        /// The shadow tree: null until UpdateShadowTree builds it, then a collection holding
        /// exactly one clone; it is cleared by the Href setter and when the target disappears.
        /// </summary>
        private SvgElementCollection _children;

        /// <summary>
        /// Version of the referenced element from which the current clone was created.
        /// The clone is recreated when the referenced element changes.
        /// </summary>
        private int _lastReferencedElementID;

        /// <summary>
        /// Check whether the use-element recursively referenced or not.
        /// </summary>
        private bool _recursiveChecking;

        /// <summary>
        /// Attribute factories shared by all use elements and built once by the static constructor.
        /// </summary>
        private static readonly Dictionary<string, Func<SvgAttribute>> _supportedAttrs;

        static SvgUseElement()
        {
            _supportedAttrs = CreateAttributes();
        }

        internal override void ReadAttributes(XmlReader r, GcSvgDocument doc)
        {
            SetAttrs(r, doc, _supportedAttrs);
        }

        internal override void ResetAttributes()
        {
            CreateStandardAttributes(_supportedAttrs);
        }

        internal override SvgElement CloneElement()
        {
            return AfterCopy(new SvgUseElement());
        }

        public SvgUseElement()
            : base(SvgElementType.Use)
        {
        }

        public override string ElementName => SvgName;

        public const string SvgName = "use";

        /// <summary>
        /// Return the intern stored child elements.
        /// <para/>
        /// If the children collection is null and no setup was made the returned value is null.
        /// </summary>
        internal override SvgElementCollection GetShadowTree()
        {
            return _children;
        }

        /// <summary>
        /// Must run before HitTest, RenderElement or PaintElement can show the referenced content,
        /// since all three read _children.
        /// </summary>
        internal override void UpdateShadowTree()
        {
            // _recursiveChecking is true only while the clone's shadow tree is being updated
            // below, so re-entering this method on the same instance during that call signals a
            // reference cycle.
            if (_recursiveChecking)
                throw SvgException.CircularReference(this);

            var href = Href;
            var doc = Document;
            // A missing reference, a reference that is not an ID reference, or an element outside
            // a document returns early and leaves any existing clone in place; a Local reference
            // passes the Href setter but builds nothing here.
            if (href == null || href.ReferenceType != SvgReferenceType.ID || doc == null)
                return;

            SvgElement clone = null;
            var children = _children;

            var refElem = doc.GetElementByID(href.ID);
            // The target is gone: the old clone is detached from this element and the shadow tree
            // is dropped.
            if (refElem == null)
            {
                if (children != null)
                {
                    clone = children.GetItems()[0];
                    clone.Parent = null;
                    _children = null;
                }
                return;
            }

            if (children != null)
            {
                clone = children.GetItems()[0];
                // A stored version of 3 with the target now at 4 means the target has changed, so
                // the old clone is detached and a new one made; equal versions reuse the clone.
                if (_lastReferencedElementID != refElem.Version)
                {
                    clone.Parent = null;
                    clone = null;
                }
            }

            if (clone == null)
            {
                // The clone gets this element's document, and this element as its parent, before
                // it goes into the collection; a symbol clone's ApplyViewport reads that parent to
                // find the use's size.
                clone = refElem.CloneElement();
                clone.Document = Document;
                clone.Parent = this;
                _children = new SvgElementCollection(this, new[] { clone }, 1);
                _lastReferencedElementID = refElem.Version;
            }
            // Runs for reused clones too, so use elements nested inside the clone refresh their
            // own shadow trees; the finally block clears the flag even when a circular reference
            // throws further down.
            _recursiveChecking = true;
            try
            {
                clone.UpdateShadowTree();
            }
            finally
            {
                _recursiveChecking = false;
            }
        }

        /// <summary>
        /// Adds href and xlink:href, position, size and min/max size to the graphics-element set;
        /// unlike symbol, there is no viewBox, preserveAspectRatio or refX/refY.
        /// </summary>
        internal static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
        {
            Dictionary<string, Func<SvgAttribute>> dic = SvgGraphicsElement.CreateAttributes();
            AddSupportedAttribute(dic, SvgAttributeType.Href);
            AddSupportedAttribute(dic, SvgAttributeType.XLinkHref);
            AddSupportedAttribute(dic, SvgAttributeType.X);
            AddSupportedAttribute(dic, SvgAttributeType.Y);
            AddSupportedAttribute(dic, SvgAttributeType.Width);
            AddSupportedAttribute(dic, SvgAttributeType.Height);
            AddSupportedAttribute(dic, SvgAttributeType.MinWidth);
            AddSupportedAttribute(dic, SvgAttributeType.MaxWidth);
            AddSupportedAttribute(dic, SvgAttributeType.MinHeight);
            AddSupportedAttribute(dic, SvgAttributeType.MaxHeight);
            return dic;
        }

        /// <summary>
        /// Indicates or defines the reference to the used element.
        /// </summary>
        public SvgReference Href
        {
            get
            {
                // href takes precedence; xlink:href is read only when no href attribute exists.
                var attr = RawGetAttribute(SvgAttributeType.Href);
                if (attr == null)
                {
                    var attr2 = RawGetAttribute(SvgAttributeType.XLinkHref);
                    return ((SvgReferenceAttribute)attr2)?.Reference;
                }
                return ((SvgReferenceAttribute)attr).Reference;
            }
            set
            {
                // Null removes both forms so the getter cannot fall back to the other one.
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.Href);
                    RawRemoveAttribute(SvgAttributeType.XLinkHref);
                }
                else
                {
                    var refType = value.ReferenceType;
                    // Only ID and Local references are accepted; any other type throws before
                    // anything changes.
                    if (refType != SvgReferenceType.ID && refType != SvgReferenceType.Local)
                        throw SvgException.UnsupportedReferenceType(refType, nameof(SvgUseElement));

                    // An existing href (or else xlink:href) is updated in place so the document
                    // keeps the attribute form it already had. Otherwise an href attribute is
                    // created.
                    var attr = RawGetAttribute(SvgAttributeType.Href) ?? RawGetAttribute(SvgAttributeType.XLinkHref);
                    if (attr == null)
                    {
                        attr = RawGetAttribute(SvgAttributeType.Href, doCreate: true);
                        ((SvgReferenceAttribute)attr).Reference = value;
                    }
                    else
                    {
                        ((SvgReferenceAttribute)attr).Reference = value;
                    }
                }

                // Any change, including removal, discards the current clone so the next
                // UpdateShadowTree clones the new target.
                var ch = _children;
                if (ch != null)
                {
                    ch.ClearItems();
                    _children = null;
                }
                Changed();
            }
        }

        /// <summary>
        /// Null when absent, while ResolveX gives zero; the resolved x and y become a translation
        /// applied before the clone is drawn.
        /// </summary>
        public SvgLength? X
        {
            // x="<length>" default: 0
            // defines an x-axis offset
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.X))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.X);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.X, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        internal SvgLength ResolveX()
        {
            var attr = RawGetAttribute(SvgAttributeType.X);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Zero;
        }

        public SvgLength? Y
        {
            // y="<length>" default: 0
            // defines an y-axis offset
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.Y))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.Y);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.Y, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        internal SvgLength ResolveY()
        {
            var attr = RawGetAttribute(SvgAttributeType.Y);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Zero;
        }

        public SvgLength? Width
        {
            // width="<length> | <percentage>"
            // defines a new SVG viewport width
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.Width))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.Width);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.Width, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        /// <summary>
        /// Defaults to auto, unlike the symbol's 100%, because SvgSymbolElement.ApplyViewport
        /// treats auto here as a signal to use the symbol's own width.
        /// </summary>
        internal SvgLength ResolveWidth()
        {
            var attr = RawGetAttribute(SvgAttributeType.Width);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Auto;
        }

        public SvgLength? Height
        {
            // height="<length> | <percentage>"
            // defines a new SVG viewport height
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.Height))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.Height);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.Height, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        /// <summary>
        /// Auto by default for the same reason as ResolveWidth, in the vertical direction.
        /// </summary>
        internal SvgLength ResolveHeight()
        {
            var attr = RawGetAttribute(SvgAttributeType.Height);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Auto;
        }

        public SvgLength? MinWidth
        {
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.MinWidth))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.MinWidth);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.MinWidth, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        /// <summary>
        /// Defaults to zero, which leaves any non-negative width unchanged when clamped.
        /// </summary>
        internal SvgLength ResolveMinWidth()
        {
            var attr = RawGetAttribute(SvgAttributeType.MinWidth);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Zero;
        }

        public SvgLength? MaxWidth
        {
            // max-width="<length>" default: none
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.MaxWidth))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.MaxWidth);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.MaxWidth, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        /// <summary>
        /// Auto means no maximum, so callers skip the max clamp for it.
        /// </summary>
        internal SvgLength ResolveMaxWidth()
        {
            var attr = RawGetAttribute(SvgAttributeType.MaxWidth);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Auto;
        }

        public SvgLength? MinHeight
        {
            // min-height="<length>" default: 0
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.MinHeight))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.MinHeight);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.MinHeight, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        internal SvgLength ResolveMinHeight()
        {
            var attr = RawGetAttribute(SvgAttributeType.MinHeight);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Zero;
        }

        public SvgLength? MaxHeight
        {
            // max-height="<length>" default: none
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.MaxHeight))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.MaxHeight);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.MaxHeight, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        internal SvgLength ResolveMaxHeight()
        {
            var attr = RawGetAttribute(SvgAttributeType.MaxHeight);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Auto;
        }

        /// <summary>
        /// Does nothing without a graphics clone. Otherwise it applies the transform attribute
        /// first, then the x, y translation, and hit-tests the clone inside the pushed state.
        /// </summary>
        internal override void HitTest(SvgRenderContext renderer)
        {
            var children = _children;
            if (children != null && children.Count > 0 && children[0] is SvgGraphicsElement graphicsChild)
            {
                renderer.PushState();
                ApplyStyle(renderer);
                ApplyTransformAttribute(renderer);
                var x = ResolveX().ToPixels(renderer, SvgPaintType2.Horizontal);
                var y = ResolveY().ToPixels(renderer, SvgPaintType2.Vertical);
                if (x != 0 || y != 0)
                    renderer.ApplyTransform(renderer.Transform.Translate(x, y));

                graphicsChild.HitTest(renderer);
                renderer.PopState();
            }
        }

        /// <summary>
        /// Bounding-box pass. In both branches, x and y are resolved after the optional transform
        /// reset.
        /// </summary>
        internal override void RenderElement(SvgBoundingBoxCalculator renderer, bool resetTransform)
        {
            renderer.PushState();
            ApplyStyle(renderer);
            ApplyTransformAttribute(renderer);
            if (resetTransform)
                renderer.ResetTransform();

            var x = ResolveX().ToPixels(renderer, SvgPaintType2.Horizontal);
            var y = ResolveY().ToPixels(renderer, SvgPaintType2.Vertical);
            var children = _children;
            if (children != null && children.Count > 0 && children[0] is SvgGraphicsElement graphicsChild)
            {
                if (x != 0 || y != 0)
                    renderer.ApplyTransform(renderer.Transform.Translate(x, y));

                // Parent is set back to this element so a symbol clone's ApplyViewport finds the
                // use and takes its size; passing false keeps the transform built here.
                graphicsChild.Parent = this;
                graphicsChild.RenderElement(renderer, false);
            }
            else
            {
                // Without a graphics clone, a rectangle at x, y sized from width and height is
                // added to the bounds instead; an auto width or height leaves that side at 0, and
                // max is applied before min, so width 50 with max-width 40 gives 40.
                float width = 0f;
                float height = 0f;

                SvgLength w = ResolveWidth();
                if (w.Units != SvgLengthUnits.Auto)
                {
                    width = w.ToPixels(renderer, SvgPaintType2.Horizontal);
                    SvgLength maxWidth = ResolveMaxWidth();
                    if (maxWidth.Units != SvgLengthUnits.Auto)
                    {
                        var maxW = maxWidth.ToPixels(renderer, SvgPaintType2.Horizontal);
                        if (width > maxW)
                            width = maxW;
                    }
                    var minW = ResolveMinWidth().ToPixels(renderer, SvgPaintType2.Horizontal);
                    if (width < minW)
                        width = minW;
                }

                SvgLength h = ResolveHeight();
                if (h.Units != SvgLengthUnits.Auto)
                {
                    height = h.ToPixels(renderer, SvgPaintType2.Vertical);
                    SvgLength maxHeight = ResolveMaxHeight();
                    if (maxHeight.Units != SvgLengthUnits.Auto)
                    {
                        var maxH = maxHeight.ToPixels(renderer, SvgPaintType2.Vertical);
                        if (height > maxH)
                            height = maxH;
                    }
                    var minH = ResolveMinHeight().ToPixels(renderer, SvgPaintType2.Vertical);
                    if (height < minH)
                        height = minH;
                }

                renderer.AddPath(new GraphicsPath(new IFigure[] { new RectangularFigure(x, y, width, height) }));
            }
            renderer.PopState();
        }

        /// <summary>
        /// Empty: the clone is rendered directly from RenderElement.
        /// </summary>
        internal override void FinishRender(SvgBoundingBoxCalculator renderer)
        {
        }

        /// <summary>
        /// Paints nothing and pushes no state when there is no graphics clone. Otherwise style and
        /// transform come first, then PreparePaint decides whether to paint and whether a
        /// transparency layer is needed; the x, y translation is applied after the layer is pushed.
        /// </summary>
        internal override void PaintElement(SvgRenderContext2 renderer)
        {
            var children = _children;
            if (children != null && children.Count > 0 && children[0] is SvgGraphicsElement graphicsChild)
            {
                renderer.PushState(this);
                ApplyStyle(renderer);
                ApplyTransformAttribute(renderer);
                if (PreparePaint(renderer, out bool useLayer, out SvgBoundingBoxCalculator bounds, out float opacity))
                {
                    GcGraphics g = renderer.Graphics;
                    if (useLayer)
                    {
                        g.PushTransparencyLayer(bounds.Bounds, opacity);
                    }
                    var x = ResolveX().ToPixels(renderer, SvgPaintType2.Horizontal);
                    var y = ResolveY().ToPixels(renderer, SvgPaintType2.Vertical);
                    if (x != 0 || y != 0)
                        renderer.ApplyTransform(renderer.Transform.Translate(x, y));

                    // As in RenderElement, Parent is reset so a symbol clone reads this use's
                    // size.
                    graphicsChild.Parent = this;
                    graphicsChild.PaintElement(renderer);

                    if (useLayer)
                    {
                        g.PopTransparencyLayer();
                    }
                }
                // Popped whether or not PreparePaint allowed painting.
                renderer.PopState();
            }
        }

        /// <summary>
        /// Empty: painting happens through the clone in PaintElement.
        /// </summary>
        internal override void FinishPaint(SvgRenderContext2 renderer)
        {
        }
    }
}
