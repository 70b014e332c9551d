using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// The typed presentation properties of an element, its style helpers for the three walks and
    /// the document hooks (see SvgElement.cs for the attribute store and the walks).
    /// </summary>
    public abstract partial class SvgElement
    {
        #region typed properties (the element's own values; null when not set)

        public string ID
        {
            get { return (GetAttr(SvgAttributeType.ID) as SvgStringAttribute)?.Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    RemoveAttribute(SvgAttributeType.ID);
                else
                    ((SvgStringAttribute)CreateAttr(SvgAttributeType.ID)).Text = value;
                c();
            }
        }

        public string Class
        {
            get { return (GetAttr(SvgAttributeType.Class) as SvgStringAttribute)?.Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    RemoveAttribute(SvgAttributeType.Class);
                else
                    ((SvgStringAttribute)CreateAttr(SvgAttributeType.Class)).Text = value;
                c();
            }
        }

        /// <summary>The language tags of the systemLanguage attribute; null when not set.</summary>
        public List<string> SystemLanguage => (GetAttr(SvgAttributeType.SystemLanguage) as SvgSystemLanguageAttribute)?.Languages;

        public virtual List<SvgTransform> Transform
        {
            get { return (GetAttr(SvgAttributeType.Transform) as SvgTransformListAttribute)?.Transforms; }
            set
            {
                if (value == null || value.Count == 0)
                    RemoveAttribute(SvgAttributeType.Transform);
                else
                    ((SvgTransformListAttribute)CreateAttr(SvgAttributeType.Transform)).Transforms = value;
                c();
            }
        }

        public float? Opacity => (GetAttr(SvgAttributeType.Opacity) as SvgOpacityAttribute)?.Opacity;

        public SvgPaint Fill
        {
            get { return (GetAttr(SvgAttributeType.Fill) as SvgPaintAttribute)?.Paint; }
            set
            {
                if (value == null)
                    RemoveAttribute(SvgAttributeType.Fill);
                else
                    ((SvgPaintAttribute)CreateAttr(SvgAttributeType.Fill)).Paint = value;
                c();
            }
        }

        /// <summary>
        /// Attributes added by name (for example filter="url(#id)" on the root); written after the
        /// element's own attributes.
        /// </summary>
        internal List<SvgCustomAttribute> CustomAttributes { get; set; }

        public SvgReference ClipPath
        {
            get { return (GetAttr(SvgAttributeType.ClipPath) as SvgReferenceAttribute)?.Reference; }
            set
            {
                if (value == null)
                    RemoveAttribute(SvgAttributeType.ClipPath);
                else
                    ((SvgReferenceAttribute)CreateAttr(SvgAttributeType.ClipPath)).Reference = value;
                c();
            }
        }

        public float? FillOpacity
        {
            get { return (GetAttr(SvgAttributeType.FillOpacity) as SvgOpacityAttribute)?.Opacity; }
            set
            {
                if (value == null)
                    RemoveAttribute(SvgAttributeType.FillOpacity);
                else
                    ((SvgOpacityAttribute)CreateAttr(SvgAttributeType.FillOpacity)).Opacity = value.Value;
                c();
            }
        }

        public SvgPaint Stroke
        {
            get { return (GetAttr(SvgAttributeType.Stroke) as SvgPaintAttribute)?.Paint; }
            set
            {
                if (value == null)
                    RemoveAttribute(SvgAttributeType.Stroke);
                else
                    ((SvgPaintAttribute)CreateAttr(SvgAttributeType.Stroke)).Paint = value;
                c();
            }
        }

        public float? StrokeOpacity
        {
            get { return (GetAttr(SvgAttributeType.StrokeOpacity) as SvgOpacityAttribute)?.Opacity; }
            set
            {
                if (value == null)
                    RemoveAttribute(SvgAttributeType.StrokeOpacity);
                else
                    ((SvgOpacityAttribute)CreateAttr(SvgAttributeType.StrokeOpacity)).Opacity = value.Value;
                c();
            }
        }

        public SvgLength? StrokeWidth
        {
            get { return (GetAttr(SvgAttributeType.StrokeWidth) as SvgLengthAttribute)?.Length; }
            set
            {
                if (value == null)
                    RemoveAttribute(SvgAttributeType.StrokeWidth);
                else
                    ((SvgLengthAttribute)CreateAttr(SvgAttributeType.StrokeWidth)).Length = value.Value;
                c();
            }
        }

        internal SvgStrokeLineCap? StrokeLineCap
        {
            get { return (GetAttr(SvgAttributeType.StrokeLineCap) as PushButtonAppearanceRenderer<SvgStrokeLineCap>)?.Value; }
            set
            {
                if (value == null)
                    RemoveAttribute(SvgAttributeType.StrokeLineCap);
                else
                    ((PushButtonAppearanceRenderer<SvgStrokeLineCap>)CreateAttr(SvgAttributeType.StrokeLineCap)).Value = value.Value;
                c();
            }
        }

        public List<SvgLength> StrokeDashArray
        {
            get { return (GetAttr(SvgAttributeType.StrokeDashArray) as SvgDashArrayAttribute)?.DashArray; }
            set
            {
                if (value == null)
                    RemoveAttribute(SvgAttributeType.StrokeDashArray);
                else
                    ((SvgDashArrayAttribute)CreateAttr(SvgAttributeType.StrokeDashArray)).DashArray = value;
                c();
            }
        }

        public List<SvgFontFamily> FontFamily => (GetAttr(SvgAttributeType.FontFamily) as SvgFontFamilyAttribute)?.FontFamilies;

        public SvgFontWeight? FontWeight => (GetAttr(SvgAttributeType.FontWeight) as PushButtonAppearanceRenderer<SvgFontWeight>)?.Value;

        public SvgFontStretch? FontStretch => (GetAttr(SvgAttributeType.FontStretch) as PushButtonAppearanceRenderer<SvgFontStretch>)?.Value;

        public SvgFontStyle? FontStyle => (GetAttr(SvgAttributeType.FontStyle) as PushButtonAppearanceRenderer<SvgFontStyle>)?.Value;

        public SvgLength? FontSize => (GetAttr(SvgAttributeType.FontSize) as SvgLengthAttribute)?.Length;

        public SvgXmlSpace? XmlSpace => (GetAttr(SvgAttributeType.XmlSpace) as PushButtonAppearanceRenderer<SvgXmlSpace>)?.Value;

        /// <summary>The attribute list, for callers that walk it.</summary>
        internal List<SvgAttribute> Attrs => _attributes;

        #endregion

        #region inherited values used by the text and font code

        internal SvgTextAnchor aa() => Keyword(SvgAttributeType.TextAnchor, true, SvgTextAnchor.Start);

        internal SvgTextDirection GetTextDirection() => Keyword(SvgAttributeType.TextDirection, true, SvgTextDirection.LeftToRight);

        internal SvgTextOrientation ac() => Keyword(SvgAttributeType.TextOrientation, true, SvgTextOrientation.Mixed);

        /// <summary>The nearest text-decoration attribute and the element that sets it.</summary>
        internal SvgTextDecorationAttribute ad(out SvgElement owner) => Find<SvgTextDecorationAttribute>(SvgAttributeType.TextDecoration, true, out owner);

        internal SvgWritingMode af() => Keyword(SvgAttributeType.WritingMode, true, SvgWritingMode.HorizontalTopToBottom);

        internal SvgColor ak(SvgColor fallback) => GetCurrentColor(fallback);

        internal SvgPaint al(out SvgGraphicsElement owner)
        {
            return GetFill(out owner);
        }

        internal SvgPaint ao() => GetStroke();

        internal float an() => Find<SvgOpacityAttribute>(SvgAttributeType.FillOpacity, true)?.Opacity ?? 1f;

        internal float ap() => Find<SvgOpacityAttribute>(SvgAttributeType.StrokeOpacity, true)?.Opacity ?? 1f;

        internal SvgLength aq() => GetStrokeWidth();

        internal List<SvgFontFamily> p() => Find<SvgFontFamilyAttribute>(SvgAttributeType.FontFamily, true)?.FontFamilies;

        internal SvgFontKerning q() => Keyword(SvgAttributeType.FontKerning, true, SvgFontKerning.Auto);

        internal SvgFontVariantAttribute r() => Find<SvgFontVariantAttribute>(SvgAttributeType.FontVariant, true);

        internal SvgFontWeight GetFontWeight() => Keyword(SvgAttributeType.FontWeight, true, SvgFontWeight.Normal);

        internal SvgFontStretch GetFontStretch() => Keyword(SvgAttributeType.FontStretch, true, SvgFontStretch.Normal);

        internal SvgFontStyle GetFontStyle() => Keyword(SvgAttributeType.FontStyle, true, SvgFontStyle.Normal);

        /// <summary>The letter spacing, inherited.</summary>
        internal SvgSpacing z() => Find<SvgSpacingAttribute>(SvgAttributeType.LetterSpacing, true)?.Spacing ?? default(SvgSpacing);

        #endregion

        #region document hooks

        /// <summary>The parent's children (the collection this element stands in).</summary>
        internal SvgElementCollection GetElementCollection() => _children;

        /// <summary>A change counter, raised by every change of the element.</summary>
        internal int Version => _version;

        private int _version;

        /// <summary>Whether the element was marked as a comment or content read from the source.</summary>
        internal bool IsFromSource { get; private set; }

        internal void bg(bool modified)
        {
            _modified = modified;
            IsFromSource = true;
        }

        /// <summary>Reads the element's attributes while loading a document.</summary>
        internal void bv(XmlReader reader, GcSvgDocument doc) => ReadAttributes(reader, doc);

        /// <summary>Prepares the tree after loading: resolves use elements' shadow trees.</summary>
        internal void bo()
        {
            if (HasShadowTree())
                UpdateShadowTree();
            if (_children != null)
                for (int k = 0; k < _children.Count; k++)
                    _children[k].bo();
        }

        /// <summary>Prepares the tree before measuring or painting (the same as after loading).</summary>
        internal void ci() => bo();

        /// <summary>Releases the tree's resources (images of image elements) when the document is disposed.</summary>
        internal void br()
        {
            if (this is IDisposable d)
                d.Dispose();
            if (_children != null)
                for (int k = 0; k < _children.Count; k++)
                    _children[k].br();
        }

        /// <summary>Detaches the element from its document (it is being replaced).</summary>
        internal void bu()
        {
            _document = null;
            Parent = null;
            if (_children != null)
                for (int k = 0; k < _children.Count; k++)
                    _children[k].bu();
        }

        internal SvgAttribute bj(SvgAttributeType type) => CreateAttr(type);

        internal void bk(SvgAttributeType type) => RemoveAttribute(type);

        internal void bm(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories) => ReadAttributes(reader, doc, factories);

        internal void bp(Dictionary<string, Func<SvgAttribute>> factories) => FinishRead(factories);

        internal SvgElement b(SvgElement target) => CloneTo(target);

        internal void ReadAttributesInternal(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories) => ReadAttributes(reader, doc, factories);

        internal void LoadCore(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories) => ReadAttributes(reader, doc, factories);

        internal void ClearAttributes(Dictionary<string, Func<SvgAttribute>> factories) => FinishRead(factories);

        internal void ClearCore(Dictionary<string, Func<SvgAttribute>> factories) => FinishRead(factories);

        /// <summary>Whether the element is shown and is a graphics element.</summary>
        internal bool cb() => this is SvgGraphicsElement && IsVisible();

        #endregion

        #region selector matching

        /// <summary>The specificity of the selector that chose the element; negative once excepted.</summary>
        internal int _specificity;

        internal void MarkExcepted() => _specificity = -1;

        #endregion

        #region style helpers of the walks

        /// <summary>The clip-path reference's clip path element, or null.</summary>
        private SvgClipPathElement GetClipPathElement()
        {
            var r = (GetAttr(SvgAttributeType.ClipPath) as SvgReferenceAttribute)?.Reference;
            if (r == null || r.ReferenceType != SvgReferenceType.ID)
                return null;
            return Document?.GetElementByID(r.ID) as SvgClipPathElement;
        }

        /// <summary>Pushes the clip of the clip-path property while painting; dispose to end it.</summary>
        internal IDisposable ApplyClip(ISvgElement context)
        {
            var clip = GetClipPathElement();
            if (clip == null)
                return null;
            return clip.BeginClip(context, context.Transform, context.X, context.Y);
        }

        internal void SetClip(ISvgElement context) => ApplyClip(context);

        internal IDisposable BeginReferenceElementClipping(ISvgElement context) => ApplyClip(context);

        /// <summary>Ends the clipping set up by the reference; the clip scope itself undoes it, so nothing is returned.</summary>
        internal IDisposable EndReferenceElementClipping(ISvgElement context) => null;

        internal IDisposable SetupClippingPathAndMasking(ISvgElement context) => ApplyClip(context);

        /// <summary>Masks are not part of the supported element set: nothing to apply.</summary>
        internal IDisposable ApplyMask(ISvgElement context) => null;

        /// <summary>Sets up the element's clip path; disposing the scope ends it.</summary>
        internal IDisposable ApplyClipPath(ISvgElement context) => ApplyClip(context);

        /// <summary>Filters are not part of the supported element set: nothing to apply.</summary>
        internal IDisposable ApplyFilter(ISvgElement context) => null;

        /// <summary>Applies the element's transform and font size to the context.</summary>
        internal void ApplyStyle(ISvgElement context) => ApplyTransformAttribute(context);

        internal void ApplyStyles(ISvgElement context) => ApplyTransformAttribute(context);

        /// <summary>Applies the element's font size to the context (the base of a marker's viewport).</summary>
        internal void s(ISvgElement context) => ApplyGraphicsState(context);

        internal void ApplyGraphicsState(ISvgElement context)
        {
            var fontSize = GetAttr(SvgAttributeType.FontSize) as SvgLengthAttribute;
            if (fontSize != null)
                context.SetLength(fontSize.Length);
        }

        internal void ApplyTransform(ISvgElement context)
        {
            var attr = GetAttr(SvgAttributeType.Transform) as SvgTransformListAttribute;
            if (attr?.Transforms != null && attr.Transforms.Count > 0)
                SvgTransform.ApplyTo(context, attr.Transforms);
        }

        internal void ApplyLocalGScale(ISvgElement context) => ApplyGraphicsState(context);

        /// <summary>Applies the element's graphics state; nothing is left to undo, so the scope is null.</summary>
        internal IDisposable SetupRenderAttributes(ISvgElement context)
        {
            ApplyGraphicsState(context);
            return null;
        }

        /// <summary>Applies the element's transform and font size; nothing is left to undo, so the scope is null.</summary>
        internal IDisposable aw(ISvgElement context)
        {
            ApplyTransformAttribute(context);
            return null;
        }

        /// <summary>Measures the graphics children.</summary>
        internal void cf(SvgBoundingBoxCalculator calculator) => ArrangeChild(calculator);

        /// <summary>Paints the graphics children.</summary>
        internal void cg(SvgRenderContext2 context) => RenderChild(context);

        /// <summary>Whether content outside the element's viewport is clipped (overflow other than visible).</summary>
        internal bool ClipsToViewport()
        {
            var ov = GetAttr(SvgAttributeType.Overflow) as PushButtonAppearanceRenderer<SvgOverflow>;
            return ov == null || ov.Value != SvgOverflow.Visible;
        }

        /// <summary>Pen miter limits are taken from the stroke-miterlimit property when the pen is made.</summary>
        internal void MapPenMiter(ISvgElement context)
        {
        }

        /// <summary>Marker transforms are applied by the marker element itself when it is drawn.</summary>
        internal void MapMarkerTransform(ISvgElement context)
        {
        }

        /// <summary>
        /// Measures the element with the context's transform and viewport (object, or decorated with
        /// the stroke).
        /// </summary>
        internal SvgBoundingBoxCalculator MeasureBounds(ISvgElement context, SvgBoundingBoxType type, bool includeStroke)
        {
            var doc = Document;
            if (doc == null)
                return null;
            var calc = new SvgBoundingBoxCalculator(doc, type, includeStroke, context.Transform, context.X, context.Y, context.LengthUnit, context.Height);
            if (this is SvgGraphicsElement)
                Draw(calc, false);
            return calc;
        }

        internal SvgBoundingBoxCalculator bb(SvgRenderContext2.SavedState state) => MeasureBounds(StateContext(state), SvgBoundingBoxType.Object, false);

        internal SvgBoundingBoxCalculator bd(SvgRenderContext2.SavedState state, SvgBoundingBoxType type, bool includeStroke) => MeasureBounds(StateContext(state), type, includeStroke);

        internal SvgBoundingBoxCalculator be(SvgRenderContext2.SavedState state, SvgBoundingBoxType type, bool includeStroke, SvgElement patterned, Imaging.GraphicsPath path, Common.Matrix inverse)
            => (patterned ?? this).MeasureBounds(StateContext(state), type, includeStroke);

        private StateView StateContext(SvgRenderContext2.SavedState state) => new StateView(state);

        /// <summary>A saved paint state seen as a measuring context.</summary>
        private sealed class StateView : ISvgElement
        {
            private readonly SvgRenderContext2.SavedState _state;

            public StateView(SvgRenderContext2.SavedState state)
            {
                _state = state;
            }

            public Common.Matrix Transform => _state?.Matrix ?? Common.Matrix.Identity;
            public float X => _state?.ViewportWidth ?? 0f;
            public float Y => _state?.ViewportHeight ?? 0f;
            public SvgLengthUnits LengthUnit => _state?.FontSizeUnits ?? SvgLengthUnits.Number;
            public float Width => NumberFormatter.t(LengthUnit, Height);
            public float Height => _state?.FontSize ?? 16f;
            public string[] ClassNames => new string[0];
            public void ApplyTransform(Common.Matrix matrix) { }
            public void Translate(float dx, float dy) { }
            public void SetLength(SvgLength length) { }
            public IDisposable PushClip(RectangleF clip) => null;
        }

        /// <summary>
        /// Whether the element is drawn, and whether it needs a transparency layer (its opacity is
        /// below one): then the layer bounds and the opacity are given.
        /// </summary>
        internal bool GetTransparencyLayer(SvgRenderContext2 context, out bool useLayer, out SvgBoundingBoxCalculator bounds, out float opacity)
        {
            opacity = GetOpacity();
            bounds = null;
            useLayer = false;
            if (!IsVisible() || opacity <= 0f)
                return false;
            if (opacity < 1f)
            {
                bounds = MeasureBounds(context, SvgBoundingBoxType.Decorated, true);
                useLayer = bounds != null && bounds.HasBounds;
            }
            return true;
        }

        internal bool PreparePaint(SvgRenderContext2 context, out bool useLayer, out SvgBoundingBoxCalculator bounds, out float opacity)
            => GetTransparencyLayer(context, out useLayer, out bounds, out opacity);

        internal bool PrepareRender(SvgRenderContext2 context, out bool useLayer, out SvgBoundingBoxCalculator bounds, out float opacity)
            => GetTransparencyLayer(context, out useLayer, out bounds, out opacity);

        #endregion
    }
}
