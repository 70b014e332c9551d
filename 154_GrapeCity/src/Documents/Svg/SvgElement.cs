using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Base of the SVG element tree. An element holds its parsed attributes (a list of
    /// <see cref="SvgAttribute"/> objects, one per type), its children and its document, reads and
    /// writes itself as XML, clones itself, and takes part in the three walks over the tree:
    /// painting (<see cref="SvgRenderContext2"/>), measuring (<see cref="SvgBoundingBoxCalculator"/>)
    /// and layout/hit testing (<see cref="SvgRenderContext"/>).
    /// The element classes know the same operations under several names; each base member hands
    /// on to the next name, so a subclass override is reached whichever name a caller uses.
    /// </summary>
    public abstract partial class SvgElement
    {
        private readonly SvgElementType _elementType;
        private List<SvgAttribute> _attributes;
        private SvgElementCollection _children;
        private GcSvgDocument _document;
        private SvgElement _parent;
        private Dictionary<string, string> _overrides;
        private Dictionary<string, StyleDeclaration> _styles;
        private XmlWriter _writer;
        private bool _modified;

        /// <summary>An extra object a caller may attach to the element.</summary>
        public object Tag { get; set; }

        protected SvgElement(SvgElementType elementType)
        {
            _elementType = elementType;
        }

        public SvgElementType ElementType => _elementType;

        /// <summary>The element's tag name.</summary>
        public abstract string ElementName { get; }

        /// <summary>The element's namespace; SVG elements use the SVG namespace.</summary>
        public virtual string Namespace => "http://www.w3.org/2000/svg";

        #region tree

        /// <summary>The element that holds this one in its children, or null.</summary>
        internal virtual SvgElement Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>The nearest graphics element among the ancestors.</summary>
        internal SvgGraphicsElement ParentGraphicsElement
        {
            get
            {
                for (var p = Parent; p != null; p = p.Parent)
                    if (p is SvgGraphicsElement g)
                        return g;
                return null;
            }
        }

        /// <summary>
        /// The graphics the element stands for: itself. A marker holds the element that draws it,
        /// which is set on it; other elements don't take one.
        /// </summary>
        internal virtual SvgGraphicsElement GraphicsContent
        {
            get => this as SvgGraphicsElement;
            set => throw new NotSupportedException();
        }

        public GcSvgDocument Document
        {
            get { return _document; }
            internal set { _document = value; }
        }

        /// <summary>Gives the element and its descendants to a document.</summary>
        internal void bt(GcSvgDocument document)
        {
            _document = document;
            var children = _children;
            if (children != null)
                for (int i = 0; i < children.Count; i++)
                    children[i].bt(document);
        }

        public SvgElementCollection Children => _children ?? (_children = new SvgElementCollection(this));

        internal SvgElementCollection bs() => Children;

        internal SvgElementCollection GetChildren() => _children;

        internal SvgElementCollection GetChildElements() => _children;

        internal bool HasChildren => _children != null && _children.Count > 0;

        /// <summary>Removes the element from its parent's children.</summary>
        internal void RemoveTag()
        {
            var p = Parent;
            p?._children?.Remove(this);
        }

        /// <summary>Whether the element has a shadow tree (a use element's copy of what it shows).</summary>
        internal virtual bool HasShadowTree() => false;

        /// <summary>Whether the element is drawn (definitions are not).</summary>
        internal virtual bool IsRenderable() => true;

        /// <summary>Whether the content is clipped to the element's viewport (markers and patterns clip unless overflow is visible).</summary>
        internal virtual bool ClipsContent() => false;

        /// <summary>Whether drawing is clipped to the element's bounds (images clip unless overflow is visible).</summary>
        internal virtual bool HasVisibleOverflow() => false;

        /// <summary>Whether the element has child elements or text to draw.</summary>
        internal bool HasContent() => _children != null && _children.Count > 0;

        internal virtual SvgElementCollection GetShadowTree() => null;

        internal virtual void UpdateShadowTree()
        {
        }

        /// <summary>Collects the namespace prefixes the subtree's attributes use.</summary>
        internal void EnumerateNamespacePrefixes(HashSet<string> prefixes)
        {
            if (_attributes != null)
                foreach (var a in _attributes)
                {
                    string name = a.AttributeName;
                    int colon = name.IndexOf(':');
                    if (colon > 0 && a.Namespace != null)
                    {
                        string prefix = name.Substring(0, colon);
                        if (prefix != "xml")
                            prefixes.Add(prefix);
                    }
                }
            if (_children != null)
                for (int i = 0; i < _children.Count; i++)
                    _children[i].EnumerateNamespacePrefixes(prefixes);
        }

        #endregion

        #region change notification

        internal bool IsModified => _modified;

        /// <summary>Marks the element changed and tells its document.</summary>
        internal void c()
        {
            _modified = true;
        }

        internal void NotifyChange() => c();
        internal void NotifyChanged() => c();
        internal void OnChange() => c();
        internal void Changed() => c();
        internal void Invalidate() => c();
        internal void SetAttributeModified() => c();
        internal void OnAttributeChanged() => c();
        internal void SetNeedsMapping() => c();

        #endregion

        #region attribute factories (per element class)

        /// <summary>The attribute set every element reads: id, class, lang and the like.</summary>
        internal static Dictionary<string, Func<SvgAttribute>> LoadAttributes()
        {
            var d = new Dictionary<string, Func<SvgAttribute>>(StringComparer.Ordinal);
            foreach (var t in new[] { SvgAttributeType.ID, SvgAttributeType.Class, SvgAttributeType.Lang, SvgAttributeType.XmlLang, SvgAttributeType.XmlSpace,
                SvgAttributeType.SystemLanguage, SvgAttributeType.Visibility, SvgAttributeType.Display, SvgAttributeType.Opacity, SvgAttributeType.Overflow,
                SvgAttributeType.Clip, SvgAttributeType.Transform, SvgAttributeType.Font, SvgAttributeType.FontFamily, SvgAttributeType.FontKerning,
                SvgAttributeType.FontVariantLigatures, SvgAttributeType.FontVariantPosition, SvgAttributeType.FontVariantCaps, SvgAttributeType.FontVariantNumeric,
                SvgAttributeType.FontVariantEastAsian, SvgAttributeType.FontVariant, SvgAttributeType.FontSize, SvgAttributeType.FontSizeAdjust,
                SvgAttributeType.FontStretch, SvgAttributeType.FontStyle, SvgAttributeType.FontWeight, SvgAttributeType.WordSpacing, SvgAttributeType.LetterSpacing,
                SvgAttributeType.TextAnchor, SvgAttributeType.TextDirection, SvgAttributeType.UnicodeBidi, SvgAttributeType.WritingMode,
                SvgAttributeType.TextOrientation, SvgAttributeType.GlyphOrientationVertical, SvgAttributeType.TextDecorationLine,
                SvgAttributeType.TextDecorationStyle, SvgAttributeType.TextDecoration, SvgAttributeType.ShapeRendering, SvgAttributeType.TextRendering,
                SvgAttributeType.ImageRendering, SvgAttributeType.PaintOrder, SvgAttributeType.Color, SvgAttributeType.Fill, SvgAttributeType.FillRule,
                SvgAttributeType.FillOpacity, SvgAttributeType.Stroke, SvgAttributeType.StrokeOpacity, SvgAttributeType.StrokeWidth,
                SvgAttributeType.StrokeLineCap, SvgAttributeType.StrokeLineJoin, SvgAttributeType.StrokeMiterLimit, SvgAttributeType.StrokeDashArray,
                SvgAttributeType.StrokeDashOffset, SvgAttributeType.MarkerStart, SvgAttributeType.MarkerMid, SvgAttributeType.MarkerEnd, SvgAttributeType.Marker,
                SvgAttributeType.StopColor, SvgAttributeType.StopOpacity, SvgAttributeType.ClipPath, SvgAttributeType.ClipRule })
                SetAttr(d, t);
            return d;
        }

        internal static Dictionary<string, Func<SvgAttribute>> RegisterAttributes() => LoadAttributes();
        internal static Dictionary<string, Func<SvgAttribute>> i() => LoadAttributes();
        internal static Dictionary<string, Func<SvgAttribute>> InitAttributeCreators_SVGAttribute() => LoadAttributes();

        /// <summary>Adds the attribute type to the set under its SVG name.</summary>
        internal static void SetAttr(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type)
        {
            factories[SvgAttribute.GetName(type)] = () => SvgAttribute.Create(type);
        }

        /// <summary>Adds the attribute type to the set under the given name.</summary>
        internal static void h(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type, string name)
        {
            factories[name] = () => SvgAttribute.Create(type);
        }

        internal static void Add(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type) => SetAttr(factories, type);
        internal static void Init(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type) => SetAttr(factories, type);
        internal static void g(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type) => SetAttr(factories, type);
        internal static void AddAttribute(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type) => SetAttr(factories, type);
        internal static void AddAttributeFactory(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type) => SetAttr(factories, type);
        internal static void RegisterAttribute(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type) => SetAttr(factories, type);
        internal static void AddAttributeCreator(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type) => SetAttr(factories, type);
        internal static void AddSupportedAttribute(Dictionary<string, Func<SvgAttribute>> factories, SvgAttributeType type) => SetAttr(factories, type);

        /// <summary>Fills the set with the common attributes.</summary>
        internal static void CreateStandardAttributes(Dictionary<string, Func<SvgAttribute>> factories)
        {
            foreach (var kv in LoadAttributes())
                factories[kv.Key] = kv.Value;
        }

        #endregion

        #region attributes of this element

        internal List<SvgAttribute> Attributes => _attributes;

        /// <summary>The attribute of the given type, or null.</summary>
        internal SvgAttribute GetAttr(SvgAttributeType type) => SvgAttribute.GetAttribute(_attributes, type);
        internal SvgAttribute GetAttribute(SvgAttributeType type) => GetAttr(type);
        internal SvgAttribute GetAttributeNode(SvgAttributeType type) => GetAttr(type);
        internal SvgAttribute bi(SvgAttributeType type) => GetAttr(type);

        /// <summary>The attribute of the given type, created (empty) when missing and doCreate is set.</summary>
        internal SvgAttribute RawGetAttribute(SvgAttributeType type, bool doCreate = false)
        {
            var attr = GetAttr(type);
            if (attr == null && doCreate)
            {
                attr = SvgAttribute.Create(type);
                (_attributes ?? (_attributes = new List<SvgAttribute>())).Add(attr);
            }
            return attr;
        }

        internal SvgAttribute CreateAttr(SvgAttributeType type) => RawGetAttribute(type, true);
        internal SvgAttribute CreateAttribute(SvgAttributeType type) => RawGetAttribute(type, true);
        internal SvgAttribute GetOrAddAttribute(SvgAttributeType type) => RawGetAttribute(type, true);
        internal SvgAttribute GetOrCreateAttribute(SvgAttributeType type) => RawGetAttribute(type, true);
        internal SvgAttribute SetOrCreateAttributeNode(SvgAttributeType type) => RawGetAttribute(type, true);

        /// <summary>Removes the attribute of the given type.</summary>
        internal void RawRemoveAttribute(SvgAttributeType type) => SvgAttribute.RemoveAttributeForInheritedValue(_attributes, type);
        internal void ClearAttr(SvgAttributeType type) => RawRemoveAttribute(type);
        internal void RemoveAttribute(SvgAttributeType type) => RawRemoveAttribute(type);

        /// <summary>
        /// Stores the text of an attribute that is written in the style attribute rather than as an
        /// attribute of its own.
        /// </summary>
        internal void SetOverrideAttributeValue(string name, string value)
        {
            (_overrides ?? (_overrides = new Dictionary<string, string>(StringComparer.Ordinal)))[name] = value;
        }

        #endregion

        #region style sheet declarations

        private struct StyleDeclaration
        {
            public string Value;
            public int Specificity;
            public bool Important;
        }

        /// <summary>The element's store of style sheet declarations (see <see cref="a"/>).</summary>
        internal SvgElement bf() => this;

        /// <summary>
        /// Records a declaration from a style sheet rule; a later, more specific or important one
        /// wins. The declarations are applied as attributes by <see cref="InitAttributes"/>.
        /// </summary>
        internal void a(string property, string value, int specificity, bool important)
        {
            var styles = _styles ?? (_styles = new Dictionary<string, StyleDeclaration>(StringComparer.Ordinal));
            if (styles.TryGetValue(property, out var old))
            {
                if (old.Important && !important)
                    return;
                if (old.Important == important && old.Specificity > specificity)
                    return;
            }
            styles[property] = new StyleDeclaration { Value = value, Specificity = specificity, Important = important };
        }

        /// <summary>
        /// Applies the recorded style sheet declarations, then the same for the children. Element
        /// classes with their own attribute set override it to reset their attributes first.
        /// </summary>
        internal virtual void InitAttributes()
        {
            ApplyStyleDeclarations(null);
            if (_children != null)
                for (int k = 0; k < _children.Count; k++)
                    _children[k].InitAttributes();
        }

        internal virtual void InitializeAttributes() => InitAttributes();

        internal virtual void ResetAttributes() => InitAttributes();

        internal virtual void Reset() => ResetAttributes();

        private void ApplyStyleDeclarations(Dictionary<string, Func<SvgAttribute>> factories)
        {
            if (_styles == null)
                return;
            foreach (var kv in _styles)
                ApplyProperty(kv.Key, kv.Value.Value, factories);
        }

        /// <summary>Parses a property value into the attribute of that name (the common set when factories is null).</summary>
        private void ApplyProperty(string name, string value, Dictionary<string, Func<SvgAttribute>> factories)
        {
            factories = factories ?? LoadAttributes();
            if (!factories.TryGetValue(name, out var create))
                return;
            var attr = create();
            if (attr == null)
                return;
            var list = _attributes;
            SvgAttribute.RemoveAttributeForInheritedValue(list, attr.AttributeType);
            try
            {
                attr.Parse(value, ref list);
            }
            catch (SvgException)
            {
                // A value the attribute cannot read is ignored, as browsers ignore it.
            }
            _attributes = list;
        }

        /// <summary>Reads "name: value; ..." declarations of a style attribute.</summary>
        private void ApplyStyleAttribute(string style, Dictionary<string, Func<SvgAttribute>> factories)
        {
            foreach (var part in style.Split(';'))
            {
                int colon = part.IndexOf(':');
                if (colon <= 0)
                    continue;
                string name = part.Substring(0, colon).Trim();
                string value = part.Substring(colon + 1).Trim();
                int bang = value.IndexOf("!important", StringComparison.OrdinalIgnoreCase);
                if (bang >= 0)
                    value = value.Substring(0, bang).Trim();
                if (name.Length > 0)
                    ApplyProperty(name, value, factories);
            }
        }

        #endregion

        #region reading

        /// <summary>Reads the element's attributes from the reader, which is on the element.</summary>
        internal virtual void ReadAttributes(XmlReader reader, GcSvgDocument doc) => ParseAttributes(reader, doc);

        internal virtual void ParseAttributes(XmlReader reader, GcSvgDocument doc) => ReadFrom(reader, doc);

        internal void ParseAttributes(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories) => ReadAttributes(reader, doc, factories);

        internal virtual void ReadFrom(XmlReader reader, GcSvgDocument doc) => ReadAttributes(reader, doc, LoadAttributes());

        /// <summary>
        /// Reads every attribute of the element: the known names through their factories, the
        /// style attribute as declarations, and anything else kept as a custom attribute so it is
        /// written back.
        /// </summary>
        internal void ReadAttributes(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories)
        {
            _document = doc ?? _document;
            string style = null;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string prefix = reader.Prefix;
                    string localName = reader.LocalName;
                    string value = reader.Value;
                    if (prefix == "xmlns" || (prefix.Length == 0 && localName == "xmlns"))
                        continue;
                    if (prefix.Length == 0 && localName == "style")
                    {
                        style = value;
                        continue;
                    }
                    string name = prefix.Length == 0 ? localName : prefix + ":" + localName;
                    if (!factories.TryGetValue(name, out var create) && prefix.Length > 0 && !factories.TryGetValue(localName, out create))
                        create = null;
                    var list = _attributes;
                    if (create != null)
                    {
                        var attr = create();
                        SvgAttribute.RemoveAttributeForInheritedValue(list, attr.AttributeType);
                        attr.Parse(value, ref list);
                    }
                    else
                    {
                        new SvgCustomAttribute(name, value, reader.NamespaceURI).Parse(value, ref list);
                    }
                    _attributes = list;
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (!string.IsNullOrEmpty(style))
                ApplyStyleAttribute(style, factories);
        }

        internal void Read(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories) => ReadAttributes(reader, doc, factories);
        internal void ProcessXmlAttributes(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories) => ReadAttributes(reader, doc, factories);
        internal void SetAttrs(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories) => ReadAttributes(reader, doc, factories);
        internal void ReadXmlAttributes(XmlReader reader, GcSvgDocument doc, Dictionary<string, Func<SvgAttribute>> factories) => ReadAttributes(reader, doc, factories);

        /// <summary>Re-applies the style declarations after the attributes of the given set were read.</summary>
        internal void FinishRead(Dictionary<string, Func<SvgAttribute>> factories)
        {
            ApplyStyleDeclarations(factories);
        }

        #endregion

        #region writing

        /// <summary>Writes the element, its attributes and its children.</summary>
        internal virtual void WriteElement(XmlWriter writer)
        {
            writer.WriteStartElement(ElementName, Namespace);
            SaveAttributes(writer);
            WriteContent(writer);
            SaveChildren(writer);
            writer.WriteEndElement();
        }

        /// <summary>Writes the element's text content, if any.</summary>
        internal virtual void WriteContent(XmlWriter writer)
        {
        }

        /// <summary>Writes the attributes, then the values kept for the style attribute.</summary>
        internal void SaveAttributes(XmlWriter writer)
        {
            var saved = _writer;
            _writer = writer;
            try
            {
                _overrides = null;
                WriteAttributes();
                if (_overrides != null && _overrides.Count > 0)
                {
                    var sb = new System.Text.StringBuilder();
                    foreach (var kv in _overrides)
                        sb.Append(kv.Key).Append(':').Append(kv.Value).Append(';');
                    writer.WriteAttributeString("style", sb.ToString());
                }
            }
            finally
            {
                _writer = saved;
            }
        }

        /// <summary>Writes the element's attributes in the order of its attribute set.</summary>
        internal virtual void WriteAttributes() => WriteAttributes(LoadAttributes());

        internal void WriteAttributes(Dictionary<string, Func<SvgAttribute>> factories)
        {
            var writer = _writer;
            if (writer == null)
                return;
            if (_attributes != null)
                foreach (var attr in _attributes)
                    attr.WriteTo(writer, this);
            if (CustomAttributes != null)
                foreach (var attr in CustomAttributes)
                    attr.WriteTo(writer, this);
        }

        internal void SaveXmlAttributes(Dictionary<string, Func<SvgAttribute>> factories) => WriteAttributes(factories);
        internal void DoWriteXmlAttributes(Dictionary<string, Func<SvgAttribute>> factories) => WriteAttributes(factories);

        internal void SaveChildren(XmlWriter writer)
        {
            if (_children == null)
                return;
            for (int k = 0; k < _children.Count; k++)
                _children[k].WriteElement(writer);
        }

        #endregion

        #region cloning

        internal virtual SvgElement Clone() => CloneElement();

        internal virtual SvgElement CloneElement() => CreateCopy();

        internal virtual SvgElement CreateCopy() => throw new NotSupportedException(ElementName);

        /// <summary>Copies the attributes and clones of the children into the new element.</summary>
        internal SvgElement CloneTo(SvgElement target)
        {
            if (_attributes != null)
            {
                var list = new List<SvgAttribute>(_attributes.Count);
                foreach (var a in _attributes)
                {
                    var copy = a.Clone();
                    if (copy != null)
                        list.Add(copy);
                }
                target._attributes = list;
            }
            if (_styles != null)
                target._styles = new Dictionary<string, StyleDeclaration>(_styles, StringComparer.Ordinal);
            target.Tag = Tag;
            if (_children != null)
                for (int k = 0; k < _children.Count; k++)
                    target.Children.AddUnchecked(_children[k].Clone());
            if (_document != null)
                target.bt(_document);
            return target;
        }

        internal SvgElement Clone(SvgElement target) => CloneTo(target);
        internal SvgElement CopyTo(SvgElement target) => CloneTo(target);
        internal SvgElement AfterCopy(SvgElement target) => CloneTo(target);
        internal SvgElement CloneSvgElement(SvgElement target) => CloneTo(target);

        #endregion

        #region factory

        /// <summary>A new element for an SVG tag name; unknown names give a custom element.</summary>
        internal static SvgElement a(string name)
        {
            switch (name)
            {
                case SvgSvgElement.SvgName: return new SvgSvgElement();
                case SvgGroupElement.SvgName: return new SvgGroupElement();
                case SvgDefsElement.SvgName: return new SvgDefsElement();
                case SvgUseElement.SvgName: return new SvgUseElement();
                case SvgSymbolElement.SvgName: return new SvgSymbolElement();
                case SvgSwitchElement.SvgName: return new SvgSwitchElement();
                case SvgAnchorElement.SvgName: return new SvgAnchorElement();
                case SvgRectElement.SvgName: return new SvgRectElement();
                case SvgCircleElement.SvgName: return new SvgCircleElement();
                case SvgEllipseElement.SvgName: return new SvgEllipseElement();
                case SvgLineElement.SvgName: return new SvgLineElement();
                case SvgPolylineElement.SvgName: return new SvgPolylineElement();
                case SvgPolygonElement.SvgName: return new SvgPolygonElement();
                case SvgPathElement.SvgName: return new SvgPathElement();
                case SvgTextElement.SvgName: return new SvgTextElement();
                case SvgTSpanElement.SvgName: return new SvgTSpanElement();
                case SvgTextPathElement.SvgName: return new SvgTextPathElement();
                case SvgImageElement.SvgName: return new SvgImageElement();
                case SvgLinearGradientElement.SvgName: return new SvgLinearGradientElement();
                case SvgRadialGradientElement.SvgName: return new SvgRadialGradientElement();
                case SvgStopElement.SvgName: return new SvgStopElement();
                case SvgPatternElement.SvgName: return new SvgPatternElement();
                case SvgMarkerElement.SvgName: return new SvgMarkerElement();
                case SvgClipPathElement.SvgName: return new SvgClipPathElement();
                case SvgStyleElement.SvgName: return new SvgStyleElement();
                case SvgTitleElement.SvgName: return new SvgTitleElement();
                case SvgDescElement.SvgName: return new SvgDescElement();
                case SvgMetadataElement.SvgName: return new SvgMetadataElement();
                default: return new SvgCustomElement(name, "http://www.w3.org/2000/svg");
            }
        }

        #endregion

        #region presentation properties (inherited where SVG inherits them)

        private T Find<T>(SvgAttributeType type, bool inherited, out SvgElement owner) where T : SvgAttribute
        {
            for (var e = this; e != null; e = inherited ? e.Parent : null)
            {
                if (e.GetAttr(type) is T attr)
                {
                    owner = e;
                    return attr;
                }
                if (!inherited)
                    break;
            }
            owner = null;
            return null;
        }

        private T Find<T>(SvgAttributeType type, bool inherited) where T : SvgAttribute => Find<T>(type, inherited, out _);

        private TEnum Keyword<TEnum>(SvgAttributeType type, bool inherited, TEnum fallback) where TEnum : Enum
        {
            var attr = Find<PushButtonAppearanceRenderer<TEnum>>(type, inherited);
            return attr == null ? fallback : attr.Value;
        }

        /// <summary>The fill paint (inherited) and the graphics element it is set on.</summary>
        internal SvgPaint GetFill(out SvgGraphicsElement fillElement)
        {
            var attr = Find<SvgPaintAttribute>(SvgAttributeType.Fill, true, out SvgElement owner);
            fillElement = owner as SvgGraphicsElement ?? this as SvgGraphicsElement;
            return attr == null ? SvgPaint.Black : attr.Paint;
        }

        internal SvgPaint GetFill() => GetFill(out _);

        /// <summary>The stroke paint (inherited) and the graphics element it is set on.</summary>
        internal SvgPaint GetStroke(out SvgGraphicsElement strokeElement)
        {
            var attr = Find<SvgPaintAttribute>(SvgAttributeType.Stroke, true, out SvgElement owner);
            strokeElement = owner as SvgGraphicsElement ?? this as SvgGraphicsElement;
            return attr == null ? SvgPaint.None : attr.Paint;
        }

        internal SvgPaint GetStroke() => GetStroke(out _);

        /// <summary>The current colour (the color property) for currentColor paints.</summary>
        internal SvgColor GetCurrentColor(SvgColor fallback)
        {
            var attr = Find<SvgColorAttribute>(SvgAttributeType.Color, true);
            return attr == null ? fallback : attr.Color;
        }

        internal SvgLength GetStrokeWidth() => Find<SvgLengthAttribute>(SvgAttributeType.StrokeWidth, true)?.Length ?? new SvgLength(1f);

        internal SvgStrokeLineCap GetStrokeLineCap() => Keyword(SvgAttributeType.StrokeLineCap, true, SvgStrokeLineCap.Butt);

        internal SvgStrokeLineJoin GetStrokeLineJoin() => Keyword(SvgAttributeType.StrokeLineJoin, true, SvgStrokeLineJoin.Miter);

        internal float GetStrokeMiterLimit() => Find<SvgNumberAttribute>(SvgAttributeType.StrokeMiterLimit, true)?.Number ?? 4f;

        internal List<SvgLength> GetStrokeDashArray() => Find<SvgDashArrayAttribute>(SvgAttributeType.StrokeDashArray, true)?.DashArray;

        internal SvgLength GetStrokeDashOffset() => Find<SvgLengthAttribute>(SvgAttributeType.StrokeDashOffset, true)?.Length ?? SvgLength.Zero;

        internal FillMode GetFillMode() => Keyword(SvgAttributeType.FillRule, true, SvgFillRule.NonZero) == SvgFillRule.EvenOdd ? FillMode.Alternate : FillMode.Winding;

        /// <summary>The fill rule used to measure the element (that of clip-rule inside a clip path).</summary>
        internal FillMode GetBoundsFillMode()
        {
            for (var p = Parent; p != null; p = p.Parent)
                if (p is SvgClipPathElement)
                    return Keyword(SvgAttributeType.ClipRule, true, SvgFillRule.NonZero) == SvgFillRule.EvenOdd ? FillMode.Alternate : FillMode.Winding;
            return GetFillMode();
        }

        /// <summary>The element's own opacity (not inherited).</summary>
        internal float GetOpacity() => Find<SvgOpacityAttribute>(SvgAttributeType.Opacity, false)?.Opacity ?? 1f;

        /// <summary>The fill opacity, inherited, times the opacity of the element and its ancestors.</summary>
        internal float GetFillOpacityTotalCascaded()
        {
            float v = Find<SvgOpacityAttribute>(SvgAttributeType.FillOpacity, true)?.Opacity ?? 1f;
            for (var e = this; e != null; e = e.Parent)
                v *= e.GetOpacity();
            return v;
        }

        internal float GetStrokeOpacityTotalCascaded()
        {
            float v = Find<SvgOpacityAttribute>(SvgAttributeType.StrokeOpacity, true)?.Opacity ?? 1f;
            for (var e = this; e != null; e = e.Parent)
                v *= e.GetOpacity();
            return v;
        }

        internal SvgPaintOrder GetPaintOrder() => Find<SvgPaintOrderAttribute>(SvgAttributeType.PaintOrder, true)?.PaintOrder ?? SvgPaintOrder.Normal;

        internal SvgShapeRendering GetShapeRendering() => Keyword(SvgAttributeType.ShapeRendering, true, SvgShapeRendering.Auto);

        internal SvgImageRendering GetImageRendering() => Keyword(SvgAttributeType.ImageRendering, true, SvgImageRendering.Auto);

        internal SvgXmlSpace GetXmlSpace() => Keyword(SvgAttributeType.XmlSpace, true, SvgXmlSpace.Default);

        private SvgReference GetMarker(SvgAttributeType type)
        {
            var attr = Find<SvgReferenceAttribute>(type, true) ?? Find<SvgReferenceAttribute>(SvgAttributeType.Marker, true);
            return attr?.Reference ?? SvgReference.None;
        }

        internal SvgReference GetMarkerStart() => GetMarker(SvgAttributeType.MarkerStart);
        internal SvgReference GetMarkerMid() => GetMarker(SvgAttributeType.MarkerMid);
        internal SvgReference GetMarkerEnd() => GetMarker(SvgAttributeType.MarkerEnd);

        /// <summary>The element is shown: display is not none and visibility (inherited) is visible.</summary>
        internal bool IsVisible()
        {
            if (Keyword(SvgAttributeType.Display, false, SvgDisplay.Inline) == SvgDisplay.None)
                return false;
            return Keyword(SvgAttributeType.Visibility, true, SvgVisibility.Visible) == SvgVisibility.Visible;
        }

        /// <summary>The element's transform attribute as a matrix, resolved against the context.</summary>
        internal Common.Matrix GetTransform(ISvgElement context)
        {
            var attr = GetAttr(SvgAttributeType.Transform) as SvgTransformListAttribute;
            return SvgTransform.ComputeMatrix(context, attr?.Transforms);
        }

        #endregion

        #region painting (SvgRenderContext2)

        /// <summary>Paints the element: the entry point of a paint walk.</summary>
        internal virtual void Render(SvgRenderContext2 context) => PaintElement(context);

        internal virtual void PaintElement(SvgRenderContext2 context)
        {
            context.PushState(this);
            try
            {
                ApplyTransformAttribute(context);
                RenderIfVisible(context);
            }
            finally
            {
                context.PopState();
            }
        }

        internal virtual void RenderIfVisible(SvgRenderContext2 context)
        {
            if (Keyword(SvgAttributeType.Display, false, SvgDisplay.Inline) != SvgDisplay.None)
                DrawWithOpacity(context);
        }

        internal virtual void DrawWithOpacity(SvgRenderContext2 context) => RenderContent(context);

        internal virtual void RenderContent(SvgRenderContext2 context)
        {
            RenderText(context);
            RenderImage(context);
            RenderChild(context);
            FinishPaint(context);
        }

        internal virtual void RenderText(SvgRenderContext2 context)
        {
        }

        internal virtual void RenderImage(SvgRenderContext2 context)
        {
        }

        /// <summary>Paints the graphics children (text content is painted by its text element).</summary>
        internal virtual void RenderChild(SvgRenderContext2 context)
        {
            if (_children == null || this is SvgTextContentElement)
                return;
            for (int k = 0; k < _children.Count; k++)
                if (_children[k] is SvgGraphicsElement g && !(g is SvgTextContentElement && !(g is SvgTextElement)))
                    g.Render(context);
        }

        internal virtual void FinishPaint(SvgRenderContext2 context)
        {
        }

        /// <summary>Applies the transform attribute to the context's current transform.</summary>
        internal void ApplyTransformAttribute(ISvgElement context)
        {
            var attr = GetAttr(SvgAttributeType.Transform) as SvgTransformListAttribute;
            if (attr?.Transforms != null && attr.Transforms.Count > 0)
                SvgTransform.ApplyTo(context, attr.Transforms);
            var fontSize = GetAttr(SvgAttributeType.FontSize) as SvgLengthAttribute;
            if (fontSize != null)
                context.SetLength(fontSize.Length);
        }

        internal void ApplyElementTransform(ISvgElement context) => ApplyTransformAttribute(context);

        #endregion

        #region measuring (SvgBoundingBoxCalculator)

        /// <summary>Measures the element: the entry point of a bounds walk.</summary>
        internal virtual void Arrange(SvgBoundingBoxCalculator calculator, bool setClipPath) => RenderElement(calculator, setClipPath);

        internal virtual void RenderElement(SvgBoundingBoxCalculator calculator, bool resetTransform)
        {
            calculator.PushState();
            try
            {
                ApplyTransformAttribute(calculator);
                if (Keyword(SvgAttributeType.Display, false, SvgDisplay.Inline) != SvgDisplay.None)
                    Draw(calculator, resetTransform);
            }
            finally
            {
                calculator.PopState();
            }
        }

        internal virtual void Draw(SvgBoundingBoxCalculator calculator, bool resetTransform)
        {
            BuildTextLayout(calculator);
            RenderImagePath(calculator, resetTransform);
            RenderClip(calculator, resetTransform);
            ArrangeChild(calculator);
            FinishRender(calculator);
        }

        internal virtual void BuildTextLayout(SvgBoundingBoxCalculator calculator)
        {
        }

        internal virtual void RenderImagePath(SvgBoundingBoxCalculator calculator, bool resetTransform)
        {
        }

        internal virtual void RenderClip(SvgBoundingBoxCalculator calculator, bool allowSkipFill)
        {
        }

        internal virtual void ArrangeChild(SvgBoundingBoxCalculator calculator)
        {
            if (_children == null || this is SvgTextContentElement)
                return;
            for (int k = 0; k < _children.Count; k++)
                if (_children[k] is SvgGraphicsElement g && !(g is SvgTextContentElement && !(g is SvgTextElement)))
                    g.Arrange(calculator, false);
        }

        internal virtual void FinishRender(SvgBoundingBoxCalculator calculator)
        {
        }

        #endregion

        #region layout and hit testing (SvgRenderContext)

        /// <summary>Collects the element's geometry: the entry point of a hit test walk.</summary>
        internal virtual void HitTest(SvgRenderContext context) => PrepareLayout(context);

        internal virtual void PrepareLayout(SvgRenderContext context)
        {
            if (Keyword(SvgAttributeType.Display, false, SvgDisplay.Inline) == SvgDisplay.None)
                return;
            ExtendBounds(context);
            ApplyClipPath(context);
            HitTestChild(context);
        }

        internal virtual void ExtendBounds(SvgRenderContext context)
        {
        }

        internal virtual void ApplyClipPath(SvgRenderContext context)
        {
        }

        internal virtual void HitTestChild(SvgRenderContext context)
        {
            if (_children == null || this is SvgTextContentElement)
                return;
            for (int k = 0; k < _children.Count; k++)
                if (_children[k] is SvgGraphicsElement g && !(g is SvgTextContentElement && !(g is SvgTextElement)))
                    g.HitTest(context);
        }

        #endregion

        public override string ToString() => "<" + ElementName + ">";
    }
}
