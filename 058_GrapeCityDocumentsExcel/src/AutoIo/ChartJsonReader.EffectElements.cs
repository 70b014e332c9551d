/*
 * Reads the effect parts of a chart's JSON with a forward-only Newtonsoft.Json JsonReader, one
 * small object shape at a time. For most shapes a Read method checks for a StartObject, records
 * its depth and steps inside. It then hands the properties to a matching Populate method and
 * checks that the reader ended on the object's closing token before returning the new wrapper.
 * Each Populate method accepts one known key, passes its value to a further reader or stores null,
 * and gives every other key to the UnknownValueHandler. The methods share only the reader's
 * position, which each leaves on the last token it consumed.
 */
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class ChartJsonReader
  {
    /// <summary>
    /// Expects the reader on the first token inside an object: a PropertyName or, for an empty
    /// object, the EndObject. Only the key "fill" is read, into wrapper.SeriesData, using ordinal,
    /// case-sensitive string equality. A repeated "fill" overwrites the earlier value. The method
    /// returns with the reader on the EndObject, not past it, so the caller's depth check sees that
    /// token.
    /// </summary>
    private static void PopulateFill(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesDataWrapper wrapper, UnknownValueHandler handler)
    {
      // The do-while handles the current token before reading, because the caller has already
      // advanced onto it. If Read returns false, the loop ends without seeing an EndObject and the
      // method returns quietly, leaving the caller's depth comparison as the remaining check.
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            // The cast holds because Json.NET gives a PropertyName token its name as a string
            // value.
            string index = (string) reader.Value;
            if (index == "fill")
            {
              // Moves from the key onto its value; a key with nothing after it means the input
              // stopped mid-object, which is reported as truncation rather than ignored.
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // An explicit JSON null clears SeriesData instead of calling ReadFillProperties, so
              // the nested reader is only started on a non-null value.
              if (reader.TokenType == JsonToken.Null)
                wrapper.SeriesData = null;
              else
                wrapper.SeriesData = ReadFillProperties(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType507", index, reader);
            // After the nested reader or the handler returns, the loop's Read moves to the next
            // token. Both must therefore leave the reader on the last token of the value they
            // consumed; stopping past it would make the loop skip a key or the closing brace.
            break;
          case JsonToken.EndObject:
            // Returning while still on the EndObject, without a further Read, is what the calling
            // Read method's depth comparison depends on.
            return;
          default:
            // Any other token here, such as a JSON comment or a bare value where a key should be,
            // ends reading with an exception built by the handler.
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Builds a TickWrapper from one JSON object. Trace for {"fillOverlay": null} at the root:
    /// StartObject has depth 0, Read moves to the PropertyName at depth 1, PopulateFillOverlay
    /// reads Null and sets Ticks to null, its loop reads the EndObject at depth 0 and returns, and
    /// 0 equals the saved depth, so the wrapper is returned.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.TickWrapper ReadFillOverlay(JsonReader reader, UnknownValueHandler handler)
    {
      // A reader that has not been read yet reports None, so one Read is made to reach the first
      // token. Its result is not checked; on empty input the token stays None and falls into the
      // skip branch below.
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      // A value that is not an object, such as a number or an array, goes to the handler with the
      // StartObject marker and the method returns null, so callers must accept null as well as a
      // wrapper.
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType509", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.TickWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TickWrapper();
      // The depth is taken while on the StartObject; Json.NET reports the matching EndObject at
      // that same depth, which the check after PopulateFillOverlay relies on.
      int depth = reader.Depth;
      // Steps past the opening brace so PopulateFillOverlay begins on the first key or, for {},
      // directly on the EndObject, which yields a TickWrapper with no members set.
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateFillOverlay(reader, result, handler);
      // A different depth means the populate loop stopped somewhere other than this object's
      // closing brace.
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      // The reader is left on the EndObject; the next Read belongs to the caller's own loop.
      return result;
    }

    /// <summary>
    /// Same loop as PopulateFill, but the known key is "fillOverlay". Its value is read by
    /// ReadFillOverlayEffect and stored in wrapper.Ticks. Other keys go to the handler under the
    /// label SjsJsonAnonymousType509, the same label ReadFillOverlay uses when the value is not an
    /// object.
    /// </summary>
    private static void PopulateFillOverlay(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TickWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "fillOverlay")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // A JSON null stores null in Ticks and consumes no further tokens, so the loop's
              // next Read lands on the following key or the closing brace.
              if (reader.TokenType == JsonToken.Null)
                wrapper.Ticks = null;
              else
                wrapper.Ticks = ReadFillOverlayEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType509", index, reader);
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
    /// Same entry contract as the other Read methods: on a fresh reader it makes one Read and
    /// returns null after handing a non-object to the handler. Otherwise it returns a
    /// DataLabelsWrapper filled by PopulateGlow, with the reader left on the object's EndObject.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsWrapper ReadGlow(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType511", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      // PopulateGlow receives the reader already on the first key, not on the StartObject; passing
      // it the StartObject would reach the default branch and throw.
      ChartJsonReader.PopulateGlow(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Reads the key "glow" into wrapper.DataLabels through ReadGlow2, not ReadGlow, which handles
    /// this outer object. Null sets DataLabels to null; unknown keys go to the handler as
    /// SjsJsonAnonymousType511.
    /// </summary>
    private static void PopulateGlow(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "glow")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.DataLabels = null;
              else
                wrapper.DataLabels = ReadGlow2(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType511", index, reader);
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
    /// Returns a ChartAreaWrapper for an object whose entry is under the key "grayscl". The steps
    /// match ReadFillOverlay, including the null return for a non-object and the depth check
    /// against the StartObject's depth.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartAreaWrapper ReadGrayscale(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType513", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ChartAreaWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartAreaWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateGrayscale(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// The one known key is "grayscl", spelled exactly so; "grayscale" or any other key goes to the
    /// handler. Its value is read by DrawingJsonReader.ReadGrayscaleEffect in another class, which
    /// must follow the same rule of stopping on the value's last token.
    /// </summary>
    private static void PopulateGrayscale(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartAreaWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "grayscl")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.ChartArea = null;
              else
                wrapper.ChartArea = DrawingJsonReader.ReadGrayscaleEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType513", index, reader);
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
    /// Builds a LayoutWrapper from an object holding an "hsl" key. An empty object {} still returns
    /// a new wrapper whose Layout keeps its default, unlike the null returned when the value is not
    /// an object.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutWrapper ReadHsl(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType515", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateHsl(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Maps "hsl" to wrapper.Layout through ReadHsl2, and an explicit null stores null. Keys are
    /// handled in the order they appear, and any number of unknown keys may come before or after
    /// it.
    /// </summary>
    private static void PopulateHsl(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "hsl")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Layout = null;
              else
                wrapper.Layout = ReadHsl2(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType515", index, reader);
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
    /// Produces a ShapeWrapper for the "innerShdw" object, using the same shape check, depth
    /// capture and depth verification as the other Read methods in this class.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeWrapper ReadInnerShadow(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType517", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateInnerShadow(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Accepts "innerShdw" and reads it with ReadInnerShadowObject into wrapper.Shape. If the key
    /// occurs twice, the second read replaces the first result.
    /// </summary>
    private static void PopulateInnerShadow(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "innerShdw")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Shape = null;
              else
                wrapper.Shape = ReadInnerShadowObject(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType517", index, reader);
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
    /// Returns a ViewWrapper. When the token is not a StartObject, SkipUnknownValue receives the
    /// label SjsJsonAnonymousType519 and the StartObject marker, and null is returned before any
    /// depth is recorded.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ViewWrapper ReadLuminance(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType519", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ViewWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ViewWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateLuminance(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Handles "lum" with DrawingJsonReader.ReadLuminanceEffect and stores the result in
    /// wrapper.View. A token that is neither a key nor the closing brace ends the read with an
    /// exception rather than being skipped.
    /// </summary>
    private static void PopulateLuminance(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ViewWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "lum")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.View = null;
              else
                wrapper.View = DrawingJsonReader.ReadLuminanceEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType519", index, reader);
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
    /// Builds a SheetWrapper for an object carrying "outerShdw". Input that ends right after the
    /// opening brace throws before PopulateOuterShadow is called.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.SheetWrapper ReadOuterShadow(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType521", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.SheetWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SheetWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateOuterShadow(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Reads "outerShdw" through ReadOuterShadowEffect into wrapper.Sheet; a null value clears
    /// Sheet, and unknown keys are reported as SjsJsonAnonymousType521.
    /// </summary>
    private static void PopulateOuterShadow(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SheetWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "outerShdw")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Sheet = null;
              else
                wrapper.Sheet = ReadOuterShadowEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType521", index, reader);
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
    /// Builds a WorkbookWrapper for the "prstShdw" object. As with every Read method here, the
    /// wrapper is created new for each call, so values from an earlier object do not carry over.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.WorkbookWrapper ReadPresetShadow(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType523", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.WorkbookWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.WorkbookWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulatePresetShadow(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Maps "prstShdw" to wrapper.Workbook via DrawingJsonReader.ReadPresetShadowEffect. Returning
    /// on EndObject without a further Read lets ReadPresetShadow compare depths on the closing
    /// brace.
    /// </summary>
    private static void PopulatePresetShadow(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.WorkbookWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "prstShdw")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Workbook = null;
              else
                wrapper.Workbook = DrawingJsonReader.ReadPresetShadowEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType523", index, reader);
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
    /// Builds a CommentWrapper around the "reflection" value. The initial None check only changes
    /// anything on a reader that has not been read; when reached from a populate loop, the reader
    /// already sits on the value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.CommentWrapper ReadReflection(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType525", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.CommentWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.CommentWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateReflection(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Reads "reflection" with ReadReflectionEffect into wrapper.Comment. A null clears Comment,
    /// and other keys go to the handler labelled SjsJsonAnonymousType525.
    /// </summary>
    private static void PopulateReflection(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.CommentWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "reflection")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Comment = null;
              else
                wrapper.Comment = ReadReflectionEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType525", index, reader);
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
    /// Builds a HyperlinkWrapper for the "relOff" object; input that ends right after the opening
    /// brace throws before any key is examined.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper ReadRelativeOffset(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType527", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateRelativeOffset(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Accepts only the exact key "relOff" and reads it with ReadRelativeOffsetEffect into
    /// wrapper.Hyperlink; a null value stores null.
    /// </summary>
    private static void PopulateRelativeOffset(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "relOff")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Hyperlink = null;
              else
                wrapper.Hyperlink = ReadRelativeOffsetEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType527", index, reader);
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
    /// Builds an ImageWrapper2 for the "softEdge" object, following the same steps and returning
    /// null for a non-object, as the other Read methods do.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2 ReadSoftEdge(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType529", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateSoftEdge(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Reads "softEdge" with ReadSoftEdgesEffect into wrapper.Image. Null clears it, and other keys
    /// go to the handler as SjsJsonAnonymousType529.
    /// </summary>
    private static void PopulateSoftEdge(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2 wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "softEdge")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Image = null;
              else
                wrapper.Image = ReadSoftEdgesEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType529", index, reader);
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
    /// Builds a ConnectorWrapper for the "tint" object. A non-object value is reported under
    /// SjsJsonAnonymousType531 and yields null rather than an empty wrapper.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorWrapper ReadTint(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType531", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateTint(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Accepts "tint" and stores the ReadTintEffect result in wrapper.Connector. A repeated key
    /// overwrites, and a null value stores null.
    /// </summary>
    private static void PopulateTint(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "tint")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Connector = null;
              else
                wrapper.Connector = ReadTintEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType531", index, reader);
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
    /// Builds a GroupWrapper for the "xfrm" object with the same depth capture before stepping
    /// inside and the same comparison after PopulateTransform returns.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.GroupWrapper ReadTransform(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType533", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.GroupWrapper result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GroupWrapper();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.PopulateTransform(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// The only known key is "xfrm", read by ReadTransformEffect into wrapper.Group; other keys go
    /// to the handler under SjsJsonAnonymousType533.
    /// </summary>
    private static void PopulateTransform(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GroupWrapper wrapper, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string index = (string) reader.Value;
            if (index == "xfrm")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              if (reader.TokenType == JsonToken.Null)
                wrapper.Group = null;
              else
                wrapper.Group = ReadTransformEffect(reader, handler);
            }
            else
              handler.SkipUnknownProperty("SjsJsonAnonymousType533", index, reader);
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
    /// Builds a ShapeContainer from an object and hands its body to ReadEffects rather than a
    /// single-key populate method. The non-object case is reported under the label SjsEgEffect. The
    /// same depth check applies, so ReadEffects must return with the reader on this object's
    /// EndObject.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer ReadEffectElement(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsEgEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      // ReadEffects starts on the first key inside the object, or on the EndObject for {}, just as
      // the populate methods above do.
      ChartJsonReader.ReadEffects(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }
  }
}
