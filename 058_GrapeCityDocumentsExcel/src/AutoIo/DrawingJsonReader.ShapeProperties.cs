/*
 * Maps JSON objects describing drawing shapes and text runs onto drawing model objects, one reader
 * per JSON object kind, all driven by a Newtonsoft JsonReader that is walked forward only. Each
 * object kind has a Read method that checks for an opening brace, records the depth, steps inside
 * and hands off to a Populate method; Populate loops over property tokens until the closing brace
 * and routes each known name to a field of the target. Nested values are read by calling further
 * Read methods, so a shape's scene object pulls in camera, light rig and sphere coordinate readers
 * in turn. Unknown names and wrongly shaped values go to the shared UnknownValueHandler, and
 * structural problems become exceptions created by that handler.
 */
namespace GrapeCity.Documents.Excel.AutoIo {
    using System;
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

        internal partial class DrawingJsonReader {
            #region TextRunProperties

            /// <summary>
            /// Fills an existing target from the properties of one JSON object, with the reader
            /// already positioned on the first token inside the braces (a property name, or the
            /// closing brace for an empty object). It returns with the reader on that closing
            /// brace, which is what lets the caller's own loop step past this object with a single
            /// Read. Properties may arrive in any order; a name given twice keeps its last value,
            /// and a name never given leaves the target's field as the constructor set it.
            /// </summary>
            private static void PopulateTextRunProperties(JsonReader reader, ShapeProperties5 target, UnknownValueHandler handler) {
                // A do-while rather than a while because the current token was already read by the
                // caller; the trailing reader.Read() advances to the next property only after the
                // current one is handled. If the input runs out, Read returns false and the loop
                // ends quietly without reaching the EndObject case.
                do {
                    // Inside an object only two tokens are legal at this point: a property name or
                    // the closing brace. Anything else means some value reader left the reader in
                    // the wrong place.
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName: {
                            // For a PropertyName token Json.NET stores the name itself in Value,
                            // so the cast yields the key text, e.g. "sz".
                            var propertyName = (string)reader.Value;
                            switch (propertyName) {
                                // Every case first moves from the name to its value. The
                                // string-valued cases (lang, altLang, b, i, u, strike) then share
                                // one rule set: explicit null clears the field, an array or object
                                // is passed to the handler as an unexpected value, and any other
                                // scalar is turned into text and stored.
                                case "lang": {
                                    // Read returning false means the input ended right after a
                                    // property name, before its value, which can only happen with
                                    // cut-off input, hence the truncation error.
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    // An explicit JSON null resets the field to null, overwriting
                                    // any value set by an earlier duplicate of the same key.
                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Name = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    } else {
                                        // Convert.ToString formats whatever CLR value the token
                                        // carries, so a string "en-US" stays "en-US", an integer
                                        // 12 becomes "12" and a boolean true becomes "True"; the
                                        // result then goes through the escaper-parameterized
                                        // converter before being stored in Name.
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // altLang follows the same string rules as lang and lands in
                                // Label.
                                case "altLang": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Label = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    } else {
                                        target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // sz lands in Geometry through ReadIntegerValue. Unlike the string
                                // cases there is no array/object guard here; everything except
                                // null is left to that reader to accept or reject.
                                case "sz": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Geometry = null;
                                    } else {
                                        // ReadIntegerValue is entered with the reader on the value
                                        // token and must leave it on the value's last token,
                                        // because the loop's own Read moves on to the next key.
                                        target.Geometry = ReadIntegerValue(reader, handler);
                                    }
                                    break;
                                }

                                // b is treated as a string, not a boolean: true arrives as "True"
                                // and false as "False" via Convert.ToString, and the text is
                                // stored in Description.
                                case "b": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Description = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    } else {
                                        target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // i follows the same string rules and is stored in Title.
                                case "i": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Title = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    } else {
                                        target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // u follows the same string rules and is stored in Subtitle.
                                case "u": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Subtitle = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    } else {
                                        target.Subtitle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // strike follows the same string rules and is stored in Caption.
                                case "strike": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Caption = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    } else {
                                        target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // baseline is routed to ReadPercentageValue and stored in Border;
                                // null clears it.
                                case "baseline": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Border = null;
                                    } else {
                                        target.Border = ReadPercentageValue(reader, handler);
                                    }
                                    break;
                                }

                                // ln is delegated to DrawingJsonReader2.ReadLineProperties and the
                                // result is stored in Font. The shape properties reader below
                                // sends its own ln key through the same method.
                                case "ln": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Font = null;
                                    } else {
                                        target.Font = DrawingJsonReader2.ReadLineProperties(reader, handler);
                                    }
                                    break;
                                }

                                // latin, ea, cs and sym all use ReadTextFont but each fills a
                                // different field (Top, Left, Width, Height), so a run may carry
                                // up to four independent font objects.
                                case "latin": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Top = null;
                                    } else {
                                        target.Top = ReadTextFont(reader, handler);
                                    }
                                    break;
                                }

                                // ea goes through the same font reader and is stored in Left.
                                case "ea": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Left = null;
                                    } else {
                                        target.Left = ReadTextFont(reader, handler);
                                    }
                                    break;
                                }

                                // cs goes through the same font reader and is stored in Width.
                                case "cs": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Width = null;
                                    } else {
                                        target.Width = ReadTextFont(reader, handler);
                                    }
                                    break;
                                }

                                // sym goes through the same font reader and is stored in Height.
                                case "sym": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Height = null;
                                    } else {
                                        target.Height = ReadTextFont(reader, handler);
                                    }
                                    break;
                                }

                                // rtl uses DrawingJsonReader2.ReadBooleanElement and stores the
                                // result in Margin; null clears it.
                                case "rtl": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Margin = null;
                                    } else {
                                        target.Margin = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                    }
                                    break;
                                }

                                // Any key not listed above is passed to the handler with this
                                // object's type label, leaving it to that handler to consume or
                                // report the value so that the next token is again a key or the
                                // closing brace.
                                default: {
                                    handler.SkipUnknownProperty("SjsJsonAnonymousType174", propertyName, reader);
                                    break;
                                }
                            }

                            // Leaves the token switch; control falls to the loop condition, whose
                            // Read steps to the next key.
                            break;
                        }

                        // Returning here, instead of reading on, leaves the reader on this
                        // object's closing brace, where the caller's depth check expects it.
                        case JsonToken.EndObject: {
                            return;
                        }

                        // Reached when a value reader or the skip handler did not consume its
                        // value completely, for example leaving the reader on a bare number where
                        // a key should be; failing here stops later keys from being misread.
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region ShapeProperties

            /// <summary>
            /// Reads one shape-properties object and returns a new SheetElement, or null when the
            /// current value is not an object. The caller must have the reader on the value token,
            /// or on nothing at all for a fresh reader. On success the reader is left on the
            /// object's closing brace.
            /// </summary>
            private static SheetElement ReadShapeProperties2(JsonReader reader, UnknownValueHandler handler)
            {
                // A reader that has not read yet reports None; one Read moves it onto the first
                // token. Its result is not checked: if it fails the token stays None and the
                // object check below sends the value to the handler.
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                // A non-object value, for example the number 5 where an object belongs, goes to
                // the handler with the start-object marker and null is returned, so the calling
                // field ends up null just as for an explicit JSON null.
                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsJsonAnonymousType224", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                // The result is created before any property is read, so a partially filled object
                // exists only if an exception escapes.
                var result = new SheetElement();
                // Json.NET gives an object's opening and closing brace the same Depth; that value
                // is kept here to verify afterwards that parsing finished on this object's own
                // closing brace.
                int depth = reader.Depth;
                // Steps from the opening brace to the first key, or straight to the closing brace
                // for an empty object; no token at all here means cut-off input.
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                // Populate consumes keys until it reaches the closing brace of this object and
                // leaves the reader there.
                PopulateShapeProperties(reader, result, handler);
                // Trace for {"bwMode":"x"} at the root: the opening brace has depth 0, bwMode and
                // "x" have depth 1, and the closing brace is back at depth 0, so the check passes.
                // If the loop stopped anywhere else, such as inside a nested object, the depths
                // differ and an exception is raised.
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                // The reader still sits on the closing brace, so the caller's next Read moves past
                // this whole object.
                return result;
            }

            /// <summary>
            /// Same loop contract as the text-run populator: entered on the first inner token,
            /// returns on the closing brace, last duplicate wins, unknown keys go to the handler.
            /// </summary>
            private static void PopulateShapeProperties(JsonReader reader, SheetElement target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            switch (propertyName) {
                                // bwMode follows the scalar string rules: null clears Name, arrays
                                // and objects go to the handler, anything else is converted to
                                // text.
                                case "bwMode": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Name = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType224", propertyName, reader);
                                    } else {
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // xfrm is read by ReadTransform2d into Layout.
                                case "xfrm": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Layout = null;
                                    } else {
                                        target.Layout = ReadTransform2d(reader, handler);
                                    }
                                    break;
                                }

                                // ln uses the same DrawingJsonReader2.ReadLineProperties as the
                                // text-run ln, but here the result is stored in Fill.
                                case "ln": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Fill = null;
                                    } else {
                                        target.Fill = DrawingJsonReader2.ReadLineProperties(reader, handler);
                                    }
                                    break;
                                }

                                // scene3d starts a nested chain: ReadScene3d reads camera, light
                                // rig, backdrop and extensions, and the camera and light rig in
                                // turn read sphere coordinates; the finished object is stored in
                                // Legend.
                                case "scene3d": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Legend = null;
                                    } else {
                                        target.Legend = ReadScene3d(reader, handler);
                                    }
                                    break;
                                }

                                // sp3d is read by ReadShape3d and stored in Axis.
                                case "sp3d": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Axis = null;
                                    } else {
                                        target.Axis = ReadShape3d(reader, handler);
                                    }
                                    break;
                                }

                                // extLst is read by ReadOfficeArtExtensionList and stored in Plot.
                                case "extLst": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Plot = null;
                                    } else {
                                        target.Plot = ReadOfficeArtExtensionList(reader, handler);
                                    }
                                    break;
                                }

                                // Unrecognised keys are passed to the handler with this object's
                                // own type label so they are reported against the shape properties
                                // type.
                                default: {
                                    handler.SkipUnknownProperty("SjsJsonAnonymousType224", propertyName, reader);
                                    break;
                                }
                            }

                            // Ends the key handling; the loop's Read then moves to the next key.
                            break;
                        }

                        // Stop on this object's closing brace without consuming it.
                        case JsonToken.EndObject: {
                            return;
                        }

                        default:
                            // Any token other than a key or closing brace means the stream is out
                            // of step.
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region CT_Camera

            /// <summary>
            /// Reads one camera object into a new StrokeStyle, using the same entry steps as the
            /// other readers: advance a fresh reader, reject non-objects with null, record depth,
            /// step inside, populate, verify depth.
            /// </summary>
            private static StrokeStyle ReadCamera3d(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                // A non-object camera value is handed to the handler and yields null, which the
                // scene reader stores in Outline.
                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsCtCamera", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new StrokeStyle();
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                // Camera keys handled by the populator are prst, fov, zoom and rot.
                PopulateCamera3d(reader, result, handler);
                // Confirms that the reader stopped on the camera's own closing brace and not on a
                // brace inside the rot object.
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            /// <summary>
            /// Fills a StrokeStyle from camera keys under the same loop rules as the other
            /// populators.
            /// </summary>
            private static void PopulateCamera3d(JsonReader reader, StrokeStyle target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            switch (propertyName) {
                                // prst uses the scalar string rules and is stored in Name.
                                case "prst": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Name = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsCtCamera", propertyName, reader);
                                    } else {
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // fov goes through ReadIntegerValue into Brush; null clears it.
                                case "fov": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Brush = null;
                                    } else {
                                        target.Brush = ReadIntegerValue(reader, handler);
                                    }
                                    break;
                                }

                                // zoom goes through ReadPercentageValue into Pen; null clears it.
                                case "zoom": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Pen = null;
                                    } else {
                                        target.Pen = ReadPercentageValue(reader, handler);
                                    }
                                    break;
                                }

                                // rot is a nested object read by ReadSphereCoords and stored in
                                // Effects; the light rig reader below stores its own rot the same
                                // way.
                                case "rot": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Effects = null;
                                    } else {
                                        target.Effects = ReadSphereCoords(reader, handler);
                                    }
                                    break;
                                }

                                // Unknown camera keys are sent to the handler under the camera
                                // type label.
                                default: {
                                    handler.SkipUnknownProperty("SjsCtCamera", propertyName, reader);
                                    break;
                                }
                            }

                            break;
                        }

                        // Leaves the reader on the camera's closing brace for the depth check in
                        // ReadCamera3d.
                        case JsonToken.EndObject: {
                            return;
                        }

                        // Any other token means the reader lost its place inside the camera
                        // object.
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region CustomGeometryChoice

            /// <summary>
            /// Reads a wrapper object whose only recognised key is custGeom and returns a
            /// SettingsHolder, or null for a non-object value. The wrapper adds one nesting level,
            /// so the geometry itself sits one depth deeper than the wrapper's braces.
            /// </summary>
            private static SettingsHolder ReadCustomGeometryChoice(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                // Non-object values are handed to the handler with the start-object marker and
                // null is returned.
                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsJsonAnonymousType614", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new SettingsHolder();
                // Depth of the wrapper's braces, compared after population to confirm the inner
                // geometry reader left the reader where it should.
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                // After this call the reader must sit on the wrapper's closing brace.
                PopulateCustomGeometryChoice(reader, result, handler);
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            /// <summary>
            /// A single known key, so an if/else replaces the switch used elsewhere; the token
            /// rules and loop shape are the same.
            /// </summary>
            private static void PopulateCustomGeometryChoice(JsonReader reader, SettingsHolder target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            // Only custGeom fills Settings; a second custGeom key replaces the
                            // first.
                            if (propertyName == "custGeom") {
                                if (!reader.Read()) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null) {
                                    // An explicit null clears Settings rather than skipping it.
                                    target.Settings = null;
                                } else {
                                    // ReadCustomGeometry consumes the whole nested value and
                                    // leaves the reader on its last token.
                                    target.Settings = ReadCustomGeometry(reader, handler);
                                }
                            } else {
                                // Any other key in the wrapper is reported to the handler under
                                // the wrapper's type label.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType614", propertyName, reader);
                            }

                            break;
                        }

                        // Closing brace of the wrapper ends population.
                        case JsonToken.EndObject: {
                            return;
                        }

                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region PresetGeometryChoice

            /// <summary>
            /// Reads a wrapper object whose only recognised key is prstGeom and returns an
            /// OptionsHolder, or null for a non-object value, using the same entry and depth steps
            /// as the other readers.
            /// </summary>
            private static OptionsHolder ReadPresetGeometryChoice(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsJsonAnonymousType616", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new OptionsHolder();
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                PopulatePresetGeometryChoice(reader, result, handler);
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            private static void PopulatePresetGeometryChoice(JsonReader reader, OptionsHolder target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            // prstGeom is read by ReadPresetGeometry2d into Options; null clears
                            // it and any other key goes to the handler.
                            if (propertyName == "prstGeom") {
                                if (!reader.Read()) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null) {
                                    target.Options = null;
                                } else {
                                    target.Options = ReadPresetGeometry2d(reader, handler);
                                }
                            } else {
                                // Unknown keys are reported under this wrapper's type label.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType616", propertyName, reader);
                            }

                            break;
                        }

                        // Stops on the wrapper's closing brace.
                        case JsonToken.EndObject: {
                            return;
                        }

                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region EffectListChoice

            /// <summary>
            /// Reads a wrapper object whose only recognised key is effectLst and returns a
            /// FormattingHolder, or null when the value is not an object.
            /// </summary>
            private static FormattingHolder ReadEffectListChoice(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsJsonAnonymousType453", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new FormattingHolder();
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                PopulateEffectListChoice(reader, result, handler);
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            private static void PopulateEffectListChoice(JsonReader reader, FormattingHolder target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            // effectLst is read by ReadEffectList into Formatting; an explicit
                            // null clears Formatting.
                            if (propertyName == "effectLst") {
                                if (!reader.Read()) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null) {
                                    target.Formatting = null;
                                } else {
                                    target.Formatting = ReadEffectList(reader, handler);
                                }
                            } else {
                                // Unknown keys are reported under this wrapper's type label.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType453", propertyName, reader);
                            }

                            break;
                        }

                        // Stops on the wrapper's closing brace.
                        case JsonToken.EndObject: {
                            return;
                        }

                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region EffectDagChoice

            /// <summary>
            /// Reads a wrapper object whose only recognised key is effectDag and returns a
            /// GeometryHolder, or null when the value is not an object.
            /// </summary>
            private static GeometryHolder ReadEffectDagChoice(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsJsonAnonymousType455", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new GeometryHolder();
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                PopulateEffectDagChoice(reader, result, handler);
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            private static void PopulateEffectDagChoice(JsonReader reader, GeometryHolder target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            // effectDag is read by ReadEffectContainerChoice into Geometry; an
                            // explicit null clears Geometry.
                            if (propertyName == "effectDag") {
                                if (!reader.Read()) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == JsonToken.Null) {
                                    target.Geometry = null;
                                } else {
                                    target.Geometry = ReadEffectContainerChoice(reader, handler);
                                }
                            } else {
                                // Unknown keys are reported under this wrapper's type label.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType455", propertyName, reader);
                            }

                            break;
                        }

                        // Stops on the wrapper's closing brace.
                        case JsonToken.EndObject: {
                            return;
                        }

                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region LightRigProperties

            /// <summary>
            /// Reads one light rig object into a new TextStyle4, or returns null after handing a
            /// non-object value to the handler; the scene reader stores the result in TextStyle.
            /// </summary>
            private static TextStyle4 ReadLightRig(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsCtLightRig", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new TextStyle4();
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                // The populator handles rig, dir and rot and returns on the light rig's closing
                // brace.
                PopulateLightRig(reader, result, handler);
                // Catches a nested rot reader that stopped on its own inner brace instead of
                // consuming through it.
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            /// <summary>
            /// Fills a TextStyle4 from light rig keys under the same loop rules as the other
            /// populators.
            /// </summary>
            private static void PopulateLightRig(JsonReader reader, TextStyle4 target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            switch (propertyName) {
                                // rig uses the scalar string rules and is stored in Text.
                                case "rig": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Text = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsCtLightRig", propertyName, reader);
                                    } else {
                                        target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // dir uses the scalar string rules and is stored in Font; a number
                                // such as 3 would be kept as the text "3".
                                case "dir": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Font = null;
                                    } else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject) {
                                        handler.SkipUnknownValue("SjsCtLightRig", propertyName, reader);
                                    } else {
                                        target.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                }

                                // rot is read by the same sphere coordinate reader as the camera's
                                // rot and stored in Effects.
                                case "rot": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Effects = null;
                                    } else {
                                        target.Effects = ReadSphereCoords(reader, handler);
                                    }
                                    break;
                                }

                                // Unknown light rig keys are reported under the light rig type
                                // label.
                                default: {
                                    handler.SkipUnknownProperty("SjsCtLightRig", propertyName, reader);
                                    break;
                                }
                            }

                            break;
                        }

                        // Leaves the reader on the light rig's closing brace.
                        case JsonToken.EndObject: {
                            return;
                        }

                        // Any other token means the reader lost its place inside the light rig.
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region CT_Scene3D

            /// <summary>
            /// Reads one scene object into a new ElementFormat, or null for a non-object value.
            /// This is the top of the scene chain reached from the shape's scene3d key.
            /// </summary>
            private static ElementFormat ReadScene3d(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsCtScene3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new ElementFormat();
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                // The populator may descend two further levels (camera, then rot), yet it must end
                // on this scene object's own closing brace.
                PopulateScene3d(reader, result, handler);
                // For a scene at depth 1 holding a camera at depth 2 and its rot at depth 3, the
                // final token must be back at depth 1; stopping on the camera's or rot's brace
                // would fail here.
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            /// <summary>
            /// Fills an ElementFormat from scene keys under the same loop rules as the other
            /// populators.
            /// </summary>
            private static void PopulateScene3d(JsonReader reader, ElementFormat target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            switch (propertyName) {
                                // camera is read by ReadCamera3d and stored in Outline.
                                case "camera": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Outline = null;
                                    } else {
                                        target.Outline = ReadCamera3d(reader, handler);
                                    }
                                    break;
                                }

                                // lightRig is read by ReadLightRig and stored in TextStyle.
                                case "lightRig": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.TextStyle = null;
                                    } else {
                                        target.TextStyle = ReadLightRig(reader, handler);
                                    }
                                    break;
                                }

                                // backdrop is read by ReadBackdrop and stored in Shadow.
                                case "backdrop": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Shadow = null;
                                    } else {
                                        target.Shadow = ReadBackdrop(reader, handler);
                                    }
                                    break;
                                }

                                // extLst is read by ReadOfficeArtExtensionList and stored in
                                // Layout, the same extension reader used by the shape properties.
                                case "extLst": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Layout = null;
                                    } else {
                                        target.Layout = ReadOfficeArtExtensionList(reader, handler);
                                    }
                                    break;
                                }

                                // Unknown scene keys are reported under the scene type label.
                                default: {
                                    handler.SkipUnknownProperty("SjsCtScene3d", propertyName, reader);
                                    break;
                                }
                            }

                            break;
                        }

                        // Stops on the scene's closing brace.
                        case JsonToken.EndObject: {
                            return;
                        }

                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region CT_SphereCoords

            /// <summary>
            /// Reads one sphere coordinate object into a new ThreeColorScheme, or returns null
            /// after handing a non-object value to the handler. Camera and light rig rot keys both
            /// land here.
            /// </summary>
            private static ThreeColorScheme ReadSphereCoords(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsCtSphereCoords", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new ThreeColorScheme();
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                // The populator reads lat, lon and rev and stops on this object's closing brace.
                PopulateSphereCoords(reader, result, handler);
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            /// <summary>
            /// Fills a ThreeColorScheme from lat, lon and rev; each goes through ReadIntegerValue
            /// and an explicit null clears the matching field.
            /// </summary>
            private static void PopulateSphereCoords(JsonReader reader, ThreeColorScheme target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            switch (propertyName) {
                                // lat is stored in Primary.
                                case "lat": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Primary = null;
                                    } else {
                                        target.Primary = ReadIntegerValue(reader, handler);
                                    }
                                    break;
                                }

                                // lon is stored in Secondary.
                                case "lon": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Secondary = null;
                                    } else {
                                        target.Secondary = ReadIntegerValue(reader, handler);
                                    }
                                    break;
                                }

                                // rev is stored in Tertiary.
                                case "rev": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Tertiary = null;
                                    } else {
                                        target.Tertiary = ReadIntegerValue(reader, handler);
                                    }
                                    break;
                                }

                                // Unknown keys are reported under the sphere coordinate type
                                // label.
                                default: {
                                    handler.SkipUnknownProperty("SjsCtSphereCoords", propertyName, reader);
                                    break;
                                }
                            }

                            break;
                        }

                        // Leaves the reader on the closing brace, which the callers' depth checks
                        // rely on.
                        case JsonToken.EndObject: {
                            return;
                        }

                        // Any other token means a value was not fully consumed.
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion

            #region CT_Point3D

            /// <summary>
            /// Reads one three-axis point object into a new CornerRadii, or returns null after
            /// handing a non-object value to the handler; entry and depth steps match the other
            /// readers.
            /// </summary>
            private static CornerRadii ReadPoint3d(JsonReader reader, UnknownValueHandler handler)
            {
                if (reader.TokenType == JsonToken.None) {
                    reader.Read();
                }

                if (reader.TokenType != JsonToken.StartObject) {
                    handler.SkipUnknownValue("SjsCtPoint3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
                }

                var result = new CornerRadii();
                int depth = reader.Depth;
                if (!reader.Read()) {
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                }

                // The populator reads x, y and z and returns on this object's closing brace.
                PopulatePoint3d(reader, result, handler);
                if (reader.Depth != depth)
                {
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                }

                return result;
            }

            /// <summary>
            /// Fills a CornerRadii from x, y and z; each is read by ReadIntegerValue and an
            /// explicit null clears the matching field.
            /// </summary>
            private static void PopulatePoint3d(JsonReader reader, CornerRadii target, UnknownValueHandler handler)
            {
                do
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                        {
                            var propertyName = (string)reader.Value;
                            switch (propertyName) {
                                // x is stored in Top.
                                case "x": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Top = null;
                                    } else {
                                        target.Top = ReadIntegerValue(reader, handler);
                                    }
                                    break;
                                }

                                // y is stored in Bottom.
                                case "y": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Bottom = null;
                                    } else {
                                        target.Bottom = ReadIntegerValue(reader, handler);
                                    }
                                    break;
                                }

                                // z is stored in Side.
                                case "z": {
                                    if (!reader.Read()) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }

                                    if (reader.TokenType == JsonToken.Null) {
                                        target.Side = null;
                                    } else {
                                        target.Side = ReadIntegerValue(reader, handler);
                                    }
                                    break;
                                }

                                // Unknown keys are reported under the point type label.
                                default: {
                                    handler.SkipUnknownProperty("SjsCtPoint3d", propertyName, reader);
                                    break;
                                }
                            }

                            break;
                        }

                        // Stops on the point's closing brace.
                        case JsonToken.EndObject: {
                            return;
                        }

                        // Any other token means the reader is out of step inside the point object.
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                } while (reader.Read());
            }

            #endregion
        }
    }
