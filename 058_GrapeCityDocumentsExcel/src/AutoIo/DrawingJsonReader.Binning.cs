/*
 * Turns JSON objects that describe chart binning, statistics, subtotals, series layout, data
 * points and data-label visibilities into model objects by walking a Newtonsoft JsonReader token
 * by token. Each object kind has a Read method that checks for StartObject, creates the target,
 * steps into the body, calls a matching Populate method and then checks the depth. Each Populate
 * loop dispatches on the property name. It reads nested values through other Read methods, passes
 * scalar strings through the shared StringConverter, and hands unknown properties or wrongly
 * shaped values to the UnknownValueHandler. The reader is the shared state: every method must
 * leave it on the last token of the value it consumed, so that the caller's next Read lands on the
 * following property or closing brace.
 */
using System;
using Newtonsoft.Json;
using StringConverter = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>;

#pragma warning disable 1591

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
        /// <summary>
        /// Reads an object holding one "binSize" entry into a ContextSet. Every Read method here
        /// has the same entry contract: the reader is on the value's first token or has not started
        /// yet. On return the reader sits on that value's last token, which is the closing
        /// EndObject when an object was read. A token other than StartObject goes to the handler
        /// with the start-object marker and yields null rather than an exception.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ContextSet ReadBinSize(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has produced no token yet reports None, so one Read moves it onto the
            // first token; this lets the method work on a fresh reader as well as mid-stream. The
            // result of this Read is not checked; if nothing can be read, the token is still not
            // StartObject and the next test sends it to the handler.
            if (reader.TokenType == JsonToken.None) reader.Read();
            // Arrays, strings, numbers and booleans all land here, so a value of the wrong shape
            // is skipped through the handler instead of failing the whole load.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType429", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ContextSet();
            // The depth of the StartObject token is recorded because Json.NET reports the matching
            // EndObject at that same depth. For example, a root object at depth 0 has its
            // properties at depth 1, and its EndObject is back at depth 0. Comparing the two after
            // the body is read shows whether the loop stopped on this object's own closing brace.
            int depth = reader.Depth;
            // Steps past StartObject onto the first property name. For an empty object {} it lands
            // straight on EndObject, which the populate loop treats as done, leaving every field
            // at its default. A failed Read here means the input ended right after the opening
            // brace.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBinSize(reader, result, handler);
            // Catches a populate loop that returned on a token other than this object's own
            // EndObject, so a body that was consumed wrongly raises an exception instead of
            // returning a half-filled object.
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills the target from the reader, which must already be on the first token inside the
        /// object. The do-while tests reader.Read() after each pass, so every continue advances
        /// exactly one token. Each nested value reader leaves the reader on its value's last token,
        /// so that advance lands on the next property name or on the closing EndObject.
        /// </summary>
        private static void PopulateBinSize(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ContextSet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        // Names are compared exactly and case-sensitively. A repeated "binSize"
                        // overwrites the earlier value, because each occurrence assigns Context
                        // again.
                        if (propertyName == "binSize")
                        {
                            // The value must follow the name; input that ends right after a
                            // property name raises the truncation error instead of leaving Context
                            // half set.
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // An explicit JSON null clears Context. Any other token, scalar or
                            // not, is passed as is to ReadVersionWrapper.
                            if (reader.TokenType == JsonToken.Null) target.Context = null;
                            else target.Context = ReadVersionWrapper(reader, handler);
                            // continue jumps to the while condition, so the reader moves past the
                            // value just consumed onto the next property or the closing brace.
                            continue;
                        }

                        // An unknown name is passed to the handler with this object's type label.
                        // The loop relies on the handler consuming the property's whole value, so
                        // that the following Read reaches the next property.
                        handler.SkipUnknownProperty("SjsJsonAnonymousType429", propertyName, reader);
                        continue;
                    // The reader is left on EndObject so the calling Read method can compare
                    // depths with the StartObject it recorded.
                    case JsonToken.EndObject:
                        return;
                    // At this level inside an object, only property names and the closing token
                    // can appear. Any other token means the reader is out of step, for example
                    // after a nested reader stopped early, so the read is aborted.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Same shape as ReadBinSize, producing a SourceHolder whose only recognized entry is "v_",
        /// read through ReadIntegerValue. It serves the wrapped "binCount" object and is also
        /// called directly by the binning loop.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.SourceHolder ReadValueHolder2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType431", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.SourceHolder();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateValueHolder(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Same loop as PopulateBinSize: a null "v_" clears Source, any other token goes to
        /// ReadIntegerValue, and every other name is skipped through the handler.
        /// </summary>
        private static void PopulateValueHolder(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.SourceHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        // Only the exact name "v_" is mapped; a duplicate overwrites Source with
                        // the later value.
                        if (propertyName == "v_")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null) target.Source = null;
                            else target.Source = ReadIntegerValue(reader, handler);
                            continue;
                        }

                        handler.SkipUnknownProperty("SjsJsonAnonymousType431", propertyName, reader);
                        continue;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads the form in which the bin count sits one level deeper: {"binCount": {"v_": ...}}
        /// yields a SourceWrapper whose Holder is the inner SourceHolder.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.SourceWrapper ReadBinCount(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType432", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.SourceWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBinCount(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Holds the single-property loop for the bin count wrapper. Unknown names are skipped and
        /// the object ends only on its own EndObject.
        /// </summary>
        private static void PopulateBinCount(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.SourceWrapper target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        if (propertyName == "binCount")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // Trace for {"binCount":{"v_":5}} as a root object. ReadBinCount
                            // records depth 0 and moves to the "binCount" name. The Read above
                            // lands on the inner StartObject at depth 1, and ReadValueHolder2
                            // leaves the reader on the inner EndObject, also at depth 1. The
                            // continue then reads the outer EndObject at depth 0, the loop
                            // returns, and the depth check passes.
                            if (reader.TokenType == JsonToken.Null) target.Holder = null;
                            else target.Holder = ReadValueHolder2(reader, handler);
                            continue;
                        }

                        handler.SkipUnknownProperty("SjsJsonAnonymousType432", propertyName, reader);
                        continue;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a binning object into a LineStyleFacade. It maps "intervalClosed" to Name,
        /// "underflow" to Start, "overflow" to End, "binSize" to Context and "binCount" to Source.
        /// ReadBinningSettings and the series layout loop both reach it.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyleFacade ReadBinning(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBinning", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyleFacade();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBinning(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// This loop leaves both switches with break rather than continue, but the effect is the
        /// same: control reaches the while condition and the reader advances once per property.
        /// </summary>
        private static void PopulateBinning(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyleFacade target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        // Here "binSize" and "binCount" take their inner values directly, through
                        // ReadVersionWrapper and ReadValueHolder2. They do not go through the
                        // ReadBinSize and ReadBinCount wrapper readers, so a binning object
                        // carries no extra nesting level.
                        switch (propertyName)
                        {
                            case "intervalClosed":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                // A null clears Name. An array or object cannot serve as a string,
                                // so it is skipped through the handler and Name keeps whatever it
                                // held before. Any other scalar is turned into text with
                                // Convert.ToString and then passed through the shared
                                // StringConverter instance.
                                if (reader.TokenType == JsonToken.Null) target.Name = null;
                                else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    // The handler has to consume the whole array or object,
                                    // leaving the reader on its closing token, or the next advance
                                    // would land inside it and trip the unexpected-token error.
                                    handler.SkipUnknownValue("SjsCtBinning", propertyName, reader);
                                }
                                else target.Name = StringConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            // "underflow" and "overflow" share ReadDoubleOrAutomaticValue, so both
                            // accept the same value forms, and a null clears Start or End
                            // respectively.
                            case "underflow":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Start = null;
                                else target.Start = ReadDoubleOrAutomaticValue(reader, handler);
                                break;
                            case "overflow":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.End = null;
                                else target.End = ReadDoubleOrAutomaticValue(reader, handler);
                                break;
                            // A null clears Context; any other token goes to ReadVersionWrapper,
                            // the same reader ReadBinSize uses for its inner value.
                            case "binSize":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Context = null;
                                else target.Context = ReadVersionWrapper(reader, handler);
                                break;
                            // A null clears Source; any other token is read as the holder object
                            // itself, matching what the wrapper form stores one level down.
                            case "binCount":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Source = null;
                                else target.Source = ReadValueHolder2(reader, handler);
                                break;
                            // Extra properties in a binning object are skipped rather than
                            // rejected, so unfamiliar input still loads the known fields.
                            default:
                                handler.SkipUnknownProperty("SjsCtBinning", propertyName, reader);
                                break;
                        }

                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a statistics object into a LabelHolder whose only recognized entry is
        /// "quartileMethod", stored as a string in Label.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelHolder ReadStatistics(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtStatistics", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelHolder();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateStatistics(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateStatistics(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        if (propertyName == "quartileMethod")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // Same string rule as the binning interval: a null clears Label, and
                            // an array or object is skipped and leaves Label unchanged. Any other
                            // scalar becomes text through Convert.ToString and StringConverter.
                            if (reader.TokenType == JsonToken.Null) target.Label = null;
                            else if (reader.TokenType == JsonToken.StartArray ||
                                     reader.TokenType == JsonToken.StartObject)
                            {
                                handler.SkipUnknownValue("SjsCtStatistics", propertyName, reader);
                            }
                            else target.Label = StringConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtStatistics", propertyName, reader);
                            continue;
                        }

                        // Both branches end with continue, so each property, known or unknown, is
                        // followed by exactly one advance of the reader.
                        continue;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Same shape as ReadValueHolder2 but builds a ChartTextItem, storing the integer "v_"
        /// value in Text.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem ReadValueContainer(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType438", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateValueContainer(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// A null "v_" clears Text, any other token goes to ReadIntegerValue, and other names are
        /// skipped through the handler.
        /// </summary>
        private static void PopulateValueContainer(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        if (propertyName == "v_")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null) target.Text = null;
                            else target.Text = ReadIntegerValue(reader, handler);
                            continue;
                        }

                        handler.SkipUnknownProperty("SjsJsonAnonymousType438", propertyName, reader);
                        continue;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a subtotals object into a ChartTextItemCollection. Its "idx" entry is read by
        /// ReadChartExItems into Items, and an explicit null clears Items.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItemCollection ReadSubtotals(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtSubtotals", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItemCollection();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateSubtotals(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateSubtotals(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItemCollection target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        // A repeated "idx" replaces Items with the later list rather than adding
                        // to it, since the property is assigned, not appended.
                        if (propertyName == "idx")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null) target.Items = null;
                            else target.Items = ReadChartExItems(reader, handler);
                            continue;
                        }

                        handler.SkipUnknownProperty("SjsCtSubtotals", propertyName, reader);
                        continue;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads layout properties into a ChartSeriesData. It maps "parentLabelLayout" to Format,
        /// "visibility" to Layout, "statistics" to Data through ReadStatistics, "subtotals" to
        /// Items through ReadSubtotals, and "extLst" to Extensions.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSeriesData ReadLayoutProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType446", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSeriesData();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLayoutProperties(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateLayoutProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSeriesData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        // Each case first advances onto the value, so a property name at the very
                        // end of the input raises the truncation error instead of reading a value
                        // that is not there.
                        switch (propertyName)
                        {
                            case "parentLabelLayout":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Format = null;
                                else target.Format = ReadParentLabelLayout(reader, handler);
                                break;
                            case "visibility":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Layout = null;
                                else target.Layout = ReadSeriesElementVisibilities(reader, handler);
                                break;
                            case "statistics":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                // The statistics value goes through ReadStatistics, so a
                                // non-object there is handed to the handler and Data becomes null.
                                if (reader.TokenType == JsonToken.Null) target.Data = null;
                                else target.Data = ReadStatistics(reader, handler);
                                break;
                            case "subtotals":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Items = null;
                                else target.Items = ReadSubtotals(reader, handler);
                                break;
                            // Extension lists are read by ReadExtensionList; a null clears
                            // Extensions.
                            case "extLst":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Extensions = null;
                                else target.Extensions = ReadExtensionList(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType446", propertyName, reader);
                                break;
                        }

                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wraps one "aggregation" entry, read by ReadAggregation, into the Axis of an
        /// AxisContainer, using the same entry and exit checks as the other wrappers.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisContainer ReadAggregation2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType448", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisContainer();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAggregation(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// A null "aggregation" clears Axis, and other names are skipped through the handler.
        /// </summary>
        private static void PopulateAggregation(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisContainer target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        if (propertyName == "aggregation")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null) target.Axis = null;
                            else target.Axis = ReadAggregation(reader, handler);
                            continue;
                        }

                        handler.SkipUnknownProperty("SjsJsonAnonymousType448", propertyName, reader);
                        continue;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wraps one "binning" entry into the Legend of a LegendContainer. It reuses ReadBinning,
        /// so the inner object follows the same rules as a binning object read directly.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.LegendContainer ReadBinningSettings(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType450", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.LegendContainer();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBinningSettings(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// A null "binning" clears Legend; any other token goes to ReadBinning, which skips
        /// non-objects and returns null for them.
        /// </summary>
        private static void PopulateBinningSettings(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.LegendContainer target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        if (propertyName == "binning")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null) target.Legend = null;
                            else target.Legend = ReadBinning(reader, handler);
                            continue;
                        }

                        handler.SkipUnknownProperty("SjsJsonAnonymousType450", propertyName, reader);
                        continue;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads series layout properties into a ChartContainer. It takes the same five entries as
        /// ReadLayoutProperties, into the same field names, plus "aggregation" into Axis and
        /// "binning" into Legend.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartContainer ReadSeriesLayoutProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtSeriesLayoutProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartContainer();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateSeriesLayoutProperties(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// This loop repeats the cases of PopulateLayoutProperties instead of calling it. A change
        /// to one of the two loops is not picked up by the other.
        /// </summary>
        private static void PopulateSeriesLayoutProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartContainer target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        switch (propertyName)
                        {
                            case "parentLabelLayout":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Format = null;
                                else target.Format = ReadParentLabelLayout(reader, handler);
                                break;
                            case "visibility":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Layout = null;
                                else target.Layout = ReadSeriesElementVisibilities(reader, handler);
                                break;
                            case "statistics":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Data = null;
                                else target.Data = ReadStatistics(reader, handler);
                                break;
                            case "subtotals":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Items = null;
                                else target.Items = ReadSubtotals(reader, handler);
                                break;
                            case "extLst":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Extensions = null;
                                else target.Extensions = ReadExtensionList(reader, handler);
                                break;
                            // "aggregation" takes its inner value directly through
                            // ReadAggregation, the same call the AxisContainer wrapper makes one
                            // level down.
                            case "aggregation":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Axis = null;
                                else target.Axis = ReadAggregation(reader, handler);
                                break;
                            // "binning" takes its inner object directly through ReadBinning,
                            // without the LegendContainer wrapper that ReadBinningSettings adds.
                            case "binning":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Legend = null;
                                else target.Legend = ReadBinning(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtSeriesLayoutProperties", propertyName, reader);
                                break;
                        }

                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a data point into a ChartTextContainer. It maps the integer "idx" to Text, "spPr"
        /// to Drawing through ReadShapeProperties, and "extLst" to Extensions.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer ReadDataPoint(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtDataPoint", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateDataPoint(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Unknown names are skipped through the handler; duplicates overwrite earlier values, and
        /// a null clears the matching field.
        /// </summary>
        private static void PopulateDataPoint(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        switch (propertyName)
                        {
                            // "idx" is read with ReadIntegerValue, the same reader used for the
                            // "v_" entries above.
                            case "idx":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Text = null;
                                else target.Text = ReadIntegerValue(reader, handler);
                                break;
                            case "spPr":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Drawing = null;
                                else target.Drawing = ReadShapeProperties(reader, handler);
                                break;
                            case "extLst":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Extensions = null;
                                else target.Extensions = ReadExtensionList(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtDataPoint", propertyName, reader);
                                break;
                        }

                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads data label visibilities into a ChartNameInfo. It maps "seriesName" to Name,
        /// "categoryName" to Title and "value" to Description, all as strings.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartNameInfo ReadDataLabelVisibilities(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtDataLabelVisibilities", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartNameInfo();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateDataLabelVisibilities(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateDataLabelVisibilities(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartNameInfo target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string) reader.Value;
                        switch (propertyName)
                        {
                            // Each of the three string entries follows the same rule. A null
                            // clears the field, and an array or object is skipped and leaves it
                            // unchanged. Any other scalar becomes text through Convert.ToString
                            // and StringConverter; for example, a JSON boolean true becomes "True"
                            // before conversion.
                            case "seriesName":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Name = null;
                                else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtDataLabelVisibilities", propertyName, reader);
                                }
                                else target.Name = StringConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "categoryName":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Title = null;
                                else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtDataLabelVisibilities", propertyName, reader);
                                }
                                else target.Title = StringConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "value":
                                if (!reader.Read()) throw handler.CreateException(
                                    "Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null) target.Description = null;
                                else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtDataLabelVisibilities", propertyName, reader);
                                }
                                else target.Description = StringConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtDataLabelVisibilities", propertyName, reader);
                                break;
                        }

                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a data label into a SeriesInfo2. The usual StartObject, truncation and depth
        /// checks are done here, while the property loop is ReadDataLabelItemBody.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2 ReadDataLabel(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtDataLabel", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // ReadDataLabelItemBody is called with the reader already on the first token inside
            // the object. The depth check that follows requires it to stop on this object's own
            // closing EndObject.
            ReadDataLabelItemBody(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
#pragma warning restore 1591
