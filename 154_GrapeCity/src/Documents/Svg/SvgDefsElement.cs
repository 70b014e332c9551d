/*
 * Represents the SVG defs container. It uses the plain graphics-element attribute table and clones
 * like the other elements, but it reports itself as not renderable and draws nothing of its own.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  internal class SvgDefsElement : SvgGraphicsElement
  {
    private static readonly Dictionary<string, Func<SvgAttribute>> g_attrFactories;

    public const string SvgName = "defs";

    static SvgDefsElement()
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
      return CloneTo(new SvgDefsElement());
    }

    public SvgDefsElement()
      : base(SvgElementType.Defs)
    {
    }

    public override string ElementName => SvgName;

    internal static new Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      return SvgGraphicsElement.CreateAttributes();
    }

    /// <summary>
    /// Always false, so the contents of defs are not drawn where the element stands.
    /// </summary>
    internal override bool IsRenderable()
    {
      return false;
    }

    /// <summary>
    /// Left empty on purpose: with rendering declined, this element has nothing of its own to draw.
    /// </summary>
    internal override void RenderContent(SvgRenderContext2 c)
    {
      // ignore
    }
  }
}
