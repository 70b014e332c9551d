/*
 * Reads chart JSON objects from a forward-only Newtonsoft JsonReader into model objects. The
 * objects covered are 3-D view settings, surfaces, thickness, plot-area parts and an area-chart
 * wrapper, plus several single-value percentage, angle and transform objects. Each object type has
 * a Read method and a Fill method that share the reader: Read checks for a StartObject, creates
 * the target, records the depth and steps inside; Fill walks the property tokens until the
 * matching EndObject; Read then confirms the reader stopped at that depth. Composite Fill methods
 * call other Read methods for nested objects, so the reader position is the only state passed
 * between them, and each call must leave the reader on the last token it consumed. Unknown
 * properties and non-object values go to the UnknownValueHandler under a fixed type name, and
 * truncated input or an unexpected token becomes an exception built by that handler.
 */
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using Newtonsoft.Json.Linq;
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class ChartJsonReader
  {
    /// <summary>
    /// Expects the reader on the first token inside the object, which is a PropertyName or, for an
    /// empty {}, the EndObject, and returns while positioned on that EndObject. Only "val" is
    /// recognised; it is stored in target.Data through ReadPercentageValue, and a later duplicate
    /// "val" overwrites an earlier one. Every other property name goes to the handler as part of
    /// SjsCtFixedPercentage.
    /// </summary>
    private static void FillFixedPercentage(JsonReader reader, FillColorValue target, UnknownValueHandler handler)
    {
      do
      {
        // Each pass inspects the current token; the do-while's Read advances only after the case
        // has consumed its property, so the next pass starts on the following name or the closing
        // brace.
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              // Moves from the property name to its value; input that ends right after the name is
              // reported as truncation.
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Data = null;
                // A JSON null clears Data instead of being parsed. This break leaves the switch,
                // so the unknown-property call below is skipped and the loop's Read moves on.
                break;
              }

              target.Data = ReadPercentageValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtFixedPercentage", propertyName, reader);
            break;
          case JsonToken.EndObject:
            return;
          default:
            // Any token other than a property name or the closing brace, such as a bare value or
            // an array start, is treated as a malformed object.
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads one SjsCtPositivePercentage object into a new StrokeColorValue. When the current token
    /// is not a StartObject, it hands that value to the handler and returns null, so callers must
    /// accept null. Example: for {"val": ...} whose StartObject sits at depth 2, the recorded depth
    /// is 2. Fill returns on the EndObject, which Json.NET also reports at depth 2, so the check
    /// passes and the result is returned.
    /// </summary>
    private static StrokeColorValue ReadPositivePercentage(JsonReader reader, UnknownValueHandler handler)
    {
      // A reader that has not produced any token yet is advanced once. The Read result is not
      // checked; whatever token it lands on is tested by the StartObject check below.
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPositivePercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      StrokeColorValue result = new StrokeColorValue();
      // Depth is taken while still on the StartObject, whose matching EndObject reports the same
      // depth; the check after Fill relies on this pairing.
      int depth = reader.Depth;
      // Steps past the opening brace so Fill starts on the first property or the closing brace.
      // Input ending right after "{" is reported as truncated.
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillPositivePercentage(reader, result, handler);
      // Catches a Fill that returned anywhere other than this object's own EndObject.
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Runs the same property loop as FillFixedPercentage but fills a StrokeColorValue. "val" goes
    /// through ReadPercentageValue into Data, a null clears Data, and other names go to the handler
    /// under SjsCtPositivePercentage.
    /// </summary>
    private static void FillPositivePercentage(JsonReader reader, StrokeColorValue target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Data = null;
                // The break exits the switch only; the do-while Read then advances past the null
                // token.
                break;
              }

              target.Data = ReadPercentageValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtPositivePercentage", propertyName, reader);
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
    /// Reads an SjsCtPositiveFixedAngle object into a new ScaleMeasure, using the same entry checks
    /// as ReadPositivePercentage. A non-object value is handed to the handler and yields null.
    /// </summary>
    private static ScaleMeasure ReadPositiveFixedAngle(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      ScaleMeasure result = new ScaleMeasure();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillPositiveFixedAngle(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Stores "val" in Measure via ReadIntegerValue rather than the percentage reader used by the
    /// percentage types. A null value sets Measure to null. An object with no "val" leaves Measure
    /// as the new ScaleMeasure had it.
    /// </summary>
    private static void FillPositiveFixedAngle(JsonReader reader, ScaleMeasure target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Measure = null;
                break;
              }

              target.Measure = ReadIntegerValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtPositiveFixedAngle", propertyName, reader);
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
    /// Reads an SjsCtAngle object into a new MarginMeasure. Like the other Read methods, it returns
    /// only after the depth check confirms the reader sits on this object's EndObject, which lets a
    /// caller's property loop continue with its own next Read.
    /// </summary>
    private static MarginMeasure ReadAngle(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      MarginMeasure result = new MarginMeasure();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillAngle(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Maps "val" to Measure through ReadIntegerValue. Example: for {"val": 45, "x": 1}, the first
    /// pass passes the 45 token to ReadIntegerValue and stores its result in Measure. The loop's
    /// Read then lands on "x", which goes to the handler as an unknown SjsCtAngle property, and
    /// once the loop reaches EndObject the method returns.
    /// </summary>
    private static void FillAngle(JsonReader reader, MarginMeasure target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Measure = null;
                break;
              }

              target.Measure = ReadIntegerValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtAngle", propertyName, reader);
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
    /// Reads an SjsCtPercentage object into a new NumericValue, following the same None,
    /// StartObject and depth sequence as the other Read methods.
    /// </summary>
    private static NumericValue ReadPercentage(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      NumericValue result = new NumericValue();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillPercentage(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Stores "val" in Data through ReadPercentageValue. The loop keeps reading until EndObject, so
    /// "val" may appear anywhere among any number of unknown properties.
    /// </summary>
    private static void FillPercentage(JsonReader reader, NumericValue target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Data = null;
                break;
              }

              target.Data = ReadPercentageValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtPercentage", propertyName, reader);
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
    /// Reads an SjsCtGammaTransform object into a new AnchorPoint2. FillGammaTransform recognises
    /// no properties, so the result carries only what the AnchorPoint2 constructor sets. The call
    /// still consumes the whole object and leaves the reader on its EndObject.
    /// </summary>
    private static AnchorPoint2 ReadGammaTransform(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtGammaTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      AnchorPoint2 result = new AnchorPoint2();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillGammaTransform(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Has no known property names: each property is handed to the handler as SjsCtGammaTransform,
    /// and target is never written. An empty object returns on the first token.
    /// </summary>
    private static void FillGammaTransform(JsonReader reader, AnchorPoint2 target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
          {
            string propertyName = (string)reader.Value;
            handler.SkipUnknownProperty("SjsCtGammaTransform", propertyName, reader);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Works like ReadGammaTransform but for SjsCtInverseGammaTransform, and returns a new
    /// AnchorOffset, or null when the value is not an object.
    /// </summary>
    private static AnchorOffset ReadInverseGammaTransform(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtInverseGammaTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      AnchorOffset result = new AnchorOffset();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillInverseGammaTransform(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Forwards every property to the handler under SjsCtInverseGammaTransform without touching
    /// target. Within this method, only the token-type check can fail.
    /// </summary>
    private static void FillInverseGammaTransform(JsonReader reader, AnchorOffset target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
          {
            string propertyName = (string)reader.Value;
            handler.SkipUnknownProperty("SjsCtInverseGammaTransform", propertyName, reader);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads an SjsCtView3d object into a new ChartFormatSet. Each nested object is read by its own
    /// Read method, which returns on its own EndObject. So when FillView3d reaches an EndObject at
    /// the recorded depth, the whole view object has been consumed.
    /// </summary>
    private static ChartFormatSet ReadView3d(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtView3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      ChartFormatSet result = new ChartFormatSet();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillView3d(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Dispatches seven SjsCtView3d properties to ChartFormatSet members: rotX to Layout, hPercent
    /// to Border, rotY to Fill, depthPercent to Shadow, rAngAx to Outline, perspective to Effects
    /// and extLst to Options. Each case reads the value token first, so a name at the end of the
    /// input raises the truncation exception. A JSON null sets the member to null without calling
    /// the nested reader. For rotX, hPercent, rotY, depthPercent or perspective, a non-object value
    /// is passed to the handler by that Read method, which returns null, so the member also ends up
    /// null.
    /// </summary>
    private static void FillView3d(JsonReader reader, ChartFormatSet target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            // Property names are matched case-sensitively by this string switch, so a differently
            // cased name falls to the default branch.
            switch (propertyName)
            {
              case "rotX":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Layout = null;
                }
                else
                {
                  // ReadRotX starts on the StartObject just read and returns on its EndObject, so
                  // the outer loop's Read moves to the next view property.
                  target.Layout = ReadRotX(reader, handler);
                }

                break;
              case "hPercent":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Border = null;
                }
                else
                {
                  target.Border = ReadHPercent(reader, handler);
                }

                break;
              case "rotY":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Fill = null;
                }
                else
                {
                  target.Fill = ReadRotY(reader, handler);
                }

                break;
              case "depthPercent":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Shadow = null;
                }
                else
                {
                  target.Shadow = ReadDepthPercent(reader, handler);
                }

                break;
              case "rAngAx":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Outline = null;
                }
                else
                {
                  // rAngAx is read by DrawingJsonReader2.ReadBooleanElement, not by a reader in
                  // this class.
                  target.Outline = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                }

                break;
              case "perspective":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Effects = null;
                }
                else
                {
                  target.Effects = ReadPerspective(reader, handler);
                }

                break;
              case "extLst":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Options = null;
                }
                else
                {
                  target.Options = ReadExtensionEntryList(reader, handler);
                }

                break;
              default:
                // Names not listed above go to the handler as SjsCtView3d properties; the outer
                // break then lets the loop read on.
                handler.SkipUnknownProperty("SjsCtView3d", propertyName, reader);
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
    /// Reads an SjsCtRotX object into a new LayoutInfo; FillView3d stores this result in Layout.
    /// </summary>
    private static LayoutInfo ReadRotX(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtRotX", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      LayoutInfo result = new LayoutInfo();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillRotX(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Stores "val" in Anchor via ReadIntegerValue. Example: for {"val": 20}, the loop starts on
    /// the "val" name, reads the 20 token and stores ReadIntegerValue's result in Anchor. The next
    /// Read lands on EndObject, where the method returns with the reader at the depth ReadRotX
    /// recorded.
    /// </summary>
    private static void FillRotX(JsonReader reader, LayoutInfo target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Anchor = null;
                break;
              }

              target.Anchor = ReadIntegerValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtRotX", propertyName, reader);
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
    /// Reads an SjsCtHpercent object into a new BorderInfo. The type name given to the handler is
    /// spelled SjsCtHpercent, while the JSON property that selects this reader is hPercent.
    /// </summary>
    private static BorderInfo ReadHPercent(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtHpercent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      BorderInfo result = new BorderInfo();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillHPercent(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Stores "val" in Line through ReadIntegerValue; other names go to the handler under
    /// SjsCtHpercent.
    /// </summary>
    private static void FillHPercent(JsonReader reader, BorderInfo target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Line = null;
                break;
              }

              target.Line = ReadIntegerValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtHpercent", propertyName, reader);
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
    /// Reads an SjsCtRotY object into a new FillInfo; FillView3d stores this result in Fill.
    /// </summary>
    private static FillInfo ReadRotY(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtRotY", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      FillInfo result = new FillInfo();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillRotY(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Stores "val" in Brush via ReadIntegerValue. A null value sets Brush to null, and an absent
    /// "val" leaves Brush as constructed.
    /// </summary>
    private static void FillRotY(JsonReader reader, FillInfo target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Brush = null;
                break;
              }

              target.Brush = ReadIntegerValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtRotY", propertyName, reader);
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
    /// Reads an SjsCtDepthPercent object into a new ShadowInfo. A non-object value is reported to
    /// the handler and gives null.
    /// </summary>
    private static ShadowInfo ReadDepthPercent(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtDepthPercent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      ShadowInfo result = new ShadowInfo();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillDepthPercent(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Stores "val" in Offset via ReadIntegerValue. With {"a": 1, "val": 100}, the unknown "a"
    /// reaches the handler first and "val" is still read afterwards, because the loop continues
    /// until EndObject.
    /// </summary>
    private static void FillDepthPercent(JsonReader reader, ShadowInfo target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Offset = null;
                break;
              }

              target.Offset = ReadIntegerValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtDepthPercent", propertyName, reader);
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
    /// Reads an SjsCtPerspective object into a new EffectInfo; FillView3d stores this result in
    /// Effects.
    /// </summary>
    private static EffectInfo ReadPerspective(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPerspective", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      EffectInfo result = new EffectInfo();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillPerspective(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Stores "val" in Glow via ReadIntegerValue. If "val" appears twice, the second value replaces
    /// the first.
    /// </summary>
    private static void FillPerspective(JsonReader reader, EffectInfo target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Glow = null;
                break;
              }

              target.Glow = ReadIntegerValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtPerspective", propertyName, reader);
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
    /// Reads an SjsCtSurface object into a new MarkerSet. Unlike the single-value readers, its Fill
    /// method dispatches to nested object readers, but the same depth check still verifies that the
    /// whole surface object was consumed.
    /// </summary>
    private static MarkerSet ReadSurface(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtSurface", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      MarkerSet result = new MarkerSet();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillSurface(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Maps thickness to Marker via ReadThickness, spPr to Symbol via ReadShapeProperties, and
    /// extLst to Style via ReadExtensionEntryList. Each value token is read before dispatch, a null
    /// clears the member, and every other name is handed to the handler under SjsCtSurface.
    /// </summary>
    private static void FillSurface(JsonReader reader, MarkerSet target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
          {
            string propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "thickness":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Marker = null;
                }
                else
                {
                  // ReadThickness returns null for a non-object value, so Marker can be null even
                  // when the property is present and not null.
                  target.Marker = ReadThickness(reader, handler);
                }

                break;
              case "spPr":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Symbol = null;
                }
                else
                {
                  target.Symbol = ReadShapeProperties(reader, handler);
                }

                break;
              case "extLst":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Style = null;
                }
                else
                {
                  target.Style = ReadExtensionEntryList(reader, handler);
                }

                break;
              default:
                handler.SkipUnknownProperty("SjsCtSurface", propertyName, reader);
                break;
            }

            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads an SjsCtThickness object into a new MarkerInfo; FillSurface stores the result in
    /// Marker.
    /// </summary>
    private static MarkerInfo ReadThickness(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtThickness", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      MarkerInfo result = new MarkerInfo();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillThickness(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Stores "val" in Size via ReadIntegerValue; every other property goes to the handler under
    /// SjsCtThickness.
    /// </summary>
    private static void FillThickness(JsonReader reader, MarkerInfo target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Size = null;
                break;
              }

              target.Size = ReadIntegerValue(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsCtThickness", propertyName, reader);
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
    /// Reads an SjsCtPlotAreaPart1 object into a new LineSet, entering and leaving the object the
    /// same way as the other Read methods.
    /// </summary>
    private static LineSet ReadPlotAreaPart1(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPlotAreaPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      LineSet result = new LineSet();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillPlotAreaPart1(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Maps layout to Connector through ReadPlotLayout, spPr to Pattern through
    /// ReadShapeProperties, and extLst to LineStyle through ReadExtensionEntryList. A JSON null
    /// sets the member to null, and other names go to the handler as SjsCtPlotAreaPart1.
    /// </summary>
    private static void FillPlotAreaPart1(JsonReader reader, LineSet target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "layout":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Connector = null;
                }
                else
                {
                  target.Connector = ReadPlotLayout(reader, handler);
                }

                break;
              case "spPr":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.Pattern = null;
                }
                else
                {
                  target.Pattern = ReadShapeProperties(reader, handler);
                }

                break;
              case "extLst":
                if (!reader.Read())
                {
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                if (reader.TokenType == JsonToken.Null)
                {
                  target.LineStyle = null;
                }
                else
                {
                  target.LineStyle = ReadExtensionEntryList(reader, handler);
                }

                break;
              default:
                handler.SkipUnknownProperty("SjsCtPlotAreaPart1", propertyName, reader);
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
    /// Reads a wrapper object, whose handler type name is SjsJsonAnonymousType403Chart, into a new
    /// ItemInfo. The wrapped chart itself is read in FillAreaChartContainer.
    /// </summary>
    private static ItemInfo ReadAreaChartContainer(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType403Chart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      ItemInfo result = new ItemInfo();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillAreaChartContainer(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Recognises only areaChart, whose value goes to ReadAreaChart and is stored in Item. A null
    /// value sets Item to null, and any other property is passed to the handler rather than read.
    /// </summary>
    private static void FillAreaChartContainer(JsonReader reader, ItemInfo target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            if (propertyName == "areaChart")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == JsonToken.Null)
              {
                target.Item = null;
                break;
              }

              // ReadAreaChart is given the reader on the value token, as with every nested reader
              // here, so it must leave the reader on that value's last token for the loop to stay
              // aligned.
              target.Item = ReadAreaChart(reader, handler);
              break;
            }

            handler.SkipUnknownProperty("SjsJsonAnonymousType403Chart", propertyName, reader);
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
