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
    /// Reads the members of one object. The reader must already be past StartObject, on the first
    /// property name or on EndObject for an empty object. It returns while sitting on the matching
    /// EndObject, which the caller's depth check relies on.
    /// </summary>
    private static void ReadShapeProperties(JsonReader r, global::GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition o, UnknownValueHandler serializer)
    {
      do
      {
        // Each pass starts on a property name. Every case must leave the reader on the last token
        // of its value, so that the Read in the loop condition lands on the next name or on
        // EndObject.
        switch (r.TokenType)
        {
        // If a key appears twice, the later value overwrites the earlier one, because each case
        // assigns without checking.
        case JsonToken.PropertyName:
          string propName = (string)r.Value;
          switch (propName)
          {
          // The JSON keys and the model members are paired by this table, not by name: "data"
          // fills Offset, "gradientshapeok" fills Horizontal, and so on. Keep each key with its
          // assignment when reordering cases.
          case "data":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              // A JSON null clears the member rather than leaving the previous value.
              if (r.TokenType == JsonToken.Null)
              {
                o.Offset = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                // Any scalar token is accepted. Numbers and booleans become their Convert.ToString
                // text, so true gives "True" and 12 gives "12". Floating values follow the current
                // culture, so 1.5 can come out as "1,5".
                o.Offset = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "gradientshapeok":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Horizontal = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Horizontal = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "o:connecttype":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Vertical = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Vertical = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "color2":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Opacity = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Opacity = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "o:opacity2":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Spread = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Spread = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "recolor":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Radius = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Radius = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "rotate":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Distance = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Distance = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "angle":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Angle = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Angle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "colors":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Size = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Size = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "method":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Scale = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Scale = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "focusposition":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Skew = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Skew = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "focus":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Tint = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Tint = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "type":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Shade = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Shade = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "weight":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Rotation = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Rotation = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "linestyle":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Alignment = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "joinstyle":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Inset = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Inset = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "dashStyle":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Margin = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Margin = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "obscured":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Padding = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Padding = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "rotation":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Border = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Border = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "text":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.BorderRadius = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.BorderRadius = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "style":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Weight = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Weight = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "inset":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Dash = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Dash = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "ObjectType":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Caps = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Caps = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "color":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Text = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          // Unlike the scalar keys, every non-null token here, including a bare scalar, goes
          // straight to the list reader. Object and array tokens are not filtered first.
          case "c_":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                // Null leaves the list itself null, which is distinct from the empty list that an
                // empty array produces.
                o.ShapeEntries = null;
              }
              else
              {
                o.ShapeEntries = ReadValueList(r, serializer);
              }
            }
            break;
          case "opacity":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Caption = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "o:relid":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Tooltip = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Tooltip = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "o:title":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Help = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Help = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "n_":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Note = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Note = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "v:ext":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Info = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsJsonAnonymousType207", propName, r);
              }
              else
              {
                o.Info = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          // Unknown keys are handed to the handler together with the reader, and it must skip the
          // key's value. Otherwise the next loop step would treat that value as a property name
          // and raise the unexpected-token error.
          default:
            serializer.SkipUnknownProperty("SjsJsonAnonymousType207", propName, r);
            break;
          }
          // Leaves the outer switch only, so the loop's Read moves on to the next token after the
          // value.
          break;
        // End of this object. The reader stays on EndObject so the caller sees the same depth as
        // at StartObject.
        case JsonToken.EndObject:
          return;
        // Only property names and EndObject can occur at this level. Anything else means the
        // reader has lost its place.
        default:
          throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (r.Read());
    }

    /// <summary>
    /// Reads one relationship object into a VmlBounds. It returns null, after letting the handler
    /// skip the value, when the current token is not StartObject.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds ReadRelationship(JsonReader r, UnknownValueHandler serializer)
    {
      // At the very start of a stream no token has been read yet, so one Read is done first. Its
      // result is not checked here; an empty stream then falls through to the non-object branch
      // and returns null.
      if (r.TokenType == JsonToken.None)
      {
        r.Read();
      }
      if (r.TokenType != JsonToken.StartObject)
      {
        serializer.SkipUnknownValue("SjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
        return null;
      }
      var o = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds();
      // The depth of StartObject is recorded. After a well-formed object the reader is back on the
      // matching EndObject at this same depth.
      int depth = r.Depth;
      // This moves onto the first property name, or onto EndObject for {}. Hitting the end of
      // input here means the object was cut off.
      if (!r.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ReadRelationshipProperties(r, o, serializer);
      // This catches a property reader that stopped early or overran, for example when input ends
      // inside the object and the loop exits without reaching EndObject.
      if (r.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// As with shape properties, keys map to members by this table: "n_" to Left, "Id" to Top,
    /// "Type" to Right, "Target" to Bottom.
    /// </summary>
    private static void ReadRelationshipProperties(JsonReader r, global::GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds o, UnknownValueHandler serializer)
    {
      do
      {
        switch (r.TokenType)
        {
        case JsonToken.PropertyName:
          string propName = (string)r.Value;
          switch (propName)
          {
          case "n_":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Left = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationship", propName, r);
              }
              else
              {
                o.Left = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "Id":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Top = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationship", propName, r);
              }
              else
              {
                o.Top = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "Type":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Right = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationship", propName, r);
              }
              else
              {
                o.Right = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "Target":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Bottom = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationship", propName, r);
              }
              else
              {
                o.Bottom = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          default:
            serializer.SkipUnknownProperty("SjsCtRelationship", propName, r);
            break;
          }
          break;
        // Return on EndObject so ReadRelationship's depth check passes.
        case JsonToken.EndObject:
          return;
        default:
          throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (r.Read());
    }

    /// <summary>
    /// Reads the relationships container into a VmlHeader. It follows the same steps as
    /// ReadRelationship: one initial Read at stream start, null for a non-object, and a depth check
    /// after the members.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlHeader ReadRelationshipsDocument(JsonReader r, UnknownValueHandler serializer)
    {
      if (r.TokenType == JsonToken.None)
      {
        r.Read();
      }
      if (r.TokenType != JsonToken.StartObject)
      {
        serializer.SkipUnknownValue("SjsCtRelationships", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
        return null;
      }
      var o = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlHeader();
      int depth = r.Depth;
      if (!r.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ReadRelationshipsDocumentProperties(r, o, serializer);
      if (r.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// "n_" fills Title, "xmlns" fills Description and "c_" fills Rectangles through the
    /// relationship list reader. Other keys go to the handler.
    /// </summary>
    private static void ReadRelationshipsDocumentProperties(JsonReader r, global::GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlHeader o, UnknownValueHandler serializer)
    {
      do
      {
        switch (r.TokenType)
        {
        case JsonToken.PropertyName:
          string propName = (string)r.Value;
          switch (propName)
          {
          case "n_":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Title = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationships", propName, r);
              }
              else
              {
                o.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          case "xmlns":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Description = null;
              }
              else if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                serializer.SkipUnknownValue("SjsCtRelationships", propName, r);
              }
              else
              {
                o.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(r.Value));
              }
            }
            break;
          // Any non-null token is passed to the list reader unchanged. Its own StartArray check
          // decides whether the value is skipped.
          case "c_":
            {
              if (!r.Read())
              {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
              }
              if (r.TokenType == JsonToken.Null)
              {
                o.Rectangles = null;
              }
              else
              {
                o.Rectangles = ReadRelationshipList(r, serializer);
              }
            }
            break;
          default:
            serializer.SkipUnknownProperty("SjsCtRelationships", propName, r);
            break;
          }
          break;
        case JsonToken.EndObject:
          return;
        default:
          throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (r.Read());
    }

    /// <summary>
    /// Reads an array of shape options. Non-array input is skipped through the handler and yields
    /// null.
    /// </summary>
    private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions> ReadShapeElementList(JsonReader r, UnknownValueHandler serializer)
    {
      // Unlike the object readers, an empty stream at this point raises the truncation error
      // instead of returning null.
      if (r.TokenType == JsonToken.None && !r.Read())
      {
        throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (r.TokenType != JsonToken.StartArray)
      {
        serializer.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType6", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, r);
        return null;
      }
      // An empty array still yields an empty list, not null, because the populate step returns at
      // once on EndArray.
      var o = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions>();
      // The depth of StartArray is recorded. A well-formed array ends on the matching EndArray at
      // the same depth.
      int depth = r.Depth;
      if (!r.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateShapeElementList(r, o, serializer);
      if (r.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// Adds one entry per array element, in order, and stops on EndArray.
    /// </summary>
    private static void PopulateShapeElementList(JsonReader r, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions> o, UnknownValueHandler serializer)
    {
      // Every element adds exactly one entry, so positions match the JSON array. For example, [
      // {...}, null, 5 ] gives three entries, the last two null.
      do
      {
        GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions item;
        switch (r.TokenType)
        {
        case JsonToken.StartObject:
          // The element reader is expected to leave the reader on the element's EndObject, so the
          // loop's Read reaches the next element.
          item = ReadShapeTypeElement(r, serializer);
          break;
        case JsonToken.Null:
          item = null;
          break;
        case JsonToken.EndArray:
          return;
        // Scalars and nested arrays are not valid elements. The handler skips them and a null
        // placeholder keeps the index alignment.
        default:
          serializer.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType6", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, r);
          item = null;
          break;
        }
        // Null entries are added as well, so consumers of the list must allow null items.
        o.Add(item);
      }
      while (r.Read());
    }

    /// <summary>
    /// Reads an array of ID maps into VmlProperty items. It has the same structure and null rules
    /// as ReadShapeElementList.
    /// </summary>
    private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlProperty> ReadIdMapList(JsonReader r, UnknownValueHandler serializer)
    {
      if (r.TokenType == JsonToken.None && !r.Read())
      {
        throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (r.TokenType != JsonToken.StartArray)
      {
        serializer.SkipUnknownValue("IReadOnlyListOfSjsCtIdMap", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, r);
        return null;
      }
      var o = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlProperty>();
      int depth = r.Depth;
      if (!r.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateIdMapList(r, o, serializer);
      if (r.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// One entry per element. Null and unrecognised elements become null entries, so indices match
    /// the source array.
    /// </summary>
    private static void PopulateIdMapList(JsonReader r, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlProperty> o, UnknownValueHandler serializer)
    {
      do
      {
        GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlProperty item;
        switch (r.TokenType)
        {
        case JsonToken.StartObject:
          item = ReadIdMap(r, serializer);
          break;
        case JsonToken.Null:
          item = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          serializer.SkipUnknownValue("IReadOnlyListOfSjsCtIdMap", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, r);
          item = null;
          break;
        }
        o.Add(item);
      }
      while (r.Read());
    }

    /// <summary>
    /// Reads an array of shape elements. Each object element is read as a fill element into
    /// ShapeProperties.
    /// </summary>
    private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties> ReadEgShapeElementList(JsonReader r, UnknownValueHandler serializer)
    {
      if (r.TokenType == JsonToken.None && !r.Read())
      {
        throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (r.TokenType != JsonToken.StartArray)
      {
        serializer.SkipUnknownValue("IReadOnlyListOfSjsEgShapeElements", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, r);
        return null;
      }
      var o = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties>();
      int depth = r.Depth;
      if (!r.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateEgShapeElementList(r, o, serializer);
      if (r.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }

    /// <summary>
    /// One entry per element, in array order. Null and unrecognised elements become null entries.
    /// </summary>
    private static void PopulateEgShapeElementList(JsonReader r, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties> o, UnknownValueHandler serializer)
    {
      do
      {
        GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties item;
        switch (r.TokenType)
        {
        case JsonToken.StartObject:
          item = ReadFillElement(r, serializer);
          break;
        case JsonToken.Null:
          item = null;
          break;
        case JsonToken.EndArray:
          return;
        default:
          serializer.SkipUnknownValue("IReadOnlyListOfSjsEgShapeElements", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, r);
          item = null;
          break;
        }
        o.Add(item);
      }
      while (r.Read());
    }

    /// <summary>
    /// Reads an array of path segments. The elements are filled by FillDrawingList, which must stop
    /// on the closing EndArray for the depth check below to pass.
    /// </summary>
    private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment> ReadShapeFormulaList(JsonReader r, UnknownValueHandler serializer)
    {
      if (r.TokenType == JsonToken.None && !r.Read())
      {
        throw serializer.CreateException("Error reading JArray from JsonReader. File was truncated.");
      }
      if (r.TokenType != JsonToken.StartArray)
      {
        serializer.SkipUnknownValue("IReadOnlyListOfSjsCtF", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, r);
        return null;
      }
      // An empty array gives an empty list. A non-array value gives null after the handler has
      // skipped it.
      var o = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment>();
      int depth = r.Depth;
      if (!r.Read())
      {
        throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
      }
      FillDrawingList(r, o, serializer);
      // A mismatch means FillDrawingList did not stop on the EndArray that matches this
      // StartArray.
      if (r.Depth != depth)
      {
        throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return o;
    }
  }
}
