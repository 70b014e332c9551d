/*
 * Reads drawing effect and geometry objects from a Json.NET JsonReader and fills one result object
 * for each JSON object. Each ReadX method makes sure the reader is on a StartObject, steps inside,
 * runs the matching PopulateX loop, and then checks that the reader has returned to the object's
 * own depth, which is its EndObject. Each PopulateX loop walks the property names and stores each
 * known key's value in a fixed member of the target. A JSON null clears that member. Unknown keys,
 * and objects or arrays found where a string is expected, go to the UnknownValueHandler along with
 * a type label. Nested values are passed to other readers in the partial class, such as the
 * colour, guide-list and path readers, all working on the same reader instance.
 */
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class DrawingJsonReader
  {
    /// <summary>
    /// Fills a ShapeAppearance from a reflection-effect object. The reader must already sit on the
    /// first token inside the object, not on its StartObject. The cases below fix which key goes to
    /// which member; for example blurRad is stored in Fill, stA in Outline and dist in Reflection.
    /// A key that appears twice is assigned twice, so the later value wins.
    /// </summary>
    private static void PopulateReflectionEffect(
      JsonReader reader,
      ShapeAppearance target,
      UnknownValueHandler handler)
    {
      // A do-while is used so that the first pass handles the token the caller left the reader on,
      // without reading past it. Each case must leave the reader on the last token of the value it
      // consumed, so that the next Read in the loop condition lands on the next property name or
      // on EndObject.
      do
      {
        switch (reader.TokenType)
        {
          // For a PropertyName token, reader.Value holds the key text, and it is used both for the
          // dispatch and as the label passed to the handler.
          case JsonToken.PropertyName:
            string pName = (string) reader.Value;
            switch (pName)
            {
              case "blurRad":
                // This Read moves from the property name onto its value. A false result means the
                // input ended right after a name, and that case throws instead of leaving the
                // member untouched.
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // A JSON null sets the member to null rather than skipping it, so "blurRad": null
                // after an earlier "blurRad": 5 ends with Fill as null.
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Fill = null;
                  break;
                }
                // ReadIntegerValue is called with the reader on the value token itself. The loop
                // then relies on it not moving the reader past that value.
                target.Fill = ReadIntegerValue(reader, handler);
                break;
              case "stA":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Outline = null;
                  break;
                }
                // The stA, stPos, endA, endPos, sx and sy keys go through ReadPercentageValue,
                // while the other numeric keys go through ReadIntegerValue.
                target.Outline = ReadPercentageValue(reader, handler);
                break;
              case "stPos":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Shadow = null;
                  break;
                }
                target.Shadow = ReadPercentageValue(reader, handler);
                break;
              case "endA":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Glow = null;
                  break;
                }
                target.Glow = ReadPercentageValue(reader, handler);
                break;
              case "endPos":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.SoftEdge = null;
                  break;
                }
                target.SoftEdge = ReadPercentageValue(reader, handler);
                break;
              case "dist":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Reflection = null;
                  break;
                }
                target.Reflection = ReadIntegerValue(reader, handler);
                break;
              case "dir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Bevel = null;
                  break;
                }
                target.Bevel = ReadIntegerValue(reader, handler);
                break;
              case "fadeDir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Scene = null;
                  break;
                }
                target.Scene = ReadIntegerValue(reader, handler);
                break;
              case "sx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Texture = null;
                  break;
                }
                target.Texture = ReadPercentageValue(reader, handler);
                break;
              case "sy":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Pattern = null;
                  break;
                }
                target.Pattern = ReadPercentageValue(reader, handler);
                break;
              case "kx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Effect = null;
                  break;
                }
                target.Effect = ReadIntegerValue(reader, handler);
                break;
              case "ky":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Highlight = null;
                  break;
                }
                target.Highlight = ReadIntegerValue(reader, handler);
                break;
              case "algn":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Title = null;
                  break;
                }
                // An object or array cannot become a string, so the handler skips it and Title
                // keeps whatever it held before, either its default or an earlier duplicate's
                // value.
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  handler.SkipUnknownValue("SjsCtReflectionEffect", pName, reader);
                  break;
                }
                // Any scalar token is turned into text with Convert.ToString; an integer 5 becomes
                // "5" and a boolean true becomes "True". The text then passes through the shared
                // XmlEntityEscaper converter instance before it is stored.
                target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              case "rotWithShape":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Description = null;
                  break;
                }
                // rotWithShape is handled exactly like algn, except that the result is stored in
                // Description.
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  handler.SkipUnknownValue("SjsCtReflectionEffect", pName, reader);
                  break;
                }
                target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              default:
                // Unknown keys are handed to the handler with the label SjsCtReflectionEffect. The
                // handler has to consume the whole value; if the reader were left on a scalar
                // value, the next loop pass would reach the default case below and throw.
                handler.SkipUnknownProperty("SjsCtReflectionEffect", pName, reader);
                break;
            }
            // Leaving the outer switch continues with the Read in the while condition, which
            // advances to the next key or to EndObject.
            break;
          // The method returns with the reader still on EndObject. The Read wrappers depend on
          // this for their depth check. If the input simply ends before EndObject, the loop exits
          // without an error.
          case JsonToken.EndObject:
            return;
          default:
            // Any token other than a property name or an object end, such as a bare value or a
            // comment token, means the reader is out of step with the object and the load fails.
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new ShapeAppearanceData. It returns null when the current value is
    /// not an object, after the handler has dealt with it. A caller therefore cannot tell a skipped
    /// value apart from one that is absent.
    /// </summary>
    private static ShapeAppearanceData ReadBasicShadowEffect(JsonReader reader, UnknownValueHandler handler)
    {
      // TokenType None means nothing has been read yet, so a single Read moves onto the first
      // token. The result of that Read is ignored; on empty input the token stays None and falls
      // into the skip branch below.
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        // Non-object values are reported with the StartObjectMarker under the label
        // SjsJsonAnonymousType602.
        handler.SkipUnknownValue("SjsJsonAnonymousType602", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ShapeAppearanceData result = new ShapeAppearanceData();
      // The StartObject's depth is saved because Json.NET gives the matching EndObject the same
      // depth. For an object at depth 2, its properties are at depth 3 and its closing brace is
      // back at depth 2.
      int depth = reader.Depth;
      // This steps inside the object. For {} the next token is EndObject, so the populate loop
      // returns at once and an empty result is returned.
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      PopulateBasicShadowEffect(reader, result, handler);
      // A different depth here means the populate loop stopped somewhere other than this object's
      // EndObject, for example because the input ran out inside a nested value.
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Fills ShapeAppearanceData from nine keys: the same blurRad, dist, dir, sx, sy, kx, ky, algn
    /// and rotWithShape set as the reflection effect, without its four stA/stPos/endA/endPos keys.
    /// Here blurRad maps to PrimaryFill, dist to SecondaryFill and dir to TertiaryFill. The same
    /// reader-position rules apply as in PopulateReflectionEffect.
    /// </summary>
    private static void PopulateBasicShadowEffect(
      JsonReader reader,
      ShapeAppearanceData target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string pName = (string) reader.Value;
            switch (pName)
            {
              case "blurRad":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.PrimaryFill = null;
                  break;
                }
                target.PrimaryFill = ReadIntegerValue(reader, handler);
                break;
              case "dist":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.SecondaryFill = null;
                  break;
                }
                target.SecondaryFill = ReadIntegerValue(reader, handler);
                break;
              case "dir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.TertiaryFill = null;
                  break;
                }
                target.TertiaryFill = ReadIntegerValue(reader, handler);
                break;
              case "sx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.LineStyle = null;
                  break;
                }
                // The sx and sy keys are read as percentages into LineStyle and DashStyle, while
                // kx and ky are read as integers into ShadowColor and GlowColor.
                target.LineStyle = ReadPercentageValue(reader, handler);
                break;
              case "sy":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.DashStyle = null;
                  break;
                }
                target.DashStyle = ReadPercentageValue(reader, handler);
                break;
              case "kx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.ShadowColor = null;
                  break;
                }
                target.ShadowColor = ReadIntegerValue(reader, handler);
                break;
              case "ky":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.GlowColor = null;
                  break;
                }
                target.GlowColor = ReadIntegerValue(reader, handler);
                break;
              case "algn":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.AltTitle = null;
                  break;
                }
                // Only scalars are converted to text; an object or array given for algn is
                // skipped, and AltTitle is left as it was.
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  handler.SkipUnknownValue("SjsJsonAnonymousType602", pName, reader);
                  break;
                }
                // As with the other string keys, a boolean or number becomes its Convert.ToString
                // text before it goes through the escaper converter.
                target.AltTitle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              case "rotWithShape":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.AltDescription = null;
                  break;
                }
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  handler.SkipUnknownValue("SjsJsonAnonymousType602", pName, reader);
                  break;
                }
                target.AltDescription = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              default:
                // Every key outside the nine listed goes to the handler with the label
                // SjsJsonAnonymousType602, the same label the wrapper uses for a non-object value.
                handler.SkipUnknownProperty("SjsJsonAnonymousType602", pName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Same steps as ReadBasicShadowEffect, but it produces a ShapeAppearanceWrapper and reports
    /// problems under SjsCtOuterShadowEffect.
    /// </summary>
    private static ShapeAppearanceWrapper ReadOuterShadowEffect(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtOuterShadowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ShapeAppearanceWrapper result = new ShapeAppearanceWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      // PopulateOuterShadowEffect is internal and can also be called directly; such a caller must
      // first step past the StartObject itself, as this wrapper does.
      PopulateOuterShadowEffect(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Fills a ShapeAppearanceWrapper. The first nine keys map to the same member names used for
    /// ShapeAppearanceData. Six colour keys follow, each stored in its own member through its own
    /// colour reader. Nothing here enforces a single colour: an object with both srgbClr and
    /// schemeClr keeps both Transform and Guide set.
    /// </summary>
    internal static void PopulateOuterShadowEffect(
      JsonReader reader,
      ShapeAppearanceWrapper target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string pName = (string) reader.Value;
            switch (pName)
            {
              case "blurRad":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.PrimaryFill = null;
                  break;
                }
                target.PrimaryFill = ReadIntegerValue(reader, handler);
                break;
              case "dist":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.SecondaryFill = null;
                  break;
                }
                target.SecondaryFill = ReadIntegerValue(reader, handler);
                break;
              case "dir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.TertiaryFill = null;
                  break;
                }
                target.TertiaryFill = ReadIntegerValue(reader, handler);
                break;
              case "sx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.LineStyle = null;
                  break;
                }
                target.LineStyle = ReadPercentageValue(reader, handler);
                break;
              case "sy":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.DashStyle = null;
                  break;
                }
                target.DashStyle = ReadPercentageValue(reader, handler);
                break;
              case "kx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.ShadowColor = null;
                  break;
                }
                target.ShadowColor = ReadIntegerValue(reader, handler);
                break;
              case "ky":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.GlowColor = null;
                  break;
                }
                target.GlowColor = ReadIntegerValue(reader, handler);
                break;
              case "algn":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.AltTitle = null;
                  break;
                }
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  handler.SkipUnknownValue("SjsCtOuterShadowEffect", pName, reader);
                  break;
                }
                target.AltTitle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              case "rotWithShape":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.AltDescription = null;
                  break;
                }
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  handler.SkipUnknownValue("SjsCtOuterShadowEffect", pName, reader);
                  break;
                }
                target.AltDescription = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // scrgbClr is stored in Layout. Like the other colour keys, it relies on the colour
              // reader returning with the reader on the colour object's last token.
              case "scrgbClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Layout = null;
                  break;
                }
                target.Layout = ReadScRgbColor(reader, handler);
                break;
              // srgbClr is stored in Transform, hslClr in Connector, sysClr in Anchor, schemeClr
              // in Guide and prstClr in Hyperlink.
              case "srgbClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Transform = null;
                  break;
                }
                target.Transform = ReadSrgbColor(reader, handler);
                break;
              case "hslClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Connector = null;
                  break;
                }
                target.Connector = ReadHslColor(reader, handler);
                break;
              case "sysClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Anchor = null;
                  break;
                }
                target.Anchor = ReadSystemColor(reader, handler);
                break;
              case "schemeClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Guide = null;
                  break;
                }
                target.Guide = ReadSchemeColor(reader, handler);
                break;
              case "prstClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Hyperlink = null;
                  break;
                }
                target.Hyperlink = ReadPresetColor(reader, handler);
                break;
              default:
                // Unknown keys, including colour kinds not listed above, go to the handler under
                // SjsCtOuterShadowEffect.
                handler.SkipUnknownProperty("SjsCtOuterShadowEffect", pName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads an object into a new TextBodyData. It returns null after the handler has skipped a
    /// non-object, and throws on truncation or a depth mismatch.
    /// </summary>
    private static TextBodyData ReadPresetDirection(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType608", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      TextBodyData result = new TextBodyData();
      // The saved depth must match the depth the reader is at after PopulatePresetDirection
      // returns on EndObject.
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      PopulatePresetDirection(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Fills TextBodyData from three keys: prst as escaped text in Caption, dist as an integer in
    /// Padding and dir as an integer in Spacing. Any other key is passed to the handler.
    /// </summary>
    private static void PopulatePresetDirection(
      JsonReader reader,
      TextBodyData target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string pName = (string) reader.Value;
            switch (pName)
            {
              case "prst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Caption = null;
                  break;
                }
                // An object or array given for prst is skipped, and Caption keeps its earlier
                // value.
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  handler.SkipUnknownValue("SjsJsonAnonymousType608", pName, reader);
                  break;
                }
                // A numeric prst such as 3 is stored as the text "3" after conversion and
                // escaping.
                target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              case "dist":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Padding = null;
                  break;
                }
                target.Padding = ReadIntegerValue(reader, handler);
                break;
              case "dir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Spacing = null;
                  break;
                }
                target.Spacing = ReadIntegerValue(reader, handler);
                break;
              default:
                // The label SjsJsonAnonymousType608 is the same one the wrapper uses for a
                // non-object value.
                handler.SkipUnknownProperty("SjsJsonAnonymousType608", pName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Internal entry point for preset shadows, with the same steps as the other wrappers. It
    /// returns a TextBodyWrapper2, or null when the value is not an object.
    /// </summary>
    internal static TextBodyWrapper2 ReadPresetShadowEffect(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPresetShadowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      // A new result is created for every object read, so values are never merged across separate
      // preset-shadow objects.
      TextBodyWrapper2 result = new TextBodyWrapper2();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      PopulatePresetShadowEffect(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Combines the three prst/dist/dir keys of PopulatePresetDirection, mapped to the same
    /// members, with the six colour keys of PopulateOuterShadowEffect, also mapped to the same
    /// members.
    /// </summary>
    private static void PopulatePresetShadowEffect(
      JsonReader reader,
      TextBodyWrapper2 target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string pName = (string) reader.Value;
            switch (pName)
            {
              case "prst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Caption = null;
                  break;
                }
                // Objects and arrays under prst go to the handler, and Caption is left unchanged.
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                  handler.SkipUnknownValue("SjsCtPresetShadowEffect", pName, reader);
                  break;
                }
                target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              case "dist":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Padding = null;
                  break;
                }
                target.Padding = ReadIntegerValue(reader, handler);
                break;
              case "dir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Spacing = null;
                  break;
                }
                target.Spacing = ReadIntegerValue(reader, handler);
                break;
              // The colour keys follow the outer-shadow mapping: scrgbClr to Layout, srgbClr to
              // Transform, hslClr to Connector, sysClr to Anchor, schemeClr to Guide and prstClr
              // to Hyperlink.
              case "scrgbClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Layout = null;
                  break;
                }
                target.Layout = ReadScRgbColor(reader, handler);
                break;
              case "srgbClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Transform = null;
                  break;
                }
                target.Transform = ReadSrgbColor(reader, handler);
                break;
              case "hslClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Connector = null;
                  break;
                }
                target.Connector = ReadHslColor(reader, handler);
                break;
              case "sysClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Anchor = null;
                  break;
                }
                target.Anchor = ReadSystemColor(reader, handler);
                break;
              case "schemeClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Guide = null;
                  break;
                }
                target.Guide = ReadSchemeColor(reader, handler);
                break;
              case "prstClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Hyperlink = null;
                  break;
                }
                target.Hyperlink = ReadPresetColor(reader, handler);
                break;
              default:
                // Unknown keys are reported under SjsCtPresetShadowEffect.
                handler.SkipUnknownProperty("SjsCtPresetShadowEffect", pName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a geometry choice object into a ChartElementWrapper, with the same None, StartObject
    /// and depth handling as the other Read wrappers.
    /// </summary>
    private static ChartElementWrapper ReadGeometry(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsEgGeometry", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ChartElementWrapper result = new ChartElementWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      // After this call the reader must be on the EndObject at the saved depth, or the check below
      // throws.
      PopulateGeometry(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Recognises two keys: custGeom goes to Element through ReadCustomGeometry, and prstGeom goes
    /// to ElementExtension through ReadPresetGeometry2d. Both may be present and both are then
    /// kept.
    /// </summary>
    private static void PopulateGeometry(
      JsonReader reader,
      ChartElementWrapper target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            // The switch reads reader.Value directly. The default case can read it again because
            // no Read has happened yet, so it still holds the key name.
            switch ((string) reader.Value)
            {
              case "custGeom":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Element = null;
                  break;
                }
                target.Element = ReadCustomGeometry(reader, handler);
                break;
              case "prstGeom":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.ElementExtension = null;
                  break;
                }
                // A non-object prstGeom value is handed by ReadPresetGeometry2d to the handler,
                // and the member may end up null even though the key was present.
                target.ElementExtension = ReadPresetGeometry2d(reader, handler);
                break;
              default:
                // Unknown keys are reported under SjsEgGeometry.
                handler.SkipUnknownProperty("SjsEgGeometry", (string) reader.Value, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Internal reader for a custom geometry object. It yields a ChartElementData, or null after
    /// the handler has skipped a non-object.
    /// </summary>
    internal static ChartElementData ReadCustomGeometry(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtCustomGeometry2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ChartElementData result = new ChartElementData();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      // This is entered with the reader on the first token inside the object, which
      // PopulateCustomGeometry expects.
      PopulateCustomGeometry(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Fills ChartElementData from six list and rectangle keys, each handed to its own nested
    /// reader. Missing keys leave their members at their defaults, and duplicates overwrite.
    /// </summary>
    private static void PopulateCustomGeometry(
      JsonReader reader,
      ChartElementData target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            switch ((string) reader.Value)
            {
              // avLst and gdLst are both read with ReadGeomGuideList but stored in separate
              // members, PrimaryAxis and SecondaryAxis, so the two lists are never merged.
              case "avLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.PrimaryAxis = null;
                  break;
                }
                target.PrimaryAxis = ReadGeomGuideList(reader, handler);
                break;
              case "gdLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.SecondaryAxis = null;
                  break;
                }
                target.SecondaryAxis = ReadGeomGuideList(reader, handler);
                break;
              case "ahLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.Effects = null;
                  break;
                }
                // ahLst is read by ReadAdjustHandleList into Effects, and cxnLst by
                // ReadConnectionSiteList into DataLabels.
                target.Effects = ReadAdjustHandleList(reader, handler);
                break;
              case "cxnLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.DataLabels = null;
                  break;
                }
                target.DataLabels = ReadConnectionSiteList(reader, handler);
                break;
              case "rect":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.LabelStyle = null;
                  break;
                }
                // rect goes through ReadGeomRect into LabelStyle.
                target.LabelStyle = ReadGeomRect(reader, handler);
                break;
              case "pathLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                {
                  target.SeriesList = null;
                  break;
                }
                // pathLst is read as a nested object by ReadPathList, which itself returns null
                // for a non-object value.
                target.SeriesList = ReadPathList(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsCtCustomGeometry2d", (string) reader.Value, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a path-list object into a ChartSeriesList with the same wrapper steps; a non-object
    /// value is skipped under SjsCtPath2dlist.
    /// </summary>
    private static ChartSeriesList ReadPathList(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPath2dlist", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ChartSeriesList result = new ChartSeriesList();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      // The depth check after this call catches a path list whose populate loop ended anywhere
      // other than its own EndObject.
      PopulatePathList(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Handles a single known key, path, using an if instead of a switch. Every other key goes to
    /// the handler.
    /// </summary>
    private static void PopulatePathList(
      JsonReader reader,
      ChartSeriesList target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string str = (string) reader.Value;
            // The comparison is ordinal and case-sensitive, so a key written "Path" is treated as
            // unknown and skipped.
            if (str == "path")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // A null path sets Series to null, and the break leaves the outer switch so the loop
              // reads on.
              if (reader.TokenType == JsonToken.Null)
              {
                target.Series = null;
                break;
              }
              // ReadPath2ds receives the reader on the path value. A second path key replaces
              // Series rather than adding to it.
              target.Series = ReadPath2ds(reader, handler);
              break;
            }
            // The handler must consume the unknown value so that the next Read reaches a property
            // name or EndObject.
            handler.SkipUnknownProperty("SjsCtPath2dlist", str, reader);
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }
  }
}
