/*
 * Converts streamed JSON for line-related drawing properties (fills, dashes, joins, line ends and
 * shape-style references) into model objects using a Newtonsoft JsonReader. Each Read method
 * accepts the reader on a StartObject; for any other token it hands the value to the
 * UnknownValueHandler and returns null. Otherwise it creates the model object, steps inside, and
 * calls its Populate partner, then checks that the reader stopped at the object's own depth.
 * Populate methods loop over property names and send known keys either to scalar conversion or to
 * nested Read methods, including helpers on DrawingJsonReader. Unrecognised keys go to the
 * handler, and truncated input or stray tokens raise exceptions that the handler builds.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
    using System;
	/// <summary>
	/// Provides methods for reading JSON into the class model.
	/// </summary>
	internal partial class DrawingJsonReader2
	{
		/// <summary>
		/// Expects the reader already inside the object, on its first PropertyName or on EndObject,
		/// exactly as the Read methods below position it before calling their Populate partner.
		/// Only "fillRect" is recognised; it is read by ReadRelativeRect into target.Options, and
		/// every other key is skipped. It returns with the reader on the EndObject. The loop can
		/// also end when Read reports end of input, and in that case it returns without having seen
		/// EndObject.
		/// </summary>
		static void PopulateStretchInfo(JsonReader reader, LayoutOptions target, UnknownValueHandler handler)
		{
			// A do-while is used because the current token must be handled before the first Read.
			// Every continue and break jumps to the Read in the while condition, which advances
			// past the value just consumed.
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						// Inside an object, the PropertyName token's Value is the key text, so the
						// cast to string holds for this case.
						string propertyName = (string)(reader.Value);
						if (propertyName == "fillRect")
						{
							// Moves from the key onto its value. A false Read here means the input
							// ended between a key and its value.
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");

							// An explicit JSON null clears the member. With duplicate keys, the
							// last occurrence wins, including a null that overwrites an earlier
							// rect.
							if (reader.TokenType == JsonToken.Null)
							{
								target.Options = null;
							}
							else
							{
								target.Options = ReadRelativeRect(reader, handler);
							}
							// ReadRelativeRect is handed the reader on the value token. The
							// continue then jumps to the loop's Read, which steps to the next key
							// or to the closing EndObject.
							continue;
						}
						// Unknown keys are passed to the handler together with this type's tag, so
						// the handler can consume or record the value. The loop's Read then
						// advances.
						handler.SkipUnknownProperty("SjsCtStretchInfoProperties", propertyName, reader);
						break;
					case JsonToken.EndObject:
						// Returning on EndObject leaves the reader on the closing brace. A calling
						// Read method compares the depth here with the depth it recorded at
						// StartObject.
						return;
					default:
						// Anything other than a key or the closing brace, such as a bare value
						// directly inside the object, counts as a malformed stream here.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Reads a pattern fill object into a SidePair. "prst" goes to Name, and the colour choices
		/// "fgClr" and "bgClr" go to Left and Right. It is used both by PopulateLineFill and by
		/// PopulateLineProperties for the "pattFill" key. It returns null when the value is not an
		/// object.
		/// </summary>
		static SidePair ReadPatternFill(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has not yet produced any token is primed once, so the method also
			// works as the very first read on a fresh JsonReader.
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			// A non-object value, such as "pattFill": 5, is handed to the handler with the
			// start-object marker, and null is returned. The caller then stores that null in its
			// member just as it would for an explicit JSON null.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPatternFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			SidePair result = new SidePair();

			// In Json.NET a StartObject and its matching EndObject report the same Depth, while
			// tokens inside report one more. Recording the depth here lets the check after
			// Populate confirm that the reader stopped on this object's own closing brace.
			int depth = reader.Depth;

			// Steps past the StartObject so that Populate begins on the first key or on EndObject,
			// which is the precondition of every Populate method.
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			// Fills the new instance in place. On return the reader rests on the object's
			// EndObject, which is where the caller's own loop Read expects it.
			PopulatePatternFill(reader, result, handler);

			// Example: an object opened at depth 2 must close at depth 2. If the loop stopped
			// early, for instance because input ran out inside a nested value, the depth differs
			// and an exception is thrown instead of returning a half-filled object.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Fills a SidePair from the pattern-fill keys. The first assignment always happens on the
		/// value token, so continue hands the next step to the loop's Read.
		/// </summary>
		static void PopulatePatternFill(JsonReader reader, SidePair target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						switch (propertyName)
						{
							// "prst" must be a scalar. A JSON string, number or boolean is
							// accepted and turned into text through Convert.ToString before it
							// passes through the converter.
							case "prst":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								// A null token clears Name, while an object or array value is
								// skipped through the handler and leaves Name unchanged.
								if (reader.TokenType == JsonToken.Null)
								{
									target.Name = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtPatternFillProperties", propertyName, reader);
								}
								else
								{
									// The raw value is first turned into a string and then run
									// through the converter instance parameterised with
									// XmlEntityEscaper. The result is what Name holds.
									target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
								// This continue skips the handler call below, so a recognised key
								// is never reported as unknown.
								continue;
							// Both colour keys share DrawingJsonReader.ReadColorChoice. The
							// foreground colour lands in Left and the background colour in Right.
							case "fgClr":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Left = null;
								}
								else
								{
									// ReadColorChoice is entered on the value token and is relied
									// on to leave the reader on the value's last token, so that
									// the loop's Read lands on the next key.
									target.Left = DrawingJsonReader.ReadColorChoice(reader, handler);
								}
								continue;
							case "bgClr":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Right = null;
								}
								else
								{
									target.Right = DrawingJsonReader.ReadColorChoice(reader, handler);
								}
								continue;
						}
						// Reached only when no case matched, because every matching case ends with
						// continue.
						handler.SkipUnknownProperty("SjsCtPatternFillProperties", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Builds a PlaceholderMarker for a group-fill object. Its Populate partner recognises no
		/// keys, so the result is always an empty instance, or null when the value is not an
		/// object.
		/// </summary>
		static PlaceholderMarker ReadGroupFill(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGroupFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			// An instance is created even for an empty or fully unknown object. This lets a caller
			// tell "present" apart from null.
			PlaceholderMarker result = new PlaceholderMarker();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateGroupFill(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Every key is sent to the handler, so the object's contents never reach the model. The
		/// loop only guarantees that the reader ends on the matching EndObject.
		/// </summary>
		static void PopulateGroupFill(JsonReader reader, PlaceholderMarker target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						// With no known keys, each property goes through here. break then falls to
						// the loop's Read, which moves to the next key.
						handler.SkipUnknownProperty("SjsCtGroupFillProperties", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Reads one line-fill object into a LayoutContent. Each kind of fill has its own member,
		/// so several kinds given together are all kept, and no key clears the others.
		/// </summary>
		static LayoutContent ReadLineFill(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsEgLineFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			LayoutContent result = new LayoutContent();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateLineFill(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// The four fill keys map to Marker, Parts, Series and Sides. The same keys map to
		/// different members of ShapeProperties3 in PopulateLineProperties.
		/// </summary>
		static void PopulateLineFill(JsonReader reader, LayoutContent target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						switch (propertyName)
						{
							// "noFill" is delegated to DrawingJsonReader.ReadNoFillProperties, and
							// only its result is stored. A null token clears Marker.
							case "noFill":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Marker = null;
								}
								else
								{
									target.Marker = DrawingJsonReader.ReadNoFillProperties(reader, handler);
								}
								continue;
							case "solidFill":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Parts = null;
								}
								else
								{
									target.Parts = DrawingJsonReader.ReadColorChoice(reader, handler);
								}
								continue;
							case "gradFill":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Series = null;
								}
								else
								{
									target.Series = DrawingJsonReader.ReadGradientFillProperties(reader, handler);
								}
								continue;
							// The pattern fill is parsed by ReadPatternFill, which returns null
							// for a non-object value, so Sides then ends up null.
							case "pattFill":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Sides = null;
								}
								else
								{
									// ReadPatternFill leaves the reader on the pattern object's
									// EndObject, and the continue's Read then moves to this
									// object's next key.
									target.Sides = ReadPatternFill(reader, handler);
								}
								continue;
						}
						handler.SkipUnknownProperty("SjsEgLineFillProperties", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Wraps a line-dash choice in a DualLayout. A preset dash goes to Primary and a custom
		/// dash list goes to Secondary, and each is read by its own nested reader.
		/// </summary>
		static DualLayout ReadLineDash(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsEgLineDashProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			DualLayout result = new DualLayout();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateLineDash(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Both keys are independent, so an object with both "prstDash" and "custDash" fills both
		/// members.
		/// </summary>
		static void PopulateLineDash(JsonReader reader, DualLayout target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						switch (propertyName)
						{
							// The preset dash is itself an object, read by ReadPresetLineDash into
							// a ShapeName. It is not read as a bare string.
							case "prstDash":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Primary = null;
								}
								else
								{
									target.Primary = ReadPresetLineDash(reader, handler);
								}
								continue;
							// The custom dash is an object holding a "ds" list, parsed by
							// ReadDashStopList.
							case "custDash":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Secondary = null;
								}
								else
								{
									target.Secondary = ReadDashStopList(reader, handler);
								}
								continue;
						}
						handler.SkipUnknownProperty("SjsEgLineDashProperties", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Reads a line-join choice into a ShapeFormat3. "round", "bevel" and "miter" fill Fill,
		/// Line and Effect respectively, and PopulateLineProperties uses the same mapping.
		/// </summary>
		static ShapeFormat3 ReadLineJoin(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsEgLineJoinProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			ShapeFormat3 result = new ShapeFormat3();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateLineJoin(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// No key is exclusive of another: each join key sets its own member, and a later duplicate
		/// of the same key overwrites the earlier value.
		/// </summary>
		static void PopulateLineJoin(JsonReader reader, ShapeFormat3 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						switch (propertyName)
						{
							case "round":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Fill = null;
								}
								else
								{
									target.Fill = ReadLineJoinRound(reader, handler);
								}
								continue;
							case "bevel":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Line = null;
								}
								else
								{
									target.Line = ReadLineJoinBevel(reader, handler);
								}
								continue;
							case "miter":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Effect = null;
								}
								else
								{
									target.Effect = ReadLineJoinMiter(reader, handler);
								}
								continue;
						}
						handler.SkipUnknownProperty("SjsEgLineJoinProperties", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// This is the entry point available to other code in the assembly for a line-properties
		/// object. It follows the same StartObject check, depth record and Populate sequence as the
		/// private readers, and returns null for a non-object value.
		/// </summary>
		internal static ShapeProperties3 ReadLineProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			// The type tag passed here identifies which model was expected when a non-object value
			// is skipped.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtLineProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			// Members that do not appear in the JSON keep whatever value the ShapeProperties3
			// constructor gives them.
			ShapeProperties3 result = new ShapeProperties3();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateLineProperties(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Reads the whole line-properties object in one pass. The fill, dash and join keys appear
		/// here directly, not nested under a wrapper, and are read by the same helpers that
		/// LineFill, LineDash and LineJoin use. Example: {"w":9525,"cap":"rnd","solidFill":{...}}
		/// sets Color through ReadIntegerValue, Title to the converted "rnd", and FontStyle through
		/// ReadColorChoice, then returns on the closing brace.
		/// </summary>
		static void PopulateLineProperties(JsonReader reader, ShapeProperties3 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						switch (propertyName)
						{
							// "w" is read by ReadIntegerValue on the value token and stored in
							// Color. A null token clears Color.
							case "w":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Color = null;
								}
								else
								{
									target.Color = ReadIntegerValue(reader, handler);
								}
								continue;
							// "cap", "cmpd" and "algn" share one pattern: null clears the member,
							// an object or array is skipped, and any scalar becomes text through
							// Convert.ToString followed by the converter.
							case "cap":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Title = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									// The skipped value leaves the member untouched, so a
									// structured value never overwrites an earlier scalar for the
									// same key.
									handler.SkipUnknownValue("SjsCtLineProperties", propertyName, reader);
								}
								else
								{
									// A number such as 3 becomes the text "3" here rather than
									// being rejected.
									target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
								continue;
							case "cmpd":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Description = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtLineProperties", propertyName, reader);
								}
								else
								{
									target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
								continue;
							case "algn":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Alias = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtLineProperties", propertyName, reader);
								}
								else
								{
									target.Alias = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
								continue;
							// Both line ends use ReadLineEnd. The head end is stored in
							// PrimaryText and the tail end in SecondaryText.
							case "headEnd":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.PrimaryText = null;
								}
								else
								{
									target.PrimaryText = ReadLineEnd(reader, handler);
								}
								continue;
							case "tailEnd":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.SecondaryText = null;
								}
								else
								{
									target.SecondaryText = ReadLineEnd(reader, handler);
								}
								continue;
							case "extLst":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Nodes = null;
								}
								else
								{
									target.Nodes = ReadOfficeArtExtensionList(reader, handler);
								}
								continue;
							// The four fill keys set PathStyle, FontStyle, MarkerStyle and
							// TextBody independently. Giving several of them keeps all the values,
							// because nothing here clears the others.
							case "noFill":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.PathStyle = null;
								}
								else
								{
									target.PathStyle = DrawingJsonReader.ReadNoFillProperties(reader, handler);
								}
								continue;
							case "solidFill":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.FontStyle = null;
								}
								else
								{
									target.FontStyle = DrawingJsonReader.ReadColorChoice(reader, handler);
								}
								continue;
							case "gradFill":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.MarkerStyle = null;
								}
								else
								{
									target.MarkerStyle = DrawingJsonReader.ReadGradientFillProperties(reader, handler);
								}
								continue;
							case "pattFill":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.TextBody = null;
								}
								else
								{
									target.TextBody = ReadPatternFill(reader, handler);
								}
								continue;
							// The dash keys reuse ReadPresetLineDash and ReadDashStopList, storing
							// into ShapeName and SeriesList.
							case "prstDash":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.ShapeName = null;
								}
								else
								{
									target.ShapeName = ReadPresetLineDash(reader, handler);
								}
								continue;
							case "custDash":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.SeriesList = null;
								}
								else
								{
									target.SeriesList = ReadDashStopList(reader, handler);
								}
								continue;
							// The join keys store into Fill, Line and Effect, the same members
							// PopulateLineJoin uses on ShapeFormat3.
							case "round":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Fill = null;
								}
								else
								{
									target.Fill = ReadLineJoinRound(reader, handler);
								}
								continue;
							case "bevel":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Line = null;
								}
								else
								{
									target.Line = ReadLineJoinBevel(reader, handler);
								}
								continue;
							case "miter":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Effect = null;
								}
								else
								{
									target.Effect = ReadLineJoinMiter(reader, handler);
								}
								continue;
						}
						// Any key not in the cases above, including ones that differ only in
						// letter case, is handed to the handler, because the string switch
						// compares exactly.
						handler.SkipUnknownProperty("SjsCtLineProperties", propertyName, reader);
						break;
					// The reader stays on EndObject so that ReadLineProperties' depth check
					// compares against this same closing token.
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Reads an object of the form {"val": ...} into a ShapeName. An object with no "val" key
		/// still yields an instance whose Value was never set here.
		/// </summary>
		static ShapeName ReadPresetLineDash(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPresetLineDashProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			ShapeName result = new ShapeName();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulatePresetLineDash(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Recognises only "val". Every other key is skipped, and the object ends on its EndObject.
		/// </summary>
		static void PopulatePresetLineDash(JsonReader reader, ShapeName target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						// This uses a single if instead of a switch because only one key is known.
						// The continue still routes to the loop's Read.
						if (propertyName == "val")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");

							if (reader.TokenType == JsonToken.Null)
							{
								target.Value = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtPresetLineDashProperties", propertyName, reader);
							}
							else
							{
								// The same scalar-to-text conversion as the other string keys is
								// applied, so Value holds the converter's output.
								target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
							continue;
						}
						handler.SkipUnknownProperty("SjsCtPresetLineDashProperties", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Reads one dash stop object into a DataRange, with "d" in Minimum and "sp" in Maximum. It
		/// returns null when the value is not an object.
		/// </summary>
		static DataRange ReadDashStop(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDashStop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			DataRange result = new DataRange();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateDashStop(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Both keys go through ReadPercentageValue. A null token clears the matching member, and
		/// other keys are skipped.
		/// </summary>
		static void PopulateDashStop(JsonReader reader, DataRange target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						switch (propertyName)
						{
							// ReadPercentageValue is entered on the value token and produces
							// whatever it returns for Minimum.
							case "d":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Minimum = null;
								}
								else
								{
									target.Minimum = ReadPercentageValue(reader, handler);
								}
								continue;
							case "sp":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.Maximum = null;
								}
								else
								{
									target.Maximum = ReadPercentageValue(reader, handler);
								}
								continue;
						}
						handler.SkipUnknownProperty("SjsCtDashStop", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Reads a custom dash object into a SeriesList, taking its stops from the "ds" key. Both
		/// PopulateLineDash and PopulateLineProperties use it.
		/// </summary>
		static SeriesList ReadDashStopList(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDashStopList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			SeriesList result = new SeriesList();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateDashStopList(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Only "ds" is recognised. Its value is handed to ReadDashStops and stored in Items, and
		/// any other key is skipped.
		/// </summary>
		static void PopulateDashStopList(JsonReader reader, SeriesList target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						if (propertyName == "ds")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");

							if (reader.TokenType == JsonToken.Null)
							{
								target.Items = null;
							}
							else
							{
								// ReadDashStops is entered on the "ds" value token, and the loop's
								// Read afterwards expects it to have consumed the whole value.
								target.Items = ReadDashStops(reader, handler);
							}
							continue;
						}
						handler.SkipUnknownProperty("SjsCtDashStopList", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Builds a FillData2 for a round join. The object carries no recognised keys, so only its
		/// presence is recorded.
		/// </summary>
		static FillData2 ReadLineJoinRound(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtLineJoinRound", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			FillData2 result = new FillData2();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateLineJoinRound(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Every key is skipped. The loop exists only to move the reader to the matching EndObject,
		/// which ReadLineJoinRound's depth check then verifies.
		/// </summary>
		static void PopulateLineJoinRound(JsonReader reader, FillData2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						handler.SkipUnknownProperty("SjsCtLineJoinRound", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Builds a LineData2 for a bevel join, following the same pattern as the round join. The
		/// result is empty when the value is an object, and null otherwise.
		/// </summary>
		static LineData2 ReadLineJoinBevel(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtLineJoinBevel", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			LineData2 result = new LineData2();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateLineJoinBevel(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// This has no recognised keys, so each property is handed to the handler and the loop
		/// stops on the closing brace.
		/// </summary>
		static void PopulateLineJoinBevel(JsonReader reader, LineData2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						handler.SkipUnknownProperty("SjsCtLineJoinBevel", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}

		/// <summary>
		/// Reads a shape-style object into a GroupFormat. Three of its keys are read by
		/// ReadStyleMatrixReference, and "fontRef" by ReadFontReference.
		/// </summary>
		static GroupFormat ReadShapeStyle(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
				reader.Read();

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtShapeStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GroupFormat result = new GroupFormat();

			int depth = reader.Depth;

			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");

			PopulateShapeStyle(reader, result, handler);

			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
		/// <summary>
		/// Keys map as lnRef to MainTransform, fillRef to LineTransform, effectRef to
		/// EffectTransform and fontRef to GroupText. Each is independent, and a null token clears
		/// it.
		/// </summary>
		static void PopulateShapeStyle(JsonReader reader, GroupFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string propertyName = (string)(reader.Value);
						switch (propertyName)
						{
							// The three matrix-reference keys share one nested reader, so they
							// differ only in the member they store into.
							case "lnRef":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.MainTransform = null;
								}
								else
								{
									target.MainTransform = ReadStyleMatrixReference(reader, handler);
								}
								continue;
							case "fillRef":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.LineTransform = null;
								}
								else
								{
									target.LineTransform = ReadStyleMatrixReference(reader, handler);
								}
								continue;
							case "effectRef":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.EffectTransform = null;
								}
								else
								{
									target.EffectTransform = ReadStyleMatrixReference(reader, handler);
								}
								continue;
							// The font reference uses its own reader, ReadFontReference, so its
							// value is parsed differently from the matrix references.
							case "fontRef":
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == JsonToken.Null)
								{
									target.GroupText = null;
								}
								else
								{
									target.GroupText = ReadFontReference(reader, handler);
								}
								continue;
						}
						// Any key outside these four goes to the handler under this type's tag.
						handler.SkipUnknownProperty("SjsCtShapeStyle", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						// As in every Populate loop, a token other than a key or EndObject at this
						// level means the stream does not match the expected object layout.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());

		}
	}
}
