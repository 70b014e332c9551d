/*
 * Parses an SVG transform list such as "translate(10 20) scale(2)" into SvgTransform objects and
 * writes back the non-identity ones. Parse finds each '(' and the next ')', and passes the text
 * between them to the transform's ParseArgs. It reads the transform name from the text between the
 * previous ')' and that '('. Names are matched case-sensitively against six transform kinds, and
 * unknown names or a missing ')' throw. Clone gives the copy the same list instance.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgTransformListAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private List<GrapeCity.Documents.Svg.SvgTransform> transforms;

  internal SvgTransformListAttribute(GrapeCity.Documents.Svg.SvgAttributeType attributeType)
    : base(attributeType)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgTransformListAttribute(this.AttributeType)
  {
    transforms = this.transforms
  };

  public List<GrapeCity.Documents.Svg.SvgTransform> Transforms
  {
    get => this.transforms;
    internal set => this.transforms = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    List<GrapeCity.Documents.Svg.SvgTransform> svgTransformList = new List<GrapeCity.Documents.Svg.SvgTransform>();
    int length = value.Length;
    // nameEnd first holds the index of '('. Text with no '(' at all yields an empty list and still
    // returns true.
    int nameEnd = value.IndexOf('(', 0, length);
    int nameStart = 0;
    while (nameEnd >= 0)
    {
      ++nameEnd;
      // Arguments run up to the first ')' after the '(', and a missing ')' throws. Text after the
      // last ')' with no further '(' is ignored.
      int close = value.IndexOf(')', nameEnd, length - nameEnd);
      if (close < 0)
        throw GrapeCity.Documents.Svg.SvgException.ParseValue(value, "SvgTransformAttribute");
      string args = value.Substring(nameEnd, close - nameEnd);
      // Stepping back two from the first argument character puts nameEnd on the character just
      // before '('. For "translate(10 20)", the '(' is at index 9 and args is "10 20". nameEnd
      // lands on 8, giving the key "translate" from index 0 through 8.
      nameEnd -= 2;
      // Between the previous ')' and the '(', characters for which SvgParsing.a is true are
      // skipped at the start. Characters for which SvgParsing.b is true are skipped at the end.
      while (nameStart <= nameEnd && SvgParsing.a(value[nameStart]))
        ++nameStart;
      while (nameStart < nameEnd && SvgParsing.b(value[nameEnd]))
        --nameEnd;
      string key = value.Substring(nameStart, nameEnd - nameStart + 1);
      GrapeCity.Documents.Svg.SvgTransform svgTransform;
      switch (key)
      {
        case "matrix":
          svgTransform = new GrapeCity.Documents.Svg.SvgMatrixTransform();
          break;
        case "rotate":
          svgTransform = new GrapeCity.Documents.Svg.SvgRotateTransform();
          break;
        case "scale":
          svgTransform = new GrapeCity.Documents.Svg.SvgScaleTransform();
          break;
        case "skewX":
          svgTransform = new GrapeCity.Documents.Svg.SvgSkewXTransform();
          break;
        case "skewY":
          svgTransform = new GrapeCity.Documents.Svg.SvgSkewYTransform();
          break;
        case "translate":
          svgTransform = new GrapeCity.Documents.Svg.SvgTranslateTransform();
          break;
        default:
          // Any other name throws, including a known name in a different letter case.
          throw GrapeCity.Documents.Svg.SvgException.ParseValue(value, "SvgTransformAttribute");
      }
      svgTransform.ParseArgs(args);
      svgTransformList.Add(svgTransform);
      // The search for the next name starts right after this ')'.
      nameStart = close + 1;
      nameEnd = value.IndexOf('(', nameStart, length - nameStart);
    }
    // transforms is replaced only after the whole list has parsed, so a throw keeps the previous
    // list.
    this.transforms = svgTransformList;
    GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
    return true;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    List<GrapeCity.Documents.Svg.SvgTransform> svgTransformList = this.transforms;
    int count = svgTransformList.Count;
    int index = 0;
    // Leading identity transforms are skipped. If every transform is an identity, or the list is
    // empty, no attribute is written.
    while (index < count && svgTransformList[index].IsIdentity())
      ++index;
    if (index >= count)
      return;
    StringBuilder builder = new StringBuilder();
    svgTransformList[index].AppendTo(builder);
    ++index;
    for (; index < count; ++index)
    {
      GrapeCity.Documents.Svg.SvgTransform svgTransform = svgTransformList[index];
      // Later identity transforms are left out too, and the remaining ones are separated by single
      // spaces.
      if (!svgTransform.IsIdentity())
      {
        builder.Append(' ');
        svgTransform.AppendTo(builder);
      }
    }
    writer.WriteAttributeString(this.AttributeName, builder.ToString());
  }
}
