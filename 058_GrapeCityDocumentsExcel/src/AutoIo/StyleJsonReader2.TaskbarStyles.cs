/*
 * Reads taskbar, timescale and file-upload cell-type objects, their nested text styles, and
 * several typed arrays from a Newtonsoft JsonReader into style model objects. Each object reader
 * checks that it is on StartObject and steps inside. It then hands the shared reader to a
 * Properties loop that dispatches on property name, and finally compares Depth to confirm the loop
 * stopped on the matching EndObject. Each array reader does the same for StartArray with a
 * Populate loop that appends one entry per element. Unrecognized properties and wrongly shaped
 * values go to the UnknownValueHandler, while truncation and misplaced tokens raise exceptions the
 * handler creates.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class StyleJsonReader2
  {

    // ------------------------------ Start SjsTaskbarCellType
    private static void ReadTaskbarCellStyleProperties(JsonReader reader, StyleDefinition3 obj, UnknownValueHandler binder) {
      // Fills a StyleDefinition3 from a taskbar cell-type object. The reader must already be past
      // StartObject, on the first PropertyName or, for an empty object, on EndObject. Each case
      // stops on the last token of its value, so the while's Read lands on the next property name.
      do {
        // Only PropertyName and EndObject are valid at this level; a value where a name belongs
        // means the object is malformed.
        switch (reader.TokenType) {
        case JsonToken.PropertyName:
          // For a PropertyName token, Value carries the name as a string.
          var fieldName = (string) reader.Value;
          switch (fieldName) {
          case "typeName":
            // Advance from the name to its value. A false result means the input ended between a
            // name and its value, which is reported as truncation.
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // An explicit null clears the property. Because every case assigns, a duplicate key
            // resolves to its last occurrence, null included.
            if (reader.TokenType == JsonToken.Null) {
              obj.Name = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              // An array or object cannot be a type name, so the handler is told the type and
              // property names and Name keeps whatever it held before.
              binder.SkipUnknownValue("SjsTaskbarCellType", fieldName, reader);
            } else {
              // Any scalar is stringified: a number 12 becomes "12" and a boolean true becomes
              // "True".
              obj.Name = Convert.ToString(reader.Value);
            }
            break;
          // The side text styles land in StyleDefinition3 properties with other names:
          // leftTextStyle into Top, topTextStyle into Bottom, rightTextStyle into Left,
          // bottomTextStyle into Right, and insideTextStyle into Diagonal.
          case "leftTextStyle":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Only null is tested here. Any other token goes to ReadTaskbarTextStyle, which skips
            // non-objects and returns null, so "leftTextStyle": 5 leaves Top null.
            if (reader.TokenType == JsonToken.Null) {
              obj.Top = null;
            } else {
              // ReadTaskbarTextStyle returns with the reader on the nested EndObject, which is the
              // last token of this value.
              obj.Top = ReadTaskbarTextStyle(reader, binder);
            }
            break;
          case "topTextStyle":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Bottom = null;
            } else {
              obj.Bottom = ReadTaskbarTextStyle(reader, binder);
            }
            break;
          case "rightTextStyle":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Left = null;
            } else {
              obj.Left = ReadTaskbarTextStyle(reader, binder);
            }
            break;
          case "bottomTextStyle":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Right = null;
            } else {
              obj.Right = ReadTaskbarTextStyle(reader, binder);
            }
            break;
          case "insideTextStyle":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Diagonal = null;
            } else {
              obj.Diagonal = ReadTaskbarTextStyle(reader, binder);
            }
            break;
          // The five boolean flags follow one pattern, stored into Bold, Italic, Underline, Strike
          // and Shadow respectively.
          case "showDefaultTips":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Bold = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTaskbarCellType", fieldName, reader);
            } else {
              // Convert.ToBoolean accepts a boolean token, a number (0 is false, anything else
              // true) and the strings "true"/"false" in any case. Any other string throws
              // FormatException, which nothing here catches.
              obj.Bold = Convert.ToBoolean(reader.Value);
            }
            break;
          case "allowMoveOrResizeTask":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Italic = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTaskbarCellType", fieldName, reader);
            } else {
              obj.Italic = Convert.ToBoolean(reader.Value);
            }
            break;
          case "allowLinkTask":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Underline = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTaskbarCellType", fieldName, reader);
            } else {
              obj.Underline = Convert.ToBoolean(reader.Value);
            }
            break;
          case "allowChangeProgress":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Strike = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTaskbarCellType", fieldName, reader);
            } else {
              obj.Strike = Convert.ToBoolean(reader.Value);
            }
            break;
          case "allowDragNewTask":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Shadow = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTaskbarCellType", fieldName, reader);
            } else {
              obj.Shadow = Convert.ToBoolean(reader.Value);
            }
            break;
          default:
            // Unknown names are passed to the handler, which is expected to consume their value so
            // the loop's next Read reaches the following property.
            binder.SkipUnknownProperty("SjsTaskbarCellType", fieldName, reader);
            break;
          }
          break;
        // Returning from inside the loop leaves the reader on this object's EndObject, the
        // position the callers' depth checks expect.
        case JsonToken.EndObject:
          return;
        default:
          // If Read reports no more tokens before EndObject, the loop simply ends without
          // throwing.
          throw binder.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End SjsTaskbarCellType

    // ------------------------------ Start SjsTimescaleCellType
    private static ChartStyle ReadTimescaleCellStyle(JsonReader reader, UnknownValueHandler binder) {
      // A reader that has read nothing yet reports None, and one Read moves it to the first token.
      // That Read's result is not checked, so an empty input falls through to the StartObject
      // test.
      if (reader.TokenType == JsonToken.None) {
        reader.Read();
      }
      // A string, number, array or other non-object is handed to the handler with the start-object
      // marker and yields null instead of throwing.
      if (reader.TokenType != JsonToken.StartObject) {
        binder.SkipUnknownValue("SjsTimescaleCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      // A new ChartStyle per call, so properties absent from the JSON keep whatever a fresh
      // ChartStyle holds.
      var obj = new ChartStyle();
      // Newtonsoft reports a StartObject and its matching EndObject at the same Depth, with
      // property names one level deeper.
      var startDepth = reader.Depth;

      // Step inside so the Properties loop starts on the first name or, for {}, directly on
      // EndObject.
      if (!reader.Read()) {
        throw binder.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ReadTimescaleCellStyleProperties(reader, obj, binder);
      // For {"marginTop":4} starting at depth 2, the name and number are at depth 3 and EndObject
      // is back at 2, so this passes. If the loop stopped anywhere else, this throws.
      if (reader.Depth != startDepth) {
        throw binder.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return obj;
    }


    /// <summary>
    /// Same dispatch as the taskbar loop, filling a ChartStyle. typeName goes into Label, marginTop
    /// into Width, marginBottom into Height, backColor as text into Kind, the three tier text
    /// styles into Start, Middle and End, and allowDragScroll into Visible.
    /// </summary>
    private static void ReadTimescaleCellStyleProperties(JsonReader reader, ChartStyle obj, UnknownValueHandler binder) {
      do {
        switch (reader.TokenType) {
        case JsonToken.PropertyName:
          var fieldName = (string) reader.Value;
          switch (fieldName) {
          case "typeName":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              // Null clears Label; the last occurrence of a duplicate key wins, as in every case
              // below.
              obj.Label = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTimescaleCellType", fieldName, reader);
            } else {
              obj.Label = Convert.ToString(reader.Value);
            }
            break;
          case "marginTop":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Width = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTimescaleCellType", fieldName, reader);
            } else {
              obj.Width = Convert.ToDouble(reader.Value);
            }
            break;
          case "marginBottom":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Height = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTimescaleCellType", fieldName, reader);
            } else {
              obj.Height = Convert.ToDouble(reader.Value);
            }
            break;
          case "backColor":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Kind = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTimescaleCellType", fieldName, reader);
            } else {
              // The backColor value is kept as text in Kind; a number such as 255 becomes "255".
              obj.Kind = Convert.ToString(reader.Value);
            }
            break;
          case "topTierTextStyle":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Start = null;
            } else {
              // Non-null tier styles go through ReadTaskbarTextStyle, so a scalar here yields null
              // rather than an exception.
              obj.Start = ReadTaskbarTextStyle(reader, binder);
            }
            break;
          case "middleTierTextStyle":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Middle = null;
            } else {
              obj.Middle = ReadTaskbarTextStyle(reader, binder);
            }
            break;
          case "bottomTierTextStyle":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.End = null;
            } else {
              obj.End = ReadTaskbarTextStyle(reader, binder);
            }
            break;
          case "allowDragScroll":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Visible = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsTimescaleCellType", fieldName, reader);
            } else {
              // Same Convert.ToBoolean rules as the taskbar flags: numbers are tested against
              // zero, and unrecognized strings throw.
              obj.Visible = Convert.ToBoolean(reader.Value);
            }
            break;
          default:
            binder.SkipUnknownProperty("SjsTimescaleCellType", fieldName, reader);
            break;
          }
          break;
        case JsonToken.EndObject:
          return;
        default:
          throw binder.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
      // Reached only when Read returns false before EndObject; the caller's depth comparison is
      // then the remaining check.
      return;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End SjsTimescaleCellType

    // ------------------------------ Start SjsFileUploadCellType
    private static ShapeFormat ReadFileUploadCellStyle(JsonReader reader, UnknownValueHandler binder) {
      // Same entry protocol as the other object readers: None triggers one unchecked Read, and a
      // non-object gives null.
      if (reader.TokenType == JsonToken.None) {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject) {
        binder.SkipUnknownValue("SjsFileUploadCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      // A new ShapeFormat per call, so properties absent from the JSON keep whatever a fresh
      // ShapeFormat holds.
      var obj = new ShapeFormat();
      // Recorded before stepping inside, so the later check compares against the StartObject's own
      // depth.
      var startDepth = reader.Depth;

      if (!reader.Read()) {
        throw binder.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ReadFileUploadCellStyleProperties(reader, obj, binder);
      // Throws unless ReadFileUploadCellStyleProperties returned on the EndObject that matches
      // this StartObject.
      if (reader.Depth != startDepth) {
        throw binder.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return obj;
    }


    /// <summary>
    /// Fills a ShapeFormat. The four margins go to sides with other names: marginTop into Left,
    /// marginRight into Top, marginBottom into Right, and marginLeft into Bottom. maxSize goes into
    /// Opacity, accept into Color, the three enable flags into Underline, Strike and Hidden, and
    /// valuePath into Tag.
    /// </summary>
    private static void ReadFileUploadCellStyleProperties(JsonReader reader, ShapeFormat obj, UnknownValueHandler binder) {
      do {
        switch (reader.TokenType) {
        case JsonToken.PropertyName:
          var fieldName = (string) reader.Value;
          switch (fieldName) {
          case "typeName":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Name = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              obj.Name = Convert.ToString(reader.Value);
            }
            break;
          case "marginTop":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Left = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              // Integer margins widen to double; "marginTop": 3 stores 3.0.
              obj.Left = Convert.ToDouble(reader.Value);
            }
            break;
          case "marginRight":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Top = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              obj.Top = Convert.ToDouble(reader.Value);
            }
            break;
          case "marginBottom":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Right = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              obj.Right = Convert.ToDouble(reader.Value);
            }
            break;
          case "marginLeft":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Bottom = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              obj.Bottom = Convert.ToDouble(reader.Value);
            }
            break;
          case "maxSize":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Opacity = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              // maxSize is stored as a double, so 500 becomes 500.0; a non-numeric string throws
              // FormatException.
              obj.Opacity = Convert.ToDouble(reader.Value);
            }
            break;
          case "accept":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Color = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              // The accept value is stored as text, so a numeric token becomes its string form.
              obj.Color = Convert.ToString(reader.Value);
            }
            break;
          case "isPreviewEnabled":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Underline = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              obj.Underline = Convert.ToBoolean(reader.Value);
            }
            break;
          case "isDownloadEnabled":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Strike = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              obj.Strike = Convert.ToBoolean(reader.Value);
            }
            break;
          case "isClearEnabled":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Hidden = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              // isClearEnabled is stored in Hidden, using the same Convert.ToBoolean rules as the
              // other flags.
              obj.Hidden = Convert.ToBoolean(reader.Value);
            }
            break;
          case "valuePath":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Tag = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsFileUploadCellType", fieldName, reader);
            } else {
              // valuePath is kept as text in Tag; arrays and objects are skipped and leave Tag
              // unchanged.
              obj.Tag = Convert.ToString(reader.Value);
            }
            break;
          default:
            binder.SkipUnknownProperty("SjsFileUploadCellType", fieldName, reader);
            break;
          }
          break;
        case JsonToken.EndObject:
          return;
        default:
          throw binder.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
      // Reached only if the input runs out before EndObject; the caller's depth check follows.
      return;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End SjsFileUploadCellType

    // ------------------------------ Start SjsProjectTaskbarTextStyle
    internal static IndexedRef ReadTaskbarTextStyle(JsonReader reader, UnknownValueHandler binder) {
      // Shared by the taskbar and timescale loops for every nested text-style property. It returns
      // a fresh IndexedRef, or null when the value is not an object.
      if (reader.TokenType == JsonToken.None) {
        reader.Read();
      }
      // Callers pass every non-null token here, so this check is what turns a scalar or array text
      // style into null.
      if (reader.TokenType != JsonToken.StartObject) {
        binder.SkipUnknownValue("SjsProjectTaskbarTextStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      var obj = new IndexedRef();
      // The EndObject of this text style is reported at this same depth, which the check after the
      // loop relies on.
      var startDepth = reader.Depth;

      if (!reader.Read()) {
        throw binder.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // On return the reader sits on this object's EndObject, which the calling loop treats as the
      // last token of the property value.
      ReadTaskbarTextStyleProperties(reader, obj, binder);
      if (reader.Depth != startDepth) {
        throw binder.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return obj;
    }


    /// <summary>
    /// Maps a text style onto IndexedRef: font into Source, color into Target, and textDecoration
    /// into Index as an integer.
    /// </summary>
    private static void ReadTaskbarTextStyleProperties(JsonReader reader, IndexedRef obj, UnknownValueHandler binder) {
      do {
        switch (reader.TokenType) {
        case JsonToken.PropertyName:
          var fieldName = (string) reader.Value;
          switch (fieldName) {
          case "font":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Source = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsProjectTaskbarTextStyle", fieldName, reader);
            } else {
              // A font given as a number is stringified rather than rejected.
              obj.Source = Convert.ToString(reader.Value);
            }
            break;
          case "color":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Target = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsProjectTaskbarTextStyle", fieldName, reader);
            } else {
              // color is stored as text; a numeric color token becomes its decimal string.
              obj.Target = Convert.ToString(reader.Value);
            }
            break;
          case "textDecoration":
            if (!reader.Read()) {
              throw binder.CreateException("Error reading from JsonReader. File was truncated.");
            }
            if (reader.TokenType == JsonToken.Null) {
              obj.Index = null;
            } else if (reader.TokenType == JsonToken.StartArray || 
                       reader.TokenType == JsonToken.StartObject) {
              binder.SkipUnknownValue("SjsProjectTaskbarTextStyle", fieldName, reader);
            } else {
              // Convert.ToInt32 rounds a fractional number to the nearest integer, taking the even
              // one at .5, so 2.5 gives 2 and 3.5 gives 4. Values outside the Int32 range throw
              // OverflowException, and non-numeric strings throw FormatException.
              obj.Index = Convert.ToInt32(reader.Value);
            }
            break;
          default:
            // Unknown text-style properties are skipped by the handler under the text-style type
            // name.
            binder.SkipUnknownProperty("SjsProjectTaskbarTextStyle", fieldName, reader);
            break;
          }
          break;
        case JsonToken.EndObject:
          return;
        default:
          throw binder.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
      return;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End SjsProjectTaskbarTextStyle

    // ------------------------------ Start IReadOnlyListOfSjsCellButton

    private static IReadOnlyList<Styles.CellStyleData> ReadCellButtons(JsonReader reader, UnknownValueHandler binder) {
      // Unlike the object readers, an input that ends before any token throws here.
      if (reader.TokenType == JsonToken.None && !reader.Read()) {
        throw binder.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      // Any non-array token, Null included, is reported to the handler with the start-array marker
      // and yields null instead of a list.
      if (reader.TokenType != JsonToken.StartArray) {
        binder.SkipUnknownValue("IReadOnlyListOfSjsCellButton", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }

      // Built as a List but returned through IReadOnlyList.
      var array = new List<Styles.CellStyleData>();
      var startDepth = reader.Depth;
      // Step to the first element. For [] this lands straight on EndArray, so Populate returns at
      // once and the result is an empty list, not null.
      if (!reader.Read()) {
        throw binder.CreateException("Error reading from JsonReader. File was truncated.");
      }

      PopulateCellButtons(reader, array, binder);
      // Newtonsoft reports EndArray at the StartArray's depth, so this passes only when Populate
      // stopped on the matching EndArray.
      if (reader.Depth != startDepth) {
        throw binder.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return array;
    }


    /// <summary>
    /// Appends exactly one entry per array element, so positions match the JSON. For example,
    /// [{...}, null, 7] gives three entries: the element reader's result, null, and a null
    /// placeholder after the handler is told about the 7.
    /// </summary>
    private static void PopulateCellButtons(JsonReader reader, List<Styles.CellStyleData> array, UnknownValueHandler binder) {
      do {
        Styles.CellStyleData val;
        switch (reader.TokenType) {
        case JsonToken.StartObject:
          // The element reader is expected to stop on the element's EndObject so the loop's Read
          // moves to the next element.
          val = StyleJsonReader.ReadCellButton(reader, binder);
          break;
        case JsonToken.Null:
          val = null;
          break;
        case JsonToken.EndArray:
          // Returning before Add keeps EndArray out of the list and leaves the reader where the
          // depth check expects it.
          return;
        default:
          // Scalars and nested arrays are reported and stored as null placeholders rather than
          // dropped.
          binder.SkipUnknownValue("IReadOnlyListOfSjsCellButton", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          val = null;
          break;
        }

        // Null results are added as well; consumers must tolerate null entries.
        array.Add(val);
      } while (reader.Read());
      return;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End IReadOnlyListOfSjsCellButton

    // ------------------------------ Start IReadOnlyListOfSjsDropDown

    private static IReadOnlyList<StyleEntry2> ReadDropDownItems(JsonReader reader, UnknownValueHandler binder) {
      // Same array protocol as the cell-button reader: an empty input throws, and a non-array
      // returns null.
      if (reader.TokenType == JsonToken.None && !reader.Read()) {
        throw binder.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType != JsonToken.StartArray) {
        binder.SkipUnknownValue("IReadOnlyListOfSjsDropDown", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }

      // Positions in this list follow the JSON array, with null placeholders for null or rejected
      // elements.
      var array = new List<StyleEntry2>();
      var startDepth = reader.Depth;
      if (!reader.Read()) {
        throw binder.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // Populate returns on EndArray; any other stopping point fails the depth check below.
      PopulateDropDownItems(reader, array, binder);
      if (reader.Depth != startDepth) {
        throw binder.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return array;
    }


    /// <summary>
    /// One entry per element: objects go to ReadDropDown, and nulls and rejected values become null
    /// entries.
    /// </summary>
    private static void PopulateDropDownItems(JsonReader reader, List<StyleEntry2> array, UnknownValueHandler binder) {
      do {
        StyleEntry2 val;
        switch (reader.TokenType) {
        case JsonToken.StartObject:
          // ReadDropDown receives the reader on the element's StartObject.
          val = ReadDropDown(reader, binder);
          break;
        case JsonToken.Null:
          val = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          binder.SkipUnknownValue("IReadOnlyListOfSjsDropDown", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          val = null;
          break;
        }

        array.Add(val);
      } while (reader.Read());
      return;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End IReadOnlyListOfSjsDropDown

    // ------------------------------ Start IReadOnlyListOfSjsLosslessGradientStop

    private static IReadOnlyList<WorksheetStyles.DataPoint> ReadGradientStops(JsonReader reader, UnknownValueHandler binder) {
      // Same array protocol: an empty input throws, and a non-array is skipped and yields null.
      if (reader.TokenType == JsonToken.None && !reader.Read()) {
        throw binder.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType != JsonToken.StartArray) {
        binder.SkipUnknownValue("IReadOnlyListOfSjsLosslessGradientStop", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }

      // An empty JSON array gives an empty list here, not null.
      var array = new List<WorksheetStyles.DataPoint>();
      var startDepth = reader.Depth;
      if (!reader.Read()) {
        throw binder.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // Populate is entered on the first element or on EndArray.
      PopulateGradientStops(reader, array, binder);
      if (reader.Depth != startDepth) {
        throw binder.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return array;
    }


    /// <summary>
    /// Gradient stops keep their array positions; a stop that is null or not an object becomes a
    /// null entry.
    /// </summary>
    private static void PopulateGradientStops(JsonReader reader, List<WorksheetStyles.DataPoint> array, UnknownValueHandler binder) {
      do {
        WorksheetStyles.DataPoint val;
        switch (reader.TokenType) {
        case JsonToken.StartObject:
          // Element parsing is delegated to StyleJsonReader.ReadGradientStop2, starting on the
          // element's StartObject.
          val = StyleJsonReader.ReadGradientStop2(reader, binder);
          break;
        case JsonToken.Null:
          val = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          binder.SkipUnknownValue("IReadOnlyListOfSjsLosslessGradientStop", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          val = null;
          break;
        }

        array.Add(val);
      } while (reader.Read());
      return;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End IReadOnlyListOfSjsLosslessGradientStop

    // ------------------------------ Start IReadOnlyListOfSjsStringOrCellTypeItemOption

    private static IReadOnlyList<Styles.StyleKey2> ReadStringCellTypeOptions(JsonReader reader, UnknownValueHandler binder) {
      // Same array protocol: an empty input throws, and a non-array is skipped and yields null.
      if (reader.TokenType == JsonToken.None && !reader.Read()) {
        throw binder.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType != JsonToken.StartArray) {
        binder.SkipUnknownValue("IReadOnlyListOfSjsStringOrCellTypeItemOption", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }

      // Entries may be null where the JSON held null or a rejected value.
      var array = new List<Styles.StyleKey2>();
      var startDepth = reader.Depth;
      if (!reader.Read()) {
        throw binder.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // Populate stops on EndArray, which the depth check below confirms.
      PopulateStringCellTypeOptions(reader, array, binder);
      if (reader.Depth != startDepth) {
        throw binder.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return array;
    }


    /// <summary>
    /// One entry per element, accepting both object and bare string elements.
    /// </summary>
    private static void PopulateStringCellTypeOptions(JsonReader reader, List<Styles.StyleKey2> array, UnknownValueHandler binder) {
      do {
        Styles.StyleKey2 val;
        switch (reader.TokenType) {
        case JsonToken.StartObject:
        // A string element shares the object path, so ["a", {...}] yields two entries produced by
        // the same element reader.
        case JsonToken.String:
          val = StyleJsonReader.ReadStringOrCellTypeItemOption(reader, binder);
          break;
        case JsonToken.Null:
          val = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          // Numbers, booleans and nested arrays are rejected and stored as null.
          binder.SkipUnknownValue("IReadOnlyListOfSjsStringOrCellTypeItemOption", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          val = null;
          break;
        }

        array.Add(val);
      } while (reader.Read());
      return;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End IReadOnlyListOfSjsStringOrCellTypeItemOption

    // ------------------------------ Start IReadOnlyListOfSjsCheckBoxListItem

    private static IReadOnlyList<StyleItem2> ReadCheckBoxItems(JsonReader reader, UnknownValueHandler binder) {
      // Same array protocol: an empty input throws, and a non-array is skipped and yields null.
      if (reader.TokenType == JsonToken.None && !reader.Read()) {
        throw binder.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType != JsonToken.StartArray) {
        binder.SkipUnknownValue("IReadOnlyListOfSjsCheckBoxListItem", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }

      // Entries line up with the JSON elements, with nulls for null or rejected items.
      var array = new List<StyleItem2>();
      var startDepth = reader.Depth;
      if (!reader.Read()) {
        throw binder.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // Populate is entered on the first element or, for [], directly on EndArray.
      PopulateCheckBoxItems(reader, array, binder);
      if (reader.Depth != startDepth) {
        throw binder.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return array;
    }


    /// <summary>
    /// Like the option list, this accepts objects and strings as items and keeps one entry per
    /// element.
    /// </summary>
    private static void PopulateCheckBoxItems(JsonReader reader, List<StyleItem2> array, UnknownValueHandler binder) {
      do {
        StyleItem2 val;
        switch (reader.TokenType) {
        case JsonToken.StartObject:
        // A plain string item reaches StyleJsonReader.ReadCheckBoxListItem just as an object item
        // does.
        case JsonToken.String:
          val = StyleJsonReader.ReadCheckBoxListItem(reader, binder);
          break;
        case JsonToken.Null:
          val = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          // Other element kinds are reported under the check-box list type name and stored as
          // null.
          binder.SkipUnknownValue("IReadOnlyListOfSjsCheckBoxListItem", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          val = null;
          break;
        }

        array.Add(val);
      } while (reader.Read());
      return;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^ End IReadOnlyListOfSjsCheckBoxListItem

  }
}
