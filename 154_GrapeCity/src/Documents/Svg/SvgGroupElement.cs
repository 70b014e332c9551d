/*
 * Represents the SVG g element, a group container with no attributes beyond the common
 * graphics-element set. Reading, writing and cloning all go through one factory table built once
 * for the type.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Documents.Svg
{
  internal class SvgGroupElement : SvgGraphicsElement
  {
    private static readonly Dictionary<string, Func<SvgAttribute>> g_attrFactories;

    public const string SvgName = "g";

    /// <summary>
    /// Runs once per type before first use, so every group instance shares the same table.
    /// </summary>
    static SvgGroupElement()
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
      return CloneTo(new SvgGroupElement());
    }

    public SvgGroupElement()
      : base(SvgElementType.Group)
    {
    }

    public override string ElementName => SvgName;

    internal static new Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      return SvgGraphicsElement.CreateAttributes();
    }
  }
}
