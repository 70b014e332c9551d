/*
 * Reads several kinds of VML shape sub-object from a Json.NET token stream into model objects.
 * Most kinds have a pair of methods: a Read method that checks for an opening brace, creates the
 * target, advances into the object and afterwards confirms the reader is back at the starting
 * depth, and a Populate method that walks the object's keys. Each Populate loop starts on the
 * first token after StartObject, dispatches on the exact key text and returns on the matching
 * EndObject, which it leaves for the caller to step past. Scalar values are turned into text with
 * Convert.ToString and passed through ValueConverter with XmlEntityEscaper before being stored.
 * JSON null clears a field, nested containers under scalar keys are skipped through
 * UnknownValueHandler, unknown keys go to SkipUnknownProperty with a kind label, and broken
 * structure raises an exception built by the same handler.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.VmlDrawing;

    internal partial class VmlJsonReader
    {
        /// <summary>
        /// Fills an existing VmlShapeProperties from one JSON object's members. Precondition: the
        /// StartObject has already been consumed, so the reader is on the first PropertyName, or on
        /// EndObject for {}. A key that never appears leaves its field as it was on the passed-in
        /// target, so nothing is reset. If a key appears twice, the later occurrence wins. On a
        /// normal return the reader sits on the object's EndObject, not past it.
        /// </summary>
        private static void PopulateFill(JsonReader reader, VmlShapeProperties target, UnknownValueHandler serializer)
        {
            // Loop invariant: at the top of each pass the reader is on a key or on the closing
            // brace. Each branch leaves it on the last token of what it consumed, and the Read at
            // the bottom moves on to the next member.
            while (true)
            {
                // Only a key or the closing brace is valid here; a comment token, a bare value or
                // any other kind falls to the default branch and throws.
                switch (reader.TokenType) 
                {
                    case JsonToken.PropertyName: 
                        {
                            // For a PropertyName token Json.NET puts the key text in Value, so
                            // this cast yields the member name.
                            string propertyName = (string)reader.Value;
                            // C# string switches compare ordinally and case-sensitively, so
                            // "Color" or "COLOR" is not matched here and reaches the default
                            // branch.
                            switch (propertyName)
                            {
                                // The "n_" key is written into the Id field.
                                case @"n_":
                                    {
                                        // Advances from the key to its value. A key with no
                                        // following token means the input ended inside the object,
                                        // so this throws instead of leaving Id silently unset.
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // An explicit JSON null clears Id. An absent "n_" key, by
                                        // contrast, leaves Id untouched.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Id = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            // A nested object or array has no single text form, so
                                            // the handler skips it as a whole and should leave the
                                            // reader on its closing token. Id keeps whatever it
                                            // held before. The empty first argument passes no type
                                            // label, unlike the default branch.
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Any other scalar is made into text first: the number
                                            // 2 gives "2" and the boolean true gives "True". That
                                            // text is then run through the ValueConverter
                                            // parameterised with XmlEntityEscaper, and the result
                                            // is assigned.
                                            target.Id = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        // Leaves the reader on the value token, so the Read after
                                        // the outer switch reaches the next key.
                                        break;
                                    }

                                // The "color" key is written into Name, with the same read, null,
                                // container-skip and convert steps as "n_".
                                case @"color":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // For {"color":null} Name becomes null even if an earlier
                                        // "color" in the same object had set it.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Name = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "opacity" key is written into Style. A numeric opacity such
                                // as 0.5 is stored as the text produced by Convert.ToString, not
                                // as a number.
                                case @"opacity":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Style = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "color2" key is written into Position.
                                case @"color2":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Position = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Position = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "o:opacity2" key, prefix included, is written into Left. A
                                // bare "opacity2" does not match and is treated as unknown.
                                case @"o:opacity2":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Left = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Left = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "recolor" key is written into Top. A boolean value arrives
                                // as "True" or "False" after Convert.ToString.
                                case @"recolor":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Top = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Top = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "rotate" key is written into Width.
                                case @"rotate":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Width = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Width = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "angle" key is written into Height. For {"angle":90}, Height
                                // receives the converted text "90".
                                case @"angle":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Height = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Height = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "colors" key is written into Rotation. If the value is an
                                // array such as ["a","b"], it is skipped and Rotation is left
                                // unchanged rather than joined.
                                case @"colors":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Rotation = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Rotation = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "method" key is written into Flip.
                                case @"method":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Flip = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Flip = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "focusposition" key is written into Visibility.
                                case @"focusposition":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Visibility = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Visibility = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "focus" key is written into Margin. It is a separate case
                                // from "focusposition" because the switch needs an exact match.
                                case @"focus":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Margin = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Margin = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "type" key is written into Padding.
                                case @"type":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Padding = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Padding = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "o:relid" key is written into Border.
                                case @"o:relid":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Border = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Border = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "o:title" key is written into Shadow. This is the last
                                // recognised key for this object kind.
                                case @"o:title":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Shadow = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Shadow = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // Any key not listed above reaches SkipUnknownProperty with the
                                // "SjsCtFill" label. The loop relies on that call consuming the
                                // key's value, so the bottom Read lands on the next key or the
                                // closing brace.
                                default:
                                    {
                                        serializer.SkipUnknownProperty("SjsCtFill", propertyName, reader);
                                        break;
                                    }
                            }

                            // Leaves only the outer switch and continues to the Read below; it
                            // does not end the loop.
                            break;
                        }

                    // The object's closing brace ends the method with the reader still on
                    // EndObject, at the same depth as the opening brace.
                    case JsonToken.EndObject: 
                        return;
                    
                    default:
                        // Reached when something other than a key or closing brace appears where a
                        // member is expected, which means the object is not a flat list of
                        // members.
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // If input runs out before EndObject, the loop exits without throwing. Any report
                // of that truncation comes from the caller, for example the depth comparisons in
                // the Read methods below.
                if (!reader.Read())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one JSON value as a VmlShapeInfo: anything that is not an object yields null, and
        /// an object yields a new instance filled by PopulateStroke. On success the reader stays on
        /// that object's EndObject. Example: {"weight":"1pt"} gives a result whose ShapeType holds
        /// the converted "1pt", with every other field at its default.
        /// </summary>
        private static VmlShapeInfo ReadStroke(JsonReader reader, UnknownValueHandler serializer)
        {
            // A reader that has not produced any token yet reports None, so one Read moves to the
            // first token. This lets the method start either at the beginning of a stream or on a
            // value token that is already current.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            
            // A JSON null, string, number or array lands here. The handler consumes it under the
            // "SjsCtStroke" label and the method returns null, so a null value and a mismatched
            // type look the same to the caller.
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue(@"SjsCtStroke", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            
            // The instance is created only after the StartObject check, so a non-object never
            // produces a partly filled result.
            VmlShapeInfo target = new VmlShapeInfo();
            // Json.NET reports the same depth on a StartObject and on its matching EndObject, so
            // this is the depth the reader must show again after population.
            int startDepth = reader.Depth;
            // Steps past the opening brace so PopulateStroke starts on the first key, or directly
            // on EndObject for {}, which yields an all-default instance.
            if (!reader.Read())
            {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
                        
            PopulateStroke(reader, target, serializer);
            // A mismatch means population stopped somewhere other than this object's closing
            // brace, such as at the end of a truncated stream, so the read is rejected instead of
            // returning a half-read object.
            if (reader.Depth != startDepth)
            {
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            // The reader is left on EndObject; advancing past it is the caller's job.
            return target;
        }
        
        /// <summary>
        /// Walks one object's members into a VmlShapeInfo, with the same loop invariant and
        /// precondition as PopulateFill but its own key set. Repeated keys overwrite earlier
        /// values, and keys not present keep the target's current values.
        /// </summary>
        private static void PopulateStroke(JsonReader reader, VmlShapeInfo target, UnknownValueHandler serializer)
        {
            // Each pass handles exactly one member, or the closing brace, before the Read at the
            // bottom.
            while (true)
            {
                switch (reader.TokenType) 
                {
                    case JsonToken.PropertyName: 
                        {
                            // The key text from the PropertyName token; the matching below is
                            // exact and case-sensitive.
                            string propertyName = (string)reader.Value;
                            switch (propertyName)
                            {
                                // The "n_" key is written into ShapeId.
                                case @"n_":
                                    {
                                        // Moves onto the value. Failing here means the stream
                                        // ended right after a key.
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // An explicit null clears ShapeId.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.ShapeId = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            // A container under "n_" is skipped whole and ShapeId
                                            // is left as it was.
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Scalars become text via Convert.ToString and then
                                            // pass through the ValueConverter with
                                            // XmlEntityEscaper.
                                            target.ShapeId = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "weight" key is written into ShapeType. A numeric weight
                                // such as 2 is stored as "2".
                                case @"weight":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.ShapeType = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.ShapeType = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "color" key is written into Style. This differs from
                                // PopulateFill, where the same key sets Name, because each
                                // Populate method has its own mapping.
                                case @"color":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Style = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "opacity" key is written into Fill.
                                case @"opacity":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // For {"opacity":null} Fill becomes null; an object value
                                        // such as {"opacity":{}} instead leaves Fill unchanged.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Fill = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Fill = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "linestyle" key is written into Stroke.
                                case @"linestyle":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Stroke = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Stroke = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "joinstyle" key is written into Path.
                                case @"joinstyle":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Path = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Path = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "dashstyle" key is written into Text. This is the last
                                // recognised key for this object kind.
                                case @"dashstyle":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Text = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // Unknown keys are skipped with the "SjsCtStroke" label. The
                                // handler must leave the reader on the end of the skipped value
                                // for the loop invariant to hold.
                                default:
                                    {
                                        serializer.SkipUnknownProperty("SjsCtStroke", propertyName, reader);
                                        break;
                                    }
                            }

                            // Exits the outer switch so the bottom Read advances.
                            break;
                        }

                    // Returning on EndObject lets ReadStroke's depth check compare the closing
                    // brace against the opening one.
                    case JsonToken.EndObject: 
                        return;

                    default:
                        // A token other than a key or closing brace at member position is reported
                        // as an exception instead of being skipped.
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // End of input before the closing brace ends the loop quietly; ReadStroke's depth
                // check then decides whether to throw.
                if (!reader.Read())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one JSON value as a VmlAnchorInfo in the same way as ReadStroke: null for a
        /// non-object, otherwise a fresh instance filled by PopulateShadow, with the reader left on
        /// EndObject.
        /// </summary>
        private static VmlAnchorInfo ReadShadow(JsonReader reader, UnknownValueHandler serializer)
        {
            // Primes a reader that has not read anything yet, so the type check below sees a real
            // token.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            
            // A non-object value is consumed under the "SjsCtShadow" label and reported as null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue(@"SjsCtShadow", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            
            // Built only once an object is confirmed.
            VmlAnchorInfo target = new VmlAnchorInfo();
            // Recorded before stepping inside, because the depth of the StartObject equals the
            // depth its EndObject will report.
            int startDepth = reader.Depth;
            // Moves from the opening brace to the first key. A stream ending here is reported as
            // truncated.
            if (!reader.Read())
            {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
                        
            PopulateShadow(reader, target, serializer);
            // Passes only when PopulateShadow returned on the closing brace that matches the
            // recorded StartObject.
            if (reader.Depth != startDepth)
            {
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return target;
        }
        
        /// <summary>
        /// Walks one object's members into a VmlAnchorInfo. Only three keys are recognised; every
        /// other key is skipped, so extra data in the JSON does not affect the result.
        /// </summary>
        private static void PopulateShadow(JsonReader reader, VmlAnchorInfo target, UnknownValueHandler serializer)
        {
            // Loop invariant as in PopulateFill: on a key or closing brace at the top, and on the
            // end of the consumed value before the bottom Read.
            while (true)
            {
                switch (reader.TokenType) 
                {
                    case JsonToken.PropertyName: 
                        {
                            // Key text of the current member.
                            string propertyName = (string)reader.Value;
                            switch (propertyName)
                            {
                                // The "n_" key is written into Anchor.
                                case @"n_":
                                    {
                                        // Advances from the key to its value; failing here means
                                        // the input stopped after a key.
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // An explicit null clears Anchor.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Anchor = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            // An object or array under "n_" is skipped without any
                                            // type label, and Anchor keeps its earlier value.
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Scalar text after Convert.ToString is passed through
                                            // the ValueConverter with XmlEntityEscaper and stored.
                                            target.Anchor = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "color" key is written into Offset.
                                case @"color":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Offset = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Offset = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "obscured" key is written into Margin. A JSON boolean here
                                // is stored as "True" or "False", the text Convert.ToString gives
                                // for a bool.
                                case @"obscured":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Margin = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Margin = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // Any other key is skipped under the "SjsCtShadow" label.
                                default:
                                    {
                                        serializer.SkipUnknownProperty("SjsCtShadow", propertyName, reader);
                                        break;
                                    }
                            }

                            // Ends the outer switch so the bottom Read moves to the next member.
                            break;
                        }

                    // Returns with the reader on EndObject, which ReadShadow checks against its
                    // recorded depth.
                    case JsonToken.EndObject: 
                        return;

                    default:
                        // Any token that is neither a key nor the closing brace aborts the read.
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // A stream that ends mid-object only stops the loop here; ReadShadow's depth
                // comparison then decides whether to report it.
                if (!reader.Read())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one JSON value as a VmlCellReference: null for anything but an object, otherwise a
        /// new instance filled by PopulateLock. Example: {"text":"A1"} gives an instance whose
        /// Address holds the converted "A1", with the other fields at their defaults.
        /// </summary>
        private static VmlCellReference ReadLock(JsonReader reader, UnknownValueHandler serializer)
        {
            // Covers a reader positioned before its first token.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            
            // Non-object input is skipped with the "SjsCtLock" label, and null is returned.
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue(@"SjsCtLock", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            
            // Created only for a confirmed object.
            VmlCellReference target = new VmlCellReference();
            // The depth the reader must come back to once the matching EndObject is reached.
            int startDepth = reader.Depth;
            // Steps inside the object. For {} the next token is already EndObject and PopulateLock
            // returns immediately.
            if (!reader.Read())
            {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
                        
            PopulateLock(reader, target, serializer);
            // Rejects any finish that is not on this object's closing brace.
            if (reader.Depth != startDepth)
            {
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return target;
        }
        
        /// <summary>
        /// Walks one object's members into a VmlCellReference. Four keys are recognised, every
        /// field is set as text, and later duplicates overwrite earlier ones.
        /// </summary>
        private static void PopulateLock(JsonReader reader, VmlCellReference target, UnknownValueHandler serializer)
        {
            // One member per pass; the closing brace ends the method.
            while (true)
            {
                switch (reader.TokenType) 
                {
                    case JsonToken.PropertyName: 
                        {
                            // Key text of the current member, compared exactly below.
                            string propertyName = (string)reader.Value;
                            switch (propertyName)
                            {
                                // The "n_" key is written into Sheet.
                                case @"n_":
                                    {
                                        // A key with nothing after it means the input was cut off.
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // Null clears Sheet.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Sheet = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            // Containers under "n_" are skipped and Sheet is left
                                            // as it was.
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Scalars are stringified and passed through the
                                            // ValueConverter with XmlEntityEscaper before
                                            // assignment.
                                            target.Sheet = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "v:ext" key, prefix included, is written into Row.
                                case @"v:ext":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // For {"v:ext":null} Row becomes null.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Row = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Row = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "rotation" key is written into Column. A number such as 45
                                // is stored as "45".
                                case @"rotation":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Column = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Column = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "text" key is written into Address.
                                case @"text":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Address = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Address = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // Unrecognised keys are skipped under the "SjsCtLock" label.
                                default:
                                    {
                                        serializer.SkipUnknownProperty("SjsCtLock", propertyName, reader);
                                        break;
                                    }
                            }

                            // Leaves the outer switch for the bottom Read.
                            break;
                        }

                    // Returning on the closing brace keeps ReadLock's depth check satisfied.
                    case JsonToken.EndObject: 
                        return;
                    
                    default:
                        // Structural mismatch at member position is reported rather than skipped.
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // Input ending before EndObject stops the loop without an error here; ReadLock's
                // depth check handles it.
                if (!reader.Read())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one JSON value as a VmlRowGroup: null for a non-object, otherwise a new instance
        /// filled by PopulateTextBox. This is the only method here whose object can contain
        /// structured content, which it passes to ReadDrawingList.
        /// </summary>
        private static VmlRowGroup ReadTextBox(JsonReader reader, UnknownValueHandler serializer)
        {
            // Primes an unread reader so the StartObject test has a token to look at.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            
            // Non-object input is consumed under the "SjsCtTextBox" label, and the caller gets
            // null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue(@"SjsCtTextBox", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            
            // Instantiated only once an object is confirmed.
            VmlRowGroup target = new VmlRowGroup();
            // Because "c_" can hold nested content, this depth check also confirms that
            // ReadDrawingList returned the reader to this object's level.
            int startDepth = reader.Depth;
            // Moves to the first member, or to EndObject for an empty object.
            if (!reader.Read())
            {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
                        
            PopulateTextBox(reader, target, serializer);
            // A mismatch means the reader did not finish on the matching closing brace, for
            // example because nested content under "c_" was left partly read.
            if (reader.Depth != startDepth)
            {
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return target;
        }
        
        /// <summary>
        /// Walks one object's members into a VmlRowGroup. Three keys hold scalar text, and "c_" is
        /// read as structured content through ReadDrawingList.
        /// </summary>
        private static void PopulateTextBox(JsonReader reader, VmlRowGroup target, UnknownValueHandler serializer)
        {
            // As in the other Populate loops, each pass handles one member and finishes on the
            // last token of its value.
            while (true)
            {
                switch (reader.TokenType) 
                {
                    case JsonToken.PropertyName: 
                        {
                            // Key text of the current member.
                            string propertyName = (string)reader.Value;
                            switch (propertyName)
                            {
                                // The "n_" key is written into Name.
                                case @"n_":
                                    {
                                        // Moves onto the value; a missing value means the stream
                                        // was truncated.
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // Null clears Name.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Name = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            // A nested container under "n_" is skipped, and Name
                                            // keeps its previous value.
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Scalars are stringified and passed through the
                                            // ValueConverter with XmlEntityEscaper.
                                            target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "style" key is written into Title.
                                case @"style":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Title = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "inset" key is written into Description. A value such as
                                // "1pt,1pt,1pt,1pt" is stored as the converted text, not split.
                                case @"inset":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Description = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "c_" key fills Items. Unlike the scalar keys, a container
                                // value is not skipped here.
                                case @"c_":
                                    {
                                        // The value token is required before ReadDrawingList can
                                        // inspect it.
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // JSON null clears Items, and ReadDrawingList is not
                                        // called in that case.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Items = null;
                                        }
                                        else
                                        {
                                            // Every non-null token, whether object, array or
                                            // scalar, goes to ReadDrawingList, and its return
                                            // value replaces Items even if that value is null. The
                                            // loop then relies on the reader being left on the
                                            // last token of that value.
                                            target.Items = ReadDrawingList(reader, serializer);
                                        }
                                        break;
                                    }

                                // Other keys are skipped under the "SjsCtTextBox" label.
                                default:
                                    {
                                        serializer.SkipUnknownProperty("SjsCtTextBox", propertyName, reader);
                                        break;
                                    }
                            }

                            // Exits the outer switch for the bottom Read.
                            break;
                        }

                    // Returning on EndObject is what lets ReadTextBox's depth test pass.
                    case JsonToken.EndObject: 
                        return;

                    default:
                        // Anything other than a key or closing brace where a member should be
                        // aborts the read.
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // End of input before the closing brace quietly ends the loop; ReadTextBox's depth
                // check decides whether to throw.
                if (!reader.Read())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one JSON value as a VmlItemEntry: null for a non-object, otherwise a new instance
        /// whose Key and Value come from PopulateStyleHolder. Example: {"n_":"a","style":"b"} gives
        /// Key and Value holding the converted "a" and "b".
        /// </summary>
        private static VmlItemEntry ReadStyleHolder(JsonReader reader, UnknownValueHandler serializer)
        {
            // Lets the method start on a reader that has not produced a token yet.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            
            // Non-object input is skipped with the "SjsJsonAnonymousType51" label, and null is
            // returned.
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue(@"SjsJsonAnonymousType51", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            
            // Only created once the value is known to be an object.
            VmlItemEntry target = new VmlItemEntry();
            // The depth that the matching EndObject will report.
            int startDepth = reader.Depth;
            // Steps inside; for {} the result has both fields at their defaults.
            if (!reader.Read())
            {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
                        
            PopulateStyleHolder(reader, target, serializer);
            // Rejects an object that was not closed where expected.
            if (reader.Depth != startDepth)
            {
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return target;
        }
        
        /// <summary>
        /// Walks one object's members into a VmlItemEntry. Only "n_" and "style" are recognised, so
        /// the entry is at most a key and a value taken from text.
        /// </summary>
        private static void PopulateStyleHolder(JsonReader reader, VmlItemEntry target, UnknownValueHandler serializer)
        {
            // One member per pass, closing brace ends the method.
            while (true)
            {
                switch (reader.TokenType) 
                {
                    case JsonToken.PropertyName: 
                        {
                            // Key text of the current member.
                            string propertyName = (string)reader.Value;
                            switch (propertyName)
                            {
                                // The "n_" key is written into Key.
                                case @"n_":
                                    {
                                        // A key without a value means truncated input.
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // Null clears Key.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Key = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            // An object or array under "n_" is skipped, and Key
                                            // keeps its earlier value.
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Stringified scalar, passed through the
                                            // ValueConverter with XmlEntityEscaper.
                                            target.Key = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "style" key is written into Value. Here the name refers to
                                // the target's field, not to reader.Value, which is read on the
                                // same line below.
                                case @"style":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // {"style":null} sets Value to null.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Value = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            // A number such as 3 is stored as the converted text
                                            // "3".
                                            target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // Any other key is skipped under the "SjsJsonAnonymousType51"
                                // label.
                                default:
                                    {
                                        serializer.SkipUnknownProperty("SjsJsonAnonymousType51", propertyName, reader);
                                        break;
                                    }
                            }

                            // Leaves the outer switch so the bottom Read advances.
                            break;
                        }

                    // Returns with the reader on EndObject for ReadStyleHolder's depth check.
                    case JsonToken.EndObject: 
                        return;
                    
                    default:
                        // A misplaced token aborts the read.
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // Running out of input mid-object ends the loop here without an error; the depth
                // check in ReadStyleHolder reports it.
                if (!reader.Read())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one JSON value as a VmlCommentInfo: null for a non-object, otherwise a new
        /// instance filled by PopulateImageData, with the reader left on EndObject for the caller
        /// to advance.
        /// </summary>
        private static VmlCommentInfo ReadImageData(JsonReader reader, UnknownValueHandler serializer)
        {
            // Primes a reader that has not yet returned a token.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            
            // Non-object input is consumed under the "SjsCtImageData" label and reported as null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                serializer.SkipUnknownValue(@"SjsCtImageData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            
            // Built only after the StartObject check.
            VmlCommentInfo target = new VmlCommentInfo();
            // The depth the matching EndObject must show again.
            int startDepth = reader.Depth;
            // Moves from the opening brace to the first member.
            if (!reader.Read())
            {
                throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
                        
            PopulateImageData(reader, target, serializer);
            // Passes only if PopulateImageData returned on this object's own closing brace.
            if (reader.Depth != startDepth)
            {
                throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return target;
        }
        
        /// <summary>
        /// Walks one object's members into a VmlCommentInfo. The keys "n_", "o:relid" and "o:title"
        /// are recognised, each stored as converted text, and everything else is skipped.
        /// </summary>
        private static void PopulateImageData(JsonReader reader, VmlCommentInfo target, UnknownValueHandler serializer)
        {
            // Each pass handles one member, or returns on the closing brace.
            while (true)
            {
                switch (reader.TokenType) 
                {
                    case JsonToken.PropertyName: 
                        {
                            // Key text of the current member.
                            string propertyName = (string)reader.Value;
                            switch (propertyName)
                            {
                                // The "n_" key is written into Author.
                                case @"n_":
                                    {
                                        // The value must follow the key; a missing value means the
                                        // input was cut short.
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        // An explicit null clears Author.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Author = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            // A container under "n_" is skipped, and Author is
                                            // left unchanged.
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Stringified scalar, passed through the
                                            // ValueConverter with XmlEntityEscaper.
                                            target.Author = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "o:relid" key, prefix included, is written into Body. A bare
                                // "relid" key is unknown and skipped.
                                case @"o:relid":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Body = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Body = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // The "o:title" key is written into Date. The text is stored as
                                // converted, with no date parsing.
                                case @"o:title":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                            
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Date = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            serializer.SkipUnknownValue(@"", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Date = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                // Other keys are skipped under the "SjsCtImageData" label.
                                default:
                                    {
                                        serializer.SkipUnknownProperty("SjsCtImageData", propertyName, reader);
                                        break;
                                    }
                            }

                            // Exits the outer switch for the bottom Read.
                            break;
                        }

                    case JsonToken.EndObject: 
                        // Returning on EndObject keeps the reader where ReadImageData's depth
                        // check expects it.
                        return;
                    
                    default:
                        // A token that is neither a key nor the closing brace aborts the read.
                        throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // Input ending before the closing brace stops the loop silently here;
                // ReadImageData's depth comparison then reports it.
                if (!reader.Read())
                {
                    break;
                }
            }
        }
    }
}
