/*
 * Parses slicer JSON into SlicerData objects by walking a Newtonsoft JsonReader forward one token
 * at a time, using the same keys that SlicerJsonWriter emits. Each object type has a pair of
 * methods. The Read method checks for a start-of-object token, creates the result, steps inside,
 * and afterwards checks that the reader is back at its starting depth. The Read…Properties loop
 * dispatches on property names until the closing brace. Each reader here finishes on the last
 * token of its value, so the enclosing loop's Read moves to the next property. Unrecognized keys
 * and wrongly shaped values go to the UnknownValueHandler, and structural errors are thrown
 * through its CreateException.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo {
  internal class SlicerJsonReader {
    /// <summary>
    /// The reader may be unstarted (TokenType None), in which case one Read moves it to the first
    /// token, or it may already sit on the root's first token. A root that is not an object is
    /// handed to the handler and yields null instead of a SlicerData, so callers must accept a null
    /// result.
    /// </summary>
    public static GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerData ReadSlicerRoot(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
      if (reader.TokenType==Newtonsoft.Json.JsonToken.None) {
        reader.Read();
      }
      if (reader.TokenType!=Newtonsoft.Json.JsonToken.StartObject) {
        handler.SkipUnknownValue("SjsCtSlicerRoot", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerData)null;
      }
      GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerData result = new GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerData();
      // Json.NET gives an object's closing token the same Depth as its opening token. Recording
      // the depth here lets the check after the properties loop confirm that the loop stopped on
      // this object's own closing brace.
      int depth = reader.Depth;
      // This steps past the opening brace. The properties loop expects to start on a property name
      // or, for {}, on the closing brace, which makes it return at once with all fields null.
      if (!reader.Read()) {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      SlicerJsonReader.ReadRootProperties(reader, result, handler);
      if (reader.Depth!=depth) {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    private static void ReadRootProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerData target, UnknownValueHandler handler) {
      do {
        // The loop is a do-while because the current token is already the first one inside the
        // object. Any token that is neither a property name nor the closing brace is a structural
        // error and throws.
        switch (reader.TokenType) {
        case Newtonsoft.Json.JsonToken.PropertyName:
          string name = (string)reader.Value;
          if (name=="slicers") {
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // An explicit null and a missing key both leave Data null. A repeated "slicers" key
            // replaces the earlier value.
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Data = (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList)null;
            } else {
              target.Data = SlicerJsonReader.ReadItemList(reader, handler);
            }
          } else {
            // Unknown keys are passed to the handler with their value still unread. The handler
            // has to consume that value; otherwise the loop's next Read lands on the value instead
            // of a property name or closing brace.
            handler.SkipUnknownProperty("SjsCtSlicerRoot", name, reader);
          }
          break;
        case Newtonsoft.Json.JsonToken.EndObject:
          return;
        default:
          throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads the "slicers" wrapper with the same steps as ReadSlicerRoot. A non-object value yields
    /// null after the handler has seen it.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList ReadItemList(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
      if (reader.TokenType==Newtonsoft.Json.JsonToken.None) {
        reader.Read();
      }
      if (reader.TokenType!=Newtonsoft.Json.JsonToken.StartObject) {
        handler.SkipUnknownValue("SjsCtSlicers", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList)null;
      }
      GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList result = new GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList();
      int depth = reader.Depth;
      if (!reader.Read()) {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      SlicerJsonReader.ReadItemListProperties(reader, result, handler);
      if (reader.Depth!=depth) {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    private static void ReadItemListProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList target, UnknownValueHandler handler) {
      do {
        switch (reader.TokenType) {
        case Newtonsoft.Json.JsonToken.PropertyName:
          string name = (string)reader.Value;
          if (name=="slicer") {
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The wrapper's single known key, "slicer", holds the array of definitions. A JSON
            // null there clears Items instead of producing an empty list.
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Items = (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition>)null;
            } else {
              target.Items = SlicerJsonReader.ReadDefinitionList(reader, handler);
            }
          } else {
            handler.SkipUnknownProperty("SjsCtSlicers", name, reader);
          }
          break;
        case Newtonsoft.Json.JsonToken.EndObject:
          return;
        default:
          throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    private static GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition ReadDefinition(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
      if (reader.TokenType==Newtonsoft.Json.JsonToken.None) {
        reader.Read();
      }
      if (reader.TokenType!=Newtonsoft.Json.JsonToken.StartObject) {
        handler.SkipUnknownValue("SjsCtSlicer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition)null;
      }
      GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition result = new GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition();
      int depth = reader.Depth;
      if (!reader.Read()) {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      SlicerJsonReader.ReadDefinitionProperties(reader, result, handler);
      if (reader.Depth!=depth) {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Each JSON key maps to a differently named property, using the same pairs SlicerJsonWriter
    /// writes: name→Name, cache→Caption, caption→Key, columnCount→SortOrder, showCaption→Formula,
    /// style→Source, lockedPosition→Comment, rowHeight→Extension and lossless→Filter. The string
    /// switch matches keys case-sensitively, so "Name" falls to the default branch.
    /// </summary>
    private static void ReadDefinitionProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition target, UnknownValueHandler handler) {
      do {
        switch (reader.TokenType) {
        case Newtonsoft.Json.JsonToken.PropertyName:
          string name = (string)reader.Value;
          switch (name) {
          case "name":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Text fields accept any scalar. Null clears the field. An object or array goes to the
            // handler and leaves the field unchanged. Any other token is turned into text with
            // Convert.ToString before the converter's ConvertTo, so the number 3 becomes "3" and
            // true becomes "True".
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Name = (string)null;
            } else if (reader.TokenType==Newtonsoft.Json.JsonToken.StartObject||reader.TokenType==Newtonsoft.Json.JsonToken.StartArray) {
              handler.SkipUnknownValue("SjsCtSlicer", name, reader);
            } else {
              target.Name = ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            }
            break;
          case "cache":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Caption = (string)null;
            } else if (reader.TokenType==Newtonsoft.Json.JsonToken.StartObject||reader.TokenType==Newtonsoft.Json.JsonToken.StartArray) {
              handler.SkipUnknownValue("SjsCtSlicer", name, reader);
            } else {
              target.Caption = ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            }
            break;
          case "caption":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Key = (string)null;
            } else if (reader.TokenType==Newtonsoft.Json.JsonToken.StartObject||reader.TokenType==Newtonsoft.Json.JsonToken.StartArray) {
              handler.SkipUnknownValue("SjsCtSlicer", name, reader);
            } else {
              target.Key = ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            }
            break;
          // Integer-typed fields delegate to ReadInteger, which handles numbers, strings and other
          // tokens itself. Only null is intercepted here, so the property is cleared rather than
          // set to an empty IntegerValue.
          case "columnCount":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.SortOrder = (GrapeCity.Documents.Excel.AutoIo.IntegerValue)null;
            } else {
              target.SortOrder = SlicerJsonReader.ReadInteger(reader, handler);
            }
            break;
          case "showCaption":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Formula = (string)null;
            } else if (reader.TokenType==Newtonsoft.Json.JsonToken.StartObject||reader.TokenType==Newtonsoft.Json.JsonToken.StartArray) {
              handler.SkipUnknownValue("SjsCtSlicer", name, reader);
            } else {
              target.Formula = ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            }
            break;
          case "style":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Source = (string)null;
            } else if (reader.TokenType==Newtonsoft.Json.JsonToken.StartObject||reader.TokenType==Newtonsoft.Json.JsonToken.StartArray) {
              handler.SkipUnknownValue("SjsCtSlicer", name, reader);
            } else {
              target.Source = ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            }
            break;
          case "lockedPosition":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Comment = (string)null;
            } else if (reader.TokenType==Newtonsoft.Json.JsonToken.StartObject||reader.TokenType==Newtonsoft.Json.JsonToken.StartArray) {
              handler.SkipUnknownValue("SjsCtSlicer", name, reader);
            } else {
              target.Comment = ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            }
            break;
          case "rowHeight":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Extension = (GrapeCity.Documents.Excel.AutoIo.IntegerValue)null;
            } else {
              target.Extension = SlicerJsonReader.ReadInteger(reader, handler);
            }
            break;
          // lossless holds a nested object read by ReadFilterFlag. A non-object value leaves
          // Filter null after the handler has seen it.
          case "lossless":
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Filter = (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerFilterFlag)null;
            } else {
              target.Filter = SlicerJsonReader.ReadFilterFlag(reader, handler);
            }
            break;
          // Unknown keys reach the handler with their value unread. The handler must consume that
          // value so the next Read lands on a property name or the closing brace.
          default:
            handler.SkipUnknownProperty("SjsCtSlicer", name, reader);
            break;
          }
          break;
        case Newtonsoft.Json.JsonToken.EndObject:
          return;
        default:
          throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads the "lossless" object, whose only recognised key is "multiSelect". It uses the same
    /// entry, depth and null-on-non-object rules as the other object readers.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerFilterFlag ReadFilterFlag(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
      if (reader.TokenType==Newtonsoft.Json.JsonToken.None) {
        reader.Read();
      }
      if (reader.TokenType!=Newtonsoft.Json.JsonToken.StartObject) {
        handler.SkipUnknownValue("SjsCtLosslessSlicer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerFilterFlag)null;
      }
      GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerFilterFlag result = new GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerFilterFlag();
      int depth = reader.Depth;
      if (!reader.Read()) {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      SlicerJsonReader.ReadFilterFlagProperties(reader, result, handler);
      if (reader.Depth!=depth) {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    private static void ReadFilterFlagProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerFilterFlag target, UnknownValueHandler handler) {
      do {
        switch (reader.TokenType) {
        case Newtonsoft.Json.JsonToken.PropertyName:
          string name = (string)reader.Value;
          if (name=="multiSelect") {
            if (!reader.Read()) {
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType==Newtonsoft.Json.JsonToken.Null) {
              target.Enabled = (bool?)null;
            } else if (reader.TokenType==Newtonsoft.Json.JsonToken.StartObject||reader.TokenType==Newtonsoft.Json.JsonToken.StartArray) {
              handler.SkipUnknownValue("SjsCtLosslessSlicer", name, reader);
            } else {
              // Convert.ToBoolean accepts a boolean token, a string such as "true" or "False", or
              // a number, where 0 is false and any other value is true. A string like "yes" throws
              // a FormatException here instead of reaching the handler.
              target.Enabled = System.Convert.ToBoolean(reader.Value);
            }
          } else {
            handler.SkipUnknownProperty("SjsCtLosslessSlicer", name, reader);
          }
          break;
        case Newtonsoft.Json.JsonToken.EndObject:
          return;
        default:
          throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Unlike the object readers, this one reports truncation when an unstarted reader cannot
    /// advance. A non-array value is handed to the handler and yields a null list, while an empty
    /// array yields an empty list rather than null.
    /// </summary>
    private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition> ReadDefinitionList(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
      if (reader.TokenType==Newtonsoft.Json.JsonToken.None&&!reader.Read()) {
        throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType!=Newtonsoft.Json.JsonToken.StartArray) {
        handler.SkipUnknownValue("IReadOnlyListOfSjsCtSlicer", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition>)null;
      }
      System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition>();
      // The depth is recorded on the opening bracket, which shares its Depth with the matching
      // closing bracket.
      int depth = reader.Depth;
      if (!reader.Read()) {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      SlicerJsonReader.ReadDefinitionListItems(reader, result, handler);
      if (reader.Depth!=depth) {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Every array element adds exactly one item, so positions are preserved. Objects are parsed,
    /// null stays null, and any other token, such as a number or string, is given to the handler
    /// and recorded as null. For [{...}, null, 5], the result has three entries, and the last two
    /// are null.
    /// </summary>
    private static void ReadDefinitionListItems(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition> target, UnknownValueHandler handler) {
      do {
        GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition item;
        switch (reader.TokenType) {
        case Newtonsoft.Json.JsonToken.StartObject:
          // ReadDefinition returns with the reader on the element's closing brace, so the loop's
          // Read moves to the next element or to the closing bracket.
          item = SlicerJsonReader.ReadDefinition(reader, handler);
          break;
        case Newtonsoft.Json.JsonToken.Null:
          item = (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition)null;
          break;
        case Newtonsoft.Json.JsonToken.EndArray:
          return;
        default:
          handler.SkipUnknownValue("IReadOnlyListOfSjsCtSlicer", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          item = (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition)null;
          break;
        }
        target.Add(item);
      } while (reader.Read());
    }

    /// <summary>
    /// Unlike the other readers, this one does not step inside a value; it classifies the current
    /// token and stays on it. An integer token fills LongValue, a string token fills TextValue
    /// through the converter, and null leaves both parts unset. Any other token, such as 2.5 or
    /// true, goes to the handler and returns an IntegerValue with neither part set, which the
    /// writers emit as null.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.IntegerValue ReadInteger(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
      if (reader.TokenType==Newtonsoft.Json.JsonToken.None) {
        reader.Read();
      }
      int depth = reader.Depth;
      GrapeCity.Documents.Excel.AutoIo.IntegerValue result = new GrapeCity.Documents.Excel.AutoIo.IntegerValue();
      switch (reader.TokenType) {
      case Newtonsoft.Json.JsonToken.Integer:
        // An integer token too large for Int64 makes this conversion throw instead of passing the
        // value to the handler.
        result.LongValue = new System.Nullable<long>(System.Convert.ToInt64(reader.Value));
        break;
      case Newtonsoft.Json.JsonToken.String:
        result.TextValue = ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
        break;
      case Newtonsoft.Json.JsonToken.Null:
        break;
      default:
        handler.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
        break;
      }
      // The depth is taken on the value token itself. For a skipped object or array, the handler
      // must leave the reader at that same depth, which Json.NET also reports for the matching
      // closing token; otherwise this check throws.
      if (reader.Depth!=depth) {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }
  }
}
