/*
 * Models the text-decoration shorthand as a set of line flags plus one style. Parse writes into
 * the SvgTextDecorationAttribute that SvgAttribute.f returns for the TextDecoration type; when
 * that is null, it uses this instance and adds it through SvgAttribute.c. The line and style
 * longhand attributes write into the same kind of object the same way. Keywords are matched
 * against the paired tables bn/bo for lines and bq/br for style. WriteValue turns the flags and
 * style back into space-separated keywords.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Text;
namespace GrapeCity.Documents.OpenType;

internal class SvgTextDecorationAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private GrapeCity.Documents.Svg.SvgTextDecorationLine lines;
  private GrapeCity.Documents.Svg.SvgTextDecorationStyle style;
  /// <summary>
  /// A single shared instance built with the parameterless constructor, so its lines and style hold
  /// their default values.
  /// </summary>
  internal static readonly GrapeCity.Documents.OpenType.SvgTextDecorationAttribute Instance = new GrapeCity.Documents.OpenType.SvgTextDecorationAttribute();

  internal SvgTextDecorationAttribute()
    : base(GrapeCity.Documents.Svg.SvgAttributeType.TextDecoration)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgTextDecorationAttribute()
  {
    lines = this.lines,
    style = this.style
  };

  internal GrapeCity.Documents.Svg.SvgTextDecorationLine Lines
  {
    get => this.lines;
    set => this.lines = value;
  }

  internal GrapeCity.Documents.Svg.SvgTextDecorationStyle Style
  {
    get => this.style;
    set => this.style = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    // Input is trimmed and lowercased, so keyword matching below ignores letter case. An empty
    // value is handled like "initial".
    value = value.Trim().ToLowerInvariant();
    if (value.Length == 0)
    {
      value = "initial";
    }
    else if (value == "inherit")
    {
      // For "inherit", SvgAttribute.g is called with the TextDecoration type and false is
      // returned, without resetting any lines or style.
      GrapeCity.Documents.Svg.SvgAttribute.g(animatedValues, GrapeCity.Documents.Svg.SvgAttributeType.TextDecoration);
      return false;
    }
    bool flag = false;
    GrapeCity.Documents.OpenType.SvgTextDecorationAttribute target = (GrapeCity.Documents.OpenType.SvgTextDecorationAttribute) GrapeCity.Documents.Svg.SvgAttribute.f(animatedValues, GrapeCity.Documents.Svg.SvgAttributeType.TextDecoration);
    // When f returns another instance, the keywords go into that instance, and this one is neither
    // changed nor added. The returned flag is true only when this instance was added.
    if (target == null)
    {
      target = this;
      GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
      flag = true;
    }
    // Lines and style are reset first, so each parse replaces earlier values instead of merging
    // with them. "initial" and "none" end with no lines and a solid style.
    target.Lines = GrapeCity.Documents.Svg.SvgTextDecorationLine.None;
    target.Style = GrapeCity.Documents.Svg.SvgTextDecorationStyle.Solid;
    if (value == "initial" || value == "none")
      return flag;
    foreach (string str in SvgParsing.k(value))
    {
      // Each keyword is tried as a line first and then as a style. A word matching neither table
      // is ignored rather than rejected.
      if (!GrapeCity.Documents.OpenType.SvgTextDecorationAttribute.ApplyLine(target, str))
        GrapeCity.Documents.OpenType.SvgTextDecorationAttribute.ApplyStyle(target, str);
    }
    return flag;
  }

  private static bool ApplyLine(GrapeCity.Documents.OpenType.SvgTextDecorationAttribute attribute, string keyword)
  {
    string[] bn = GrapeCity.Documents.Svg.SvgAttribute.bn;
    for (int index = 0; index < bn.Length; ++index)
    {
      if (bn[index] == keyword)
      {
        // Line keywords accumulate with OR, so several line words combine. A later style keyword
        // replaces an earlier one.
        attribute.lines |= GrapeCity.Documents.Svg.SvgAttribute.bo[index];
        return true;
      }
    }
    return false;
  }

  private static bool ApplyStyle(GrapeCity.Documents.OpenType.SvgTextDecorationAttribute attribute, string keyword)
  {
    string[] bq = GrapeCity.Documents.Svg.SvgAttribute.bq;
    for (int index = 0; index < bq.Length; ++index)
    {
      if (bq[index] == keyword)
      {
        attribute.style = GrapeCity.Documents.Svg.SvgAttribute.br[index];
        return true;
      }
    }
    return false;
  }

  internal override void WriteValue(System.Xml.XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    string str;
    // With no line flags the output is just "none", and a non-solid style is not written in that
    // case.
    if (this.lines == GrapeCity.Documents.Svg.SvgTextDecorationLine.None)
    {
      str = "none";
    }
    else
    {
      StringBuilder builder = new StringBuilder();
      this.AppendLines(builder);
      this.AppendStyle(builder);
      str = builder.ToString();
    }
    writer.WriteStartAttribute(null, this.AttributeName, null);
    writer.WriteString(str);
    writer.WriteEndAttribute();
  }

  private void AppendLines(StringBuilder builder)
  {
    GrapeCity.Documents.Svg.SvgTextDecorationLine currentLines = this.lines;
    GrapeCity.Documents.Svg.SvgTextDecorationLine[] bo = GrapeCity.Documents.Svg.SvgAttribute.bo;
    // The loop starts at index 1, so bo[0] is never tested. Names come out in table order, not in
    // the order they were parsed.
    for (int index = 1; index < bo.Length; ++index)
    {
      if ((currentLines & bo[index]) != GrapeCity.Documents.Svg.SvgTextDecorationLine.None)
      {
        if (builder.Length > 0)
          builder.Append(' ');
        builder.Append(GrapeCity.Documents.Svg.SvgAttribute.bn[index]);
      }
    }
  }

  private void AppendStyle(StringBuilder builder)
  {
    GrapeCity.Documents.Svg.SvgTextDecorationStyle currentStyle = this.style;
    if (currentStyle == GrapeCity.Documents.Svg.SvgTextDecorationStyle.Solid)
      return;
    if (builder.Length > 0)
      builder.Append(' ');
    // Indexing bq by the enum's integer value relies on bq listing styles in the order of the
    // SvgTextDecorationStyle values, whereas ApplyStyle maps through br.
    builder.Append(GrapeCity.Documents.Svg.SvgAttribute.bq[(int) currentStyle]);
  }
}
