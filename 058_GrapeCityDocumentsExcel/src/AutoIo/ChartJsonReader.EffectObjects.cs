/*
 * Parses JSON for chart drawing pieces (a path, gradient shades, a picture fill, fill modes, a 3-D
 * shape and its bevels, effect lists, shadows and a colour entry) from a forward-only Newtonsoft
 * JsonReader into Drawing holder objects. Each ...Object method checks that it is on a
 * StartObject, creates the holder, steps inside, hands off to its properties loop, and then
 * verifies that the reader came back to the object's own depth. Each properties loop dispatches on
 * property names and reads the value token. It then stores null, a converted scalar, or the result
 * of a nested reader such as ReadBevelObject or a DrawingJsonReader method. Unrecognised names and
 * values go to the UnknownValueHandler, which also builds every exception thrown here. The methods
 * share only the reader's position, so each one must leave the reader on the last token it
 * consumed for its caller's next Read to be correct.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Fills the Values of a ValuesHolder that the caller passes in, starting from the first
		/// token inside an object, so the caller must already have created the holder and stepped
		/// past the StartObject. The ...Object methods below do the same before calling their own
		/// loops. "path" is the only name this loop recognises. A JSON null clears Values, and any
		/// other value is parsed by DrawingJsonReader.ReadPathShadeProperties. The method returns
		/// with the reader on the object's EndObject.
		/// </summary>
		private static void ReadPathProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder csCustomShapeBinary, UnknownValueHandler readContext)
		{
			// Each pass handles the current token first and calls Read only afterwards. The loop
			// must therefore be entered on the first token inside the object: a PropertyName, or
			// the EndObject of {}, which returns at once. If Read returns false first, the loop
			// ends without seeing an EndObject.
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						// Newtonsoft carries a property name as a string in Value, so this cast
						// holds for every PropertyName token.
						string text = (string)jsonReader.Value;
						if (text == "path")
						{
							// Moves from the name to its value. A false Read means the input ended
							// right after a property name, which is reported as truncation.
							if (!jsonReader.Read())
							{
								throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// An explicit JSON null stores null, so {"path": null} clears Values
							// even if an earlier "path" had set it. A repeated name always
							// overwrites the previous value.
							if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
							{
								csCustomShapeBinary.Values = null;
							}
							else
							{
								// The nested reader starts on the value token. The loop's next
								// Read depends on it leaving the reader on that value's last
								// token, as the ...Object methods in this file do.
								csCustomShapeBinary.Values = DrawingJsonReader.ReadPathShadeProperties(jsonReader, readContext);
							}
						}
						else
						{
							// Any other name is passed to readContext with the label "SjsCtPath"
							// and the reader. Reading continues from wherever readContext leaves
							// the reader.
							readContext.SkipUnknownProperty("SjsCtPath", text, jsonReader);
						}
						break;
					// Only PropertyName and EndObject are legal at this level of an object, so any
					// other token stops the whole read with an exception built by readContext.
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					// Stopping on the closing EndObject, without reading past it, is what lets the
					// ...Object callers compare depths afterwards.
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads a {"pos": ...} object into a new ColorHolder2, or returns null if the value is not
		/// an object. Every ...Object method in this file follows the same steps: prime the reader,
		/// verify StartObject, record the depth, step inside, run the properties loop, and confirm
		/// the depth.
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 ReadPositionObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			// JsonToken.None means nothing has been read yet, so one Read primes a fresh reader.
			// This lets the method work both on a new reader and mid-stream on a value token.
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			// A scalar or array where an object is expected is not treated as an error.
			// readContext skips it using the start-object marker, and null is returned, so the
			// caller's field ends up null just as for an explicit JSON null.
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsJsonAnonymousType361", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			// The holder exists before any property is read, but it reaches the caller only after
			// the depth check below. If an exception is thrown, the holder is dropped.
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 csConnectionSite = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2();
			// Newtonsoft gives a StartObject and its matching EndObject the same Depth, and the
			// properties inside sit one level deeper. For example, an object opening at depth 2
			// has its property names at depth 3 and closes at depth 2.
			int depth = jsonReader.Depth;
			// Steps onto the first token inside the braces, which is where the properties loop
			// expects to start. Input that ends right after the opening brace is reported as
			// truncated.
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadPositionProperties(jsonReader, csConnectionSite, readContext);
			// After the loop returns, the reader should be on the EndObject at the recorded depth.
			// Any other depth means the loop stopped somewhere other than this object's closing
			// brace, and an exception is raised instead of returning a partly filled holder.
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csConnectionSite;
		}

		/// <summary>
		/// Fills ColorHolder2.Color from "pos". Other names are passed to readContext under
		/// "SjsJsonAnonymousType361", the same label ReadPositionObject uses when it skips a value
		/// that is not an object.
		/// </summary>
		private static void ReadPositionProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 csConnectionSite, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						if (text == "pos")
						{
							if (!jsonReader.Read())
							{
								throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
							{
								csConnectionSite.Color = null;
							}
							else
							{
								// ReadPercentageValue starts on the value token itself, because
								// the Read just above has already moved past the property name.
								csConnectionSite.Color = ReadPercentageValue(jsonReader, readContext);
							}
						}
						else
						{
							readContext.SkipUnknownProperty("SjsJsonAnonymousType361", text, jsonReader);
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Builds a ContentFormats for a gradient-shade object using the same steps as
		/// ReadPositionObject. A value that is not an object is skipped under
		/// "SjsEgShadeProperties" and produces null.
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ContentFormats ReadShadeObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsEgShadeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.ContentFormats csGradientProperties = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ContentFormats();
			// Records the StartObject depth. ReadShadeProperties must return on the EndObject at
			// this same depth, or the check after the loop throws.
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadShadeProperties(jsonReader, csGradientProperties, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csGradientProperties;
		}

		/// <summary>
		/// Recognises "lin" and "path" and stores them in separate fields, Content and Image, so an
		/// object that carries both keeps both. Neither name is required. An empty object {}
		/// returns on its EndObject at once, leaving both fields as the constructor set them.
		/// </summary>
		private static void ReadShadeProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ContentFormats csGradientProperties, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							// The default case comes first only in the text, since C# matches
							// cases by value. continue jumps straight to the do-while condition,
							// the same place that break reaches after a handled case, so both
							// paths advance with one Read.
							default:
								readContext.SkipUnknownProperty("SjsEgShadeProperties", text, jsonReader);
								continue;
							case "lin":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csGradientProperties.Content = null;
								}
								else
								{
									// The linear gradient data is parsed by
									// DrawingJsonReader.ReadLinearShadeProperties, which starts on
									// the value token.
									csGradientProperties.Content = DrawingJsonReader.ReadLinearShadeProperties(jsonReader, readContext);
								}
								break;
							// This is the same name as in ReadPathProperties and is parsed by the
							// same DrawingJsonReader.ReadPathShadeProperties, but here the result
							// goes into Image rather than Values.
							case "path":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csGradientProperties.Image = null;
								}
								else
								{
									csGradientProperties.Image = DrawingJsonReader.ReadPathShadeProperties(jsonReader, readContext);
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads a picture-fill object into a new ChartTitle, or returns null after skipping a
		/// value that is not an object under "SjsJsonAnonymousType387". The holder is returned only
		/// once the depth check confirms that the reader is back on this object's closing brace.
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle ReadBlipFillObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsJsonAnonymousType387", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle csStretchInfoProperties = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadBlipFillProperties(jsonReader, csStretchInfoProperties, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csStretchInfoProperties;
		}

		/// <summary>
		/// Maps four names onto ChartTitle: "dpi" to Brush as an integer, "rotWithShape" to Text as
		/// a string, "blip" to Layout through ReadBlip, and "srcRect" to Effects through
		/// DrawingJsonReader.ReadRelativeRect. The names may come in any order, and a null for any
		/// of them clears its field.
		/// </summary>
		private static void ReadBlipFillProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle csStretchInfoProperties, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							default:
								readContext.SkipUnknownProperty("SjsJsonAnonymousType387", text, jsonReader);
								continue;
							case "dpi":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csStretchInfoProperties.Brush = null;
								}
								else
								{
									// ReadIntegerValue receives the raw value token. Conversion
									// from the JSON scalar happens there, not in this loop.
									csStretchInfoProperties.Brush = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "rotWithShape":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csStretchInfoProperties.Text = null;
								}
								else if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
								{
									// An object or array where a scalar is expected is skipped
									// rather than turned into text. Here readContext receives the
									// property name, not the start-object marker that the
									// ...Object methods pass.
									readContext.SkipUnknownValue("SjsJsonAnonymousType387", text, jsonReader);
								}
								else
								{
									// Convert.ToString turns any scalar token into text, so true
									// becomes "True" and the integer 1 becomes "1". That text then
									// passes through the ConvertTo of the XmlEntityEscaper-based
									// converter before it is stored.
									csStretchInfoProperties.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(jsonReader.Value));
								}
								break;
							case "blip":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csStretchInfoProperties.Layout = null;
								}
								else
								{
									// ReadBlip is given the value token directly. Its result goes
									// into Layout, and a JSON null clears Layout.
									csStretchInfoProperties.Layout = ReadBlip(jsonReader, readContext);
								}
								break;
							case "srcRect":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csStretchInfoProperties.Effects = null;
								}
								else
								{
									csStretchInfoProperties.Effects = DrawingJsonReader.ReadRelativeRect(jsonReader, readContext);
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads a fill-mode object into a new ShapeLayout, or returns null after skipping a value
		/// that is not an object under "SjsEgFillModeProperties". The priming, descent and depth
		/// check match ReadPositionObject.
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout ReadFillModeObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsEgFillModeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout csFillModeProperties = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadFillModeProperties(jsonReader, csFillModeProperties, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csFillModeProperties;
		}

		/// <summary>
		/// "tile" goes to Shape through ReadTileInfoProperties and "stretch" goes to Layout through
		/// ReadStretchInfoProperties. The two are stored independently, so if both appear in one
		/// object, this loop keeps both.
		/// </summary>
		private static void ReadFillModeProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout csFillModeProperties, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							default:
								readContext.SkipUnknownProperty("SjsEgFillModeProperties", text, jsonReader);
								continue;
							case "tile":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csFillModeProperties.Shape = null;
								}
								else
								{
									// ReadTileInfoProperties starts on the value token that the
									// Read above moved to.
									csFillModeProperties.Shape = ReadTileInfoProperties(jsonReader, readContext);
								}
								break;
							case "stretch":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csFillModeProperties.Layout = null;
								}
								else
								{
									csFillModeProperties.Layout = ReadStretchInfoProperties(jsonReader, readContext);
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads a 3-D shape object into a new PlotArea, or returns null after skipping a value
		/// that is not an object under "SjsCtShape3d". The holder is returned only if the reader
		/// ends at the recorded StartObject depth.
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea ReadShape3dObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsCtShape3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea csShape3D = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadShape3dProperties(jsonReader, csShape3D, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csShape3D;
		}

		/// <summary>
		/// Handles nine names: three integers, one string, two bevels, two colours and an extension
		/// list, each stored in its own PlotArea field. Any other name goes to readContext under
		/// "SjsCtShape3d". A later duplicate of a name overwrites the earlier value.
		/// </summary>
		private static void ReadShape3dProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea csShape3D, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							default:
								readContext.SkipUnknownProperty("SjsCtShape3d", text, jsonReader);
								continue;
							// "z" goes to Top, "extrusionH" to Bottom and "contourW" to Right,
							// each read by ReadIntegerValue. A JSON null stores null in the
							// matching field.
							case "z":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Top = null;
								}
								else
								{
									csShape3D.Top = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "extrusionH":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Bottom = null;
								}
								else
								{
									csShape3D.Bottom = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "contourW":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Right = null;
								}
								else
								{
									csShape3D.Right = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							// "prstMaterial" is stored in Name as text. An object or array in its
							// place is skipped under the property name, and Name keeps whatever it
							// held before.
							case "prstMaterial":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Name = null;
								}
								else if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
								{
									readContext.SkipUnknownValue("SjsCtShape3d", text, jsonReader);
								}
								else
								{
									csShape3D.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(jsonReader.Value));
								}
								break;
							// "bevelT" and "bevelB" are both parsed by ReadBevelObject but go into
							// Series and Secondary, so the two bevels are kept apart. A bevel
							// value that is not an object is skipped inside ReadBevelObject and
							// stores null.
							case "bevelT":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Series = null;
								}
								else
								{
									csShape3D.Series = ReadBevelObject(jsonReader, readContext);
								}
								break;
							case "bevelB":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Secondary = null;
								}
								else
								{
									csShape3D.Secondary = ReadBevelObject(jsonReader, readContext);
								}
								break;
							// "extrusionClr" and "contourClr" are both parsed by
							// DrawingJsonReader.ReadColorChoice, into Primary and Labels
							// respectively.
							case "extrusionClr":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Primary = null;
								}
								else
								{
									csShape3D.Primary = DrawingJsonReader.ReadColorChoice(jsonReader, readContext);
								}
								break;
							case "contourClr":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Labels = null;
								}
								else
								{
									csShape3D.Labels = DrawingJsonReader.ReadColorChoice(jsonReader, readContext);
								}
								break;
							// "extLst" is parsed by ReadOfficeArtExtensionList into Layout,
							// starting on the value token.
							case "extLst":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShape3D.Layout = null;
								}
								else
								{
									csShape3D.Layout = ReadOfficeArtExtensionList(jsonReader, readContext);
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads a bevel object into a new Segment for ReadShape3dProperties, or returns null after
		/// skipping a value that is not an object under "SjsCtBevel".
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.Segment ReadBevelObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsCtBevel", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.Segment csBevel = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.Segment();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadBevelProperties(jsonReader, csBevel, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csBevel;
		}

		/// <summary>
		/// "w" goes to Start and "h" goes to End, both as integers, and "prst" goes to Label as
		/// text. Any other name goes to readContext under "SjsCtBevel".
		/// </summary>
		private static void ReadBevelProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.Segment csBevel, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							default:
								readContext.SkipUnknownProperty("SjsCtBevel", text, jsonReader);
								continue;
							case "w":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csBevel.Start = null;
								}
								else
								{
									// The integer is parsed from the value token by
									// ReadIntegerValue.
									csBevel.Start = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "h":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csBevel.End = null;
								}
								else
								{
									csBevel.End = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "prst":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csBevel.Label = null;
								}
								else if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
								{
									readContext.SkipUnknownValue("SjsCtBevel", text, jsonReader);
								}
								else
								{
									// Because Convert.ToString accepts any scalar, a numeric prst
									// such as 3 is stored as the text "3" instead of being
									// rejected.
									csBevel.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(jsonReader.Value));
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads an effect-list object into a new ChartFormat2, or returns null after skipping a
		/// value that is not an object under "SjsCtEffectList". ReadEffectContainerProperties calls
		/// it for "effectLst".
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat2 ReadEffectListObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsCtEffectList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat2 csEffectList = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat2();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadEffectListProperties(jsonReader, csEffectList, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csEffectList;
		}

		/// <summary>
		/// Each of eight effect names goes into its own ChartFormat2 field: blur to Format,
		/// fillOverlay to Data, glow to Options, innerShdw to Axis, outerShdw to Grid, prstShdw to
		/// Legend, reflection to Marker and softEdge to Title. The order in the JSON does not
		/// matter, and each field holds at most one effect.
		/// </summary>
		private static void ReadEffectListProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat2 csEffectList, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							// break leaves the inner switch, and the outer break then leaves the
							// outer switch. This reaches the same Read in the while condition that
							// continue reaches in the sibling loops.
							default:
								readContext.SkipUnknownProperty("SjsCtEffectList", text, jsonReader);
								break;
							case "blur":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectList.Format = null;
								}
								else
								{
									// ReadBlur starts on the value token, and its result replaces
									// any earlier Format.
									csEffectList.Format = ReadBlur(jsonReader, readContext);
								}
								break;
							case "fillOverlay":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectList.Data = null;
								}
								else
								{
									csEffectList.Data = ReadFillOverlayEffect(jsonReader, readContext);
								}
								break;
							case "glow":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectList.Options = null;
								}
								else
								{
									// glow is parsed by ReadGlow2, and a JSON null clears Options
									// instead.
									csEffectList.Options = ReadGlow2(jsonReader, readContext);
								}
								break;
							case "innerShdw":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectList.Axis = null;
								}
								else
								{
									// innerShdw descends one more level through
									// ReadInnerShadowObject, which checks depth against its own
									// StartObject.
									csEffectList.Axis = ReadInnerShadowObject(jsonReader, readContext);
								}
								break;
							case "outerShdw":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectList.Grid = null;
								}
								else
								{
									csEffectList.Grid = ReadOuterShadowEffect(jsonReader, readContext);
								}
								break;
							case "prstShdw":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectList.Legend = null;
								}
								else
								{
									// prstShdw is the only effect here that is parsed by a
									// DrawingJsonReader method.
									csEffectList.Legend = DrawingJsonReader.ReadPresetShadowEffect(jsonReader, readContext);
								}
								break;
							case "reflection":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectList.Marker = null;
								}
								else
								{
									csEffectList.Marker = ReadReflectionEffect(jsonReader, readContext);
								}
								break;
							case "softEdge":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectList.Title = null;
								}
								else
								{
									csEffectList.Title = ReadSoftEdgesEffect(jsonReader, readContext);
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads a shadow-offset object into a new TriColor, or returns null after skipping a value
		/// that is not an object under "SjsJsonAnonymousType449".
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.TriColor ReadShadowOffsetObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsJsonAnonymousType449", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.TriColor csShadowEffectProperties = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.TriColor();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadShadowOffsetProperties(jsonReader, csShadowEffectProperties, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csShadowEffectProperties;
		}

		/// <summary>
		/// "blurRad" goes to Start, "dist" to Middle and "dir" to End, each read by
		/// ReadIntegerValue. A JSON null clears only the field it names.
		/// </summary>
		private static void ReadShadowOffsetProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.TriColor csShadowEffectProperties, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							default:
								readContext.SkipUnknownProperty("SjsJsonAnonymousType449", text, jsonReader);
								continue;
							case "blurRad":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShadowEffectProperties.Start = null;
								}
								else
								{
									// The integer is read from the value token, and a later
									// "blurRad" in the same object overwrites this one.
									csShadowEffectProperties.Start = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "dist":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShadowEffectProperties.Middle = null;
								}
								else
								{
									csShadowEffectProperties.Middle = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "dir":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csShadowEffectProperties.End = null;
								}
								else
								{
									csShadowEffectProperties.End = ReadIntegerValue(jsonReader, readContext);
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads an inner-shadow object into a new ShapeFormat5, or returns null after skipping a
		/// value that is not an object under "SjsCtInnerShadowEffect". The reader is returned on
		/// the object's closing brace.
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat5 ReadInnerShadowObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsCtInnerShadowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat5 csInnerShadowEffect = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat5();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadInnerShadowProperties(jsonReader, csInnerShadowEffect, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csInnerShadowEffect;
		}

		/// <summary>
		/// Three integer names share the names used in ReadShadowOffsetProperties but land in
		/// different fields: "blurRad" in LineColor, "dist" in FillColor and "dir" in ShadowColor.
		/// Six colour names each get their own field, so an object that names two kinds of colour
		/// keeps both.
		/// </summary>
		private static void ReadInnerShadowProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat5 csInnerShadowEffect, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							// break exits the inner switch, and the outer break then leads to the
							// loop's Read, just as continue does in the sibling loops.
							default:
								readContext.SkipUnknownProperty("SjsCtInnerShadowEffect", text, jsonReader);
								break;
							case "blurRad":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.LineColor = null;
								}
								else
								{
									csInnerShadowEffect.LineColor = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "dist":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.FillColor = null;
								}
								else
								{
									csInnerShadowEffect.FillColor = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							case "dir":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.ShadowColor = null;
								}
								else
								{
									csInnerShadowEffect.ShadowColor = ReadIntegerValue(jsonReader, readContext);
								}
								break;
							// scrgbClr, schemeClr and prstClr are parsed by
							// DrawingJsonReader.ReadScRgbColor, ReadSchemeColor and
							// ReadPresetColor. srgbClr, hslClr and sysClr are parsed by
							// ReadSrgbColor, ReadHslColor2 and ReadSystemColor2.
							case "scrgbClr":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.Position = null;
								}
								else
								{
									// Stored in Position, separately from the other colour kinds,
									// and cleared only by a JSON null for this same name.
									csInnerShadowEffect.Position = DrawingJsonReader.ReadScRgbColor(jsonReader, readContext);
								}
								break;
							case "srgbClr":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.Size = null;
								}
								else
								{
									csInnerShadowEffect.Size = ReadSrgbColor(jsonReader, readContext);
								}
								break;
							case "hslClr":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.Rotation = null;
								}
								else
								{
									csInnerShadowEffect.Rotation = ReadHslColor2(jsonReader, readContext);
								}
								break;
							case "sysClr":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.Flip = null;
								}
								else
								{
									csInnerShadowEffect.Flip = ReadSystemColor2(jsonReader, readContext);
								}
								break;
							case "schemeClr":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.Anchor = null;
								}
								else
								{
									csInnerShadowEffect.Anchor = DrawingJsonReader.ReadSchemeColor(jsonReader, readContext);
								}
								break;
							case "prstClr":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csInnerShadowEffect.Margin = null;
								}
								else
								{
									csInnerShadowEffect.Margin = DrawingJsonReader.ReadPresetColor(jsonReader, readContext);
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads an effect-properties object into a new TextStyle5, or returns null after skipping
		/// a value that is not an object under "SjsEgEffectProperties". Its properties loop is
		/// ReadEffectContainerProperties.
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle5 ReadEffectPropertiesObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsEgEffectProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle5 csEffectProperties = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle5();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ReadEffectContainerProperties(jsonReader, csEffectProperties, readContext);
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csEffectProperties;
		}

		/// <summary>
		/// "effectLst" goes to Font and "effectDag" goes to Effects. Other names go to readContext
		/// under "SjsEgEffectProperties".
		/// </summary>
		private static void ReadEffectContainerProperties(global::Newtonsoft.Json.JsonReader jsonReader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle5 csEffectProperties, UnknownValueHandler readContext)
		{
			do
			{
				switch (jsonReader.TokenType)
				{
					case global::Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)jsonReader.Value;
						switch (text)
						{
							default:
								readContext.SkipUnknownProperty("SjsEgEffectProperties", text, jsonReader);
								continue;
							case "effectLst":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectProperties.Font = null;
								}
								else
								{
									// This starts a chain that goes one JSON level deeper at each
									// step: ReadEffectListObject, then ReadEffectListProperties,
									// then ReadInnerShadowObject, then ReadInnerShadowProperties.
									// Each step returns on its own EndObject, so this loop's next
									// Read continues after the whole list.
									csEffectProperties.Font = ReadEffectListObject(jsonReader, readContext);
								}
								break;
							case "effectDag":
								if (!jsonReader.Read())
								{
									throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
								{
									csEffectProperties.Effects = null;
								}
								else
								{
									// "effectDag" is parsed by ReadEffectContainerValue, starting
									// on the value token.
									csEffectProperties.Effects = ReadEffectContainerValue(jsonReader, readContext);
								}
								break;
						}
						break;
					default:
						throw readContext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					case global::Newtonsoft.Json.JsonToken.EndObject:
						return;
				}
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads a colour-entry object into a new KeyValueEntry, or returns null after skipping a
		/// value that is not an object under "SjsJsonAnonymousType459".
		/// </summary>
		private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.KeyValueEntry ReadColorTransformObject(global::Newtonsoft.Json.JsonReader jsonReader, UnknownValueHandler readContext)
		{
			if (jsonReader.TokenType == global::Newtonsoft.Json.JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
			{
				readContext.SkipUnknownValue("SjsJsonAnonymousType459", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			global::GrapeCity.Documents.Excel.AutoIo.Drawing.KeyValueEntry csCrop = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.KeyValueEntry();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw readContext.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// FillSchemeColorEntry fills the holder from the first token inside the object. It
			// must finish on this object's EndObject, or the depth check below throws.
			FillSchemeColorEntry(jsonReader, csCrop, readContext);
			// This is the same guard as in every ...Object method: the reader has to end at the
			// StartObject depth recorded above.
			if (jsonReader.Depth != depth)
			{
				throw readContext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return csCrop;
		}
	}
}
