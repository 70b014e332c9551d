/*
 * Reads the JSON form of a shared string table from a Newtonsoft JsonReader into
 * SharedStringTable, SharedStringEntry, SharedStringItem, RichTextRun, RunFormat and OnOff
 * objects. Each object type has a pair of methods: an entry method that checks for StartObject,
 * records the depth and steps inside, and a Properties loop that switches on property names until
 * the matching EndObject. Lists have the same pair, keyed on StartArray and EndArray. The readers
 * call one another as the JSON nests, and rich-text run lists recurse through richText to any
 * depth. Object and list readers finish on their own closing token, which lets the caller's loop
 * move on with a single Read. Unknown properties, unexpected value kinds and stray array elements
 * go to the UnknownValueHandler instead of failing, while truncated input and structural surprises
 * throw the exceptions that handler creates.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.AutoIo.SharedStrings;
  /// <summary>
  /// Deserializer for `SjsSharedStrings`.
  /// </summary>
  internal class SharedStringsJsonReader
  {
    /// <summary>
    /// Deserialize JSON to 'SharedStringTable'
    /// </summary>
    /// <param name="reader">JSON reader</param>
    /// <param name="context">Deserialization context</param>
    /// <returns>Deserialization target object</returns>
    private static SharedStringTable ReadSharedStringTable(JsonReader reader, UnknownValueHandler context)
    {
      // Advances once when the reader has not started yet, so a fresh reader can be passed in; the
      // result of Read is not checked, and empty input then falls through to the StartObject test
      // and the skip path.
      if (reader.TokenType == JsonToken.None) { reader.Read(); }

      // Anything other than an object, for example an array or a number, is handed to the context
      // to skip, and the table is reported as null.
      if (reader.TokenType != JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsSharedStrings", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      var result = new SharedStringTable();
      // Depth is taken on the StartObject token; its matching EndObject has the same depth, while
      // every token inside the object is deeper.
      var depth = reader.Depth;
      // Steps onto the first property name, or onto EndObject for an empty object, because the
      // property loop expects to start on a token inside the object.
      if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
      ReadSharedStringTableProperties(reader, result, context);

      // If the property loop ran out of input inside the object, the reader is deeper than depth,
      // so an exception is raised instead of returning a half-filled table.
      if (reader.Depth != depth) { throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
      return result;
    }

    /// <summary>
    /// Only the #root key is understood, and its value is the entries array; a JSON null sets
    /// Entries to null explicitly, while an absent key leaves Entries as a new SharedStringTable
    /// has it.
    /// </summary>
    private static void ReadSharedStringTableProperties(JsonReader reader, SharedStringTable target, UnknownValueHandler context)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "#root")
            {
              if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
              if (reader.TokenType == JsonToken.Null)
              {
                target.Entries = null;
              }
              else
              {
                target.Entries = ReadSharedStringList(reader, context);
              }
              break;
            }
            // Other keys go to the context; the loop's next Read assumes the reader then rests on
            // the last token of the skipped value.
            context.SkipUnknownProperty("SjsSharedStrings", propertyName, reader);
            break;
          case JsonToken.EndObject:
            // End of processing of SjsSharedStrings object
            return;
          // Any token that is neither a property name nor the object's end, such as a Comment,
          // stops the whole read with an exception.
          default:
            throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserialize JSON to 'SharedStringItem'
    /// </summary>
    /// <param name="reader">JSON reader</param>
    /// <param name="context">Deserialization context</param>
    /// <returns>Deserialization target object</returns>
    public static SharedStringItem ReadRichTextData(JsonReader reader, UnknownValueHandler context)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }

      if (reader.TokenType != JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtRichTextData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      // Follows the same entry pattern as ReadSharedStringTable; this reader is public and is also
      // reached from ReadSharedStringEntry when a list element is an object.
      var result = new SharedStringItem();
      var depth = reader.Depth;
      if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
      ReadRichTextDataProperties(reader, result, context);

      if (reader.Depth != depth) { throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
      return result;
    }

    /// <summary>
    /// Maps text to Text, value to Phonetic and richText to Runs; a property that is absent leaves
    /// its member untouched.
    /// </summary>
    private static void ReadRichTextDataProperties(JsonReader reader, SharedStringItem target, UnknownValueHandler context)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "text":
                // This Read moves from the property name onto its value; failing here means the
                // input ended right after a key.
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Text = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  // An object or array where a scalar is expected is skipped as a whole, and Text
                  // keeps its earlier value.
                  context.SkipUnknownValue("SjsCtRichTextData", propertyName, reader);
                }
                else
                {
                  // Any scalar is turned into text, so the number 12 becomes "12" and the boolean
                  // true becomes "True".
                  target.Text = Convert.ToString(reader.Value);
                }
                break;

              case "value":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Phonetic = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextData", propertyName, reader);
                }
                else
                {
                  target.Phonetic = Convert.ToString(reader.Value);
                }
                break;

              case "richText":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Runs = null;
                }
                else
                {
                  // Reads an array of runs; a value that is not an array is skipped by
                  // ReadRichTextRunList, which returns null.
                  target.Runs = ReadRichTextRunList(reader, context);
                }
                break;

              default:
                context.SkipUnknownProperty("SjsCtRichTextData", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            // End of processing of SjsCtRichTextData object
            return;
          default:
            throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserialize JSON to 'RichTextRun'
    /// </summary>
    /// <param name="reader">JSON reader</param>
    /// <param name="context">Deserialization context</param>
    /// <returns>Deserialization target object</returns>
    private static RichTextRun ReadRichTextRun(JsonReader reader, UnknownValueHandler context)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }

      if (reader.TokenType != JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtRichTextItem", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      var result = new RichTextRun();
      var depth = reader.Depth;
      if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
      ReadRichTextRunProperties(reader, result, context);

      if (reader.Depth != depth) { throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
      return result;
    }

    /// <summary>
    /// Maps text to Text, style to Properties, level to Size, type to Index and richText to the
    /// nested Children runs.
    /// </summary>
    private static void ReadRichTextRunProperties(JsonReader reader, RichTextRun target, UnknownValueHandler context)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "text":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Text = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItem", propertyName, reader);
                }
                else
                {
                  target.Text = Convert.ToString(reader.Value);
                }
                break;

              case "style":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Properties = null;
                }
                else
                {
                  target.Properties = ReadRunFormat(reader, context);
                }
                break;

              case "level":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Size = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItem", propertyName, reader);
                }
                else
                {
                  target.Size = Convert.ToDouble(reader.Value);
                }
                break;

              case "type":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Index = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItem", propertyName, reader);
                }
                else
                {
                  // Convert.ToInt32 rounds a fractional number to the nearest even integer on
                  // ties, so 2.5 gives 2 and 3.5 gives 4, and true gives 1.
                  target.Index = Convert.ToInt32(reader.Value);
                }
                break;

              case "richText":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Children = null;
                }
                else
                {
                  // Each child run may carry its own richText, so deeply nested input produces an
                  // equally deep chain of recursive calls.
                  target.Children = ReadRichTextRunList(reader, context);
                }
                break;

              default:
                context.SkipUnknownProperty("SjsCtRichTextItem", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            // End of processing of SjsCtRichTextItem object
            return;
          default:
            throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserialize JSON to 'RunFormat'
    /// </summary>
    /// <param name="reader">JSON reader</param>
    /// <param name="context">Deserialization context</param>
    /// <returns>Deserialization target object</returns>
    private static RunFormat ReadRunFormat(JsonReader reader, UnknownValueHandler context)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }

      if (reader.TokenType != JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtRichTextItemStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      var result = new RunFormat();
      var depth = reader.Depth;
      if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
      ReadRunFormatProperties(reader, result, context);

      if (reader.Depth != depth) { throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
      return result;
    }

    /// <summary>
    /// Maps font, vertAlign, foreColor, textDecoration, themeFont and fontFamily to FontName,
    /// FontSize, FontColor, Charset, FontScheme and FontFamily, converting each to a string, double
    /// or int as the target member needs; the two style flags go through ReadOnOff.
    /// </summary>
    private static void ReadRunFormatProperties(JsonReader reader, RunFormat target, UnknownValueHandler context)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "font":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.FontName = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItemStyle", propertyName, reader);
                }
                else
                {
                  target.FontName = Convert.ToString(reader.Value);
                }
                break;

              case "vertAlign":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.FontSize = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItemStyle", propertyName, reader);
                }
                else
                {
                  target.FontSize = Convert.ToDouble(reader.Value);
                }
                break;

              case "foreColor":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.FontColor = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItemStyle", propertyName, reader);
                }
                else
                {
                  target.FontColor = Convert.ToString(reader.Value);
                }
                break;

              case "textDecoration":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Charset = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItemStyle", propertyName, reader);
                }
                else
                {
                  // textDecoration is read as an integer into Charset, so a string such as "1"
                  // converts, but a non-numeric string throws.
                  target.Charset = Convert.ToInt32(reader.Value);
                }
                break;

              case "themeFont":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.FontScheme = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItemStyle", propertyName, reader);
                }
                else
                {
                  target.FontScheme = Convert.ToString(reader.Value);
                }
                break;

              case "fontFamily":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.FontFamily = null;
                }
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  context.SkipUnknownValue("SjsCtRichTextItemStyle", propertyName, reader);
                }
                else
                {
                  target.FontFamily = Convert.ToInt32(reader.Value);
                }
                break;

              case "isOutlineStyle":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Outline = null;
                }
                else
                {
                  target.Outline = ReadOnOff(reader, context);
                }
                break;

              case "isShadowStyle":
                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Shadow = null;
                }
                else
                {
                  // JSON null is handled before ReadOnOff is called, so Shadow becomes null rather
                  // than an OnOff with neither value set.
                  target.Shadow = ReadOnOff(reader, context);
                }
                break;

              default:
                context.SkipUnknownProperty("SjsCtRichTextItemStyle", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            // End of processing of SjsCtRichTextItemStyle object
            return;
          default:
            throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserialize JSON to 'IReadOnlyList&lt;SharedStringEntry&gt;'
    /// </summary>
    /// <param name="reader">JSON reader</param>
    /// <param name="context">Deserialization context</param>
    /// <returns>Deserialization target object</returns>
    public static IReadOnlyList<SharedStringEntry> ReadSharedStringList(JsonReader reader, UnknownValueHandler context)
    {
      // Unlike the object readers, a failed first Read on a fresh reader throws here instead of
      // falling through to the skip path.
      if (reader.TokenType == JsonToken.None && !reader.Read()) { throw context.CreateException("Error reading JArray from JsonReader. File was truncated."); }

      if (reader.TokenType != JsonToken.StartArray)
      {
        context.SkipUnknownValue("IReadOnlyListOfSjsSharedString", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }
      var result = new List<SharedStringEntry>();
      // Depth is recorded on StartArray for the same end check the object readers use, since the
      // matching EndArray shares that depth.
      var depth = reader.Depth;
      if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
      ReadSharedStringListItems(reader, result, context);

      if (reader.Depth != depth) { throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
      return result;
    }

    /// <summary>
    /// Every element adds exactly one list slot, nulls and skipped elements included, so indices
    /// match the JSON array: ["a", null, 5, {...}] gives an entry with Key "a", null, null, and an
    /// entry with Item set.
    /// </summary>
    private static void ReadSharedStringListItems(JsonReader reader, List<SharedStringEntry> items, UnknownValueHandler context)
    {
      do
      {
        SharedStringEntry item;
        switch (reader.TokenType)
        {
          case JsonToken.StartObject:
          // Both string and object elements are valid entries; ReadSharedStringEntry decides which
          // member to fill.
          case JsonToken.String:
            item = ReadSharedStringEntry(reader, context);
            break;
          case JsonToken.Null:
            item = null;
            break;
          case JsonToken.EndArray:
            // End of processing of IReadOnlyListOfSjsSharedString array
            return;
          default:
            // Numbers, booleans, nested arrays and any other tokens are skipped through the
            // context and recorded as a null slot.
            context.SkipUnknownValue("IReadOnlyListOfSjsSharedString", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
            item = null;
            break;
        }
        items.Add(item);
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserialize JSON to 'IReadOnlyList&lt;RichTextRun&gt;'
    /// </summary>
    /// <param name="reader">JSON reader</param>
    /// <param name="context">Deserialization context</param>
    /// <returns>Deserialization target object</returns>
    private static IReadOnlyList<RichTextRun> ReadRichTextRunList(JsonReader reader, UnknownValueHandler context)
    {
      if (reader.TokenType == JsonToken.None && !reader.Read()) { throw context.CreateException("Error reading JArray from JsonReader. File was truncated."); }

      if (reader.TokenType != JsonToken.StartArray)
      {
        context.SkipUnknownValue("IReadOnlyListOfSjsCtRichTextItem", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }
      var result = new List<RichTextRun>();
      var depth = reader.Depth;
      if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
      ReadRichTextRunListItems(reader, result, context);

      if (reader.Depth != depth) { throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
      return result;
    }

    /// <summary>
    /// Unlike the shared string list, only objects count as runs here; a string element is skipped
    /// and leaves a null slot.
    /// </summary>
    private static void ReadRichTextRunListItems(JsonReader reader, List<RichTextRun> items, UnknownValueHandler context)
    {
      do
      {
        RichTextRun item;
        switch (reader.TokenType)
        {
          case JsonToken.StartObject:
            item = ReadRichTextRun(reader, context);
            break;
          case JsonToken.Null:
            item = null;
            break;
          case JsonToken.EndArray:
            // End of processing of IReadOnlyListOfSjsCtRichTextItem array
            return;
          default:
            context.SkipUnknownValue("IReadOnlyListOfSjsCtRichTextItem", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
            item = null;
            break;
        }
        items.Add(item);
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserialize JSON to 'SharedStringEntry'
    /// </summary>
    /// <param name="reader">JSON reader</param>
    /// <param name="context">Deserialization context</param>
    /// <returns>Deserialization target object</returns>
    private static SharedStringEntry ReadSharedStringEntry(JsonReader reader, UnknownValueHandler context)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      // Depth is taken on the current token without stepping inside: a string stays where it is,
      // and ReadRichTextData ends on the matching EndObject at the same depth, so the check below
      // holds in both valid cases.
      var depth = reader.Depth;
      var result = new SharedStringEntry();
      switch (reader.TokenType)
      {
        case JsonToken.String:
          // A string element fills only Key and an object fills only Item, so an entry returned
          // from here never has both set.
          result.Key = Convert.ToString(reader.Value);
          break;
        case JsonToken.StartObject:
          result.Item = ReadRichTextData(reader, context);
          break;
        case JsonToken.Null:
          break;
        default:
          context.SkipUnknownValue("SjsSharedString", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }
      if (reader.Depth != depth) { throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
      return result;
    }

    /// <summary>
    /// Deserialize JSON to 'Int32OrBooleanValue'
    /// </summary>
    /// <param name="reader">JSON reader</param>
    /// <param name="context">Deserialization context</param>
    /// <returns>Deserialization target object</returns>
    private static OnOff ReadOnOff(JsonReader reader, UnknownValueHandler context)
    {
      // Callers have already moved onto the value, so the None check matters only for a fresh
      // reader.
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      var depth = reader.Depth;
      var result = new OnOff();
      switch (reader.TokenType)
      {
        // Integer and Boolean tokens fill different members; a string such as "yes" is skipped,
        // and the returned OnOff has neither member set, which SharedStringsJsonWriter writes back
        // as null.
        case JsonToken.Integer:
          result.IntegerValue = Convert.ToInt32(reader.Value);
          break;
        case JsonToken.Boolean:
          result.BooleanValue = Convert.ToBoolean(reader.Value);
          break;
        case JsonToken.Null:
          break;
        default:
          context.SkipUnknownValue("Int32OrBooleanValue", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }
      if (reader.Depth != depth) { throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
      return result;
    }
  }

}
