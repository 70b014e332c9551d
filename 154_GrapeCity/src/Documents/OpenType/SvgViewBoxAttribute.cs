/*
 * Wraps an SvgViewBox value. Parse keeps the result of SvgViewBox.Parse when it is not null, adds
 * the attribute through SvgAttribute.c and returns true. Otherwise it returns false and changes
 * nothing. WriteValue emits the value's ToString as the attribute text. Clone copies the value
 * into a new instance with the same attribute type.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgViewBoxAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private GrapeCity.Documents.Svg.SvgViewBox viewBox;

  internal SvgViewBoxAttribute(GrapeCity.Documents.Svg.SvgAttributeType attributeType)
    : base(attributeType)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgViewBoxAttribute(this.AttributeType)
  {
    viewBox = this.viewBox
  };

  public GrapeCity.Documents.Svg.SvgViewBox ViewBox
  {
    get => this.viewBox;
    internal set => this.viewBox = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    GrapeCity.Documents.Svg.SvgViewBox? nullable = GrapeCity.Documents.Svg.SvgViewBox.Parse(value);
    if (nullable.HasValue)
    {
      this.viewBox = nullable.Value;
      GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
      return true;
    }
    return false;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    writer.WriteStartAttribute(null, this.AttributeName, null);
    writer.WriteString(this.viewBox.ToString());
    writer.WriteEndAttribute();
  }
}
