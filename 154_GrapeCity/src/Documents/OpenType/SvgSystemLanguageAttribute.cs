/*
 * Keeps systemLanguage entries as a list of strings and writes them joined by ", ". Parse returns
 * true for any string. It trims the input and, unless the result is empty or "none" in any letter
 * case, fills the list from SvgParsing.l. In every other case the list is empty, not null.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Xml;
namespace GrapeCity.Documents.OpenType;

internal class SvgSystemLanguageAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private List<string> languages;

  internal SvgSystemLanguageAttribute()
    : base(GrapeCity.Documents.Svg.SvgAttributeType.SystemLanguage)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgSystemLanguageAttribute()
  {
    languages = this.languages
  };

  public List<string> Languages
  {
    get => this.languages;
    set => this.languages = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    value = value.Trim();
    List<string> stringList = null;
    if (value.Length > 0 && !value.Equals("none", StringComparison.OrdinalIgnoreCase))
    {
      string[] strArray = SvgParsing.l(value);
      if (strArray.Length != 0)
        stringList = new List<string>(strArray);
    }
    // After Parse the list is never null. WriteValue's null check only matters when Languages was
    // set to null directly.
    this.languages = stringList ?? new List<string>();
    GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
    return true;
  }

  internal override void WriteValue(XmlWriter writer, GrapeCity.Documents.Svg.SvgElement element)
  {
    List<string> languageList = this.languages;
    int num = languageList == null ? 0 : languageList.Count;
    // The loop walks backwards so that RemoveAt does not shift entries still to be checked. Blank
    // entries are removed from the stored list itself, and so also from any clone sharing it. For
    // example, ["en", " ", "fr"] is written as "en, fr".
    for (int index = num - 1; index >= 0; --index)
    {
      if (string.IsNullOrWhiteSpace(languageList[index]))
      {
        languageList.RemoveAt(index);
        --num;
      }
    }
    writer.WriteStartAttribute(null, this.AttributeName, null);
    // When no entries remain, the attribute is still written, with an empty value.
    if (num == 0)
    {
      writer.WriteString("");
    }
    else
    {
      writer.WriteString(languageList[0]);
      for (int index = 1; index < num; ++index)
      {
        writer.WriteString(", ");
        writer.WriteString(languageList[index]);
      }
    }
    writer.WriteEndAttribute();
  }
}
