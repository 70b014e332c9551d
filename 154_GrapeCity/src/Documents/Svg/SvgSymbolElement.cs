/*
 * Models the SVG symbol element as a graphics element whose attributes are typed nullable
 * properties, each paired with a Resolve method that supplies a default when the attribute is
 * absent. The bounds pass (RenderElement) and the paint pass (PaintElement) both push renderer
 * state, call ApplyViewport and pop state at the end. ApplyViewport checks whether the parent is a
 * use element, and if so that element's width and height limits take priority over the symbol's
 * own. It then gives the renderer a viewport size and, when a viewBox is present, scales the
 * content to fit it, offset by x, y and refX, refY. Every property setter ends with Changed().
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Reports no shadow tree and does nothing on hit testing; FinishRender and FinishPaint are
    /// called only after ApplyViewport has set up the coordinates.
    /// </summary>
    internal class SvgSymbolElement : SvgGraphicsElement
    {
        /// <summary>
        /// Attribute factories for every attribute a symbol accepts, built once by the static
        /// constructor and shared by all instances; ReadAttributes parses against this set and
        /// ResetAttributes recreates it.
        /// </summary>
        private static readonly Dictionary<string, Func<SvgAttribute>> _supportedAttrs;

        static SvgSymbolElement()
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

        /// <summary>
        /// Passes a new, empty symbol to AfterCopy and returns its result;
        /// SvgUseElement.UpdateShadowTree calls CloneElement on whatever element its href names.
        /// </summary>
        internal override SvgElement CloneElement()
        {
            return AfterCopy(new SvgSymbolElement());
        }

        public SvgSymbolElement()
            : base(SvgElementType.Symbol)
        {
        }

        public override string ElementName => SvgName;

        public const string SvgName = "symbol";

        /// <summary>
        /// Extends the graphics-element set with position (x, y, refX, refY), size (width, height
        /// and their min/max limits), viewBox and preserveAspectRatio.
        /// </summary>
        internal static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
        {
            Dictionary<string, Func<SvgAttribute>> dic = SvgGraphicsElement.CreateAttributes();
            AddSupportedAttribute(dic, SvgAttributeType.RefX);
            AddSupportedAttribute(dic, SvgAttributeType.RefY);
            AddSupportedAttribute(dic, SvgAttributeType.X);
            AddSupportedAttribute(dic, SvgAttributeType.Y);
            AddSupportedAttribute(dic, SvgAttributeType.Width);
            AddSupportedAttribute(dic, SvgAttributeType.Height);
            AddSupportedAttribute(dic, SvgAttributeType.PreserveAspectRatio);
            AddSupportedAttribute(dic, SvgAttributeType.ViewBox);
            AddSupportedAttribute(dic, SvgAttributeType.MinWidth);
            AddSupportedAttribute(dic, SvgAttributeType.MaxWidth);
            AddSupportedAttribute(dic, SvgAttributeType.MinHeight);
            AddSupportedAttribute(dic, SvgAttributeType.MaxHeight);
            return dic;
        }

        /// <summary>
        /// Returns false because symbols build no shadow tree of their own; a use element that
        /// references one keeps the clone in its own shadow tree.
        /// </summary>
        internal override bool HasShadowTree()
        {
            return false;
        }

        /// <summary>
        /// The getter returns null when the attribute is absent, while ResolveRefX turns absence
        /// into Auto; setting null removes the attribute, and any other value creates the attribute
        /// if needed and overwrites its length; both paths end in Changed(). The other length
        /// properties below follow the same pattern.
        /// </summary>
        public SvgLength? RefX
        {
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.RefX))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.RefX);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.RefX, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        /// <summary>
        /// Auto, whether absent or given explicitly, makes ApplyViewport leave the offset at x
        /// instead of subtracting the reference point.
        /// </summary>
        internal SvgLength ResolveRefX()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.RefX);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Auto;
        }

        public SvgLength? RefY
        {
            get { return ((SvgLengthAttribute)RawGetAttribute(SvgAttributeType.RefY))?.Length; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.RefY);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.RefY, doCreate: true);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                Changed();
            }
        }

        internal SvgLength ResolveRefY()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.RefY);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Auto;
        }

        public SvgLength? X
        {
            // x="<length>" default: 0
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

        /// <summary>
        /// Defaults to zero, so with refX auto and no x, ApplyViewport applies no horizontal
        /// offset.
        /// </summary>
        internal SvgLength ResolveX()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.X);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Zero;
        }

        public SvgLength? Y
        {
            // y="<length>" default: 0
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
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.Y);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Zero;
        }

        /// <summary>
        /// Setting an Auto length keeps the attribute, but ResolveWidth still treats it as 100%.
        /// </summary>
        public SvgLength? Width
        {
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
        ///  UA default Width = 100%, used when the attribute is missing or auto.
        /// </summary>
        internal SvgLength ResolveWidth()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.Width);
            // An explicit auto also falls through to the default, unlike ResolveMaxWidth, which
            // returns auto unchanged.
            if (attr is SvgLengthAttribute la && la.Length.Units != SvgLengthUnits.Auto)
                return la.Length;
            return SvgLength.Percent100;
        }

        public SvgLength? Height
        {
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
        ///  UA default Height = 100%, used when the attribute is missing or auto.
        /// </summary>
        internal SvgLength ResolveHeight()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.Height);
            if (attr is SvgLengthAttribute la && la.Length.Units != SvgLengthUnits.Auto)
                return la.Length;
            return SvgLength.Percent100;
        }

        /// <summary>
        /// Null when absent; ResolvePreserveAspectRatio substitutes SvgPreserveAspectRatio.Default.
        /// </summary>
        public SvgPreserveAspectRatio? PreserveAspectRatio
        {
            get { return ((SvgPreserveAspectRatioAttribute)RawGetAttribute(SvgAttributeType.PreserveAspectRatio))?.AspectRatio; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.PreserveAspectRatio);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.PreserveAspectRatio, doCreate: true);
                    ((SvgPreserveAspectRatioAttribute)attr).AspectRatio = value.Value;
                }
                Changed();
            }
        }

        /// <summary>
        /// ApplyViewport uses the result only to choose between non-uniform scaling (Align None)
        /// and uniform meet or slice scaling; the alignment value does not shift the content there.
        /// </summary>
        internal SvgPreserveAspectRatio ResolvePreserveAspectRatio()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.PreserveAspectRatio);
            if (attr is SvgPreserveAspectRatioAttribute pa)
                return pa.AspectRatio;
            return SvgPreserveAspectRatio.Default;
        }

        /// <summary>
        /// Has no Resolve method: ApplyViewport reads the raw attribute directly, and when it is
        /// absent the unscaled path is taken.
        /// </summary>
        public SvgViewBox? ViewBox
        {
            get { return ((SvgViewBoxAttribute)RawGetAttribute(SvgAttributeType.ViewBox))?.ViewBox; }
            set
            {
                if (value == null)
                {
                    RawRemoveAttribute(SvgAttributeType.ViewBox);
                }
                else
                {
                    SvgAttribute attr = RawGetAttribute(SvgAttributeType.ViewBox, doCreate: true);
                    ((SvgViewBoxAttribute)attr).ViewBox = value.Value;
                }
                Changed();
            }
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
        /// UA default min-width = 0.
        /// </summary>
        internal SvgLength ResolveMinWidth()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.MinWidth);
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
        /// Auto, the default, means no upper limit, so ApplyViewport skips the max clamp.
        /// </summary>
        internal SvgLength ResolveMaxWidth()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.MaxWidth);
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

        /// <summary>
        /// UA default min-height = 0.
        /// </summary>
        internal SvgLength ResolveMinHeight()
        {
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.MinHeight);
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
            SvgAttribute attr = RawGetAttribute(SvgAttributeType.MaxHeight);
            if (attr is SvgLengthAttribute la)
                return la.Length;
            return SvgLength.Auto;
        }

        /// <summary>
        /// Does nothing, so a hit test that reaches a symbol directly finds nothing in it.
        /// </summary>
        internal override void HitTest(SvgRenderContext renderer)
        {
        }

        /// <summary>
        /// Bounding-box pass. ApplyViewport runs before the optional ResetTransform, and the clip
        /// path, viewport clip and mask are applied only when the calculator includes stroke; the
        /// PushState/PopState pair discards every transform and clip made here once FinishRender
        /// returns.
        /// </summary>
        internal override void RenderElement(SvgBoundingBoxCalculator renderer, bool resetTransform)
        {
            renderer.PushState();
            ApplyViewport(renderer);
            if (resetTransform)
            {
                renderer.ResetTransform();
            }
            if (renderer.IncludeStroke)
            {
                ApplyClipPath(renderer);
                // The viewport clip spans from the origin to renderer.X, renderer.Y, which are
                // read after ApplyViewport has passed the viewBox or viewport size to Translate.
                if (ClipsToViewport())
                    renderer.PushClip(new RectangleF(0, 0, renderer.X, renderer.Y));
                ApplyMask(renderer);
            }
            FinishRender(renderer);
            renderer.PopState();
        }

        /// <summary>
        /// Painting pass that mirrors RenderElement: ApplyViewport runs first, and only if
        /// PreparePaint allows drawing are an optional transparency layer, the clip path, the
        /// viewport clip and the mask set up around FinishPaint; PopState runs even when
        /// PreparePaint returns false.
        /// </summary>
        internal override void PaintElement(SvgRenderContext2 renderer)
        {
            renderer.PushState(this);
            ApplyViewport(renderer);
            if (PreparePaint(renderer, out bool useLayer, out SvgBoundingBoxCalculator bounds, out float opacity))
            {
                GcGraphics g = renderer.Graphics;
                if (useLayer)
                {
                    g.PushTransparencyLayer(bounds.Bounds, opacity);
                }
                IDisposable clipPath = ApplyClipPath(renderer);
                IDisposable viewportClip = null;
                if (ClipsToViewport())
                    viewportClip = renderer.PushClip(new RectangleF(0, 0, renderer.X, renderer.Y));
                IDisposable mask = ApplyMask(renderer);

                FinishPaint(renderer);

                // Released in reverse order of creation (mask, then viewport clip, then clip path)
                // so the nested clips unwind inside out, leaving the transparency layer to be
                // popped last.
                mask?.Dispose();
                viewportClip?.Dispose();
                clipPath?.Dispose();

                if (useLayer)
                {
                    g.PopTransparencyLayer();
                }
            }
            renderer.PopState();
        }

        /// <summary>
        /// Establishes the symbol's viewport and user coordinate system. The viewport size comes from
        /// the referencing 'use' element when it specifies one, otherwise from the symbol itself,
        /// limited by the min/max constraints.
        /// </summary>
        private void ApplyViewport(ISvgElement renderer)
        {
            // Width and height each come from one of two sources, tracked by these flags: the
            // parent use element when it gives a non-auto size, otherwise the symbol's own
            // attributes.
            float width = 0f;
            float height = 0f;
            bool widthFromUse = false;
            bool heightFromUse = false;
            // Parent is the use element when this symbol is the clone in a use's shadow tree;
            // SvgUseElement.RenderElement and PaintElement set Parent back to the use before
            // drawing.
            SvgUseElement use = Parent as SvgUseElement;
            if (use != null)
            {
                SvgLength useWidth = use.ResolveWidth();
                // Max is applied before min, so min wins when the two conflict: a use width of 200
                // with max-width 150 and min-width 180 goes 200, then 150, then 180.
                if (useWidth.Units != SvgLengthUnits.Auto)
                {
                    width = useWidth.ToPixels(renderer, SvgPaintType2.Horizontal);
                    SvgLength useMaxWidth = use.ResolveMaxWidth();
                    if (useMaxWidth.Units != SvgLengthUnits.Auto)
                    {
                        var maxW = useMaxWidth.ToPixels(renderer, SvgPaintType2.Horizontal);
                        if (width > maxW)
                            width = maxW;
                    }
                    var minW = use.ResolveMinWidth().ToPixels(renderer, SvgPaintType2.Horizontal);
                    if (width < minW)
                        width = minW;
                    widthFromUse = true;
                }

                SvgLength useHeight = use.ResolveHeight();
                if (useHeight.Units != SvgLengthUnits.Auto)
                {
                    height = useHeight.ToPixels(renderer, SvgPaintType2.Vertical);
                    SvgLength useMaxHeight = use.ResolveMaxHeight();
                    if (useMaxHeight.Units != SvgLengthUnits.Auto)
                    {
                        var maxH = useMaxHeight.ToPixels(renderer, SvgPaintType2.Vertical);
                        if (height > maxH)
                            height = maxH;
                    }
                    var minH = use.ResolveMinHeight().ToPixels(renderer, SvgPaintType2.Vertical);
                    if (height < minH)
                        height = minH;
                    heightFromUse = true;
                }
            }

            // The use's lengths are converted to pixels before the symbol's transform attribute is
            // applied; the symbol's own sizes and x, y are converted after it.
            ApplyTransformAttribute(renderer);

            if (!widthFromUse)
            {
                // ResolveWidth never yields auto, so this path always produces a size; the default
                // 100% is converted in the horizontal direction.
                width = ResolveWidth().ToPixels(renderer, SvgPaintType2.Horizontal);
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

            if (!heightFromUse)
            {
                height = ResolveHeight().ToPixels(renderer, SvgPaintType2.Vertical);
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

            // Without refX or refY, the offsets stay at x and y.
            var x = ResolveX().ToPixels(renderer, SvgPaintType2.Horizontal);
            var y = ResolveY().ToPixels(renderer, SvgPaintType2.Vertical);
            float offsetX = x;
            float offsetY = y;
            // With a viewBox, the viewBox size is passed to Translate and the content is scaled to
            // fit the viewport; without one, the viewport size is passed and the content is only
            // shifted.
            if (RawGetAttribute(SvgAttributeType.ViewBox) is SvgViewBoxAttribute vbAttr)
            {
                var vb = vbAttr.ViewBox;
                var vbWidth = vb.Width;
                var vbHeight = vb.Height;
                renderer.Translate(vbWidth, vbHeight);

                // use (< 0.0001f) instead of (= 0) to make zero check more robust against float calculation errors.
                if (width >= 0.0001f && height >= 0.0001f && vbWidth >= 0.0001f && vbHeight >= 0.0001f)
                {
                    // Reached only when all four sizes are positive; otherwise neither scale nor
                    // offset is applied, so x, y, refX and refY have no effect. Example: a 200×100
                    // viewport over a 100×100 viewBox gives scaleX 2 and scaleY 1.
                    float scaleX = width / vbWidth;
                    float scaleY = height / vbHeight;

                    var par = ResolvePreserveAspectRatio();
                    if (par.Align != SvgAspectRatioAlign.None)
                    {
                        // Meet keeps the smaller factor so the whole viewBox fits (1 and 1 in the
                        // example above); slice keeps the larger so the viewport is filled (2 and
                        // 2).
                        if (par.MeetOrSlice == SvgMeetOrSlice.Meet)
                        {
                            if (scaleX > scaleY)
                                scaleX = scaleY;
                            else
                                scaleY = scaleX;
                        }
                        else
                        {
                            if (scaleX > scaleY)
                                scaleY = scaleX;
                            else
                                scaleX = scaleY;
                        }
                    }

                    SvgLength refxV = ResolveRefX();
                    // An auto refX leaves offsetX at x, so x on its own moves the content
                    // on this path.
                    if (refxV.Units != SvgLengthUnits.Auto)
                    {
                        var refxVal = refxV.ToPixels(renderer, SvgPaintType2.Horizontal);
                        // The reference point is in viewBox units, so it is scaled before being
                        // subtracted: x 10, refX 5 and scale 2 give an offset of 0.
                        offsetX = x - refxVal * scaleX;
                    }

                    SvgLength refyV = ResolveRefY();
                    if (refyV.Units != SvgLengthUnits.Auto)
                    {
                        var refyVal = refyV.ToPixels(renderer, SvgPaintType2.Vertical);
                        offsetY = y - refyVal * scaleY;
                    }

                    // The translate-then-scale matrix is built on the current transform and
                    // applied once; the translate step is skipped when both offsets are zero.
                    var transform = renderer.Transform;
                    if (offsetX != 0 || offsetY != 0)
                        transform = transform.Translate(offsetX, offsetY);
                    renderer.ApplyTransform(transform.Scale(scaleX, scaleY));
                }
            }
            else
            {
                // Without a viewBox there is no scaling, so refX and refY are subtracted directly
                // in pixels: x 10 and refX 4 give an offset of 6.
                renderer.Translate(width, height);

                SvgLength refxV = ResolveRefX();
                if (refxV.Units != SvgLengthUnits.Auto)
                {
                    offsetX = x - refxV.ToPixels(renderer, SvgPaintType2.Horizontal);
                }

                SvgLength refyV = ResolveRefY();
                if (refyV.Units != SvgLengthUnits.Auto)
                {
                    offsetY = y - refyV.ToPixels(renderer, SvgPaintType2.Vertical);
                }
                if (offsetX != 0 || offsetY != 0)
                    renderer.ApplyTransform(renderer.Transform.Translate(offsetX, offsetY));
            }
        }
    }
}
