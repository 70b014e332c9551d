/*
 * Writes shared string objects to JSON with a Newtonsoft JsonWriter, using the keys and nesting
 * that SharedStringsJsonReader reads, so a table can be written out and read back. Each method
 * writes null for a null argument and omits members that are null or have no value, so on reading
 * those members stay unset. Entries and OnOff values are written as a bare scalar or object with
 * no wrapper, and when both of their alternatives are set, only the first one tested is written.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.AutoIo.SharedStrings;
  /// <summary>
  /// Serializer for `SjsSharedStrings`.
  /// </summary>
  internal class SharedStringsJsonWriter
  {
    private static void WriteSharedStringTable(JsonWriter writer, SharedStringTable value)
    {
      if (value == null) { writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      // Entries are written under the #root key; a table whose Entries is null becomes {}.
      if (value.Entries != null) { writer.WritePropertyName("#root");
      WriteSharedStringList(writer, value.Entries); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Serialize 'SharedStringItem' to JSON
    /// </summary>
    /// <param name="writer">JSON writer</param>
    /// <param name="value">Serialization target object</param>
    public static void WriteRichTextData(JsonWriter writer, SharedStringItem value)
    {
      if (value == null) { writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      // Text and Phonetic are written as strings under text and value, and Runs as a nested array
      // under richText.
      if (value.Text != null) { writer.WritePropertyName("text");
      writer.WriteValue(value.Text); }if (value.Phonetic != null) { writer.WritePropertyName("value");
      writer.WriteValue(value.Phonetic); }if (value.Runs != null) { writer.WritePropertyName("richText");
      WriteRichTextRunList(writer, value.Runs); }
      writer.WriteEndObject();
    }

    private static void WriteRichTextRun(JsonWriter writer, RichTextRun value)
    {
      if (value == null) { writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.Text != null) { writer.WritePropertyName("text");
      writer.WriteValue(value.Text); }if (value.Properties != null) { writer.WritePropertyName("style");
      WriteRunFormat(writer, value.Properties); }if (value.Size.HasValue) { writer.WritePropertyName("level");
      writer.WriteValue(value.Size); }if (value.Index.HasValue) { writer.WritePropertyName("type");
      writer.WriteValue(value.Index); }if (value.Children != null) { writer.WritePropertyName("richText");
      // Child runs go through WriteRichTextRunList, which calls back into this method, so the
      // output nests as deeply as the run tree.
      WriteRichTextRunList(writer, value.Children); }
      writer.WriteEndObject();
    }

    private static void WriteRunFormat(JsonWriter writer, RunFormat value)
    {
      if (value == null) { writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.FontName != null) { writer.WritePropertyName("font");
      writer.WriteValue(value.FontName); }if (value.FontSize.HasValue) { writer.WritePropertyName("vertAlign");
      writer.WriteValue(value.FontSize); }if (value.FontColor != null) { writer.WritePropertyName("foreColor");
      writer.WriteValue(value.FontColor); }if (value.Charset.HasValue) { writer.WritePropertyName("textDecoration");
      writer.WriteValue(value.Charset); }if (value.FontScheme != null) { writer.WritePropertyName("themeFont");
      writer.WriteValue(value.FontScheme); }if (value.FontFamily.HasValue) { writer.WritePropertyName("fontFamily");
      writer.WriteValue(value.FontFamily); }if (value.Outline != null) { writer.WritePropertyName("isOutlineStyle");
      // Outline and Shadow are written as a bare integer or boolean, not as an object, which is
      // the form ReadOnOff accepts.
      WriteOnOff(writer, value.Outline); }if (value.Shadow != null) { writer.WritePropertyName("isShadowStyle");
      WriteOnOff(writer, value.Shadow); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Serialize 'IReadOnlyList&lt;SharedStringEntry&gt;' to JSON
    /// </summary>
    /// <param name="writer">JSON writer</param>
    /// <param name="value">Serialization target object</param>
    public static void WriteSharedStringList(JsonWriter writer, IReadOnlyList<SharedStringEntry> value)
    {
      if (value == null) { writer.WriteNull();
      return; }
      writer.WriteStartArray();
;
      // A null element is written as null in its position, and the reader turns it back into a
      // null slot.
      for (int i = 0; i < value.Count; i++)
      {
        WriteSharedStringEntry(writer, value[i]);
      }
      writer.WriteEndArray();
    }

    private static void WriteRichTextRunList(JsonWriter writer, IReadOnlyList<RichTextRun> value)
    {
      if (value == null) { writer.WriteNull();
      return; }
      writer.WriteStartArray();
;
      for (int i = 0; i < value.Count; i++)
      {
        WriteRichTextRun(writer, value[i]);
      }
      writer.WriteEndArray();
    }

    /// <summary>
    /// Serialize 'SharedStringEntry' to JSON
    /// </summary>
    /// <param name="writer">JSON writer</param>
    /// <param name="value">Serialization target object</param>
    private static void WriteSharedStringEntry(JsonWriter writer, SharedStringEntry value)
    {
      if (value == null)
      {
        writer.WriteNull();
        return;
      }
      // Key is checked first, so an entry with both Key and Item set loses its Item; an entry with
      // neither set is written as null and reads back as a null list slot, not as an empty entry.
      if (value.Key != null)
      {
        writer.WriteValue(value.Key);
      }
      else if (value.Item != null)
      {
        WriteRichTextData(writer, value.Item);
      }
      else
      {
        writer.WriteNull();
      }
    }

    /// <summary>
    /// Serialize 'Int32OrBooleanValue' to JSON
    /// </summary>
    /// <param name="writer">JSON writer</param>
    /// <param name="value">Serialization target object</param>
    private static void WriteOnOff(JsonWriter writer, OnOff value)
    {
      if (value == null)
      {
        writer.WriteNull();
        return;
      }
      // IntegerValue takes priority over BooleanValue, so with IntegerValue 1 and BooleanValue
      // true only 1 is written.
      if (value.IntegerValue != null)
      {
        writer.WriteValue(value.IntegerValue);
      }
      else if (value.BooleanValue != null)
      {
        writer.WriteValue(value.BooleanValue);
      }
      else
      {
        writer.WriteNull();
      }
    }
  }

}
