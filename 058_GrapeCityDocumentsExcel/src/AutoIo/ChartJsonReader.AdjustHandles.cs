/*
 * Turns JSON objects for adjust handles, color and value wrappers, and plot-area chart selections
 * into the reader's holder objects, using one Read/Populate pair per kind of JSON object. Each
 * Read method first checks that the current token starts an object, reading once if the reader has
 * not started yet. It then creates an empty result, records the object's depth, steps onto the
 * first key, calls its Populate method and confirms the reader came back to that same depth. Each
 * Populate method walks the keys at its own level until the matching EndObject. Recognised keys
 * are assigned through nested readers or string conversion, and any other key is reported to the
 * handler under a per-object label. Truncated input and stray tokens become handler-created
 * exceptions, and all methods are static, sharing only the JsonReader and the UnknownValueHandler
 * passed down the call chain.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using GlowHolder = GrapeCity.Documents.Excel.AutoIo.Drawing.GlowHolder; // two imported namespaces hold this name: the one this file means
    using LayoutHolder = GrapeCity.Documents.Excel.AutoIo.Chart.LayoutHolder; // two imported namespaces hold this name: the one this file means (area3DChart, as ChartJsonWriter.WriteArea3DChartSelection)
    using GrapeCity.Documents.Excel.AutoIo.Chart;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;

    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Fills target.Glow from an "ahPolar" key and otherwise acts as a Populate step: it never
        /// checks for or reads a StartObject itself, so the caller must already have moved the
        /// reader onto the first property name, or straight onto EndObject for an empty object,
        /// which returns at once. Every other key goes to the handler under
        /// SjsJsonAnonymousType679. It returns with the reader on the enclosing object's EndObject
        /// and leaves any depth check to the caller.
        /// </summary>
        private static void ReadShapeAdjustments(JsonReader reader, GlowHolder target, UnknownValueHandler handler)
        {
            // A do-while handles the current token before any Read; a plain while loop would skip
            // the first key the caller already positioned on.
            do
            {
                // Only two token kinds are legal at this level, because each value is consumed by
                // the branch that read its key, so the next loop turn always lands on a key or on
                // EndObject.
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // The Value of a PropertyName token is the key string, so this cast holds
                        // for every token that reaches this case.
                        var propertyName = (string)reader.Value;
                        if (propertyName == "ahPolar")
                        {
                            // Step from the key onto its value; a false return means the input
                            // ended between a key and its value.
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            // An explicit JSON null clears Glow instead of leaving an earlier
                            // value in place; with duplicate "ahPolar" keys the last one wins.
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Glow = null;
                            }
                            else
                            {
                                // ReadPolarAdjustHandle consumes the whole nested object and
                                // leaves the reader on that object's EndObject, so the Read in the
                                // loop condition moves to the next sibling key. A non-object value
                                // such as "ahPolar": 3 makes it return null, so Glow ends up null
                                // as well.
                                target.Glow = ReadPolarAdjustHandle(reader, handler);
                            }
                        }
                        else
                        {
                            // Unrecognised keys are not errors here; the handler receives the
                            // label, the key and the reader still positioned on the key.
                            handler.SkipUnknownProperty("SjsJsonAnonymousType679", propertyName, reader);
                        }

                        break;
                    // Returning on the object's own EndObject is what lets a caller's depth check
                    // pass.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Any other token, such as a bare value or a JsonToken.Comment, means the
                        // reader is not on a key, so the walk stops with an exception instead of
                        // treating a value as a key.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Builds an EffectWrapper from an adjust-handle list, where "ahXY" becomes Shadow and
        /// "ahPolar" becomes Glow. It shows the skeleton that every Read method below repeats:
        /// check the start token, create an empty result, remember the depth, step inside,
        /// populate, and confirm the reader returned to the same depth.
        /// </summary>
        private static EffectWrapper ReadAdjustHandleList(JsonReader reader, UnknownValueHandler handler)
        {
            // A JsonReader that has not been read yet reports None, so one Read moves it onto the
            // first token and this method also works at the very start of input. The return value
            // is ignored: on empty input the token stays None and the StartObject check below
            // takes over.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            // Anything other than an object, such as a number, string or array, is handed to the
            // handler with the StartObject marker as the expected shape. Null is then returned, so
            // the caller stores null for that property.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAdjustHandleList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // The result starts empty, so keys absent from the JSON leave their properties at the
            // type's defaults; an empty object {} yields a result with nothing set.
            var result = new EffectWrapper
            {
            };
            // The Depth of a StartObject token equals the Depth its matching EndObject reports.
            // For example, an object stored under one key of the root object reports 1 at both
            // ends, while its own keys report 2.
            var depth = reader.Depth;
            // Move onto the first key, or onto EndObject for {}, which is the position the
            // Populate method expects; input that ends right after "{" is reported as truncated.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The Populate call fills result in place and returns only on an EndObject, or when
            // Read returns false at the end of input.
            PopulateAdjustHandleList(reader, result, handler);

            // If Populate stopped because the input ran out, or returned on a deeper EndObject
            // because a nested reader left the reader short, the depth differs and the half-filled
            // result is rejected with an exception.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Walks the keys of an adjust-handle list. Each key assigns its own property, so the order
        /// of "ahXY" and "ahPolar" in the JSON does not matter, and a list holding only one of them
        /// leaves the other property at its default.
        /// </summary>
        private static void PopulateAdjustHandleList(JsonReader reader, EffectWrapper target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        // A C# string switch compares case-sensitively, so a key such as "AhXY"
                        // falls to the default branch and is reported as unknown.
                        switch (propertyName)
                        {
                            case "ahXY":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // A JSON null clears Shadow even if an earlier "ahXY" key had set
                                // it.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Shadow = null;
                                }
                                else
                                {
                                    // The XY handle object becomes a ShadowData; the nested reader
                                    // is entered on the value token and returns with the reader on
                                    // that object's EndObject.
                                    target.Shadow = ReadXyAdjustHandle(reader, handler);
                                }

                                break;
                            case "ahPolar":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Glow = null;
                                }
                                else
                                {
                                    // Same handling as the single-key ahPolar reader above, so
                                    // both containers give identical GlowData for the same JSON.
                                    target.Glow = ReadPolarAdjustHandle(reader, handler);
                                }

                                break;
                            default:
                                // Reported under SjsCtAdjustHandleList so the handler can tell
                                // which object kind the stray key came from.
                                handler.SkipUnknownProperty("SjsCtAdjustHandleList", propertyName, reader);
                                break;
                        }

                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Reached when the reader lands on a value token where a key should be,
                        // for example after a nested reader stopped early.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a polar adjust handle object into a GlowData. It follows the same entry and exit
        /// rules as ReadAdjustHandleList, and uses the label SjsCtPolarAdjustHandle when the value
        /// is not an object.
        /// </summary>
        private static GlowData ReadPolarAdjustHandle(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPolarAdjustHandle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // Empty GlowData; each of the seven recognised keys below sets exactly one of its
            // properties.
            var result = new GlowData
            {
            };
            // Recorded at the StartObject token; the EndObject that Populate stops on must report
            // the same value.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is now on the first key or on EndObject, which is what the do-while in
            // the Populate method expects.
            PopulatePolarAdjustHandle(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps polar handle keys onto GlowData: gdRefR to Name, minR to Color, maxR to Size,
        /// gdRefAng to Style, minAng to Fill, maxAng to Opacity and pos to Anchor. The two gdRef
        /// keys are taken as text, the four bound keys go through ReadIntegerValue and pos goes
        /// through ReadAdjPoint2d.
        /// </summary>
        private static void PopulatePolarAdjustHandle(JsonReader reader, GlowData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "gdRefR":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // A text key has three outcomes: JSON null clears the property, an
                                // object or array goes to the handler and leaves the property
                                // untouched, and any other scalar is stored as text.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // Unlike the null branch, this path never assigns Name, so a
                                    // value set by an earlier duplicate "gdRefR" key survives.
                                    handler.SkipUnknownValue("SjsCtPolarAdjustHandle", propertyName, reader);
                                }
                                else
                                {
                                    // Convert.ToString turns the scalar token into text before
                                    // conversion: the string "adj1" stays "adj1", the integer 12
                                    // becomes "12", true becomes "True", and a floating value is
                                    // formatted with the current culture. The text then passes
                                    // through the XmlEntityEscaper converter instance before it is
                                    // stored.
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "minR":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    // Null is handled here, so ReadIntegerValue is only entered
                                    // with a non-null value token.
                                    target.Color = null;
                                }
                                else
                                {
                                    // The reader is on the value token itself, not on a
                                    // StartObject, when ReadIntegerValue is called.
                                    target.Color = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "maxR":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Size = null;
                                }
                                else
                                {
                                    // maxR takes the same path as minR but fills Size, so both
                                    // bounds of the radius live in separate properties.
                                    target.Size = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "gdRefAng":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Style = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // An object or array under gdRefAng leaves Style as it was;
                                    // only null or a scalar changes it.
                                    handler.SkipUnknownValue("SjsCtPolarAdjustHandle", propertyName, reader);
                                }
                                else
                                {
                                    // Same conversion as gdRefR: the scalar is turned into text
                                    // and passed through the escaping converter before it is
                                    // stored in Style.
                                    target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "minAng":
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
                                    // minAng and maxAng go through the same integer reader as the
                                    // radius bounds, into Fill and Opacity respectively.
                                    target.Fill = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "maxAng":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Opacity = null;
                                }
                                else
                                {
                                    target.Opacity = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "pos":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    // A JSON null clears Anchor, so "pos": null removes any point
                                    // set by an earlier "pos" key.
                                    target.Anchor = null;
                                }
                                else
                                {
                                    // pos is the only key in this object that holds a nested
                                    // value; ReadAdjPoint2d is entered on its first token.
                                    target.Anchor = ReadAdjPoint2d(reader, handler);
                                }

                                break;
                            default:
                                // Reported under SjsCtPolarAdjustHandle, the same label the Read
                                // method uses when the value is not an object at all.
                                handler.SkipUnknownProperty("SjsCtPolarAdjustHandle", propertyName, reader);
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
        /// Reads an XY adjust handle object into a ShadowData, following the same skeleton as the
        /// polar reader and reporting a non-object value under SjsCtXyadjustHandle.
        /// </summary>
        private static ShadowData ReadXyAdjustHandle(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtXyadjustHandle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShadowData
            {
            };
            // Recorded before stepping inside; compared again after PopulateXyAdjustHandle
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Populate fills result in place; nothing is returned, so any failure inside surfaces
            // as an exception.
            PopulateXyAdjustHandle(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps XY handle keys onto ShadowData: gdRefX to Name, minX to Color, maxX to Size, gdRefY
        /// to Style, minY to Fill, maxY to Opacity and pos to Anchor. These are the same property
        /// slots the polar reader uses for its radius and angle keys, so the two Populate methods
        /// differ only in key names, target type and label.
        /// </summary>
        private static void PopulateXyAdjustHandle(JsonReader reader, ShadowData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "gdRefX":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // An object or array under gdRefX goes to the handler, and
                                    // Name keeps whatever it held before.
                                    handler.SkipUnknownValue("SjsCtXyadjustHandle", propertyName, reader);
                                }
                                else
                                {
                                    // For example "gdRefX": "adj" stores "adj" in Name after the
                                    // escaping converter, and "gdRefX": 7 stores "7".
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "minX":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Color = null;
                                }
                                else
                                {
                                    // minX is read as an integer into Color; a null never reaches
                                    // ReadIntegerValue because the branch above handles it.
                                    target.Color = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "maxX":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Size = null;
                                }
                                else
                                {
                                    // maxX is read the same way as minX but stored in Size.
                                    target.Size = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "gdRefY":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Style = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // Same three-way handling as gdRefX: null clears, a structure
                                    // is skipped without assigning, and a scalar is stored.
                                    handler.SkipUnknownValue("SjsCtXyadjustHandle", propertyName, reader);
                                }
                                else
                                {
                                    // The Y reference is kept as escaped text in Style, mirroring
                                    // how gdRefX is stored in Name.
                                    target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "minY":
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
                                    // minY and maxY fill Fill and Opacity, matching the slots
                                    // minAng and maxAng use in GlowData.
                                    target.Fill = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "maxY":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Opacity = null;
                                }
                                else
                                {
                                    target.Opacity = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "pos":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Anchor = null;
                                }
                                else
                                {
                                    // The position object is read by the same ReadAdjPoint2d used
                                    // by the polar handle.
                                    target.Anchor = ReadAdjPoint2d(reader, handler);
                                }

                                break;
                            default:
                                // Every key outside the seven listed is reported under
                                // SjsCtXyadjustHandle.
                                handler.SkipUnknownProperty("SjsCtXyadjustHandle", propertyName, reader);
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
        /// Reads an object holding a single "blend" key into an AltText, storing it in Value. A
        /// non-object value is reported under SjsJsonAnonymousType573 and yields null.
        /// </summary>
        private static AltText ReadShapeBlend(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType573", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new AltText
            {
            };
            // Depth of the opening brace; the Populate step must return on the brace that closes
            // it.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // PopulateShapeBlend fills result in place; the reader is on the first key or on
            // EndObject when it is called.
            PopulateShapeBlend(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Handles the single "blend" key with an if rather than a switch; any other key is skipped
        /// through the handler.
        /// </summary>
        private static void PopulateShapeBlend(JsonReader reader, AltText target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        if (propertyName == "blend")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            // A JSON null clears Value; a later duplicate "blend" key overwrites
                            // whatever was stored.
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Value = null;
                            }
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                            {
                                // An object or array under "blend" leaves Value unchanged.
                                handler.SkipUnknownValue("SjsJsonAnonymousType573", propertyName, reader);
                            }
                            else
                            {
                                // A scalar blend such as "darken" is stored as-is after the
                                // escaping converter, and a number is stored as its text form.
                                target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            // Reported under SjsJsonAnonymousType573, the same label the Read
                            // method uses for a non-object value.
                            handler.SkipUnknownProperty("SjsJsonAnonymousType573", propertyName, reader);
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
        /// Reads an object with "r", "g" and "b" keys into a ShapeAnchorSet, where each channel
        /// goes through ReadPercentageValue. A non-object value is reported under
        /// SjsJsonAnonymousType719 and yields null.
        /// </summary>
        private static ShapeAnchorSet ReadRgbColor(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType719", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShapeAnchorSet
            {
            };
            // Depth recorded at the StartObject token, checked again after PopulateRgbColor
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateRgbColor(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps r to TopLeft, g to BottomRight and b to Offset. A missing channel keeps its
        /// default, and a null channel is set to null explicitly.
        /// </summary>
        private static void PopulateRgbColor(JsonReader reader, ShapeAnchorSet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "r":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.TopLeft = null;
                                }
                                else
                                {
                                    // ReadPercentageValue is entered on the value token; null is
                                    // handled here so it only sees non-null values.
                                    target.TopLeft = ReadPercentageValue(reader, handler);
                                }

                                break;
                            case "g":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.BottomRight = null;
                                }
                                else
                                {
                                    // The g channel takes the same path into BottomRight.
                                    target.BottomRight = ReadPercentageValue(reader, handler);
                                }

                                break;
                            case "b":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Offset = null;
                                }
                                else
                                {
                                    // The b channel takes the same path into Offset.
                                    target.Offset = ReadPercentageValue(reader, handler);
                                }

                                break;
                            default:
                                // Keys other than r, g and b are reported under
                                // SjsJsonAnonymousType719.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType719", propertyName, reader);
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
        /// Reads an object with a single "val" key into a ShapeName2, storing it in Name as text. A
        /// non-object value is reported under SjsJsonAnonymousType723 and yields null.
        /// </summary>
        private static ShapeName2 ReadScalarValue(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType723", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShapeName2
            {
            };
            // Depth recorded at the StartObject token, checked again after PopulateScalarValue
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is on the first key or on EndObject when PopulateScalarValue is called.
            PopulateScalarValue(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts only "val"; a scalar is stored as escaped text, so "val": 1.5 becomes a
        /// culture-formatted string rather than a number.
        /// </summary>
        private static void PopulateScalarValue(JsonReader reader, ShapeName2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Name = null;
                            }
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                            {
                                // An object or array under "val" leaves Name untouched.
                                handler.SkipUnknownValue("SjsJsonAnonymousType723", propertyName, reader);
                            }
                            else
                            {
                                // Convert.ToString turns the scalar into text, and the escaping
                                // converter runs on that text before it reaches Name.
                                target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            // Any other key is reported under SjsJsonAnonymousType723.
                            handler.SkipUnknownProperty("SjsJsonAnonymousType723", propertyName, reader);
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
        /// Reads an object with "hue", "sat" and "lum" keys into a ShapeFormatting. A non-object
        /// value is reported under SjsJsonAnonymousType730 and yields null.
        /// </summary>
        private static ShapeFormatting ReadHslColor(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType730", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShapeFormatting
            {
            };
            // Depth recorded at the StartObject token, checked again after PopulateHslColor
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is on the first key or on EndObject when PopulateHslColor is called.
            PopulateHslColor(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// hue goes through ReadIntegerValue into Fill, while sat and lum go through
        /// ReadPercentageValue into Outline and Geometry. The mixed readers mean hue is parsed
        /// differently from the other two keys.
        /// </summary>
        private static void PopulateHslColor(JsonReader reader, ShapeFormatting target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "hue":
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
                                    // Hue uses the integer reader, unlike the two percentage keys
                                    // that follow.
                                    target.Fill = ReadIntegerValue(reader, handler);
                                }

                                break;
                            case "sat":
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
                                    // Saturation is read as a percentage value into Outline.
                                    target.Outline = ReadPercentageValue(reader, handler);
                                }

                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Geometry = null;
                                }
                                else
                                {
                                    // Luminance is read as a percentage value into Geometry.
                                    target.Geometry = ReadPercentageValue(reader, handler);
                                }

                                break;
                            default:
                                // Any key other than hue, sat and lum is reported under
                                // SjsJsonAnonymousType730.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType730", propertyName, reader);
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
        /// Reads an object with "val" and "lastClr" keys into a ShapeHyperlink2, storing both as
        /// text. A non-object value is reported under SjsJsonAnonymousType735 and yields null.
        /// </summary>
        private static ShapeHyperlink2 ReadSystemColor(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType735", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShapeHyperlink2
            {
            };
            // Depth recorded at the StartObject token, checked again after PopulateSystemColor
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is on the first key or on EndObject when PopulateSystemColor is called.
            PopulateSystemColor(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// val goes to Address and lastClr goes to Location, both through the same three-way text
        /// handling. A hex value written as a JSON number, such as 808080, is stored as "808080",
        /// while a string keeps any leading zeros.
        /// </summary>
        private static void PopulateSystemColor(JsonReader reader, ShapeHyperlink2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Address = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // An object or array under "val" leaves Address unchanged.
                                    handler.SkipUnknownValue("SjsJsonAnonymousType735", propertyName, reader);
                                }
                                else
                                {
                                    // The scalar is turned into text and escaped before it is
                                    // stored in Address.
                                    target.Address = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "lastClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Location = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // An object or array under "lastClr" leaves Location
                                    // unchanged.
                                    handler.SkipUnknownValue("SjsJsonAnonymousType735", propertyName, reader);
                                }
                                else
                                {
                                    // lastClr is stored the same way as val, but in Location.
                                    target.Location = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            default:
                                // Any other key is reported under SjsJsonAnonymousType735.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType735", propertyName, reader);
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
        /// Reads an object with a single "val" key into a ShapeText, storing it in Text. A
        /// non-object value is reported under SjsJsonAnonymousType740 and yields null.
        /// </summary>
        private static ShapeText ReadStringValue(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType740", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShapeText
            {
            };
            // Depth recorded at the StartObject token, checked again after PopulateStringValue
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is on the first key or on EndObject when PopulateStringValue is called.
            PopulateStringValue(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Same single-key pattern as PopulateScalarValue, but the target is ShapeText.Text and the
        /// label is SjsJsonAnonymousType740.
        /// </summary>
        private static void PopulateStringValue(JsonReader reader, ShapeText target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                            {
                                // A structured value under "val" leaves Text as it was.
                                handler.SkipUnknownValue("SjsJsonAnonymousType740", propertyName, reader);
                            }
                            else
                            {
                                // A JSON boolean false here would be stored as "False", because
                                // Convert.ToString formats the boxed bool.
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            // Any other key is reported under SjsJsonAnonymousType740.
                            handler.SkipUnknownProperty("SjsJsonAnonymousType740", propertyName, reader);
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
        /// Reads an object with a single "val" key into a ShapeDescription, with the value kept as
        /// text in Description. A non-object value is reported under SjsJsonAnonymousType745 and
        /// yields null.
        /// </summary>
        private static ShapeDescription ReadNumericValue(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType745", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShapeDescription
            {
            };
            // Depth recorded at the StartObject token, checked again after PopulateNumericValue
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is on the first key or on EndObject when PopulateNumericValue is called.
            PopulateNumericValue(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// The value is not parsed as a number: "val": 42 is stored as the string "42", and "val":
        /// "42" gives the same result.
        /// </summary>
        private static void PopulateNumericValue(JsonReader reader, ShapeDescription target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Description = null;
                            }
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                            {
                                // An object or array under "val" leaves Description untouched.
                                handler.SkipUnknownValue("SjsJsonAnonymousType745", propertyName, reader);
                            }
                            else
                            {
                                // Convert.ToString and the escaping converter produce the stored
                                // text, exactly as in the other single-key readers.
                                target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            // Any other key is reported under SjsJsonAnonymousType745.
                            handler.SkipUnknownProperty("SjsJsonAnonymousType745", propertyName, reader);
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
        /// Reads a plot-area fragment whose only recognised key is "area3DChart" into the
        /// LayoutHolder chosen by the alias at the top of the file. A non-object value is reported
        /// under SjsCtPlotAreaPart15 and yields null.
        /// </summary>
        private static LayoutHolder ReadArea3DPlotArea(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPlotAreaPart15", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new LayoutHolder
            {
            };
            // Depth recorded at the StartObject token, checked again after PopulateArea3DPlotArea
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is on the first key or on EndObject when PopulateArea3DPlotArea is
            // called.
            PopulateArea3DPlotArea(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Stores the area3DChart value in Layout. A fragment without that key leaves Layout at its
        /// default rather than failing.
        /// </summary>
        private static void PopulateArea3DPlotArea(JsonReader reader, LayoutHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        if (propertyName == "area3DChart")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == JsonToken.Null)
                            {
                                // A JSON null clears Layout, which is distinct from the key being
                                // absent.
                                target.Layout = null;
                            }
                            else
                            {
                                // ReadArea3dChart is entered on the value token and decides for
                                // itself what shapes it accepts.
                                target.Layout = ReadArea3dChart(reader, handler);
                            }
                        }
                        else
                        {
                            // Other keys are reported under SjsCtPlotAreaPart15, so a plot area
                            // holding several chart kinds keeps only this one here.
                            handler.SkipUnknownProperty("SjsCtPlotAreaPart15", propertyName, reader);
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
        /// Reads a plot-area fragment whose only recognised key is "lineChart" into a TitleHolder2.
        /// A non-object value is reported under SjsCtPlotAreaPart16 and yields null.
        /// </summary>
        private static TitleHolder2 ReadLinePlotArea(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPlotAreaPart16", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new TitleHolder2
            {
            };
            // Depth recorded at the StartObject token, checked again after PopulateLinePlotArea
            // returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is on the first key or on EndObject when PopulateLinePlotArea is called.
            PopulateLinePlotArea(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Stores the lineChart value in Title through ReadLineChartOrArray; any other key is
        /// handed to the handler.
        /// </summary>
        private static void PopulateLinePlotArea(JsonReader reader, TitleHolder2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        if (propertyName == "lineChart")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == JsonToken.Null)
                            {
                                // A JSON null clears Title.
                                target.Title = null;
                            }
                            else
                            {
                                // The value may be an object or an array, since no shape check is
                                // made here; ReadLineChartOrArray receives the reader on whichever
                                // token starts it.
                                target.Title = ReadLineChartOrArray(reader, handler);
                            }
                        }
                        else
                        {
                            // Reported under SjsCtPlotAreaPart16.
                            handler.SkipUnknownProperty("SjsCtPlotAreaPart16", propertyName, reader);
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
        /// Reads a plot-area fragment into a SeriesGroupHolder through PopulateStockChartPlotArea.
        /// A non-object value is reported under SjsCtPlotAreaPart17 and yields null.
        /// </summary>
        private static SeriesGroupHolder ReadPlotAreaGroup(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPlotAreaPart17", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new SeriesGroupHolder
            {
            };
            // Depth recorded at the StartObject token; the stock-chart Populate step must return
            // on the matching EndObject.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The reader is on the first key or on EndObject here, which is the position the
            // do-while below expects.
            PopulateStockChartPlotArea(reader, result, handler);

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Only stockChart is recognised (one stock chart or an array of them, as
        /// ChartJsonWriter.WriteStockChartSelection writes it). Every other key is reported under
        /// SjsCtPlotAreaPart17.
        /// </summary>
        private static void PopulateStockChartPlotArea(JsonReader reader, SeriesGroupHolder target, UnknownValueHandler handler)
        {
            // The current token is handled first because the Read method has already stepped past
            // the opening brace.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propertyName = (string)reader.Value;
                        if (propertyName == "stockChart")
                        {
                            // The value must follow the key; end of input here is reported as
                            // truncation.
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            // The null check is folded into one expression: JSON null stores null,
                            // and any other token, whether an object or an array, is passed to
                            // ReadValueOrArrayPairA with the reader on that token.
                            target.Group = reader.TokenType == JsonToken.Null ? null : ReadValueOrArrayPairA(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtPlotAreaPart17", propertyName, reader);
                        }

                        break;
                    // Returning on this EndObject leaves the reader at the depth ReadPlotAreaGroup
                    // recorded.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // A value where a key should be means a nested reader stopped early, so
                        // reading stops with an exception.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }
    }
}
