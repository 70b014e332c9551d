/*
 * Reads a chart document from a Newtonsoft.Json token stream into a ChartSpace object graph, using
 * one Read/Populate pair for each kind of JSON object. Each Read method checks that the reader is
 * on a StartObject, creates the target, steps inside and hands over to its Populate method.
 * Populate loops over property names, fills one field for each known key and calls the next Read
 * method for nested objects. Unknown keys, non-object values and arrays in scalar slots go to the
 * UnknownValueHandler. The JsonReader cursor is the only shared state: a Populate call normally
 * returns with the cursor on its object's EndObject, and the enclosing loop's Read moves on from
 * there.
 */
using System;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using cr = GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo
{
#nullable enable
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Public entry point. It accepts the reader either on the property name that introduces
        /// the chart or directly on its value, and fills Body, Title and Shape from the
        /// "chartSpace", "lossless" and "rels" keys. For the input {} it returns a ChartSpace with
        /// none of these assigned. On success the reader is left on the object's EndObject, not
        /// after it, so a caller reading further must call Read itself.
        /// </summary>
        public static ChartSpace? ReadChartDocument(JsonReader reader, UnknownValueHandler handler)
        {
            // One Read moves from a property name onto its value. Its return value is not checked
            // here.
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            // Any value other than an object, including a JSON null or a bare number, is handed to
            // the handler with the start-object marker, and the method returns null instead of
            // throwing.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The object is created before its properties are read, so Populate fills it in place.
            // A key that never appears leaves its field as the constructor set it.
            ChartSpace ret = new ChartSpace();
            // In Json.NET a StartObject and its matching EndObject report the same depth, and the
            // keys inside report one more. For example, a top-level object at depth 0 has keys at
            // depth 1, and the check after Populate expects 0 again.
            int depth = reader.Depth;
            // Populate must start on the first property name, or on EndObject for an empty object.
            // If it started on StartObject, its loop would hit the default branch and throw.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateChartDocument(reader, ret, handler);
            // If Populate leaves the reader at any depth other than the object's own, this raises
            // an error rather than returning a partly read object.
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// Walks the top-level keys, starting on the token that ReadChartDocument moved to. Each
        /// known key consumes its value. The do-while condition then reads the next token, which
        /// should be another key or the closing EndObject. If Read returns false before EndObject,
        /// the loop simply ends, and only the caller's depth check remains.
        /// </summary>
        private static void PopulateChartDocument(JsonReader reader, ChartSpace target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // For a PropertyName token Json.NET puts the key text in Value, which is
                        // why the cast to string is used here.
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            // Keys are matched with an ordinal, case-sensitive string switch, so
                            // "ChartSpace" would fall to the default branch.
                            case "chartSpace":
                                // Steps from the key onto its value. A false result means the
                                // stream ended between a key and its value, which is reported as
                                // truncation.
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // An explicit null clears the field directly. If it went to
                                // ReadChartSpace instead, it would reach the handler as an unknown
                                // non-object value.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Body = null;
                                    break;
                                }

                                // ReadChartSpace returns with the cursor on the nested object's
                                // EndObject. The loop's Read then moves to the next key at this
                                // level.
                                target.Body = ReadChartSpace(reader, handler);
                                break;
                            // The "lossless" object is parsed by ReadChartSpaceLossless and its
                            // ChartNode is stored in Title. A null value clears Title the same
                            // way.
                            case "lossless":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Title = null;
                                    break;
                                }

                                target.Title = ReadChartSpaceLossless(reader, handler);
                                break;
                            // The "rels" object becomes a MetadataGroup through ReadRelationships
                            // and is stored in Shape.
                            case "rels":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Shape = null;
                                    break;
                                }

                                target.Shape = ReadRelationships(reader, handler);
                                break;
                            // The handler is given the key and the reader so it can deal with the
                            // unrecognised value. In a do-while, continue jumps to the loop
                            // condition, so this path calls reader.Read() just as the break after
                            // the inner switch does.
                            default:
                                handler.SkipUnknownProperty("SjsChart", name, reader);
                                continue;
                        }
                        // Reached by every known key. Leaving the outer switch here means the loop
                        // condition reads the next token.
                        break;
                    // The only normal exit. The reader stays on EndObject so the caller's depth
                    // comparison sees the object's own level.
                    case JsonToken.EndObject:
                        return;
                    // Any other token at key level, such as a StartArray where a property name
                    // should be, is treated as a structural error. It is never skipped silently.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object whose only recognised key is "f" into a DataLabelFormat. It follows the
        /// same step-in, populate and depth-check sequence as ReadChartDocument. A non-object value
        /// is reported under the "SjsDatalabelsRange" label and yields null.
        /// </summary>
        private static DataLabelFormat? ReadDataLabelsRange(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDatalabelsRange", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            DataLabelFormat ret = new DataLabelFormat();
            int depth = reader.Depth;
            // Moves onto the first key or the EndObject of an empty object, which is where
            // PopulateDataLabelsRange expects to begin.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateDataLabelsRange(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// Uses an if/else on the key instead of a switch, but the flow is the same as the other
        /// Populate methods. Repeated keys overwrite earlier ones, so {"f":{"v_":"a"},"f":null}
        /// ends with Content null.
        /// </summary>
        private static void PopulateDataLabelsRange(JsonReader reader, DataLabelFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        if (name == "f")
                        {
                            // Moves to the value of "f". A stream that ends here is reported as
                            // truncated.
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Content = null;
                            }
                            else
                            {
                                // The value of "f" must itself be an object. A plain string such
                                // as "A1" is not stored: ReadStringValue2 passes it to the handler
                                // and returns null, so Content becomes null.
                                target.Content = ReadStringValue2(reader, handler);
                            }
                        }
                        else
                        {
                            // Keys other than "f" go to the handler under the "SjsDatalabelsRange"
                            // label.
                            handler.SkipUnknownProperty("SjsDatalabelsRange", name, reader);
                        }
                        // Both branches end here, and the loop condition reads the next key or
                        // EndObject.
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wraps a single "v_" scalar into a DataLabelText. It is called with the reader already on
        /// the value token, so the property-name step below does not fire on that path.
        /// </summary>
        private static DataLabelText? ReadStringValue2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsStXString", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            DataLabelText ret = new DataLabelText();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // PopulateStringValue starts on the first key inside the object; an empty object gives
            // a DataLabelText with Value untouched.
            ChartJsonReader.PopulateStringValue(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// Fills DataLabelText.Value from "v_" and skips every other key. It ends on the object's
        /// EndObject like the other Populate methods.
        /// </summary>
        private static void PopulateStringValue(JsonReader reader, DataLabelText target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        // Exact, case-sensitive match. "V_" or "v" are treated as unknown keys.
                        if (name == "v_")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Value = null;
                            }
                            else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                            {
                                handler.SkipUnknownValue("SjsStXString", name, reader);
                            }
                            else
                            {
                                // Any scalar becomes text through Convert.ToString and then passes
                                // through the XmlEntityEscaper converter before it is stored.
                                // Convert.ToString formats with the current culture, so JSON true
                                // becomes "True", 12 becomes "12", and a float's decimal separator
                                // follows the locale.
                                target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsStXString", name, reader);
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
        /// Reads a relationships object into a MetadataGroup: the "n_" scalar becomes Title and the
        /// "c_" value becomes Entries. A non-object value is reported under "SjsCtRelationships"
        /// and yields null.
        /// </summary>
        private static cr.MetadataGroup? ReadRelationships(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRelationships", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            cr.MetadataGroup ret = new cr.MetadataGroup();
            int depth = reader.Depth;
            // Steps inside so PopulateRelationships starts on the first key.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateRelationships(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// Handles one scalar key and one nested key. Scalar and nested values both leave the
        /// cursor on their last token before the loop's Read advances.
        /// </summary>
        private static void PopulateRelationships(JsonReader reader, cr.MetadataGroup target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            case "n_":
                                // Moves onto the "n_" value; end of stream here throws.
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Title = null;
                                    break;
                                }

                                // A structured value in this scalar slot goes to the handler under
                                // the key name, and Title keeps its previous value instead of
                                // being cleared.
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtRelationships", name, reader);
                                    break;
                                }

                                // The scalar is turned into text with Convert.ToString and passed
                                // through the escaping converter, the same path used for "v_".
                                target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            // "c_" holds the collection of entries. It is handed to
                            // ReadRelationshipList with the reader on the value token.
                            case "c_":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    // Null clears Entries outright rather than producing an empty
                                    // collection.
                                    target.Entries = null;
                                    break;
                                }

                                target.Entries = ReadRelationshipList(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtRelationships", name, reader);
                                // Unknown keys are reported under the "SjsCtRelationships" label.
                                // The continue still reaches the loop condition's Read.
                                continue;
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
        /// Reads one relationship object into a MetadataItem from four string keys. A non-object
        /// value is reported under "SjsCtRelationship" and yields null. An empty object gives a
        /// MetadataItem with none of the four fields assigned.
        /// </summary>
        private static cr.MetadataItem? ReadRelationship(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            cr.MetadataItem ret = new cr.MetadataItem();
            int depth = reader.Depth;
            // Moves to the first key, or to EndObject when the object is empty.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateRelationship(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// All four keys are handled the same way. Null clears the field, an array or object goes
        /// to the handler and leaves the field unchanged, and any other scalar is stringified and
        /// escaped. Matching is case-sensitive, so "id" or "type" are skipped as unknown keys.
        /// </summary>
        private static void PopulateRelationship(JsonReader reader, cr.MetadataItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            // "n_" feeds Name here, whereas in PopulateRelationships the same key
                            // feeds Title.
                            case "n_":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtRelationship", name, reader);
                                    break;
                                }

                                target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            // The "Id" value is stored in Kind.
                            case "Id":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Kind = null;
                                    break;
                                }

                                // An array or object under "Id" is handed to the handler and Kind
                                // is left as it was.
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtRelationship", name, reader);
                                    break;
                                }

                                // Numbers are accepted and stored as text, so "Id": 3 gives Kind
                                // "3".
                                target.Kind = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            // The "Type" value is stored in Source.
                            case "Type":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Source = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtRelationship", name, reader);
                                    break;
                                }

                                target.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            // The "Target" value is stored in the field of the same name.
                            case "Target":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Target = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtRelationship", name, reader);
                                    break;
                                }

                                // Like the other three keys, the text is passed through the
                                // escaping converter before it is stored.
                                target.Target = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            default:
                                // Any other key goes to the handler under "SjsCtRelationship". The
                                // continue reaches the loop's Read like a break would.
                                handler.SkipUnknownProperty("SjsCtRelationship", name, reader);
                                continue;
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
        /// Reads the "lossless" object into a ChartNode holding a boolean and a nested hover-style
        /// object. A non-object value is reported under "SjsCtChartSpaceLossless" and yields null.
        /// </summary>
        private static ChartNode? ReadChartSpaceLossless(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtChartSpaceLossless", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartNode ret = new ChartNode();
            int depth = reader.Depth;
            // Steps onto the first key so PopulateChartSpaceLossless does not start on
            // StartObject.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateChartSpaceLossless(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// Fills Visible from "useAnimation" and Series from "hoverStyle". A repeated key
        /// overwrites the earlier value, and null clears it.
        /// </summary>
        private static void PopulateChartSpaceLossless(JsonReader reader, ChartNode target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            case "useAnimation":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Visible = null;
                                    break;
                                }

                                // An array or object cannot be a boolean. It goes to the handler
                                // and Visible is left unchanged.
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsCtChartSpaceLossless", name, reader);
                                    break;
                                }

                                // Convert.ToBoolean takes a JSON boolean as is and treats an
                                // integer as true when it is non-zero, so 0 gives false and 2
                                // gives true. It parses the strings "true" and "false" without
                                // regard to case. Any other string throws FormatException, which
                                // this method does not catch.
                                target.Visible = Convert.ToBoolean(reader.Value);
                                break;
                            case "hoverStyle":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Series = null;
                                    break;
                                }

                                // The nested hover-style object is read by ReadHoverType, which
                                // returns on its EndObject.
                                target.Series = ReadHoverType(reader, handler);
                                break;
                            default:
                                // Unknown keys are reported under "SjsCtChartSpaceLossless".
                                handler.SkipUnknownProperty("SjsCtChartSpaceLossless", name, reader);
                                continue;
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
        /// Reads a hover-style object into a ChartElement with a boolean, a colour string, a number
        /// and two nested style objects. A non-object value is reported under "SjsHoverType" and
        /// yields null.
        /// </summary>
        private static ChartElement? ReadHoverType(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsHoverType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartElement ret = new ChartElement();
            int depth = reader.Depth;
            // Steps inside the object before PopulateHoverType runs.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateHoverType(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        private static void PopulateHoverType(JsonReader reader, ChartElement target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            case "applyHoverStyle":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Enabled = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsHoverType", name, reader);
                                    break;
                                }

                                // Conversion follows the same Convert.ToBoolean rules as
                                // "useAnimation": a non-zero integer is true, and an unparsable
                                // string throws.
                                target.Enabled = Convert.ToBoolean(reader.Value);
                                break;
                            case "color":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Title = null;
                                    break;
                                }

                                // A structured colour value is not stored. The handler gets it
                                // under the "color" key name.
                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsHoverType", name, reader);
                                    break;
                                }

                                // Unlike the relationship strings, the colour text is stored
                                // straight from Convert.ToString without the escaping converter. A
                                // numeric value such as 255 is kept as "255".
                                target.Title = Convert.ToString(reader.Value);
                                break;
                            case "transparency":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Weight = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsHoverType", name, reader);
                                    break;
                                }

                                target.Weight = Convert.ToDouble(reader.Value);
                                break;
                            case "borderStyle":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layout = null;
                                    break;
                                }

                                // The border style object is read by ReadBorderStyle, the same
                                // reader used for the "borderStyle" key inside symbolStyle.
                                target.Layout = ReadBorderStyle(reader, handler);
                                break;
                            case "symbolStyle":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Border = null;
                                    break;
                                }

                                // The symbol style object goes to ReadSymbolStyle, which can
                                // itself contain another border style.
                                target.Border = ReadSymbolStyle(reader, handler);
                                break;
                            default:
                                // Unknown keys are reported under "SjsHoverType".
                                handler.SkipUnknownProperty("SjsHoverType", name, reader);
                                continue;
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
        /// Reads a border style object into a ChartPosition with two numbers, a colour string and
        /// an integer. It is called from both PopulateHoverType and PopulateSymbolStyle. A
        /// non-object value is reported under "SjsBorderStyle" and yields null.
        /// </summary>
        private static ChartPosition? ReadBorderStyle(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsBorderStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartPosition ret = new ChartPosition();
            int depth = reader.Depth;
            // Steps inside so PopulateBorderStyle starts on a key or on EndObject.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateBorderStyle(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// Handles four scalar keys. Null clears the field, an array or object goes to the handler
        /// and leaves the field unchanged, and any other token is converted. A conversion failure
        /// throws and ends the whole document read.
        /// </summary>
        private static void PopulateBorderStyle(JsonReader reader, ChartPosition target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            case "width":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.X = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsBorderStyle", name, reader);
                                    break;
                                }

                                // The width is stored in X as a double, so an integer token such
                                // as 2 becomes 2.0.
                                target.X = Convert.ToDouble(reader.Value);
                                break;
                            case "color":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Text = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsBorderStyle", name, reader);
                                    break;
                                }

                                // The colour text is stored in Text without the escaping
                                // converter, as in the hover style.
                                target.Text = Convert.ToString(reader.Value);
                                break;
                            case "transparency":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Y = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsBorderStyle", name, reader);
                                    break;
                                }

                                target.Y = Convert.ToDouble(reader.Value);
                                break;
                            case "dashStyle":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Index = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsBorderStyle", name, reader);
                                    break;
                                }

                                // Convert.ToInt32 keeps an integer token such as 4 unchanged. A
                                // fractional value is rounded half to even, so 2.5 gives 2 and 3.5
                                // gives 4. A value outside the Int32 range throws
                                // OverflowException.
                                target.Index = Convert.ToInt32(reader.Value);
                                break;
                            default:
                                // Unknown keys are reported under "SjsBorderStyle".
                                handler.SkipUnknownProperty("SjsBorderStyle", name, reader);
                                continue;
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
        /// Reads a symbol style object into a ChartBorder with a colour, a transparency number and
        /// an optional nested border style. A non-object value is reported under "SjsSymbolStyle"
        /// and yields null.
        /// </summary>
        private static ChartBorder? ReadSymbolStyle(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsSymbolStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartBorder ret = new ChartBorder();
            int depth = reader.Depth;
            // Steps inside before PopulateSymbolStyle runs.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateSymbolStyle(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// Fills Style, Width and Position. The nested "borderStyle" is read by ReadBorderStyle, so
        /// border styles directly under hoverStyle and inside symbolStyle follow identical rules.
        /// </summary>
        private static void PopulateSymbolStyle(JsonReader reader, ChartBorder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            case "color":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Style = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsSymbolStyle", name, reader);
                                    break;
                                }

                                // The colour is kept as plain Convert.ToString text, without the
                                // escaping converter.
                                target.Style = Convert.ToString(reader.Value);
                                break;
                            case "transparency":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Width = null;
                                    break;
                                }

                                if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                {
                                    handler.SkipUnknownValue("SjsSymbolStyle", name, reader);
                                    break;
                                }

                                // Transparency lands in Width. Integers are widened to double, and
                                // strings are parsed with the current culture.
                                target.Width = Convert.ToDouble(reader.Value);
                                break;
                            case "borderStyle":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Position = null;
                                    break;
                                }

                                // ReadBorderStyle leaves the cursor on the nested EndObject, and
                                // the loop's Read then moves to the next key of the symbol style.
                                target.Position = ReadBorderStyle(reader, handler);
                                break;
                            default:
                                // Unknown keys are reported under "SjsSymbolStyle".
                                handler.SkipUnknownProperty("SjsSymbolStyle", name, reader);
                                continue;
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
        /// Reads the main "chartSpace" object into a ChartModel. Every recognised key holds a
        /// nested value that is handed to a dedicated reader. A non-object value is reported under
        /// "SjsCtChartSpace" and yields null.
        /// </summary>
        private static ChartModel? ReadChartSpace(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.PropertyName) reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtChartSpace", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartModel ret = new ChartModel();
            int depth = reader.Depth;
            // Moves onto the first key so PopulateChartSpace does not see the StartObject token.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ChartJsonReader.PopulateChartSpace(reader, ret, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return ret;
        }

        /// <summary>
        /// Recognises thirteen keys and none of them is read as a scalar here: each value goes to
        /// its own reader with the cursor on the value token. The loop relies on each reader
        /// leaving the cursor on the last token of its value, so the next Read lands on the
        /// following key.
        /// </summary>
        private static void PopulateChartSpace(JsonReader reader, ChartModel target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string name = (string)reader.Value;
                        switch (name)
                        {
                            case "date1904":
                                // Steps onto the value. A stream ending after the key is reported
                                // as truncation.
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.TitleFormat = null;
                                    break;
                                }

                                // "date1904" and "roundedCorners" share DrawingJsonReader2.ReadBooleanElement but go to
                                // different fields: TitleFormat and LegendFormat.
                                target.TitleFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            case "lang":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Caption = null;
                                    break;
                                }

                                // The "lang" value is read by ReadTextLanguageValue and stored in
                                // Caption.
                                target.Caption = ReadTextLanguageValue(reader, handler);
                                break;
                            case "roundedCorners":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.LegendFormat = null;
                                    break;
                                }

                                target.LegendFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                break;
                            case "style":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Legend = null;
                                    break;
                                }

                                // The "style" value is read by ReadChartStyle and stored in
                                // Legend.
                                target.Legend = ReadChartStyle(reader, handler);
                                break;
                            case "clrMapOvr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.AxisLabels = null;
                                    break;
                                }

                                // The "clrMapOvr" value is read by ReadColorMapping and stored in
                                // AxisLabels.
                                target.AxisLabels = ReadColorMapping(reader, handler);
                                break;
                            case "protection":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.PlotAreaFormats = null;
                                    break;
                                }

                                // The "protection" value is read by ReadSheetProtection and stored
                                // in PlotAreaFormats.
                                target.PlotAreaFormats = ReadSheetProtection(reader, handler);
                                break;
                            case "chart":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.PlotArea = null;
                                    break;
                                }

                                // The "chart" value is read by ReadChartElement and stored in
                                // PlotArea.
                                target.PlotArea = ReadChartElement(reader, handler);
                                break;
                            case "spPr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.DataFormat = null;
                                    break;
                                }

                                // The "spPr" value is read by ReadShapeProperties and stored in
                                // DataFormat.
                                target.DataFormat = ReadShapeProperties(reader, handler);
                                break;
                            case "txPr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.BorderFormat = null;
                                    break;
                                }

                                // The "txPr" value is read by ReadTextBody2 and stored in
                                // BorderFormat.
                                target.BorderFormat = ReadTextBody2(reader, handler);
                                break;
                            case "externalData":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.ChartGroups = null;
                                    break;
                                }

                                // The "externalData" value is read by ReadExternalData and stored
                                // in ChartGroups.
                                target.ChartGroups = ReadExternalData(reader, handler);
                                break;
                            case "printSettings":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.AxisGroups = null;
                                    break;
                                }

                                // The "printSettings" value is read by ReadPrintSettings and
                                // stored in AxisGroups.
                                target.AxisGroups = ReadPrintSettings(reader, handler);
                                break;
                            case "userShapes":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.SeriesGroups = null;
                                    break;
                                }

                                // The "userShapes" value is read by ReadRelationId and stored in
                                // SeriesGroups.
                                target.SeriesGroups = ReadRelationId(reader, handler);
                                break;
                            case "extLst":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.ExtensionList = null;
                                    break;
                                }

                                // The "extLst" value is read by ReadExtensionEntryList and stored
                                // in ExtensionList. A null here clears any list set by an earlier
                                // "extLst" key.
                                target.ExtensionList = ReadExtensionEntryList(reader, handler);
                                break;
                            // This default uses break instead of continue. Both reach the same
                            // loop-condition Read, so unknown keys behave exactly as in the other
                            // Populate methods.
                            default:
                                handler.SkipUnknownProperty("SjsCtChartSpace", name, reader);
                                break;
                        }

                        break;
                    // Returning on EndObject leaves the cursor where ReadChartSpace's depth check
                    // expects it.
                    case JsonToken.EndObject:
                        return;
                    // Any token other than a key or EndObject at this level throws rather than
                    // being skipped.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
    }
}
