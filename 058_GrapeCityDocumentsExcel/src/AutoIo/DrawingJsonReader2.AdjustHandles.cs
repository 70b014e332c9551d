/*
 * Reads small JSON objects for adjust handles, connection sites, color channels and single-value
 * wrappers into drawing model objects, as part of the partial DrawingJsonReader2 class. Each Read
 * method accepts the reader at or before a value. If the value is not an object, it hands it to
 * the UnknownValueHandler and returns null. Otherwise it creates the target object, steps inside,
 * and passes control to a fill routine that walks the properties until the matching closing brace.
 * Fill routines map known property names to fields through ReadIntegerValue, ReadPercentageValue,
 * ReadAdjPoint2d, other Read methods in this file, or string conversion, and send unknown names to
 * SkipUnknownProperty. The JsonReader is the only shared state: each step expects the previous one
 * to leave it on the last token it consumed, and a depth check after every fill confirms that the
 * object closed at the level where it opened.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;

    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Parses one object into a DataLabel, or returns null when the current value is not an
        /// object. The property mapping lives in FillPointAdjust. On a normal return the reader
        /// sits on the object's closing brace, so the caller's next Read moves past the whole
        /// object.
        /// </summary>
        private static DataLabel ReadPointAdjust(JsonReader reader, UnknownValueHandler serializer)
        {
            // A reader that has not been advanced yet reports None, and one Read moves it onto the
            // first token. This lets the same method work at the very start of a stream and in the
            // middle of a document.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // A value that is not an object, such as a bare number, string or array, does not
            // raise an error. It goes to SkipUnknownValue with this type's label and the
            // start-object marker, and the caller gets null instead of a DataLabel.
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new DataLabel();
            // Depth is recorded while the reader is still on StartObject, because the matching
            // EndObject reports that same depth. For example, an object nested one level inside
            // the root opens at depth 1, its properties are at depth 2, and its closing brace is
            // back at depth 1.
            int startDepth = reader.Depth;
            // One Read moves from the opening brace to the first property name. For an empty
            // object {} it moves straight to EndObject, which FillPointAdjust accepts as its first
            // token and returns on at once. Running out of input at this point is reported as a
            // truncated file.
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            FillPointAdjust(reader, c, serializer);

            // If the fill stopped on any token other than the brace paired with the opening one,
            // the reader would no longer be aligned with this object. Returning would then let the
            // parent misread its own properties, so the method throws rather than hand back a
            // partly read object.
            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Walks the properties of an object that the caller has already entered, writing
        /// recognized values into c and leaving other fields at their defaults. It returns while
        /// the reader is on EndObject. If a name appears twice, the later value overwrites the
        /// earlier one.
        /// </summary>
        private static void FillPointAdjust(JsonReader reader, DataLabel c, UnknownValueHandler serializer)
        {
            // A do-while loop is used because the caller has already moved onto the first token
            // inside the object. The Read in the loop condition then steps past the last token of
            // each consumed value to the next property name or to the closing brace.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                        // "ang" carries an integer value that is stored in Text. The Read below
                        // moves from the property name onto its value before the value's token
                        // type is checked.
                        case "ang":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            // An explicit JSON null clears the field. An absent property never
                            // reaches this code, so the field keeps whatever value the new
                            // DataLabel started with.
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Text = null;
                            else {
                                // ReadIntegerValue begins on the value token. Because the loop's
                                // next Read must land just after the value, it has to finish on
                                // that value's last token.
                                c.Text = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        // "pos" holds a nested point object, which ReadAdjPoint2d parses into
                        // Point. As with "ang", a null value clears the field rather than leaving
                        // it unchanged.
                        case "pos":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Point = null;
                            else {
                                c.Point = ReadAdjPoint2d(reader, serializer);
                            }

                            break;
                        default:
                            // An unrecognized key is skipped along with its value, tagged with the
                            // type label and the property name. Extra keys in the input therefore
                            // do not stop the parse.
                            serializer.SkipUnknownProperty("SjsCtConnectionSite",propertyName, reader);
                            break;
                        }
                        break;
                    // Reaching the closing brace ends this object. The method returns without
                    // another Read so that the reader stays on EndObject for the depth check in
                    // ReadPointAdjust.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Any other token where a property name is expected, such as a value or an
                        // array start with no name before it, means the stream is out of step with
                        // the object structure.
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a wrapper object into ShadowHolder2. Its only recognized key is "ahXY", whose
        /// value is parsed by ReadXyAdjustHandle. Entry, null-return and depth rules match
        /// ReadPointAdjust.
        /// </summary>
        private static ShadowHolder2 ReadXyHandleHolder(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                // Non-object input is skipped under this wrapper's own label, and the caller
                // receives null.
                serializer.SkipUnknownValue("SjsJsonAnonymousType677", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new ShadowHolder2();
            // The depth of the opening brace is captured so the check below can confirm that
            // FillXyHandleHolder ended on the matching closing brace.
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // On entry the reader is on the first property name or on EndObject for an empty
            // wrapper.
            FillXyHandleHolder(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// With a single recognized key, an if statement replaces the switch used elsewhere. Every
        /// other key, in any order or number, goes to SkipUnknownProperty.
        /// </summary>
        private static void FillXyHandleHolder(JsonReader reader, ShadowHolder2 c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // The == comparison on strings is ordinal and case-sensitive, so a key
                        // spelled "AhXY" is treated as unknown and skipped.
                        if (propertyName == "ahXY")
                        {
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Shadow = null;
                            else {
                                // ReadXyAdjustHandle returns null after skipping any value that is
                                // not an object. A property such as "ahXY": 5 therefore leaves
                                // Shadow null instead of throwing.
                                c.Shadow = ReadXyAdjustHandle(reader, serializer);
                            }

                        }
                        else
                        {
                            serializer.SkipUnknownProperty("SjsJsonAnonymousType677",propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a wrapper object into GlowHolder. Its only recognized key is "ahPolar", whose
        /// value is parsed by ReadPolarAdjustHandle. Other behavior matches ReadXyHandleHolder.
        /// </summary>
        private static GlowHolder ReadPolarHandleHolder(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                // Non-object input is skipped under this wrapper's label, and the caller gets
                // null.
                serializer.SkipUnknownValue("SjsJsonAnonymousType679", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new GlowHolder();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // The reader arrives positioned inside the object, and FillPolarHandleHolder must stop
            // on its closing brace for the depth comparison below to pass.
            FillPolarHandleHolder(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Fills Glow from "ahPolar" and skips everything else. The loop exits on the first
        /// EndObject at this level, because nested objects are consumed entirely by the element
        /// reader.
        /// </summary>
        private static void FillPolarHandleHolder(JsonReader reader, GlowHolder c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // The key is matched exactly and case-sensitively, like "ahXY" in the XY
                        // holder.
                        if (propertyName == "ahPolar")
                        {
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Glow = null;
                            else {
                                // A non-object value under "ahPolar" is skipped inside
                                // ReadPolarAdjustHandle and leaves Glow null.
                                c.Glow = ReadPolarAdjustHandle(reader, serializer);
                            }

                        }
                        else
                        {
                            serializer.SkipUnknownProperty("SjsJsonAnonymousType679",propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object that can hold both kinds of handle into one EffectWrapper: "ahXY" goes
        /// to Shadow and "ahPolar" goes to Glow. It uses the same element readers as the two
        /// single-key holders above.
        /// </summary>
        private static EffectWrapper ReadAdjustHandleList(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                // Non-object input is skipped under this list's label, and the caller gets null.
                serializer.SkipUnknownValue("SjsCtAdjustHandleList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new EffectWrapper();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // FillAdjustHandleList consumes the properties and must stop on the closing brace,
            // whose depth equals the one captured above.
            FillAdjustHandleList(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// The two keys are independent and their order does not matter. For example,
        /// {"ahPolar":{...},"ahXY":{...}} fills both Glow and Shadow, while an object with only
        /// "ahXY" leaves Glow at its default.
        /// </summary>
        private static void FillAdjustHandleList(JsonReader reader, EffectWrapper c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                        // An XY handle is parsed into Shadow, the same target field that
                        // ShadowHolder2 uses.
                        case "ahXY":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Shadow = null;
                            else {
                                c.Shadow = ReadXyAdjustHandle(reader, serializer);
                            }

                            break;
                        // A polar handle is parsed into Glow, matching the field GlowHolder uses.
                        case "ahPolar":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Glow = null;
                            else {
                                c.Glow = ReadPolarAdjustHandle(reader, serializer);
                            }

                            break;
                        default:
                            // Unknown keys are skipped under the list's label, so extra handle
                            // kinds in the input are ignored.
                            serializer.SkipUnknownProperty("SjsCtAdjustHandleList",propertyName, reader);
                            break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Parses a polar adjust handle object into GlowData. Non-object input yields null after it
        /// is skipped.
        /// </summary>
        private static GlowData ReadPolarAdjustHandle(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsCtPolarAdjustHandle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // The new GlowData keeps default values for any key that is missing from the input.
            var c = new GlowData();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // The reader is handed over positioned inside the object, and FillPolarAdjustHandle
            // must stop on the matching EndObject.
            FillPolarAdjustHandle(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Maps the keys to fields as follows: gdRefR to Name and gdRefAng to Style as strings;
        /// minR to Color, maxR to Size, minAng to Fill and maxAng to Opacity as integers; and pos
        /// to Anchor as a point. Unknown keys are skipped.
        /// </summary>
        private static void FillPolarAdjustHandle(JsonReader reader, GlowData c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                        // String-typed keys follow three rules. Null clears the field. An object
                        // or array is skipped with the property name and leaves the field
                        // unchanged. Any other scalar is converted to text.
                        case "gdRefR":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Name = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsCtPolarAdjustHandle", propertyName, reader);
                            else {
                                // A scalar is turned into text with Convert.ToString on the parsed
                                // value. For example, a JSON integer 12 becomes "12" and true
                                // becomes "True" before conversion.
                                var s = Convert.ToString(reader.Value);
                                // The text then passes through the shared ValueConverter instance
                                // parameterized with XmlEntityEscaper, and the result is stored in
                                // Name.
                                c.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                            break;
                        case "minR":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Color = null;
                            else {
                                // minR is read by ReadIntegerValue into Color, and that reader
                                // must end on the value token for the loop to continue correctly.
                                c.Color = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        case "maxR":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Size = null;
                            else {
                                // maxR is stored in Size, using the same integer path as minR.
                                c.Size = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        // gdRefAng follows the same string rules as gdRefR but writes to Style.
                        case "gdRefAng":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Style = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsCtPolarAdjustHandle", propertyName, reader);
                            else {
                                // The scalar is converted and run through the same ValueConverter
                                // as Name before being stored in Style.
                                var s = Convert.ToString(reader.Value);
                                c.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                            break;
                        case "minAng":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Fill = null;
                            else {
                                // minAng is stored in Fill and maxAng, below, in Opacity; both use
                                // the integer reader.
                                c.Fill = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        case "maxAng":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Opacity = null;
                            else {
                                c.Opacity = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        // pos is parsed by ReadAdjPoint2d into Anchor, and an explicit null clears
                        // Anchor.
                        case "pos":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Anchor = null;
                            else {
                                c.Anchor = ReadAdjPoint2d(reader, serializer);
                            }

                            break;
                        default:
                            // Unknown keys are skipped under the polar handle's label.
                            serializer.SkipUnknownProperty("SjsCtPolarAdjustHandle",propertyName, reader);
                            break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Parses an XY adjust handle object into ShadowData. ReadXyHandleHolder and
        /// ReadAdjustHandleList both call it, and it returns null for any value that is not an
        /// object.
        /// </summary>
        private static ShadowData ReadXyAdjustHandle(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                // The skip is tagged with this type's label and the start-object marker, the same
                // pattern as every other reader here.
                serializer.SkipUnknownValue("SjsCtXyadjustHandle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new ShadowData();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // On entry the reader is inside the object. FillXyAdjustHandle must leave it on the
            // closing brace that pairs with the one at startDepth.
            FillXyAdjustHandle(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Uses the same field layout as the polar handle: gdRefX to Name and gdRefY to Style as
        /// strings; minX to Color, maxX to Size, minY to Fill and maxY to Opacity as integers; and
        /// pos to Anchor.
        /// </summary>
        private static void FillXyAdjustHandle(JsonReader reader, ShadowData c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                        // Null clears Name. A nested object or array is skipped and leaves Name
                        // unchanged, and any other scalar is stringified and converted.
                        case "gdRefX":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Name = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsCtXyadjustHandle", propertyName, reader);
                            else {
                                // Convert.ToString turns numeric or boolean scalars into text, so
                                // a value of 3 is stored as "3" after conversion.
                                var s = Convert.ToString(reader.Value);
                                c.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                            break;
                        case "minX":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Color = null;
                            else {
                                // minX is stored in Color and maxX, below, in Size, both through
                                // ReadIntegerValue.
                                c.Color = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        case "maxX":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Size = null;
                            else {
                                c.Size = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        // gdRefY uses the string path and writes to Style.
                        case "gdRefY":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Style = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsCtXyadjustHandle", propertyName, reader);
                            else {
                                var s = Convert.ToString(reader.Value);
                                c.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                            break;
                        case "minY":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Fill = null;
                            else {
                                // minY is stored in Fill and maxY in Opacity, mirroring minAng and
                                // maxAng in the polar handle.
                                c.Fill = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        case "maxY":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Opacity = null;
                            else {
                                c.Opacity = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        case "pos":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Anchor = null;
                            else {
                                // pos is parsed into Anchor by the same point reader the polar
                                // handle uses.
                                c.Anchor = ReadAdjPoint2d(reader, serializer);
                            }

                            break;
                        default:
                            // Unknown keys are skipped under the XY handle's label.
                            serializer.SkipUnknownProperty("SjsCtXyadjustHandle",propertyName, reader);
                            break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object whose only recognized key, "blend", holds a string, and returns it as an
        /// AltText with that string in Value. Non-object input yields null.
        /// </summary>
        private static AltText ReadBlendEffect3(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsJsonAnonymousType573", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // Value stays at its default when "blend" is absent.
            var c = new AltText();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // FillBlendEffect consumes the properties and must stop on the closing brace for the
            // depth check.
            FillBlendEffect(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// A single-key fill: "blend" is stored in Value through the string path, and any other key
        /// is skipped.
        /// </summary>
        private static void FillBlendEffect(JsonReader reader, AltText c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "blend")
                        {
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            // Null clears Value. A nested object or array is skipped with the
                            // property name, and any other scalar is converted.
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Value = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsJsonAnonymousType573", propertyName, reader);
                            else {
                                // A scalar such as 7 becomes "7" and is then passed through the
                                // ValueConverter before being assigned to Value.
                                var s = Convert.ToString(reader.Value);
                                c.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                        }
                        else
                        {
                            // Every key other than "blend" is skipped under this object's label.
                            serializer.SkipUnknownProperty("SjsJsonAnonymousType573",propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object with "r", "g" and "b" keys into a ShapeAnchorSet, parsing each key with
        /// ReadPercentageValue. Non-object input yields null.
        /// </summary>
        private static ShapeAnchorSet ReadRgbChannels(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsJsonAnonymousType719", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // Keys missing from the input leave the matching fields at the defaults of the new
            // ShapeAnchorSet.
            var c = new ShapeAnchorSet();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // FillRgbChannels must leave the reader on the matching EndObject so that the depth
            // comparison below passes.
            FillRgbChannels(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Maps r to TopLeft, g to BottomRight and b to Offset. Each value is parsed independently,
        /// so any subset of the keys, in any order, is accepted.
        /// </summary>
        private static void FillRgbChannels(JsonReader reader, ShapeAnchorSet c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                        case "r":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.TopLeft = null;
                            else {
                                // ReadPercentageValue starts on the value token and must finish on
                                // its last token before the loop's Read.
                                c.TopLeft = ReadPercentageValue(reader, serializer);
                            }

                            break;
                        case "g":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.BottomRight = null;
                            else {
                                // g is stored in BottomRight, and an explicit null clears it.
                                c.BottomRight = ReadPercentageValue(reader, serializer);
                            }

                            break;
                        case "b":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Offset = null;
                            else {
                                // b is stored in Offset, through the same percentage path as r and
                                // g.
                                c.Offset = ReadPercentageValue(reader, serializer);
                            }

                            break;
                        default:
                            // Unknown keys are skipped under this object's label.
                            serializer.SkipUnknownProperty("SjsJsonAnonymousType719",propertyName, reader);
                            break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a {"val": ...} object into ShapeName2, storing the string in Name. Non-object
        /// input yields null.
        /// </summary>
        private static ShapeName2 ReadSingleValue(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsJsonAnonymousType723", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new ShapeName2();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // FillSingleValue consumes the properties and must end on the closing brace.
            FillSingleValue(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// The only recognized key is "val", which goes to Name through the string path. All other
        /// keys are skipped.
        /// </summary>
        private static void FillSingleValue(JsonReader reader, ShapeName2 c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            // Null clears Name. A nested object or array is skipped and leaves
                            // Name unchanged, and any other scalar is stringified.
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Name = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsJsonAnonymousType723", propertyName, reader);
                            else {
                                // For example, a numeric val of 42 is stored as "42" after it
                                // passes through the ValueConverter.
                                var s = Convert.ToString(reader.Value);
                                c.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                        }
                        else
                        {
                            serializer.SkipUnknownProperty("SjsJsonAnonymousType723",propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object with "hue", "sat" and "lum" keys into ShapeFormatting. Non-object input
        /// yields null.
        /// </summary>
        private static ShapeFormatting ReadHslColor(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsJsonAnonymousType730", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new ShapeFormatting();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // FillHslColor must stop on the matching closing brace for the depth check.
            FillHslColor(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Maps hue to Fill through ReadIntegerValue, and sat to Outline and lum to Geometry
        /// through ReadPercentageValue. The keys are therefore not parsed interchangeably.
        /// </summary>
        private static void FillHslColor(JsonReader reader, ShapeFormatting c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                        case "hue":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Fill = null;
                            else {
                                // hue goes through the integer reader, unlike sat and lum below.
                                c.Fill = ReadIntegerValue(reader, serializer);
                            }

                            break;
                        case "sat":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Outline = null;
                            else {
                                // sat is parsed as a percentage into Outline, and an explicit null
                                // clears it.
                                c.Outline = ReadPercentageValue(reader, serializer);
                            }

                            break;
                        case "lum":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

                            if (reader.TokenType ==  JsonToken.Null)
                                c.Geometry = null;
                            else {
                                // lum is parsed as a percentage into Geometry.
                                c.Geometry = ReadPercentageValue(reader, serializer);
                            }

                            break;
                        default:
                            // Unknown keys are skipped under this object's label.
                            serializer.SkipUnknownProperty("SjsJsonAnonymousType730",propertyName, reader);
                            break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object with "val" and "lastClr" string keys into ShapeHyperlink2, storing them
        /// in Address and Location. Non-object input yields null.
        /// </summary>
        private static ShapeHyperlink2 ReadSchemeColor(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsJsonAnonymousType735", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new ShapeHyperlink2();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // FillSchemeColor must end on the closing brace paired with the one at startDepth.
            FillSchemeColor(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Both keys use the string path and are independent. For example, {"lastClr":"x"} sets
        /// only Location and leaves Address at its default.
        /// </summary>
        private static void FillSchemeColor(JsonReader reader, ShapeHyperlink2 c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                        case "val":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            // Null clears Address. A nested object or array is skipped with the
                            // property name, and any other scalar is converted.
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Address = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsJsonAnonymousType735", propertyName, reader);
                            else {
                                // The scalar is stringified and passed through the ValueConverter
                                // before being assigned to Address.
                                var s = Convert.ToString(reader.Value);
                                c.Address = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                            break;
                        case "lastClr":
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            // lastClr follows the same three rules but writes to Location.
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Location = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsJsonAnonymousType735", propertyName, reader);
                            else {
                                var s = Convert.ToString(reader.Value);
                                c.Location = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                            break;
                        default:
                            // Unknown keys are skipped under this object's label.
                            serializer.SkipUnknownProperty("SjsJsonAnonymousType735",propertyName, reader);
                            break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a {"val": ...} object into ShapeText, storing the string in Text. Non-object input
        /// yields null.
        /// </summary>
        private static ShapeText ReadValueHolder(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsJsonAnonymousType740", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new ShapeText();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // FillValueHolder must leave the reader on the matching EndObject.
            FillValueHolder(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// The only recognized key is "val", stored in Text through the string path. Any other key
        /// is skipped.
        /// </summary>
        private static void FillValueHolder(JsonReader reader, ShapeText c, UnknownValueHandler serializer)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            if (!reader.Read()) {
                                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }
                            // Null clears Text. An object or array value is skipped and leaves
                            // Text unchanged, and any other scalar is converted.
                            if (reader.TokenType ==  JsonToken.Null)
                                c.Text = null;
                            else if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                serializer.SkipUnknownValue("SjsJsonAnonymousType740", propertyName, reader);
                            else {
                                // A boolean value true becomes "True" through Convert.ToString
                                // before it passes through the ValueConverter.
                                var s = Convert.ToString(reader.Value);
                                c.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(s);
                            }

                        }
                        else
                        {
                            // Every key other than "val" is skipped under this object's label.
                            serializer.SkipUnknownProperty("SjsJsonAnonymousType740",propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object into ShapeDescription, using the same entry steps as the other readers.
        /// Non-object input is skipped and yields null.
        /// </summary>
        private static ShapeDescription ReadEffectValue(JsonReader reader, UnknownValueHandler serializer)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue("SjsJsonAnonymousType745", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var c = new ShapeDescription();
            int startDepth = reader.Depth;
            if (!reader.Read()) {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated."); }

            // PopulateTextValueElement receives the reader already inside the object. It must stop
            // on the closing brace, because the depth check below depends on that position.
            PopulateTextValueElement(reader, c, serializer);

            if (reader.Depth !=  startDepth)
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }
    }
}
