/*
 * Reads chart colour descriptions from a JSON stream into chart model objects, one JSON object at
 * a time. Each Read method checks that the reader is on a StartObject, records its depth, steps
 * inside, and hands off to a Populate method. The Populate method walks the property names until
 * the matching EndObject. Each known property is stored through a value reader, JSON null clears
 * the member, and unknown names go to the handler. After the Populate method returns, the Read
 * method checks that the reader is back at the starting depth. Property handling is strictly
 * sequential on the one forward-only reader, so every helper must leave the reader where the next
 * Read expects it.
 */
using Newtonsoft.Json;
using LabelText = GrapeCity.Documents.Excel.AutoIo.Chart.LabelText; // two imported namespaces hold this name: the one this file means
using System;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo.Chart;
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class ChartJsonReader
  {
    /// <summary>
    /// Fills an existing ShapeStyle from an object's properties; there is no Read wrapper here, so
    /// the caller must already have stepped past the StartObject and left the reader on the first
    /// property name or on the closing EndObject. Properties may come in any order. A property that
    /// appears twice is stored twice, so the later value wins. A property that is absent leaves its
    /// member as it was.
    /// </summary>
    private static void ReadColorTransforms(JsonReader reader, ShapeStyle b, UnknownValueHandler handler)
    {
      // The do-while handles the current token before reading again, which is why callers position
      // the reader on the first inner token rather than on StartObject. If the input runs out
      // before an EndObject, the loop stops without throwing.
      do
      {
        // Only two token kinds are legal at this level: a property name, or the EndObject that
        // closes the object. Any value token reached here means a previous value reader stopped in
        // the wrong place.
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
              // For a PropertyName token, Json.NET puts the name in Value as a string, so this
              // cast cannot fail for this case.
              string @do = (string)reader.Value;
              switch (@do)
              {
                case "r":
                  // Moves from the property name onto its value; a false return means the stream
                  // ended between a name and its value.
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  // An explicit JSON null sets the member to null rather than leaving it
                  // untouched, so "r": null clears a value that an earlier "r" set.
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Fill = null;
                  }
                  else
                  {
                    // The value reader starts on the value's first token. The loop's Read then
                    // advances from wherever that reader stopped, so it is expected to finish on
                    // the value's last token.
                    b.Fill = ReadPercentageValue(reader, handler);
                  }
                  break;
                case "g":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Line = null;
                  }
                  else
                  {
                    // "g" uses the same reader as "r" and "b"; only the target member differs.
                    b.Line = ReadPercentageValue(reader, handler);
                  }
                  break;
                case "b":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Effect = null;
                  }
                  else
                  {
                    b.Effect = ReadPercentageValue(reader, handler);
                  }
                  break;
                // "tint", "shade" and "alpha" all go through
                // DrawingJsonReader.ReadPositiveFixedPercentage. They differ from "r", "g" and
                // "b", which use this class's ReadPercentageValue.
                case "tint":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Outline = null;
                  }
                  else
                  {
                    b.Outline = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "shade":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.OutlineAlt = null;
                  }
                  else
                  {
                    b.OutlineAlt = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "inv":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shadow = null;
                  }
                  else
                  {
                    // "inv" and "gray" are read with dedicated DrawingJsonReader transform readers
                    // instead of a numeric reader.
                    b.Shadow = DrawingJsonReader.ReadInverseTransform(reader, handler);
                  }
                  break;
                case "gray":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Glow = null;
                  }
                  else
                  {
                    b.Glow = DrawingJsonReader.ReadGrayscaleTransform(reader, handler);
                  }
                  break;
                case "alpha":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.OutlineCopy = null;
                  }
                  else
                  {
                    b.OutlineCopy = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "alphaOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.SoftEdge = null;
                  }
                  else
                  {
                    // "alphaOff" uses ReadFixedPercentage, not the positive variant that "alpha"
                    // uses, so it is read with a different reader from its sibling.
                    b.SoftEdge = DrawingJsonReader.ReadFixedPercentage(reader, handler);
                  }
                  break;
                case "alphaMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Reflection = null;
                  }
                  else
                  {
                    // "alphaMod" and "hueMod" both use ReadPositivePercentage from this class.
                    b.Reflection = ReadPositivePercentage(reader, handler);
                  }
                  break;
                case "hue":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Theme = null;
                  }
                  else
                  {
                    // "hue" uses ReadPositiveFixedAngle, while "hueOff" below uses the plain
                    // ReadAngle.
                    b.Theme = ReadPositiveFixedAngle(reader, handler);
                  }
                  break;
                case "hueOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Scene = null;
                  }
                  else
                  {
                    b.Scene = ReadAngle(reader, handler);
                  }
                  break;
                case "hueMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.ReflectionCopy = null;
                  }
                  else
                  {
                    b.ReflectionCopy = ReadPositivePercentage(reader, handler);
                  }
                  break;
                case "sat":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3D = null;
                  }
                  else
                  {
                    // "sat", "satOff", "satMod", "lum", "lumOff" and "lumMod" all use
                    // ReadPercentage; each writes a different Shape3D-named member.
                    b.Shape3D = ReadPercentage(reader, handler);
                  }
                  break;
                case "satOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DAlt = null;
                  }
                  else
                  {
                    b.Shape3DAlt = ReadPercentage(reader, handler);
                  }
                  break;
                case "satMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DTop = null;
                  }
                  else
                  {
                    b.Shape3DTop = ReadPercentage(reader, handler);
                  }
                  break;
                case "lum":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DBottom = null;
                  }
                  else
                  {
                    b.Shape3DBottom = ReadPercentage(reader, handler);
                  }
                  break;
                case "lumOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DSide = null;
                  }
                  else
                  {
                    b.Shape3DSide = ReadPercentage(reader, handler);
                  }
                  break;
                case "lumMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DDepth = null;
                  }
                  else
                  {
                    b.Shape3DDepth = ReadPercentage(reader, handler);
                  }
                  break;
                // Any name not listed above is given to handler.SkipUnknownProperty with an empty
                // type name, and looping then resumes with the next Read.
                default:
                  handler.SkipUnknownProperty("", @do, reader);
                  break;
              }
              break;
          // Returning here leaves the reader on the EndObject; Read wrappers compare its depth
          // with the depth of the opening StartObject.
          case JsonToken.EndObject:
              return;
          // Anything other than a name or EndObject, such as a Comment token or a stray value,
          // aborts the whole read with an exception from the handler.
          default:
              throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new LabelText, or returns null when the current value is not an
    /// object, so callers must accept null as a possible result.
    /// </summary>
    private static LabelText ReadChartStringValue(JsonReader reader, UnknownValueHandler handler)
    {
      // None means nothing has been read yet, as with a freshly created reader, so one Read moves
      // onto the first token. The return value is not checked here, and the StartObject test below
      // decides what happens next.
      if ((reader.TokenType == JsonToken.None))
      {
        reader.Read();
      }
      // A scalar, array or null where an object is expected is passed to handler.SkipUnknownValue
      // with the start-object marker. The method then returns null instead of throwing.
      if ((reader.TokenType != JsonToken.StartObject))
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType304", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      LabelText @do = new LabelText();
      // Json.NET gives a StartObject and its matching EndObject the same Depth. For example, an
      // object opened at depth 2 has its properties at depth 3 and closes at depth 2 again.
      int @if = reader.Depth;
      // Steps inside the object. For an empty object {} this lands directly on EndObject, so the
      // Populate method returns at once and the new LabelText keeps its defaults.
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateChartStringValue(reader, @do, handler);
      // If the Populate method stopped anywhere other than the matching EndObject, the depth
      // differs. For example, it ends at 3 instead of 2 when the stream ran out inside the object.
      // The read fails rather than returning a half-read value.
      if ((reader.Depth != @if))
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    /// <summary>
    /// Fills a LabelText from an object whose only recognised property is "val". The reader must
    /// start on the first inner token, and the method returns on the closing EndObject.
    /// </summary>
    private static void PopulateChartStringValue(JsonReader reader, LabelText b, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)reader.Value;
              if ((@do == "val"))
              {
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }
                // An explicit null clears Text.
                if ((reader.TokenType == JsonToken.Null))
                {
                  b.Text = null;
                }
                else if (((reader.TokenType == JsonToken.StartObject)
                  || (reader.TokenType == JsonToken.StartArray)))
                {
                  // An object or array under "val" is not accepted as text. It is passed to
                  // SkipUnknownValue with the property name, and Text is left as it was.
                  handler.SkipUnknownValue("SjsJsonAnonymousType304", @do, reader);
                }
                else
                {
                  // Any scalar is accepted, not only strings. Json.NET stores a JSON integer as a
                  // long, so "val": 42 becomes "42", and true becomes "True", before going through
                  // the converter.
                  b.Text = ValueConverter<String, String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                }
              }
              else
              {
                // Every property other than "val" is handed to the handler, so extra keys do not
                // break the read.
                handler.SkipUnknownProperty("", @do, reader);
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
    /// Same wrapper pattern as ReadChartStringValue, producing a TextStyleSet. It returns null
    /// after SkipUnknownValue when the value is not an object, and fails if the reader does not end
    /// at the starting depth.
    /// </summary>
    private static TextStyleSet ReadSrgbColor(JsonReader reader, UnknownValueHandler handler)
    {
      if ((reader.TokenType == JsonToken.None))
      {
        reader.Read();
      }
      if ((reader.TokenType != JsonToken.StartObject))
      {
        handler.SkipUnknownValue("SjsCtSrgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      TextStyleSet @do = new TextStyleSet();
      int @if = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // The reader is now on the first inner token, or on EndObject for {}, which is the position
      // PopulateSrgbColor requires.
      PopulateSrgbColor(reader, @do, handler);
      if ((reader.Depth != @if))
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    /// <summary>
    /// Fills a TextStyleSet. The string "val" goes into Caption. The transform keys from "tint" to
    /// "lumMod" use the same readers and member names as ReadColorTransforms. Unlike
    /// ReadColorTransforms, it has no "r", "g" or "b" keys, so those names fall to the default case
    /// here.
    /// </summary>
    private static void PopulateSrgbColor(JsonReader reader, TextStyleSet b, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)reader.Value;
              switch (@do)
              {
                case "val":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  // A JSON null clears Caption; a missing "val" leaves it untouched.
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Caption = null;
                  }
                  else if (((reader.TokenType == JsonToken.StartObject)
                    || (reader.TokenType == JsonToken.StartArray)))
                  {
                    // Object or array values for "val" are skipped and Caption stays as it was.
                    handler.SkipUnknownValue("SjsCtSrgbColor", @do, reader);
                  }
                  else
                  {
                    // Scalars of any kind are stringified before conversion. For example, 255
                    // becomes "255".
                    b.Caption = ValueConverter<String, String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  }
                  break;
                // From here to "lumMod", each case follows the same pattern: Read onto the value,
                // throw if truncated, clear on null, otherwise call the listed value reader.
                case "tint":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Outline = null;
                  }
                  else
                  {
                    b.Outline = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "shade":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.OutlineAlt = null;
                  }
                  else
                  {
                    b.OutlineAlt = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "inv":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shadow = null;
                  }
                  else
                  {
                    b.Shadow = DrawingJsonReader.ReadInverseTransform(reader, handler);
                  }
                  break;
                case "gray":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Glow = null;
                  }
                  else
                  {
                    b.Glow = DrawingJsonReader.ReadGrayscaleTransform(reader, handler);
                  }
                  break;
                case "alpha":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.OutlineCopy = null;
                  }
                  else
                  {
                    b.OutlineCopy = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "alphaOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.SoftEdge = null;
                  }
                  else
                  {
                    // As in ReadColorTransforms, "alphaOff" uses ReadFixedPercentage while "alpha"
                    // uses the positive variant.
                    b.SoftEdge = DrawingJsonReader.ReadFixedPercentage(reader, handler);
                  }
                  break;
                case "alphaMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Reflection = null;
                  }
                  else
                  {
                    b.Reflection = ReadPositivePercentage(reader, handler);
                  }
                  break;
                case "hue":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Theme = null;
                  }
                  else
                  {
                    // "hue" maps to Theme through ReadPositiveFixedAngle here, unlike
                    // PopulateHslColor, where "hue" maps to TextBody.
                    b.Theme = ReadPositiveFixedAngle(reader, handler);
                  }
                  break;
                case "hueOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Scene = null;
                  }
                  else
                  {
                    b.Scene = ReadAngle(reader, handler);
                  }
                  break;
                case "hueMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.ReflectionCopy = null;
                  }
                  else
                  {
                    b.ReflectionCopy = ReadPositivePercentage(reader, handler);
                  }
                  break;
                case "sat":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3D = null;
                  }
                  else
                  {
                    b.Shape3D = ReadPercentage(reader, handler);
                  }
                  break;
                case "satOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DAlt = null;
                  }
                  else
                  {
                    b.Shape3DAlt = ReadPercentage(reader, handler);
                  }
                  break;
                case "satMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DTop = null;
                  }
                  else
                  {
                    b.Shape3DTop = ReadPercentage(reader, handler);
                  }
                  break;
                case "lum":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DBottom = null;
                  }
                  else
                  {
                    b.Shape3DBottom = ReadPercentage(reader, handler);
                  }
                  break;
                case "lumOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DSide = null;
                  }
                  else
                  {
                    b.Shape3DSide = ReadPercentage(reader, handler);
                  }
                  break;
                case "lumMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DDepth = null;
                  }
                  else
                  {
                    b.Shape3DDepth = ReadPercentage(reader, handler);
                  }
                  break;
                // Unrecognised names, including "r", "g" and "b", go to SkipUnknownProperty.
                default:
                  handler.SkipUnknownProperty("", @do, reader);
                  break;
              }
              break;
          case JsonToken.EndObject:
              return;
          default:
              // Reached for any token other than a property name or EndObject.
              throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Wrapper producing a ChartAxisInfo from an object with "hue", "sat" and "lum" keys. It
    /// returns null for a non-object value and checks depth after populating.
    /// </summary>
    private static ChartAxisInfo ReadChartHueSatLum(JsonReader reader, UnknownValueHandler handler)
    {
      if ((reader.TokenType == JsonToken.None))
      {
        reader.Read();
      }
      if ((reader.TokenType != JsonToken.StartObject))
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType311", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ChartAxisInfo @do = new ChartAxisInfo();
      int @if = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateChartHueSatLum(reader, @do, handler);
      if ((reader.Depth != @if))
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    /// <summary>
    /// Fills a ChartAxisInfo from three keys, using the same Read-then-null-check pattern as the
    /// other Populate methods in this file.
    /// </summary>
    private static void PopulateChartHueSatLum(JsonReader reader, ChartAxisInfo b, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)reader.Value;
              switch (@do)
              {
                case "hue":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Reference = null;
                  }
                  else
                  {
                    // "hue" is read with ReadIntegerValue into Reference. This is a different
                    // reader from the angle readers used for "hue" elsewhere in this file.
                    b.Reference = ReadIntegerValue(reader, handler);
                  }
                  break;
                case "sat":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.MinValue = null;
                  }
                  else
                  {
                    // "sat" and "lum" both use ReadPercentageValue, into MinValue and MaxValue
                    // respectively.
                    b.MinValue = ReadPercentageValue(reader, handler);
                  }
                  break;
                case "lum":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.MaxValue = null;
                  }
                  else
                  {
                    b.MaxValue = ReadPercentageValue(reader, handler);
                  }
                  break;
                default:
                  // Any other key, including transform names such as "tint", is not recognised in
                  // this object and goes to the handler.
                  handler.SkipUnknownProperty("", @do, reader);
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
    /// Wrapper producing a ChartFormat through PopulateHslColor. It returns null for a non-object
    /// value and fails if the reader does not end at the starting depth.
    /// </summary>
    private static ChartFormat ReadHslColor2(JsonReader reader, UnknownValueHandler handler)
    {
      if ((reader.TokenType == JsonToken.None))
      {
        reader.Read();
      }
      if ((reader.TokenType != JsonToken.StartObject))
      {
        handler.SkipUnknownValue("SjsCtHslColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ChartFormat @do = new ChartFormat();
      int @if = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateHslColor(reader, @do, handler);
      if ((reader.Depth != @if))
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    /// <summary>
    /// Fills a ChartFormat. The transform keys store into members of the same names as in
    /// ReadColorTransforms, but several keys shift. "satOff", "satMod", "lumOff" and "lumMod" land
    /// one member earlier in the Shape3D sequence than in the other two methods. The unmodified
    /// "hue", "sat" and "lum" go to TextBody, Nodes and EffectNodes.
    /// </summary>
    private static void PopulateHslColor(JsonReader reader, ChartFormat b, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)reader.Value;
              switch (@do)
              {
                case "tint":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Outline = null;
                  }
                  else
                  {
                    // "tint", "shade" and "alpha" use
                    // DrawingJsonReader.ReadPositiveFixedPercentage, as in the other colour
                    // Populate methods.
                    b.Outline = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "shade":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.OutlineAlt = null;
                  }
                  else
                  {
                    b.OutlineAlt = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "inv":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shadow = null;
                  }
                  else
                  {
                    b.Shadow = DrawingJsonReader.ReadInverseTransform(reader, handler);
                  }
                  break;
                case "gray":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Glow = null;
                  }
                  else
                  {
                    b.Glow = DrawingJsonReader.ReadGrayscaleTransform(reader, handler);
                  }
                  break;
                case "alpha":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.OutlineCopy = null;
                  }
                  else
                  {
                    b.OutlineCopy = DrawingJsonReader.ReadPositiveFixedPercentage(reader, handler);
                  }
                  break;
                case "alphaOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.SoftEdge = null;
                  }
                  else
                  {
                    b.SoftEdge = DrawingJsonReader.ReadFixedPercentage(reader, handler);
                  }
                  break;
                case "alphaMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Reflection = null;
                  }
                  else
                  {
                    b.Reflection = ReadPositivePercentage(reader, handler);
                  }
                  break;
                case "hueOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Scene = null;
                  }
                  else
                  {
                    // Only "hueOff" is read with ReadAngle here; plain "hue" uses
                    // ReadFixedAngleValue further down.
                    b.Scene = ReadAngle(reader, handler);
                  }
                  break;
                case "hueMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.ReflectionCopy = null;
                  }
                  else
                  {
                    b.ReflectionCopy = ReadPositivePercentage(reader, handler);
                  }
                  break;
                case "satOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3D = null;
                  }
                  else
                  {
                    // "satOff" goes to Shape3D here, whereas ReadColorTransforms stores "sat"
                    // there, so the same member holds a different key depending on the object
                    // type.
                    b.Shape3D = ReadPercentage(reader, handler);
                  }
                  break;
                case "satMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DAlt = null;
                  }
                  else
                  {
                    b.Shape3DAlt = ReadPercentage(reader, handler);
                  }
                  break;
                case "lumOff":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DTop = null;
                  }
                  else
                  {
                    b.Shape3DTop = ReadPercentage(reader, handler);
                  }
                  break;
                case "lumMod":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Shape3DBottom = null;
                  }
                  else
                  {
                    b.Shape3DBottom = ReadPercentage(reader, handler);
                  }
                  break;
                // The case order in a switch does not affect matching, so "hue", "sat" and "lum"
                // being listed last changes nothing.
                case "hue":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.TextBody = null;
                  }
                  else
                  {
                    // The hue here is read with ReadFixedAngleValue, not the
                    // ReadPositiveFixedAngle used by the other colour objects.
                    b.TextBody = ReadFixedAngleValue(reader, handler);
                  }
                  break;
                case "sat":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Nodes = null;
                  }
                  else
                  {
                    // "sat" and "lum" use ReadPercentageOrNumber. They are the only keys in this
                    // file that use that reader.
                    b.Nodes = ReadPercentageOrNumber(reader, handler);
                  }
                  break;
                case "lum":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.EffectNodes = null;
                  }
                  else
                  {
                    b.EffectNodes = ReadPercentageOrNumber(reader, handler);
                  }
                  break;
                default:
                  // Keys not listed, for example "val" or "r", go to the handler.
                  handler.SkipUnknownProperty("", @do, reader);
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
    /// Wrapper producing a ChartTitlePair from an object with string keys "val" and "lastClr". It
    /// returns null for a non-object value and fails when the depth check does not match.
    /// </summary>
    private static ChartTitlePair ReadChartSystemColor(JsonReader reader, UnknownValueHandler handler)
    {
      if ((reader.TokenType == JsonToken.None))
      {
        reader.Read();
      }
      if ((reader.TokenType != JsonToken.StartObject))
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType316", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ChartTitlePair @do = new ChartTitlePair();
      int @if = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateChartSystemColor(reader, @do, handler);
      if ((reader.Depth != @if))
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    /// <summary>
    /// Fills a ChartTitlePair from two scalar string properties. Both follow the same rules: null
    /// clears, object or array is skipped, and any other scalar is stringified and converted.
    /// </summary>
    private static void PopulateChartSystemColor(JsonReader reader, ChartTitlePair b, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)reader.Value;
              switch (@do)
              {
                case "val":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    // A JSON null clears Header; a missing "val" leaves it as constructed.
                    b.Header = null;
                  }
                  else if (((reader.TokenType == JsonToken.StartObject)
                    || (reader.TokenType == JsonToken.StartArray)))
                  {
                    // The skip call receives the current property name, so "val" and "lastClr" are
                    // reported separately.
                    handler.SkipUnknownValue("SjsJsonAnonymousType316", @do, reader);
                  }
                  else
                  {
                    b.Header = ValueConverter<String, String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  }
                  break;
                // "lastClr" goes to Footer with the same conversion as "val". For example,
                // "lastClr": 0 becomes "0".
                case "lastClr":
                  if (!reader.Read())
                  {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((reader.TokenType == JsonToken.Null))
                  {
                    b.Footer = null;
                  }
                  else if (((reader.TokenType == JsonToken.StartObject)
                    || (reader.TokenType == JsonToken.StartArray)))
                  {
                    // As with "val", an object or array value is skipped and Footer is left
                    // unchanged.
                    handler.SkipUnknownValue("SjsJsonAnonymousType316", @do, reader);
                  }
                  else
                  {
                    b.Footer = ValueConverter<String, String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  }
                  break;
                default:
                  // Any other key goes to SkipUnknownProperty with an empty type name.
                  handler.SkipUnknownProperty("", @do, reader);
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
    /// Same wrapper pattern as the other Read methods, but population is delegated to
    /// DrawingJsonReader.PopulateSystemColor. The depth check below relies on that method also
    /// returning on the matching EndObject.
    /// </summary>
    private static ChartStyle ReadSystemColor2(JsonReader reader, UnknownValueHandler handler)
    {
      if ((reader.TokenType == JsonToken.None))
      {
        reader.Read();
      }
      if ((reader.TokenType != JsonToken.StartObject))
      {
        handler.SkipUnknownValue("SjsCtSystemColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ChartStyle @do = new ChartStyle();
      int @if = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // The reader is on the first inner token here, which is the same position the local Populate
      // methods expect.
      DrawingJsonReader.PopulateSystemColor(reader, @do, handler);
      if ((reader.Depth != @if))
      {
        // Fails if the shared populate method stopped anywhere other than the EndObject at the
        // recorded depth.
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }
  }
}
