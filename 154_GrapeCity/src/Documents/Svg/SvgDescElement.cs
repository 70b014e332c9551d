/*
 * Models the SVG desc element, whose attribute table is only the base set from RegisterAttributes.
 * The table is built once in the static constructor, handed to Read when parsing and to FinishRead
 * on Reset. Clone copies state into a new desc element.
 */
namespace GrapeCity.Documents.Svg
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  // ReSharper disable InconsistentNaming
  internal class SvgDescElement : SvgElement
  {
    private static readonly Dictionary<string, Func<SvgAttribute>> _attributeRegisterySvg;

    public const string SvgName = "desc";

    static SvgDescElement()
    {
      _attributeRegisterySvg = CreateAttributeFactories();
    }
    internal override void ReadFrom(XmlReader reader, GcSvgDocument doc)
    {
      Read(reader, doc, _attributeRegisterySvg);
    }

    internal override void Reset()
    {
      FinishRead(_attributeRegisterySvg);
    }

    internal override SvgElement Clone()
    {
      return (SvgDescElement)Clone(new SvgDescElement());
    }

    public SvgDescElement() : base(SvgElementType.Desc)
    {
    }

    public override string ElementName => SvgName;

    internal static Dictionary<string, Func<SvgAttribute>> CreateAttributeFactories()
    {
      // No desc-specific attributes are added, so only the shared base attributes are recognized.
      var registeredAttributes = SvgElement.RegisterAttributes();
      // no more attributes
      return registeredAttributes;
    }
  }
  // ReSharper restore InconsistentNaming
}
