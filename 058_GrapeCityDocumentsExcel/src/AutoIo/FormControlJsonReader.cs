/*
 * Converts a form-control JSON object into a ControlPropertyBag whose "formControlPr" member
 * becomes a ControlPropertySet, reading the Json.NET token stream forward only. Each object level
 * is split into a public-style entry method and a looping body. The entry method checks for a
 * start token, records its depth, steps inside and lets the body consume properties up to the
 * matching EndObject. The body hands anything it cannot use to the UnknownValueHandler and stops
 * with an exception on truncation or misplaced tokens. Strings pass through the XmlEntityEscaper
 * converter. Integer-like fields go through ReadUnsignedInteger.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.ControlProperties;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
	class FormControlJsonReader
	{
		/// <summary>
		/// Returns null when the current value is not an object, after the handler has skipped it.
		/// Otherwise it returns a new bag, and the reader is left on that object's EndObject token
		/// so the caller's own Read moves on to the next sibling token.
		/// </summary>
		public static ControlPropertyBag ReadFormControl(JsonReader sjsReader, UnknownValueHandler handler)
		{
			// A reader that has not been advanced yet reports None, so one Read brings it to the
			// first token. A reader already positioned is used as is.
			if (sjsReader.TokenType == JsonToken.None)
				sjsReader.Read();
			if (sjsReader.TokenType != JsonToken.StartObject)
			{
				// A JSON null, a scalar or an array here yields null rather than an exception, and
				// the skip consumes the value so the caller's position stays consistent.
				handler.SkipUnknownValue("SjsCtFormControl", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, sjsReader);
				return null;
			}
			var res = new ControlPropertyBag();
			// In Json.NET a StartObject and its matching EndObject report the same Depth, so this
			// value is what the reader must show again once the body returns.
			int outerLevel = sjsReader.Depth;
			// Steps onto the first PropertyName, or onto EndObject for an empty object, which the
			// body expects as its starting token.
			if (!sjsReader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			ReadFormControl(sjsReader, res, handler);
			// Fails when the body stopped anywhere but the matching EndObject, for example when
			// input ran out before the object closed and the loop ended on a failed Read.
			if (sjsReader.Depth != outerLevel)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return res;
		}

		/// <summary>
		/// Expects the reader on a PropertyName or EndObject. Each handled value must leave the
		/// reader on its last token, because the loop's Read then moves to the next property.
		/// </summary>
		static void ReadFormControl(JsonReader sjsReader, ControlPropertyBag res, UnknownValueHandler handler)
		{
			// Every `continue` below jumps to the `while (sjsReader.Read())` test, so it is what
			// advances past the value just consumed. Returning false ends the loop without an
			// EndObject, and the caller's depth check catches that.
			do
			{
				switch (sjsReader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propName = (string) sjsReader.Value;
							{
								switch (propName)
								{
									case "formControlPr":
										{
											// Moves from the property name onto its value token.
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											// An explicit null clears Properties instead of
											// leaving a previous value.
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Properties = null;
												continue;
											}

											// The nested reader returns on the inner EndObject, so
											// the loop's Read continues at the next outer
											// property.
											res.Properties = ReadPropertySet(sjsReader, handler);
											continue;
										}
									default:
										{
											// Any other name, say "foo": 1, is passed with its
											// value to the handler, which must consume the whole
											// value.
											handler.SkipUnknownProperty("", propName, sjsReader);
											continue;
										}
								}
							}
						}
					// The matching end of the object. Returning here, without reading further, is
					// what keeps the caller's depth check equal.
					case JsonToken.EndObject:
						return;
					default:
						// A bare value or StartArray where a property name belongs means the
						// stream is malformed at this level.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (sjsReader.Read());
		}

		/// <summary>
		/// Follows the same protocol as ReadFormControl one level deeper: it returns null for a
		/// non-object after skipping it, and leaves the reader on the inner EndObject.
		/// </summary>
		static ControlPropertySet ReadPropertySet(JsonReader sjsReader, UnknownValueHandler handler)
		{
			if (sjsReader.TokenType == JsonToken.None)
				sjsReader.Read();
			if (sjsReader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtFormControlPr", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, sjsReader);
				return null;
			}
			var res = new ControlPropertySet();
			int outerLevel = sjsReader.Depth;
			if (!sjsReader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			ReadPropertySet(sjsReader, res, handler);
			if (sjsReader.Depth != outerLevel)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return res;
		}

		/// <summary>
		/// Maps each JSON name to a field of a different name, for example "objectType" to Name,
		/// "checked" to Title and "dx" to Border. A writer must use exactly the same pairs. A
		/// repeated name overwrites the earlier value.
		/// </summary>
		static void ReadPropertySet(JsonReader sjsReader, ControlPropertySet res, UnknownValueHandler handler)
		{
			do
			{
				switch (sjsReader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propName = (string) sjsReader.Value;
							{
								switch (propName)
								{
									case "objectType":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Name = null;
												continue;
											}

											// A string field cannot hold an object or array. Such
											// a value is skipped through the handler and the field
											// keeps whatever it already had.
											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											// Any scalar token is first turned into text by
											// Convert.ToString, so a JSON true becomes "True" and
											// 12 becomes "12" before the escaper converter runs.
											res.Name =
												ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "checked":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Title = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Title =
												ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "dropLines":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Font = null;
												continue;
											}

											// The reader is already on the value token, so
											// ReadUnsignedInteger's None check does nothing. The
											// Null case never reaches it because it was handled
											// just above.
											res.Font = ReadUnsignedInteger(sjsReader, handler);
											continue;
										}
									case "dropStyle":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Text = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Text =
												ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "dx":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Border = null;
												continue;
											}

											res.Border = ReadUnsignedInteger(sjsReader, handler);
											continue;
										}
									case "firstButton":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Tag = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Tag =
												ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "fmlaLink":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Label = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "fmlaRange":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Formula = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Formula = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "horiz":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Format = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Format = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "inc":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Fill = null;
												continue;
											}

											res.Fill = ReadUnsignedInteger(sjsReader, handler);
											continue;
										}
									case "lockText":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Value = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "max":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Line = null;
												continue;
											}

											res.Line = ReadUnsignedInteger(sjsReader, handler);
											continue;
										}
									case "min":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Shadow = null;
												continue;
											}

											res.Shadow = ReadUnsignedInteger(sjsReader, handler);
											continue;
										}
									case "multiSel":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.SelectedIndices = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											// The list is parsed from the token's text by
											// IntListConverter, so a JSON array here is skipped
											// and only a scalar form is accepted.
											res.SelectedIndices = ValueConverter<string, List<int>, IntListConverter>.Instance.ConvertTo(
												Convert.ToString(sjsReader.Value));
											continue;
										}
									case "noThreeD":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Linked = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Linked = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "noThreeD2":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Source = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "page":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Alignment = null;
												continue;
											}

											res.Alignment = ReadUnsignedInteger(sjsReader, handler);
											continue;
										}
									case "sel":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Margin = null;
												continue;
											}

											res.Margin = ReadUnsignedInteger(sjsReader, handler);
											continue;
										}
									case "seltype":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Placeholder = null;
												continue;
											}

											if (sjsReader.TokenType == JsonToken.StartObject ||
											    sjsReader.TokenType == JsonToken.StartArray)
											{
												handler.SkipUnknownValue("", propName, sjsReader);
												continue;
											}

											res.Placeholder =
												ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
											continue;
										}
									case "val":
										{
											if (!sjsReader.Read())
												throw handler.CreateException("Error reading from JsonReader. File was truncated.");
											if (sjsReader.TokenType == JsonToken.Null)
											{
												res.Effects = null;
												continue;
											}

											res.Effects = ReadUnsignedInteger(sjsReader, handler);
											continue;
										}
									default:
										{
											handler.SkipUnknownProperty("", propName, sjsReader);
											continue;
										}
								}
							}
						}
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (sjsReader.Read());
		}

		/// <summary>
		/// Reads the value under the current token without advancing past it, which keeps the
		/// caller's `continue`/Read pairing intact. At most one of LongValue or TextValue is set.
		/// </summary>
		static IntegerValue ReadUnsignedInteger(JsonReader sjsReader, UnknownValueHandler handler)
		{
			// Only a reader that has not been advanced yet gets this read. In this class every
			// caller arrives already on a value.
			if (sjsReader.TokenType == JsonToken.None)
				sjsReader.Read();
			// Scalar tokens leave Depth unchanged. For a skipped object or array the handler must
			// stop on that container's closing token, which again has this depth.
			int outerLevel = sjsReader.Depth;
			var res = new IntegerValue();
			switch (sjsReader.TokenType)
			{
				// Convert.ToInt64 keeps the sign, so a JSON -3 is stored as -3 and a JSON 7 as 7.
				case JsonToken.Integer:
					res.LongValue = Convert.ToInt64(sjsReader.Value);
					break;
				// A string such as "auto" is kept as text instead of being parsed, and it passes
				// through the escaper converter.
				case JsonToken.String:
					res.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(sjsReader.Value));
					break;
				// Returns an IntegerValue with neither part set.
				case JsonToken.Null:
					break;
				// Floats, booleans, objects and arrays end up here. For 1.5 the handler skips the
				// token and an empty IntegerValue is still returned, not null.
				default:
					handler.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker,
						sjsReader);
					break;
			}
			// Guards against a skip that consumed too much or too little of a container value.
			if (sjsReader.Depth != outerLevel)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return res;
		}
	}
}
