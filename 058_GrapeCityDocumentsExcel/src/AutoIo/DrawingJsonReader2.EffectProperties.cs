/*
 * Reads JSON objects that describe drawing effects from a Newtonsoft JsonReader and fills format
 * objects from the drawing model. Each Read method checks that the reader is on an object, creates
 * a new result and steps inside it. It then hands the result to a matching Populate method and
 * checks the reader's depth afterwards, to confirm that exactly one object was consumed. The
 * Populate methods walk the properties one by one and dispatch on exact key names. Scalars go
 * through shared value readers, nested objects go to other Read methods, and a JSON null resets
 * the field to default. Unknown keys and values of the wrong shape go to the UnknownValueHandler,
 * and broken structure raises exceptions that the handler builds. Apart from the reader's
 * position, the methods share no state.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
	using System;
	using System.Runtime.Versioning;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.CompilerServices;
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Fills target from the properties of an object that is already open. It does not check
        /// for StartObject and does not create anything, so the caller must already have stepped
        /// past the opening brace. The reader must therefore be on the first property name, or on
        /// EndObject for an empty object. The method returns with the reader on that EndObject, and
        /// the caller's next Read moves past it.
        /// </summary>
        private static void ReadGlowEffectProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsFormat target, UnknownValueHandler handler)
        {
            // The loop is a do-while because the current token has to be processed before the
            // first Read: the caller has already advanced onto it. If Read returns false at the
            // end of input, the loop simply ends and the method returns without having seen
            // EndObject.
            do
            {
                // At the top level of this object only two token kinds are legal: a property name,
                // or the object's own closing brace.
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // The switch compares names exactly and case-sensitively, so a key such as
                        // "Rad" or "RAD" falls to the default branch and never reaches a field.
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "rad":
								// Moves from the name onto its value. A false return means the
								// input ended between a name and its value, and that is reported
								// as truncation.
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                // An explicit JSON null stores default rather than leaving the
                                // field untouched. So if a key appears twice, for example "rad": 5
                                // and later "rad": null, the field ends up at default, because the
                                // last occurrence always wins.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Fill = default;
  										break;
									}

  									// ReadIntegerValue receives the reader on the value token. The
  									// loop's next Read continues from wherever that call leaves
  									// the reader. It must therefore leave the reader on the
  									// value's last token, or the following property name would be
  									// skipped.
  									target.Fill = ReadIntegerValue(reader, handler);

  								break;
                            case "scrgbClr":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Position = default;
  										break;
									}

  									// Each colour key writes its own field of target. So if an
  									// object carries both scrgbClr and srgbClr, both results are
  									// kept, and neither key clears the other.
  									target.Position = ReadScRgbColor(reader, handler);

  								break;
                            case "srgbClr":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Format = default;
  										break;
									}

  									// The same read, null check and delegate sequence as the other
  									// colour keys, with ReadSrgbColor consuming the nested value.
  									target.Format = ReadSrgbColor(reader, handler);

  								break;
                            case "hslClr":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Alignment = default;
  										break;
									}

  									// hslClr values are parsed by ReadHslColor2, and the outcome
  									// is stored in Alignment.
  									target.Alignment = ReadHslColor2(reader, handler);

  								break;
                            case "sysClr":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Offset = default;
  										break;
									}

  									// sysClr values are parsed by ReadSystemColor. A null sets
  									// Offset back to default, as for the other keys.
  									target.Offset = ReadSystemColor(reader, handler);

  								break;
                            case "schemeClr":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Spacing = default;
  										break;
									}

  									// schemeClr values are parsed by ReadSchemeColor2 and stored
  									// in Spacing.
  									target.Spacing = ReadSchemeColor2(reader, handler);

  								break;
                            case "prstClr":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Visibility = default;
  										break;
									}

  									// prstClr values are parsed by ReadPresetColor and stored in
  									// Visibility.
  									target.Visibility = ReadPresetColor(reader, handler);

  								break;
							// The handler receives unrecognised keys together with this object
							// kind's label, while the reader is still on the property name. The
							// loop then continues from wherever the handler leaves the reader.
							default:
	                            handler.SkipUnknownProperty("SjsCtGlowEffect", propertyName, reader);
                    			break;
						}

						// Leaves the outer switch, so the while condition reads the token that
						// follows the value just handled. Normally that is the next property name
						// or EndObject.
						break;
					// Reaching the closing brace ends the method. A nested object's EndObject
					// never lands here, because each value reader consumes its own closing token.
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					// Any other token in a property position means the stream is out of step with
					// the object structure, for example a bare number or StartArray. Parsing stops
					// with an exception from the handler.
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads one object into a new LayoutFormat. The reader should be on the value token, or
        /// before the very first token of a fresh reader. A value that is not an object, such as a
        /// number or an array, is given to the handler and the method returns default.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutFormat ReadHslEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // None means nothing has been read yet, so one Read brings the reader onto the first
            // token. The return value is ignored here: if nothing could be read, the StartObject
            // test below fails and the handler takes over.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // Only an object can become a LayoutFormat, so every other token shape takes the skip
            // path.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				// The marker tells the handler that an object was expected. Nothing is allocated
				// in this case.
				handler.SkipUnknownValue("SjsCtHsleffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            // The result is created before any property is read. Keys that are absent from the
            // JSON therefore keep whatever the constructor set.
            GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutFormat();
			// The depth recorded on StartObject equals the depth of the matching EndObject, so it
			// is the measure for checking where Populate stopped. Example: for {"a":{"hue":1}},
			// the inner object opens at depth 1, "hue" and its value sit at depth 2, and the inner
			// closing brace is back at depth 1.
			int depth = reader.Depth;
            // Steps inside the object so that Populate starts on the first property name, or
            // directly on EndObject when the object is {}.
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            // Populate fills result in place and returns while standing on the closing EndObject.
            PopulateHslEffect(reader, result, handler);
			// A different depth means Populate stopped somewhere else, for instance because the
			// input ended inside the object. That is reported as an error instead of returning a
			// partly read result.
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            // The reader is left on this object's EndObject, and the caller's own loop advances
            // past it.
            return result;
        }

        /// <summary>
        /// The same property loop as the glow reader, with three known keys. hue is read as an
        /// integer into Area, while sat and lum are read as percentages into Width and Height.
        /// </summary>
        private static void PopulateHslEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // hue uses ReadIntegerValue, while the two keys below use
                            // ReadPercentageValue. The value reader is chosen per key, not per
                            // object.
                            case "hue":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Area = default;
  										break;
									}

  									target.Area = ReadIntegerValue(reader, handler);

  								break;
                            // sat is parsed as a percentage and written to Width. A null resets
                            // Width to default.
                            case "sat":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Width = default;
  										break;
									}

  									target.Width = ReadPercentageValue(reader, handler);

  								break;
                            case "lum":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Height = default;
  										break;
									}

  									target.Height = ReadPercentageValue(reader, handler);

  								break;
							// Keys other than hue, sat and lum are passed on under this object's
							// own label, so the handler can tell which kind of object they
							// appeared in.
							default:
	                            handler.SkipUnknownProperty("SjsCtHsleffect", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new TitleText with the same sequence: check for StartObject, step
        /// in, populate, then confirm the depth. A non-object value yields default after the
        /// handler has seen it.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TitleText ReadEffectReference(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // Arrays, scalars and nulls at this position are all treated as a wrong shape for this
            // reader.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				handler.SkipUnknownValue("SjsCtEffectReference", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            // Text stays at its constructed value if the object has no ref key.
            GrapeCity.Documents.Excel.AutoIo.Drawing.TitleText result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TitleText();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            // PopulateEffectReference must end on this object's EndObject, or the depth check
            // below throws.
            PopulateEffectReference(reader, result, handler);
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }

        /// <summary>
        /// Handles a single known key, ref, which is stored as text. Every other key goes to the
        /// handler.
        /// </summary>
        private static void PopulateEffectReference(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TitleText target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // ref is copied as text, not parsed by a value reader, so any scalar
                            // JSON type is accepted.
                            case "ref":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Text = default;
  										break;
									}

                                // ref has to be a scalar. An array or object under it is passed to
                                // the handler under the property name, and Text keeps its earlier
                                // value, whereas null resets it to default.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										handler.SkipUnknownValue("SjsCtEffectReference", propertyName, reader);
  										break;
									}

  									// Convert.ToString turns any scalar into text: the number 3
  									// becomes "3" and true becomes "True". For a fractional number
  									// it follows the current culture, so 1.5 can come out as
  									// "1,5". The text then passes through the escaping converter
  									// before it is stored.
  									target.Text = (ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)));

  								break;
							default:
	                            handler.SkipUnknownProperty("SjsCtEffectReference", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new ConnectorFormat in the usual way. A value that is not an
        /// object is reported to the handler and returns default, so the caller's field ends up at
        /// default.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorFormat ReadTintEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				handler.SkipUnknownValue("SjsCtTintEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            // A fresh ConnectorFormat per call: two tint objects in the stream never share an
            // instance.
            GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorFormat();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            PopulateTintEffect(reader, result, handler);
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }

        /// <summary>
        /// hue is read as an integer into Start and amt as a percentage into End. Any other key is
        /// passed on under this object's label.
        /// </summary>
        private static void PopulateTintEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // This hue key belongs to this switch alone, so it lands in Start,
                            // whereas the same name in PopulateHslEffect lands in Area.
                            case "hue":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Start = default;
  										break;
									}

  									target.Start = ReadIntegerValue(reader, handler);

  								break;
                            // amt is parsed as a percentage. An explicit null clears End.
                            case "amt":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.End = default;
  										break;
									}

  									target.End = ReadPercentageValue(reader, handler);

  								break;
							default:
	                            handler.SkipUnknownProperty("SjsCtTintEffect", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new GroupFormat2. It uses the same entry rules as the other Read
        /// methods: None triggers one Read, and a non-object is skipped and yields default.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.GroupFormat2 ReadTransformEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				handler.SkipUnknownValue("SjsCtTransformEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            // The instance is created only after the StartObject check, so the skip path allocates
            // nothing.
            GrapeCity.Documents.Excel.AutoIo.Drawing.GroupFormat2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GroupFormat2();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            PopulateTransformEffect(reader, result, handler);
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }

        /// <summary>
        /// Handles six keys: sx and sy are read as percentages, and kx, ky, tx and ty as integers.
        /// Each key writes its own field, so the order of keys in the JSON does not matter.
        /// </summary>
        private static void PopulateTransformEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GroupFormat2 target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // sx and sy go through ReadPercentageValue into Fill and Line.
                            case "sx":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Fill = default;
  										break;
									}

  									target.Fill = ReadPercentageValue(reader, handler);

  								break;
                            case "sy":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Line = default;
  										break;
									}

  									target.Line = ReadPercentageValue(reader, handler);

  								break;
                            // kx and ky go through ReadIntegerValue into Shadow and Glow.
                            case "kx":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Shadow = default;
  										break;
									}

  									target.Shadow = ReadIntegerValue(reader, handler);

  								break;
                            case "ky":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Glow = default;
  										break;
									}

  									target.Glow = ReadIntegerValue(reader, handler);

  								break;
                            // tx and ty are integers here, stored in Outline and Effects. The
                            // relative offset reader further down reads the same names as
                            // percentages, because each Populate method keeps its own switch.
                            case "tx":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Outline = default;
  										break;
									}

  									target.Outline = ReadIntegerValue(reader, handler);

  								break;
                            case "ty":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Effects = default;
  										break;
									}

  									target.Effects = ReadIntegerValue(reader, handler);

  								break;
							default:
	                            handler.SkipUnknownProperty("SjsCtTransformEffect", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new HyperlinkFormat in the same enter, populate and depth-check
        /// steps as the other effect readers.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkFormat ReadRelativeOffsetEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				handler.SkipUnknownValue("SjsCtRelativeOffsetEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkFormat();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            // After this call the reader must be back at the depth of the opening brace, which is
            // the depth of the matching EndObject.
            PopulateRelativeOffsetEffect(reader, result, handler);
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }

        /// <summary>
        /// Knows two keys, tx and ty, both read as percentages, into Address and Target. Every
        /// other key goes to the handler.
        /// </summary>
        private static void PopulateRelativeOffsetEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // Unlike in PopulateTransformEffect, tx is read by ReadPercentageValue
                            // here, so the same key can be parsed differently depending on the
                            // enclosing object.
                            case "tx":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Address = default;
  										break;
									}

  									target.Address = ReadPercentageValue(reader, handler);

  								break;
                            case "ty":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Target = default;
  										break;
									}

  									target.Target = ReadPercentageValue(reader, handler);

  								break;
							default:
	                            handler.SkipUnknownProperty("SjsCtRelativeOffsetEffect", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new TextBodyFormat. A non-object value returns default, after the
        /// handler has been given the chance to deal with it.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyFormat ReadBlendEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				handler.SkipUnknownValue("SjsCtBlendEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyFormat();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            // PopulateBlendEffect may read a nested container. The depth check still holds,
            // because that nested read consumes its own braces.
            PopulateBlendEffect(reader, result, handler);
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }

        /// <summary>
        /// Mixes a text key with a nested object: blend is kept as text in Content, and cont is
        /// parsed by ReadEffectContainer4 into Properties.
        /// </summary>
        private static void PopulateBlendEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // blend is handled like any text key: null resets it, an array or
                            // object goes to the handler, and a scalar is converted and escaped.
                            case "blend":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Content = default;
  										break;
									}

                                // Structured values are not text, so they are handed to the
                                // handler, and Content stays as it was.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										handler.SkipUnknownValue("SjsCtBlendEffect", propertyName, reader);
  										break;
									}

  									// For example, a JSON number 2 becomes "2" before escaping.
  									target.Content = (ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)));

  								break;
                            // cont starts a nested read. ReadEffectContainer4 receives the reader
                            // on the value token, which is normally that nested object's
                            // StartObject.
                            case "cont":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Properties = default;
  										break;
									}

  									// When ReadEffectContainer4 returns, the reader should be on
  									// the nested object's EndObject, so the loop's Read lands on
  									// the next key of the blend object.
  									target.Properties = ReadEffectContainer4(reader, handler);

  								break;
							default:
	                            handler.SkipUnknownProperty("SjsCtBlendEffect", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new ValueAxisFormat. This is the same wrapper shape as the other
        /// effect readers, including the depth check that guards against reading too far or too
        /// little.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ValueAxisFormat ReadFillOverlayEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				handler.SkipUnknownValue("SjsCtFillOverlayEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.ValueAxisFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ValueAxisFormat();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            // PopulateFillOverlayEffect dispatches to several nested readers. Each of them has to
            // stop on the last token of its value for the depth check to pass.
            PopulateFillOverlayEffect(reader, result, handler);
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }

        /// <summary>
        /// Reads a blend text key plus five fill kinds: noFill, solidFill, pattFill, gradFill,
        /// blipFill and grpFill. Each fill kind writes its own field, so an object that carries
        /// several of them keeps all of them.
        /// </summary>
        private static void PopulateFillOverlayEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ValueAxisFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // The same text rules as blend in PopulateBlendEffect, stored in Name.
                            case "blend":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Name = default;
  										break;
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										handler.SkipUnknownValue("SjsCtFillOverlayEffect", propertyName, reader);
  										break;
									}

  									target.Name = (ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)));

  								break;
                            // noFill, solidFill and gradFill are parsed by methods on
                            // DrawingJsonReader. pattFill, blipFill and grpFill use methods of
                            // this class.
                            case "noFill":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Data = default;
  										break;
									}

  									// A non-null noFill value is parsed by
  									// DrawingJsonReader.ReadNoFillProperties and stored in Data.
  									target.Data = DrawingJsonReader.ReadNoFillProperties(reader, handler);

  								break;
                            case "solidFill":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Categories = default;
  										break;
									}

  									target.Categories = DrawingJsonReader.ReadColorChoice(reader, handler);

  								break;
                            case "pattFill":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Markers = default;
  										break;
									}

  									// pattFill is parsed by ReadPatternFill, and the result is
  									// stored in Markers.
  									target.Markers = ReadPatternFill(reader, handler);

  								break;
                            case "gradFill":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Interval = default;
  										break;
									}

  									target.Interval = DrawingJsonReader.ReadGradientFillProperties(reader, handler);

  								break;
                            case "blipFill":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Offset = default;
  										break;
									}

  									target.Offset = ReadBlipFill(reader, handler);

  								break;
                            case "grpFill":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Orientation = default;
  										break;
									}

  									target.Orientation = ReadGroupFill(reader, handler);

  								break;
							// Keys outside the six known names are given to the handler under this
							// object's label.
							default:
	                            handler.SkipUnknownProperty("SjsCtFillOverlayEffect", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new ImageFormat. A non-object value is reported to the handler
        /// and returns default.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ImageFormat ReadSoftEdgesEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				handler.SkipUnknownValue("SjsCtSoftEdgesEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.ImageFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ImageFormat();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            PopulateSoftEdgesEffect(reader, result, handler);
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }

        /// <summary>
        /// Knows exactly one key, rad, which is read as an integer into Source. An empty object {}
        /// returns immediately on EndObject and leaves Source unchanged.
        /// </summary>
        private static void PopulateSoftEdgesEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ImageFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // A null rad clears Source, while an absent rad leaves it as
                            // constructed.
                            case "rad":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Source = default;
  										break;
									}

  									target.Source = ReadIntegerValue(reader, handler);

  								break;
							default:
	                            handler.SkipUnknownProperty("SjsCtSoftEdgesEffect", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new ShapeAppearance, using the same entry rules and final depth
        /// check as the other effect readers.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearance ReadReflectionEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				handler.SkipUnknownValue("SjsCtReflectionEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearance result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearance();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            PopulateReflectionEffect(reader, result, handler);
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }

        /// <summary>
        /// Handles fourteen keys. blurRad, dist, dir, fadeDir, kx and ky are integers, stA, stPos,
        /// endA, endPos, sx and sy are percentages, and algn and rotWithShape are kept as text.
        /// Each key writes its own field.
        /// </summary>
        private static void PopulateReflectionEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearance target, UnknownValueHandler handler)
        {
            do
            {
                switch(reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // blurRad goes through ReadIntegerValue into Fill. A null resets Fill.
                            case "blurRad":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Fill = default;
  										break;
									}

  									target.Fill = ReadIntegerValue(reader, handler);

  								break;
                            // The four keys stA, stPos, endA and endPos are all percentages. They
                            // fill Outline, Shadow, Glow and SoftEdge in that order.
                            case "stA":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Outline = default;
  										break;
									}

  									target.Outline = ReadPercentageValue(reader, handler);

  								break;
                            case "stPos":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Shadow = default;
  										break;
									}

  									target.Shadow = ReadPercentageValue(reader, handler);

  								break;
                            case "endA":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Glow = default;
  										break;
									}

  									target.Glow = ReadPercentageValue(reader, handler);

  								break;
                            case "endPos":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.SoftEdge = default;
  										break;
									}

  									target.SoftEdge = ReadPercentageValue(reader, handler);

  								break;
                            // dist, dir and fadeDir are read as integers into Reflection, Bevel
                            // and Scene.
                            case "dist":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Reflection = default;
  										break;
									}

  									target.Reflection = ReadIntegerValue(reader, handler);

  								break;
                            case "dir":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Bevel = default;
  										break;
									}

  									target.Bevel = ReadIntegerValue(reader, handler);

  								break;
                            case "fadeDir":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Scene = default;
  										break;
									}

  									target.Scene = ReadIntegerValue(reader, handler);

  								break;
                            case "sx":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Texture = default;
  										break;
									}

  									target.Texture = ReadPercentageValue(reader, handler);

  								break;
                            case "sy":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Pattern = default;
  										break;
									}

  									target.Pattern = ReadPercentageValue(reader, handler);

  								break;
                            case "kx":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Effect = default;
  										break;
									}

  									target.Effect = ReadIntegerValue(reader, handler);

  								break;
                            case "ky":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Highlight = default;
  										break;
									}

  									target.Highlight = ReadIntegerValue(reader, handler);

  								break;
                            // algn is stored as text in Title. A structured value goes to the
                            // handler, and null resets Title.
                            case "algn":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Title = default;
  										break;
									}

                                // An array or object under algn leaves Title unchanged, because
                                // only the handler sees it.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										handler.SkipUnknownValue("SjsCtReflectionEffect", propertyName, reader);
  										break;
									}

  									target.Title = (ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)));

  								break;
                            // rotWithShape is stored as text, not as a boolean. A JSON true
                            // arrives as "True" through Convert.ToString, and the string "1" stays
                            // "1". Both then pass through the escaping converter.
                            case "rotWithShape":
								if (!reader.Read())
									{
										throw handler.CreateException("Error reading from JsonReader. File was truncated.");
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									{
  										target.Description = default;
  										break;
									}

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										handler.SkipUnknownValue("SjsCtReflectionEffect", propertyName, reader);
  										break;
									}

  									// The converted text is assigned to Description. A later
  									// rotWithShape key in the same object overwrites it.
  									target.Description = (ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)));

  								break;
							default:
	                            handler.SkipUnknownProperty("SjsCtReflectionEffect", propertyName, reader);
                    			break;
						}

						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
        }
        /// <summary>
        /// Reads an object into a new ShapeAppearanceData. The property loop is delegated to
        /// PopulateShadowTransform rather than to a Populate method named after this reader.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearanceData ReadEffectContainer3(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
				// The label passed here differs from the object kinds used elsewhere in this
				// class, so the handler can tell this context apart.
				handler.SkipUnknownValue("SjsJsonAnonymousType602", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearanceData result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAppearanceData();
			int depth = reader.Depth;
            if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}

            // PopulateShadowTransform fills the new instance. It has to return on this object's
            // EndObject, because the same depth check follows it as in the other readers.
            PopulateShadowTransform(reader, result, handler);
			// A mismatch here throws instead of returning a partly filled ShapeAppearanceData.
			if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}

            return result;
        }
	}
}
