/*
 * Handles the text-decoration-line longhand by setting line flags on the
 * SvgTextDecorationAttribute that SvgAttribute.f returns for the TextDecoration type. When f
 * returns null, a new one is created and added; this instance itself is never added. The style
 * already stored on that object is left alone. The return value is true only when a new decoration
 * attribute was added.
 */
#nullable disable
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.OpenType;

internal class SvgTextDecorationLineAttribute : GrapeCity.Documents.OpenType.SvgKeywordAttribute
{
  internal SvgTextDecorationLineAttribute()
    : base(GrapeCity.Documents.Svg.SvgAttributeType.TextDecorationLine)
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
    // Lines are cleared before the keywords are read, so a later parse replaces an earlier parse's
    // lines instead of adding to them.
    decoration.Lines = GrapeCity.Documents.Svg.SvgTextDecorationLine.None;
    if (value == "initial")
      return flag;
    string[] bn = GrapeCity.Documents.Svg.SvgAttribute.bn;
    foreach (string keyword in SvgParsing.k(value))
    {
      bool found = false;
      for (int index = 0; index < bn.Length; ++index)
      {
        if (bn[index] == keyword)
        {
          decoration.Lines |= GrapeCity.Documents.Svg.SvgAttribute.bo[index];
          found = true;
          break;
        }
      }
      // Unlike the shorthand, an unknown keyword throws here, reporting the whole lowercased
      // value.
      if (!found)
        throw GrapeCity.Documents.Svg.SvgException.ParseValue(value, this.AttributeName);
    }
    return flag;
  }
}
