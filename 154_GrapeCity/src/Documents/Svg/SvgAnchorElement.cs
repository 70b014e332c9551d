/*
 * Represents an SVG anchor element. Reading, writing and cloning all use one factory table, built
 * once per type, that extends the graphics-element table with href and xlink:href. The Href
 * property treats those two attributes as a single reference: it reads href first and falls back
 * to xlink:href.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  internal class SvgAnchorElement : SvgGraphicsElement
  {
    /// <summary>
    /// Attribute factories keyed by name. The static constructor fills this table once, and every
    /// instance shares it for reading and writing.
    /// </summary>
    private static readonly Dictionary<string, Func<SvgAttribute>> g_attrFactories;

    public const string SvgName = "a";

    static SvgAnchorElement()
    {
      g_attrFactories = CreateAttributes();
    }

    internal override void ReadAttributes(XmlReader reader, GcSvgDocument doc)
    {
      ReadAttributes(reader, doc, g_attrFactories);
    }

    internal override void WriteAttributes()
    {
      WriteAttributes(g_attrFactories);
    }

    internal override SvgElement Clone()
    {
      return CloneTo(new SvgAnchorElement());
    }

    public SvgAnchorElement()
      : base(SvgElementType.Anchor)
    {
    }

    public override string ElementName => SvgName;

    internal static new Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      var attrFactories = SvgGraphicsElement.CreateAttributes();
      SetAttr(attrFactories, SvgAttributeType.Href);
      SetAttr(attrFactories, SvgAttributeType.XLinkHref);

      return attrFactories;
    }

    public SvgReference Href
    {
      // Example: an element read with only xlink:href has no href attribute, so this getter
      // returns the xlink:href reference. With neither attribute present, it returns null.
      get
      {
        var value = GetAttr(SvgAttributeType.Href) as SvgReferenceAttribute;
        if (value == null)
        {
          var value1 = GetAttr(SvgAttributeType.XLinkHref) as SvgReferenceAttribute;
          return value1?.Reference;
        }
        return value.Reference;
      }
      set
      {
        if (value == null)
        {
          ClearAttr(SvgAttributeType.Href);
          ClearAttr(SvgAttributeType.XLinkHref);
        }
        else
        {
          // If href (or else xlink:href) already exists, it is updated in place so the document
          // keeps the attribute it was read with. Otherwise href is created. Null clears both
          // attributes.
          var value1 = (GetAttr(SvgAttributeType.Href) ?? GetAttr(SvgAttributeType.XLinkHref)) as SvgReferenceAttribute;
          if (value1 == null)
          {
            var attr = CreateAttr(SvgAttributeType.Href) as SvgReferenceAttribute;
            attr.Reference = value;
          }
          else
            value1.Reference = value;
        }

        // Called on both the clearing and the updating path, so every assignment to Href is
        // reported.
        NotifyChange();
      }
    }
  }
}
