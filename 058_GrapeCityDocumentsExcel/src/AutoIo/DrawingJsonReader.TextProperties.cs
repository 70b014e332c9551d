/*
 * Reads Json.NET tokens into drawing and chart model objects: bullet images, spacing, fills,
 * character run properties, fonts, chart text and shape properties. Each JSON object is handled by
 * an entry method and a Fields method. The entry method checks for StartObject, records the depth,
 * steps inside and calls the Fields method, then checks that the reader is back at that depth. Any
 * value that is not an object goes to the UnknownValueHandler, and the entry method returns null.
 * Fields methods dispatch known keys to nested readers here or in DrawingJsonReader2 and pass
 * unknown keys to the handler. All methods share one forward-only reader, so each must stop on the
 * last token it used.
 */
#nullable disable
using System;
using LineStyle2 = GrapeCity.Documents.Excel.AutoIo.Drawing.LineStyle2; // two imported namespaces hold this name: the one this file means
using FormatHolder = GrapeCity.Documents.Excel.AutoIo.Drawing.FormatHolder; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.AutoIo.ChartEx;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
        /// <summary>
        /// Fills b from an object whose StartObject the caller has already stepped past. It has no
        /// entry method here, so it begins on the first property name, or on EndObject for {}. Only
        /// the "blip" key is kept, and it goes into Link. For example, with {"blip":null} it starts
        /// on the name "blip" and reads onto Null, which stores null. The Read at the bottom lands
        /// on EndObject, and the next pass returns.
        /// </summary>
        private static void ReadBulletBlip(JsonReader reader, HyperlinkSettings b, UnknownValueHandler handler)
        {
            // Each pass handles one property and leaves the reader on the last token of that
            // property's value. The Read at the end of the loop then moves to the next name or to
            // the closing EndObject.
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // Json.NET puts a property's name as a string in Value for PropertyName
                        // tokens, so this cast matches every token that reaches this case.
                        string text = (string)reader.Value;
                        if (text == "blip")
                        {
                            // Steps from the name onto its value. Running out of tokens here means
                            // a name has no value, so it is reported as truncation instead of
                            // being skipped.
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            switch (reader.TokenType)
                            {
                                // An explicit JSON null stores null in Link, while an absent
                                // "blip" key leaves Link as the new object had it. A repeated key
                                // simply overwrites the earlier value.
                                case JsonToken.Null:
                                    b.Link = null;
                                    break;
                                default:
                                    // ReadBlip is handed the reader on the value's first token and
                                    // must end on that value's last token. Otherwise the Read at
                                    // the bottom of the loop would land inside the blip instead of
                                    // on the next property.
                                    b.Link = ReadBlip(reader, handler);
                                    break;
                            }
                        }
                        else
                        {
                            // The handler consumes the unknown name together with its whole value.
                            // Extra members therefore pass without breaking the loop, as long as
                            // the handler stops on the value's last token.
                            handler.SkipUnknownProperty("SjsCtTextBlipBullet", text, reader);
                        }
                        break;
                    // Returning here leaves the reader on EndObject. Entry methods rely on this,
                    // because in Json.NET the EndObject has the same Depth as the StartObject they
                    // recorded.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Between members only a name or the closing brace can appear. Any other
                        // token means a nested reader stopped at the wrong place, so the read is
                        // aborted.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // If the stream ends before EndObject, the loop ends here without passing through
                // the EndObject case. The reader is left where it stopped.
                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a LineStyle2 from a spacing object. Any other value is handed to the handler and
        /// null is returned.
        /// </summary>
        private static LineStyle2 ReadTextSpacing(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not read anything yet reports None, so one Read lets the method
            // start from a fresh reader. The result of that Read is not checked; on empty input
            // the token stays None and the default branch handles it.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    LineStyle2 lineStyle = new LineStyle2();
                    // Worked depth example: for {"spcPts":{"val":3}} read from the top, the outer
                    // StartObject has Depth 0 and its names have Depth 1. The matching EndObject
                    // is back at Depth 0. The comparison below therefore shows that the Fields
                    // method stopped on this object's own EndObject.
                    int depth = reader.Depth;
                    // Moves off StartObject onto the first name, or onto EndObject for {}, which
                    // is where ReadTextSpacingFields expects to begin.
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    ReadTextSpacingFields(reader, lineStyle, handler);
                    // A different depth means some nested reader used too many or too few tokens.
                    // Failing here keeps the misalignment from carrying into the caller's parse.
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return lineStyle;
                }
                default:
                    // StartObjectMarker tells the handler that an object was expected. The null
                    // returned afterwards is the same as what callers store for an explicit JSON
                    // null.
                    handler.SkipUnknownValue("SjsCtTextSpacing", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Handles two keys: "spcPct" is read by ReadTextSpacingPercent into Dash, and "spcPts" by
        /// ReadTextSpacingPoint into Join. Nothing here stops both from appearing, and each is kept
        /// in its own property.
        /// </summary>
        private static void ReadTextSpacingFields(JsonReader reader, LineStyle2 b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "spcPct":
                                // The percent branch needs the value token current before
                                // dispatch, because ReadTextSpacingPercent starts from whatever
                                // token the reader is on.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        // A null "spcPct" explicitly clears Dash. This differs
                                        // from an absent key only if the LineStyle2 constructor
                                        // sets Dash to something else.
                                        b.Dash = null;
                                        break;
                                    default:
                                        b.Dash = ReadTextSpacingPercent(reader, handler);
                                        break;
                                }
                                break;
                            case "spcPts":
                                // The point branch follows the same read-then-dispatch order, with
                                // Join as its target.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Join = null;
                                        break;
                                    default:
                                        b.Join = ReadTextSpacingPoint(reader, handler);
                                        break;
                                }
                                break;
                            default:
                                // Keys other than the two spacing forms are consumed by the
                                // handler under this object's label, so the loop can go on to the
                                // next name.
                                handler.SkipUnknownProperty("SjsCtTextSpacing", text, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // A false Read ends the loop without reaching EndObject. The depth comparison in
                // ReadTextSpacing is then the only check left.
                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a DashStyle2 from a spacing percent object, using the same entry steps as
        /// ReadTextSpacing.
        /// </summary>
        private static DashStyle2 ReadTextSpacingPercent(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                // Same fresh-reader step as the other entry methods. It matters only when this
                // method is the first to touch the reader.
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    DashStyle2 dashStyle = new DashStyle2();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    ReadTextSpacingPercentFields(reader, dashStyle, handler);
                    // The same depth rule applies one level down. For {"val":50} nested inside a
                    // spacing object at Depth 1, this StartObject and its EndObject are both at
                    // Depth 2.
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return dashStyle;
                }
                default:
                    // A non-object value, such as a bare number, is skipped whole by the handler.
                    // Dash then becomes null in the caller.
                    handler.SkipUnknownValue("SjsCtTextSpacingPercent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Keeps only "val", read by ReadIntegerValue into Measure. {"val":null} sets Measure to
        /// null, while {} leaves Measure as the constructor set it.
        /// </summary>
        private static void ReadTextSpacingPercentFields(JsonReader reader, DashStyle2 b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        if (text == "val")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            switch (reader.TokenType)
                            {
                                case JsonToken.Null:
                                    b.Measure = null;
                                    break;
                                default:
                                    // ReadIntegerValue receives the token after the name, whatever
                                    // its type. This method does no type check, so what counts as
                                    // a valid number is decided there.
                                    b.Measure = ReadIntegerValue(reader, handler);
                                    break;
                            }
                        }
                        else
                        {
                            // Any other key is skipped under this object's label, and Measure
                            // keeps its current value.
                            handler.SkipUnknownProperty("SjsCtTextSpacingPercent", text, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // When the reader runs out mid-object, the loop stops here and
                // ReadTextSpacingPercent reports the depth mismatch.
                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a JoinStyle from a spacing point object. Apart from the result type and the label
        /// given to the handler, it follows ReadTextSpacingPercent step for step.
        /// </summary>
        private static JoinStyle ReadTextSpacingPoint(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    JoinStyle joinStyle = new JoinStyle();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    ReadTextSpacingPointFields(reader, joinStyle, handler);
                    // Confirms that ReadTextSpacingPointFields ended on this object's EndObject
                    // before the JoinStyle is given to ReadTextSpacingFields.
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return joinStyle;
                }
                default:
                    handler.SkipUnknownValue("SjsCtTextSpacingPoint", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Reads the single "val" key into Measure with ReadIntegerValue, just as
        /// ReadTextSpacingPercentFields does for DashStyle2. A change to how spacing values are
        /// parsed usually belongs in both methods.
        /// </summary>
        private static void ReadTextSpacingPointFields(JsonReader reader, JoinStyle b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        if (text == "val")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            switch (reader.TokenType)
                            {
                                case JsonToken.Null:
                                    b.Measure = null;
                                    break;
                                default:
                                    // The point value goes through the same integer helper as the
                                    // percent value, so any scaling or range check is done, if at
                                    // all, inside ReadIntegerValue.
                                    b.Measure = ReadIntegerValue(reader, handler);
                                    break;
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtTextSpacingPoint", text, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // Ending the stream here ends the loop without an error. The error comes from the
                // depth check in ReadTextSpacingPoint.
                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a ShapeSettings from a fill object, or returns null after the handler skips a
        /// non-object value.
        /// </summary>
        private static ShapeSettings ReadFillProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    ShapeSettings shapeSettings = new ShapeSettings();
                    // The depth is taken while the reader is still on StartObject, because its
                    // EndObject reports the same Depth. A value taken after the Read below would
                    // be one level deeper and would never match.
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    // ReadFillPropertiesFields returns on this object's EndObject, so the depth
                    // check below compares like with like.
                    ReadFillPropertiesFields(reader, shapeSettings, handler);
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return shapeSettings;
                }
                default:
                    handler.SkipUnknownValue("SjsEgFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Six fill keys each have their own target property: "noFill" goes to Shapes, "solidFill"
        /// to Group, "gradFill" to Transform, "blipFill" to Drawing, "pattFill" to TextBox and
        /// "grpFill" to Layout. ReadCharacterPropertiesFields handles the same six keys with the
        /// same nested readers but different targets. The two lists are separate code.
        /// </summary>
        private static void ReadFillPropertiesFields(JsonReader reader, ShapeSettings b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        // Several fill keys in one object are all stored. Nothing here clears the
                        // other properties, so choosing among them is left to whatever reads
                        // ShapeSettings.
                        switch (text)
                        {
                            case "noFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Shapes = null;
                                        break;
                                    default:
                                        // ReadNoFillProperties handles the "noFill" value even
                                        // when it is an empty object. Only a JSON null skips it
                                        // and stores null.
                                        b.Shapes = ReadNoFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "solidFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Group = null;
                                        break;
                                    default:
                                        // The solid fill's value is read by ReadColorChoice, so
                                        // Group holds whatever that reader returns, not a fill
                                        // wrapper of its own type.
                                        b.Group = ReadColorChoice(reader, handler);
                                        break;
                                }
                                break;
                            case "gradFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Transform = null;
                                        break;
                                    default:
                                        // Gradient values are read by ReadGradientFillProperties
                                        // into Transform. That reader must end on the gradient
                                        // object's EndObject for the outer loop to stay aligned.
                                        b.Transform = ReadGradientFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "blipFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Drawing = null;
                                        break;
                                    default:
                                        // Image fills go through ReadBlipFillProperties into
                                        // Drawing. This is a different reader from the ReadBlip
                                        // used for bullets in ReadBulletBlip.
                                        b.Drawing = ReadBlipFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "pattFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.TextBox = null;
                                        break;
                                    default:
                                        // Pattern fills are read by ReadPatternFillProperties into
                                        // TextBox.
                                        b.TextBox = ReadPatternFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "grpFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Layout = null;
                                        break;
                                    default:
                                        // "grpFill" is read by ReadGroupFillProperties into
                                        // Layout, the last of the six fill choices handled here.
                                        b.Layout = ReadGroupFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            default:
                                // Keys that are not fill choices are skipped under this object's
                                // label. A line or geometry key placed here is dropped rather than
                                // read.
                                handler.SkipUnknownProperty("SjsEgFillProperties", text, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a ShapeDetails from a character properties object, with the same fresh-reader
        /// step, depth check and fallback to the handler as the other entry methods.
        /// </summary>
        private static ShapeDetails ReadCharacterProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    ShapeDetails shapeDetails = new ShapeDetails();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    // The Fields method below can call more than a dozen nested readers. The depth
                    // check after it is the single point that catches any of them ending on the
                    // wrong token.
                    ReadCharacterPropertiesFields(reader, shapeDetails, handler);
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return shapeDetails;
                }
                default:
                    handler.SkipUnknownValue("SjsCtTextCharacterProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// The keys fall into four groups. Plain strings: "lang", "altLang", "b", "i", "u" and
        /// "strike". Numbers: "sz" through ReadIntegerValue and "baseline" through
        /// ReadPercentageValue. Nested objects: "ln", the four font keys, "rtl" and "extLst".
        /// Finally the six fill keys, also read by ReadFillPropertiesFields.
        /// </summary>
        private static void ReadCharacterPropertiesFields(JsonReader reader, ShapeDetails b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "lang":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Title = null;
                                        break;
                                    // A string property given an object or array is skipped by the
                                    // handler, and the property keeps its earlier value. A JSON
                                    // null, by contrast, clears it.
                                    case JsonToken.StartObject:
                                    case JsonToken.StartArray:
                                        handler.SkipUnknownValue("SjsCtTextCharacterProperties", text, reader);
                                        break;
                                    default:
                                        // Any scalar is accepted. Convert.ToString turns a number
                                        // or boolean token into text, so 12 becomes "12" and true
                                        // becomes "True". The text then passes through the
                                        // converter instance parameterized with XmlEntityEscaper
                                        // before it is stored.
                                        b.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        break;
                                }
                                break;
                            case "altLang":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Code = null;
                                        break;
                                    case JsonToken.StartObject:
                                    case JsonToken.StartArray:
                                        handler.SkipUnknownValue("SjsCtTextCharacterProperties", text, reader);
                                        break;
                                    default:
                                        // "altLang" uses the same string path as "lang" but is
                                        // stored in Code instead of Title.
                                        b.Code = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        break;
                                }
                                break;
                            case "sz":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Anchor = null;
                                        break;
                                    default:
                                        // "sz" is read by ReadIntegerValue into Anchor, the same
                                        // helper that reads the "val" members of the spacing
                                        // objects.
                                        b.Anchor = ReadIntegerValue(reader, handler);
                                        break;
                                }
                                break;
                            case "b":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Caption = null;
                                        break;
                                    case JsonToken.StartObject:
                                    case JsonToken.StartArray:
                                        handler.SkipUnknownValue("SjsCtTextCharacterProperties", text, reader);
                                        break;
                                    default:
                                        // "b" is not read as a JSON boolean here. Whatever scalar
                                        // arrives is turned into a string and stored in Caption,
                                        // so false is stored as "False".
                                        b.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        break;
                                }
                                break;
                            case "i":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Alias = null;
                                        break;
                                    case JsonToken.StartObject:
                                    case JsonToken.StartArray:
                                        handler.SkipUnknownValue("SjsCtTextCharacterProperties", text, reader);
                                        break;
                                    default:
                                        // "i" uses the same string path and is stored in Alias.
                                        b.Alias = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        break;
                                }
                                break;
                            case "u":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Tag = null;
                                        break;
                                    case JsonToken.StartObject:
                                    case JsonToken.StartArray:
                                        handler.SkipUnknownValue("SjsCtTextCharacterProperties", text, reader);
                                        break;
                                    default:
                                        // "u" is kept as a string in Tag, so any scalar is
                                        // accepted without a range check at this point.
                                        b.Tag = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        break;
                                }
                                break;
                            case "strike":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Source = null;
                                        break;
                                    case JsonToken.StartObject:
                                    case JsonToken.StartArray:
                                        handler.SkipUnknownValue("SjsCtTextCharacterProperties", text, reader);
                                        break;
                                    default:
                                        // "strike" is stored as a string in Source on the same
                                        // path as the other text keys.
                                        b.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        break;
                                }
                                break;
                            case "baseline":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Format = null;
                                        break;
                                    default:
                                        // "baseline" is read by ReadPercentageValue, not
                                        // ReadIntegerValue, and the result goes into Format.
                                        b.Format = ReadPercentageValue(reader, handler);
                                        break;
                                }
                                break;
                            case "ln":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Layout = null;
                                        break;
                                    default:
                                        // The line value is parsed by
                                        // DrawingJsonReader2.ReadLineProperties into Layout.
                                        // Methods in that class must follow the same
                                        // stop-on-last-token rule as the readers here.
                                        b.Layout = DrawingJsonReader2.ReadLineProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "latin":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Label = null;
                                        break;
                                    default:
                                        // The four font keys share ReadTextFont and differ only in
                                        // their target: "latin" goes to Label, "ea" to Subtitle,
                                        // "cs" to Footer and "sym" to Remark.
                                        b.Label = ReadTextFont(reader, handler);
                                        break;
                                }
                                break;
                            case "ea":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Subtitle = null;
                                        break;
                                    default:
                                        b.Subtitle = ReadTextFont(reader, handler);
                                        break;
                                }
                                break;
                            case "cs":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Footer = null;
                                        break;
                                    default:
                                        b.Footer = ReadTextFont(reader, handler);
                                        break;
                                }
                                break;
                            case "sym":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Remark = null;
                                        break;
                                    default:
                                        b.Remark = ReadTextFont(reader, handler);
                                        break;
                                }
                                break;
                            case "rtl":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Reference = null;
                                        break;
                                    default:
                                        // "rtl" is parsed by DrawingJsonReader2.ReadBooleanElement
                                        // and stored in Reference.
                                        b.Reference = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                        break;
                                }
                                break;
                            case "extLst":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.OptionSet = null;
                                        break;
                                    default:
                                        // "extLst" goes to ReadOfficeArtExtensionList into
                                        // OptionSet. That is the only key here whose value is an
                                        // extension list.
                                        b.OptionSet = ReadOfficeArtExtensionList(reader, handler);
                                        break;
                                }
                                break;
                            // From here the fill keys repeat ReadFillPropertiesFields with other
                            // targets: "noFill" goes to Paragraph, "solidFill" to TextFormat,
                            // "gradFill" to Bullet, "blipFill" to Hyperlink, "pattFill" to Comment
                            // and "grpFill" to Revision.
                            case "noFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Paragraph = null;
                                        break;
                                    default:
                                        b.Paragraph = ReadNoFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "solidFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.TextFormat = null;
                                        break;
                                    default:
                                        // As in ReadFillPropertiesFields, the solid fill is read
                                        // by ReadColorChoice, so TextFormat holds that reader's
                                        // result.
                                        b.TextFormat = ReadColorChoice(reader, handler);
                                        break;
                                }
                                break;
                            case "gradFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Bullet = null;
                                        break;
                                    default:
                                        b.Bullet = ReadGradientFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "blipFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Hyperlink = null;
                                        break;
                                    default:
                                        b.Hyperlink = ReadBlipFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "pattFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Comment = null;
                                        break;
                                    default:
                                        b.Comment = ReadPatternFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            case "grpFill":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Revision = null;
                                        break;
                                    default:
                                        // Several fill keys may be present at once, and each is
                                        // kept, as in ReadFillPropertiesFields.
                                        b.Revision = ReadGroupFillProperties(reader, handler);
                                        break;
                                }
                                break;
                            default:
                                // Keys not listed above are skipped under the character properties
                                // label, and the object read continues.
                                handler.SkipUnknownProperty("SjsCtTextCharacterProperties", text, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a LabelText2 from a font object. It is called once for each of the four font keys
        /// in character properties.
        /// </summary>
        private static LabelText2 ReadTextFont(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    LabelText2 labelText = new LabelText2();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    // On return the reader is on the font object's EndObject. The check below
                    // confirms that before the LabelText2 is handed back.
                    ReadTextFontFields(reader, labelText, handler);
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return labelText;
                }
                default:
                    handler.SkipUnknownValue("SjsCtTextFont", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Reads only "typeface" into Text, using the same scalar-to-string conversion as the
        /// string keys of character properties. An object or array value is skipped and Text stays
        /// as it was.
        /// </summary>
        private static void ReadTextFontFields(JsonReader reader, LabelText2 b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        if (text == "typeface")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            switch (reader.TokenType)
                            {
                                case JsonToken.Null:
                                    b.Text = null;
                                    break;
                                case JsonToken.StartObject:
                                case JsonToken.StartArray:
                                    handler.SkipUnknownValue("SjsCtTextFont", text, reader);
                                    break;
                                default:
                                    // A numeric typeface such as 10 is stored as the text "10". No
                                    // check that the value is a real font name is made here.
                                    b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                            }
                        }
                        else
                        {
                            // Other font members are consumed by the handler, so a font object
                            // with extra keys still yields a LabelText2.
                            handler.SkipUnknownProperty("SjsCtTextFont", text, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a ChartDataHolder that holds only the "txData" member. ReadChartText reads both
        /// "txData" and "rich".
        /// </summary>
        private static ChartDataHolder ReadChartTextData(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    ChartDataHolder chartDataHolder = new ChartDataHolder();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    ReadChartTextDataFields(reader, chartDataHolder, handler);
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return chartDataHolder;
                }
                default:
                    // The same label is given to the handler here and for unknown keys in
                    // ReadChartTextDataFields, so both kinds of skip are reported under one name.
                    handler.SkipUnknownValue("SjsJsonAnonymousType183", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Reads "txData" into Data with ReadTextDataValue. A "rich" key is not recognised here and
        /// goes to the handler as unknown.
        /// </summary>
        private static void ReadChartTextDataFields(JsonReader reader, ChartDataHolder b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        if (text == "txData")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            switch (reader.TokenType)
                            {
                                case JsonToken.Null:
                                    b.Data = null;
                                    break;
                                default:
                                    // ReadTextDataValue is shared with ReadChartTextFields, so
                                    // both chart text shapes parse "txData" the same way.
                                    b.Data = ReadTextDataValue(reader, handler);
                                    break;
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsJsonAnonymousType183", text, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a ValueFormatHolder from the Chart namespace, written out in full. It holds the
        /// rich text branch of a chart text object.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ValueFormatHolder ReadRichTextHolder(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    var formatHolder = new GrapeCity.Documents.Excel.AutoIo.Chart.ValueFormatHolder();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    // The Fields method stops on this object's EndObject, which shares the Depth
                    // taken from StartObject above.
                    ReadRichTextHolderFields(reader, formatHolder, handler);
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return formatHolder;
                }
                default:
                    handler.SkipUnknownValue("SjsJsonAnonymousType185", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Stores "rich" into ValueFormat through ReadTextBody, matching the rich branch of
        /// ReadChartTextFields.
        /// </summary>
        private static void ReadRichTextHolderFields(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ValueFormatHolder b, UnknownValueHandler handler)
        {
            // Only "rich" is read. "txData", which ReadChartTextFields accepts, is skipped here as
            // unknown.
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        if (text == "rich")
                        {
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            switch (reader.TokenType)
                            {
                                case JsonToken.Null:
                                    b.ValueFormat = null;
                                    break;
                                default:
                                    // ReadTextBody must leave the reader on the body's closing
                                    // token; otherwise the Read at the bottom of the loop skips or
                                    // repeats a member.
                                    b.ValueFormat = ReadTextBody(reader, handler);
                                    break;
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsJsonAnonymousType185", text, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a DataFormatPair from a chart text object that may carry both a data reference
        /// and rich text.
        /// </summary>
        private static DataFormatPair ReadChartText(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    DataFormatPair dataFormatPair = new DataFormatPair();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    ReadChartTextFields(reader, dataFormatPair, handler);
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return dataFormatPair;
                }
                default:
                    handler.SkipUnknownValue("SjsCtText", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Stores "txData" in Data through ReadTextDataValue and "rich" in Format through
        /// ReadTextBody. Both may be present and both are kept; this method does not choose between
        /// them.
        /// </summary>
        private static void ReadChartTextFields(JsonReader reader, DataFormatPair b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "txData":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Data = null;
                                        break;
                                    default:
                                        b.Data = ReadTextDataValue(reader, handler);
                                        break;
                                }
                                break;
                            case "rich":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Format = null;
                                        break;
                                    default:
                                        // Unlike ReadRichTextHolderFields, which puts the text
                                        // body in ValueFormat, this branch stores it in Format on
                                        // the DataFormatPair.
                                        b.Format = ReadTextBody(reader, handler);
                                        break;
                                }
                                break;
                            default:
                                // Any key besides the two text forms is consumed by the handler
                                // under this object's label.
                                handler.SkipUnknownProperty("SjsCtText", text, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Builds a ChartPartSet from a shape properties object that can hold a transform, preset
        /// geometry and line.
        /// </summary>
        private static ChartPartSet ReadChartShapeProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    ChartPartSet chartPartSet = new ChartPartSet();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    ReadChartShapePropertiesFields(reader, chartPartSet, handler);
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return chartPartSet;
                }
                default:
                    handler.SkipUnknownValue("SjsJsonAnonymousType190", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }

        /// <summary>
        /// Stores "xfrm" in Layout through ReadTransform2d, "prstGeom" in Palette through
        /// ReadPresetGeometry2d, and "ln" in Theme through DrawingJsonReader2.ReadLineProperties.
        /// No fill keys are read here, so a fill member goes to the handler as unknown.
        /// </summary>
        private static void ReadChartShapePropertiesFields(JsonReader reader, ChartPartSet b, UnknownValueHandler handler)
        {
            while (true)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text = (string)reader.Value;
                        switch (text)
                        {
                            case "xfrm":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Layout = null;
                                        break;
                                    default:
                                        b.Layout = ReadTransform2d(reader, handler);
                                        break;
                                }
                                break;
                            case "prstGeom":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Palette = null;
                                        break;
                                    default:
                                        b.Palette = ReadPresetGeometry2d(reader, handler);
                                        break;
                                }
                                break;
                            case "ln":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                switch (reader.TokenType)
                                {
                                    case JsonToken.Null:
                                        b.Theme = null;
                                        break;
                                    default:
                                        // The line reader is the same DrawingJsonReader2 method
                                        // used for "ln" in character properties. Here the result
                                        // goes into Theme rather than Layout.
                                        b.Theme = DrawingJsonReader2.ReadLineProperties(reader, handler);
                                        break;
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType190", text, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                if (!reader.Read())
                    break;
            }
        }

        /// <summary>
        /// Returns a ShapeStyleSet for a shape properties object. This method only does the entry
        /// steps; the members are filled elsewhere.
        /// </summary>
        private static ShapeStyleSet ReadShapeProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    // The set is created here and passed in, so the DrawingJsonReader2 method
                    // fills an object that this method then returns.
                    ShapeStyleSet shapeStyleSet = new ShapeStyleSet();
                    int depth = reader.Depth;
                    if (!reader.Read())
                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                    // DrawingJsonReader2 fills the set; a two-argument call here would recurse
                    // into this method instead.
                    DrawingJsonReader2.ReadShapeProperties(reader, shapeStyleSet, handler);
                    // This check also covers the DrawingJsonReader2 method. It must end on the
                    // EndObject that matches the StartObject whose Depth was recorded above.
                    if (reader.Depth != depth)
                        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                    return shapeStyleSet;
                }
                default:
                    handler.SkipUnknownValue("SjsCtShapeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                    return null;
            }
        }
    }
}
