/*
 * Parses an SVG coordinate list into SvgPoint values and writes them back separated by spaces.
 * Tokens from SvgParsing.l are taken in x, y order and converted with SvgLength.g. An odd token
 * count throws, and so does any token that yields null or whose d() returns false. Clone gives the
 * copy the same List instance, so edits through either Points property show in both.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgPointListAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private List<GrapeCity.Documents.Svg.SvgPoint> points;

  internal SvgPointListAttribute(GrapeCity.Documents.Svg.SvgAttributeType attributeType)
    : base(attributeType)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgPointListAttribute(this.AttributeType)
  {
    points = this.points
  };

  public List<GrapeCity.Documents.Svg.SvgPoint> Points
  {
    get => this.points;
    internal set => this.points = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    string[] parts = SvgParsing.l(value);
    int length = parts.Length;
    // Tokens pair up as x, y: six tokens give three points, and five tokens throw.
    if ((length & 1) != 0)
      throw GrapeCity.Documents.Svg.SvgException.OddCoordinateCount(this.AttributeType);
    // The capacity is half the token count, one entry per pair.
    List<GrapeCity.Documents.Svg.SvgPoint> pointList = new List<GrapeCity.Documents.Svg.SvgPoint>(length >> 1);
    for (int index = 0; index < length; index += 2)
    {
      GrapeCity.Documents.Svg.SvgLength? x = GrapeCity.Documents.Svg.SvgLength.g(parts[index]);
      GrapeCity.Documents.Svg.SvgLength? y = GrapeCity.Documents.Svg.SvgLength.g(parts[index + 1]);
      if (!x.HasValue || !y.HasValue || !x.Value.d() || !y.Value.d())
        throw GrapeCity.Documents.Svg.SvgException.ParseValue(value, "SvgPointListAttribute");
      pointList.Add(new GrapeCity.Documents.Svg.SvgPoint(x.Value, y.Value));
    }
    // points is replaced only after every pair has converted, so a throw keeps the previous list.
    this.points = pointList;
    GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
    return true;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    List<GrapeCity.Documents.Svg.SvgPoint> svgPointList = this.points;
    int count = svgPointList.Count;
    // An empty list writes no attribute at all.
    if (count <= 0)
      return;
    writer.WriteStartAttribute(null, this.AttributeName, null);
    writer.WriteString(svgPointList[0].ToString());
    for (int index = 1; index < count; ++index)
    {
      writer.WriteString(" ");
      writer.WriteString(svgPointList[index].ToString());
    }
    writer.WriteEndAttribute();
  }
}
