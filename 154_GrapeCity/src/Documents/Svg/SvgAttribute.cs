using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Base of the parsed attributes of SVG elements. An attribute knows its type and SVG name,
    /// parses text into a list of attributes (a shorthand can add several) and writes itself back.
    /// Subclasses override one of the parse and one of the write members; each base member hands on
    /// to the next name, so the override is reached whichever name a caller uses. The static tables
    /// give the SVG name of each attribute type, the keyword tables of the enumerated attributes,
    /// and the attribute object each type is read into.
    /// </summary>
    internal abstract class SvgAttribute
    {
        private readonly SvgAttributeType _type;

        protected SvgAttribute(SvgAttributeType type)
        {
            _type = type;
        }

        public SvgAttributeType AttributeType => _type;

        /// <summary>The attribute's name as written in SVG.</summary>
        public virtual string AttributeName => GetName(_type);

        /// <summary>The namespace of the attribute; null for plain SVG attributes.</summary>
        public virtual string Namespace
        {
            get
            {
                switch (_type)
                {
                    case SvgAttributeType.XLinkHref:
                        return "http://www.w3.org/1999/xlink";
                    case SvgAttributeType.XmlLang:
                    case SvgAttributeType.XmlSpace:
                        return "http://www.w3.org/XML/1998/namespace";
                    default:
                        return null;
                }
            }
        }

        internal abstract SvgAttribute Clone();

        #region parsing

        /// <summary>
        /// Parses the text into this attribute and adds it (or the attributes it sets) to the list.
        /// Returns whether this instance was added.
        /// </summary>
        internal virtual bool Parse(string attributeValue, ref List<SvgAttribute> attributes) => TryParse(attributeValue, ref attributes);

        internal virtual bool TryParse(string text, ref List<SvgAttribute> attributes) => TryParseValue(text, ref attributes);

        internal virtual bool TryParseValue(string text, ref List<SvgAttribute> attributes) => false;

        #endregion

        #region writing

        internal virtual void WriteTo(XmlWriter writer, SvgElement owner) => WriteValue(writer, owner);

        internal virtual void WriteValue(XmlWriter writer, SvgElement element) => WriteAttribute(writer, element);

        internal virtual void WriteAttribute(XmlWriter writer, SvgElement element)
        {
        }

        /// <summary>Starts writing this attribute (name and namespace); the value and the end follow.</summary>
        protected void d(XmlWriter writer)
        {
            string ns = Namespace;
            if (ns == null)
            {
                writer.WriteStartAttribute(null, AttributeName, null);
            }
            else
            {
                string name = AttributeName;
                int colon = name.IndexOf(':');
                writer.WriteStartAttribute(colon > 0 ? name.Substring(0, colon) : null, colon > 0 ? name.Substring(colon + 1) : name, ns);
            }
        }

        #endregion

        #region attribute lists

        /// <summary>The list to add parsed attributes to, created when missing.</summary>
        internal static List<SvgAttribute> GetAttributeAddPoint(ref List<SvgAttribute> attributes)
        {
            return attributes ?? (attributes = new List<SvgAttribute>());
        }

        internal static List<SvgAttribute> c(ref List<SvgAttribute> attributes) => GetAttributeAddPoint(ref attributes);

        /// <summary>The attribute of the given type in the list, or null.</summary>
        internal static SvgAttribute GetAttribute(List<SvgAttribute> attributes, SvgAttributeType type)
        {
            if (attributes == null)
                return null;
            for (int i = 0; i < attributes.Count; i++)
                if (attributes[i].AttributeType == type)
                    return attributes[i];
            return null;
        }

        internal static SvgAttribute f(List<SvgAttribute> attributes, SvgAttributeType type) => GetAttribute(attributes, type);

        /// <summary>
        /// Removes the attribute of the given type from the list, so the value is inherited
        /// ("inherit" was given).
        /// </summary>
        internal static void RemoveAttributeForInheritedValue(List<SvgAttribute> attributes, SvgAttributeType type)
        {
            if (attributes == null)
                return;
            for (int i = attributes.Count - 1; i >= 0; i--)
                if (attributes[i].AttributeType == type)
                    attributes.RemoveAt(i);
        }

        internal static void g(List<SvgAttribute> attributes, SvgAttributeType type) => RemoveAttributeForInheritedValue(attributes, type);

        internal static bool StringEqualsCaseInsensitive(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        internal static bool e(string a, string b) => StringEqualsCaseInsensitive(a, b);

        #endregion

        #region keyword tables

        /// <summary>font-weight: names, values and integer forms (normal first).</summary>
        internal static readonly string[] ag = { "normal", "bold", "bolder", "lighter", "100", "200", "300", "400", "500", "600", "700", "800", "900" };
        internal static readonly SvgFontWeight[] ah = { SvgFontWeight.Normal, SvgFontWeight.Bold, SvgFontWeight.Bolder, SvgFontWeight.Lighter,
            SvgFontWeight.W100, SvgFontWeight.W200, SvgFontWeight.W300, SvgFontWeight.W400, SvgFontWeight.W500, SvgFontWeight.W600, SvgFontWeight.W700, SvgFontWeight.W800, SvgFontWeight.W900 };
        internal static readonly int[] ai = { 0, 1, 2, 3, 100, 200, 300, 400, 500, 600, 700, 800, 900 };

        /// <summary>font-kerning.</summary>
        internal static readonly string[] i = { "auto", "normal", "none" };
        internal static readonly SvgFontKerning[] j = { SvgFontKerning.Auto, SvgFontKerning.Normal, SvgFontKerning.None };
        internal static readonly int[] k = { 0, 1, 2 };

        /// <summary>font-stretch.</summary>
        internal static readonly string[] l = { "normal", "ultra-condensed", "extra-condensed", "condensed", "semi-condensed", "semi-expanded", "expanded", "extra-expanded", "ultra-expanded" };
        internal static readonly SvgFontStretch[] m = { SvgFontStretch.Normal, SvgFontStretch.UltraCondensed, SvgFontStretch.ExtraCondensed, SvgFontStretch.Condensed,
            SvgFontStretch.SemiCondensed, SvgFontStretch.SemiExpanded, SvgFontStretch.Expanded, SvgFontStretch.ExtraExpanded, SvgFontStretch.UltraExpanded };
        internal static readonly int[] n = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>font-style.</summary>
        internal static readonly string[] o = { "normal", "italic", "oblique" };
        internal static readonly SvgFontStyle[] p = { SvgFontStyle.Normal, SvgFontStyle.Italic, SvgFontStyle.Oblique };
        internal static readonly int[] q = { 0, 1, 2 };

        internal static readonly string[] KEYWORDS_FONT_VARIANT_CAPS = { "normal", "small-caps", "all-small-caps", "petite-caps", "all-petite-caps", "unicase", "titling-caps" };
        internal static readonly SvgFontVariantCaps[] SVG_FONT_VARIANT_CAPS = { SvgFontVariantCaps.Normal, SvgFontVariantCaps.SmallCaps, SvgFontVariantCaps.AllSmallCaps,
            SvgFontVariantCaps.PetiteCaps, SvgFontVariantCaps.AllPetiteCaps, SvgFontVariantCaps.Unicase, SvgFontVariantCaps.TitlingCaps };

        internal static readonly string[] KEYWORDS_FONT_VARIANT_POSITION = { "normal", "sub", "super" };
        internal static readonly SvgFontVariantPosition[] SVG_FONT_VARIANT_POSITION = { SvgFontVariantPosition.Normal, SvgFontVariantPosition.Sub, SvgFontVariantPosition.Super };

        internal static readonly string[] KEYWORDS_FONT_VARIANT_LIGATURES = { "common-ligatures", "no-common-ligatures", "discretionary-ligatures", "no-discretionary-ligatures",
            "historical-ligatures", "no-historical-ligatures", "contextual", "no-contextual" };
        internal static readonly SvgFontVariantLigatures[] SVG_FONT_VARIANT_LIGATURES = { SvgFontVariantLigatures.CommonLigatures, SvgFontVariantLigatures.NoCommonLigatures,
            SvgFontVariantLigatures.DiscretionaryLigatures, SvgFontVariantLigatures.NoDiscretionaryLigatures, SvgFontVariantLigatures.HistoricalLigatures,
            SvgFontVariantLigatures.NoHistoricalLigatures, SvgFontVariantLigatures.Contextual, SvgFontVariantLigatures.NoContextual };

        internal static readonly string[] KEYWORDS_FONT_VARIANT_NUMERIC = { "lining-nums", "oldstyle-nums", "proportional-nums", "tabular-nums", "diagonal-fractions",
            "stacked-fractions", "ordinal", "slashed-zero" };
        internal static readonly SvgFontVariantNumeric[] SVG_FONT_VARIANT_NUMERIC = { SvgFontVariantNumeric.LiningNums, SvgFontVariantNumeric.OldStyleNums,
            SvgFontVariantNumeric.ProportionalNums, SvgFontVariantNumeric.TabularNums, SvgFontVariantNumeric.DiagonalFractions, SvgFontVariantNumeric.StackedFractions,
            SvgFontVariantNumeric.Ordinal, SvgFontVariantNumeric.SlashedZero };

        internal static readonly string[] KEYWORDS_FONT_VARIANT_EAST_ASIAN = { "jis78", "jis83", "jis90", "jis04", "simplified", "traditional", "full-width", "proportional-width", "ruby" };
        internal static readonly SvgFontVariantEastAsian[] SVG_FONT_VARIANT_EAST_ASIAN = { SvgFontVariantEastAsian.Jis78, SvgFontVariantEastAsian.Jis83, SvgFontVariantEastAsian.Jis90,
            SvgFontVariantEastAsian.Jis04, SvgFontVariantEastAsian.Simplified, SvgFontVariantEastAsian.Traditional, SvgFontVariantEastAsian.FullWidth,
            SvgFontVariantEastAsian.ProportionalWidth, SvgFontVariantEastAsian.Ruby };

        // text-decoration: line keywords and values (bn/bo), style keywords and values (bq/br).
        internal static readonly string[] bn = { "none", "underline", "overline", "line-through", "blink" };
        internal static readonly SvgTextDecorationLine[] bo = { SvgTextDecorationLine.None, SvgTextDecorationLine.Underline, SvgTextDecorationLine.Overline, SvgTextDecorationLine.LineThrough, SvgTextDecorationLine.Blink };
        internal static readonly string[] bq = { "solid", "double", "dotted", "dashed", "wavy" };
        internal static readonly SvgTextDecorationStyle[] br = { SvgTextDecorationStyle.Solid, SvgTextDecorationStyle.Double, SvgTextDecorationStyle.Dotted, SvgTextDecorationStyle.Dashed, SvgTextDecorationStyle.Wavy };

        /// <summary>The attribute's name without its namespace prefix (for CSS attribute selectors).</summary>
        internal string LocalName
        {
            get
            {
                var name = AttributeName;
                int colon = name.IndexOf(':');
                return colon >= 0 ? name.Substring(colon + 1) : name;
            }
        }

        /// <summary>The namespace prefix of the attribute's name (xlink, xml), or null.</summary>
        internal string Prefix
        {
            get
            {
                var name = AttributeName;
                int colon = name.IndexOf(':');
                if (colon >= 0)
                    return name.Substring(0, colon);
                var ns = Namespace;
                if (ns == "http://www.w3.org/1999/xlink")
                    return "xlink";
                if (ns == "http://www.w3.org/XML/1998/namespace")
                    return "xml";
                return null;
            }
        }

        /// <summary>The attribute's value as it is written to SVG.</summary>
        internal string Value
        {
            get
            {
                var sb = new System.Text.StringBuilder();
                using (var w = XmlWriter.Create(sb, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment, OmitXmlDeclaration = true }))
                {
                    w.WriteStartElement("a");
                    WriteTo(w, null);
                    w.WriteEndElement();
                }
                using (var r = XmlReader.Create(new System.IO.StringReader(sb.ToString()), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }))
                {
                    r.MoveToContent();
                    return r.MoveToFirstAttribute() ? r.Value : string.Empty;
                }
            }
        }

        internal static readonly string[] KEYWORDS_TEXT_ORIENTATION = { "mixed", "upright", "sideways" };
        internal static readonly SvgTextOrientation[] SVG_TEXT_ORIENTATION = { SvgTextOrientation.Mixed, SvgTextOrientation.Upright, SvgTextOrientation.Sideways };
        internal static readonly int[] TEXT_ORIENTATION_DEFAULT = { 0, 1, 2 };

        private static SvgAttribute Keywords<T>(SvgAttributeType type, string names, T[] values) where T : Enum
        {
            var ints = new int[values.Length];
            for (int x = 0; x < values.Length; x++)
                ints[x] = Convert.ToInt32(values[x]);
            return new PushButtonAppearanceRenderer<T>(type, names.Split(','), values, ints);
        }

        private static T[] All<T>() => (T[])Enum.GetValues(typeof(T));

        #endregion

        #region names and factories

        private static readonly Dictionary<SvgAttributeType, string> s_names = new Dictionary<SvgAttributeType, string>
        {
            { SvgAttributeType.ID, "id" }, { SvgAttributeType.Class, "class" }, { SvgAttributeType.Lang, "lang" }, { SvgAttributeType.XmlLang, "xml:lang" },
            { SvgAttributeType.SystemLanguage, "systemLanguage" }, { SvgAttributeType.RefX, "refX" }, { SvgAttributeType.RefY, "refY" },
            { SvgAttributeType.Visibility, "visibility" }, { SvgAttributeType.Display, "display" }, { SvgAttributeType.Opacity, "opacity" },
            { SvgAttributeType.Overflow, "overflow" }, { SvgAttributeType.Clip, "clip" }, { SvgAttributeType.Transform, "transform" },
            { SvgAttributeType.PathLength, "pathLength" }, { SvgAttributeType.TextX, "x" }, { SvgAttributeType.TextY, "y" }, { SvgAttributeType.TextDX, "dx" },
            { SvgAttributeType.TextDY, "dy" }, { SvgAttributeType.TextRotate, "rotate" }, { SvgAttributeType.CenterX, "cx" }, { SvgAttributeType.CenterY, "cy" },
            { SvgAttributeType.Radius, "r" }, { SvgAttributeType.X, "x" }, { SvgAttributeType.Y, "y" }, { SvgAttributeType.Width, "width" },
            { SvgAttributeType.Height, "height" }, { SvgAttributeType.MinWidth, "min-width" }, { SvgAttributeType.MaxWidth, "max-width" },
            { SvgAttributeType.MinHeight, "min-height" }, { SvgAttributeType.MaxHeight, "max-height" }, { SvgAttributeType.RadiusX, "rx" },
            { SvgAttributeType.RadiusY, "ry" }, { SvgAttributeType.X1, "x1" }, { SvgAttributeType.Y1, "y1" }, { SvgAttributeType.X2, "x2" },
            { SvgAttributeType.Y2, "y2" }, { SvgAttributeType.Font, "font" }, { SvgAttributeType.FontFamily, "font-family" },
            { SvgAttributeType.FontKerning, "font-kerning" }, { SvgAttributeType.FontVariantLigatures, "font-variant-ligatures" },
            { SvgAttributeType.FontVariantPosition, "font-variant-position" }, { SvgAttributeType.FontVariantCaps, "font-variant-caps" },
            { SvgAttributeType.FontVariantNumeric, "font-variant-numeric" }, { SvgAttributeType.FontVariantEastAsian, "font-variant-east-asian" },
            { SvgAttributeType.FontVariant, "font-variant" }, { SvgAttributeType.FontSize, "font-size" }, { SvgAttributeType.FontSizeAdjust, "font-size-adjust" },
            { SvgAttributeType.FontStretch, "font-stretch" }, { SvgAttributeType.FontStyle, "font-style" }, { SvgAttributeType.FontWeight, "font-weight" },
            { SvgAttributeType.TextLength, "textLength" }, { SvgAttributeType.LengthAdjust, "lengthAdjust" }, { SvgAttributeType.WordSpacing, "word-spacing" },
            { SvgAttributeType.LetterSpacing, "letter-spacing" }, { SvgAttributeType.TextPathStartOffset, "startOffset" }, { SvgAttributeType.TextPathMethod, "method" },
            { SvgAttributeType.TextPathSpacing, "spacing" }, { SvgAttributeType.TextPathSide, "side" }, { SvgAttributeType.TextAnchor, "text-anchor" },
            { SvgAttributeType.TextDirection, "direction" }, { SvgAttributeType.UnicodeBidi, "unicode-bidi" }, { SvgAttributeType.WritingMode, "writing-mode" },
            { SvgAttributeType.TextOrientation, "text-orientation" }, { SvgAttributeType.GlyphOrientationVertical, "glyph-orientation-vertical" },
            { SvgAttributeType.TextDecorationLine, "text-decoration-line" }, { SvgAttributeType.TextDecorationStyle, "text-decoration-style" },
            { SvgAttributeType.TextDecoration, "text-decoration" }, { SvgAttributeType.PreserveAspectRatio, "preserveAspectRatio" },
            { SvgAttributeType.ViewBox, "viewBox" }, { SvgAttributeType.ShapeRendering, "shape-rendering" }, { SvgAttributeType.TextRendering, "text-rendering" },
            { SvgAttributeType.ImageRendering, "image-rendering" }, { SvgAttributeType.PaintOrder, "paint-order" }, { SvgAttributeType.Color, "color" },
            { SvgAttributeType.Fill, "fill" }, { SvgAttributeType.FillRule, "fill-rule" }, { SvgAttributeType.FillOpacity, "fill-opacity" },
            { SvgAttributeType.Stroke, "stroke" }, { SvgAttributeType.StrokeOpacity, "stroke-opacity" }, { SvgAttributeType.StrokeWidth, "stroke-width" },
            { SvgAttributeType.StrokeLineCap, "stroke-linecap" }, { SvgAttributeType.StrokeLineJoin, "stroke-linejoin" },
            { SvgAttributeType.StrokeMiterLimit, "stroke-miterlimit" }, { SvgAttributeType.StrokeDashArray, "stroke-dasharray" },
            { SvgAttributeType.StrokeDashOffset, "stroke-dashoffset" }, { SvgAttributeType.MarkerUnits, "markerUnits" }, { SvgAttributeType.MarkerWidth, "markerWidth" },
            { SvgAttributeType.MarkerHeight, "markerHeight" }, { SvgAttributeType.OrientAngle, "orient" }, { SvgAttributeType.MarkerStart, "marker-start" },
            { SvgAttributeType.MarkerMid, "marker-mid" }, { SvgAttributeType.MarkerEnd, "marker-end" }, { SvgAttributeType.Marker, "marker" },
            { SvgAttributeType.GradientUnits, "gradientUnits" }, { SvgAttributeType.GradientTransform, "gradientTransform" },
            { SvgAttributeType.SpreadMethod, "spreadMethod" }, { SvgAttributeType.FocalX, "fx" }, { SvgAttributeType.FocalY, "fy" },
            { SvgAttributeType.FocalRadius, "fr" }, { SvgAttributeType.Offset, "offset" }, { SvgAttributeType.StopColor, "stop-color" },
            { SvgAttributeType.StopOpacity, "stop-opacity" }, { SvgAttributeType.PatternUnits, "patternUnits" },
            { SvgAttributeType.PatternContentUnits, "patternContentUnits" }, { SvgAttributeType.PatternTransform, "patternTransform" },
            { SvgAttributeType.ClipPath, "clip-path" }, { SvgAttributeType.ClipPathUnits, "clipPathUnits" }, { SvgAttributeType.ClipRule, "clip-rule" },
            { SvgAttributeType.XmlSpace, "xml:space" }, { SvgAttributeType.Points, "points" }, { SvgAttributeType.PathData, "d" },
            { SvgAttributeType.TextPathPath, "path" }, { SvgAttributeType.Href, "href" }, { SvgAttributeType.XLinkHref, "xlink:href" },
        };

        /// <summary>The SVG name of an attribute type ("unknown" for types without one).</summary>
        internal static string GetName(SvgAttributeType type) => s_names.TryGetValue(type, out var name) ? name : type.ToString();

        /// <summary>A new, empty attribute object of the kind that reads the given attribute type.</summary>
        internal static SvgAttribute Create(SvgAttributeType type)
        {
            switch (type)
            {
                case SvgAttributeType.ID:
                case SvgAttributeType.Class:
                case SvgAttributeType.Lang:
                case SvgAttributeType.XmlLang:
                    return new SvgStringAttribute(type, false);
                case SvgAttributeType.SystemLanguage:
                    return new SvgSystemLanguageAttribute();
                case SvgAttributeType.RefX:
                    return new SvgLengthAttribute(type, SvgUnitFlags.Width | SvgUnitFlags.Both);
                case SvgAttributeType.RefY:
                    return new SvgLengthAttribute(type, SvgUnitFlags.Height | SvgUnitFlags.Both);
                case SvgAttributeType.Width:
                case SvgAttributeType.Height:
                case SvgAttributeType.MinWidth:
                case SvgAttributeType.MaxWidth:
                case SvgAttributeType.MinHeight:
                case SvgAttributeType.MaxHeight:
                case SvgAttributeType.RadiusX:
                case SvgAttributeType.RadiusY:
                case SvgAttributeType.MarkerWidth:
                case SvgAttributeType.MarkerHeight:
                    return new SvgLengthAttribute(type, SvgUnitFlags.Auto);
                case SvgAttributeType.X:
                case SvgAttributeType.Y:
                case SvgAttributeType.X1:
                case SvgAttributeType.Y1:
                case SvgAttributeType.X2:
                case SvgAttributeType.Y2:
                case SvgAttributeType.CenterX:
                case SvgAttributeType.CenterY:
                case SvgAttributeType.Radius:
                case SvgAttributeType.FocalX:
                case SvgAttributeType.FocalY:
                case SvgAttributeType.FocalRadius:
                case SvgAttributeType.TextLength:
                case SvgAttributeType.TextPathStartOffset:
                case SvgAttributeType.StrokeWidth:
                case SvgAttributeType.StrokeDashOffset:
                    return new SvgLengthAttribute(type, SvgUnitFlags.None);
                case SvgAttributeType.FontSize:
                    return new SvgLengthAttribute(type, SvgUnitFlags.Dimension);
                case SvgAttributeType.TextX:
                case SvgAttributeType.TextY:
                case SvgAttributeType.TextDX:
                case SvgAttributeType.TextDY:
                    return new SvgLengthListAttribute(type);
                case SvgAttributeType.TextRotate:
                    return new SvgNumberListAttribute(type);
                case SvgAttributeType.PathLength:
                case SvgAttributeType.StrokeMiterLimit:
                    return new SvgNumberAttribute(type, false);
                case SvgAttributeType.FontSizeAdjust:
                    return new SvgNumberAttribute(type, true);
                case SvgAttributeType.Opacity:
                case SvgAttributeType.FillOpacity:
                case SvgAttributeType.StrokeOpacity:
                case SvgAttributeType.StopOpacity:
                    return new SvgOpacityAttribute(type);
                case SvgAttributeType.Offset:
                    return new SvgOpacityAttribute2(type);
                case SvgAttributeType.Visibility:
                    return Keywords(type, "visible,hidden,collapse", new[] { SvgVisibility.Visible, SvgVisibility.Hidden, SvgVisibility.Collapse });
                case SvgAttributeType.Display:
                    return Keywords(type, "inline,none,block,list-item,inline-block,table,inline-table,table-row-group,table-header-group,table-footer-group,table-row,table-column-group,table-column,table-cell,table-caption",
                        new[] { SvgDisplay.Inline, SvgDisplay.None, SvgDisplay.Block, SvgDisplay.ListItem, SvgDisplay.InlineBlock, SvgDisplay.Table, SvgDisplay.InlineTable,
                            SvgDisplay.TableRowGroup, SvgDisplay.TableHeaderGroup, SvgDisplay.TableFooterGroup, SvgDisplay.TableRow, SvgDisplay.TableColumnGroup,
                            SvgDisplay.TableColumn, SvgDisplay.TableCell, SvgDisplay.TableCaption });
                case SvgAttributeType.Overflow:
                    return Keywords(type, "visible,hidden,scroll,auto", new[] { SvgOverflow.Visible, SvgOverflow.Hidden, SvgOverflow.Scroll, SvgOverflow.Auto });
                case SvgAttributeType.Clip:
                    return new SvgClipAttribute(type);
                case SvgAttributeType.Transform:
                case SvgAttributeType.GradientTransform:
                case SvgAttributeType.PatternTransform:
                    return new SvgTransformListAttribute(type);
                case SvgAttributeType.Font:
                    return new SvgFontAttribute();
                case SvgAttributeType.FontFamily:
                    return new SvgFontFamilyAttribute();
                case SvgAttributeType.FontKerning:
                    return new PushButtonAppearanceRenderer<SvgFontKerning>(type, i, j, k);
                case SvgAttributeType.FontStretch:
                    return new PushButtonAppearanceRenderer<SvgFontStretch>(type, l, m, n);
                case SvgAttributeType.FontStyle:
                    return new PushButtonAppearanceRenderer<SvgFontStyle>(type, o, p, q);
                case SvgAttributeType.FontWeight:
                    return new PushButtonAppearanceRenderer<SvgFontWeight>(type, ag, ah, ai);
                case SvgAttributeType.FontVariant:
                    return new SvgFontVariantAttribute();
                case SvgAttributeType.FontVariantLigatures:
                    return new SvgFontVariantLigaturesAttribute();
                case SvgAttributeType.FontVariantPosition:
                    return new SvgFontVariantPositionAttribute();
                case SvgAttributeType.FontVariantCaps:
                    return new SvgFontVariantCapsAttribute();
                case SvgAttributeType.FontVariantNumeric:
                    return new SvgFontVariantNumericAttribute();
                case SvgAttributeType.FontVariantEastAsian:
                    return new SvgFontVariantEastAsianAttribute();
                case SvgAttributeType.LengthAdjust:
                    return Keywords(type, "spacing,spacingAndGlyphs", All<SvgLengthAdjust>());
                case SvgAttributeType.WordSpacing:
                case SvgAttributeType.LetterSpacing:
                    return new SvgSpacingAttribute(type);
                case SvgAttributeType.TextPathMethod:
                    return Keywords(type, "align,stretch", All<SvgTextPathMethod>());
                case SvgAttributeType.TextPathSpacing:
                    return Keywords(type, "exact,auto", All<SvgTextPathSpacing>());
                case SvgAttributeType.TextPathSide:
                    return Keywords(type, "left,right", All<SvgTextPathSide>());
                case SvgAttributeType.TextAnchor:
                    return Keywords(type, "start,middle,end", All<SvgTextAnchor>());
                case SvgAttributeType.TextDirection:
                    return Keywords(type, "ltr,rtl", All<SvgTextDirection>());
                case SvgAttributeType.UnicodeBidi:
                    return Keywords(type, "normal,embed,isolate,bidi-override,isolate-override,plaintext", All<SvgUnicodeBidi>());
                case SvgAttributeType.WritingMode:
                    return Keywords(type, "horizontal-tb,vertical-rl,vertical-lr", All<SvgWritingMode>());
                case SvgAttributeType.TextOrientation:
                    return new PushButtonAppearanceRenderer<SvgTextOrientation>(type, KEYWORDS_TEXT_ORIENTATION, SVG_TEXT_ORIENTATION, TEXT_ORIENTATION_DEFAULT);
                case SvgAttributeType.GlyphOrientationVertical:
                    return new SvgGlyphOrientationVerticalAttribute();
                case SvgAttributeType.TextDecorationLine:
                    return new SvgTextDecorationLineAttribute();
                case SvgAttributeType.TextDecorationStyle:
                    return new SvgTextDecorationStyleAttribute();
                case SvgAttributeType.TextDecoration:
                    return new SvgTextDecorationAttribute();
                case SvgAttributeType.PreserveAspectRatio:
                    return new SvgPreserveAspectRatioAttribute(type);
                case SvgAttributeType.ViewBox:
                    return new SvgViewBoxAttribute(type);
                case SvgAttributeType.ShapeRendering:
                    return Keywords(type, "auto,optimizeSpeed,crispEdges,geometricPrecision", All<SvgShapeRendering>());
                case SvgAttributeType.TextRendering:
                    return Keywords(type, "auto,optimizeSpeed,optimizeLegibility,geometricPrecision", All<SvgTextRendering>());
                case SvgAttributeType.ImageRendering:
                    return Keywords(type, "auto,optimizeQuality,optimizeSpeed", All<SvgImageRendering>());
                case SvgAttributeType.PaintOrder:
                    return new SvgPaintOrderAttribute(type);
                case SvgAttributeType.Color:
                case SvgAttributeType.StopColor:
                    return new SvgColorAttribute(type);
                case SvgAttributeType.Fill:
                case SvgAttributeType.Stroke:
                    return new SvgPaintAttribute(type);
                case SvgAttributeType.FillRule:
                case SvgAttributeType.ClipRule:
                    return Keywords(type, "nonzero,evenodd", All<SvgFillRule>());
                case SvgAttributeType.StrokeLineCap:
                    return Keywords(type, "butt,round,square", All<SvgStrokeLineCap>());
                case SvgAttributeType.StrokeLineJoin:
                    return Keywords(type, "miter,miter-clip,round,bevel,arcs", All<SvgStrokeLineJoin>());
                case SvgAttributeType.StrokeDashArray:
                    return new SvgDashArrayAttribute(type);
                case SvgAttributeType.MarkerUnits:
                    return Keywords(type, "strokeWidth,userSpaceOnUse", new[] { SvgMarkerUnits.StrokeWidth, SvgMarkerUnits.UserSpaceOnUse });
                case SvgAttributeType.OrientAngle:
                    return new SvgAngleAttribute(type, SvgUnitFlags.AllowAutoOrAutoReverse);
                case SvgAttributeType.MarkerStart:
                case SvgAttributeType.MarkerMid:
                case SvgAttributeType.MarkerEnd:
                case SvgAttributeType.Marker:
                case SvgAttributeType.ClipPath:
                    return new SvgReferenceAttribute(type, false);
                case SvgAttributeType.Href:
                case SvgAttributeType.XLinkHref:
                    return new SvgReferenceAttribute(type, true);
                case SvgAttributeType.ClipPathUnits:
                case SvgAttributeType.PatternContentUnits:
                    return Keywords(type, "userSpaceOnUse,objectBoundingBox", All<SvgUnitType>());
                case SvgAttributeType.GradientUnits:
                case SvgAttributeType.PatternUnits:
                    return Keywords(type, "objectBoundingBox,userSpaceOnUse", new[] { SvgUnitType.ObjectBoundingBox, SvgUnitType.UserSpaceOnUse });
                case SvgAttributeType.SpreadMethod:
                    return Keywords(type, "pad,reflect,repeat", All<SvgSpreadMethod>());
                case SvgAttributeType.XmlSpace:
                    return Keywords(type, "default,preserve", All<SvgXmlSpace>());
                case SvgAttributeType.Points:
                    return new SvgPointListAttribute(type);
                case SvgAttributeType.PathData:
                case SvgAttributeType.TextPathPath:
                    return new SvgPathAttribute(type);
                default:
                    return new SvgStringAttribute(type, true);
            }
        }

        #endregion

        public override string ToString() => AttributeName;
    }
}
