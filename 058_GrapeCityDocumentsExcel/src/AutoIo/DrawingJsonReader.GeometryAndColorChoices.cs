/*
 * Turns JSON objects that describe drawing geometry, transforms, fills and colors into model
 * objects, with a Read and Fill method pair for most object kinds. Each Read method checks that
 * the reader is on a StartObject, creates the target, steps onto the first property, calls the
 * matching fill routine and then checks that the reader is back at the starting depth. Each Fill
 * method walks the property names up to the closing EndObject. It routes known keys to the field
 * they populate and hands any other key to the UnknownValueHandler. A nested object is read by
 * calling another Read method from inside a Fill switch, so one JsonReader moves forward through
 * the whole tree in document order.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;

  internal partial class DrawingJsonReader
  {
    #region LoadFromJson
    /// <summary>
    /// Reads a guide-list object into an EntryList, or returns null when the current value is not
    /// an object. A non-object value is reported to the handler with this object's type name and
    /// the start-object marker instead of causing a throw here.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList ReadGeomGuideList(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      // A reader that has not produced any token yet reports TokenType None, so one Read is needed
      // here. With it, the method works both on a fresh reader and on one already positioned on
      // the value.
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      // Anything other than StartObject, such as a number, string or array, takes the skip path.
      // The caller then receives null.
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtGeomGuideList", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList();
        // The StartObject token and its matching EndObject have the same Depth in Json.NET.
        // Comparing against this value after filling confirms that the fill stopped on this
        // object's own closing brace, not inside a nested value.
        int depth = reader.Depth;
        // Steps off StartObject onto the first property name, or straight onto EndObject for an
        // empty object. For {} the fill loop returns at once, and an EntryList with no fields
        // assigned is returned.
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillGeomGuideList(reader, result, handler);
        // This catches a fill routine that left the reader anywhere other than on this object's
        // EndObject. That includes the case where Read returned false and the Fill loop ended
        // without throwing.
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Requires the reader to be already past StartObject, because the do-while handles the current
    /// token before it reads again. Only the key "gd" is recognised, and it is read into Entries
    /// through ReadGeomGuides.
    /// </summary>
    static void FillGeomGuideList(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        // Between members only PropertyName and EndObject are valid. Any other token here means
        // the previous value was not consumed up to its last token, and the default branch throws.
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "gd":
                // Moves from the property name onto its value. A false result means the input
                // ended between a name and its value.
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // An explicit JSON null is stored directly as null rather than parsed by
                // ReadGeomGuides.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Entries = null;
                else
                  target.Entries = ReadGeomGuides(reader, handler);
                break;
              default:
                // Unknown keys go to the handler tagged with this object's type name. After that,
                // the loop's next Read must land on the next property name or on EndObject,
                // otherwise the default branch throws.
                handler.SkipUnknownProperty("SjsCtGeomGuideList", propertyName, reader);
                break;
            }
            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            // Returns with the reader still on EndObject. Both the caller's depth check and an
            // enclosing Fill loop's next Read depend on that position.
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads a transform object into a ShapeAnchor2 under the same entry rules as
    /// ReadGeomGuideList. Its nested "off" and "ext" objects are read recursively through the same
    /// reader.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAnchor2 ReadTransform2d(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      // A non-object value is skipped through the handler and null is returned. In that case no
      // ShapeAnchor2 is created.
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtTransform2d", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAnchor2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAnchor2();
        // Saved so the check after filling can confirm the reader ends on this object's closing
        // token.
        int depth = reader.Depth;
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillTransform2d(reader, result, handler);
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Maps five keys onto ShapeAnchor2 fields as the code assigns them: "rot" to Color through
    /// ReadIntegerValue, "flipH" to Id and "flipV" to Label as converted strings, "off" to Fill
    /// through ReadPoint2d, and "ext" to Outline through ReadPositiveSize2d. A key that appears
    /// twice is assigned twice, so the later value wins.
    /// </summary>
    internal static void FillTransform2d(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAnchor2 target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "rot":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // For "rot", a JSON null clears Color; any other token is passed to
                // ReadIntegerValue.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Color = null;
                else
                  target.Color = ReadIntegerValue(reader, handler);
                break;
              case "flipH":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // "flipH" is treated as a scalar. Null clears Id, and an object or array is handed
                // to the handler with an empty type name. Any other token is turned into text with
                // Convert.ToString and passed through the XmlEntityEscaper converter; for example
                // a JSON true becomes "True" and a JSON 1 becomes "1" before conversion.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Id = null;
                else if (reader.TokenType == @Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == @Newtonsoft.Json.JsonToken.StartArray)
                  handler.SkipUnknownValue("", propertyName, reader);
                else
                  target.Id = @ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              case "flipV":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // "flipV" follows the same scalar rules as "flipH" but writes Label. An object or
                // array value leaves Label unchanged.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Label = null;
                else if (reader.TokenType == @Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == @Newtonsoft.Json.JsonToken.StartArray)
                  handler.SkipUnknownValue("", propertyName, reader);
                else
                  target.Label = @ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              case "off":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // ReadPoint2d starts on the nested StartObject and, for an object, returns with
                // the reader on that object's EndObject. The loop's next Read therefore proceeds
                // to the sibling key.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Fill = null;
                else
                  target.Fill = ReadPoint2d(reader, handler);
                break;
              case "ext":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // A non-object value such as a number makes ReadPositiveSize2d report it to the
                // handler and return null. Outline then ends up null, as it would for an explicit
                // null.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Outline = null;
                else
                  target.Outline = ReadPositiveSize2d(reader, handler);
                break;
              default:
                // Keys other than the five above are reported under the transform's type name and
                // leave the target unchanged.
                handler.SkipUnknownProperty("SjsCtTransform2d", propertyName, reader);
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
    /// Reads an x/y object into a GradientStops instance. FillTransform2d uses it for the "off"
    /// key.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStops ReadPoint2d(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        // Values that are not objects yield null, and FillTransform2d stores that null in Fill.
        handler.SkipUnknownValue("SjsCtPoint2d", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStops result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStops();
        int depth = reader.Depth;
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillPoint2d(reader, result, handler);
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Recognises "x" and "y" only, reading both through ReadIntegerValue.
    /// </summary>
    static void FillPoint2d(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStops target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            switch (propertyName)
            {
              // "x" fills Start and "y" fills End. For example, {"x":10,"y":20} assigns both,
              // while {"y":20} leaves Start unassigned on the new GradientStops.
              case "x":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Start = null;
                else
                  target.Start = ReadIntegerValue(reader, handler);
                break;
              case "y":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // A JSON null for "y" clears End instead of passing the token to ReadIntegerValue.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.End = null;
                else
                  target.End = ReadIntegerValue(reader, handler);
                break;
              default:
                // Other keys, such as a stray "z", go to the handler under the point's type name.
                handler.SkipUnknownProperty("SjsCtPoint2d", propertyName, reader);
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
    /// Reads a cx/cy object into a ColorRange. FillTransform2d uses it for the "ext" key.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ColorRange ReadPositiveSize2d(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPositiveSize2d", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        GrapeCity.Documents.Excel.AutoIo.Drawing.ColorRange result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ColorRange();
        int depth = reader.Depth;
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillPositiveSize2d(reader, result, handler);
        // As in the other Read methods, a fill that stopped away from this object's EndObject
        // causes a throw here.
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Recognises "cx" and "cy" only, both read as integers.
    /// </summary>
    static void FillPositiveSize2d(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ColorRange target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            switch (propertyName)
            {
              // "cx" fills Low and "cy" fills High. Each key is matched on its own, so
              // {"cy":5,"cx":3} gives the same result as the reverse order.
              case "cx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Low = null;
                else
                  target.Low = ReadIntegerValue(reader, handler);
                break;
              case "cy":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.High = null;
                else
                  target.High = ReadIntegerValue(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsCtPositiveSize2d", propertyName, reader);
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
    /// Reads a no-fill object into an EmptyMarker, or returns null for a non-object value.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.EmptyMarker ReadNoFillProperties(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtNoFillProperties", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        GrapeCity.Documents.Excel.AutoIo.Drawing.EmptyMarker result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EmptyMarker();
        int depth = reader.Depth;
        // For {} this step lands directly on EndObject, and the fill returns without touching the
        // marker.
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillNoFillProperties(reader, result, handler);
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Recognises no keys at all. Both {} and {"a":1} produce a new EmptyMarker with nothing set,
    /// provided the handler's skip does not throw.
    /// </summary>
    static void FillNoFillProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EmptyMarker target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            // Every property, whatever its name, is reported to the handler under the no-fill type
            // name.
            handler.SkipUnknownProperty("SjsCtNoFillProperties", propertyName, reader);
            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads a pattern-fill object into a SidePair whose two color sides are read as nested
    /// color-choice objects.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.SidePair ReadPatternFillProperties(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPatternFillProperties", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        GrapeCity.Documents.Excel.AutoIo.Drawing.SidePair result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SidePair();
        int depth = reader.Depth;
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillPatternFillProperties(reader, result, handler);
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Maps "prst" to Name as a converted string, and "fgClr" to Left and "bgClr" to Right through
    /// ReadColorChoice.
    /// </summary>
    static void FillPatternFillProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SidePair target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "prst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // "prst" uses the same scalar rules as the flip keys: null clears Name, an object
                // or array is skipped and leaves Name unchanged, and any other token is
                // stringified and converted.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Name = null;
                else if (reader.TokenType == @Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == @Newtonsoft.Json.JsonToken.StartArray)
                  handler.SkipUnknownValue("", propertyName, reader);
                else
                  target.Name = @ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              case "fgClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // Foreground and background share ReadColorChoice. Each side gets its own
                // PartFormats instance, read from its own nested object.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Left = null;
                else
                  target.Left = ReadColorChoice(reader, handler);
                break;
              case "bgClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // A null "bgClr" clears Right without affecting Left.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Right = null;
                else
                  target.Right = ReadColorChoice(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsCtPatternFillProperties", propertyName, reader);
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
    /// Reads a color-choice object into a PartFormats instance. Each supported color form is stored
    /// in a field of its own.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats ReadColorChoice(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsEgColorChoice", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        // A new PartFormats is created for every color-choice object, so the foreground and
        // background of a pattern fill never share an instance.
        GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats result = new GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats();
        int depth = reader.Depth;
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillColorChoice(reader, result, handler);
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Maps scrgbClr to Border, srgbClr to Shadow, hslClr to Glow, sysClr to Reflection, schemeClr
    /// to Bevel and prstClr to ThreeD. Nothing limits the object to one form:
    /// {"srgbClr":{},"schemeClr":{}} sets both Shadow and Bevel.
    /// </summary>
    static void FillColorChoice(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "scrgbClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Border = null;
                else
                  target.Border = ReadScRgbColor(reader, handler);
                break;
              case "srgbClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Shadow = null;
                else
                  target.Shadow = ReadSrgbColor(reader, handler);
                break;
              case "hslClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Glow = null;
                else
                  target.Glow = ReadHslColor(reader, handler);
                break;
              case "sysClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // A null "sysClr" clears Reflection and leaves the other color fields as they are.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Reflection = null;
                else
                  target.Reflection = ReadSystemColor(reader, handler);
                break;
              case "schemeClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Bevel = null;
                else
                  target.Bevel = ReadSchemeColor(reader, handler);
                break;
              case "prstClr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.ThreeD = null;
                else
                  target.ThreeD = ReadPresetColor(reader, handler);
                break;
              default:
                // Unrecognised color forms are reported under the color-choice type name and leave
                // every field unchanged.
                handler.SkipUnknownProperty("SjsEgColorChoice", propertyName, reader);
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
    /// Reads an r/g/b object into an AxisSet, reporting a non-object value under the type name
    /// given in the skip call.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisSet ReadRgbTriplet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType289", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisSet result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisSet();
        int depth = reader.Depth;
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        // The depth recorded just above is checked after this call, so the fill must stop on this
        // object's EndObject.
        FillRgbTriplet(reader, result, handler);
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Maps "r" to XAxis, "g" to YAxis and "b" to ZAxis, each read through ReadPercentageValue.
    /// </summary>
    static void FillRgbTriplet(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisSet target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            switch (propertyName)
            {
              case "r":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // For each channel, an explicit null clears the field; any other token is passed
                // to ReadPercentageValue.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.XAxis = null;
                else
                  target.XAxis = ReadPercentageValue(reader, handler);
                break;
              case "g":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.YAxis = null;
                else
                  target.YAxis = ReadPercentageValue(reader, handler);
                break;
              case "b":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.ZAxis = null;
                else
                  target.ZAxis = ReadPercentageValue(reader, handler);
                break;
              default:
                // Keys other than "r", "g" and "b" go to the handler under the same type name used
                // in ReadRgbTriplet.
                handler.SkipUnknownProperty("SjsJsonAnonymousType289", propertyName, reader);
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
    /// Reads a color-transform object into a StyleSheet. Each transform key is stored in its own
    /// field.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet ReadColorTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsEgColorTransform", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        // The StyleSheet is created only after the StartObject check passes. The skip path
        // therefore returns null and creates nothing.
        GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet result = new GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet();
        int depth = reader.Depth;
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillColorTransform(reader, result, handler);
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }

    /// <summary>
    /// Handles sixteen keys, each stored in its own StyleSheet field. The value reader depends on
    /// the key: fixed and positive percentages, plain percentages, angles, or the nested inverse
    /// and grayscale objects.
    /// </summary>
    static void FillColorTransform(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet target, UnknownValueHandler handler)
    {
      string propertyName;
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            propertyName = (string)reader.Value;
            switch (propertyName)
            {
              // "tint", "shade" and "alpha" all use ReadPositiveFixedPercentage and store into
              // Outline, OutlineAlt and OutlineCopy respectively.
              case "tint":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Outline = null;
                else
                  target.Outline = ReadPositiveFixedPercentage(reader, handler);
                break;
              case "shade":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.OutlineAlt = null;
                else
                  target.OutlineAlt = ReadPositiveFixedPercentage(reader, handler);
                break;
              case "inv":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // "inv" and "gray" hold nested objects, read by ReadInverseTransform into Shadow
                // and ReadGrayscaleTransform into Glow.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Shadow = null;
                else
                  target.Shadow = ReadInverseTransform(reader, handler);
                break;
              case "gray":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Glow = null;
                else
                  target.Glow = ReadGrayscaleTransform(reader, handler);
                break;
              case "alpha":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.OutlineCopy = null;
                else
                  target.OutlineCopy = ReadPositiveFixedPercentage(reader, handler);
                break;
              case "alphaOff":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // "alphaOff" uses ReadFixedPercentage while "alphaMod" uses
                // ReadPositivePercentage, so the two alpha adjustments go through different
                // readers.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.SoftEdge = null;
                else
                  target.SoftEdge = ReadFixedPercentage(reader, handler);
                break;
              case "alphaMod":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Reflection = null;
                else
                  target.Reflection = ReadPositivePercentage(reader, handler);
                break;
              case "hue":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // "hue" is read by ReadPositiveFixedAngle into Theme, whereas "hueOff" uses
                // ReadAngle into Scene and "hueMod" uses ReadPositivePercentage into
                // ReflectionCopy.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Theme = null;
                else
                  target.Theme = ReadPositiveFixedAngle(reader, handler);
                break;
              case "hueOff":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Scene = null;
                else
                  target.Scene = ReadAngle(reader, handler);
                break;
              case "hueMod":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.ReflectionCopy = null;
                else
                  target.ReflectionCopy = ReadPositivePercentage(reader, handler);
                break;
              case "sat":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // The six saturation and luminance keys all go through ReadPercentage. They fill
                // Shape3D, Shape3DAlt, Shape3DTop, Shape3DBottom, Shape3DSide and Shape3DDepth in
                // the order sat, satOff, satMod, lum, lumOff, lumMod.
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Shape3D = null;
                else
                  target.Shape3D = ReadPercentage(reader, handler);
                break;
              case "satOff":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Shape3DAlt = null;
                else
                  target.Shape3DAlt = ReadPercentage(reader, handler);
                break;
              case "satMod":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Shape3DTop = null;
                else
                  target.Shape3DTop = ReadPercentage(reader, handler);
                break;
              case "lum":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Shape3DBottom = null;
                else
                  target.Shape3DBottom = ReadPercentage(reader, handler);
                break;
              case "lumOff":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Shape3DSide = null;
                else
                  target.Shape3DSide = ReadPercentage(reader, handler);
                break;
              case "lumMod":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == @Newtonsoft.Json.JsonToken.Null)
                  target.Shape3DDepth = null;
                else
                  target.Shape3DDepth = ReadPercentage(reader, handler);
                break;
              default:
                // Keys outside the sixteen are reported under the color-transform type name.
                handler.SkipUnknownProperty("SjsEgColorTransform", propertyName, reader);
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
    /// Reads an scRGB color object into a ShapeStyle for the "scrgbClr" key of a color choice. The
    /// object's properties are filled by ReadColorTransformProperties instead of a Fill method in
    /// this part of the class.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle ReadScRgbColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == @Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != @Newtonsoft.Json.JsonToken.StartObject)
      {
        // Non-object values are reported under the scRGB type name. FillColorChoice then stores
        // the returned null in Border.
        handler.SkipUnknownValue("SjsCtScRgbColor", @UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      else
      {
        GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle();
        int depth = reader.Depth;
        if (!reader.Read())
          throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        // The depth check that follows applies to this call as well, so
        // ReadColorTransformProperties must leave the reader on this object's EndObject, just as
        // the Fill methods do.
        ReadColorTransformProperties(reader, result, handler);
        if (reader.Depth != depth)
          throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
      }
    }
    #endregion
  }
}
