/*
 * Models the root or a nested svg element of an SVG document: it reads and writes its own
 * attributes, exposes them as nullable DOM properties, and lays out and draws its children inside
 * a viewport of its own. Arrange (bounding boxes) and Render (drawing) both run SetupViewport
 * first, which resolves the viewport size, x/y offset and viewBox into a transform on the
 * calculator or render context, then apply clipping and traverse the children. The
 * _isComputingBBox and _isRendering flags are set only around the child traversal, so an element
 * reached again through its own children raises a circular-reference error. When the element is
 * outermost, WriteElement also emits the namespace declarations that CreateAttributes collected.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
    public class SvgSvgElement : SvgGraphicsElement
    {
        /// <summary>
        /// Attribute-name-to-factory table shared by every instance, built once by the static
        /// constructor and passed to LoadCore and ClearCore.
        /// </summary>
        static readonly Dictionary<string, System.Func<SvgAttribute>> _attributesMap;

        public const string SvgName = "svg";

        /// <summary>
        /// Namespace prefixes gathered by CreateAttributes; WriteElement reads it only for the
        /// outermost element and calls Count on it, so CreateAttributes must run before such a
        /// write.
        /// </summary>
        HashSet<string> _nsPrefixes;

        /// <summary>
        /// Selects between root and nested behaviour: outermost elements skip the element transform
        /// and the use-host and min/max limits in SetupViewport, fall back to the viewBox size for
        /// a negative width or height, and take the base clipping rule.
        /// </summary>
        bool _isOutermost = false;

        /// <summary>
        /// Re-entrancy guards for Render and Arrange respectively; each is true only while that
        /// element's children are being processed.
        /// </summary>
        bool _isRendering;
        bool _isComputingBBox;

        static SvgSvgElement()
        {
            _attributesMap = CreateAttributeFactories();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SvgSvgElement"/> class.
        /// </summary>
        public SvgSvgElement() : base(SvgElementType.Svg)
        {

        }

        internal override void ReadAttributes(System.Xml.XmlReader reader, GcSvgDocument doc)
        {
            base.LoadCore(reader, doc, _attributesMap);
        }

        internal override void InitAttributes()
        {
            base.ClearCore(_attributesMap);
        }

        internal override SvgElement Clone()
        {
            return CopyTo(new SvgSvgElement());
        }

        /// <summary>
        /// Gets the element name.
        /// </summary>
        public override string ElementName
        {
            get { return SvgName; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SvgSvgElement"/> is an outermost element.
        /// </summary>
        public bool Outermost
        {
            get { return _isOutermost; }
            internal set { _isOutermost = value; }
        }

        /// <summary>
        /// Writes the element in the SVG namespace, then its attributes, then the extra xmlns
        /// declarations (outermost only), then the children; the declarations must come before
        /// SaveChildren because attributes cannot be written once child content has started.
        /// </summary>
        internal override void WriteElement(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(SvgName, "http://www.w3.org/2000/svg");
            SaveAttributes(writer);

            if (_isOutermost)
            {
                var prefixes = _nsPrefixes;
                if (prefixes.Count > 0)
                {
                    var doc = this.Document;
                    foreach (var prefix in prefixes)
                    {
                        // Each prefix becomes an xmlns:prefix attribute whose value the owning
                        // document resolves from the prefix.
                        writer.WriteAttributeString("xmlns", prefix, null, doc.GetNamespaceByPrefix(prefix));
                    }
                }
            }

            SaveChildren(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Collects into a fresh set every namespace prefix that EnumerateNamespacePrefixes
        /// reports, replacing any earlier set; a duplicate prefix is stored once.
        /// </summary>
        internal void CreateAttributes()
        {
            var set = new HashSet<string>();
            EnumerateNamespacePrefixes(set);
            _nsPrefixes = set;
        }

        /// <summary>
        /// Drops the collected prefixes; calling WriteElement on an outermost element after this,
        /// without another CreateAttributes, reaches Count on a null set.
        /// </summary>
        internal void ClearNamespacePrefixes()
        {
            _nsPrefixes = null;
        }

        /// <summary>
        /// Extends the graphics-element attribute table with position, size, aspect-ratio, viewBox
        /// and min/max size entries; this result is what _attributesMap holds.
        /// </summary>
        internal static Dictionary<string, System.Func<SvgAttribute>> CreateAttributeFactories()
        {
            var map = SvgGraphicsElement.CreateAttributes();

            Add(map, SvgAttributeType.X);
            Add(map, SvgAttributeType.Y);
            Add(map, SvgAttributeType.Width);
            Add(map, SvgAttributeType.Height);
            Add(map, SvgAttributeType.PreserveAspectRatio);

            Add(map, SvgAttributeType.ViewBox);
            Add(map, SvgAttributeType.MinWidth);
            Add(map, SvgAttributeType.MaxWidth);
            Add(map, SvgAttributeType.MinHeight);
            Add(map, SvgAttributeType.MaxHeight);
            
            return map;
        }

        /// <summary>
        /// An outermost element follows the base rule; a nested one always clips to its viewport
        /// unless an overflow attribute of the shown generic type explicitly holds Visible, so a
        /// missing overflow attribute still clips.
        /// </summary>
        internal override bool ShouldClipContent()
        {
            if (_isOutermost) return base.ShouldClipContent();

            var overflow = GetAttribute(SvgAttributeType.Overflow);
            if (overflow is PushButtonAppearanceRenderer<SvgOverflow> ov && ov.Value == SvgOverflow.Visible)
                return false;

            return true;
        }

        #region DOM

        /// <summary>
        /// Gets or sets the "x" value of the element.
        /// </summary>
        public SvgLength? X
        {
            // The cast yields null when the attribute is absent, so the property reports "not set"
            // rather than a default; GetX is the variant that supplies a default.
            get { return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.X))?.Length; }
            // Assigning null removes the attribute; any other value creates it if needed and
            // stores the length; either way the element is flagged as modified.
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.X);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.X);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                SetAttributeModified();
            }
        }

        /// <summary>
        /// Returns the stored x, or zero when the attribute is absent, so layout code always has a
        /// usable offset.
        /// </summary>
        internal SvgLength GetX()
        {
            var attr = GetAttribute(SvgAttributeType.X);
            if (attr is SvgLengthAttribute key)
            {
                return key.Length;
            }
            return SvgLength.Zero;
        }

        /// <summary>
        /// Gets or sets the "y" value of the element.
        /// </summary>
        public SvgLength? Y
        {
            get { return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.Y))?.Length; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.Y);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.Y);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                SetAttributeModified();
            }
        }

        internal SvgLength GetY()
        {
            var attr = GetAttribute(SvgAttributeType.Y);
            if (attr is SvgLengthAttribute key)
            {
                return key.Length;
            }
            return SvgLength.Zero;
        }

        /// <summary>
        /// Gets or sets the "width" value of the element.
        /// </summary>
        public SvgLength? Width
        {
            get { return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.Width))?.Length; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.Width);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.Width);   
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                SetAttributeModified();
            }
        }

        /// <summary>
        /// An absent width or one in Auto units resolves to 100%, so an svg element with no width
        /// fills its viewport horizontally.
        /// </summary>
        internal SvgLength GetWidth()
        {
            var attr = GetAttribute(SvgAttributeType.Width);
            if (attr is SvgLengthAttribute key)
            {
                if (key.Length.Units != SvgLengthUnits.Auto)
                    return key.Length;
            }
            return SvgLength.Percent100;
        }

        /// <summary>
        /// Gets or sets the "height" value of the element.
        /// </summary>
        public SvgLength? Height
        {
            get { return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.Height))?.Length; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.Height);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.Height);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                SetAttributeModified();
            }
        }

        /// <summary>
        /// Same rule as GetWidth: missing or Auto height becomes 100%.
        /// </summary>
        internal SvgLength GetHeight()
        {
            var attr = GetAttribute(SvgAttributeType.Height);
            if (attr is SvgLengthAttribute key)
            {
                if (key.Length.Units != SvgLengthUnits.Auto)
                    return key.Length;
            }
            return SvgLength.Percent100;
        }

        /// <summary>
        /// Gets or sets the PreserveAspectRatio value of the element.
        /// </summary>
        public SvgPreserveAspectRatio? PreserveAspectRatio
        {
            get { return ((SvgPreserveAspectRatioAttribute)GetAttribute(SvgAttributeType.PreserveAspectRatio))?.AspectRatio; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.PreserveAspectRatio);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.PreserveAspectRatio);
                    ((SvgPreserveAspectRatioAttribute)attr).AspectRatio = value.Value;
                }
                SetAttributeModified();
            }
        }

        /// <summary>
        /// Falls back to the default aspect-ratio setting when the attribute is absent;
        /// SetupViewport relies on this to decide scaling and alignment.
        /// </summary>
        internal SvgPreserveAspectRatio GetPreserveAspectRatio()
        {
            var attr = GetAttribute(SvgAttributeType.PreserveAspectRatio);
            if (attr is SvgPreserveAspectRatioAttribute key)
            {
                return key.AspectRatio;
            }
            return SvgPreserveAspectRatio.Default;
        }

        /// <summary>
        /// Gets or sets the ViewBox value of the element.
        /// </summary>
        public SvgViewBox? ViewBox
        {
            get { return ((SvgViewBoxAttribute)GetAttribute(SvgAttributeType.ViewBox))?.ViewBox; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.ViewBox);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.ViewBox);
                    ((SvgViewBoxAttribute)attr).ViewBox = value.Value;
                }
                SetAttributeModified();
            }
        }

        /// <summary>
        /// Gets or sets the MinWidth value of the element.
        /// </summary>
        public SvgLength? MinWidth
        {
            get { return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.MinWidth))?.Length; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.MinWidth);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.MinWidth);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                SetAttributeModified();
            }
        }

        /// <summary>
        /// A missing minimum width is zero, so the lower clamp in SetupViewport only lifts negative
        /// widths.
        /// </summary>
        internal SvgLength GetMinWidth()
        {
            var attr = GetAttribute(SvgAttributeType.MinWidth);
            if (attr is SvgLengthAttribute key)
            {
                return key.Length;
            }
            return SvgLength.Zero;
        }

        /// <summary>
        /// Gets or sets the MaxWidth value of the element.
        /// </summary>
        public SvgLength? MaxWidth
        {
            get { return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.MaxWidth))?.Length; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.MaxWidth);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.MaxWidth);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                SetAttributeModified();
            }
        }

        /// <summary>
        /// A missing maximum width comes back in Auto units, which SetupViewport treats as "no
        /// upper limit" and skips.
        /// </summary>
        internal SvgLength GetMaxWidth()
        {
            var attr = GetAttribute(SvgAttributeType.MaxWidth);
            if (attr is SvgLengthAttribute key)
            {
                return key.Length;
            }
            return SvgLength.Auto;
        }

        /// <summary>
        /// Gets or sets the MinHeight value of the element.
        /// </summary>
        public SvgLength? MinHeight
        {
            get { return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.MinHeight))?.Length; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.MinHeight);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.MinHeight);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                SetAttributeModified();
            }
        }

        internal SvgLength GetMinHeight()
        {
            var attr = GetAttribute(SvgAttributeType.MinHeight);
            if (attr is SvgLengthAttribute key)
            {
                return key.Length;
            }
            return SvgLength.Zero;
        }

        /// <summary>
        /// Gets or sets the MaxHeight value of the element.
        /// </summary>
        public SvgLength? MaxHeight
        {
            get { return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.MaxHeight))?.Length; }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.MaxHeight);
                }
                else
                {
                    var attr = this.GetOrCreateAttribute(SvgAttributeType.MaxHeight);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                SetAttributeModified();
            }
        }

        internal SvgLength GetMaxHeight()
        {
            var attr = GetAttribute(SvgAttributeType.MaxHeight);
            if (attr is SvgLengthAttribute key)
            {
                return key.Length;
            }
            return SvgLength.Auto;
        }

        #endregion

        /// <summary>
        /// Empty override: hit testing does nothing for this element or its children here.
        /// </summary>
        internal override void HitTest(SvgRenderContext context)
        {
        }

        /// <summary>
        /// Computes bounds for this element's subtree: saves calculator state, applies the
        /// viewport, optionally clips, walks the children, and restores state.
        /// </summary>
        internal override void Arrange(SvgBoundingBoxCalculator g, bool setClipPath)
        {
            // Reaching this element again while its own children are being arranged means a
            // reference cycle, which would otherwise recurse without end.
            if (_isComputingBBox)
            {
                throw SvgException.CircularReference(this);
            }

            g.PushState();

            SetupViewport(g);

            // With setClipPath the transform built by SetupViewport is discarded, leaving
            // coordinates in untransformed space.
            if (setClipPath)
            {
                g.ResetTransform();
            }

            // Render attributes, the viewport clip of size (g.X, g.Y) and clip paths/masks are
            // applied only when stroke is included in the bounds.
            if (g.IncludeStroke)
            {
                SetupRenderAttributes(g);
                if (ShouldClipContent())
                {
                    g.PushClip(new RectangleF(0, 0, g.X, g.Y));
                }
                SetupClippingPathAndMasking(g);
            }

            // The finally block clears the guard even if a child throws, so a failed arrange does
            // not leave the element permanently flagged as circular.
            _isComputingBBox = true;
            try
            {
                ArrangeChild(g);
            }
            finally
            {
                _isComputingBBox = false;
            }

            g.PopState();
        }

        /// <summary>
        /// Draws the subtree with the same viewport setup as Arrange, wrapping it in an optional
        /// transparency layer, render attributes, a viewport clip and clip paths/masks.
        /// </summary>
        internal override void Render(SvgRenderContext2 context)
        {
            if (_isRendering)
            {
                throw SvgException.CircularReference(this);
            }

            context.PushState(this);

            SetupViewport(context);

            // PrepareRender decides whether anything is drawn at all and, if so, whether an
            // opacity layer is needed and with which bounds and opacity; when it returns false
            // only the state push and pop happen.
            if (PrepareRender(context, out bool useLayer, out SvgBoundingBoxCalculator layerBounds, out float opacity))
            {
                GcGraphics graphics = context.Graphics;
                if (useLayer)
                {
                    graphics.PushTransparencyLayer(layerBounds.Bounds, opacity);
                }

                System.IDisposable renderAttributes = SetupRenderAttributes(context);
                System.IDisposable viewportClip = null;

                if (ShouldClipContent())
                {
                    // The clip rectangle starts at the origin of the new viewport coordinate
                    // system and spans the size held in context.X and context.Y.
                    viewportClip = context.PushClip(new RectangleF(0, 0, context.X, context.Y));
                }

                System.IDisposable maskingClip = SetupClippingPathAndMasking(context);

                // Guard is raised only around the children, after all setup, and cleared in
                // finally so an exception does not leave it set.
                _isRendering = true;
                try
                {
                    RenderChild(context);
                }
                finally
                {
                    _isRendering = false;
                }

                // Resources are released in the reverse of the order they were acquired: masking
                // clip, viewport clip, render attributes, then the transparency layer.
                if (maskingClip != null)
                {
                    maskingClip.Dispose();
                }
                if (viewportClip != null)
                {
                    viewportClip.Dispose();
                }
                if (renderAttributes != null)
                {
                    renderAttributes.Dispose();
                }
                if (useLayer)
                {
                    graphics.PopTransparencyLayer();
                }
            }

            // Balances the PushState above on every path, including when PrepareRender returned
            // false.
            context.PopState();
        }

        /// <summary>
        /// Resolves viewport size and offset, then maps the viewBox onto the viewport with
        /// preserveAspectRatio. Size comes first from an enclosing use element, else from this
        /// element's width/height with min/max clamping (nested) or viewBox fallback (outermost).
        /// Example: viewport 200x100, viewBox 0 0 50 50, xMidYMid meet: sx=4, sy=2, meet picks 2
        /// for both, x offset gains (200-100)*0.5=50, so content is centred horizontally.
        /// </summary>
        void SetupViewport(ISvgElement r)
        {
            float vpWidth = 0f;
            float vpHeight = 0f;

            bool hasSpecificVpWidth = false, hasSpecificVpHeight = false;
            
            // A nested element gets its own element transform applied before any viewport math.
            if (!_isOutermost)
            {
                ApplyElementTransform(r);

                // When the direct parent is a use element, a non-Auto width or height on that host
                // overrides this element's own, clamped first to the host's maximum and then to
                // its minimum, so the minimum wins if they conflict.
                if (Parent is SvgUseElement host)
                {
                    var hostWidth = host.ResolveWidth();
                    if (hostWidth.Units != SvgLengthUnits.Auto)
                    {
                        vpWidth = hostWidth.GetPixelValueWith(r, SvgPaintType2.Horizontal);

                        var maxWidth = host.ResolveMaxWidth();
                        if (maxWidth.Units != SvgLengthUnits.Auto)
                        {
                            var widthLimit = maxWidth.GetPixelValueWith(r, SvgPaintType2.Horizontal);
                            if (vpWidth > widthLimit)
                                vpWidth = widthLimit;
                        }

                        var minWidth = host.ResolveMinWidth().GetPixelValueWith(r, SvgPaintType2.Horizontal);
                        if (vpWidth < minWidth)
                            vpWidth = minWidth;

                        hasSpecificVpWidth = true;
                    }

                    var hostHeight = host.ResolveHeight();
                    if (hostHeight.Units != SvgLengthUnits.Auto)
                    {
                        vpHeight = hostHeight.GetPixelValueWith(r, SvgPaintType2.Vertical);

                        var maxHeight = host.ResolveMaxHeight();
                        if (maxHeight.Units != SvgLengthUnits.Auto)
                        {
                            var limitHeight = maxHeight.GetPixelValueWith(r, SvgPaintType2.Vertical);
                            if (vpHeight > limitHeight)
                                vpHeight = limitHeight;
                        }

                        var minHeight = host.ResolveMinHeight().GetPixelValueWith(r, SvgPaintType2.Vertical);
                        if (vpHeight < minHeight)
                            vpHeight = minHeight;

                        hasSpecificVpHeight = true;
                    }
                }
            }

            // Applied after the element transform and before the viewBox transform below.
            ApplyLocalGScale(r);

            var viewBoxAttr = GetAttribute(SvgAttributeType.ViewBox) as SvgViewBoxAttribute;

            // Only dimensions not already fixed by a use host fall back to this element's own
            // width.
            if (!hasSpecificVpWidth)
            {
                vpWidth = GetWidth().GetPixelValueWith(r, SvgPaintType2.Horizontal);

                if (!_isOutermost)
                {
                    var maxWidth = GetMaxWidth();
                    if (maxWidth.Units != SvgLengthUnits.Auto)
                    {
                        var widthLimit = maxWidth.GetPixelValueWith(r, SvgPaintType2.Horizontal);
                        if (vpWidth > widthLimit)
                            vpWidth = widthLimit;
                    }

                    var minWidth = this.GetMinWidth().GetPixelValueWith(r, SvgPaintType2.Horizontal);
                    if (vpWidth < minWidth)
                        vpWidth = minWidth;
                }
                else if (vpWidth < 0 && viewBoxAttr != null)
                {
                    // An outermost element whose width resolves negative takes the viewBox width
                    // instead.
                    vpWidth = viewBoxAttr.ViewBox.Width;
                }
            }

            if (!hasSpecificVpHeight)
            {
                vpHeight = GetHeight().GetPixelValueWith(r, SvgPaintType2.Vertical);

                if (!_isOutermost)
                {
                    var maxHeight = GetMaxHeight();
                    if (maxHeight.Units != SvgLengthUnits.Auto)
                    {
                        var heightLimit = maxHeight.GetPixelValueWith(r, SvgPaintType2.Vertical);
                        if (vpHeight > heightLimit)
                            vpHeight = heightLimit;
                    }

                    var minHeight = this.GetMinHeight().GetPixelValueWith(r, SvgPaintType2.Vertical);
                    if (vpHeight < minHeight)
                        vpHeight = minHeight;
                }
                else if (vpHeight < 0 && viewBoxAttr != null)
                {
                    // Same fallback for height as for width above.
                    vpHeight = viewBoxAttr.ViewBox.Height;
                }
            }

            // Offsets default to zero when x or y is absent, via GetX and GetY.
            var offX = GetX().GetPixelValueWith(r, SvgPaintType2.Horizontal);
            var offY = GetY().GetPixelValueWith(r, SvgPaintType2.Vertical);

            if (viewBoxAttr != null)
            {
                var vb = viewBoxAttr.ViewBox;
                var vbw = vb.Width;
                var vbh = vb.Height;

                r.Translate(vbw, vbh);

                // Scaling is skipped when either viewport or viewBox dimension is below 0.0001,
                // avoiding division by a zero or near-zero viewBox size; only the offset
                // translation is then applied.
                if (vpWidth >= 0.0001f
                    && vpHeight >= 0.0001f
                    && vbw >= 0.0001f
                    && vbh >= 0.0001f)
                {
                    var sx = vpWidth / vbw;
                    var sy = vpHeight / vbh;

                    var par = this.GetPreserveAspectRatio();
                    // Align None keeps independent x and y scales, letting the content stretch;
                    // otherwise one uniform scale is chosen.
                    if (par.Align != SvgAspectRatioAlign.None)
                    {
                        // Meet takes the smaller scale so the whole viewBox fits; slice takes the
                        // larger so the viewport is fully covered. Example: sx=4, sy=2 gives 2 for
                        // meet and 4 for slice.
                        if (par.MeetOrSlice == SvgMeetOrSlice.Meet)
                        {
                            if (sx > sy)
                                sx = sy;
                            else
                                sy = sx;
                        }
                        else
                        {
                            if (sx > sy)
                                sy = sx;
                            else
                                sx = sy;
                        }
                    }

                    // Places viewBox point (MinX, MinY) at the offset: with offX=5, MinX=10, sx=2,
                    // x=-15, so 10*2-15=5.
                    var x = offX - vb.MinX * sx;
                    var y = offY - vb.MinY * sy;

                    // Mid alignment splits the leftover space evenly; Max puts all of it before
                    // the content. With slice the leftover is negative, e.g. (100-200)*0.5=-50,
                    // shifting content so the overflow is cut equally on both sides.
                    if (par.IsXMidAligned())
                    {
                        x += (vpWidth - vbw * sx) * 0.5f;
                    }
                    else if (par.IsXMaxAligned())
                    {
                        x += vpWidth - vbw * sx;
                    }

                    if (par.IsYMidAligned())
                    {
                        y += (vpHeight - vbh * sy) * 0.5f;
                    }
                    else if (par.IsYMaxAligned())
                    {
                        y += vpHeight - vbh * sy;
                    }

                    // Translation comes before scaling in the composed matrix, so x and y are in
                    // viewport units, not viewBox units.
                    var tsMat = r.Transform.Translate(x, y).Scale(sx, sy);
                    r.ApplyTransform(tsMat);
                }
                else if (offX != 0f || offY != 0f)
                {
                    r.ApplyTransform(r.Transform.Translate(offX, offY));
                }
            }
            else
            {
                // Without a viewBox there is no scaling; only the viewport size and the x/y offset
                // are applied.
                r.Translate(vpWidth, vpHeight);

                if (offX != 0f || offY != 0f)
                {
                    r.ApplyTransform(r.Transform.Translate(offX, offY));
                }
            }
        }
    }
}
