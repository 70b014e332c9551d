/*
 * Holds an SvgReference parsed with a multiType flag that is fixed at construction and carried
 * into clones. Parse passes the flag to SvgReference.Parse and keeps a non-null result; a null
 * result returns false. WriteValue writes the reference text after this.d(writer) and closes it
 * with WriteEndAttribute.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgReferenceAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private GrapeCity.Documents.Svg.SvgReference reference;
  /// <summary>
  /// This flag also controls output: when it is set, any reference whose ReferenceType is not None
  /// is wrapped as url(...).
  /// </summary>
  private readonly bool multiType;

  internal SvgReferenceAttribute(GrapeCity.Documents.Svg.SvgAttributeType attributeType, bool multiType)
    : base(attributeType)
  {
    this.multiType = multiType;
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgReferenceAttribute(this.AttributeType, this.multiType)
  {
    reference = this.reference
  };

  public GrapeCity.Documents.Svg.SvgReference Reference
  {
    get => this.reference;
    internal set => this.reference = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    GrapeCity.Documents.Svg.SvgReference svgReference = GrapeCity.Documents.Svg.SvgReference.Parse(value, this.multiType);
    if (svgReference != null)
    {
      this.reference = svgReference;
      GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
      return true;
    }
    return false;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    this.d(writer);
    string str = this.reference.ToString();
    // With multiType false, or a reference type of None, the text is written bare. Otherwise "#a"
    // is written as "url(#a)".
    if (!this.multiType || this.reference.ReferenceType == GrapeCity.Documents.Svg.SvgReferenceType.None)
    {
      writer.WriteString(str);
    }
    else
    {
      writer.WriteString("url(");
      writer.WriteString(str);
      writer.WriteString(")");
    }
    writer.WriteEndAttribute();
  }
}
