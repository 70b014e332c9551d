/*
 * Defines the SVG textPath element, an abstract base for text elements positioned by x, y, dx, dy
 * and rotate lists, and the tspan element built on that base. Each concrete class builds its
 * known-attribute table once in a static constructor by extending its base class's table. It
 * passes that table to ReadAttributesInternal when reading and to ClearAttributes when writing.
 * Public properties map typed values onto attribute nodes: assigning null removes the node, any
 * other value creates or reuses the node and stores the value, and every setter ends with
 * Invalidate. Internal getters fall back to a fixed default when the node is absent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
    // https://www.w3.org/TR/SVG11/text.html#TextPathElement
    internal class SvgTextPathElement : SvgTextContentElement
    {
        /// <summary>
        /// Table keyed by string, mapping to a factory for the matching attribute node. It is
        /// filled once and shared by every textPath instance.
        /// </summary>
        private static readonly Dictionary<string, Func<SvgAttribute>> s_knownAttribs;

        public const string SvgName = "textPath";

        /// <summary>
        /// Static constructors run before the type is first used, so the table is complete before
        /// any ReadAttributes or WriteAttributes call reads it.
        /// </summary>
        static SvgTextPathElement()
        {
            s_knownAttribs = CreateAttributes();
        }

        /// <summary>
        /// Only keys present in this element's table are handed to the shared reader as known
        /// attributes.
        /// </summary>
        internal override void ReadAttributes(XmlReader reader, GcSvgDocument doc)
        {
            base.ReadAttributesInternal(reader, doc, s_knownAttribs);
        }

        /// <summary>
        /// Hands the same table to ClearAttributes so writing sees the same set of keys as reading.
        /// </summary>
        internal override void WriteAttributes()
        {
            base.ClearAttributes(s_knownAttribs);
        }

        /// <summary>
        /// A fresh instance of this exact type is supplied so that CloneSvgElement yields a
        /// textPath rather than a base-class element.
        /// </summary>
        internal override SvgElement CloneElement()
        {
            return CloneSvgElement(new SvgTextPathElement());
        }

        public SvgTextPathElement()
            : base(SvgElementType.TextPath)
        {
        }

        public override string ElementName => SvgName;

        /// <summary>
        /// Hides the base CreateAttributes with new. It starts from the text-content table and adds
        /// the textPath-specific keys. Both href and xlink:href are registered so that either
        /// spelling in the markup is recognised.
        /// </summary>
        internal new static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
        {
            var knownAttribs = SvgTextContentElement.CreateAttributes();
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextPathStartOffset);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextPathMethod);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextPathSpacing);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextPathSide);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextPathPath);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.Href);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.XLinkHref);
            return knownAttribs;
        }

        /// <summary>
        /// Returns null when the attribute is absent. The getter uses a direct cast, so a node of
        /// another type would throw InvalidCastException.
        /// </summary>
        public SvgLength? StartOffset
        {
            get
            {
                return ((SvgLengthAttribute)GetAttributeNode(SvgAttributeType.TextPathStartOffset))?.Length;
            }
            set
            {
                // Null clears the attribute entirely rather than storing a zero length.
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextPathStartOffset);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextPathStartOffset);
                    ((SvgLengthAttribute)attr).Length = value.Value;
                }
                // Runs on both branches, so a removal also invalidates the element.
                Invalidate();
            }
        }

        /// <summary>
        /// Reads the start offset through a pattern test instead of a cast. It returns
        /// SvgLength.Zero when the node is missing or is not an SvgLengthAttribute, so callers
        /// always receive a usable length.
        /// </summary>
        internal new SvgLength GetLengthAdjustValue()
        {
            var attr = GetAttributeNode(SvgAttributeType.TextPathStartOffset);
            if(attr is SvgLengthAttribute b)
                return b.Length;
            return SvgLength.Zero;
        }

        /// <summary>
        /// The value is held in a PushButtonAppearanceRenderer&lt;SvgTextPathMethod&gt; node. Null
        /// means the attribute is not set.
        /// </summary>
        public SvgTextPathMethod? Method
        {
            get
            {
                return ((PushButtonAppearanceRenderer<SvgTextPathMethod>)GetAttributeNode(SvgAttributeType.TextPathMethod))?.Value;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextPathMethod);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextPathMethod);
                    ((PushButtonAppearanceRenderer<SvgTextPathMethod>)attr).Value = value.Value;
                }
                // Invalidate is called even when the value is removed.
                Invalidate();
            }
        }

        /// <summary>
        /// Returns the stored method value, or SvgTextPathMethod.Align when the node is absent or
        /// of another type.
        /// </summary>
        internal new SvgTextPathMethod GetUnicodeBidiValue()
        {
            var attr = GetAttributeNode(SvgAttributeType.TextPathMethod);
            if(attr is PushButtonAppearanceRenderer<SvgTextPathMethod> x)
                return x.Value;
            return SvgTextPathMethod.Align;
        }

        /// <summary>
        /// Same null-removes, otherwise create-or-reuse pattern as Method, but typed for spacing.
        /// </summary>
        public SvgTextPathSpacing? Spacing
        {
            get
            {
                return ((PushButtonAppearanceRenderer<SvgTextPathSpacing>)GetAttributeNode(SvgAttributeType.TextPathSpacing))?.Value;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextPathSpacing);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextPathSpacing);
                    ((PushButtonAppearanceRenderer<SvgTextPathSpacing>)attr).Value = value.Value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Defaults to SvgTextPathSpacing.Exact when no spacing node of the expected type exists.
        /// </summary>
        internal SvgTextPathSpacing GetSpacing()
        {
            var attr = GetAttributeNode(SvgAttributeType.TextPathSpacing);
            if (attr is PushButtonAppearanceRenderer<SvgTextPathSpacing> x)
                return x.Value;
            return SvgTextPathSpacing.Exact;
        }

        /// <summary>
        /// A nullable side; null removes the attribute.
        /// </summary>
        public SvgTextPathSide? Side
        {
            get
            {
                return ((PushButtonAppearanceRenderer<SvgTextPathSide>)GetAttributeNode(SvgAttributeType.TextPathSide))?.Value;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextPathSide);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextPathSide);
                    ((PushButtonAppearanceRenderer<SvgTextPathSide>)attr).Value = value.Value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Defaults to SvgTextPathSide.Left when the attribute is missing.
        /// </summary>
        internal SvgTextPathSide GetSide()
        {
            var attr = GetAttributeNode(SvgAttributeType.TextPathSide);
            if (attr is PushButtonAppearanceRenderer<SvgTextPathSide> x)
                return x.Value;
            return SvgTextPathSide.Left;
        }

        /// <summary>
        /// SvgPathData is a reference type, so null doubles as "not set" without a nullable
        /// wrapper. The setter stores the given object itself.
        /// </summary>
        public SvgPathData Path
        {
            get
            {
                return ((SvgPathAttribute)GetAttributeNode(SvgAttributeType.TextPathPath))?.PathData;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextPathPath);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextPathPath);
                    ((SvgPathAttribute)attr).PathData = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Plain href wins. xlink:href is consulted only when no href node exists, so if both are
        /// present the xlink value is ignored.
        /// </summary>
        public SvgReference Href
        {
            get
            {
                var attr = GetAttributeNode(SvgAttributeType.Href);
                if (attr == null)
                {
                    var xlinkAttr = GetAttributeNode(SvgAttributeType.XLinkHref);
                    return ((SvgReferenceAttribute)xlinkAttr)?.Reference;
                }
                return ((SvgReferenceAttribute)attr)?.Reference;
            }
            set
            {
                if (value == null)
                {
                    // Clearing removes both spellings; otherwise the getter would fall back to a
                    // leftover xlink:href.
                    RemoveAttribute(SvgAttributeType.Href);
                    RemoveAttribute(SvgAttributeType.XLinkHref);
                }
                else
                {
                    // An existing href (or else xlink:href) is updated in place rather than adding
                    // a plain href beside it, so the element never ends up carrying both forms
                    // from this setter.
                    var attr = GetAttributeNode(SvgAttributeType.Href) ?? GetAttributeNode(SvgAttributeType.XLinkHref);
                    // A plain href node is created only when neither form exists. For example, an
                    // element read with only xlink:href keeps that attribute and gets its
                    // reference replaced.
                    if (attr == null)
                    {
                        attr = SetOrCreateAttributeNode(SvgAttributeType.Href);
                        ((SvgReferenceAttribute)attr).Reference = value;
                    }
                    else
                    {
                        ((SvgReferenceAttribute)attr).Reference = value;
                    }
                }
                Invalidate();
            }
        }
    }

    // https://www.w3.org/TR/SVG11/text.html#TextElement
    internal abstract class SvgTextPositioningElement : SvgTextContentElement
    {
        /// <summary>
        /// Protected because the class is abstract. Subclasses pass their own element type, for
        /// example SvgElementType.TSpan.
        /// </summary>
        protected SvgTextPositioningElement(SvgElementType elementType)
            : base(elementType)
        {
        }

        /// <summary>
        /// This class keeps no static table of its own. Concrete subclasses call this method to get
        /// the text-content keys plus the five positioning keys.
        /// </summary>
        internal new static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
        {
            var knownAttribs = SvgTextContentElement.CreateAttributes();
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextX);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextY);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextDX);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextDY);
            SvgElement.AddAttribute(knownAttribs, SvgAttributeType.TextRotate);
            return knownAttribs;
        }

        /// <summary>
        /// Returns null when x is not set. The setter stores the given list on the node.
        /// </summary>
        public List<SvgLength> X
        {
            get
            {
                return ((SvgLengthListAttribute)GetAttributeNode(SvgAttributeType.TextX))?.Lengths;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextX);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextX);
                    ((SvgLengthListAttribute)attr).Lengths = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Same pattern as X, for the y list.
        /// </summary>
        public List<SvgLength> Y
        {
            get
            {
                return ((SvgLengthListAttribute)GetAttributeNode(SvgAttributeType.TextY))?.Lengths;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextY);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextY);
                    ((SvgLengthListAttribute)attr).Lengths = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Same pattern as X, for the dx list.
        /// </summary>
        public List<SvgLength> DX
        {
            get
            {
                return ((SvgLengthListAttribute)GetAttributeNode(SvgAttributeType.TextDX))?.Lengths;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextDX);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextDX);
                    ((SvgLengthListAttribute)attr).Lengths = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Same pattern as X, for the dy list.
        /// </summary>
        public List<SvgLength> DY
        {
            get
            {
                return ((SvgLengthListAttribute)GetAttributeNode(SvgAttributeType.TextDY))?.Lengths;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextDY);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextDY);
                    ((SvgLengthListAttribute)attr).Lengths = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Rotation values are plain floats held in an SvgNumberListAttribute rather than lengths.
        /// </summary>
        public List<float> Rotate
        {
            get
            {
                return ((SvgNumberListAttribute)GetAttributeNode(SvgAttributeType.TextRotate))?.Numbers;
            }
            set
            {
                if (value == null)
                {
                    RemoveAttribute(SvgAttributeType.TextRotate);
                }
                else
                {
                    var attr = SetOrCreateAttributeNode(SvgAttributeType.TextRotate);
                    ((SvgNumberListAttribute)attr).Numbers = value;
                }
                Invalidate();
            }
        }
    }

    // https://www.w3.org/TR/SVG11/text.html#TSpanElement
    internal class SvgTSpanElement : SvgTextPositioningElement
    {
        /// <summary>
        /// Table for tspan, built from the positioning keys with nothing added.
        /// </summary>
        private static readonly Dictionary<string, Func<SvgAttribute>> s_knownAttribs;

        public const string SvgName = "tspan";

        /// <summary>
        /// Builds the table before first use, as the textPath constructor does.
        /// </summary>
        static SvgTSpanElement()
        {
            s_knownAttribs = CreateAttributes();
        }

        internal override void ReadAttributes(XmlReader reader, GcSvgDocument doc)
        {
            base.ReadAttributesInternal(reader, doc, s_knownAttribs);
        }

        internal override void WriteAttributes()
        {
            base.ClearAttributes(s_knownAttribs);
        }

        /// <summary>
        /// Clones into a new SvgTSpanElement so the copy keeps the tspan type.
        /// </summary>
        internal override SvgElement CloneElement()
        {
            return CloneSvgElement(new SvgTSpanElement());
        }

        public SvgTSpanElement()
            : base(SvgElementType.TSpan)
        {
        }

        public override string ElementName => SvgName;
        /// <summary>
        /// Hides the base method but only forwards to it, so tspan recognises exactly the
        /// text-content and positioning attributes.
        /// </summary>
        internal new static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
        {
            return SvgTextPositioningElement.CreateAttributes();
        }
    }
}
