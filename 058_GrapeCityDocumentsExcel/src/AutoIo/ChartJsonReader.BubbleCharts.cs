/*
 * Reads the bubble-chart parts of chart JSON from a Newtonsoft JsonReader into chart setting
 * objects, along with the shared-axis, scaling, log-base, orientation, size-represents and
 * axis-position objects they contain. Each object kind has a Read method that checks for a
 * StartObject, records its depth, steps inside and hands off to a Populate method, then confirms
 * that the reader is back at that depth. The Populate methods walk the tokens, send each property
 * name to a nested reader and return at EndObject, so each nested reader has to leave the reader
 * on the last token of the value it consumed. Unknown properties and values that are not objects
 * go to the UnknownValueHandler with a label string, and truncated input or unexpected tokens
 * become exceptions that the same handler creates.
 */
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Chart;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Fills a ChartFullSettings from the properties of an object that is already open, with
        /// the reader expected on its first property or on its closing EndObject. Unlike the Read
        /// methods below, it neither checks for a StartObject nor verifies the depth, so the caller
        /// has to position the reader and check where it ends. It accepts the first ten property
        /// names that PopulateBubbleSeries accepts and stores each in the field of the same name
        /// there. It does not take idx, order, tx or spPr, and it returns with the reader on the
        /// EndObject.
        /// </summary>
        private static void ReadBubbleSeriesPart(JsonReader reader, ChartFullSettings target, UnknownValueHandler handler)
        {
            // The do-while looks at the current token before any Read, so the first property is
            // handled right where the caller left the reader. Each pass ends with Read, which
            // moves past the last token of the value just consumed onto the next property name or
            // the EndObject.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // Json.NET delivers property names as strings in reader.Value. Matching
                        // against the cases is exact and case-sensitive, so a key written "XVal"
                        // falls through to the unknown-property path.
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            // The invertIfNegative value is read as a boolean element and kept in
                            // ShapeProperties.
                            case "invertIfNegative":
                                // Every case first steps from the name onto its value. A false
                                // Read means the input ended between a name and its value, and
                                // that is raised as an exception built by the handler.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // An explicit JSON null clears the field instead of reaching the
                                // nested reader, so {"invertIfNegative": null} leaves
                                // ShapeProperties null even if an earlier duplicate key had set
                                // it. A repeated key that carries a value also overwrites the
                                // earlier one, so the last occurrence wins.
                                if (reader.TokenType == JsonToken.Null)
                                    target.ShapeProperties = null;
                                else
                                    target.ShapeProperties = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                // This break leaves the inner switch and the outer break then
                                // reaches while(reader.Read()). The nested reader therefore has to
                                // stop on the value's last token, which is its EndObject for an
                                // object. If it stopped anywhere else, the next Read would land
                                // inside the value and the default case would throw.
                                break;
                            // The dPt value goes through ReadDataPoints into SeriesItems, and
                            // dLbls below goes through ReadDataLabels2 into DataLabels.
                            case "dPt":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.SeriesItems = null;
                                else
                                    target.SeriesItems = ReadDataPoints(reader, handler);
                                break;
                            case "dLbls":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.DataLabels = null;
                                else
                                    target.DataLabels = ReadDataLabels2(reader, handler);
                                break;
                            // The trendline value, read by ReadTrendlines, is kept in PointData,
                            // while errBars, read by ReadErrorBars2, is what lands in Trendline.
                            case "trendline":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.PointData = null;
                                else
                                    target.PointData = ReadTrendlines(reader, handler);
                                break;
                            case "errBars":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Trendline = null;
                                else
                                    target.Trendline = ReadErrorBars2(reader, handler);
                                break;
                            // xVal is read by ReadAxDataSource into Title. yVal and bubbleSize
                            // both use ReadNumDataSource and differ only in their target field:
                            // CategoryRange for yVal and ValueRange for bubbleSize.
                            case "xVal":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Title = null;
                                else
                                    target.Title = ReadAxDataSource(reader, handler);
                                break;
                            case "yVal":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.CategoryRange = null;
                                else
                                    target.CategoryRange = ReadNumDataSource(reader, handler);
                                break;
                            case "bubbleSize":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.ValueRange = null;
                                else
                                    target.ValueRange = ReadNumDataSource(reader, handler);
                                break;
                            // bubble3D goes through the same ReadBooleanElement as
                            // invertIfNegative, but its result is stored in Outline.
                            case "bubble3D":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Outline = null;
                                else
                                    target.Outline = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            // The extension list is read by ReadExtensionEntryList and kept in
                            // Legend.
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Legend = null;
                                else
                                    target.Legend = ReadExtensionEntryList(reader, handler);
                                break;
                            default:
                                // Any other name is passed to SkipUnknownProperty together with
                                // the label and the reader, and the loop carries on from wherever
                                // the handler leaves the reader. If the handler left the reader on
                                // the name, the next Read would land on the value, and a scalar
                                // there would reach the default case and throw.
                                handler.SkipUnknownProperty("SjsCtBubbleSerPart1", name, reader);
                                break;
                        }
                        break;
                    // Returning on EndObject leaves the reader positioned on it, which is what the
                    // caller's following Read or depth check relies on.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Any token other than a property name or the closing brace is rejected
                        // here, for example a bare value or an array start where a key was
                        // expected.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Builds a ChartDetailedSettings from one JSON object. It returns null after handing off
        /// any value that is not an object, and it throws if the reader does not finish on the
        /// object's own EndObject.
        /// </summary>
        private static ChartDetailedSettings ReadBubbleSeries(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not started yet reports None, so one Read moves it onto the first
            // token and a top-level object can be parsed directly. The result of that Read is not
            // checked, so an empty stream stays at None and is handled by the StartObject test
            // below.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // A string, number, array or any other non-object token goes to SkipUnknownValue with
            // StartObjectMarker and produces null. Every call in this file screens out JSON null
            // before reaching such a Read method, so in those calls a null return means the value
            // was skipped.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBubbleSer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The result exists before any property is read, so an empty object {} still returns a
            // non-null ChartDetailedSettings with every field left at its default.
            var result = new ChartDetailedSettings();
            // The depth is taken on the StartObject. In Json.NET the matching EndObject reports
            // the same depth while the properties inside sit one level deeper. For example, an
            // object opened at depth 2 has its properties at depth 3 and closes at depth 2.
            int depth = reader.Depth;
            // Stepping inside puts the reader on the first PropertyName, or directly on EndObject
            // for {}. That is the starting token Populate's do-while expects.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBubbleSeries(reader, result, handler);
            // A mismatch means Populate returned somewhere other than this object's EndObject. It
            // is raised as an exception rather than returning a partly read result.
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Uses the same names and fields as ReadBubbleSeriesPart for the ten shared properties,
        /// and adds idx, order, tx and spPr. Unknown names are reported under "SjsCtBubbleSer", so
        /// a change to a shared property may need making in both methods.
        /// </summary>
        private static void PopulateBubbleSeries(JsonReader reader, ChartDetailedSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            case "invertIfNegative":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.ShapeProperties = null;
                                else
                                    target.ShapeProperties = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            case "dPt":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.SeriesItems = null;
                                else
                                    target.SeriesItems = ReadDataPoints(reader, handler);
                                break;
                            case "dLbls":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.DataLabels = null;
                                else
                                    target.DataLabels = ReadDataLabels2(reader, handler);
                                break;
                            case "trendline":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.PointData = null;
                                else
                                    target.PointData = ReadTrendlines(reader, handler);
                                break;
                            case "errBars":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Trendline = null;
                                else
                                    target.Trendline = ReadErrorBars2(reader, handler);
                                break;
                            case "xVal":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Title = null;
                                else
                                    target.Title = ReadAxDataSource(reader, handler);
                                break;
                            case "yVal":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.CategoryRange = null;
                                else
                                    target.CategoryRange = ReadNumDataSource(reader, handler);
                                break;
                            case "bubbleSize":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.ValueRange = null;
                                else
                                    target.ValueRange = ReadNumDataSource(reader, handler);
                                break;
                            case "bubble3D":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Outline = null;
                                else
                                    target.Outline = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Legend = null;
                                else
                                    target.Legend = ReadExtensionEntryList(reader, handler);
                                break;
                            // idx and order are both read through ReadUnsignedIntValue, into
                            // PrimarySeries and SecondarySeries respectively. No relation between
                            // the two values is enforced here.
                            case "idx":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.PrimarySeries = null;
                                else
                                    target.PrimarySeries = ReadUnsignedIntValue(reader, handler);
                                break;
                            case "order":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.SecondarySeries = null;
                                else
                                    target.SecondarySeries = ReadUnsignedIntValue(reader, handler);
                                break;
                            // The tx value is read by ReadSeriesText into Marker, and spPr below
                            // is read by ReadShapeProperties into TextStyle.
                            case "tx":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Marker = null;
                                else
                                    target.Marker = ReadSeriesText(reader, handler);
                                break;
                            case "spPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.TextStyle = null;
                                else
                                    target.TextStyle = ReadShapeProperties(reader, handler);
                                break;
                            default:
                                // Names outside the fourteen handled above are skipped under this
                                // label, and the loop goes on with the next token.
                                handler.SkipUnknownProperty("SjsCtBubbleSer", name, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a ChartExtendedSettings using the same contract as ReadBubbleSeries. It returns
        /// null for a non-object after skipping it, returns a default-filled result for {}, and
        /// throws on truncation or a depth mismatch.
        /// </summary>
        private static ChartExtendedSettings ReadBubbleChart4(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBubbleChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ChartExtendedSettings();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBubbleChart(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Dispatches the chart-level properties into a ChartExtendedSettings and stops on the
        /// object's EndObject. Keys it does not know are skipped under "SjsCtBubbleChart".
        /// </summary>
        private static void PopulateBubbleChart(JsonReader reader, ChartExtendedSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            // varyColors is read as a boolean element into ShapeProperties.
                            case "varyColors":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.ShapeProperties = null;
                                else
                                    target.ShapeProperties = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            // The whole ser value is read at once by ReadBubbleSeriesList into
                            // DetailedItems. A second "ser" key replaces the earlier list rather
                            // than adding to it.
                            case "ser":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.DetailedItems = null;
                                else
                                    target.DetailedItems = ReadBubbleSeriesList(reader, handler);
                                break;
                            case "dLbls":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.DataLabels = null;
                                else
                                    target.DataLabels = ReadDataLabels2(reader, handler);
                                break;
                            // The chart-level bubble3D is stored in Outline, the same field name
                            // used for the series-level flag.
                            case "bubble3D":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Outline = null;
                                else
                                    target.Outline = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            // bubbleScale is a nested object read by ReadBubbleScale into Axis. A
                            // non-object value is skipped there and yields null, so Axis ends up
                            // null, just as it would for an explicit null.
                            case "bubbleScale":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Axis = null;
                                else
                                    target.Axis = ReadBubbleScale(reader, handler);
                                break;
                            // showNegBubbles is read as a boolean element into LineShape.
                            case "showNegBubbles":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.LineShape = null;
                                else
                                    target.LineShape = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            // sizeRepresents is read by ReadSizeRepresents into Caption, with the
                            // same null-on-non-object behaviour as bubbleScale.
                            case "sizeRepresents":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Caption = null;
                                else
                                    target.Caption = ReadSizeRepresents(reader, handler);
                                break;
                            // axId here goes through the plural ReadUnsignedInts and is kept in
                            // Values. The shared axis below reads its axId with the single-value
                            // reader.
                            case "axId":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Values = null;
                                else
                                    target.Values = ReadUnsignedInts(reader, handler);
                                break;
                            // As in the series readers, the extension list is kept in Legend.
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Legend = null;
                                else
                                    target.Legend = ReadExtensionEntryList(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtBubbleChart", name, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wraps a bubbleScale object in a ChartAxisHolder, with the same StartObject, depth and
        /// truncation checks as the other Read methods.
        /// </summary>
        private static ChartAxisHolder ReadBubbleScale(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBubbleScale", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ChartAxisHolder();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBubbleScale(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Only "val" is recognised. Its value goes through ReadIntegerValue into Format, and any
        /// other key is skipped under "SjsCtBubbleScale".
        /// </summary>
        private static void PopulateBubbleScale(JsonReader reader, ChartAxisHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        // With a repeated "val", the last one wins. An object with no "val" at all
                        // leaves Format at its default.
                        if (name == "val")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Format = null;
                            else
                                target.Format = ReadIntegerValue(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtBubbleScale", name, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wraps a sizeRepresents object in a ChartCaptionHolder. Its single "val" is read as text,
        /// not through a typed value reader.
        /// </summary>
        private static ChartCaptionHolder ReadSizeRepresents(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtSizeRepresents", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ChartCaptionHolder();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateSizeRepresents(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills only Text from "val" and skips every other key under "SjsCtSizeRepresents".
        /// </summary>
        private static void PopulateSizeRepresents(JsonReader reader, ChartCaptionHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // There are three outcomes. Null clears Text. An object or array is
                            // skipped with an empty label and the property name, leaving Text
                            // unchanged. Any other scalar is converted with Convert.ToString and
                            // then passed through the XmlEntityEscaper converter, so {"val": 12}
                            // arrives there as "12" and {"val": true} as "True".
                            if (reader.TokenType == JsonToken.Null)
                                target.Text = null;
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("", name, reader);
                            else
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtSizeRepresents", name, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a shared-axis object into a ChartStyleSettings, using the same wrapper pattern and
        /// skipping non-objects under "SjsEgAxShared".
        /// </summary>
        private static ChartStyleSettings ReadSharedAxis(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsEgAxShared", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ChartStyleSettings();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateSharedAxis(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Handles fifteen axis properties. Several of them share one reader and differ only in the
        /// field they fill. Each value is stored independently, and nothing here checks consistency
        /// between them.
        /// </summary>
        private static void PopulateSharedAxis(JsonReader reader, ChartStyleSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            // The single axId is read through ReadUnsignedIntValue into Series.
                            // crossAx below uses the same reader but stores into Marker.
                            case "axId":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Series = null;
                                else
                                    target.Series = ReadUnsignedIntValue(reader, handler);
                                break;
                            // scaling is a nested object read by ReadScaling into AxisSettings.
                            // That reader leaves the reader on its own EndObject, so the loop's
                            // Read reaches the next axis key.
                            case "scaling":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.AxisSettings = null;
                                else
                                    target.AxisSettings = ReadScaling(reader, handler);
                                break;
                            // The delete flag is a boolean element stored in ShapeProperties.
                            case "delete":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.ShapeProperties = null;
                                else
                                    target.ShapeProperties = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            // axPos is read by ReadAxisPosition into Trendline.
                            case "axPos":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Trendline = null;
                                else
                                    target.Trendline = ReadAxisPosition(reader, handler);
                                break;
                            // majorGridlines and minorGridlines both use ReadChartLines2, storing
                            // into TitleFont and LabelFont respectively.
                            case "majorGridlines":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.TitleFont = null;
                                else
                                    target.TitleFont = ReadChartLines2(reader, handler);
                                break;
                            case "minorGridlines":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.LabelFont = null;
                                else
                                    target.LabelFont = ReadChartLines2(reader, handler);
                                break;
                            // The title object is read by ReadChartTitle into Orientation.
                            case "title":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Orientation = null;
                                else
                                    target.Orientation = ReadChartTitle(reader, handler);
                                break;
                            // numFmt is read by ReadDataLabelNumberFormat into Gridlines.
                            case "numFmt":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Gridlines = null;
                                else
                                    target.Gridlines = ReadDataLabelNumberFormat(reader, handler);
                                break;
                            // majorTickMark and minorTickMark share ReadTickMark and land in Scale
                            // and Crossing respectively.
                            case "majorTickMark":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Scale = null;
                                else
                                    target.Scale = ReadTickMark(reader, handler);
                                break;
                            case "minorTickMark":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Crossing = null;
                                else
                                    target.Crossing = ReadTickMark(reader, handler);
                                break;
                            // tickLblPos is read by ReadTickLabelPosition into Format.
                            case "tickLblPos":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Format = null;
                                else
                                    target.Format = ReadTickLabelPosition(reader, handler);
                                break;
                            case "spPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.TextStyle = null;
                                else
                                    target.TextStyle = ReadShapeProperties(reader, handler);
                                break;
                            // spPr is read by ReadShapeProperties into TextStyle, and txPr below
                            // is read by ReadTextBody2 into Hyperlink.
                            case "txPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Hyperlink = null;
                                else
                                    target.Hyperlink = ReadTextBody2(reader, handler);
                                break;
                            case "crossAx":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Marker = null;
                                else
                                    target.Marker = ReadUnsignedIntValue(reader, handler);
                                break;
                            // crosses is read by ReadCrosses into PlotArea, and crossesAt is read
                            // as a double into LegendOptions. If both appear, both are kept, with
                            // no precedence decided here.
                            case "crosses":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.PlotArea = null;
                                else
                                    target.PlotArea = ReadCrosses(reader, handler);
                                break;
                            case "crossesAt":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.LegendOptions = null;
                                else
                                    target.LegendOptions = ReadDoubleValue(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsEgAxShared", name, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a scaling object into a ChartShapeStyle with the usual wrapper checks. It returns
        /// null after skipping a non-object.
        /// </summary>
        private static ChartShapeStyle ReadScaling(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtScaling", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ChartShapeStyle();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateScaling(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Dispatches the scaling keys and skips the rest under "SjsCtScaling".
        /// </summary>
        private static void PopulateScaling(JsonReader reader, ChartShapeStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            // logBase is a nested object read by ReadLogBase into Fill, and
                            // orientation below is read by ReadOrientation into Border.
                            case "logBase":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Fill = null;
                                else
                                    target.Fill = ReadLogBase(reader, handler);
                                break;
                            case "orientation":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Border = null;
                                else
                                    target.Border = ReadOrientation(reader, handler);
                                break;
                            // max and min are both read by ReadDoubleValue, into Color and Shadow.
                            // Their order is not compared, so {"max": 1, "min": 5} is stored
                            // exactly as given.
                            case "max":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Color = null;
                                else
                                    target.Color = ReadDoubleValue(reader, handler);
                                break;
                            case "min":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Shadow = null;
                                else
                                    target.Shadow = ReadDoubleValue(reader, handler);
                                break;
                            // In this object the extension list is kept in Offset, unlike the
                            // series and chart readers, which use Legend.
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Offset = null;
                                else
                                    target.Offset = ReadExtensionEntryList(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtScaling", name, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wraps a logBase object in a ChartFillHolder, with the same StartObject and depth checks.
        /// </summary>
        private static ChartFillHolder ReadLogBase(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLogBase", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ChartFillHolder();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLogBase(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateLogBase(JsonReader reader, ChartFillHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        // The "val" is read through ReadNumberValue into FillFormat. No range is
                        // checked here, and other keys are skipped under "SjsCtLogBase".
                        if (name == "val")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.FillFormat = null;
                            else
                                target.FillFormat = ReadNumberValue(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtLogBase", name, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wraps an orientation object in a ChartLineStyleHolder, whose single "val" is read as
        /// text.
        /// </summary>
        private static ChartLineStyleHolder ReadOrientation(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtOrientation", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ChartLineStyleHolder();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateOrientation(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateOrientation(JsonReader reader, ChartLineStyleHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // This follows the same three-way handling as sizeRepresents. Null
                            // clears LineStyle, an object or array is skipped and leaves it
                            // unchanged, and any scalar is stringified with Convert.ToString and
                            // then passed through the escaping converter.
                            if (reader.TokenType == JsonToken.Null)
                                target.LineStyle = null;
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("", name, reader);
                            else
                                target.LineStyle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtOrientation", name, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wraps an axPos object in a ChartSeriesNameHolder and reports non-objects under
        /// "SjsCtAxPos". As with every Read method here, the reader must finish back at the
        /// StartObject's depth or an exception is raised.
        /// </summary>
        private static ChartSeriesNameHolder ReadAxisPosition(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAxPos", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ChartSeriesNameHolder();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAxisPosition(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
