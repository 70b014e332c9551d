/*
 * Builds drawing model holders from JSON objects that describe a 3D scene, a camera, a light rig,
 * a backdrop, a bevel, points and vectors, and several single-property wrappers, streaming through
 * a Newtonsoft JsonReader. Each object kind has a Read method that checks for a StartObject token,
 * creates the target holder, steps inside, hands off to a matching Populate method, and then
 * checks that the reader stopped at the depth it started from. Populate methods loop over property
 * names and route each known key to a scalar conversion or to another Read method. They pass
 * unknown keys, and values of the wrong shape, to the UnknownValueHandler with a type tag. Nesting
 * works by recursion: the scene reader calls the camera, light rig and backdrop readers, which
 * call the sphere coordinate, point and vector readers, and all of them advance one shared reader.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
  partial class DrawingJsonReader2
  {
    /// <summary>
    /// Returns a new OptionsHolder, or null when the current value is not an object. On success the
    /// reader is left on the object's EndObject token, so the caller's next Read moves past the
    /// whole value. The same entry, populate and exit steps recur in each Read method below.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.OptionsHolder ReadShapeGeometry2(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.OptionsHolder result;
      // A reader that has not produced any token yet reports None. This advance only matters when
      // the method is the first thing called on a fresh reader, because nested calls always arrive
      // after the parent has read the value token.
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      // Any non-object value, such as a number, string or array, is handed to the context together
      // with the type tag and the object marker, and this method yields null. For example,
      // "prstGeom": 5 leaves Options null, just as "prstGeom": null would.
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsJsonAnonymousType616", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.OptionsHolder optionsHolder = new GrapeCity.Documents.Excel.AutoIo.Drawing.OptionsHolder();
      // Json.NET gives an object's StartObject and its matching EndObject the same Depth. Saving
      // it here lets the check after Populate confirm that the loop stopped on this object's own
      // closing brace and not on one belonging to a nested value.
      int depth = jsonReader.Depth;
      // This moves inside the object so that Populate starts on the first property name. For an
      // empty object {} it lands straight on EndObject, Populate returns at once and the holder
      // keeps its constructor defaults.
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateShapeGeometry(jsonReader, optionsHolder, context);
      // If Populate stopped anywhere other than this object's end, the depths differ and loading
      // fails instead of returning a holder for a half-read object.
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = optionsHolder;
      return result;
    }

    /// <summary>
    /// Fills an existing OptionsHolder from the object's body. The reader must already be on the
    /// first token after StartObject, and the method returns with the reader on the matching
    /// EndObject. Absent keys leave fields untouched, and a repeated key overwrites the earlier
    /// value because each match assigns again.
    /// </summary>
    static void PopulateShapeGeometry(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionsHolder jsSetting, UnknownValueHandler context)
    {
      // A do-while is used because the current token has already been read by the caller, so it
      // must be examined before the first Read of the loop.
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            // The property value is read only when the key matches. All other names fall through
            // to the unknown-property handler, so this object has exactly one recognised key.
            if ((text = (string)jsonReader.Value) == "prstGeom")
            {
              // This advances from the property name to its value. If the stream ends here the
              // JSON is cut off mid-property, and that is reported as truncation.
              if (!jsonReader.Read())
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
              // An explicit JSON null clears the field without calling the nested reader. A
              // non-null value is parsed by ReadPresetGeometry2d from DrawingJsonReader, which
              // leaves the reader on the value's last token.
              if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                jsSetting.Options = null;
              else
                jsSetting.Options = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader.ReadPresetGeometry2d(jsonReader, context);
              // Inside a do-while, continue jumps to the loop condition, so it runs
              // jsonReader.Read() and moves past the value just consumed. If that Read returns
              // false the loop ends without an exception, and control returns to the caller's
              // depth check.
              continue;
            }
            // An unrecognised key is passed on with this type's tag. Parsing resumes after
            // whatever token the handler leaves current, because the loop's Read follows
            // immediately.
            context.SkipUnknownProperty("SjsJsonAnonymousType616", text, jsonReader);
            continue;
          // Reaching EndObject is the only normal exit. The reader stays on that token so the
          // calling Read method can compare its Depth.
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        // Any token that is neither a property name nor the end of the object is rejected, since
        // the loop only expects to land on keys or on the closing brace between values.
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Returns a FormattingHolder, or null for a non-object value. It follows the same enter,
    /// populate and depth-check sequence as the other Read methods in this class.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.FormattingHolder ReadShapeEffects(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.FormattingHolder result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsJsonAnonymousType453", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.FormattingHolder formattingHolder = new GrapeCity.Documents.Excel.AutoIo.Drawing.FormattingHolder();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      // Populate receives the reader positioned on the first key, or on EndObject if the object is
      // empty.
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateShapeEffects(jsonReader, formattingHolder, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = formattingHolder;
      return result;
    }

    /// <summary>
    /// Recognises only the key "effectLst", which it stores in Formatting through ReadEffectList.
    /// Every other key goes to the unknown-property handler under this type's tag.
    /// </summary>
    static void PopulateShapeEffects(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.FormattingHolder jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            if ((text = (string)jsonReader.Value) == "effectLst")
            {
              if (!jsonReader.Read())
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
              // A null value sets Formatting to null. An object value is read by the two-argument
              // ReadEffectList, which itself returns null for non-object values, so Formatting can
              // be null in both cases.
              if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                jsSetting.Formatting = null;
              else
                jsSetting.Formatting = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadEffectList(jsonReader, context);
              // The loop's Read then steps off the EndObject that ReadEffectList left current.
              continue;
            }
            context.SkipUnknownProperty("SjsJsonAnonymousType453", text, jsonReader);
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Returns a GeometryHolder that wraps a single "effectDag" entry, or null for a non-object
    /// value.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder ReadEffectDagContainer(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsJsonAnonymousType455", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder geometryHolder = new GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateEffectDagContainer(jsonReader, geometryHolder, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = geometryHolder;
      return result;
    }

    /// <summary>
    /// The only key read is "effectDag". It is stored in Geometry through ReadEffectContainer4, and
    /// any other key is skipped under this type's tag.
    /// </summary>
    static void PopulateEffectDagContainer(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            if ((text = (string)jsonReader.Value) == "effectDag")
            {
              if (!jsonReader.Read())
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
              // Null clears Geometry. Any other token, including a scalar, is passed to
              // ReadEffectContainer4, which decides how to handle it.
              if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                jsSetting.Geometry = null;
              else
                jsSetting.Geometry = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadEffectContainer4(jsonReader, context);
              continue;
            }
            context.SkipUnknownProperty("SjsJsonAnonymousType455", text, jsonReader);
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Reads a camera object into a StrokeStyle and returns null for non-objects. It is reached
    /// from PopulateScene3D through the "camera" key, and its "rot" member recurses into
    /// ReadSphereCoordinates.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle ReadCamera(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtCamera", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle strokeStyle = new GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      // After this call the reader is on the camera's EndObject. The depth check below ensures
      // that a nested "rot" object did not consume that closing brace.
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateCamera(jsonReader, strokeStyle, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = strokeStyle;
      return result;
    }

    /// <summary>
    /// Maps the camera keys to StrokeStyle members: "prst" to Name as text, "fov" to Brush through
    /// ReadIntegerValue, "zoom" to Pen through ReadPercentageValue, and "rot" to Effects through
    /// ReadSphereCoordinates. Keys can appear in any order, and a key that is not present leaves
    /// its member as it was.
    /// </summary>
    static void PopulateCamera(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            // Assigning the name to text keeps it available, so the default branch and the
            // object-valued "prst" branch can both report the offending key.
            switch (text = (string)jsonReader.Value)
            {
              case "prst":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                // The value of "prst" must be a scalar. A number such as 30 becomes "30" through
                // Convert.ToString before it passes through the XmlEntityEscaper converter.
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Name = null;
                else if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject && jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
                  jsSetting.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jsonReader.Value));
                else
                  context.SkipUnknownValue("SjsCtCamera", text, jsonReader);
                continue;
              case "fov":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                // The field-of-view value goes to ReadIntegerValue. Whatever that helper returns,
                // including null, is stored in Brush.
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Brush = null;
                else
                  jsSetting.Brush = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "zoom":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                // "zoom" is read as a percentage value through ReadPercentageValue. An explicit
                // null clears Pen instead of leaving it unchanged.
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Pen = null;
                else
                  jsSetting.Pen = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadPercentageValue(jsonReader, context);
                continue;
              case "rot":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                // A nested rotation object is parsed by ReadSphereCoordinates and stored in
                // Effects. A non-object value there yields null, because that reader skips it and
                // returns null.
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Effects = null;
                else
                  jsSetting.Effects = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadSphereCoordinates(jsonReader, context);
                continue;
              default:
                context.SkipUnknownProperty("SjsCtCamera", text, jsonReader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Reads a latitude, longitude and revolution triple into a ThreeColorScheme and returns null
    /// for non-objects. Both the camera and light rig readers call it for their "rot" key.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme ReadSphereCoordinates(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtSphereCoords", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme colorScheme = new GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme();
      int depth = jsonReader.Depth;
      // For input such as {"lat": 1, "lon": null}, this Read moves from StartObject to the "lat"
      // property name. Populate then sets Primary from 1 and clears Secondary, and it returns on
      // EndObject at the saved depth.
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateSphereCoordinates(jsonReader, colorScheme, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = colorScheme;
      return result;
    }

    /// <summary>
    /// Maps "lat" to Primary, "lon" to Secondary and "rev" to Tertiary, reading all three through
    /// ReadIntegerValue. A key given twice keeps its last value.
    /// </summary>
    static void PopulateSphereCoordinates(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            switch (text = (string)jsonReader.Value)
            {
              case "lat":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                // Each of the three members handles null the same way: an explicit null clears the
                // member, while an absent key leaves the constructor value in place.
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Primary = null;
                else
                  jsSetting.Primary = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "lon":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Secondary = null;
                else
                  jsSetting.Secondary = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "rev":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Tertiary = null;
                else
                  jsSetting.Tertiary = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              default:
                // Unknown keys such as a misspelled "lng" are skipped under the sphere coordinate
                // tag and do not fail the load.
                context.SkipUnknownProperty("SjsCtSphereCoords", text, jsonReader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Reads a light rig object into a TextStyle4 and returns null for non-objects. It is reached
    /// from PopulateScene3D through "lightRig".
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4 ReadLightRig(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4 result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtLightRig", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4 textStyle = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateLightRig(jsonReader, textStyle, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = textStyle;
      return result;
    }

    /// <summary>
    /// Stores "rig" in Text and "dir" in Font as converted strings, and parses "rot" into Effects
    /// through ReadSphereCoordinates, the same reader the camera uses.
    /// </summary>
    static void PopulateLightRig(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4 jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            switch (text = (string)jsonReader.Value)
            {
              case "rig":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Text = null;
                else if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject && jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
                  jsSetting.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jsonReader.Value));
                else
                  context.SkipUnknownValue("SjsCtLightRig", text, jsonReader);
                continue;
              case "dir":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Font = null;
                else if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject && jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
                  jsSetting.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jsonReader.Value));
                else
                  context.SkipUnknownValue("SjsCtLightRig", text, jsonReader);
                continue;
              case "rot":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                // The rotation under a light rig is stored in Effects, just as it is for the
                // camera, but it belongs to this TextStyle4 instance.
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Effects = null;
                else
                  jsSetting.Effects = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadSphereCoordinates(jsonReader, context);
                continue;
              default:
                context.SkipUnknownProperty("SjsCtLightRig", text, jsonReader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Top of the nesting in this file: it reads the scene object into an ElementFormat, and its
    /// Populate method reaches the camera, light rig, backdrop and extension list readers. A
    /// non-object value returns null after being skipped.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat ReadScene3D(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtScene3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat elementFormat = new GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      // Nested readers run inside this call, and each one must leave the reader on its own
      // EndObject. Otherwise the loop here would mistake a child's closing brace for the scene's.
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateScene3D(jsonReader, elementFormat, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = elementFormat;
      return result;
    }

    /// <summary>
    /// Routes "camera" to Outline, "lightRig" to TextStyle, "backdrop" to Shadow and "extLst" to
    /// Layout, each through its own reader. For {"camera": {"prst": "a"}}, the outer StartObject
    /// has Depth 0, while the camera object opens and closes at Depth 1 and its key sits at Depth
    /// 2.
    /// </summary>
    static void PopulateScene3D(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            switch (text = (string)jsonReader.Value)
            {
              case "camera":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Outline = null;
                else
                  jsSetting.Outline = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadCamera(jsonReader, context);
                continue;
              case "lightRig":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.TextStyle = null;
                else
                  jsSetting.TextStyle = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadLightRig(jsonReader, context);
                continue;
              case "backdrop":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Shadow = null;
                else
                  jsSetting.Shadow = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadBackdrop(jsonReader, context);
                continue;
              case "extLst":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Layout = null;
                else
                  jsSetting.Layout = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadOfficeArtExtensionList(jsonReader, context);
                continue;
              default:
                context.SkipUnknownProperty("SjsCtScene3d", text, jsonReader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Reads an x, y, z point into a CornerRadii and returns null for non-objects. The backdrop
    /// reader calls it for its "anchor" key.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii ReadPoint3D(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtPoint3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii cornerRadii = new GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulatePoint3D(jsonReader, cornerRadii, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = cornerRadii;
      return result;
    }

    /// <summary>
    /// Maps "x" to Top, "y" to Bottom and "z" to Side, reading each through ReadIntegerValue. For
    /// {"z": 4, "x": 1}, Side is set first and then Top, and Bottom keeps its initial value.
    /// </summary>
    static void PopulatePoint3D(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            switch (text = (string)jsonReader.Value)
            {
              case "x":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Top = null;
                else
                  jsSetting.Top = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "y":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Bottom = null;
                else
                  jsSetting.Bottom = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "z":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Side = null;
                else
                  jsSetting.Side = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              default:
                // Extra coordinates or misspelled keys are passed to the context under the point
                // tag rather than raising an error.
                context.SkipUnknownProperty("SjsCtPoint3d", text, jsonReader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Reads a dx, dy, dz vector into a Padding and returns null for non-objects. The backdrop
    /// reader uses it for both "norm" and "up", each time creating a separate Padding.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.Padding ReadVector3D(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.Padding result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtVector3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.Padding padding = new GrapeCity.Documents.Excel.AutoIo.Drawing.Padding();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateVector3D(jsonReader, padding, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = padding;
      return result;
    }

    /// <summary>
    /// Maps "dx" to Left, "dy" to Top and "dz" to Right through ReadIntegerValue. Bottom is never
    /// assigned here, so it keeps whatever the Padding constructor gives it.
    /// </summary>
    static void PopulateVector3D(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.Padding jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            switch (text = (string)jsonReader.Value)
            {
              case "dx":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Left = null;
                else
                  jsSetting.Left = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "dy":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Top = null;
                else
                  jsSetting.Top = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "dz":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Right = null;
                else
                  jsSetting.Right = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              default:
                // Keys other than the three components are skipped under the vector tag.
                context.SkipUnknownProperty("SjsCtVector3d", text, jsonReader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Reads a backdrop object into a ShadowFormat and returns null for non-objects. Its members
    /// recurse into the point, vector and extension list readers.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat ReadBackdrop(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtBackdrop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat shadowFormat = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateBackdrop(jsonReader, shadowFormat, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = shadowFormat;
      return result;
    }

    /// <summary>
    /// Maps "anchor" to Corners through ReadPoint3D, "norm" to Inner and "up" to Outer through
    /// ReadVector3D, and "extLst" to Frame through ReadOfficeArtExtensionList.
    /// </summary>
    static void PopulateBackdrop(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            switch (text = (string)jsonReader.Value)
            {
              case "anchor":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Corners = null;
                else
                  jsSetting.Corners = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadPoint3D(jsonReader, context);
                continue;
              case "norm":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Inner = null;
                else
                  jsSetting.Inner = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadVector3D(jsonReader, context);
                continue;
              case "up":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Outer = null;
                else
                  jsSetting.Outer = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadVector3D(jsonReader, context);
                continue;
              case "extLst":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Frame = null;
                else
                  jsSetting.Frame = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadOfficeArtExtensionList(jsonReader, context);
                continue;
              default:
                context.SkipUnknownProperty("SjsCtBackdrop", text, jsonReader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Reads a single-key wrapper object into a ColorHolder2 and returns null for non-objects.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 ReadShapePosition(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsJsonAnonymousType361", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 colorHolder = new GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateShapePosition(jsonReader, colorHolder, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = colorHolder;
      return result;
    }

    /// <summary>
    /// Recognises only "pos", which it reads through ReadPercentageValue and stores in Color. Other
    /// keys are skipped under the wrapper's type tag.
    /// </summary>
    static void PopulateShapePosition(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            if ((text = (string)jsonReader.Value) == "pos")
            {
              if (!jsonReader.Read())
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
              // An explicit null clears Color. An absent "pos" leaves it at its constructor value.
              if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                jsSetting.Color = null;
              else
                jsSetting.Color = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadPercentageValue(jsonReader, context);
              continue;
            }
            context.SkipUnknownProperty("SjsJsonAnonymousType361", text, jsonReader);
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Reads a bevel object into a Segment and returns null for non-objects.
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.Segment ReadBevel(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.Segment result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtBevel", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.Segment segment = new GrapeCity.Documents.Excel.AutoIo.Drawing.Segment();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.PopulateBevel(jsonReader, segment, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = segment;
      return result;
    }

    /// <summary>
    /// Maps "w" to Start and "h" to End through ReadIntegerValue, and stores "prst" in Label as
    /// escaped text. Any other key is skipped under the bevel tag.
    /// </summary>
    static void PopulateBevel(Newtonsoft.Json.JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Drawing.Segment jsSetting, UnknownValueHandler context)
    {
      do
      {
        switch (jsonReader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string text;
            switch (text = (string)jsonReader.Value)
            {
              case "w":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Start = null;
                else
                  jsSetting.Start = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "h":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.End = null;
                else
                  jsSetting.End = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(jsonReader, context);
                continue;
              case "prst":
                if (!jsonReader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  jsSetting.Label = null;
                else if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject && jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
                  jsSetting.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(jsonReader.Value));
                else
                  context.SkipUnknownValue("SjsCtBevel", text, jsonReader);
                continue;
              default:
                context.SkipUnknownProperty("SjsCtBevel", text, jsonReader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
        }
        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
      }
      while (jsonReader.Read());
    }

    /// <summary>
    /// Returns a ChartFormat2 for an effect list object, or null for a non-object value.
    /// PopulateShapeEffects calls it for "effectLst".
    /// </summary>
    static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat2 ReadEffectList(Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler context)
    {
      GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat2 result;
      if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
        jsonReader.Read();
      if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsCtEffectList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat2 chartFormat = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat2();
      int depth = jsonReader.Depth;
      if (!jsonReader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      // The body of the object is read by the three-argument ReadEffectList overload, which fills
      // chartFormat in place. It must stop on this object's EndObject for the depth check below to
      // pass.
      GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadEffectList(jsonReader, chartFormat, context);
      if (jsonReader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      result = chartFormat;
      return result;
    }
  }
}
