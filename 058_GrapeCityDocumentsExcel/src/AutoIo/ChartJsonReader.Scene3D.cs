/*
 * Reads the 3D scene part of a chart's JSON (camera, light rig and backdrop) into Drawing model
 * objects, along with outline, fill, line-style, path and effect-container objects, all from a
 * Newtonsoft JsonReader. Each JSON object type has a Read method and a Populate method. The Read
 * method checks that the reader sits on a StartObject, creates the target, notes the depth and
 * steps inside. The Populate method walks the properties, sending nested objects to other Read
 * methods, and the Read method then checks that the reader ended at the same depth. Every method
 * shares the one reader cursor and the handler, which skips unknown input and builds exceptions.
 */
using Newtonsoft.Json;
using System;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Turns the object under the reader into a GeometryHolder, or returns null when the
		/// current token is not an object. This method sets the pattern the other Read methods here
		/// follow. On entry the reader is on the value token. On exit it is on that object's
		/// EndObject, so the caller's loop Read moves on to the next sibling property.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder ReadEffectDagContainer(JsonReader reader, UnknownValueHandler handler)
		{
			// None means nothing has been read yet, so the first Read loads the first token. If
			// the input is empty, the token stays None and the non-object branch below handles it.
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				// A scalar or array where an object belongs goes to the handler under this type
				// label and the start-object marker. The method then returns null, so the caller
				// stores null rather than a half-built object.
				handler.SkipUnknownValue("SjsJsonAnonymousType455", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder();
			// In Json.NET a StartObject and its matching EndObject report the same Depth. Saving
			// it here lets the check after Populate confirm that the whole object, and nothing
			// beyond it, was consumed.
			int depth = reader.Depth;

			// Moves onto the first token inside the object, which is a PropertyName or, for an
			// empty object, the EndObject itself. A false return means the input stopped right
			// after the opening brace.
			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			// Populate expects to start on an inner token and to return on this object's
			// EndObject.
			PopulateEffectDagContainer(reader, result, handler);

			// Example: in {"a":{"effectDag":{}}} the value of "a" starts at depth 1. Its property
			// sits at depth 2 and its EndObject is back at depth 1, so the check passes. A nested
			// reader that stopped early or read too far would leave a different depth.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// Loops over the tokens of one object body. For a known key it reads the value and assigns
		/// it. Unknown keys go to the handler, and the method returns on EndObject. A repeated key
		/// is handled again, so its last value wins.
		/// </summary>
		private static void PopulateEffectDagContainer(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GeometryHolder target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					// Only property names and the closing EndObject are valid at this level. The
					// value tokens are consumed inside each case, so the loop never lands on them.
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						if (propertyName == "effectDag")
						{
							// Advances from the property name to its value. This Read is needed
							// before the null test and before the nested reader, both of which
							// inspect the value token.
							bool read = reader.Read();
							if (!read)
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}

							// An explicit JSON null clears the property instead of skipping it, so
							// it also replaces a value set by an earlier duplicate key.
							if (reader.TokenType == JsonToken.Null)
							{
								target.Geometry = null;
							}
							else
							{
								// The nested reader leaves the cursor on its own EndObject, and
								// the Read in the loop condition then moves to the next property.
								// If the value is not an object, the nested reader returns null
								// and that null is stored.
								target.Geometry = ReadEffectContainerValue(reader, handler);
							}
						}
						else
						{
							// The handler is given the property name and the reader so that it can
							// consume the property's value before the loop's next Read.
							handler.SkipUnknownProperty("SjsJsonAnonymousType455", propertyName, reader);
						}
					}
						break;

					case JsonToken.EndObject:
						// Returning on the EndObject, without reading past it, keeps the reader at
						// the depth the caller recorded.
						return;

					default:
						// Any other token, such as a stray value or an array marker, means the
						// reader has lost sync with the object structure, so parsing stops with an
						// exception.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			// This point is reached only when Read returns false before an EndObject is seen.
			return;
		}


		/// <summary>
		/// Builds a StrokeStyle from a camera object with the keys "prst", "fov", "zoom" and "rot".
		/// It uses the same entry checks and depth check as the other Read methods, labelling
		/// skipped values "SjsCtCamera".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle ReadCamera(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsCtCamera", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle result = new GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateCamera(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// Fills the StrokeStyle in place. "prst" maps to Name, "fov" to Brush, "zoom" to Pen and
		/// "rot" to Effects, and any other key is skipped under "SjsCtCamera".
		/// </summary>
		private static void PopulateCamera(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeStyle target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "prst":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									// A string field is cleared by null just as an object field
									// is.
									target.Name = null;
								}
								else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
								{
									// An array or object where a string belongs is skipped and
									// Name is left as it was. For example, {"prst":"a","prst":[1]}
									// leaves Name as "a", unlike object-valued keys, where a wrong
									// type stores null.
									handler.SkipUnknownValue("SjsCtCamera", propertyName, reader);
								}
								else
								{
									// Any scalar token is first turned into text by
									// Convert.ToString, so the number 5 becomes "5" and true
									// becomes "True". The text then passes through the
									// XmlEntityEscaper value converter before it is stored.
									target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
								break;

							case "fov":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Brush = null;
								}
								else
								{
									// The integer reading and conversion happen in
									// ReadIntegerValue, which takes the value token as its input.
									target.Brush = ReadIntegerValue(reader, handler);
								}
							}
								break;

							case "zoom":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Pen = null;
								}
								else
								{
									// "zoom" goes through ReadPercentageValue rather than the
									// integer reader used for "fov".
									target.Pen = ReadPercentageValue(reader, handler);
								}
							}
								break;

							case "rot":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Effects = null;
								}
								else
								{
									// The same sphere-coordinate reader serves the camera's "rot"
									// and the light rig's "rot", so both produce a
									// ThreeColorScheme.
									target.Effects = ReadSphereCoords(reader, handler);
								}
							}
								break;

							default:
							{
								// Unknown camera keys are passed to the handler, and the loop's
								// next Read continues after the skipped value.
								handler.SkipUnknownProperty("SjsCtCamera", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds a ThreeColorScheme from an object with "lat", "lon" and "rev" keys. It is called
		/// from the camera and the light rig, and returns null (after a handler skip) when the
		/// value is not an object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme ReadSphereCoords(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsCtSphereCoords", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateSphereCoords(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// Maps "lat" to Primary, "lon" to Secondary and "rev" to Tertiary, each read with
		/// ReadIntegerValue. A key that is absent leaves its property untouched on the new object.
		/// </summary>
		private static void PopulateSphereCoords(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ThreeColorScheme target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "lat":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Primary = null;
								}
								else
								{
									// Each of the three coordinates uses the same integer reader.
									// A null token sets the property to null instead of calling
									// it.
									target.Primary = ReadIntegerValue(reader, handler);
								}
							}
								break;

							case "lon":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Secondary = null;
								}
								else
								{
									target.Secondary = ReadIntegerValue(reader, handler);
								}
							}
								break;

							case "rev":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Tertiary = null;
								}
								else
								{
									target.Tertiary = ReadIntegerValue(reader, handler);
								}
							}
								break;

							default:
							{
								handler.SkipUnknownProperty("SjsCtSphereCoords", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds a TextStyle4 from a light rig object. Two string keys, "rig" and "dir", sit
		/// beside a nested "rot" rotation object, and skipped values are labelled "SjsCtLightRig".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4 ReadLightRig(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsCtLightRig", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateLightRig(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// "rig" maps to Text, "dir" to Font and "rot" to Effects. The two string keys follow the
		/// rule used for camera "prst": null clears, a container is skipped, and a scalar is
		/// stringified and escaped.
		/// </summary>
		private static void PopulateLightRig(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle4 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "rig":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Text = null;
								}
								else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
								{
									handler.SkipUnknownValue("SjsCtLightRig", propertyName, reader);
								}
								else
								{
									// Stringifies and escapes the scalar before storing it, as in
									// the camera's "prst" case.
									target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
								break;

							case "dir":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Font = null;
								}
								else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
								{
									handler.SkipUnknownValue("SjsCtLightRig", propertyName, reader);
								}
								else
								{
									// Same conversion as "rig". A numeric direction value such as
									// 3 is stored as the text "3".
									target.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
								break;

							case "rot":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Effects = null;
								}
								else
								{
									// Reuses ReadSphereCoords, so a light rig rotation has the
									// same lat/lon/rev shape as a camera rotation.
									target.Effects = ReadSphereCoords(reader, handler);
								}
							}
								break;

							default:
							{
								handler.SkipUnknownProperty("SjsCtLightRig", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Reads the scene3d object, the root of the 3D tree here. Its camera, light rig and
		/// backdrop are parsed by their own Read methods, and all of them are nested inside this
		/// object's depth check.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat ReadScene3d(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsCtScene3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateScene3d(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// "camera" maps to Outline, "lightRig" to TextStyle, "backdrop" to Shadow and "extLst" to
		/// Layout. Each is an object-valued key, so a non-object value ends up as null through the
		/// nested reader's skip branch.
		/// </summary>
		private static void PopulateScene3d(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ElementFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "camera":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Outline = null;
								}
								else
								{
									// For {"camera":{"prst":"x"}}, ReadCamera consumes the tokens
									// from StartObject through EndObject, and the loop resumes on
									// the next scene key.
									target.Outline = ReadCamera(reader, handler);
								}
							}
								break;

							case "lightRig":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.TextStyle = null;
								}
								else
								{
									// The result of the light-rig reader, including its nested
									// rotation, is stored whole in TextStyle.
									target.TextStyle = ReadLightRig(reader, handler);
								}
							}
								break;

							case "backdrop":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Shadow = null;
								}
								else
								{
									// Backdrop parsing goes two levels deeper, into a point and
									// two vectors, before control returns here.
									target.Shadow = ReadBackdrop(reader, handler);
								}
							}
								break;

							case "extLst":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Layout = null;
								}
								else
								{
									// The extension list is read by ReadOfficeArtExtensionList and
									// stored in Layout. A null value clears Layout.
									target.Layout = ReadOfficeArtExtensionList(reader, handler);
								}
							}
								break;

							default:
							{
								handler.SkipUnknownProperty("SjsCtScene3d", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds a CornerRadii from a backdrop "anchor" point object. Skipped values are labelled
		/// "SjsCtPoint3d".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii ReadBackdropPoint3d(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsCtPoint3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii result = new GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulatePoint3d(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// Maps "x" to Top, "y" to Bottom and "z" to Side, each read as an integer. For
		/// {"x":1,"z":3}, Top and Side are set and Bottom keeps whatever the new CornerRadii holds
		/// by default.
		/// </summary>
		private static void PopulatePoint3d(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.CornerRadii target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "x":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Top = null;
								}
								else
								{
									// Each axis is read by ReadIntegerValue. An explicit null
									// instead sets the axis to null.
									target.Top = ReadIntegerValue(reader, handler);
								}
							}
								break;

							case "y":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Bottom = null;
								}
								else
								{
									target.Bottom = ReadIntegerValue(reader, handler);
								}
							}
								break;

							case "z":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Side = null;
								}
								else
								{
									target.Side = ReadIntegerValue(reader, handler);
								}
							}
								break;

							default:
							{
								handler.SkipUnknownProperty("SjsCtPoint3d", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds a Padding from a direction object with "dx", "dy" and "dz" keys. It is used for
		/// both the backdrop's "norm" and "up" vectors.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.Padding ReadVector3d(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsCtVector3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.Padding result = new GrapeCity.Documents.Excel.AutoIo.Drawing.Padding();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateVector3d(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// Maps "dx" to Left, "dy" to Top and "dz" to Right, each read as an integer. Other keys
		/// are skipped under "SjsCtVector3d".
		/// </summary>
		private static void PopulateVector3d(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.Padding target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "dx":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Left = null;
								}
								else
								{
									// The same integer handling as the point reader, but the three
									// axes go to different Padding properties.
									target.Left = ReadIntegerValue(reader, handler);
								}
							}
								break;

							case "dy":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Top = null;
								}
								else
								{
									target.Top = ReadIntegerValue(reader, handler);
								}
							}
								break;

							case "dz":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Right = null;
								}
								else
								{
									target.Right = ReadIntegerValue(reader, handler);
								}
							}
								break;

							default:
							{
								handler.SkipUnknownProperty("SjsCtVector3d", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds a ShadowFormat from a backdrop object that holds an anchor point, two vectors and
		/// an extension list. Skipped values are labelled "SjsCtBackdrop".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat ReadBackdrop(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsCtBackdrop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateBackdrop(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// "anchor" maps to Corners, "norm" to Inner, "up" to Outer and "extLst" to Frame. Every
		/// one of them is an object-valued key read by a nested reader.
		/// </summary>
		private static void PopulateBackdrop(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "anchor":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Corners = null;
								}
								else
								{
									// The anchor point uses the three-axis point reader, so its
									// values arrive as Top, Bottom and Side on the CornerRadii.
									target.Corners = ReadBackdropPoint3d(reader, handler);
								}
							}
								break;

							case "norm":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Inner = null;
								}
								else
								{
									// "norm" and "up" both use ReadVector3d. The two keys differ
									// only in which property the returned Padding is stored in.
									target.Inner = ReadVector3d(reader, handler);
								}
							}
								break;

							case "up":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Outer = null;
								}
								else
								{
									// Stored in Outer. A duplicate "up" key replaces the earlier
									// vector.
									target.Outer = ReadVector3d(reader, handler);
								}
							}
								break;

							case "extLst":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Frame = null;
								}
								else
								{
									// The same extension-list reader as scene3d's "extLst", stored
									// in Frame here.
									target.Frame = ReadOfficeArtExtensionList(reader, handler);
								}
							}
								break;

							default:
							{
								handler.SkipUnknownProperty("SjsCtBackdrop", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds an AxisLabel from an outline object. Its integer width and three string keys sit
		/// beside two nested line-end objects, and skipped values are labelled
		/// "SjsJsonAnonymousType270".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel ReadOutline(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType270", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel result = new GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateOutline(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// "w" maps to Anchor, "cap" to Label, "cmpd" to Format, "algn" to Unit, "headEnd" to Start
		/// and "tailEnd" to End. Unknown keys are skipped.
		/// </summary>
		private static void PopulateOutline(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "w":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Anchor = null;
								}
								else
								{
									// The width is read with ReadIntegerValue. A null token
									// instead clears Anchor.
									target.Anchor = ReadIntegerValue(reader, handler);
								}
							}
								break;

							case "cap":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Label = null;
								}
								else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType270", propertyName, reader);
								}
								else
								{
									// The string keys "cap", "cmpd" and "algn" share one rule:
									// null clears, an array or object is skipped and the old value
									// kept, and a scalar is stringified and escaped.
									target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
								break;

							case "cmpd":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Format = null;
								}
								else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType270", propertyName, reader);
								}
								else
								{
									target.Format = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
								break;

							case "algn":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Unit = null;
								}
								else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType270", propertyName, reader);
								}
								else
								{
									target.Unit = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
								break;

							case "headEnd":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Start = null;
								}
								else
								{
									// Both line ends use ReadLineEnd. The head goes to Start and
									// the tail to End.
									target.Start = ReadLineEnd(reader, handler);
								}
							}
								break;

							case "tailEnd":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.End = null;
								}
								else
								{
									// A tail end that is not an object makes ReadLineEnd skip it
									// and return null, which is then stored in End.
									target.End = ReadLineEnd(reader, handler);
								}
							}
								break;

							default:
							{
								handler.SkipUnknownProperty("SjsJsonAnonymousType270", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds a SeriesEntry from a fill-properties object whose keys are passed to
		/// PopulateFillProperties. Skipped values are labelled "SjsJsonAnonymousType353".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry ReadFillProperties2(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType353", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateFillProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// "flip" maps to Name and "rotWithShape" to Path, both as strings. "gsLst" maps to Marker
		/// and "tileRect" to Offset, both parsed by DrawingJsonReader.
		/// </summary>
		private static void PopulateFillProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						switch (propertyName)
						{
							case "flip":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Name = null;
								}
								else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType353", propertyName, reader);
								}
								else
								{
									target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
								break;

							case "rotWithShape":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Path = null;
								}
								else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType353", propertyName, reader);
								}
								else
								{
									// A boolean value for "rotWithShape" is stored as text, so
									// true becomes "True" before the escaping converter runs.
									target.Path = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
								break;

							case "gsLst":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Marker = null;
								}
								else
								{
									// The gradient stop list is handed to DrawingJsonReader, which
									// must leave the reader on the value's last token, as the
									// local readers do.
									target.Marker = DrawingJsonReader.ReadGradientStopList(reader, handler);
								}
							}
								break;

							case "tileRect":
							{
								bool read = reader.Read();
								if (!read)
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									target.Offset = null;
								}
								else
								{
									// The tile rectangle is read by
									// DrawingJsonReader.ReadRelativeRect and stored in Offset.
									target.Offset = DrawingJsonReader.ReadRelativeRect(reader, handler);
								}
							}
								break;

							default:
							{
								handler.SkipUnknownProperty("SjsJsonAnonymousType353", propertyName, reader);
							}
								break;
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds a DataHolder from a line-style object whose one known key is "lin". Skipped
		/// values are labelled "SjsJsonAnonymousType365".
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder ReadLineStyle2(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType365", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateLineStyle(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			return result;
		}

		/// <summary>
		/// Only "lin" is recognised. Its value is read by
		/// DrawingJsonReader.ReadLinearShadeProperties into Data, and every other key goes to the
		/// handler.
		/// </summary>
		private static void PopulateLineStyle(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string)reader.Value;
						if (propertyName == "lin")
						{
							bool read = reader.Read();
							if (!read)
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								target.Data = null;
							}
							else
							{
								// An explicit null clears Data. Otherwise the linear shade reader
								// consumes the whole value.
								target.Data = DrawingJsonReader.ReadLinearShadeProperties(reader, handler);
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType365", propertyName, reader);
						}
					}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

			return;
		}


		/// <summary>
		/// Builds a ValuesHolder from a path object. Unlike the other Read methods, it fills the
		/// result through a three-argument ReadPathProperties overload instead of a Populate
		/// method.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder ReadPathProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.@None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.@StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder();
			int depth = reader.Depth;

			bool hasContent = reader.Read();
			if (!hasContent)
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			// The overload is given the result to fill and must return on the path object's
			// EndObject, or the depth check below throws.
			ReadPathProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}


			// Returns a ValuesHolder only after the depth check confirms the path object was fully
			// consumed.
			return result;
		}
	}
}
