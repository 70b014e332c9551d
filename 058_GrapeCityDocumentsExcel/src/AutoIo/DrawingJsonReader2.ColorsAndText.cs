/*
 * Loads drawing objects from a Newtonsoft JSON token stream into Drawing model instances: text
 * fields, list styles, percentage wrappers, string references, and HSL, system and preset colours.
 * Each Read method takes a reader on a value, or on None before the first token. For a non-object
 * it hands the value to the UnknownValueHandler and returns null. Otherwise it creates the target,
 * steps inside the object, calls the matching Populate method and checks that the reader ended at
 * the object's own depth. Populate methods walk the property names, assign recognised keys to the
 * target, give every other key to the handler and return on EndObject. Nested objects are read by
 * calling sibling Read methods, so every call shares one forward-only cursor, and each step must
 * leave it on the last token of the value it consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Fills a TextureFill from one object's properties. The reader starts on the first token
        /// after the object's StartObject, and the method returns with it on that object's
        /// EndObject. Keys map as id to Name, type to Path, rPr to Color, pPr to Paint and t to
        /// Stop. Any other key is reported under the SjsCtTextField tag. The caller must already
        /// have stepped past StartObject and is responsible for any depth check afterwards.
        /// </summary>
        private static void PopulateTextRun(Newtonsoft.Json.JsonReader reader, Drawing.TextureFill target, UnknownValueHandler context)
        {
            // The do-while examines the current token before reading again. Each case leaves the
            // reader on the last token it handled, and the Read in the while condition moves to
            // the next property name or to EndObject. If that Read returns false because input ran
            // out, the loop ends and the method returns without throwing.
            do switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // Newtonsoft reports a PropertyName token's Value as the name string,
                        // which the switch below matches.
                        string propName = (string)reader.Value;
                        // Keys are matched exactly and case-sensitively. A key that appears twice
                        // is processed twice, so its last occurrence decides the member's value.
                        switch (propName)
                        {
                            case "id":
                                // Advances from the name to its value. Running out of input here
                                // means the object was cut off in the middle of a property, so
                                // loading aborts instead of leaving Name unset.
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // An explicit JSON null clears Name, overriding any value from an
                                // earlier duplicate key. For example, {"id":"a","id":null} leaves
                                // Name null.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    // Name expects a scalar, so an array or object value is handed
                                    // to the handler under this key, and Name keeps whatever it
                                    // held. The loop's next Read then assumes the handler left the
                                    // reader on that value's closing token.
                                    context.SkipUnknownValue("SjsCtTextField", propName, reader);
                                }
                                else
                                {
                                    // Any other scalar is turned into text with Convert.ToString
                                    // before the XmlEntityEscaper converter runs. A number 12
                                    // becomes "12", and a boolean true becomes "True".
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // type follows exactly the same scalar rules as id, but it writes
                            // Path. A later type key replaces an earlier one.
                            case "type":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Path = null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    context.SkipUnknownValue("SjsCtTextField", propName, reader);
                                }
                                else
                                {
                                    target.Path = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // rPr is not filtered by token type here. Any non-null value goes
                            // straight to ReadCharacterProperties2, which receives the reader on
                            // the value's first token and must return on that value's last token,
                            // since only the loop's Read moves on to the next key.
                            case "rPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Color = null;
                                }
                                else
                                {
                                    target.Color = ReadCharacterProperties2(reader, context);
                                }
                                break;
                            // pPr reuses ReadParagraphProperties, the same helper
                            // PopulateTextListStyle uses for every level, and stores its result in
                            // Paint.
                            case "pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Paint = null;
                                }
                                else
                                {
                                    target.Paint = ReadParagraphProperties(reader, context);
                                }
                                break;
                            // The t value goes through ReadTextRunString whatever its token type.
                            // A JSON null is intercepted first and clears Stop without calling
                            // that helper.
                            case "t":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Stop = null;
                                }
                                else
                                {
                                    target.Stop = ReadTextRunString(reader, context);
                                }
                                break;
                            default:
                                // Unrecognised keys go to the handler with the SjsCtTextField tag.
                                // This continue jumps straight to the while condition, the same
                                // point that the break-then-continue path of the known keys
                                // reaches.
                                context.SkipUnknownProperty("SjsCtTextField", propName, reader);
                                continue;
                        }
                        // Reached after every recognised key. In a do-while, continue evaluates
                        // the condition, so the reader steps off the value just consumed.
                        continue;
                    // Population ends on this object's EndObject with the reader still on it. That
                    // is the position the Read wrappers' depth comparison expects.
                    case Newtonsoft.Json.JsonToken.EndObject: return;
                    default:
                        // Any other token where a property name or EndObject belongs, such as a
                        // bare value or StartArray, means the reader is out of step with the
                        // object, so loading aborts.
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            while (reader.Read());
        }


        /// <summary>
        /// Builds a PictureFill from an object value. It returns null for anything that is not an
        /// object, so callers must accept null for strings, numbers, arrays and empty input alike.
        /// </summary>
        private static Drawing.PictureFill ReadTextListStyle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            // A reader that has not produced a token yet reports None, and one Read brings it to
            // the first token. The return value is ignored, so an empty stream stays at None and
            // falls into the non-object branch below.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            // Strings, numbers and arrays are skipped through the handler with the start-object
            // marker rather than rejected. The method yields null, so the caller's member ends up
            // null just as it would for a JSON null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) { context.SkipUnknownValue("SjsCtTextListStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); return null; }
            var result = new Drawing.PictureFill();
            // Depth is captured while the reader is on StartObject, and Newtonsoft gives the
            // matching EndObject the same depth. For {"lst":{...}}, the inner StartObject and its
            // EndObject both report depth 1.
            var depth = reader.Depth;
            // Steps past StartObject so Populate starts on the first property name, or on
            // EndObject for {}. Input that ends right after the brace throws.
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateTextListStyle(reader, result, context);
            // A reader left at a different depth from the opening brace, for example inside an
            // unclosed child object, makes loading fail instead of returning the partly filled
            // PictureFill.
            if (reader.Depth != depth) throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Maps the default paragraph properties and nine level entries onto PictureFill's ten
        /// Layer members, plus extLst onto ImageData. Each Layer index is one above its level
        /// number because defPPr takes Layer1, so lvl3pPr lands in Layer4 and lvl9pPr in Layer10.
        /// Keys missing from the JSON leave their Layer untouched.
        /// </summary>
        private static void PopulateTextListStyle(Newtonsoft.Json.JsonReader reader, Drawing.PictureFill target, UnknownValueHandler context)
        {
            do switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propName = (string)reader.Value;
                        switch (propName)
                        {
                            // defPPr fills Layer1. A null value clears the member rather than
                            // skipping it, so {"defPPr":null} gives Layer1 null even if an earlier
                            // duplicate had set it.
                            case "defPPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer1 = null;
                                }
                                else
                                {
                                    target.Layer1 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            // lvl1pPr through lvl9pPr repeat the defPPr steps, each one Layer
                            // higher. Adding or reordering a level must keep this one-up pairing
                            // between key and Layer.
                            case "lvl1pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer2 = null;
                                }
                                else
                                {
                                    target.Layer2 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            case "lvl2pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer3 = null;
                                }
                                else
                                {
                                    target.Layer3 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            case "lvl3pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer4 = null;
                                }
                                else
                                {
                                    target.Layer4 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            case "lvl4pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer5 = null;
                                }
                                else
                                {
                                    target.Layer5 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            // For example, lvl5pPr is read by ReadParagraphProperties and lands in
                            // Layer6, not Layer5.
                            case "lvl5pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer6 = null;
                                }
                                else
                                {
                                    target.Layer6 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            case "lvl6pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer7 = null;
                                }
                                else
                                {
                                    target.Layer7 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            case "lvl7pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer8 = null;
                                }
                                else
                                {
                                    target.Layer8 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            case "lvl8pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer9 = null;
                                }
                                else
                                {
                                    target.Layer9 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            // The highest level, lvl9pPr, fills Layer10, the last Layer member
                            // used here. A lvl10pPr key matches no case and would go to the
                            // handler.
                            case "lvl9pPr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layer10 = null;
                                }
                                else
                                {
                                    target.Layer10 = ReadParagraphProperties(reader, context);
                                }
                                break;
                            // extLst is the only key in this object not read by
                            // ReadParagraphProperties. ReadOfficeArtExtensionList parses it into
                            // ImageData.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.ImageData = null;
                                }
                                else
                                {
                                    target.ImageData = ReadOfficeArtExtensionList(reader, context);
                                }
                                break;
                            default:
                                // Unknown keys are passed to the handler under SjsCtTextListStyle.
                                // The break then reaches the outer continue, so the loop's Read
                                // advances exactly as it does for known keys.
                                context.SkipUnknownProperty("SjsCtTextListStyle", propName, reader);
                                break;
                        }
                        continue;
                    case Newtonsoft.Json.JsonToken.EndObject: return;
                    default:
                        // A token that is neither a name nor EndObject at this level means the
                        // cursor lost track of the object's structure, so reading stops with an
                        // exception.
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            while (reader.Read());
        }


        /// <summary>
        /// Reads an object holding a single val percentage into a ColorValue. It is the helper
        /// behind tint, shade and alpha in both PopulateHslColor and PopulateSystemColor, so a
        /// change here affects all six of those members.
        /// </summary>
        private static Drawing.ColorValue ReadPositiveFixedPercentage(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            // The SjsCtPositiveFixedPercentage tag and the start-object marker tell the handler
            // what was expected when a bare number or string appears instead of an object. The
            // colour reader then stores null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) { context.SkipUnknownValue("SjsCtPositiveFixedPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); return null; }
            var result = new Drawing.ColorValue();
            // Same depth bookkeeping as the other Read methods: the opening and closing braces
            // must share this depth.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulatePositiveFixedPercentage(reader, result, context);
            if (reader.Depth != depth) throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Only val is recognised, so a single if takes the place of the switch used elsewhere.
        /// {"val":...} sets Data, {"val":null} clears it, and {} yields a ColorValue with Data
        /// untouched.
        /// </summary>
        private static void PopulatePositiveFixedPercentage(Newtonsoft.Json.JsonReader reader, Drawing.ColorValue target, UnknownValueHandler context)
        {
            do switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propName = (string)reader.Value;
                        if (propName== "val")
                        {
                            if (!reader.Read())
                            {
                                throw context.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Data = null;
                            }
                            else
                            {
                                // The val value is handed to ReadPercentageValue with the reader
                                // on its first token, whatever its type. Only a JSON null is
                                // intercepted here.
                                target.Data = ReadPercentageValue(reader, context);
                            }
                        }
                        else
                        {
                            // Any key other than val goes to the handler under
                            // SjsCtPositiveFixedPercentage. Matching is case-sensitive, so "Val"
                            // counts as unknown.
                            context.SkipUnknownProperty("SjsCtPositiveFixedPercentage", propName, reader);
                        }
                        // Both branches end at this continue, so the Read in the condition moves
                        // past the consumed value.
                        continue;
                    case Newtonsoft.Json.JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            while (reader.Read());
        }


        /// <summary>
        /// Returns a new FillFormat3 for any object value and null for anything else.
        /// PopulateInverseTransform recognises no keys, so an object's content never changes the
        /// result: {} and {"x":1} both give a FillFormat3 with nothing set by this reader.
        /// </summary>
        private static Drawing.FillFormat3 ReadInverseTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            // The colour readers' own null check only catches a JSON null token. A string or array
            // under inv still reaches this method, and this branch is what turns it into a null
            // Shadow.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) { context.SkipUnknownValue("SjsCtInverseTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); return null; }
            var result = new Drawing.FillFormat3();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateInverseTransform(reader, result, context);
            if (reader.Depth != depth) throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Every property name falls to the default case and is handed to the handler under
        /// SjsCtInverseTransform. The inner switch has no other case, so its continue is the only
        /// way out of the PropertyName branch.
        /// </summary>
        private static void PopulateInverseTransform(Newtonsoft.Json.JsonReader reader, Drawing.FillFormat3 target, UnknownValueHandler context)
        {
            do switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propName = (string)reader.Value;
                        switch (propName)
                        {
                            default:
                                context.SkipUnknownProperty("SjsCtInverseTransform", propName, reader);
                                continue;
                        }
                    // Reached for {} right after StartObject, or after the last skipped property.
                    case Newtonsoft.Json.JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            while (reader.Read());
        }


        /// <summary>
        /// Reads an object whose only recognised key is v_ into the Text of a new TextRun2.
        /// Non-object input is skipped under SjsByRefString and returns null.
        /// </summary>
        private static Drawing.TextRun2 ReadStringReference(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) { context.SkipUnknownValue("SjsByRefString", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); return null; }
            var result = new Drawing.TextRun2();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateStringReference(reader, result, context);
            if (reader.Depth != depth) throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        private static void PopulateStringReference(Newtonsoft.Json.JsonReader reader, Drawing.TextRun2 target, UnknownValueHandler context)
        {
            do switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propName = (string)reader.Value;
                        // v_ is matched exactly and case-sensitively. Every other key is reported
                        // under SjsByRefString.
                        if (propName== "v_")
                        {
                            if (!reader.Read())
                            {
                                throw context.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                // Null clears Text. An object or array is skipped and leaves Text
                                // as it was, so {"v_":[1]} yields a TextRun2 with no Text set.
                                target.Text = null;
                            }
                            else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                context.SkipUnknownValue("SjsByRefString", propName, reader);
                            }
                            else
                            {
                                // Uses the same scalar conversion as the text field's id. A
                                // numeric v_ of 5 is stored as the converter's output for "5".
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            context.SkipUnknownProperty("SjsByRefString", propName, reader);
                        }
                        continue;
                    case Newtonsoft.Json.JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            while (reader.Read());
        }


        /// <summary>
        /// Builds a ChartFormat from an object reported under the SjsCtHslColor tag. Only the
        /// wrapper steps happen here; PopulateHslColor does the key mapping. Non-object input
        /// returns null.
        /// </summary>
        private static Drawing.ChartFormat ReadHslColor2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) { context.SkipUnknownValue("SjsCtHslColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); return null; }
            var result = new Drawing.ChartFormat();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateHslColor(reader, result, context);
            if (reader.Depth != depth) throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Maps colour transform keys onto ChartFormat members whose names do not follow the keys,
        /// so each mapping has to be read case by case. tint, shade and alpha go to Outline,
        /// OutlineAlt and OutlineCopy. satOff, satMod, lumOff and lumMod go to Shape3D, Shape3DAlt,
        /// Shape3DTop and Shape3DBottom. hue goes to TextBody, and sat and lum go to Nodes and
        /// EffectNodes. Each value's type is fixed by the helper called in its case.
        /// </summary>
        private static void PopulateHslColor(Newtonsoft.Json.JsonReader reader, Drawing.ChartFormat target, UnknownValueHandler context)
        {
            do switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propName = (string)reader.Value;
                        switch (propName)
                        {
                            // tint and shade share ReadPositiveFixedPercentage, producing
                            // ColorValue objects in Outline and OutlineAlt.
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Outline = null;
                                }
                                else
                                {
                                    target.Outline = ReadPositiveFixedPercentage(reader, context);
                                }
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.OutlineAlt = null;
                                }
                                else
                                {
                                    target.OutlineAlt = ReadPositiveFixedPercentage(reader, context);
                                }
                                break;
                            // inv becomes either null or a FillFormat3 that ReadInverseTransform
                            // never fills. So Shadow records only whether an inv object was
                            // present.
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shadow = null;
                                }
                                else
                                {
                                    target.Shadow = ReadInverseTransform(reader, context);
                                }
                                break;
                            // gray is parsed by ReadGrayscaleTransform and stored in Glow.
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Glow = null;
                                }
                                else
                                {
                                    target.Glow = ReadGrayscaleTransform(reader, context);
                                }
                                break;
                            // alpha is the third key read by ReadPositiveFixedPercentage, and its
                            // result is stored in OutlineCopy.
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.OutlineCopy = null;
                                }
                                else
                                {
                                    target.OutlineCopy = ReadPositiveFixedPercentage(reader, context);
                                }
                                break;
                            // alphaOff is the only key here read by ReadFixedPercentage, and its
                            // result lands in SoftEdge.
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.SoftEdge = null;
                                }
                                else
                                {
                                    target.SoftEdge = ReadFixedPercentage(reader, context);
                                }
                                break;
                            // alphaMod and, further down, hueMod both use ReadPositivePercentage,
                            // filling Reflection and ReflectionCopy.
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Reflection = null;
                                }
                                else
                                {
                                    target.Reflection = ReadPositivePercentage(reader, context);
                                }
                                break;
                            // hueOff is read by ReadAngle into Scene. hue, further down, uses a
                            // different helper, ReadAngle2, and a different member, TextBody.
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Scene = null;
                                }
                                else
                                {
                                    target.Scene = ReadAngle(reader, context);
                                }
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.ReflectionCopy = null;
                                }
                                else
                                {
                                    target.ReflectionCopy = ReadPositivePercentage(reader, context);
                                }
                                break;
                            // The offset and modulation keys for saturation and luminance all use
                            // ReadPercentage. satOff, satMod, lumOff and lumMod fill Shape3D,
                            // Shape3DAlt, Shape3DTop and Shape3DBottom in that order.
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3D = null;
                                }
                                else
                                {
                                    target.Shape3D = ReadPercentage(reader, context);
                                }
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3DAlt = null;
                                }
                                else
                                {
                                    target.Shape3DAlt = ReadPercentage(reader, context);
                                }
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3DTop = null;
                                }
                                else
                                {
                                    target.Shape3DTop = ReadPercentage(reader, context);
                                }
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3DBottom = null;
                                }
                                else
                                {
                                    target.Shape3DBottom = ReadPercentage(reader, context);
                                }
                                break;
                            // hue is read with ReadAngle2 into TextBody. PopulateSystemColor sends
                            // its hue to Theme through ReadPositiveFixedAngle, so the same key
                            // does not land in the same member across the two colour readers.
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.TextBody = null;
                                }
                                else
                                {
                                    target.TextBody = ReadAngle2(reader, context);
                                }
                                break;
                            // sat and lum both use ReadPercentageString, into Nodes and
                            // EffectNodes. A null clears the member, as it does for every other
                            // key.
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Nodes = null;
                                }
                                else
                                {
                                    target.Nodes = ReadPercentageString(reader, context);
                                }
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.EffectNodes = null;
                                }
                                else
                                {
                                    target.EffectNodes = ReadPercentageString(reader, context);
                                }
                                break;
                            default:
                                // Keys not matched above go to the handler under SjsCtHslColor,
                                // and the break leads to the shared continue.
                                context.SkipUnknownProperty("SjsCtHslColor", propName, reader);
                                break;
                        }
                        continue;
                    case Newtonsoft.Json.JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            while (reader.Read());
        }


        /// <summary>
        /// Builds a ChartStyle for an object reported under SjsCtSystemColor. It uses the same
        /// wrapper steps as the other Read methods before PopulateSystemColor maps the keys.
        /// </summary>
        private static Drawing.ChartStyle ReadSystemColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) { context.SkipUnknownValue("SjsCtSystemColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); return null; }
            var result = new Drawing.ChartStyle();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateSystemColor(reader, result, context);
            if (reader.Depth != depth) throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Shares most keys with PopulateHslColor and writes the same member for tint, shade, inv,
        /// gray, alpha, alphaOff, alphaMod, hueOff and hueMod. The saturation and luminance keys
        /// are laid out differently: sat, satOff and satMod go to Shape3D, Shape3DAlt and
        /// Shape3DTop, and lum, lumOff and lumMod go to Shape3DBottom, Shape3DSide and
        /// Shape3DDepth. For example, lumOff ends in Shape3DSide here but in Shape3DTop in
        /// PopulateHslColor.
        /// </summary>
        private static void PopulateSystemColor(Newtonsoft.Json.JsonReader reader, Drawing.ChartStyle target, UnknownValueHandler context)
        {
            do switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propName = (string)reader.Value;
                        switch (propName)
                        {
                            // val is kept as text in Name rather than parsed as a colour. Objects
                            // and arrays are skipped and leave Name unchanged.
                            case "val":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    context.SkipUnknownValue("SjsCtSystemColor", propName, reader);
                                }
                                else
                                {
                                    target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // lastClr is also stored as converted text, in AltText, under the same
                            // scalar rules as val.
                            case "lastClr":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.AltText = null;
                                }
                                else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    context.SkipUnknownValue("SjsCtSystemColor", propName, reader);
                                }
                                else
                                {
                                    target.AltText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // From tint through alphaMod, each key calls the same helper and fills
                            // the same member as in PopulateHslColor.
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Outline = null;
                                }
                                else
                                {
                                    target.Outline = ReadPositiveFixedPercentage(reader, context);
                                }
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.OutlineAlt = null;
                                }
                                else
                                {
                                    target.OutlineAlt = ReadPositiveFixedPercentage(reader, context);
                                }
                                break;
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shadow = null;
                                }
                                else
                                {
                                    target.Shadow = ReadInverseTransform(reader, context);
                                }
                                break;
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Glow = null;
                                }
                                else
                                {
                                    target.Glow = ReadGrayscaleTransform(reader, context);
                                }
                                break;
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.OutlineCopy = null;
                                }
                                else
                                {
                                    target.OutlineCopy = ReadPositiveFixedPercentage(reader, context);
                                }
                                break;
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.SoftEdge = null;
                                }
                                else
                                {
                                    target.SoftEdge = ReadFixedPercentage(reader, context);
                                }
                                break;
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Reflection = null;
                                }
                                else
                                {
                                    target.Reflection = ReadPositivePercentage(reader, context);
                                }
                                break;
                            // hue here uses ReadPositiveFixedAngle and fills Theme. In
                            // PopulateHslColor, hue uses ReadAngle2 and fills TextBody.
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Theme = null;
                                }
                                else
                                {
                                    target.Theme = ReadPositiveFixedAngle(reader, context);
                                }
                                break;
                            // hueOff and hueMod match PopulateHslColor: ReadAngle into Scene and
                            // ReadPositivePercentage into ReflectionCopy.
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Scene = null;
                                }
                                else
                                {
                                    target.Scene = ReadAngle(reader, context);
                                }
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.ReflectionCopy = null;
                                }
                                else
                                {
                                    target.ReflectionCopy = ReadPositivePercentage(reader, context);
                                }
                                break;
                            // sat fills Shape3D through ReadPercentage. In PopulateHslColor the
                            // same member comes from satOff instead.
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3D = null;
                                }
                                else
                                {
                                    target.Shape3D = ReadPercentage(reader, context);
                                }
                                break;
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3DAlt = null;
                                }
                                else
                                {
                                    target.Shape3DAlt = ReadPercentage(reader, context);
                                }
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3DTop = null;
                                }
                                else
                                {
                                    target.Shape3DTop = ReadPercentage(reader, context);
                                }
                                break;
                            // lum, lumOff and lumMod fill Shape3DBottom, Shape3DSide and
                            // Shape3DDepth. PopulateHslColor never sets the last two.
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3DBottom = null;
                                }
                                else
                                {
                                    target.Shape3DBottom = ReadPercentage(reader, context);
                                }
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3DSide = null;
                                }
                                else
                                {
                                    target.Shape3DSide = ReadPercentage(reader, context);
                                }
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Shape3DDepth = null;
                                }
                                else
                                {
                                    target.Shape3DDepth = ReadPercentage(reader, context);
                                }
                                break;
                            default:
                                // Unmatched keys are reported under SjsCtSystemColor.
                                context.SkipUnknownProperty("SjsCtSystemColor", propName, reader);
                                break;
                        }
                        continue;
                    case Newtonsoft.Json.JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            while (reader.Read());
        }


        /// <summary>
        /// Builds a ShapeFormatWithText for an object reported under SjsCtPresetColor. Unlike the
        /// other Read methods, it hands the object's properties to ReadColorTransforms rather than
        /// to a Populate method of its own. The depth check afterwards therefore requires that
        /// method to stop on this object's EndObject.
        /// </summary>
        private static Drawing.ShapeFormatWithText ReadPresetColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) { context.SkipUnknownValue("SjsCtPresetColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); return null; }
            var result = new Drawing.ShapeFormatWithText();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // ReadColorTransforms receives the reader on the first property, or on EndObject for
            // {}, along with the new ShapeFormatWithText.
            ReadColorTransforms(reader, result, context);
            // A depth mismatch means ReadColorTransforms stopped inside a child or beyond this
            // object. The exception then discards the partly read result.
            if (reader.Depth != depth) throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
