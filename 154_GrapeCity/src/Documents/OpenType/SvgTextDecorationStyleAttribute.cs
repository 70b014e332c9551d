/*
 * Handles the text-decoration-style longhand by setting only the Style of the
 * SvgTextDecorationAttribute that SvgAttribute.f returns for the TextDecoration type. When f
 * returns null, one is created and added; its Lines are left untouched. The whole trimmed,
 * lowercased value is matched as one keyword against bq. The return value is true only when a new
 * decoration attribute was added.
 */
#nullable disable
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.OpenType;

internal class SvgTextDecorationStyleAttribute : GrapeCity.Documents.OpenType.SvgKeywordAttribute
{
  internal SvgTextDecorationStyleAttribute()
    : base(GrapeCity.Documents.Svg.SvgAttributeType.TextDecorationStyle)
  {
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    value = value.Trim().ToLowerInvariant();
    if (value.Length == 0)
    {
      value = "initial";
    }
    else if (value == "inherit")
    {
      // "inherit" returns false before any lookup, so nothing is created or changed.
      return false;
    }
    bool flag = false;
    GrapeCity.Documents.OpenType.SvgTextDecorationAttribute decoration = (GrapeCity.Documents.OpenType.SvgTextDecorationAttribute) GrapeCity.Documents.Svg.SvgAttribute.f(animatedValues, GrapeCity.Documents.Svg.SvgAttributeType.TextDecoration);
    if (decoration == null)
    {
      decoration = new GrapeCity.Documents.OpenType.SvgTextDecorationAttribute();
      GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(decoration);
      flag = true;
    }
    if (value == "initial" || value == "none")
    {
      // "initial", "none" and empty input all set the style to solid.
      decoration.Style = GrapeCity.Documents.Svg.SvgTextDecorationStyle.Solid;
      return flag;
    }
    string[] bq = GrapeCity.Documents.Svg.SvgAttribute.bq;
    bool found = false;
    for (int index = 0; index < bq.Length; ++index)
    {
      if (bq[index] == value)
      {
        decoration.Style = GrapeCity.Documents.Svg.SvgAttribute.br[index];
        found = true;
        break;
      }
    }
    // A value matching no bq entry throws, reporting the lowercased value.
    if (!found)
      throw GrapeCity.Documents.Svg.SvgException.ParseValue(value, this.AttributeName);
    return flag;
  }
}
