/*
 * Turns tokens from a Newtonsoft JsonReader into VML drawing model objects. Relationship objects
 * become VmlBounds, a relationships object becomes VmlHeader, a shape's keys fill a
 * ShapeDefinition, and several JSON arrays become lists of shape, ID-map, fill and path-segment
 * items. Each object reader checks for StartObject, records its depth, steps inside and hands off
 * to a property loop that runs until EndObject; each list reader does the same with StartArray and
 * an element loop that runs until EndArray. The loops all start on the first token inside the
 * container and stop on its closing token, so the caller's depth comparison can confirm the
 * container was read to its end. Values of an unexpected shape go to the UnknownValueHandler,
 * while input that ends right after a key throws.
 */
#nullable enable
using System;
using GrapeCity.Documents.Excel.AutoIo.VmlDrawing;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class VmlJsonReader
  {
    /// <summary>
    /// Fills o from one JSON object's keys. The reader must already be on the first token after
    /// StartObject, and it is left on the matching EndObject. Every scalar key follows one pattern:
    /// step to the value, clear the target on null, hand an object or array to SkipUnknownValue,
    /// and otherwise stringify the value and pass it through the XmlEntityEscaper-based converter.
    /// Keys are matched case-sensitively and in full by the switch.
    /// </summary>
    private static void ReadShapeProperties(JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition o, UnknownValueHandler serializer)
    {
      // A do/while is used because the caller has already advanced onto the first token. For an
      // empty object that token is EndObject, so the first pass returns at once without reading
      // further.
      do
      {
        switch (reader.TokenType)
        {
        case JsonToken.PropertyName:
          // Newtonsoft puts the key text in Value on a PropertyName token, so this cast holds on
          // this branch.
          string propName = (string)reader.Value;
          // A key that appears twice is assigned twice and the later value wins. For example,
          // {"angle":"10","angle":"20"} leaves Angle holding the converted "20".
          switch (propName)
          {
          // The "data" key fills Offset.
          case "data":
            {
              // The Read after a key must land on that key's value. A false return means the input
              // ended right after the key, and this is reported as truncation instead of leaving
              // Offset unset.
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              // An explicit JSON null clears Offset. This differs from an absent key, where Offset
              // keeps whatever value o already had.
              if (reader.TokenType == JsonToken.Null)
              {
                o.Offset = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                // A nested object or array cannot become a string, so it is skipped and Offset is
                // left unchanged. The loop's next Read reaches the following key only if
                // SkipUnknownValue leaves the reader on the skipped container's closing token.
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                // Numbers and booleans arrive as typed values, so Convert.ToString formats them
                // with the current culture before conversion. true becomes "True", 12 becomes
                // "12", and a double 1.5 becomes "1,5" under a culture that uses a decimal comma.
                o.Offset = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "gradientshapeok" key fills Horizontal. Its null, container and scalar branches
          // match those of "data".
          case "gradientshapeok":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              // Only the JSON null token reaches this branch; an empty string "" is a String token
              // and goes through the converter instead.
              if (reader.TokenType == JsonToken.Null)
              {
                o.Horizontal = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Horizontal = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "o:" prefix is part of the matched text, so a bare "connecttype" key falls to the
          // default branch instead of filling Vertical.
          case "o:connecttype":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Vertical = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Vertical = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "color2" key fills Opacity. Because matching is exact, "color2" never reaches the
          // "color" case further down.
          case "color2":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Opacity = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Opacity = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "o:opacity2" key fills Spread. As with every prefixed key here, the whole string
          // including the prefix must match.
          case "o:opacity2":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Spread = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Spread = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "recolor" key fills Radius.
          case "recolor":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Radius = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Radius = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "rotate" key fills Distance, while the separate "rotation" key further down fills
          // Border.
          case "rotate":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Distance = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Distance = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "angle" key fills Angle. A numeric value such as 90 is stored as the string "90",
          // not as a number.
          case "angle":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Angle = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Angle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "colors" key fills Size. Only a scalar is accepted, so an array given for it is
          // skipped instead of being joined into text.
          case "colors":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Size = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Size = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "method" key fills Scale.
          case "method":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Scale = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Scale = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "focusposition" key fills Skew, and the shorter "focus" key below fills Tint.
          // Exact matching keeps the two apart.
          case "focusposition":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Skew = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Skew = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "focus" key fills Tint.
          case "focus":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Tint = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Tint = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "type" key fills Shade.
          case "type":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Shade = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Shade = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "weight" key fills Rotation, while "style" fills Weight.
          case "weight":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Rotation = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Rotation = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "linestyle" key fills Alignment.
          case "linestyle":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Alignment = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "joinstyle" key fills Inset, and the "inset" key fills Dash.
          case "joinstyle":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Inset = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Inset = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "dashStyle" key fills Margin. Because matching is case-sensitive, an
          // all-lower-case "dashstyle" key goes to the default branch.
          case "dashStyle":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Margin = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Margin = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "obscured" key fills Padding. A JSON boolean true ends up as the text "True" after
          // Convert.ToString.
          case "obscured":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Padding = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Padding = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "rotation" key fills Border.
          case "rotation":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Border = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Border = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "text" key fills BorderRadius.
          case "text":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.BorderRadius = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.BorderRadius = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "style" key fills Weight.
          case "style":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Weight = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Weight = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "inset" key fills Dash.
          case "inset":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Dash = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Dash = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "ObjectType" key, with its capital letters, fills Caps.
          case "ObjectType":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Caps = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Caps = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "color" key fills Text.
          case "color":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Text = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // Unlike the scalar keys, "c_" has no container check. Any non-null token, including a
          // string or number, is passed to ReadValueList, so how a non-array value is handled
          // rests with that reader. Its result replaces ShapeEntries wholesale.
          case "c_":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.ShapeEntries = null;
              }
              else
              {
                // The Read above has already moved past the key, so ReadValueList starts on the
                // value token itself.
                o.ShapeEntries = ReadValueList(reader, serializer);
              }
            }
            break;
          // The "opacity" key fills Caption.
          case "opacity":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Caption = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "o:relid" key fills Tooltip.
          case "o:relid":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Tooltip = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Tooltip = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "o:title" key fills Help.
          case "o:title":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Help = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Help = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "n_" key fills Note. The other two object readers also handle an "n_" key, each
          // into its own target.
          case "n_":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Note = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Note = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "v:ext" key fills Info.
          case "v:ext":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Info = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, reader);
              }
              else
              {
                o.Info = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          default:
            // Any key not listed above goes to SkipUnknownProperty, so an extra key does not stop
            // the read. That call must consume the key's value so that the loop's next Read lands
            // on the following key or on EndObject.
            serializer.SkipUnknownProperty("SjsJsonAnonymousType207", propName, reader);
            break;
          }
          // This leaves the outer switch. The while condition's Read then moves on to the next key
          // or to EndObject.
          break;
        case JsonToken.EndObject:
          // The method returns while still on EndObject without reading past it. This lets the
          // caller compare depths and lets an enclosing loop's own Read step beyond this object.
          return;
        default:
          // Any token other than a key or EndObject aborts the read; this includes a stray
          // StartObject, which is what arrives if the caller forgot to step inside first.
          throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Builds a VmlBounds from one JSON object and returns null for anything else. For
    /// {"Id":"rId1"} read from the start, StartObject is at depth 0; the loop sets Top from "rId1"
    /// and stops on EndObject, also at depth 0; the depths match, so the object is returned.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds ReadRelationship(JsonReader reader, UnknownValueHandler serializer)
    {
      if (reader.TokenType == JsonToken.None)
      {
        // A reader that has not produced any token yet reports None, and one Read primes it. The
        // result is not checked, so an empty input stays at None and takes the non-object branch
        // below.
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        // Any non-object value, including a JSON null, is handed to SkipUnknownValue with the
        // start-object marker and yields null instead of an exception.
        serializer.SkipUnknownValue("SjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      // Keys absent from the JSON leave the new object's properties at their initial values.
      var o = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds();
      // This is the depth of the StartObject token. The matching EndObject reports the same depth,
      // and the check after the property loop relies on that.
      int depth = reader.Depth;
      // This moves onto the first key, or onto EndObject for {}. ReadRelationshipProperties must
      // start there, because on StartObject it would throw as on an unexpected token.
      if (!reader.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ReadRelationshipProperties(reader, o, serializer);
      // A mismatch means the property loop ended somewhere other than this object's closing token,
      // so the result is refused instead of returned half-read.
      if (reader.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// This is the same key loop as ReadShapeProperties, for VmlBounds. All four known keys are
    /// scalar, so no list reader is involved, and skipped values are reported under the
    /// "SjsCtRelationship" label.
    /// </summary>
    private static void ReadRelationshipProperties(JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds o, UnknownValueHandler serializer)
    {
      do
      {
        switch (reader.TokenType)
        {
        case JsonToken.PropertyName:
          string propName = (string)reader.Value;
          switch (propName)
          {
          // The "n_" key fills Left. A null clears it, and a container is skipped and leaves it
          // unchanged.
          case "n_":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Left = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationship", propName, reader);
              }
              else
              {
                o.Left = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "Id" key fills Top. A value such as "rId3" is passed through the converter and
          // stored.
          case "Id":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Top = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                // An object or array given as Id leaves Top at its earlier value, and reading
                // continues with the next key.
                serializer.SkipUnknownValue("SjsCtRelationship", propName, reader);
              }
              else
              {
                o.Top = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "Type" key fills Right.
          case "Type":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Right = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationship", propName, reader);
              }
              else
              {
                o.Right = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // The "Target" key fills Bottom. A numeric Target such as 7 is stored as the string "7"
          // after Convert.ToString.
          case "Target":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Bottom = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationship", propName, reader);
              }
              else
              {
                o.Bottom = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          default:
            // Unknown relationship keys are skipped with the key name, so extra attributes in the
            // JSON do not fail the read.
            serializer.SkipUnknownProperty("SjsCtRelationship", propName, reader);
            break;
          }
          break;
        case JsonToken.EndObject:
          // The method stops on EndObject so that ReadRelationship's depth check sees the object's
          // own depth.
          return;
        default:
          // A non-key token inside the object, such as a bare value, ends the read with an
          // exception.
          throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Follows the same entry steps as ReadRelationship but produces a VmlHeader. The two differ
    /// only in the property reader they call and in the label passed to the handler.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlHeader ReadRelationshipsDocument(JsonReader reader, UnknownValueHandler serializer)
    {
      if (reader.TokenType == JsonToken.None)
      {
        // This primes a reader that has not started. An input with no tokens falls through to the
        // skip branch and returns null.
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        // A non-object value, null included, is skipped and yields null, so callers must be ready
        // for a missing header.
        serializer.SkipUnknownValue("SjsCtRelationships", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      var o = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlHeader();
      // The StartObject depth recorded here is compared after the property loop to prove it
      // stopped on the matching EndObject.
      int depth = reader.Depth;
      // This steps off StartObject, because the property loop accepts only keys and EndObject.
      if (!reader.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ReadRelationshipsDocumentProperties(reader, o, serializer);
      if (reader.Depth != depth)
      {
        // This is reached when the property loop has stopped anywhere but the header object's
        // closing token.
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// Reads the header keys: "n_" fills Title, "xmlns" fills Description and "c_" fills
    /// Rectangles. Only "c_" is read as a nested value, through ReadRelationshipList, and its
    /// result replaces Rectangles.
    /// </summary>
    private static void ReadRelationshipsDocumentProperties(JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlHeader o, UnknownValueHandler serializer)
    {
      do
      {
        switch (reader.TokenType)
        {
        case JsonToken.PropertyName:
          string propName = (string)reader.Value;
          switch (propName)
          {
          case "n_":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                // A JSON null clears Title, whereas a missing "n_" key leaves the new header's
                // initial value.
                o.Title = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationships", propName, reader);
              }
              else
              {
                o.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          // "xmlns" is matched here as an ordinary key, and its string fills Description.
          case "xmlns":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Description = null;
              }
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationships", propName, reader);
              }
              else
              {
                o.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              }
            }
            break;
          case "c_":
            {
              if (!reader.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (reader.TokenType == JsonToken.Null)
              {
                o.Rectangles = null;
              }
              else
              {
                // No container check comes before ReadRelationshipList, so it receives whatever
                // non-null token follows "c_". A JSON null clears Rectangles instead.
                o.Rectangles = ReadRelationshipList(reader, serializer);
              }
            }
            break;
          default:
            // Any other header key is skipped under the "SjsCtRelationships" label, so extra keys
            // do not stop the read.
            serializer.SkipUnknownProperty("SjsCtRelationships", propName, reader);
            break;
          }
          break;
        case JsonToken.EndObject:
          // The method returns on EndObject, leaving the reader at the depth that
          // ReadRelationshipsDocument recorded.
          return;
        default:
          throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a JSON array into a list of ShapeOptions with one entry per element, or returns null
    /// when the value is not an array. For example, [{...}, null, 5] yields three entries: the
    /// object built by ReadShapeTypeElement, then null, then null again after 5 is skipped.
    /// </summary>
    private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions> ReadShapeElementList(JsonReader reader, UnknownValueHandler serializer)
    {
      // Unlike the object readers, a reader still at None that cannot advance throws here, so an
      // empty input is an error for lists.
      if (reader.TokenType == JsonToken.None && !reader.Read())
      {
        throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType != JsonToken.StartArray)
      {
        // A non-array value, JSON null included, is skipped with the start-array marker and yields
        // null. Callers must tell this apart from an empty list.
        serializer.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType6", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }
      // The result is built as a List but returned through the IReadOnlyList return type.
      var o = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions>();
      int depth = reader.Depth;
      // After this Read the reader sits on the first element or, for [], on EndArray. An empty
      // array therefore returns an empty list, not null.
      if (!reader.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateShapeElementList(reader, o, serializer);
      // Equal depths show that the element loop stopped on this array's own EndArray.
      if (reader.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// Adds one entry per array element and returns on EndArray, leaving the reader there for the
    /// caller's depth check.
    /// </summary>
    private static void PopulateShapeElementList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions> o, UnknownValueHandler serializer)
    {
      do
      {
        GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions item;
        switch (reader.TokenType)
        {
        case JsonToken.StartObject:
          // ReadShapeTypeElement receives the reader on the element's StartObject. The while
          // condition's Read then assumes it has stopped on that element's closing token.
          item = ReadShapeTypeElement(reader, serializer);
          break;
        case JsonToken.Null:
          // A null element is kept as a null entry so that later elements keep their indexes.
          item = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          // Strings, numbers, nested arrays and other non-object elements are skipped with the
          // array-element marker and still add a null. Every element read therefore adds exactly
          // one entry.
          serializer.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType6", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          item = null;
          break;
        }
        // The Add sits after the switch so that each branch except EndArray contributes exactly
        // one entry.
        o.Add(item);
      }
      while (reader.Read());
    }

    /// <summary>
    /// Has the same structure as ReadShapeElementList, but each item is a VmlProperty built by
    /// ReadIdMap, and skipped values are reported as "IReadOnlyListOfSjsCtIdMap".
    /// </summary>
    private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlProperty> ReadIdMapList(JsonReader reader, UnknownValueHandler serializer)
    {
      // If the input ends before any token, the read fails here instead of returning null.
      if (reader.TokenType == JsonToken.None && !reader.Read())
      {
        throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType != JsonToken.StartArray)
      {
        // A non-array value yields null, and the "IdMap" list is then absent rather than empty.
        serializer.SkipUnknownValue("IReadOnlyListOfSjsCtIdMap", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }
      var o = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlProperty>();
      int depth = reader.Depth;
      // This steps onto the first element or onto EndArray, which is where PopulateIdMapList must
      // begin.
      if (!reader.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateIdMapList(reader, o, serializer);
      if (reader.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// Adds one VmlProperty or null per element and stops on EndArray. For [{...}, "x"] it adds
    /// ReadIdMap's result followed by null.
    /// </summary>
    private static void PopulateIdMapList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlProperty> o, UnknownValueHandler serializer)
    {
      do
      {
        GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlProperty item;
        switch (reader.TokenType)
        {
        case JsonToken.StartObject:
          // ReadIdMap begins on the element's StartObject and must end on its EndObject for the
          // loop's next Read to reach the following element.
          item = ReadIdMap(reader, serializer);
          break;
        case JsonToken.Null:
          item = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          // A scalar or nested array where an object is expected is skipped, and null keeps its
          // position.
          serializer.SkipUnknownValue("IReadOnlyListOfSjsCtIdMap", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          item = null;
          break;
        }
        o.Add(item);
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads an array of ShapeProperties, each built by ReadFillElement. Non-object elements become
    /// null entries, and a non-array value returns null.
    /// </summary>
    private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties> ReadEgShapeElementList(JsonReader reader, UnknownValueHandler serializer)
    {
      if (reader.TokenType == JsonToken.None && !reader.Read())
      {
        throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType != JsonToken.StartArray)
      {
        // This is the same non-array handling as the other list readers, reported under its own
        // label.
        serializer.SkipUnknownValue("IReadOnlyListOfSjsEgShapeElements", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }
      var o = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties>();
      int depth = reader.Depth;
      // Steps into the array so that the populate loop starts on an element or on EndArray.
      if (!reader.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateEgShapeElementList(reader, o, serializer);
      if (reader.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// Fills o element by element until EndArray. The list length equals the number of elements
    /// read, whatever their types.
    /// </summary>
    private static void PopulateEgShapeElementList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties> o, UnknownValueHandler serializer)
    {
      do
      {
        GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties item;
        switch (reader.TokenType)
        {
        case JsonToken.StartObject:
          // Object elements are passed to ReadFillElement, which must stop on their closing token.
          item = ReadFillElement(reader, serializer);
          break;
        case JsonToken.Null:
          item = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          // Non-object elements are skipped and recorded as null, so positions stay aligned with
          // the JSON array.
          serializer.SkipUnknownValue("IReadOnlyListOfSjsEgShapeElements", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
          item = null;
          break;
        }
        o.Add(item);
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for reading a list of VmlPathSegment items. The element loop lives in
    /// FillDrawingList, which must stop on EndArray for the depth check below to pass.
    /// </summary>
    private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment> ReadShapeFormulaList(JsonReader reader, UnknownValueHandler serializer)
    {
      if (reader.TokenType == JsonToken.None && !reader.Read())
      {
        throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (reader.TokenType != JsonToken.StartArray)
      {
        // A non-array value is skipped with the start-array marker, and the list is reported as
        // null.
        serializer.SkipUnknownValue("IReadOnlyListOfSjsCtF", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
        return null;
      }
      var o = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment>();
      int depth = reader.Depth;
      // A StartArray followed by the end of input is treated as truncation.
      if (!reader.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // FillDrawingList starts on the first element or on EndArray and adds into o in place.
      FillDrawingList(reader, o, serializer);
      // If the element loop ends anywhere but on this array's EndArray, the list is refused.
      if (reader.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      // The list is returned only after the depth check, so a partly read array never reaches the
      // caller.
      return o;
    }
  }
}
