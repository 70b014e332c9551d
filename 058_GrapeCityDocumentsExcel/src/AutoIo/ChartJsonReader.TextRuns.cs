/*
 * Reads the text-related pieces of a chart description from a Newtonsoft JsonReader into drawing
 * model objects, with one pair of methods for each JSON object shape. Each Read* method makes sure
 * the reader is on a StartObject, reading once first if nothing has been read yet. It then creates
 * the result, steps onto the first member, hands off to the matching member loop, and checks that
 * the reader has come back to the depth where the object began. Each member loop assigns known
 * properties into its target, passes unknown ones to the UnknownValueHandler, and returns when it
 * reaches EndObject. Nested objects recurse through the same pattern, so the one reader is shared
 * state, and every call must leave it on the last token it consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    using System;
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;


internal partial class ChartJsonReader
{
/// <summary>
/// Fills a DocumentStyles from the members of a text-body object. The caller must already have read
/// past the StartObject, so the reader sits on the first member name or, for an empty object, on
/// EndObject. "bodyPr" goes into ShapeProperties, "lstStyle" into PictureFill and "p" into Styles.
/// An explicit JSON null clears the field. A member that appears twice keeps its last value,
/// because each occurrence simply assigns again.
/// </summary>
private static void PopulateTextBody(JsonReader reader, DocumentStyles target, UnknownValueHandler handler)
        {
            // This is a do-while rather than a while because the current token has not been
            // handled yet: the caller's Read already put the reader on it. For {} the first pass
            // sees EndObject and returns with the target untouched.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // Only PropertyName tokens reach this branch, so Value holds the member
                        // name as a string.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "bodyPr":
                                // Moves from the member name to its value. Running out of input
                                // between a name and its value is reported as truncation, not
                                // ignored.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // A literal null clears the field, even if an earlier duplicate
                                // member had set it.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.ShapeProperties = null;
                                    break;
                                }
                                // ReadTextBodyProperties starts on the value's StartObject and
                                // returns with the reader on the matching EndObject. The loop's
                                // next Read therefore lands on the following member name.
                                target.ShapeProperties = ReadTextBodyProperties(reader, handler);
                                break;
                            case "lstStyle":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.PictureFill = null;
                                    break;
                                }
                                // The list-style object is read by ReadTextListStyle. Like the
                                // other nested reads here, it leaves the reader on the last token
                                // of the value.
                                target.PictureFill = ReadTextListStyle(reader, handler);
                                break;
                            // Any token other than null after "p" is handed to
                            // ReadTextParagraphsValue as it stands. Nothing in this method checks
                            // whether that token is an object or an array.
                            case "p":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Styles = null;
                                else
                                    target.Styles = ReadTextParagraphsValue(reader, handler);
                                break;
                            default:
                                // Unknown members go to the handler while the reader is still on
                                // the property name. The loop calls Read next, so the handler has
                                // to leave the reader on the last token of the skipped value.
                                // Otherwise the next pass sees a value token where a name belongs
                                // and throws in the default branch below.
                                handler.SkipUnknownProperty("SjsCtTextBody", propertyName, reader);
                                break;
                        }
                        break;
                    // Stopping on this object's own EndObject, without reading past it, is what
                    // the depth check in the calling Read method relies on.
                    case JsonToken.EndObject:
                        return;
                    // Any other token where a member name is expected, such as a bare value or a
                    // nested StartObject with no name, is treated as a structural error.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Returns a ShapeProperties4 built from a body-properties object. When the value is not an
        /// object, the handler receives it with the StartObject marker as the expected kind and the
        /// method returns null. The caller then stores that null just as if the JSON had held null.
        /// </summary>
        private static ShapeProperties4 ReadTextBodyProperties(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not read anything yet reports None. One Read moves it onto the
            // first token, so the same method works both at the very start of a stream and for a
            // nested value.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // A string, number, boolean or array here is not an object. The handler is left to
            // deal with it, and no partial result is built.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextBodyProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShapeProperties4 result = new ShapeProperties4();
            // A StartObject and its matching EndObject report the same Depth. For example, an
            // object that is the value of a root member starts at depth 1, its members sit at
            // depth 2, and its EndObject is back at 1. Recording the depth here lets the check
            // below confirm where the member loop stopped.
            int depth = reader.Depth;
            // Steps from StartObject onto the first member name, or straight onto EndObject for
            // {}. That is the position PopulateTextBodyProperties expects to start from.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateTextBodyProperties(reader, result, handler);
            // Throws when the reader is not at the depth where this object began. A member loop
            // that stopped somewhere other than this object's EndObject is then reported, instead
            // of a partly filled result being returned.
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Assigns the members of a body-properties object into a ShapeProperties4. Five members
        /// ("rot", "lIns", "tIns", "rIns", "bIns") are read as integers into AnchorMeasure,
        /// WidthMeasure, HeightMeasure, OffsetMeasure and RotationMeasure. Eight members are stored
        /// as converted strings in Title, Description, AltText, Caption, Label, Tag, Note and
        /// Keywords. Anything else goes to the handler.
        /// </summary>
        private static void PopulateTextBodyProperties(JsonReader reader, ShapeProperties4 target, UnknownValueHandler handler)
        {
            // Same loop contract as PopulateTextBody: the current token is handled first, and the
            // method returns with the reader on EndObject.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "rot":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.AnchorMeasure = null;
                                    break;
                                }
                                // ReadIntegerValue is called with the reader on the value token. A
                                // null token never reaches it, because the branch above stores
                                // null and leaves the case first.
                                target.AnchorMeasure = ReadIntegerValue(reader, handler);
                                break;
                            case "vertOverflow":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Title = null;
                                    break;
                                }
                                // String-typed members accept only scalar tokens. An object or
                                // array value is passed to the handler, and the field keeps
                                // whatever it held before. A null token, by contrast, clears the
                                // field.
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBodyProperties", propertyName, reader);
                                    break;
                                }
                                // The scalar is turned into text before the XmlEntityEscaper
                                // converter is applied. Convert.ToString gives "12" for an integer
                                // 12 and "True" for a boolean true, so JSON values that are not
                                // strings still end up stored as strings.
                                target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "horzOverflow":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Description = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBodyProperties", propertyName, reader);
                                    break;
                                }
                                // Same scalar-to-string path as "vertOverflow", but "horzOverflow"
                                // lands in Description.
                                target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "vert":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.AltText = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBodyProperties", propertyName, reader);
                                    break;
                                }
                                // Convert.ToString on a boxed number uses the current culture. A
                                // floating-point value such as 1.5 can therefore come out as "1,5"
                                // under some cultures before it reaches the converter.
                                target.AltText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "wrap":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Caption = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBodyProperties", propertyName, reader);
                                    break;
                                }
                                // "wrap" is stored in Caption. An object or array value leaves any
                                // earlier Caption unchanged.
                                target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "lIns":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.WidthMeasure = null;
                                    break;
                                }
                                // The left inset value is stored in WidthMeasure. As with every
                                // integer member here, a later duplicate overwrites an earlier
                                // one.
                                target.WidthMeasure = ReadIntegerValue(reader, handler);
                                break;
                            case "tIns":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.HeightMeasure = null;
                                    break;
                                }
                                // The top inset goes to HeightMeasure through the same
                                // ReadIntegerValue path.
                                target.HeightMeasure = ReadIntegerValue(reader, handler);
                                break;
                            case "rIns":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.OffsetMeasure = null;
                                    break;
                                }
                                // The right inset goes to OffsetMeasure.
                                target.OffsetMeasure = ReadIntegerValue(reader, handler);
                                break;
                            case "bIns":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.RotationMeasure = null;
                                    break;
                                }
                                // The bottom inset goes to RotationMeasure, while "rot" itself was
                                // stored in AnchorMeasure above.
                                target.RotationMeasure = ReadIntegerValue(reader, handler);
                                break;
                            case "rtlCol":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Label = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBodyProperties", propertyName, reader);
                                    break;
                                }
                                // "rtlCol" is kept as text in Label. A boolean true arrives as
                                // "True", because the conversion goes through Convert.ToString.
                                target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "anchor":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Tag = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBodyProperties", propertyName, reader);
                                    break;
                                }
                                // "anchor" is stored in Tag after the same string conversion.
                                target.Tag = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "anchorCtr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Note = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBodyProperties", propertyName, reader);
                                    break;
                                }
                                // "anchorCtr" is stored in Note, with the same rule that object
                                // and array values are skipped.
                                target.Note = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "upright":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Keywords = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextBodyProperties", propertyName, reader);
                                    break;
                                }
                                // "upright" is stored as text in Keywords, so a JSON boolean
                                // becomes "True" or "False" here.
                                target.Keywords = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            default:
                                // Unknown members of this object are reported under the
                                // "SjsCtTextBodyProperties" name, not the text body's name, while
                                // the reader is still on the member name.
                                handler.SkipUnknownProperty("SjsCtTextBodyProperties", propertyName, reader);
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
        /// Builds a TextRun2 from an object whose only recognised member is "v_". It uses the same
        /// entry checks as the other Read methods: an unread reader is advanced once, and a value
        /// that is not an object goes to the handler and yields null.
        /// </summary>
        private static TextRun2 ReadByRefString(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsByRefString", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            TextRun2 result = new TextRun2();
            // The depth is recorded on the StartObject so that the check below can confirm the
            // reader ended on the matching EndObject.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // PopulateByRefString is entered on the first member, or on EndObject for {}, which
            // leaves Text at its default.
            PopulateByRefString(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Walks the members of a by-ref string object. Only "v_" is stored, in Text; every other
        /// member is passed to the handler.
        /// </summary>
        private static void PopulateByRefString(JsonReader reader, TextRun2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // With only one known member, an if takes the place of an inner switch.
                        // The break statements inside it therefore leave the token switch
                        // directly, so a handled "v_" never reaches the SkipUnknownProperty call
                        // below.
                        if (propertyName == "v_")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Text = null;
                                break;
                            }
                            // An object or array under "v_" is skipped, and any Text set by an
                            // earlier "v_" stays in place.
                            if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsByRefString", propertyName, reader);
                                break;
                            }
                            // Any scalar becomes text through Convert.ToString and is then passed
                            // through the XmlEntityEscaper converter. A number 7, for example, is
                            // stored as "7".
                            target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            break;
                        }
                        // Reached only for names other than "v_". The handler must leave the
                        // reader on the end of the skipped value before the loop's next Read.
                        handler.SkipUnknownProperty("SjsByRefString", propertyName, reader);
                        break;
                    // Returning here, on EndObject, is what lets ReadByRefString's depth check
                    // pass.
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Returns a GradientFill read from a regular-text-run object, or null when the value is
        /// not an object. The same Read, depth and check steps apply as in the methods above.
        /// </summary>
        private static GradientFill ReadTextRun(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRegularTextRun", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The result is created only after the StartObject check, so a value that is not an
            // object never yields an empty instance.
            GradientFill result = new GradientFill();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateTextRun(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Fills a GradientFill from a text run. "rPr" goes through ReadTextCharacterProperties
        /// into Color, and "t" goes through ReadTextRunValue into Stops. Other members go to the
        /// handler.
        /// </summary>
        private static void PopulateTextRun(JsonReader reader, GradientFill target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "rPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Color = null;
                                    break;
                                }
                                // The character-properties object is read by
                                // ReadTextCharacterProperties, starting on its StartObject. It
                                // must leave the reader on the matching EndObject for this loop to
                                // continue correctly.
                                target.Color = ReadTextCharacterProperties(reader, handler);
                                break;
                            case "t":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // The run text is handed to ReadTextRunValue whatever its token
                                // type, apart from null. The other string members in this file
                                // reject objects and arrays themselves; this one does not.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Stops = null;
                                else
                                    target.Stops = ReadTextRunValue(reader, handler);
                                break;
                            default:
                                // Unknown members of a text run are reported under
                                // "SjsCtRegularTextRun".
                                handler.SkipUnknownProperty("SjsCtRegularTextRun", propertyName, reader);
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
        /// Returns a PatternFill read from a line-break object, or null when the value is not an
        /// object. A line break carries only optional character properties.
        /// </summary>
        private static PatternFill ReadTextLineBreak(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextLineBreak", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            PatternFill result = new PatternFill();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // Entered on the first member. For {} the result has no Color, because the loop
            // returns at once on EndObject.
            PopulateTextLineBreak(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Fills a PatternFill from a line-break object. "rPr" is the only member stored, in Color;
        /// every other member goes to the handler.
        /// </summary>
        private static void PopulateTextLineBreak(JsonReader reader, PatternFill target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // As in PopulateByRefString, the breaks inside this if leave the token
                        // switch, so a handled "rPr" is not also passed to SkipUnknownProperty.
                        if (propertyName == "rPr")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                            {
                                target.Color = null;
                                break;
                            }
                            // Shares ReadTextCharacterProperties with text runs and text fields,
                            // so all three read character properties the same way.
                            target.Color = ReadTextCharacterProperties(reader, handler);
                            break;
                        }
                        handler.SkipUnknownProperty("SjsCtTextLineBreak", propertyName, reader);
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
        /// Returns a TextureFill read from a text-field object, or null when the value is not an
        /// object. It uses the same entry, depth and exit checks as the other Read methods.
        /// </summary>
        private static TextureFill ReadTextField(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextField", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            TextureFill result = new TextureFill();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateTextField(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Fills a TextureFill from a text field. "id" and "type" are stored as converted strings
        /// in Name and Path. "rPr" and "pPr" are nested objects stored in Color and Paint. "t" goes
        /// through ReadTextRunValue into Stop. Members can arrive in any order, and each one
        /// overwrites only its own field.
        /// </summary>
        private static void PopulateTextField(JsonReader reader, TextureFill target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "id":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                    break;
                                }
                                // An object or array under "id" is skipped, and Name keeps its
                                // previous value.
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextField", propertyName, reader);
                                    break;
                                }
                                target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "type":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Path = null;
                                    break;
                                }
                                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtTextField", propertyName, reader);
                                    break;
                                }
                                // "type" is stored as text in Path, after the same
                                // Convert.ToString and XmlEntityEscaper steps as the other string
                                // members.
                                target.Path = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "rPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Color = null;
                                    break;
                                }
                                target.Color = ReadTextCharacterProperties(reader, handler);
                                break;
                            case "pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Paint = null;
                                    break;
                                }
                                // The paragraph properties are read through
                                // ReadTextParagraphProperties. That is the same reader the list
                                // style uses for each of its levels, so a field's "pPr" and a list
                                // level share one format.
                                target.Paint = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "t":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Null clears Stop. Any other token, including an object or array,
                                // is left to ReadTextRunValue, as in PopulateTextRun.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Stop = null;
                                else
                                    target.Stop = ReadTextRunValue(reader, handler);
                                break;
                            default:
                                // Unknown members of a text field are reported under
                                // "SjsCtTextField".
                                handler.SkipUnknownProperty("SjsCtTextField", propertyName, reader);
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
        /// Returns a PictureFill read from a list-style object, or null when the value is not an
        /// object. PopulateTextBody stores its result for the "lstStyle" member.
        /// </summary>
        private static PictureFill ReadTextListStyle(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextListStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            PictureFill result = new PictureFill();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // Entered on the first member. The loop must end on this object's EndObject for the
            // depth check below to pass.
            PopulateTextListStyle(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Fills a PictureFill from a list-style object. "defPPr" goes to Layer1, and each
        /// "lvlNpPr" goes to Layer N+1, so "lvl3pPr" lands in Layer4 and "lvl9pPr" in Layer10. That
        /// gives ten paragraph-property slots, all read by ReadTextParagraphProperties, plus
        /// "extLst", which goes to ImageData.
        /// </summary>
        private static void PopulateTextListStyle(JsonReader reader, PictureFill target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "defPPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer1 = null;
                                    break;
                                }
                                // Every level shares the same nested-object contract. A value that
                                // is not an object makes ReadTextParagraphProperties return null,
                                // and that null is stored in the layer.
                                target.Layer1 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl1pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer2 = null;
                                    break;
                                }
                                // "lvl1pPr" goes into Layer2, not Layer1, because Layer1 already
                                // holds "defPPr".
                                target.Layer2 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl2pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer3 = null;
                                    break;
                                }
                                target.Layer3 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl3pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer4 = null;
                                    break;
                                }
                                target.Layer4 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl4pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer5 = null;
                                    break;
                                }
                                target.Layer5 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl5pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer6 = null;
                                    break;
                                }
                                target.Layer6 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl6pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer7 = null;
                                    break;
                                }
                                // "lvl6pPr" goes into Layer7, keeping the one-slot shift that
                                // follows from "defPPr" occupying Layer1.
                                target.Layer7 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl7pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer8 = null;
                                    break;
                                }
                                target.Layer8 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl8pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer9 = null;
                                    break;
                                }
                                target.Layer9 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "lvl9pPr":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Layer10 = null;
                                    break;
                                }
                                // "lvl9pPr" is the highest level this loop stores. Any "lvl10pPr"
                                // or higher would fall to the default branch and be handed to the
                                // handler.
                                target.Layer10 = ReadTextParagraphProperties(reader, handler);
                                break;
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.ImageData = null;
                                    break;
                                }
                                // The extension list is read by ReadOfficeArtExtensionList,
                                // starting on its first token. It must leave the reader on that
                                // value's last token.
                                target.ImageData = ReadOfficeArtExtensionList(reader, handler);
                                break;
                            default:
                                // Unknown list-style members are reported under
                                // "SjsCtTextListStyle".
                                handler.SkipUnknownProperty("SjsCtTextListStyle", propertyName, reader);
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
        /// Returns a ShapeInfo read from a paragraph-properties object, or null when the value is
        /// not an object. It is used by text fields and by every level of a list style.
        /// </summary>
        private static ShapeInfo ReadTextParagraphProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextParagraphProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The result is created only once the StartObject check has passed.
            ShapeInfo result = new ShapeInfo();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // Unlike the other pairs in this file, the member loop here is
            // ReadParagraphProperties. It is called with the reader on the first member and has to
            // stop on this object's EndObject, or the depth check below throws.
            ReadParagraphProperties(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
}
}
