/*
 * Turns the JSON form of drawing effects (bevels, effect lists, blur and inner shadows, named
 * values, effect references and several alpha effects) into model objects, reading straight from a
 * Newtonsoft JsonReader that every method shares. Each Read method checks that the reader is on a
 * StartObject and records its depth. It then steps onto the first token inside, hands over to the
 * matching Populate method, and checks that the reader has come back to the same depth. Each
 * Populate method loops over tokens. A property name picks which member to fill, an explicit JSON
 * null clears that member, unknown names go to the UnknownValueHandler, and the object's EndObject
 * ends the loop. Because the loop calls Read after every property, any nested reader must leave
 * the reader on the last token of the value it consumed.
 */
using System;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
        /// <summary>
        /// Fills an existing target from the tokens of one JSON object, and has no paired Read
        /// method here, so the caller must already have moved past the StartObject. On entry the
        /// reader sits on the first property name, or on EndObject for an empty object, which
        /// returns at once and leaves target untouched. "w" goes to Start, "h" goes to End and
        /// "prst" goes to Label. A duplicate key overwrites the earlier value, because each
        /// occurrence is simply assigned again.
        /// </summary>
        private static void PopulateBevel(JsonReader reader, Segment target, UnknownValueHandler handler)
        {
            // The do-while handles the current token before it reads the next one, so the token
            // the caller left the reader on is the first one processed. When Read returns false
            // before an EndObject appears, the loop ends and the method returns without an error
            // of its own.
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // For a PropertyName token, Newtonsoft puts the name in Value as a string,
                        // so the cast holds for this branch.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "w":
                                // Moves from the property name onto its value. A false result
                                // means the input ended right after a name, which is reported as
                                // truncation instead of leaving the property half-read.
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    // An explicit null sets the member to null. Leaving the key
                                    // out keeps whatever the new object was constructed with, so
                                    // "absent" and "null" can differ. Any other token goes to
                                    // ReadIntegerValue with the reader on that value token.
                                    if (reader.TokenType == JsonToken.Null) { target.Start = null; }
                                    else { target.Start = ReadIntegerValue(reader, handler); }
                                }
                                break;
                            // "h" follows the same read-value, null-or-integer pattern as "w" but
                            // stores into End.
                            case "h":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.End = null; }
                                    else { target.End = ReadIntegerValue(reader, handler); }
                                }
                                break;
                            case "prst":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    // An object or array under "prst" is skipped through the
                                    // handler and Label keeps its previous value instead of
                                    // becoming null. A scalar is turned into text with
                                    // Convert.ToString, so the number 3 becomes "3", and that text
                                    // is passed through the shared ValueConverter instance before
                                    // it is stored.
                                    if (reader.TokenType == JsonToken.Null) { target.Label = null; }
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtBevel", propertyName, reader); }
                                    else { target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); }
                                }
                                break;
                            // Any other key goes to the handler together with the property name.
                            // The handler is given the reader while it is still on the name, so
                            // that the following reader.Read() in the loop condition lands on the
                            // next sibling.
                            default: handler.SkipUnknownProperty("SjsCtBevel", propertyName, reader); break;
                        }
                        break;
                    // Returning here leaves the reader on this object's EndObject. The calling
                    // Read method's depth check relies on that, as does the loop of any enclosing
                    // Populate method, whose next Read moves past it.
                    case JsonToken.EndObject:
                        return;
                    // Any token other than a property name or the closing brace inside an object,
                    // such as a bare value where a key should be, stops the load with an
                    // exception.
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Builds a ChartFormat2 from an "effectLst" object. It returns null, without throwing,
        /// when the reader is on something other than an object, so callers that assign the result
        /// end up storing null in that case.
        /// </summary>
        private static ChartFormat2 ReadEffectList(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not been advanced yet reports None. One Read moves it onto the
            // first token, so the method works both at the start of a stream and when it is called
            // for a nested value.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A string, number, array or similar value where an object is expected is passed to
            // the handler with the start-object marker in place of a property name, and no object
            // is created.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtEffectList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ChartFormat2 result = new ChartFormat2();
            // Records the depth of the StartObject. In Newtonsoft the matching EndObject reports
            // that same depth, so for a value object under a root property both tokens report
            // depth 1.
            int depth = reader.Depth;
            // Steps from the StartObject onto the first property, or onto EndObject when the
            // object is {}. Input that ends right after the brace counts as truncation.
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateEffectList(reader, result, handler);
            // This fails if the Populate loop stopped on a token at another depth, so a result is
            // never returned while the reader is somewhere other than the object's closing brace.
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// Sends each known effect key to its own reader and its own member. "blur" goes to Format,
        /// "fillOverlay" to Data, "glow" to Options, "innerShdw" to Axis, "outerShdw" to Grid,
        /// "prstShdw" to Legend, "reflection" to Marker and "softEdge" to Title. Several effects
        /// can be present at once, and nothing here limits them to one.
        /// </summary>
        private static void PopulateEffectList(JsonReader reader, ChartFormat2 target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "blur":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    // Every member of ChartFormat2 follows the same rule: a JSON
                                    // null clears it, and anything else is handed to the nested
                                    // reader with the reader on the value's first token.
                                    if (reader.TokenType == JsonToken.Null) { target.Format = null; }
                                    else { target.Format = ReadBlur2(reader, handler); }
                                }
                                break;
                            case "fillOverlay":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Data = null; }
                                    else { target.Data = ReadFillOverlayEffect(reader, handler); }
                                }
                                break;
                            case "glow":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Options = null; }
                                    else { target.Options = ReadGlowEffect(reader, handler); }
                                }
                                break;
                            case "innerShdw":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    // ReadInnerShadow is defined below. Given {"innerShdw": 5}, it
                                    // sees a non-object, lets the handler skip it and returns
                                    // null, so Axis is set to null even though the key was
                                    // present.
                                    if (reader.TokenType == JsonToken.Null) { target.Axis = null; }
                                    else { target.Axis = ReadInnerShadow(reader, handler); }
                                }
                                break;
                            case "outerShdw":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Grid = null; }
                                    else { target.Grid = ReadOuterShadowEffect(reader, handler); }
                                }
                                break;
                            case "prstShdw":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Legend = null; }
                                    else { target.Legend = ReadPresetShadowEffect(reader, handler); }
                                }
                                break;
                            case "reflection":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Marker = null; }
                                    else { target.Marker = ReadReflectionEffect(reader, handler); }
                                }
                                break;
                            case "softEdge":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Title = null; }
                                    else { target.Title = ReadSoftEdgesEffect(reader, handler); }
                                }
                                break;
                            // Keys outside the eight known effects are skipped through the
                            // handler, which leaves the rest of the list readable.
                            default: handler.SkipUnknownProperty("SjsCtEffectList", propertyName, reader); break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads one object holding a blur radius, a distance and a direction into a TriColor. It
        /// uses the same None, StartObject, depth-check sequence as the other Read methods and
        /// returns null for a non-object value.
        /// </summary>
        private static TriColor ReadBlurShadow(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType449", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            TriColor result = new TriColor();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateBlurShadow(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// "blurRad" goes to Start, "dist" to Middle and "dir" to End. All three go through
        /// ReadIntegerValue, so the key order in the JSON does not matter.
        /// </summary>
        private static void PopulateBlurShadow(JsonReader reader, TriColor target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "blurRad":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Start = null; }
                                    else { target.Start = ReadIntegerValue(reader, handler); }
                                }
                                break;
                            case "dist":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Middle = null; }
                                    else { target.Middle = ReadIntegerValue(reader, handler); }
                                }
                                break;
                            case "dir":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.End = null; }
                                    else { target.End = ReadIntegerValue(reader, handler); }
                                }
                                break;
                            default: handler.SkipUnknownProperty("SjsJsonAnonymousType449", propertyName, reader); break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an "innerShdw" object into a ShapeFormat5. When the value is not an object, the
        /// handler skips it and the caller, PopulateEffectList, gets null.
        /// </summary>
        private static ShapeFormat5 ReadInnerShadow(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtInnerShadowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShapeFormat5 result = new ShapeFormat5();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateInnerShadow(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// Three integer geometry keys and five colour forms each go to a separate ShapeFormat5
        /// member. "blurRad" lands in LineColor, "dist" in FillColor and "dir" in ShadowColor.
        /// </summary>
        private static void PopulateInnerShadow(JsonReader reader, ShapeFormat5 target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "blurRad":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.LineColor = null; }
                                    else { target.LineColor = ReadIntegerValue(reader, handler); }
                                }
                                break;
                            case "dist":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.FillColor = null; }
                                    else { target.FillColor = ReadIntegerValue(reader, handler); }
                                }
                                break;
                            case "dir":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.ShadowColor = null; }
                                    else { target.ShadowColor = ReadIntegerValue(reader, handler); }
                                }
                                break;
                            // The colour keys go to Position ("scrgbClr"), Size ("srgbClr"),
                            // Rotation ("hslClr"), Flip ("sysClr"), Anchor ("schemeClr") and
                            // Margin ("prstClr"). No check stops more than one colour form from
                            // being set in the same object, so if two appear, both are kept.
                            case "scrgbClr":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Position = null; }
                                    else { target.Position = ReadScRgbColor(reader, handler); }
                                }
                                break;
                            case "srgbClr":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Size = null; }
                                    else { target.Size = ReadSrgbColor(reader, handler); }
                                }
                                break;
                            case "hslClr":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Rotation = null; }
                                    else { target.Rotation = ReadHslColor(reader, handler); }
                                }
                                break;
                            case "sysClr":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Flip = null; }
                                    else { target.Flip = ReadSystemColor(reader, handler); }
                                }
                                break;
                            case "schemeClr":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Anchor = null; }
                                    else { target.Anchor = ReadSchemeColor(reader, handler); }
                                }
                                break;
                            case "prstClr":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Margin = null; }
                                    else { target.Margin = ReadPresetColor(reader, handler); }
                                }
                                break;
                            default: handler.SkipUnknownProperty("SjsCtInnerShadowEffect", propertyName, reader); break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads a wrapper object that can hold either an effect list or an effect container into a
        /// TextStyle5. It follows the usual Read sequence and returns null when the value is not an
        /// object.
        /// </summary>
        private static TextStyle5 ReadEffectProperties(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsEgEffectProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            TextStyle5 result = new TextStyle5();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateEffectProperties(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// "effectLst" goes to Font and "effectDag" goes to Effects. Both can be filled from the
        /// same object, because each key is handled on its own.
        /// </summary>
        private static void PopulateEffectProperties(JsonReader reader, TextStyle5 target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "effectLst":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    // This is one place in the file where one shown reader calls
                                    // another. ReadEffectList starts on the value's StartObject
                                    // and returns with the reader on its EndObject, which is where
                                    // this loop expects to be before it reads the next property.
                                    if (reader.TokenType == JsonToken.Null) { target.Font = null; }
                                    else { target.Font = ReadEffectList(reader, handler); }
                                }
                                break;
                            case "effectDag":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    if (reader.TokenType == JsonToken.Null) { target.Effects = null; }
                                    else { target.Effects = ReadEffectContainerChoice(reader, handler); }
                                }
                                break;
                            default: handler.SkipUnknownProperty("SjsEgEffectProperties", propertyName, reader); break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads a small object of two strings into a KeyValueEntry. It returns null, after the
        /// handler has skipped the value, when the token is not a StartObject.
        /// </summary>
        private static KeyValueEntry ReadNamedValue(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType459", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            KeyValueEntry result = new KeyValueEntry();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateNamedValue(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// The JSON key "type" fills Name and the key "name" fills Value. An empty object gives an
        /// entry with both members left as constructed.
        /// </summary>
        private static void PopulateNamedValue(JsonReader reader, KeyValueEntry target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "type":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    // As with "prst" in the bevel, a nested object or array is
                                    // skipped and Name is left unchanged. A scalar such as true
                                    // becomes "True" through Convert.ToString before the converter
                                    // runs.
                                    if (reader.TokenType == JsonToken.Null) { target.Name = null; }
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsJsonAnonymousType459", propertyName, reader); }
                                    else { target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); }
                                }
                                break;
                            case "name":
                                if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                                else
                                {
                                    // "name" uses the same string path as "type", so null clears
                                    // Value and a structured value leaves it as it was.
                                    if (reader.TokenType == JsonToken.Null) { target.Value = null; }
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsJsonAnonymousType459", propertyName, reader); }
                                    else { target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); }
                                }
                                break;
                            default: handler.SkipUnknownProperty("SjsJsonAnonymousType459", propertyName, reader); break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an alpha-modulate object into a FillWrapper. This reader is also reached from
        /// PopulateAlphaModulateContainer below, so its depth check guards that nested path as
        /// well.
        /// </summary>
        private static FillWrapper ReadAlphaModulateEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAlphaModulateEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            FillWrapper result = new FillWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateAlphaModulateEffect(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// Recognises a single key, "cont", whose value is read by ReadEffectContainerChoice into
        /// Fill. Every other key goes to the handler.
        /// </summary>
        private static void PopulateAlphaModulateEffect(JsonReader reader, FillWrapper target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // With only one known key, an if/else takes the place of the switch used
                        // elsewhere, and the default branch becomes the else that skips unknown
                        // properties.
                        if (propertyName == "cont")
                        {
                            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                            else
                            {
                                if (reader.TokenType == JsonToken.Null) { target.Fill = null; }
                                else { target.Fill = ReadEffectContainerChoice(reader, handler); }
                            }
                        }
                        else { handler.SkipUnknownProperty("SjsCtAlphaModulateEffect", propertyName, reader); }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an object that carries one effect reference into a TitleWrapper. A non-object
        /// value is skipped by the handler and gives null.
        /// </summary>
        private static TitleWrapper ReadEffectReference(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType477", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            TitleWrapper result = new TitleWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateEffectReference(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// Only "effect" is read, through ReadEffectReference2, into Title. A JSON null clears
        /// Title, and any other key is skipped.
        /// </summary>
        private static void PopulateEffectReference(JsonReader reader, TitleWrapper target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "effect")
                        {
                            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                            else
                            {
                                if (reader.TokenType == JsonToken.Null) { target.Title = null; }
                                else { target.Title = ReadEffectReference2(reader, handler); }
                            }
                        }
                        else { handler.SkipUnknownProperty("SjsJsonAnonymousType477", propertyName, reader); }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an object wrapping an "alphaBiLevel" value into an AxisWrapper, following the same
        /// entry checks and closing depth check as the other readers.
        /// </summary>
        private static AxisWrapper ReadAlphaBiLevelEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType479", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            AxisWrapper result = new AxisWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateAlphaBiLevelEffect(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// A single known key, "alphaBiLevel", has its value read by ReadAlphaBiLevel into Axis.
        /// Extra keys are skipped, so an object such as {"alphaBiLevel":{...},"x":1} still loads.
        /// </summary>
        private static void PopulateAlphaBiLevelEffect(JsonReader reader, AxisWrapper target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "alphaBiLevel")
                        {
                            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                            else
                            {
                                if (reader.TokenType == JsonToken.Null) { target.Axis = null; }
                                else { target.Axis = ReadAlphaBiLevel(reader, handler); }
                            }
                        }
                        else { handler.SkipUnknownProperty("SjsJsonAnonymousType479", propertyName, reader); }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an object wrapping an "alphaCeiling" value into a LegendWrapper, or returns null
        /// after the handler skips a value that is not an object.
        /// </summary>
        private static LegendWrapper ReadAlphaCeilingEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType481", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            LegendWrapper result = new LegendWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateAlphaCeilingEffect(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// The "alphaCeiling" value is read by ReadAlphaCeiling into Legend. When the key is
        /// missing, Legend keeps its constructed value instead of being set to null.
        /// </summary>
        private static void PopulateAlphaCeilingEffect(JsonReader reader, LegendWrapper target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "alphaCeiling")
                        {
                            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                            else
                            {
                                if (reader.TokenType == JsonToken.Null) { target.Legend = null; }
                                else { target.Legend = ReadAlphaCeiling(reader, handler); }
                            }
                        }
                        else { handler.SkipUnknownProperty("SjsJsonAnonymousType481", propertyName, reader); }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an object wrapping an "alphaFloor" value into a PlotWrapper, using the same depth
        /// recording and check as the readers above.
        /// </summary>
        private static PlotWrapper ReadAlphaFloorEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType483", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            PlotWrapper result = new PlotWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateAlphaFloorEffect(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// The "alphaFloor" value goes through ReadAlphaFloor into Plot. A duplicate key is read
        /// twice, and the later value wins.
        /// </summary>
        private static void PopulateAlphaFloorEffect(JsonReader reader, PlotWrapper target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "alphaFloor")
                        {
                            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                            else
                            {
                                if (reader.TokenType == JsonToken.Null) { target.Plot = null; }
                                else { target.Plot = ReadAlphaFloor(reader, handler); }
                            }
                        }
                        else { handler.SkipUnknownProperty("SjsJsonAnonymousType483", propertyName, reader); }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an object wrapping an "alphaInv" value into a SeriesWrapper, and returns null when
        /// the value is not an object.
        /// </summary>
        private static SeriesWrapper ReadAlphaInverseEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType485", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            SeriesWrapper result = new SeriesWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateAlphaInverseEffect(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// Unlike its neighbours, "alphaInv" is read by the general ReadColorChoice instead of a
        /// dedicated alpha reader, and the result is stored in Series.
        /// </summary>
        private static void PopulateAlphaInverseEffect(JsonReader reader, SeriesWrapper target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "alphaInv")
                        {
                            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                            else
                            {
                                if (reader.TokenType == JsonToken.Null) { target.Series = null; }
                                else { target.Series = ReadColorChoice(reader, handler); }
                            }
                        }
                        else { handler.SkipUnknownProperty("SjsJsonAnonymousType485", propertyName, reader); }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an object wrapping an "alphaMod" value into a FormatWrapper. This adds a second
        /// object level above the alpha-modulate effect itself.
        /// </summary>
        private static FormatWrapper ReadAlphaModulateContainer(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType487", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            FormatWrapper result = new FormatWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateAlphaModulateContainer(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        private static void PopulateAlphaModulateContainer(JsonReader reader, FormatWrapper target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "alphaMod")
                        {
                            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                            else
                            {
                                // The value goes through ReadAlphaModulateEffect above. For
                                // {"alphaMod":{"cont":{...}}} this reader handles the outer
                                // object, that reader handles the inner one, and the effect
                                // container is stored in the inner FillWrapper's Fill. Each level
                                // checks its own depth.
                                if (reader.TokenType == JsonToken.Null) { target.Format = null; }
                                else { target.Format = ReadAlphaModulateEffect(reader, handler); }
                            }
                        }
                        else { handler.SkipUnknownProperty("SjsJsonAnonymousType487", propertyName, reader); }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
        /// <summary>
        /// Reads an object wrapping an "alphaModFix" value into a BorderWrapper, with the usual
        /// handling of a reader that has not started and of values that are not objects.
        /// </summary>
        private static BorderWrapper ReadAlphaModFixEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType489", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            BorderWrapper result = new BorderWrapper();
            int depth = reader.Depth;
            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
            PopulateAlphaModFixEffect(reader, result, handler);
            if (reader.Depth != depth) { throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position."); }
            return result;
        }
        /// <summary>
        /// The single known key, "alphaModFix", is read by ReadAlphaModulateFixed into Border. Any
        /// other key is skipped, and the loop returns on this object's EndObject so the caller's
        /// depth check passes.
        /// </summary>
        private static void PopulateAlphaModFixEffect(JsonReader reader, BorderWrapper target, UnknownValueHandler handler)
        {
            do switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "alphaModFix")
                        {
                            if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); }
                            else
                            {
                                if (reader.TokenType == JsonToken.Null) { target.Border = null; }
                                else { target.Border = ReadAlphaModulateFixed(reader, handler); }
                            }
                        }
                        else { handler.SkipUnknownProperty("SjsJsonAnonymousType489", propertyName, reader); }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default: throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                } while (reader.Read());
        }
    }
}
