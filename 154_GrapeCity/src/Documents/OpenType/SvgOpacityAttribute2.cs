/*
 * Holds an SVG opacity as a float clamped to 0..1, read from a plain number or a percentage and
 * written back through SvgParsing.j. Parse stores the value and adds the attribute through
 * SvgAttribute.c(ref animatedValues). Clone copies the stored float into a new instance of the
 * same attribute type.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgOpacityAttribute2 : GrapeCity.Documents.Svg.SvgAttribute
{
  private float opacity;

  internal SvgOpacityAttribute2(GrapeCity.Documents.Svg.SvgAttributeType attributeType)
    : base(attributeType)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgOpacityAttribute2(this.AttributeType)
  {
    opacity = this.opacity
  };

  public float Opacity
  {
    get => this.opacity;
    // Clamps into [0, 1], so 1.5 becomes 1 and -0.2 becomes 0. Parse goes through this setter, so
    // parsed values are clamped too.
    internal set => this.opacity = Math.Max(0.0f, Math.Min(1f, value));
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    // Whitespace is trimmed first, so a blank string counts as empty and returns false instead of
    // throwing.
    value = value.Trim();
    int length = value.Length;
    if (length > 0)
    {
      if (value[length - 1] == '%')
      {
        float percent;
        if (SvgParsing.o(value.Substring(0, length - 1), out percent))
        {
          // The trailing '%' is cut off and the number is scaled by 0.01: "50%" gives 0.5, while
          // "150%" gives 1.5, which is clamped to 1.
          this.Opacity = percent * 0.01f;
          GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
          return true;
        }
      }
      else
      {
        float number;
        if (SvgParsing.o(value, out number))
        {
          this.Opacity = number;
          GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
          return true;
        }
      }
      // Non-empty text for which SvgParsing.o returns false, in either branch, ends here and
      // throws with the trimmed value.
      throw GrapeCity.Documents.Svg.SvgException.ParseValue(value, "SvgPercentageAttribute");
    }
    return false;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    writer.WriteAttributeString(this.AttributeName, SvgParsing.j(this.opacity));
  }
}
