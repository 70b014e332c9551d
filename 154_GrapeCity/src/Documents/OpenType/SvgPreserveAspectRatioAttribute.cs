/*
 * Wraps an SvgPreserveAspectRatio value parsed by SvgPreserveAspectRatio.Parse and written back
 * with its ToString. When that Parse returns null, this method returns false, and the attribute is
 * neither changed nor added through SvgAttribute.c. Otherwise the value is stored and the
 * attribute added. Clone copies the stored value into a new instance of the same attribute type.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgPreserveAspectRatioAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private GrapeCity.Documents.Svg.SvgPreserveAspectRatio aspectRatio;

  internal SvgPreserveAspectRatioAttribute(GrapeCity.Documents.Svg.SvgAttributeType attributeType)
    : base(attributeType)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgPreserveAspectRatioAttribute(this.AttributeType)
  {
    aspectRatio = this.aspectRatio
  };

  public GrapeCity.Documents.Svg.SvgPreserveAspectRatio AspectRatio
  {
    get => this.aspectRatio;
    internal set => this.aspectRatio = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    GrapeCity.Documents.Svg.SvgPreserveAspectRatio? nullable = GrapeCity.Documents.Svg.SvgPreserveAspectRatio.Parse(value);
    // Failure is signalled only by the null result; nothing here throws.
    if (nullable.HasValue)
    {
      this.aspectRatio = nullable.Value;
      GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
      return true;
    }
    return false;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    writer.WriteAttributeString(this.AttributeName, this.aspectRatio.ToString());
  }
}
