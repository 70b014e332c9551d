/*
 * Reads a style JSON object property by property into a StyleOptions3, and reads a border object
 * into a GridMetrics, using a forward-only Newtonsoft JsonReader and an UnknownValueHandler that
 * builds exceptions and skips content nothing here maps. ReadStyleProperties expects the reader to
 * be on the first property name (or the closing brace) of the style object already. It dispatches
 * on each short key, reads one value and assigns the matching nullable member, passing unmatched
 * keys to the handler. ReadBorder2 accepts a reader that may not have started yet, checks for an
 * opening brace, lets PopulateBorder read the contents and then checks that the reader ends at the
 * depth where it began.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
	internal partial class StyleJsonReader
	{
		/// <summary>
		/// Consumes tokens until the style object's EndObject or until Read reports the end of
		/// input; both end the method without an error, and the first leaves the reader on the
		/// EndObject. Each pass starts on a property name, and the value handling in a case must
		/// leave the reader on the value's last token so that the loop's Read moves on to the next
		/// name. Members whose keys do not appear keep whatever values style already had. A key
		/// that appears twice is assigned twice, and the later value wins.
		/// </summary>
		private static void ReadStyleProperties(JsonReader reader, StyleOptions3 style, UnknownValueHandler handler)
		{
			do
			{
				// Returning here leaves the reader on the closing brace, so the caller sees the
				// EndObject token and can carry on from there; an empty object {} returns on the
				// first pass without touching style.
				if (reader.TokenType == JsonToken.EndObject)
				{
					return;
				}
				// Any token other than a name here means the reader was not left on a property
				// boundary, for example when the caller passes a reader still on the StartObject
				// instead of on the first name.
				if (reader.TokenType != JsonToken.PropertyName)
				{
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				// Json.NET gives a PropertyName token's Value as a string, so the cast holds. The
				// switch compares whole keys and is case-sensitive, so "c" and "ct" are separate
				// cases and "C" goes to the default branch.
				string propertyName = (string)reader.Value;
				switch (propertyName)
				{
					// Each named case follows the same three-way pattern: an explicit JSON null
					// clears the member, an object or array is handed to the handler to skip
					// because no member here takes a nested value, and any other scalar is
					// converted. For this key, 4 gives Indent = 4, and the JSON string "4" also
					// parses to 4.
					case "c":
						// The value follows its name, so a false Read here means the input ended
						// between a name and its value.
						if (!reader.Read())
						{
							// The handler builds the exception that is thrown, so its type and any
							// position details come from UnknownValueHandler and not from this
							// method.
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						// A JSON null is not the same as an absent key: null resets the member to
						// null, while a missing key leaves the member unchanged.
						if (reader.TokenType == JsonToken.Null)
						{
							style.Indent = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							// The handler receives the property name, which it can use to report
							// or record the key that carried a nested value. The loop relies on
							// the reader being left on that value's closing token, so that the
							// next Read reaches the following name.
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// Convert.ToInt32 accepts the boxed long that Json.NET uses for
							// integers, and also a double, a boolean (true gives 1) or a numeric
							// string. A double is rounded to even, so 2.5 gives 2 and 3.5 gives 4.
							// A value outside the int range throws OverflowException and a
							// non-numeric string throws FormatException; neither goes through the
							// handler.
							style.Indent = Convert.ToInt32(reader.Value);
						}
						break;
					case "f":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Rotation = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// Rotation uses the same integer path, so a JSON -90 is stored as -90
							// and 45.5 becomes 46 after rounding to even.
							style.Rotation = Convert.ToInt32(reader.Value);
						}
						break;
					case "a":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Extent = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// A JSON boolean reaches this integer member as well, since
							// Convert.ToInt32(false) is 0 and Convert.ToInt32(true) is 1, so false
							// is stored as 0 and not rejected.
							style.Extent = Convert.ToInt32(reader.Value);
						}
						break;
					case "pf":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Columns = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Columns = Convert.ToInt32(reader.Value);
						}
						break;
					case "h":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Pattern = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// The integer is not stored directly here. It goes through the
							// singleton converter named by the type arguments, and the nullable
							// enum that converter returns is assigned to the member.
							style.Pattern = ValueConverter<int?, HorizontalAlignment2?, NullableEnumConverter<HorizontalAlignment2>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "v":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.HorizontalAlignment = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.HorizontalAlignment = ValueConverter<int?, VerticalAlignment2?, NullableEnumConverter<VerticalAlignment2>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "b":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Padding = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Padding = Convert.ToInt32(reader.Value);
						}
						break;
					case "l":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Bold = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// Members of type bool? go through NullableBoolConverter. The JSON
							// value is first coerced to an int, so true, 1 and "1" all reach the
							// converter as the integer 1, and the converter alone decides which
							// bool? results.
							style.Bold = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "w":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Italic = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// The same int-to-bool? path is used by each case whose member is
							// bool?, so a change to how flags are encoded in the JSON belongs in
							// NullableBoolConverter and not in the separate cases.
							style.Italic = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "se":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Strikethrough = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Strikethrough = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "st":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Underlined = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Underlined = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "s":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.WrapText = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.WrapText = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "ts":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.ShrinkToFit = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.ShrinkToFit = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "q":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Locked = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Locked = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "va":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Hidden = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Hidden = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "y":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Merged = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Merged = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "z":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Visible = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Visible = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "r":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Outline = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Outline = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "e":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Protect = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Protect = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "u":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Gradient = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Gradient = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "g":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Hyperlink = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Hyperlink = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					case "i":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Level = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// This case and the integer cases after it use plain Convert.ToInt32,
							// so a fractional value such as 1.6 is rounded to 2 and not rejected.
							style.Level = Convert.ToInt32(reader.Value);
						}
						break;
					case "im":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Order = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Order = Convert.ToInt32(reader.Value);
						}
						break;
					case "o":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Weight = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Weight = Convert.ToDouble(reader.Value);
						}
						break;
					case "bl":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Count = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// Count takes the integer as it is. None of the integer cases clamps
							// or checks a range, so values such as -1 or 0 are stored unchanged.
							style.Count = Convert.ToInt32(reader.Value);
						}
						break;
					case "x":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Scale = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Scale = Convert.ToDouble(reader.Value);
						}
						break;
					case "bi":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Start = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Start = Convert.ToInt32(reader.Value);
						}
						break;
					case "n":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Gap = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Gap = Convert.ToInt32(reader.Value);
						}
						break;
					case "k":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Step = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Step = Convert.ToInt32(reader.Value);
						}
						break;
					case "p":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Offset = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Offset = Convert.ToInt32(reader.Value);
						}
						break;
					case "tb":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Top = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Top = Convert.ToInt32(reader.Value);
						}
						break;
					case "lo":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Bottom = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Bottom = Convert.ToInt32(reader.Value);
						}
						break;
					case "ct":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Left = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Left = Convert.ToInt32(reader.Value);
						}
						break;
					case "cb":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Right = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Right = Convert.ToInt32(reader.Value);
						}
						break;
					case "dd":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Width = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Width = Convert.ToInt32(reader.Value);
						}
						break;
					case "j":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Height = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Height = Convert.ToInt32(reader.Value);
						}
						break;
					case "t":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Depth = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Depth = Convert.ToInt32(reader.Value);
						}
						break;
					case "dc":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Margin = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Margin = Convert.ToInt32(reader.Value);
						}
						break;
					case "ma":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Spacing = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Spacing = Convert.ToInt32(reader.Value);
						}
						break;
					case "d":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.End = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.End = Convert.ToInt32(reader.Value);
						}
						break;
					case "hi":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							style.Enabled = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							style.Enabled = ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
						}
						break;
					default:
						// Unknown keys go to the handler with their name. The loop relies on the
						// handler leaving the reader on the last token of the skipped value, so
						// that the next Read reaches the following name or the EndObject.
						handler.SkipUnknownProperty("", propertyName, reader);
						break;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Returns a new GridMetrics filled by PopulateBorder, or null when the current value is
		/// not an object; in that case the handler is asked to skip the value under the SjsBorder
		/// context. On success the reader is left where PopulateBorder stopped, and the depth check
		/// requires that position to be the object's closing brace.
		/// </summary>
		private static GridMetrics ReadBorder2(JsonReader reader, UnknownValueHandler handler)
		{
			// None means no token has been read yet, as with a freshly created reader, so one Read
			// moves onto the first token. Its result is not checked: an empty input leaves
			// TokenType at None, which then falls into the skip branch below.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// A scalar, array or null here is not a border. The handler gets the start-object
				// marker to describe what was expected, and the method returns null instead of
				// throwing, so callers must handle a null border.
				handler.SkipUnknownValue("SjsBorder", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var border = new GridMetrics();
			// Json.NET reports a StartObject and its matching EndObject at the same depth, with
			// the properties between them one level deeper. For example, an object that opens at
			// depth 2 has its names at depth 3 and closes at depth 2.
			int depth = reader.Depth;
			// Stepping past the brace puts the reader on the first property name or, for {},
			// straight on the EndObject; that is the position PopulateBorder is given.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// The border instance is created before population and filled in place, so it holds
			// only what PopulateBorder assigned, plus the defaults from its constructor.
			PopulateBorder(reader, border, handler);
			// A different depth means the object's contents were not consumed exactly up to its
			// closing brace, for example when reading stopped inside a nested value at depth 3.
			// This is reported as a position error instead of returning a partly read border.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return border;
		}
	}
}
