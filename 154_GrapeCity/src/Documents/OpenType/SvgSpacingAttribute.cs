/*
 * Wraps an SvgSpacing value. Parse keeps the result of SvgSpacing.Parse when it is not null, adds
 * the attribute through SvgAttribute.c and returns true. Otherwise it returns false and changes
 * nothing. WriteValue emits the value's ToString as the attribute text. Clone copies the value
 * into a new instance with the same attribute type.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgSpacingAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private GrapeCity.Documents.Svg.SvgSpacing spacing;

  internal SvgSpacingAttribute(GrapeCity.Documents.Svg.SvgAttributeType attributeType)
    : base(attributeType)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgSpacingAttribute(this.AttributeType)
  {
    spacing = this.spacing
  };

  public GrapeCity.Documents.Svg.SvgSpacing Spacing
  {
    get => this.spacing;
    internal set => this.spacing = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    GrapeCity.Documents.Svg.SvgSpacing? nullable = GrapeCity.Documents.Svg.SvgSpacing.Parse(value);
    if (nullable.HasValue)
    {
      this.Spacing = nullable.Value;
      GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
      return true;
    }
    return false;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    writer.WriteStartAttribute(null, this.AttributeName, null);
    writer.WriteString(this.spacing.ToString());
    writer.WriteEndAttribute();
  }
}
