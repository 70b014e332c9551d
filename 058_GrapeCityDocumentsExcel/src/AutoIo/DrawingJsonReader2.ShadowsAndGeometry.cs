/*
 * Turns nested JSON objects describing drawing parts into drawing data objects by walking a
 * Newtonsoft JsonReader one token at a time. Each ReadX method checks that the reader sits on a
 * StartObject, creates the target object, steps onto the first member, hands the reader to the
 * matching PopulateX loop, and then checks that the loop stopped at the depth where it started.
 * Each PopulateX loop switches on property names. It stores scalar values itself and passes nested
 * objects on to other readers, some of them in DrawingJsonReader. The methods are static and share
 * only the reader's position, so each one must leave the reader on the last token it consumed.
 * Unknown members go to the UnknownValueHandler, which also builds each exception thrown here.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Fills an existing ShapeAppearanceData from the members of one JSON object. The reader
        /// must already be past the StartObject, on the first PropertyName or on the closing
        /// EndObject. On return the reader rests on that EndObject, so a caller can compare depths
        /// or continue its own loop. The JSON keys are mapped by the switch below, not by the
        /// property names: for example "blurRad" lands in PrimaryFill and "algn" lands in AltTitle.
        /// Members that are absent leave the target as it was, which is different from a member
        /// given as JSON null.
        /// </summary>
        private static void
            PopulateShadowTransform(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearanceData target, UnknownValueHandler handler)
        {
            // A do/while is used because the caller has already advanced onto the first token, so
            // that token must be examined before any further Read. Each case that handles a member
            // ends with continue, which jumps to the while condition and reads the next token. If
            // Read returns false because the input has run out, the loop ends without seeing
            // EndObject and nothing is thrown here.
            do
            {
                // Between members, only PropertyName and EndObject are valid positions. Every
                // value handler below leaves the reader on the last token of its value, for
                // example the EndObject of a nested object, so the next Read lands on either the
                // next name or the closing brace.
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // Newtonsoft gives a property name as a string in Value, so the cast holds
                        // whenever TokenType is PropertyName. A key that repeats in the same
                        // object runs its case again, and the later value overwrites the earlier
                        // one.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "blurRad":
                                // Moves from the property name onto its value. A name with no
                                // token after it means the input ended in the middle of a member,
                                // and that is reported as truncation and not as a quiet skip.
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // An explicit JSON null sets the property to null, so "blurRad":
                                // null clears PrimaryFill, while leaving the key out keeps
                                // whatever the object already held. Any other token is handed to
                                // ReadIntegerValue, which is left to interpret or reject it.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.PrimaryFill = null;
                                else
                                    target.PrimaryFill = ReadIntegerValue(reader, handler);
                                continue;
                            case "dist":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.SecondaryFill = null;
                                else
                                    target.SecondaryFill = ReadIntegerValue(reader, handler);
                                continue;
                            case "dir":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.TertiaryFill = null;
                                else
                                    target.TertiaryFill = ReadIntegerValue(reader, handler);
                                continue;
                            // "sx" and "sy" go through ReadPercentageValue, while "blurRad",
                            // "dist", "dir", "kx" and "ky" go through ReadIntegerValue. Changing a
                            // key from one helper to the other changes how its JSON text is
                            // parsed.
                            case "sx":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.LineStyle = null;
                                else
                                    target.LineStyle = ReadPercentageValue(reader, handler);
                                continue;
                            case "sy":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.DashStyle = null;
                                else
                                    target.DashStyle = ReadPercentageValue(reader, handler);
                                continue;
                            case "kx":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.ShadowColor = null;
                                else
                                    target.ShadowColor = ReadIntegerValue(reader, handler);
                                continue;
                            case "ky":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.GlowColor = null;
                                else
                                    target.GlowColor = ReadIntegerValue(reader, handler);
                                continue;
                            // String members accept only a scalar token. An object or array in
                            // that place is handed to SkipUnknownValue, tagged with the type label
                            // and the property name, and the property is left unchanged. A scalar
                            // is turned into text with Convert.ToString and then passed through
                            // the XmlEntityEscaper converter before it is stored.
                            case "algn":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.AltTitle = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))
                                    handler.SkipUnknownValue("SjsJsonAnonymousType602", propertyName, reader);
                                else
                                    target.AltTitle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            // "rotWithShape" is stored as text and not as a bool. A JSON true
                            // reaches Convert.ToString as a boxed Boolean and becomes "True", and
                            // that string then goes through the escaping converter into
                            // AltDescription. A JSON number is converted to text in the same way.
                            case "rotWithShape":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.AltDescription = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))
                                    handler.SkipUnknownValue("SjsJsonAnonymousType602", propertyName, reader);
                                else
                                    target.AltDescription = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            // Any key that is not listed is handed to the handler together with
                            // the type label, so the handler decides whether to skip its value or
                            // to fail. The handler must leave the reader on the last token of that
                            // value for the next Read to land correctly.
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType602", propertyName, reader);
                                continue;
                        }
                    // Returns with the reader still on this object's EndObject. A wrapping ReadX
                    // method relies on that position when it checks the depth.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Any other token where a member name is expected, such as a bare value or an
                    // array start, means the stream is out of step with this object, so reading
                    // stops with an exception.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new ShapeAppearanceWrapper, or returns null when the
        /// current value is not an object. In that case the value is skipped through the handler
        /// and is not treated as an error. On success the reader ends on the object's EndObject, so
        /// the calling loop's next Read moves to the following member.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearanceWrapper ReadOuterShadowEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // At the very start of a stream the reader has not been advanced yet and reports None,
            // so a single Read moves it onto the first token. If that Read finds nothing, the
            // token stays None and the StartObject check below sends the reader to the skip path.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            // A number, string, boolean or array where an object is expected is passed to
            // SkipUnknownValue with the start-object marker as its name, and the caller receives
            // null. That null is the same result a caller would get by assigning null on a JSON
            // null itself.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtOuterShadowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearanceWrapper();
            // The depth of the StartObject token is the depth its matching EndObject will have.
            // For {"a":{"dist":5}} the inner StartObject and its EndObject are both at depth 1,
            // while "dist" is at depth 2. Saving the depth here lets the check after Populate
            // prove the loop stopped on this object's own closing brace.
            int depth = reader.Depth;
            // Steps past the StartObject so that the populate loop begins on the first property
            // name, or on EndObject for {}. An empty object therefore returns a new object with no
            // members set.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateOuterShadowEffect(reader, result, handler);
            // If the populate loop stopped anywhere other than this object's EndObject, for
            // example inside a child or because the input ended, the depths differ and an
            // exception is thrown instead of returning a half-read object.
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills a ShapeAppearanceWrapper. It accepts the same nine keys, with the same target
        /// properties and the same readers, as PopulateShadowTransform, plus six color keys that
        /// each go to their own property. Errors and skips are tagged with a different type label,
        /// so messages from the handler can tell the two apart. The loop leaves the reader on this
        /// object's EndObject.
        /// </summary>
        private static void PopulateOuterShadowEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearanceWrapper target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "blurRad":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.PrimaryFill = null;
                                else
                                    target.PrimaryFill = ReadIntegerValue(reader, handler);
                                continue;
                            case "dist":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.SecondaryFill = null;
                                else
                                    target.SecondaryFill = ReadIntegerValue(reader, handler);
                                continue;
                            case "dir":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.TertiaryFill = null;
                                else
                                    target.TertiaryFill = ReadIntegerValue(reader, handler);
                                continue;
                            case "sx":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.LineStyle = null;
                                else
                                    target.LineStyle = ReadPercentageValue(reader, handler);
                                continue;
                            case "sy":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.DashStyle = null;
                                else
                                    target.DashStyle = ReadPercentageValue(reader, handler);
                                continue;
                            case "kx":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.ShadowColor = null;
                                else
                                    target.ShadowColor = ReadIntegerValue(reader, handler);
                                continue;
                            case "ky":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.GlowColor = null;
                                else
                                    target.GlowColor = ReadIntegerValue(reader, handler);
                                continue;
                            case "algn":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.AltTitle = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))
                                    handler.SkipUnknownValue("SjsCtOuterShadowEffect", propertyName, reader);
                                else
                                    target.AltTitle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            case "rotWithShape":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.AltDescription = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))

                                    handler.SkipUnknownValue("SjsCtOuterShadowEffect", propertyName, reader);
                                else
                                    target.AltDescription = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            // Each of the six color keys fills a different property: "scrgbClr"
                            // goes to Layout, "srgbClr" to Transform, "hslClr" to Connector,
                            // "sysClr" to Anchor, "schemeClr" to Guide and "prstClr" to Hyperlink.
                            // Nothing here stops more than one color key from appearing, so an
                            // object holding both "srgbClr" and "schemeClr" ends up with both
                            // Transform and Guide set.
                            case "scrgbClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Layout = null;
                                else
                                    target.Layout = ReadScRgbColor(reader, handler);
                                continue;
                            case "srgbClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Transform = null;
                                else
                                    target.Transform = ReadSrgbColor(reader, handler);
                                continue;
                            case "hslClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Connector = null;
                                else
                                    target.Connector = ReadHslColor2(reader, handler);
                                continue;
                            case "sysClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Anchor = null;
                                else
                                    target.Anchor = ReadSystemColor(reader, handler);
                                continue;
                            case "schemeClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Guide = null;
                                else
                                    target.Guide = ReadSchemeColor2(reader, handler);
                                continue;
                            case "prstClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Hyperlink = null;
                                else
                                    target.Hyperlink = ReadPresetColor(reader, handler);
                                continue;
                            // Keys outside the fifteen listed, including any other color form,
                            // reach the handler under the "SjsCtOuterShadowEffect" label.
                            default:
                                handler.SkipUnknownProperty("SjsCtOuterShadowEffect", propertyName, reader);
                                continue;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new TextBodyData using the same guard, depth capture and
        /// depth check as ReadOuterShadowEffect2. A value that is not an object is skipped and
        /// yields null. On success the reader is left on the object's EndObject.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyData
            ReadPresetOffsetShape(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType608", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyData();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePresetOffsetShape(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills a TextBodyData from three keys. "prst" is stored as escaped text in Caption,
        /// "dist" as an integer in Padding and "dir" as an integer in Spacing. Any other key goes
        /// to the handler under the "SjsJsonAnonymousType608" label. The loop leaves the reader on
        /// EndObject.
        /// </summary>
        private static void PopulatePresetOffsetShape(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "prst" is handled like the other string members. JSON null clears
                            // Caption, an object or array is skipped and leaves Caption unchanged,
                            // and any scalar is converted to text and escaped before it is stored.
                            case "prst":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Caption = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))
                                    handler.SkipUnknownValue("SjsJsonAnonymousType608", propertyName, reader);
                                else
                                    target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            case "dist":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Padding = null;
                                else
                                    target.Padding = ReadIntegerValue(reader, handler);
                                continue;
                            case "dir":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Spacing = null;
                                else
                                    target.Spacing = ReadIntegerValue(reader, handler);
                                continue;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType608", propertyName, reader);
                                continue;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new TextBodyWrapper2, or yields null after skipping a value
        /// that is not an object. The steps match the other ReadX methods: step past None if
        /// needed, save the depth, read into the body, populate, and confirm the depth on return.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyWrapper2
            ReadPresetShadowEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPresetShadowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyWrapper2();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePresetShadowEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills a TextBodyWrapper2. It takes the three keys of PopulatePresetOffsetShape, with the
        /// same target properties and readers, plus the same six color keys as
        /// PopulateOuterShadowEffect. Unknown keys and string values in containers are reported
        /// under the "SjsCtPresetShadowEffect" label.
        /// </summary>
        private static void PopulatePresetShadowEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyWrapper2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "prst":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Caption = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))
                                    handler.SkipUnknownValue("SjsCtPresetShadowEffect", propertyName, reader);
                                else
                                    target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            case "dist":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Padding = null;
                                else
                                    target.Padding = ReadIntegerValue(reader, handler);
                                continue;
                            case "dir":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Spacing = null;
                                else
                                    target.Spacing = ReadIntegerValue(reader, handler);
                                continue;
                            // The color keys map to Layout, Transform, Connector, Anchor, Guide
                            // and Hyperlink in the same order as in PopulateOuterShadowEffect, and
                            // they call the same color readers. A change to one mapping usually
                            // needs the matching change there.
                            case "scrgbClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Layout = null;
                                else
                                    target.Layout = ReadScRgbColor(reader, handler);
                                continue;
                            case "srgbClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Transform = null;
                                else
                                    target.Transform = ReadSrgbColor(reader, handler);
                                continue;
                            case "hslClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Connector = null;
                                else
                                    target.Connector = ReadHslColor2(reader, handler);
                                continue;
                            case "sysClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Anchor = null;
                                else
                                    target.Anchor = ReadSystemColor(reader, handler);
                                continue;
                            case "schemeClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Guide = null;
                                else
                                    target.Guide = ReadSchemeColor2(reader, handler);
                                continue;
                            case "prstClr":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Hyperlink = null;
                                else
                                    target.Hyperlink = ReadPresetColor(reader, handler);
                                continue;
                            default:
                                handler.SkipUnknownProperty("SjsCtPresetShadowEffect", propertyName, reader);
                                continue;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new ChartElementWrapper, or returns null after skipping a
        /// value that is not an object. The depth check after PopulateShapeGeometry ensures the
        /// nested geometry readers gave back control on this object's closing brace.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartElementWrapper
            ReadShapeGeometry3(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsEgGeometry", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartElementWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateShapeGeometry(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills a ChartElementWrapper from at most two keys. "custGeom" is read by
        /// ReadCustomGeometry2d into Element, and "prstGeom" is read by
        /// DrawingJsonReader.ReadPresetGeometry2d into ElementExtension. The two are independent,
        /// so if both appear, both properties are set.
        /// </summary>
        private static void PopulateShapeGeometry(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartElementWrapper target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // ReadCustomGeometry2d returns null, and Element is set to null, when
                            // the value is a non-null scalar or an array, because that reader
                            // skips anything that is not an object.
                            case "custGeom":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Element = null;
                                else
                                    target.Element = ReadCustomGeometry2d(reader, handler);
                                continue;
                            // Preset geometry is read by the other partial reader class,
                            // DrawingJsonReader. That reader must also leave the JsonReader on the
                            // last token of the value so that this loop's next Read lands on a
                            // name or on EndObject.
                            case "prstGeom":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.ElementExtension = null;
                                else
                                    target.ElementExtension = DrawingJsonReader.ReadPresetGeometry2d(reader, handler);
                                continue;
                            default:
                                handler.SkipUnknownProperty("SjsEgGeometry", propertyName, reader);
                                continue;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new ChartElementData, or yields null after skipping a value
        /// that is not an object. This is the reader for the "custGeom" member above and follows
        /// the same depth-checked pattern.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartElementData
            ReadCustomGeometry2d(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtCustomGeometry2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartElementData();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateCustomGeometry2d(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills a ChartElementData from six list and rectangle keys. Each one is read by its own
        /// nested reader and stored in the property chosen below, and each accepts JSON null to
        /// clear that property. The loop returns on this object's EndObject.
        /// </summary>
        private static void PopulateCustomGeometry2d(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartElementData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "avLst" and "gdLst" are both read by
                            // DrawingJsonReader.ReadGeomGuideList but are stored apart, in
                            // PrimaryAxis and SecondaryAxis, so the key decides which property
                            // receives the list.
                            case "avLst":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.PrimaryAxis = null;
                                else
                                    target.PrimaryAxis = DrawingJsonReader.ReadGeomGuideList(reader, handler);
                                continue;
                            case "gdLst":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.SecondaryAxis = null;
                                else
                                    target.SecondaryAxis = DrawingJsonReader.ReadGeomGuideList(reader, handler);
                                continue;
                            // "ahLst" is read by ReadAdjustHandleList into Effects, and "cxnLst"
                            // (next case) is read by ReadConnectionSiteList into DataLabels.
                            case "ahLst":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Effects = null;
                                else
                                    target.Effects = ReadAdjustHandleList(reader, handler);
                                continue;
                            case "cxnLst":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.DataLabels = null;
                                else
                                    target.DataLabels = ReadConnectionSiteList(reader, handler);
                                continue;
                            // "rect" is read by ReadGeomRect into LabelStyle. "pathLst" is read by
                            // ReadPath2dList, defined below, into SeriesList.
                            case "rect":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.LabelStyle = null;
                                else
                                    target.LabelStyle = ReadGeomRect(reader, handler);
                                continue;
                            case "pathLst":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.SeriesList = null;
                                else
                                    target.SeriesList = ReadPath2dList(reader, handler);
                                continue;
                            default:
                                handler.SkipUnknownProperty("SjsCtCustomGeometry2d", propertyName, reader);
                                continue;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new ChartSeriesList, or yields null after skipping a value
        /// that is not an object. The object is expected to wrap its content under a single "path"
        /// key.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesList
            ReadPath2dList(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPath2dlist", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesList();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePath2dList(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills a ChartSeriesList. Only the "path" key is recognized, and its value is read by
        /// ReadPath2ds into Series. Every other key is handed to the handler under the
        /// "SjsCtPath2dlist" label.
        /// </summary>
        private static void PopulatePath2dList(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesList target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // With one known key, a plain if/else takes the place of the switch used
                        // elsewhere. The rules are the same: read onto the value, then either
                        // clear Series on JSON null or pass the value to ReadPath2ds.
                        if (propertyName == "path")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                target.Series = null;
                            else
                                target.Series = ReadPath2ds(reader, handler);
                        }
                        else
                            handler.SkipUnknownProperty("SjsCtPath2dlist", propertyName, reader);

                        // Both branches end here, so the while condition advances past the last
                        // token of the value, whether it was stored or skipped.
                        continue;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new ParagraphData, or yields null after skipping a value
        /// that is not an object. On success the reader is left on the object's EndObject for the
        /// caller's loop.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ParagraphData
            ReadPathExtrusionSettings(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType633", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ParagraphData();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePathExtrusionSettings(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills a ParagraphData from five keys. "w" and "h" are read as integers, while "fill",
        /// "stroke" and "extrusionOk" are read as escaped strings. The "SjsJsonAnonymousType633"
        /// label tags skipped containers and unknown keys.
        /// </summary>
        private static void PopulatePathExtrusionSettings(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ParagraphData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "w" is stored in Color and "h" in Background, both through
                            // ReadIntegerValue. As with the other integer members, JSON null
                            // clears the property and an absent key leaves it unchanged.
                            case "w":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Color = null;
                                else
                                    target.Color = ReadIntegerValue(reader, handler);
                                continue;
                            case "h":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Background = null;
                                else
                                    target.Background = ReadIntegerValue(reader, handler);
                                continue;
                            // "fill" goes to Font and "stroke" (next case) goes to Language. Each
                            // takes any scalar as text, so "fill": false is stored as the escaped
                            // string "False".
                            case "fill":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Font = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))
                                    handler.SkipUnknownValue("SjsJsonAnonymousType633", propertyName, reader);
                                else
                                    target.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            case "stroke":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Language = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))
                                    handler.SkipUnknownValue("SjsJsonAnonymousType633", propertyName, reader);
                                else
                                    target.Language = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            // "extrusionOk" is stored in Alignment as text. The same
                            // Convert.ToString step turns a JSON boolean into "True" or "False"
                            // before escaping, so the property never holds a bool.
                            case "extrusionOk":
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    target.Alignment = null;
                                else if ((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) ||
                                         (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))
                                    handler.SkipUnknownValue("SjsJsonAnonymousType633", propertyName, reader);
                                else
                                    target.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType633", propertyName, reader);
                                continue;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new AxisHolder, or yields null after skipping a value that
        /// is not an object. The depth check guards against ReadPathClose2 stopping inside the
        /// nested value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.AxisHolder
            ReadPathClose(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType635", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.AxisHolder();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePathClose(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Fills an AxisHolder from a single "close" key, whose value is read by ReadPathClose2
        /// into Axis. Any other key goes to the handler under the "SjsJsonAnonymousType635" label.
        /// </summary>
        private static void PopulatePathClose(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.AxisHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // Same single-key if/else form as PopulatePath2dList: JSON null clears
                        // Axis, and any other token is passed to ReadPathClose2 to interpret.
                        if (propertyName == "close")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                target.Axis = null;
                            else
                                target.Axis = ReadPathClose2(reader, handler);
                        }
                        else
                            handler.SkipUnknownProperty("SjsJsonAnonymousType635", propertyName, reader);

                        continue;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a new LegendHolder, or yields null after skipping a value
        /// that is not an object, tagged with the "SjsJsonAnonymousType637" label. It uses the same
        /// None handling, depth capture and depth check as the other ReadX methods.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.LegendHolder
            ReadShapeOverride(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType637", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LegendHolder();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The body is filled by PopulateMoveToSegment, which is not one of the populate loops
            // written out here. Like them, it must leave the reader on this object's EndObject, or
            // the depth check below throws.
            PopulateMoveToSegment(reader, result, handler);
            // The comparison uses the depth of the StartObject saved before the body was read, so
            // any reader position other than this object's closing brace raises an exception.
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
