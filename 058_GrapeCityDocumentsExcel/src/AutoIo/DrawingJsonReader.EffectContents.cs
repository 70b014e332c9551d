/*
 * Reads drawing effect objects from a JSON token stream through Newtonsoft.Json's JsonReader and
 * fills format objects one property at a time. Each Read...Effect entry method checks that the
 * reader is on a StartObject, advancing once if nothing has been read yet. It then creates the
 * target object, records the depth, steps inside and hands the reader to a matching content
 * method. On return it requires the reader to be back at the recorded depth, on the object's
 * EndObject. Content methods loop over property names and send each value to a value reader or to
 * the UnknownValueHandler. The only shared state is the reader's position, so every value reader
 * must stop on the last token of its value.
 */
using System;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
        /// <summary>
        /// Fills an existing object from a JSON object whose StartObject the caller has already
        /// passed: the reader must be on the first property name or on EndObject. Only "useA",
        /// "clrFrom" and "clrTo" are mapped, to Name, Start and End. Any other token kind at
        /// property level throws. A property that appears twice is assigned twice, so the later
        /// value wins.
        /// </summary>
        static void ReadColorChangeEffect(JsonReader reader, TrendlineFormat b, UnknownValueHandler handler)
        {
                do
                {
                    // At this level only a property name or the object's end is valid. A stray
                    // value, array or nested object means the reader lost its place, so it is
                    // reported through handler.CreateException rather than skipped.
                    switch (reader.TokenType)
                    {
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        
                        case JsonToken.PropertyName:
                            // For a PropertyName token, Value holds the name itself, and that name
                            // selects the branch below.
                            var r = (string)reader.Value;                            
                            switch (r)
                            {
                                case "useA":
                                    // Moves from the name to its value. If Read returns false, the
                                    // stream ended between a name and its value, and this is
                                    // reported as truncation.
                                    if (!reader.Read())
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // An explicit JSON null clears Name instead of leaving
                                    // whatever the object held before.
                                    if (reader.TokenType == JsonToken.Null)
                                    {
                                        b.Name = null;
                                    }
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        // A string is expected here. An object or array is passed
                                        // to the handler along with the type label and property
                                        // name, and Name keeps its previous value.
                                        handler.SkipUnknownValue("SjsCtColorChangeEffect", r, reader);
                                    }
                                    else
                                    {
                                        // Any scalar token is accepted. It is first turned into
                                        // text with Convert.ToString, so a number 5 becomes "5"
                                        // and a boolean true becomes "True", and the text then
                                        // goes through the XmlEntityEscaper converter before being
                                        // stored.
                                        b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "clrFrom":
                                    if (!reader.Read())
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (reader.TokenType == JsonToken.Null)
                                    {
                                        b.Start = null;
                                    }
                                    else
                                    {
                                        // The reader sits on the first token of the color value.
                                        // ReadColorChoice reads from there and must leave the
                                        // reader on that value's last token so that the loop's
                                        // Read reaches the next property.
                                        b.Start = ReadColorChoice(reader, handler);
                                    }
                                    break;
                                case "clrTo":
                                    if (!reader.Read())
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (reader.TokenType == JsonToken.Null)
                                    {
                                        b.End = null;
                                    }
                                    else
                                    {
                                        // Same handling as clrFrom, except the result goes to End.
                                        // Null clears End, and any other value is parsed as a
                                        // color choice.
                                        b.End = ReadColorChoice(reader, handler);
                                    }
                                    break;
                                default:
                                    // Unrecognised names are not an error. The handler gets the
                                    // label, the name and the reader, and the loop then continues
                                    // from wherever the handler leaves the reader.
                                    handler.SkipUnknownProperty("SjsCtColorChangeEffect", r, reader);
                                    break;
                            }                            
                            break;
                        // Returns with the reader still on EndObject. Entry methods compare this
                        // token's depth with the depth of the matching StartObject.
                        case JsonToken.EndObject:
                            return;
                    }
                }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="DataLabelsFormat"/> class</returns>
        static DataLabelsFormat ReadGlowEffect(JsonReader reader, UnknownValueHandler handler)
        {
            // None means no token has been read yet. One Read lets the method start on a fresh
            // reader. If the stream is empty, the token stays None and the check below sends it to
            // the handler.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Anything other than an object start, such as a scalar or an array, is handed to the
            // handler with the start-object marker. The method then returns null, so the caller
            // stores nothing built from this value.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGlowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // A new object is created for every call. Properties absent from the JSON keep the
            // defaults of a freshly constructed DataLabelsFormat.
            var retobj = new DataLabelsFormat ( );
            // In Json.NET an object's StartObject and its EndObject report the same Depth. Saving
            // it here lets the check after the content loop confirm that the reader stopped on
            // this object's end and not on the end of a nested object.
            int key0 = reader.Depth;
            // Steps past StartObject onto the first property name, or onto EndObject for {}. The
            // content method expects exactly this position.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Fills retobj in place. The method returns when it reaches an EndObject, which the
            // depth check then matches against key0.
            ReadGlowContent(reader, retobj, handler);
            // A different depth means the content loop stopped inside a nested value or after
            // leaving the object. The object read so far is discarded and an exception is thrown.
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            // The reader is left on this object's EndObject, so the caller's own loop can Read on
            // to the next sibling property.
            return retobj;
        }

        /// <summary>
        /// Maps "rad" to Fill as an integer, and each color kind (scrgbClr, srgbClr, hslClr,
        /// sysClr, schemeClr, prstClr) to its own property. If the JSON carries several color
        /// kinds, each is stored independently and none clears the others.
        /// </summary>
        static void ReadGlowContent(JsonReader reader, DataLabelsFormat b, UnknownValueHandler handler)
        {          
                do
                {
                    switch (reader.TokenType)
                    {
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        
                        case JsonToken.PropertyName:
                            var r = ( string )reader.Value;

                            switch (r)
                            {
                                case "rad":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    // For "rad": 63500, the reader is on the integer token when
                                    // ReadIntegerValue is called. For "rad": null, Fill is cleared
                                    // and no converter runs.
                                    if (reader.TokenType == JsonToken.Null) b.Fill = null;else b.Fill = ReadIntegerValue(reader, handler);
                                    break;
                                case "scrgbClr":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ;
                                    // The scRGB color object is read by its own reader, and the
                                    // result goes to Position.
                                    if (reader.TokenType == JsonToken.Null) b.Position = null;else b.Position = ReadScRgbColor(reader, handler);
                                    break;
                                case "srgbClr":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Format = null;
                                    else b.Format = ReadSrgbColor(reader, handler);
                                    break;
                                case "hslClr":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Alignment = null;
                                    else b.Alignment = ReadHslColor(reader, handler);
                                    break;
                                case "sysClr":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Offset = null;
                                    else b.Offset = ReadSystemColor(reader, handler);
                                    break;
                                case "schemeClr":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Spacing = null;
                                    else b.Spacing = ReadSchemeColor(reader, handler);
                                    break;
                                case "prstClr":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Visibility = null;
                                    else b.Visibility = ReadPresetColor(reader, handler);
                                    break;
                                default:
                                    // The handler receives the glow-effect label, so unknown names
                                    // are reported against this object type.
                                    handler.SkipUnknownProperty("SjsCtGlowEffect", r, reader);
                                    break;
                            }

                            break;
                        case JsonToken.EndObject:
                            return;
                    }
                }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="LayoutFormat"/> class</returns>
        static LayoutFormat ReadHslEffect(JsonReader reader, UnknownValueHandler handler)
        {
            // Same entry sequence as ReadGlowEffect: advance once from None, reject non-objects
            // through the handler with a null result, record the depth, step inside, fill the
            // object and verify the depth.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtHsleffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // A fresh LayoutFormat receives hue, sat and lum. Properties missing from the JSON
            // keep their constructor defaults.
            var retobj = new LayoutFormat ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadHslContent(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }

        /// <summary>
        /// Maps "hue" to Area, "sat" to Width and "lum" to Height. Like every content method here,
        /// it must be called with the reader just inside the object and returns on its EndObject.
        /// </summary>
        static void ReadHslContent(JsonReader reader, LayoutFormat b, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    
                    case JsonToken.PropertyName:
                        var r = (string)reader.Value;                        
                        switch (r)
                        {
                            case "hue":                                
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // hue is parsed with the integer reader, while sat and lum below
                                // use the percentage reader. Each field therefore goes through a
                                // different converter even though all three come from one JSON
                                // object.
                                if (reader.TokenType == JsonToken.Null) b.Area = null; else b.Area = ReadIntegerValue(reader, handler);
                                break;   
               
                            case "sat":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // For "sat": null, Width is cleared. Otherwise ReadPercentageValue
                                // reads from the current value token.
                                if (reader.TokenType == JsonToken.Null) b.Width = null; else b.Width = ReadPercentageValue(reader, handler);
                                break;   
               
                            case "lum":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Uses the same percentage reader as sat, but the result goes to
                                // Height.
                                if (reader.TokenType == JsonToken.Null) b.Height = null; else b.Height = ReadPercentageValue(reader, handler);
                                break;   
               
                            default:
                                // The label passed here differs in letter case from the other type
                                // labels. It is passed to the handler unchanged.
                                handler.SkipUnknownProperty("SjsCtHsleffect", r, reader);
                                break;
                        }


                        break;
                    case JsonToken.EndObject:
                        return;
                }
            }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="TitleText"/> class</returns>
        static TitleText ReadEffectReference2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A non-object value such as a bare string is not read as a reference. It goes to the
            // handler with the start-object marker, and the caller receives null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtEffectReference", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The object receives only Text, taken from the "ref" property. Every other property
            // is skipped.
            var retobj = new TitleText ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Fills retobj through the reference content reader, which stops on this object's
            // EndObject.
            ReadEffectReferenceContent(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }

        /// <summary>
        /// Has a single recognised property, so an if/else replaces the switch. The token rules are
        /// otherwise the same as in the other content readers.
        /// </summary>
        static void ReadEffectReferenceContent(JsonReader reader, TitleText b, UnknownValueHandler handler)
        {
                do
                {
                    switch (reader.TokenType)
                    {
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        
                        case JsonToken.PropertyName:
                            var r = (string)reader.Value;
                            // Property names are compared exactly, so "Ref" or "REF" falls through
                            // to the unknown-property path.
                            if (r == "ref")
                            {
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    b.Text = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // An object or array under "ref" is skipped through the
                                    // handler and Text is left unchanged.
                                    handler.SkipUnknownValue("SjsCtEffectReference", r, reader);
                                }
                                else
                                {
                                    // Scalars become text through Convert.ToString and then pass
                                    // through the escaping converter, so a numeric ref like 3 is
                                    // stored as the converted form of "3".
                                    b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                            else
                            {
                                // Any name other than "ref" is reported to the handler under the
                                // effect-reference label.
                                handler.SkipUnknownProperty("SjsCtEffectReference", r, reader);
                            }
                            break;
                        case JsonToken.EndObject:
                            return;
                    }
                }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="ConnectorFormat"/> class</returns>
        static ConnectorFormat ReadTintEffect(JsonReader reader, UnknownValueHandler handler)
        {
            // Entry point for the tint object. It uses the same None, StartObject and depth
            // sequence as the other entry methods and returns null for non-object input.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTintEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Start and End on this object are filled from "hue" and "amt". Both stay at their
            // defaults when absent.
            var retobj = new ConnectorFormat ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadTintContent(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }

        /// <summary>
        /// Maps "hue" to Start through the integer reader and "amt" to End through the percentage
        /// reader. A repeated name overwrites the earlier value.
        /// </summary>
        static void ReadTintContent(JsonReader reader, ConnectorFormat b, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    
                    case JsonToken.PropertyName:
                        var r = (string)reader.Value;                        
                        switch (r)
                        {
                            case "hue":                                
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // For "hue": null, Start is cleared. Otherwise the integer token
                                // is converted by ReadIntegerValue.
                                if (reader.TokenType == JsonToken.Null) b.Start = null; else b.Start = ReadIntegerValue(reader, handler);
                                break;   
               
                            case "amt":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // amt is read as a percentage, unlike hue, which is read as an
                                // integer.
                                if (reader.TokenType == JsonToken.Null) b.End = null; else b.End = ReadPercentageValue(reader, handler);
                                break;   
               
                            default:
                                // Unknown tint properties are handed to the handler, and the loop
                                // then reads on from the reader's position.
                                handler.SkipUnknownProperty("SjsCtTintEffect", r, reader);
                                break;
                        }


                        break;
                    case JsonToken.EndObject:
                        return;
                }
            }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="GroupFormat2"/> class</returns>
        static GroupFormat2 ReadTransformEffect(JsonReader reader, UnknownValueHandler handler)
        {
            // Entry point for the transform object. A non-object value yields null after the
            // handler skips it, and a depth mismatch after the content loop throws.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTransformEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // All six transform fields are optional. Any that are missing keep the defaults of a
            // new GroupFormat2.
            var retobj = new GroupFormat2 ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadTransformContent(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }

        /// <summary>
        /// Maps "sx" and "sy" to Fill and Line through the percentage reader, and "kx", "ky", "tx"
        /// and "ty" to Shadow, Glow, Outline and Effects through the integer reader.
        /// </summary>
        static void ReadTransformContent(JsonReader reader, GroupFormat2 b, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    
                    case JsonToken.PropertyName:
                        var r = (string)reader.Value;                        
                        switch (r)
                        {
                            case "sx":                                
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // sx is read as a percentage. For "sx": null, Fill is cleared
                                // instead of being converted.
                                if (reader.TokenType == JsonToken.Null) b.Fill = null; else b.Fill = ReadPercentageValue(reader, handler);
                                break;   
               
                            case "sy":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // sy is read as a percentage into Line.
                                if (reader.TokenType == JsonToken.Null) b.Line = null; else b.Line = ReadPercentageValue(reader, handler);
                                break;   
               
                            case "kx":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // kx uses the integer reader, not the percentage reader, and the
                                // result goes to Shadow.
                                if (reader.TokenType == JsonToken.Null) b.Shadow = null; else b.Shadow = ReadIntegerValue(reader, handler);
                                break;   
               
                            case "ky":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // ky is read as an integer into Glow.
                                if (reader.TokenType == JsonToken.Null) b.Glow = null; else b.Glow = ReadIntegerValue(reader, handler);
                                break;   
               
                            case "tx":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // In this object tx is an integer, whereas
                                // ReadRelativeOffsetContent reads a property of the same name as a
                                // percentage. The mapping is per object type.
                                if (reader.TokenType == JsonToken.Null) b.Outline = null; else b.Outline = ReadIntegerValue(reader, handler);
                                break;   
               
                            case "ty":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // ty is read as an integer into Effects.
                                if (reader.TokenType == JsonToken.Null) b.Effects = null; else b.Effects = ReadIntegerValue(reader, handler);
                                break;   
               
                            default:
                                // Any of the six names spelled differently, for example "Sx", is
                                // reported as unknown.
                                handler.SkipUnknownProperty("SjsCtTransformEffect", r, reader);
                                break;
                        }


                        break;
                    case JsonToken.EndObject:
                        return;
                }
            }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="HyperlinkFormat"/> class</returns>
        static HyperlinkFormat ReadRelativeOffsetEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Checks the token before creating the object, so a null or scalar value never yields
            // an empty HyperlinkFormat. The caller gets null instead.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRelativeOffsetEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Receives only Address and Target, from tx and ty.
            var retobj = new HyperlinkFormat ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadRelativeOffsetContent(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }

        /// <summary>
        /// Maps "tx" to Address and "ty" to Target, both through the percentage reader. Every other
        /// name is skipped through the handler.
        /// </summary>
        static void ReadRelativeOffsetContent(JsonReader reader, HyperlinkFormat b, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    
                    case JsonToken.PropertyName:
                        var r = (string)reader.Value;                        
                        switch (r)
                        {
                            case "tx":                                
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // For "tx": null, Address is cleared. Otherwise
                                // ReadPercentageValue reads the value token.
                                if (reader.TokenType == JsonToken.Null) b.Address = null; else b.Address = ReadPercentageValue(reader, handler);
                                break;   
               
                            case "ty":                              
                                if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Uses the same percentage handling as tx, and the result goes to
                                // Target.
                                if (reader.TokenType == JsonToken.Null) b.Target = null; else b.Target = ReadPercentageValue(reader, handler);
                                break;   
               
                            default:
                                // The relative-offset label identifies this object type to the
                                // handler for unknown names.
                                handler.SkipUnknownProperty("SjsCtRelativeOffsetEffect", r, reader);
                                break;
                        }


                        break;
                    case JsonToken.EndObject:
                        return;
                }
            }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="TextBodyFormat"/> class</returns>
        static TextBodyFormat ReadBlendEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Same entry guard as the other effects. A blend value that is not an object is
            // skipped through the handler and the caller gets null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBlendEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Content and Properties of this new object are filled from "blend" and "cont".
            var retobj = new TextBodyFormat ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadBlendContent(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }

        /// <summary>
        /// Maps the "blend" string to Content and the nested "cont" container to Properties. A
        /// repeated name means the later occurrence overwrites the earlier one.
        /// </summary>
        static void ReadBlendContent(JsonReader reader, TextBodyFormat b, UnknownValueHandler handler)
        {
                do
                {
                    switch (reader.TokenType)
                    {
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        
                        case JsonToken.PropertyName:
                            var r = (string)reader.Value;
                            switch (r)
                            {
                                case "blend":
                                    if (!reader.Read())
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (reader.TokenType == JsonToken.Null)
                                    {
                                        b.Content = null;
                                    }
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        // The blend mode must be a scalar. An object or array
                                        // under "blend" is handed to the handler, and Content
                                        // keeps its previous value.
                                        handler.SkipUnknownValue("SjsCtBlendEffect", r, reader);
                                    }
                                    else
                                    {
                                        // Any scalar is stringified and passed through the
                                        // escaping converter before being stored as Content.
                                        b.Content = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "cont":
                                    if (!reader.Read())
                                    {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (reader.TokenType == JsonToken.Null)
                                    {
                                        b.Properties = null;
                                    }
                                    else
                                    {
                                        // The container is a nested structure.
                                        // ReadEffectContainerChoice starts on its first token and
                                        // must finish on its last token, or the enclosing depth
                                        // check in ReadBlendEffect throws.
                                        b.Properties = ReadEffectContainerChoice(reader, handler);
                                    }
                                    break;
                                default:
                                    // Unknown blend-effect properties are skipped through the
                                    // handler under this type's label.
                                    handler.SkipUnknownProperty("SjsCtBlendEffect", r, reader);
                                    break;
                            }                            
                            break;
                        case JsonToken.EndObject:
                            return;
                    }
                }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="ValueAxisFormat"/> class</returns>
        static ValueAxisFormat ReadFillOverlayEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Entry point for the fill-overlay object, with the usual guard: a non-object value
            // returns null after the handler skips it.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtFillOverlayEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Name receives the blend text, and the remaining properties each receive one fill
            // kind.
            var retobj = new ValueAxisFormat ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadFillOverlayContent(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }

        /// <summary>
        /// Maps "blend" to Name as escaped text, and each fill kind (noFill, solidFill, pattFill,
        /// gradFill, blipFill, grpFill) to its own property. Several fill kinds in one object are
        /// all kept, because no branch clears another.
        /// </summary>
        static void ReadFillOverlayContent(JsonReader reader, ValueAxisFormat b, UnknownValueHandler handler)
        {
                do
                {
                    switch (reader.TokenType)
                    {
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        
                        case JsonToken.PropertyName:
                            var r = (string)reader.Value;                            
                            switch (r)
                            {
                                case "blend":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Name = null;
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        // Like the other blend readers, this branch only accepts a
                                        // scalar. Objects and arrays are skipped and Name is left
                                        // as it was.
                                        handler.SkipUnknownValue("SjsCtFillOverlayEffect", r, reader);
                                    }
                                    else
                                    {
                                        b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "noFill":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Data = null;
                                    else b.Data = ReadNoFillProperties(reader, handler);
                                    break;
                                case "solidFill":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Categories = null;
                                    else b.Categories = ReadColorChoice(reader, handler);
                                    break;
                                case "pattFill":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Markers = null;
                                    else b.Markers = ReadPatternFillProperties(reader, handler);
                                    break;
                                case "gradFill":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Interval = null;
                                    else b.Interval = ReadGradientFillProperties(reader, handler);
                                    break;
                                case "blipFill":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Offset = null;
                                    else b.Offset = ReadBlipFillProperties(reader, handler);
                                    break;
                                case "grpFill":
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.")
                                        ; if (reader.TokenType == JsonToken.Null) b.Orientation = null;
                                    else b.Orientation = ReadGroupFillProperties(reader, handler);
                                    break;
                                default:
                                    // Unknown names under the fill overlay go to the handler with
                                    // the fill-overlay label.
                                    handler.SkipUnknownProperty("SjsCtFillOverlayEffect", r, reader);
                                    break;
                            }

                            break;
                        case JsonToken.EndObject:
                            return;
                    }
                }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="ImageFormat"/> class</returns>
        static ImageFormat ReadSoftEdgesEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // A non-object value is skipped through the handler with the start-object marker, and
            // the method returns null without creating an ImageFormat.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtSoftEdgesEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // Only Source is filled, from "rad".
            var retobj = new ImageFormat ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadSoftEdgesContent(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }

        /// <summary>
        /// Recognises only "rad", which is read as an integer into Source. Null clears Source, and
        /// any other name is reported to the handler.
        /// </summary>
        static void ReadSoftEdgesContent(JsonReader reader, ImageFormat b, UnknownValueHandler handler)
        {
                do
                {
                    switch (reader.TokenType)
                    {
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                        
                        case JsonToken.PropertyName:
                            var r = (string)reader.Value;
                            // The name must match exactly. Any other name, even one differing only
                            // in case, takes the unknown-property branch.
                            if (r == "rad")
                            {
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    b.Source = null;
                                }
                                else
                                {
                                    // The reader is on the value token, and ReadIntegerValue
                                    // converts it. For example, "rad": 12700 reaches here with the
                                    // integer token current.
                                    b.Source = ReadIntegerValue(reader, handler);
                                }
                            }
                            else
                            {
                                // Unknown soft-edge properties are skipped through the handler
                                // under this type's label.
                                handler.SkipUnknownProperty("SjsCtSoftEdgesEffect", r, reader);
                            }
                            break;
                        case JsonToken.EndObject:
                            return;
                    }
                }while (reader.Read());
        }

        /// <summary>
        /// Reads JSON starting from the current token.
        /// </summary>
        /// <param name="reader">The JsonReader object to read the JSON from.</param>
        /// <returns>Loaded Json data in form of <see cref="ShapeAppearance"/> class</returns>
        static ShapeAppearance ReadReflectionEffect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Same guard as the other entry methods. A null or scalar reflection value returns
            // null after the handler skips it.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtReflectionEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // A new ShapeAppearance receives the reflection properties. Any not present in the
            // JSON keep their defaults.
            var retobj = new ShapeAppearance ( );
            int key0 = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateReflectionEffect fills retobj starting from the first token inside the
            // object. It must stop on this object's EndObject for the depth comparison below to
            // pass.
            PopulateReflectionEffect(reader, retobj, handler);
            if (reader.Depth != key0)
            {
                // If PopulateReflectionEffect returns at any other depth, this throws instead of
                // returning a partly read object.
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return retobj;
        }
    }
}
