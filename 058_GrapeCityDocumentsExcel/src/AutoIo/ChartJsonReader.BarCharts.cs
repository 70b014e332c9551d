/*
 * Converts JSON objects read from a forward-only Newtonsoft JsonReader into chart model objects:
 * bar series, chart groups keyed by barDir, grouping, ser, gapDepth or ofPieType, and small
 * single-value elements. Most elements are read by a pair of methods. An entry reader checks for a
 * StartObject token, creates the result, steps inside, and afterwards checks that the depth is
 * back where it started. A fields method walks property names up to the matching EndObject and
 * passes each known key to a nested entry reader. All methods share one reader and stop on the
 * last token they consumed, which the caller's loop then reads past; unknown or misplaced values
 * go to the UnknownValueHandler.
 */
using GrapeCity.Documents.Excel.AutoIo.Chart;
using Newtonsoft.Json;
using System;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class ChartJsonReader
  {
    /// <summary>
    /// Fills a ChartAreaAccessor supplied by the caller and does not create one, so the caller must
    /// have built the target and already stepped past its StartObject. On return the reader rests
    /// on this object's EndObject. Keys that are absent from the JSON leave the matching target
    /// properties untouched. If a key appears twice, the later occurrence overwrites the earlier
    /// one.
    /// </summary>
    private static void ReadBarSeriesFields(JsonReader reader, ChartAreaAccessor target, UnknownValueHandler handler)
    {
      // The loop is a do-while because the caller has already moved onto the first token inside
      // the object, so that token must be handled before any further Read. For an empty object
      // "{}" that first token is EndObject and the method returns at once.
      do
      {
        switch (reader.TokenType)
        {
          // At this level only property names are expected. Each known name's value is consumed
          // completely before the loop reads the next token.
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              case "invertIfNegative":
                // For every known key the reader first moves from the name onto the value token.
                // If the stream ends at that point the value is missing, and the handler's
                // exception is thrown instead of leaving a half-read property.
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // A JSON null stores null explicitly, which also clears anything an earlier
                // duplicate key set. Any other token goes to the boolean element reader, and its
                // result is stored in Anchor.
                target.Anchor = reader.TokenType != JsonToken.Null ? DrawingJsonReader2.ReadBooleanElement(reader, handler) : null;
                // In a switch inside a do-while, continue jumps to the while condition, so
                // reader.Read() moves past the last token of the value just handled. Every nested
                // reader must therefore stop on that last token and not beyond it, or the next
                // property name would be skipped.
                continue;
              case "dPt":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // The dPt value is read by ReadDataPoints and kept in Series.
                target.Series = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadDataPoints(reader, handler) : null;
                continue;
              case "dLbls":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // dLbls is read by ReadDataLabels2 and kept in Layout. The chart-group readers
                // below use the same reader and the same target property, so series-level and
                // group-level data labels are parsed the same way.
                target.Layout = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadDataLabels2(reader, handler) : null;
                continue;
              case "trendline":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // trendline goes to ReadTrendlines and lands in Points, while errBars below lands
                // in Point; the two targets differ by one letter.
                target.Points = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadTrendlines(reader, handler) : null;
                continue;
              case "errBars":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Point = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadErrorBars2(reader, handler) : null;
                continue;
              case "cat":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // Category data (cat) and value data (val) use different readers: ReadAxDataSource
                // fills Style and ReadNumDataSource fills Options.
                target.Style = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadAxDataSource(reader, handler) : null;
                continue;
              case "val":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Options = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadNumDataSource(reader, handler) : null;
                continue;
              case "shape":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // shape is parsed by ReadShapeChart in this file, so Caption receives an ItemTitle
                // whose Value holds the converted string.
                target.Caption = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadShapeChart(reader, handler) : null;
                continue;
              case "extLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // extLst is read as an extension entry list into Frame, the same target used for
                // extLst in every fields method here.
                target.Frame = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadExtensionEntryList(reader, handler) : null;
                continue;
              case "idx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // idx and order share ReadUnsignedIntValue and differ only in where they are
                // stored, Tag and Label. Swapping the two cases would exchange the values without
                // any error.
                target.Tag = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadUnsignedIntValue(reader, handler) : null;
                continue;
              case "order":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Label = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadUnsignedIntValue(reader, handler) : null;
                continue;
              case "tx":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // tx is read by ReadSeriesText into Comment, and spPr below by ReadShapeProperties
                // into Annotation.
                target.Comment = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadSeriesText(reader, handler) : null;
                continue;
              case "spPr":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Annotation = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadShapeProperties(reader, handler) : null;
                continue;
              default:
                // Unknown keys are handed to the handler with the tag "SjsCtBarSer" and the key
                // name. The Read in the while condition assumes the handler leaves the reader on
                // the last token of the skipped value, just as the known-key branches do.
                handler.SkipUnknownProperty("SjsCtBarSer", propertyName, reader);
                continue;
            }
          // This object's EndObject ends the walk. The reader is left on it so the entry reader
          // can compare depths.
          case JsonToken.EndObject:
            return;
          default:
            // Any other token here, such as a bare value or a StartArray where a property name
            // belongs, means the reader is out of step with the object structure, so an exception
            // is raised.
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Returns a new SeriesGroupModel, or null when the value is not an object. Trace for
    /// {"barDir":{"val":"col"}}: the reader starts on StartObject at depth d and steps onto the
    /// PropertyName. The fields walk consumes the nested object and stops on the outer EndObject,
    /// also at depth d, so the check passes.
    /// </summary>
    private static SeriesGroupModel ReadBarChartShared(JsonReader reader, UnknownValueHandler handler)
    {
      // TokenType None means nothing has been read yet, as at the start of a stream. One Read
      // moves onto the first token, so the same method works at top level and nested. The result
      // of this Read is not checked; an empty stream stays at None and falls into the skip branch
      // below.
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        // A non-object value such as a string, number or array is not treated as an error. The
        // handler skips it with the StartObject marker for reporting, and null is returned, so the
        // property ends up null just as it would for a JSON null.
        handler.SkipUnknownValue("SjsEgBarChartShared", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      SeriesGroupModel result = new SeriesGroupModel();
      // The StartObject depth is saved here. Newtonsoft reports the matching EndObject at the same
      // depth, so after the fields walk the two values must agree.
      int depth = reader.Depth;
      // Steps inside the object. A stream that ends directly after "{" is reported as truncated.
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadBarChartSharedFields(reader, result, handler);
      // Catches a fields walk that stopped somewhere other than this object's own EndObject. The
      // reader must be back at the starting depth before the result is handed up.
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Handles the five keys barDir, grouping, varyColors, ser and dLbls. ReadBarChartFields and
    /// ReadBar3dChartFields handle the same five keys with the same readers and targets, so any
    /// change here must be repeated in both.
    /// </summary>
    private static void ReadBarChartSharedFields(JsonReader reader, SeriesGroupModel target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              case "barDir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // barDir becomes an ItemName in Name, and grouping below becomes an ItemFormat in
                // Format. Both are read by the string-valued element readers further down.
                target.Name = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarDirection(reader, handler) : null;
                continue;
              case "grouping":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Format = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarGrouping(reader, handler) : null;
                continue;
              case "varyColors":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Anchor = reader.TokenType != JsonToken.Null ? DrawingJsonReader2.ReadBooleanElement(reader, handler) : null;
                continue;
              case "ser":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // ser is read as a single list by ReadBarSeriesList and kept in Areas. A second
                // "ser" key replaces the whole list rather than adding to it.
                target.Areas = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarSeriesList(reader, handler) : null;
                continue;
              case "dLbls":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Layout = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadDataLabels2(reader, handler) : null;
                continue;
              default:
                // Unknown keys are reported under the tag "SjsEgBarChartShared".
                handler.SkipUnknownProperty("SjsEgBarChartShared", propertyName, reader);
                continue;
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
    /// Follows the same entry protocol as ReadBarChartShared but builds a SeriesGroupAccessor and
    /// delegates to ReadBarChartFields. It returns null for a non-object value and leaves the
    /// reader on the EndObject otherwise.
    /// </summary>
    private static SeriesGroupAccessor ReadBarChart4(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtBarChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      SeriesGroupAccessor result = new SeriesGroupAccessor();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadBarChartFields(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Accepts the five shared group keys plus gapWidth, overlap, serLines, axId and extLst. Key
    /// order in the JSON does not matter, because each case writes only its own target property.
    /// </summary>
    private static void ReadBarChartFields(JsonReader reader, SeriesGroupAccessor target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              case "gapWidth":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // gapWidth is read as a gap amount into Font. The 3-D and of-pie readers use the
                // same reader for their gap keys.
                target.Font = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadGapAmount(reader, handler) : null;
                continue;
              case "overlap":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // overlap is parsed by ReadOverlap below. The resulting FillModel keeps the
                // integer in Color and is stored in Fill.
                target.Fill = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadOverlap(reader, handler) : null;
                continue;
              case "serLines":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // serLines is read by ReadChartLines into Points; the of-pie reader maps serLines
                // the same way.
                target.Points = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadChartLines(reader, handler) : null;
                continue;
              case "axId":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // axId is read as a whole by ReadUnsignedInts into Ranges, the same mapping used
                // by both 3-D bar readers.
                target.Ranges = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadUnsignedInts(reader, handler) : null;
                continue;
              case "extLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Frame = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadExtensionEntryList(reader, handler) : null;
                continue;
              case "barDir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Name = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarDirection(reader, handler) : null;
                continue;
              case "grouping":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Format = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarGrouping(reader, handler) : null;
                continue;
              case "varyColors":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Anchor = reader.TokenType != JsonToken.Null ? DrawingJsonReader2.ReadBooleanElement(reader, handler) : null;
                continue;
              case "ser":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Areas = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarSeriesList(reader, handler) : null;
                continue;
              case "dLbls":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Layout = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadDataLabels2(reader, handler) : null;
                continue;
              default:
                handler.SkipUnknownProperty("SjsCtBarChart", propertyName, reader);
                continue;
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
    /// Builds an ItemName from an object whose only expected key is val. For example, {"val":"bar"}
    /// sets Value to the converted form of "bar", and {} gives an ItemName whose Value was never
    /// assigned.
    /// </summary>
    private static ItemName ReadBarDirection(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtBarDir", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ItemName result = new ItemName();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadBarDirectionFields(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    private static void ReadBarDirectionFields(JsonReader reader, ItemName target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            // Only "val" is recognised. Every other key is skipped through the handler under
            // "SjsCtBarDir".
            if (propertyName == "val")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // The val token has three outcomes. A null clears Value. An object or array is
              // skipped with the key name as marker, and Value keeps whatever it held. Any scalar
              // is turned into a string.
              if (reader.TokenType == JsonToken.Null)
                target.Value = null;
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                handler.SkipUnknownValue("SjsCtBarDir", propertyName, reader);
              else
                target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              continue;
            }
            handler.SkipUnknownProperty("SjsCtBarDir", propertyName, reader);
            continue;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads the grouping element into an ItemFormat. The entry protocol and the single val key are
    /// the same as for ReadBarDirection; only the result type and the tag "SjsCtBarGrouping"
    /// differ.
    /// </summary>
    private static ItemFormat ReadBarGrouping(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtBarGrouping", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ItemFormat result = new ItemFormat();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadBarGroupingFields(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    private static void ReadBarGroupingFields(JsonReader reader, ItemFormat target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // A null sets Value to null. An object or array is skipped, leaving Value unchanged.
              // Scalars are stringified and passed through the converter, as in
              // ReadBarDirectionFields.
              if (reader.TokenType == JsonToken.Null)
                target.Value = null;
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                handler.SkipUnknownValue("SjsCtBarGrouping", propertyName, reader);
              else
                target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              continue;
            }
            handler.SkipUnknownProperty("SjsCtBarGrouping", propertyName, reader);
            continue;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads the shape element into an ItemTitle. Both the bar series reader and the two 3-D bar
    /// readers call it for their "shape" key.
    /// </summary>
    private static ItemTitle ReadShapeChart(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtShapeChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      ItemTitle result = new ItemTitle();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadShapeChartFields(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    private static void ReadShapeChartFields(JsonReader reader, ItemTitle target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // The val handling matches the other string elements: null clears Value, objects and
              // arrays are skipped, and scalars are stringified and converted.
              if (reader.TokenType == JsonToken.Null)
                target.Value = null;
              else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                handler.SkipUnknownValue("SjsCtShapeChart", propertyName, reader);
              else
                target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
              continue;
            }
            handler.SkipUnknownProperty("SjsCtShapeChart", propertyName, reader);
            continue;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads overlap into a FillModel. Unlike the three string elements, its val is handed to
    /// ReadIntegerValue, so the value is not stringified here.
    /// </summary>
    private static FillModel ReadOverlap(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtOverlap", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      FillModel result = new FillModel();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadOverlapFields(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    private static void ReadOverlapFields(JsonReader reader, FillModel target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            if (propertyName == "val")
            {
              if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // A null val sets Color to null. Every other token, objects and arrays included,
              // goes straight to ReadIntegerValue; this method does not check the token kind
              // first.
              target.Color = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadIntegerValue(reader, handler) : null;
              continue;
            }
            // Keys other than val are skipped under the tag "SjsCtOverlap".
            handler.SkipUnknownProperty("SjsCtOverlap", propertyName, reader);
            continue;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Builds a MarkerModel from gapWidth, gapDepth, shape, axId and extLst only. It has no series
    /// or group keys, which ReadBar3dChartFields accepts in addition to these five.
    /// </summary>
    private static MarkerModel ReadBar3dChartPart1(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtBar3dchartPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      MarkerModel result = new MarkerModel();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadBar3dChartPart1Fields(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    private static void ReadBar3dChartPart1Fields(JsonReader reader, MarkerModel target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              case "gapWidth":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // gapWidth and gapDepth use the same reader and are told apart only by their
                // targets, PrimaryFont for width and SecondaryFont for depth.
                target.PrimaryFont = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadGapAmount(reader, handler) : null;
                continue;
              case "gapDepth":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.SecondaryFont = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadGapAmount(reader, handler) : null;
                continue;
              case "shape":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // shape reuses ReadShapeChart, so Caption receives an ItemTitle exactly as in the
                // bar series reader.
                target.Caption = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadShapeChart(reader, handler) : null;
                continue;
              case "axId":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Ranges = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadUnsignedInts(reader, handler) : null;
                continue;
              case "extLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Frame = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadExtensionEntryList(reader, handler) : null;
                continue;
              default:
                // Unknown keys are reported under "SjsCtBar3dchartPart1", a different tag from the
                // full 3-D reader's, so diagnostics show which shape was being read.
                handler.SkipUnknownProperty("SjsCtBar3dchartPart1", propertyName, reader);
                continue;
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
    /// Follows the same entry protocol, but builds a MarkerAccessor and delegates to
    /// ReadBar3dChartFields.
    /// </summary>
    private static MarkerAccessor ReadBar3dChart(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtBar3dchart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      MarkerAccessor result = new MarkerAccessor();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadBar3dChartFields(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Handles the five keys of ReadBar3dChartPart1Fields with the same targets, plus the five
    /// shared group keys. Keeping both lists aligned is what allows the two result types to carry
    /// matching data.
    /// </summary>
    private static void ReadBar3dChartFields(JsonReader reader, MarkerAccessor target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              case "gapWidth":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.PrimaryFont = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadGapAmount(reader, handler) : null;
                continue;
              case "gapDepth":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.SecondaryFont = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadGapAmount(reader, handler) : null;
                continue;
              case "shape":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Caption = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadShapeChart(reader, handler) : null;
                continue;
              case "axId":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Ranges = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadUnsignedInts(reader, handler) : null;
                continue;
              case "extLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Frame = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadExtensionEntryList(reader, handler) : null;
                continue;
              case "barDir":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // From this point the cases match ReadBarChartSharedFields: barDir into Name,
                // grouping into Format, varyColors into Anchor, ser into Areas and dLbls into
                // Layout.
                target.Name = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarDirection(reader, handler) : null;
                continue;
              case "grouping":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Format = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarGrouping(reader, handler) : null;
                continue;
              case "varyColors":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Anchor = reader.TokenType != JsonToken.Null ? DrawingJsonReader2.ReadBooleanElement(reader, handler) : null;
                continue;
              case "ser":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Areas = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadBarSeriesList(reader, handler) : null;
                continue;
              case "dLbls":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Layout = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadDataLabels2(reader, handler) : null;
                continue;
              default:
                // Unknown keys are skipped under the tag "SjsCtBar3dchart".
                handler.SkipUnknownProperty("SjsCtBar3dchart", propertyName, reader);
                continue;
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
    /// Builds a DataModel from an object using the usual entry protocol. A non-object value yields
    /// null, and the depth check guards the return.
    /// </summary>
    private static DataModel ReadOfPieChartPart1(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtOfPieChartPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      DataModel result = new DataModel();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadOfPieChartPart1Fields(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Reads eight keys, each into its own DataModel property. Several are routed to properties
    /// whose names do not match the key, so the case list is the only record of which key goes
    /// where.
    /// </summary>
    private static void ReadOfPieChartPart1Fields(JsonReader reader, DataModel target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              case "ofPieType":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // ofPieType is read by ReadOfPieType into Source, and splitType below by
                // ReadSplitType into SourceFormat.
                target.Source = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadOfPieType(reader, handler) : null;
                continue;
              case "gapWidth":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // gapWidth is read by ReadGapAmount into Font, the same target ReadBarChartFields
                // uses for this key.
                target.Font = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadGapAmount(reader, handler) : null;
                continue;
              case "splitType":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.SourceFormat = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadSplitType(reader, handler) : null;
                continue;
              case "splitPos":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // splitPos is read as a double into Spec, unlike the gap keys, which go through
                // ReadGapAmount.
                target.Spec = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadDoubleValue(reader, handler) : null;
                continue;
              case "custSplit":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // custSplit is read by ReadCustomSplit into Values, and secondPieSize below by
                // ReadSecondPieSize into Labels.
                target.Values = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadCustomSplit(reader, handler) : null;
                continue;
              case "secondPieSize":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Labels = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadSecondPieSize(reader, handler) : null;
                continue;
              case "serLines":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // serLines goes to Points through ReadChartLines, matching the bar chart reader.
                target.Points = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadChartLines(reader, handler) : null;
                continue;
              case "extLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                target.Frame = reader.TokenType != JsonToken.Null ? ChartJsonReader.ReadExtensionEntryList(reader, handler) : null;
                continue;
              default:
                // Any other key is skipped under "SjsCtOfPieChartPart1". The loop then reads past
                // the skipped value and continues with the next property.
                handler.SkipUnknownProperty("SjsCtOfPieChartPart1", propertyName, reader);
                continue;
            }
          case JsonToken.EndObject:
            // Returning on EndObject leaves the reader where ReadOfPieChartPart1 expects it for
            // its depth comparison.
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }
  }
}
