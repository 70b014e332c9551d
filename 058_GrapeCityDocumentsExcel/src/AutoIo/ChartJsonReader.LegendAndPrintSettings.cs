/*
 * Reads nested JSON objects from a Newtonsoft JsonReader into chart model instances, covering
 * objects stored under keys such as "legendPos", "legendEntry", "headerFooter" and "pageMargins".
 * Each object type has a Read method that accepts only a StartObject, creates the model, steps
 * onto the first property, calls a population method and then checks that the reader ended at the
 * depth where it began. The population methods loop over tokens, send each known key to a nested
 * reader or to string conversion, pass unknown keys to the UnknownValueHandler, and return at the
 * closing brace. All of them share one forward-only reader, so every nested call must stop on the
 * last token of its value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Chart;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Turns the JSON object at the reader's position into a ChartSeriesLegendPair. A value of
        /// any other kind is passed to handler.SkipUnknownValue under the "SjsCtLegendEntryPart1"
        /// name with the start-object marker. The caller then gets null rather than an empty model,
        /// so the result alone does not show whether a value was skipped.
        /// </summary>
        private static ChartSeriesLegendPair ReadLegendEntryIndex(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has read nothing yet reports JsonToken.None, and one Read moves it
            // onto the first token. This lets the method run both at the start of a stream and
            // after a Populate loop has already stepped onto the value. The result of Read is not
            // checked here: an empty stream keeps the token at None, which then fails the
            // StartObject test below.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // Any token that is not an object start takes this branch, whether it is a scalar, a
            // JSON null reached directly, or a StartArray.
            if (reader.TokenType != JsonToken.StartObject)
            {
                // The name string is the only label the handler gets for this object type. Each
                // Read method passes its own name, and the matching Populate loop reuses it for
                // unknown properties.
                handler.SkipUnknownValue("SjsCtLegendEntryPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                // Returning here means no model is allocated and the Populate method never runs.
                return null;
            }
            // The model is created before any property is read, so members whose keys never appear
            // keep whatever the constructor gives them.
            ChartSeriesLegendPair aThIdxBase = new ChartSeriesLegendPair();
            // Json.NET reports an object's StartObject and its matching EndObject at the same
            // Depth, so this is the depth the reader must show once population ends. Example: an
            // object inside a root array starts at depth 1, its properties sit at depth 2, and
            // after its closing brace the reader is at depth 1 again.
            int depth = reader.Depth;
            // Moves off the opening brace onto the first property name, or straight onto EndObject
            // for {}, which are the two tokens the Populate loop expects to start on. If the input
            // ends right after the brace, Read returns false and the truncation exception is
            // thrown.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // On a normal return the reader rests on this object's closing brace, so the caller's
            // own next Read reaches whatever follows the object.
            PopulateLegendEntryIndex(reader, aThIdxBase, handler);
            // Catches a nested reader or skip call that left the reader inside or beyond this
            // object instead of on its closing brace.
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThIdxBase;
        }

        /// <summary>
        /// Walks the object's tokens one at a time. "idx" goes to Series through
        /// ReadUnsignedIntValue, "extLst" goes to Legend through ReadExtensionEntryList, and every
        /// other name goes to the handler. The do-while form handles the current token before
        /// reading, because the caller has already advanced onto the first one.
        /// </summary>
        private static void PopulateLegendEntryIndex(JsonReader reader, ChartSeriesLegendPair target, UnknownValueHandler handler)
        {
            do
            {
                // Only two token kinds are legal at this level: a property name or the closing
                // brace.
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // For a PropertyName token, Value holds the name. The string switch below
                        // matches it exactly and case-sensitively, so "IDX" falls to the default
                        // branch.
                        string str = reader.Value.ToString();
                        switch (str)
                        {
                            case "idx":
                                // Each recognized branch reads once to step from the name onto its
                                // value before looking at it. A name with nothing after it in the
                                // input raises the truncation exception.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // An explicit JSON null stores null without calling the nested
                                // reader, so ReadUnsignedIntValue only receives non-null tokens.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Series = null;
                                    break;
                                }
                                // For the loop to continue, the nested reader must leave the
                                // reader on the last token of this value; the loop's Read then
                                // lands on the next name or on EndObject.
                                target.Series = ReadUnsignedIntValue(reader, handler);
                                break;
                            // Nothing records which keys were seen, so a repeated key is read
                            // again and its later value overwrites the earlier one.
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Legend = null;
                                    break;
                                }
                                target.Legend = ReadExtensionEntryList(reader, handler);
                                break;
                            default:
                                // Unknown names are handed over while the reader is still on the
                                // PropertyName token. The handler has to consume their value: a
                                // value token left in place would reach the default branch on the
                                // next pass and throw.
                                handler.SkipUnknownProperty("SjsCtLegendEntryPart1", str, reader);
                                break;
                        }
                        break;
                    // The closing brace ends population without another Read, leaving that token
                    // for the depth check in the calling Read method.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Any other token, such as a value a nested reader or skip call did not
                        // consume, stops the read with an exception created by the handler.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Follows the same steps as ReadLegendEntryIndex, producing a ChartShapeHolder under the
        /// "SjsCtLegendEntryPart2" name; a value that is not an object is skipped and yields null.
        /// </summary>
        private static ChartShapeHolder ReadLegendEntryDelete(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLegendEntryPart2", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartShapeHolder aThDeleteBase = new ChartShapeHolder();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLegendEntryDelete(reader, aThDeleteBase, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThDeleteBase;
        }

        /// <summary>
        /// Recognizes one key, "delete", whose value becomes Shape through
        /// DrawingJsonReader2.ReadBooleanElement. Everything else goes to SkipUnknownProperty,
        /// including keys that PopulateLegendEntry accepts.
        /// </summary>
        private static void PopulateLegendEntryDelete(JsonReader reader, ChartShapeHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string a = reader.Value.ToString();
                        // The breaks inside this if leave the switch case itself, so the
                        // SkipUnknownProperty call after it runs only for names other than
                        // "delete".
                        if (a == "delete")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // A JSON null clears Shape without calling the boolean reader.
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Shape = null;
                                break;
                            }
                            target.Shape = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                            break;
                        }
                        handler.SkipUnknownProperty("SjsCtLegendEntryPart2", a, reader);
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
        /// Same guard, populate and depth-check sequence, here for the "SjsEgLegendEntryData"
        /// object, producing a ChartHyperlinkHolder whose only member filled by this code is
        /// Hyperlink.
        /// </summary>
        private static ChartHyperlinkHolder ReadLegendEntryData(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsEgLegendEntryData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartHyperlinkHolder aThLegendEntryData = new ChartHyperlinkHolder();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLegendEntryData(reader, aThLegendEntryData, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThLegendEntryData;
        }

        /// <summary>
        /// Accepts only "txPr", which ReadTextBody2 reads into Hyperlink. ReadTextBody2 is entered
        /// with the reader on the value token, not on the name.
        /// </summary>
        private static void PopulateLegendEntryData(JsonReader reader, ChartHyperlinkHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string a = reader.Value.ToString();
                        // As in PopulateLegendEntryDelete, a match breaks out before the
                        // SkipUnknownProperty line below is reached.
                        if (a == "txPr")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Hyperlink = null;
                                break;
                            }
                            target.Hyperlink = ReadTextBody2(reader, handler);
                            break;
                        }
                        handler.SkipUnknownProperty("SjsEgLegendEntryData", a, reader);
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
        /// Reads one object that combines all the keys handled separately by the three part readers
        /// above ("idx", "extLst", "delete", "txPr") into a single ChartFormatLink. A value that is
        /// not an object is skipped and yields null.
        /// </summary>
        private static ChartFormatLink ReadLegendEntry(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLegendEntry", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartFormatLink aThLegendEntry = new ChartFormatLink();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLegendEntry(reader, aThLegendEntry, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThLegendEntry;
        }

        /// <summary>
        /// Maps "idx" to DataFormat, "extLst" to Style, "delete" to ShapeFormat and "txPr" to
        /// FillFormat. It uses the same nested readers as the part readers but writes to different
        /// members. Keys may come in any order: {"delete":…,"idx":…} fills ShapeFormat first, then
        /// DataFormat, and leaves Style and FillFormat as constructed.
        /// </summary>
        private static void PopulateLegendEntry(JsonReader reader, ChartFormatLink target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = reader.Value.ToString();
                        switch (str)
                        {
                            // The same "idx" key that PopulateLegendEntryIndex stores in Series
                            // lands in DataFormat here; which member receives a key depends only
                            // on which Populate method runs.
                            case "idx":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.DataFormat = null;
                                    break;
                                }
                                target.DataFormat = ReadUnsignedIntValue(reader, handler);
                                break;
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Style = null;
                                    break;
                                }
                                target.Style = ReadExtensionEntryList(reader, handler);
                                break;
                            // "delete" uses the same boolean reader as PopulateLegendEntryDelete,
                            // but stores the result in ShapeFormat.
                            case "delete":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.ShapeFormat = null;
                                    break;
                                }
                                target.ShapeFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            case "txPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.FillFormat = null;
                                    break;
                                }
                                target.FillFormat = ReadTextBody2(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtLegendEntry", str, reader);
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
        /// Reads the "SjsCtLegend" object into a ChartSeriesModel. Its "legendPos" value is handled
        /// by ReadLegendPosition further down in this file.
        /// </summary>
        private static ChartSeriesModel ReadLegend(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLegend", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartSeriesModel aThLegend = new ChartSeriesModel();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLegend(reader, aThLegend, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThLegend;
        }

        /// <summary>
        /// Dispatches seven keys, each to a nested reader: "legendPos" to Title, "legendEntry" to
        /// Series, "layout" to Layout, "overlay" to Outline, "spPr" to Border, "txPr" to Fill and
        /// "extLst" to Text. A member is set only when its key appears, and for duplicate keys the
        /// last occurrence wins.
        /// </summary>
        private static void PopulateLegend(JsonReader reader, ChartSeriesModel target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = reader.Value.ToString();
                        switch (str)
                        {
                            // "legendPos" holds a nested object, so its value goes through
                            // ReadLegendPosition rather than the scalar string conversion that is
                            // used inside that object for "val".
                            case "legendPos":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Title = null;
                                    break;
                                }
                                // The reader already sits on the value, so ReadLegendPosition
                                // skips its None check and goes straight to the StartObject test.
                                target.Title = ReadLegendPosition(reader, handler);
                                break;
                            case "legendEntry":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Series = null;
                                    break;
                                }
                                // Whatever ReadLegendEntryList returns for this value is stored in
                                // Series as is.
                                target.Series = ReadLegendEntryList(reader, handler);
                                break;
                            case "layout":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layout = null;
                                    break;
                                }
                                // ReadPlotLayout gets the value token, and its result goes into
                                // Layout.
                                target.Layout = ReadPlotLayout(reader, handler);
                                break;
                            case "overlay":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Outline = null;
                                    break;
                                }
                                // "overlay" uses the same boolean reader as the "delete" keys
                                // elsewhere in this file, with the result stored in Outline.
                                target.Outline = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            case "spPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Border = null;
                                    break;
                                }
                                // ReadShapeProperties reads the "spPr" value, and its result is
                                // kept in Border.
                                target.Border = ReadShapeProperties(reader, handler);
                                break;
                            case "txPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Fill = null;
                                    break;
                                }
                                target.Fill = ReadTextBody2(reader, handler);
                                break;
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Text = null;
                                    break;
                                }
                                target.Text = ReadExtensionEntryList(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtLegend", str, reader);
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
        /// Reads the "SjsCtLegendPos" object into a TitleModel2, with the same guard, populate and
        /// depth-check steps as the other Read methods.
        /// </summary>
        private static TitleModel2 ReadLegendPosition(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLegendPos", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            TitleModel2 aThLegendPos = new TitleModel2();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLegendPosition(reader, aThLegendPos, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThLegendPos;
        }

        /// <summary>
        /// Accepts only "val" and keeps it as text in Text. Nothing here checks the text against a
        /// set of allowed values; whatever scalar arrives is stored after conversion.
        /// </summary>
        private static void PopulateLegendPosition(JsonReader reader, TitleModel2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string a = reader.Value.ToString();
                        // If "val" appears twice, a later scalar replaces the earlier one. A later
                        // object or array is skipped instead, which leaves the earlier string in
                        // place.
                        if (a == "val")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // One break below covers all three branches. A null clears Text. An
                            // object or array is skipped, with the property name passed instead of
                            // the start-object marker. Any other scalar is turned into a string
                            // first: "abc" stays "abc", and true becomes "True" before
                            // ValueConverter sees it.
                            if (reader.TokenType == JsonToken.Null)
                                target.Text = null;
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCtLegendPos", a, reader);
                            else
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            break;
                        }
                        handler.SkipUnknownProperty("SjsCtLegendPos", a, reader);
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
        /// Reads the "SjsCtDispBlanksAs" object into a LabelModel2 in the same way
        /// ReadLegendPosition builds a TitleModel2.
        /// </summary>
        private static LabelModel2 ReadDisplayBlanksAs(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtDispBlanksAs", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            LabelModel2 aThDisplayBlanksAs = new LabelModel2();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateDisplayBlanksAs(reader, aThDisplayBlanksAs, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThDisplayBlanksAs;
        }

        /// <summary>
        /// Uses the same logic as PopulateLegendPosition with a different model type and handler
        /// name: only "val" is taken, stored as converted text in Text.
        /// </summary>
        private static void PopulateDisplayBlanksAs(JsonReader reader, LabelModel2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string a = reader.Value.ToString();
                        if (a == "val")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // Strings and numbers end up in the same text field: a JSON integer 0
                            // becomes "0" through Convert.ToString before conversion, just as the
                            // string "0" would.
                            if (reader.TokenType == JsonToken.Null)
                                target.Text = null;
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("SjsCtDispBlanksAs", a, reader);
                            else
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            break;
                        }
                        handler.SkipUnknownProperty("SjsCtDispBlanksAs", a, reader);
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
        /// Reads the "SjsCtExternalData" object into an ItemModel, returning null for a value that
        /// is not an object.
        /// </summary>
        private static ItemModel ReadExternalData(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtExternalData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ItemModel aThExternalData = new ItemModel();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateExternalData(reader, aThExternalData, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThExternalData;
        }

        /// <summary>
        /// Handles two keys in different ways. "r:id" is a scalar turned into text in Text, while
        /// "autoUpdate" goes to DrawingJsonReader2.ReadBooleanElement and is stored in Format. The
        /// colon in "r:id" is part of the key and is matched literally.
        /// </summary>
        private static void PopulateExternalData(JsonReader reader, ItemModel target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = reader.Value.ToString();
                        switch (str)
                        {
                            case "r:id":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // "r:id" uses the same split as PopulateLegendPosition: a null
                                // clears Text, an object or array is skipped under the "r:id"
                                // name, and anything else is stringified and converted.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Text = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtExternalData", str, reader);
                                else
                                    target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "autoUpdate":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // A JSON null clears Format; otherwise the boolean reader receives
                                // the value token.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Format = null;
                                    break;
                                }
                                target.Format = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtExternalData", str, reader);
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
        /// Reads the "SjsCtPrintSettings" object into a ChartStyleSet2, whose three members are
        /// filled from nested objects by the readers below.
        /// </summary>
        private static ChartStyleSet2 ReadPrintSettings(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPrintSettings", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartStyleSet2 aThPrintSettings = new ChartStyleSet2();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePrintSettings(reader, aThPrintSettings, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThPrintSettings;
        }

        /// <summary>
        /// "headerFooter" goes to Axis through ReadHeaderFooter, "pageMargins" to Plot through
        /// ReadPageMargins and "pageSetup" to Legend through ReadPageSetup. Each of these readers
        /// returns null after skipping a non-object value, so a mistyped value such as
        /// "pageMargins": 5 sets the member to null, unless SkipUnknownValue throws.
        /// </summary>
        private static void PopulatePrintSettings(JsonReader reader, ChartStyleSet2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = reader.Value.ToString();
                        switch (str)
                        {
                            case "headerFooter":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Axis = null;
                                    break;
                                }
                                // ReadHeaderFooter is entered on the value token, which must be
                                // StartObject for an AxisStyle to be built.
                                target.Axis = ReadHeaderFooter(reader, handler);
                                break;
                            case "pageMargins":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Plot = null;
                                    break;
                                }
                                target.Plot = ReadPageMargins(reader, handler);
                                break;
                            case "pageSetup":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Legend = null;
                                    break;
                                }
                                target.Legend = ReadPageSetup(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtPrintSettings", str, reader);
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
        /// Reads the "SjsCtHeaderFooter" object into an AxisStyle, with the same guard, populate
        /// and depth-check steps as the other Read methods.
        /// </summary>
        private static AxisStyle ReadHeaderFooter(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtHeaderFooter", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            AxisStyle aThHeaderFooter = new AxisStyle();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateHeaderFooter(reader, aThHeaderFooter, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThHeaderFooter;
        }

        /// <summary>
        /// Nine keys fill nine members. The flags "alignWithMargins", "differentOddEven" and
        /// "differentFirst" are kept as converted strings in Name, NumberFormat and Label, not as
        /// booleans. The six header and footer keys are read by ReadByRefString into LineFormat,
        /// MajorLine, MinorLine, GridLine, TickLine and AxisLine.
        /// </summary>
        private static void PopulateHeaderFooter(JsonReader reader, AxisStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = reader.Value.ToString();
                        switch (str)
                        {
                            case "alignWithMargins":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // The value is stringified whatever its scalar type. An object or
                                // array is skipped under "alignWithMargins", and Name then keeps
                                // its earlier value.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Name = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtHeaderFooter", str, reader);
                                else
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "differentOddEven":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // "differentOddEven" follows the same split and writes to
                                // NumberFormat.
                                if (reader.TokenType == JsonToken.Null)
                                    target.NumberFormat = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtHeaderFooter", str, reader);
                                else
                                    target.NumberFormat = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "differentFirst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Example: {"differentFirst":true} passes "True" to ConvertTo,
                                // while {"differentFirst":"1"} passes "1", so the same flag
                                // reaches Label as different text depending on its JSON type.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Label = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtHeaderFooter", str, reader);
                                else
                                    target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            // From here on each key holds a value for ReadByRefString; a JSON null
                            // stores null without calling it.
                            case "oddHeader":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.LineFormat = null;
                                    break;
                                }
                                // ReadByRefString is handed the reader on the value token and,
                                // like every nested reader here, must leave it on that value's
                                // last token.
                                target.LineFormat = ReadByRefString(reader, handler);
                                break;
                            case "oddFooter":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.MajorLine = null;
                                    break;
                                }
                                target.MajorLine = ReadByRefString(reader, handler);
                                break;
                            case "evenHeader":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.MinorLine = null;
                                    break;
                                }
                                target.MinorLine = ReadByRefString(reader, handler);
                                break;
                            case "evenFooter":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.GridLine = null;
                                    break;
                                }
                                target.GridLine = ReadByRefString(reader, handler);
                                break;
                            case "firstHeader":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.TickLine = null;
                                    break;
                                }
                                target.TickLine = ReadByRefString(reader, handler);
                                break;
                            case "firstFooter":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.AxisLine = null;
                                    break;
                                }
                                target.AxisLine = ReadByRefString(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtHeaderFooter", str, reader);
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
        /// Reads the "SjsCtPageMargins" object into a PlotStyle, returning null after skipping when
        /// the value is not an object.
        /// </summary>
        private static PlotStyle ReadPageMargins(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPageMargins", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            PlotStyle aThPageMargins = new PlotStyle();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePageMargins(reader, aThPageMargins, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThPageMargins;
        }

        /// <summary>
        /// Six keys, each read by ReadNumberValue: "l" into Area, "r" into Wall, "t" into Floor,
        /// "b" into Series, "header" into PointFill and "footer" into Highlight. The single-letter
        /// keys are matched exactly and case-sensitively, so "L" is passed to SkipUnknownProperty.
        /// </summary>
        private static void PopulatePageMargins(JsonReader reader, PlotStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = reader.Value.ToString();
                        switch (str)
                        {
                            case "l":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Area = null;
                                    break;
                                }
                                // Example: {"l":…,"t":null} sets Area from ReadNumberValue, sets
                                // Floor to null, and leaves the other four members as constructed.
                                target.Area = ReadNumberValue(reader, handler);
                                break;
                            case "r":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Wall = null;
                                    break;
                                }
                                target.Wall = ReadNumberValue(reader, handler);
                                break;
                            case "t":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Floor = null;
                                    break;
                                }
                                target.Floor = ReadNumberValue(reader, handler);
                                break;
                            case "b":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Series = null;
                                    break;
                                }
                                target.Series = ReadNumberValue(reader, handler);
                                break;
                            case "header":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.PointFill = null;
                                    break;
                                }
                                target.PointFill = ReadNumberValue(reader, handler);
                                break;
                            case "footer":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Highlight = null;
                                    break;
                                }
                                target.Highlight = ReadNumberValue(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtPageMargins", str, reader);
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
        /// Reads the "SjsCtPageSetup" object into a LegendStyle, but fills it through FillPageSetup
        /// rather than a Populate method of this file.
        /// </summary>
        private static LegendStyle ReadPageSetup(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPageSetup", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            LegendStyle aThPageSetup = new LegendStyle();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // FillPageSetup has to keep the same contract as the Populate methods: start on the
            // first property token and return on the closing brace, or the depth check below
            // throws.
            FillPageSetup(reader, aThPageSetup, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return aThPageSetup;
        }
    }
}
