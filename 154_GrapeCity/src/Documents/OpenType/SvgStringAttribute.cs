/*
 * Stores attribute text exactly as given, without trimming, and writes it back after
 * this.d(writer), closing with WriteEndAttribute. The allowEmpty flag, set at construction and
 * kept by Clone, decides whether an empty string is accepted.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgStringAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private string text;
  private readonly bool allowEmpty;

  internal SvgStringAttribute(GrapeCity.Documents.Svg.SvgAttributeType attributeType, bool allowEmpty)
    : base(attributeType)
  {
    this.allowEmpty = allowEmpty;
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgStringAttribute(this.AttributeType, this.allowEmpty)
  {
    text = this.text
  };

  public string Text
  {
    get => this.text;
    internal set => this.text = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    // Only a zero-length string is refused. Whitespace-only text is still stored when allowEmpty
    // is false.
    if (!this.allowEmpty && value.Length <= 0)
      return false;
    this.text = value;
    GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
    return true;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    this.d(writer);
    writer.WriteString(this.text);
    writer.WriteEndAttribute();
  }
}
