/*
 * Turns JSON objects into VmlDrawing record instances with Newtonsoft's forward-only JsonReader,
 * so the reader's position is the state every method shares. Each Read method checks for a
 * StartObject, steps inside, hands the body to a matching Populate method (or to
 * ReadFillChildren), and then checks that the reader is back at the object's starting depth. Each
 * Populate method loops over property names: "n_" fills a scalar string field, "c_" fills a list
 * field, and any other name is passed to the UnknownValueHandler. Every exit leaves the reader on
 * the object's EndObject token, so the caller's next Read moves to whatever follows the object.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class VmlJsonReader
	{
		/// <summary>
		/// Returns null instead of throwing when the current value is not an object. This lets a
		/// caller read an optional record without checking the token type first.
		/// </summary>
		private static VmlDrawing.VmlDirectionSteps ReadVmlDirectionSteps(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has not been advanced yet reports None, so it is moved onto its first
			// token. The result of that Read is ignored: on empty input the token stays None and
			// the non-object branch below handles it.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// The handler is given the record's type label and the Expected marker, so it can
				// report or skip the unexpected value. Null tells the caller that no record was
				// read.
				handler.SkipUnknownValue("SjsJsonAnonymousType150", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlDirectionSteps result = new VmlDrawing.VmlDirectionSteps();
			// Depth is taken while the reader is still on StartObject, because the matching
			// EndObject reports the same depth. For {"x":{"n_":"a"}}, the inner StartObject and
			// its EndObject are both at depth 1, while "n_" is at depth 2.
			int depth = reader.Depth;
			// Moves off StartObject onto the first property name, or onto EndObject for {}.
			// Populate expects to start on one of those two tokens.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlDirectionSteps(reader, result, handler);
			// Populate returns on an EndObject, but that could be a nested object's EndObject if a
			// sub-reader read too far or not far enough. Comparing depths catches that drift
			// before the wrong token is treated as this object's end.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// The do-while reads the current token before advancing, because the Read method has
		/// already moved onto the first token. Each branch has to leave the reader on the last
		/// token of the value it consumed, so the Read in the loop condition lands on the next
		/// property name or the closing brace.
		/// </summary>
		private static void PopulateVmlDirectionSteps(JsonReader reader, VmlDrawing.VmlDirectionSteps target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					// Properties are matched by exact, case-sensitive name and may come in any
					// order. If a name appears twice, the later value overwrites the earlier one.
					if (propertyName == "n_")
					{
						// Steps from the property name onto its value. A missing value means the
						// input ended in the middle of a property.
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							// An explicit JSON null clears the field, which is different from
							// leaving the property out. An omitted property keeps whatever value
							// the constructor set.
							target.Direction = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							// Direction only takes a scalar, so an object or array here is handed
							// to the handler to skip. The field is left unchanged rather than set
							// to null; for example, {"n_":{"a":1}} keeps the default Direction.
							handler.SkipUnknownValue("SjsJsonAnonymousType150", propertyName, reader);
						}
						else
						{
							// Convert.ToString turns any scalar token into text, so a JSON number
							// 12 becomes "12" and true becomes "True". The text is then passed
							// through the XmlEntityEscaper-based converter before it is stored.
							target.Direction = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Steps = null;
						}
						else
						{
							// Unlike "n_", there is no object-or-array check here. Every non-null
							// token goes to ReadIntegerList, which must finish on the list's last
							// token to keep the loop's Read aligned.
							target.Steps = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						// Names other than "n_" and "c_" go to the handler, which must consume the
						// value that follows. Otherwise the loop would meet that value as an
						// unexpected token and throw.
						handler.SkipUnknownProperty("SjsJsonAnonymousType150", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					// Returning while still on EndObject is what the caller's depth check relies
					// on. The caller, not this loop, moves past the closing brace.
					return;
				default:
					// Only a property name or EndObject is valid at this point. For example, a
					// bare value left behind by a sub-reader that stopped too early ends up here.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same shape as the direction-steps reader: null for a non-object, an exception for a
		/// truncated object or one that ends at the wrong depth.
		/// </summary>
		private static VmlDrawing.VmlWeightFactors ReadVmlWeightFactors(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// Arrays, scalars and JSON null all take this path, so a null record and a wrong-typed
			// record look the same to the caller.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType153", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlWeightFactors result = new VmlDrawing.VmlWeightFactors();
			int depth = reader.Depth;
			// For an empty object {}, this Read lands directly on EndObject, and Populate returns
			// right away with both fields at their defaults.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlWeightFactors(reader, result, handler);
			// Both paths out of Populate can reach this check: the EndObject return and the loop
			// ending because the input ran out.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Weight comes from "n_" and Factors from "c_". Factors is read as a string list, not an
		/// integer list.
		/// </summary>
		private static void PopulateVmlWeightFactors(JsonReader reader, VmlDrawing.VmlWeightFactors target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						// A null here clears Weight. It does not affect Factors, which is set only
						// by its own property.
						if (reader.TokenType == JsonToken.Null)
						{
							target.Weight = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType153", propertyName, reader);
						}
						else
						{
							// Numeric weights are stored as text: a JSON 0.5 is read as a double
							// and then converted to a string by Convert.ToString.
							target.Weight = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Factors = null;
						}
						else
						{
							// ReadStringList receives the reader positioned on the value's first
							// token, for example StartArray for ["a","b"].
							target.Factors = VmlJsonReader.ReadStringList(reader, handler);
						}
					}
					else
					{
						// The type label passed here is the same one used in the Read method, so
						// reports for this record name a single type.
						handler.SkipUnknownProperty("SjsJsonAnonymousType153", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a record whose "c_" content is kept as a raw JArray instead of being converted
		/// into a typed list.
		/// </summary>
		private static VmlDrawing.VmlEncodingPayload ReadVmlEncodingPayload(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType156", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlEncodingPayload result = new VmlDrawing.VmlEncodingPayload();
			int depth = reader.Depth;
			// A StartObject as the last token means the object was never closed, which is reported
			// as truncation.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlEncodingPayload(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Encoding comes from "n_" as escaped text. Payload comes from "c_" as an untyped JSON
		/// array.
		/// </summary>
		private static void PopulateVmlEncodingPayload(JsonReader reader, VmlDrawing.VmlEncodingPayload target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Encoding = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType156", propertyName, reader);
						}
						else
						{
							// Encoding follows the same scalar-to-text rule, so a numeric code
							// such as 65001 is stored as "65001".
							target.Encoding = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Payload = null;
						}
						else
						{
							// A fresh default serializer is created on each call, so settings from
							// JsonConvert.DefaultSettings apply to it. A value that is not an
							// array makes this call fail instead of being skipped. The loop
							// depends on the deserializer leaving the reader on the array's
							// closing token.
							target.Payload = JsonSerializer.CreateDefault().Deserialize<JArray>(reader);
						}
					}
					else
					{
						// Unknown properties next to the payload are skipped, so extra keys do not
						// stop the record from loading.
						handler.SkipUnknownProperty("SjsJsonAnonymousType156", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// The wrapper for the mode-and-flags record follows the same entry and exit position rules
		/// as the other Read methods.
		/// </summary>
		private static VmlDrawing.VmlModeFlags ReadVmlModeFlags(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType160", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlModeFlags result = new VmlDrawing.VmlModeFlags();
			// The depth taken here is relative to the whole document, so the check works however
			// deeply this record is nested.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlModeFlags(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Mode comes from "n_" as escaped text. Flags comes from "c_" as a string list.
		/// </summary>
		private static void PopulateVmlModeFlags(JsonReader reader, VmlDrawing.VmlModeFlags target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Mode = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							// An object or array for Mode is skipped. Any earlier Mode value from
							// a duplicate "n_" stays in place.
							handler.SkipUnknownValue("SjsJsonAnonymousType160", propertyName, reader);
						}
						else
						{
							target.Mode = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Flags = null;
						}
						else
						{
							// Flags are kept as strings, so a list such as ["a","b"] is stored in
							// order by ReadStringList.
							target.Flags = VmlJsonReader.ReadStringList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType160", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					// Reaching here while between properties means the JSON was not a plain
					// key/value object at this level.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the range-and-cells record, with its cells as integers.
		/// </summary>
		private static VmlDrawing.VmlRangeCells ReadVmlRangeCells(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType164", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlRangeCells result = new VmlDrawing.VmlRangeCells();
			int depth = reader.Depth;
			// Moving off StartObject is required before Populate, whose switch would reject a
			// StartObject token.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlRangeCells(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Range comes from "n_" as text. Cells comes from "c_" as an integer list.
		/// </summary>
		private static void PopulateVmlRangeCells(JsonReader reader, VmlDrawing.VmlRangeCells target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Range = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType164", propertyName, reader);
						}
						else
						{
							// A range written as a string such as "A1:B2" is stored after the
							// converter pass; a numeric range is first turned into digits.
							target.Range = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Cells = null;
						}
						else
						{
							// ReadIntegerList decides how non-integer elements are handled; this
							// method only hands over the reader at the start of the value.
							target.Cells = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType164", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the sequence-and-frames record into a new instance, or returns null if no object
		/// is present.
		/// </summary>
		private static VmlDrawing.VmlSequenceFrames ReadVmlSequenceFrames(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType168", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlSequenceFrames result = new VmlDrawing.VmlSequenceFrames();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlSequenceFrames(reader, result, handler);
			// A mismatch means the reader drifted inside this record, so it throws instead of
			// returning a half-read instance.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Sequence comes from "n_" as text. Frames comes from "c_" as an integer list.
		/// </summary>
		private static void PopulateVmlSequenceFrames(JsonReader reader, VmlDrawing.VmlSequenceFrames target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							// Sequence can be cleared explicitly by null, while Frames is
							// unchanged unless "c_" is present.
							target.Sequence = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType168", propertyName, reader);
						}
						else
						{
							target.Sequence = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Frames = null;
						}
						else
						{
							// After this call the reader has to sit on the list's closing token
							// for the next loop iteration to see a property name.
							target.Frames = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType168", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the option-and-choices record with the same null-on-non-object rule as the others.
		/// </summary>
		private static VmlDrawing.VmlOptionChoices ReadVmlOptionChoices(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType172", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlOptionChoices result = new VmlDrawing.VmlOptionChoices();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlOptionChoices(reader, result, handler);
			// The check runs after every successful Populate return, including the empty-object
			// case, where the depth matches trivially.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Option comes from "n_" as text. Choices comes from "c_" as an integer list.
		/// </summary>
		private static void PopulateVmlOptionChoices(JsonReader reader, VmlDrawing.VmlOptionChoices target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Option = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType172", propertyName, reader);
						}
						else
						{
							// A boolean option becomes "True" or "False" through Convert.ToString
							// before it is stored.
							target.Option = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Choices = null;
						}
						else
						{
							// A JSON null for "c_" is handled above, so the integer-list reader
							// never sees a Null token from this branch.
							target.Choices = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType172", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the kind-and-groups record; an exception is thrown only for truncation or a depth
		/// mismatch.
		/// </summary>
		private static VmlDrawing.VmlKindGroups ReadVmlKindGroups(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType176", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlKindGroups result = new VmlDrawing.VmlKindGroups();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateVmlKindGroups(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Kind comes from "n_" as text. Groups comes from "c_" as an integer list.
		/// </summary>
		private static void PopulateVmlKindGroups(JsonReader reader, VmlDrawing.VmlKindGroups target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Kind = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType176", propertyName, reader);
						}
						else
						{
							// The stored Kind is always a string or null, whatever scalar type
							// appeared in the JSON.
							target.Kind = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Groups = null;
						}
						else
						{
							// Groups is replaced as a whole on each "c_" occurrence. Lists from
							// duplicate keys are not merged.
							target.Groups = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType176", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a ShapeGroup object; returns null for a non-object value so that a parent reader
		/// can skip it.
		/// </summary>
		private static VmlDrawing.ShapeGroup ReadShapeGroup(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType180", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.ShapeGroup result = new VmlDrawing.ShapeGroup();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateShapeGroup(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Name comes from "n_" as text. Shapes comes from "c_" as an integer list.
		/// </summary>
		private static void PopulateShapeGroup(JsonReader reader, VmlDrawing.ShapeGroup target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							// A structured Name is skipped under this record's type label, and
							// Name keeps its prior value.
							handler.SkipUnknownValue("SjsJsonAnonymousType180", propertyName, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Shapes = null;
						}
						else
						{
							// Shapes ends up as whatever list ReadIntegerList builds, for example
							// two entries for [1,2].
							target.Shapes = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType180", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a StringGroup object, whose values are strings rather than integers.
		/// </summary>
		private static VmlDrawing.StringGroup ReadStringGroup(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType184", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.StringGroup result = new VmlDrawing.StringGroup();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateStringGroup(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Name comes from "n_" as text. Values comes from "c_" as a string list.
		/// </summary>
		private static void PopulateStringGroup(JsonReader reader, VmlDrawing.StringGroup target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType184", propertyName, reader);
						}
						else
						{
							// Name uses the same Convert.ToString and converter path as the other
							// scalar fields in this document.
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Values = null;
						}
						else
						{
							// The only difference from ShapeGroup's populate step: the list is
							// read with ReadStringList instead of ReadIntegerList.
							target.Values = VmlJsonReader.ReadStringList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType184", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a ShapeCollection object under its own type label, but with the same field layout
		/// as ShapeGroup.
		/// </summary>
		private static VmlDrawing.ShapeCollection ReadShapeCollection(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType188", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.ShapeCollection result = new VmlDrawing.ShapeCollection();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateShapeCollection(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Name comes from "n_" as text. Shapes comes from "c_" as an integer list, mirroring
		/// PopulateShapeGroup.
		/// </summary>
		private static void PopulateShapeCollection(JsonReader reader, VmlDrawing.ShapeCollection target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType188", propertyName, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Shapes = null;
						}
						else
						{
							// A "c_" value of [] reaches ReadIntegerList like any other list. A
							// JSON null clears Shapes instead.
							target.Shapes = VmlJsonReader.ReadIntegerList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType188", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a StringCollection object, the string-list counterpart of ShapeCollection.
		/// </summary>
		private static VmlDrawing.StringCollection ReadStringCollection(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType192", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.StringCollection result = new VmlDrawing.StringCollection();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			VmlJsonReader.PopulateStringCollection(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Name comes from "n_" as text. Values comes from "c_" as a string list.
		/// </summary>
		private static void PopulateStringCollection(JsonReader reader, VmlDrawing.StringCollection target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string propertyName = (string)reader.Value;
					if (propertyName == "n_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsJsonAnonymousType192", propertyName, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else if (propertyName == "c_")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Values = null;
						}
						else
						{
							// The list reader starts on the value's first token, and the loop's
							// Read relies on it finishing on the list's last token.
							target.Values = VmlJsonReader.ReadStringList(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType192", propertyName, reader);
					}
					break;
				}
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Unlike the other Read methods, the object's body goes to ReadFillChildren rather than to
		/// a populate method in this document, while the same entry and depth rules apply.
		/// </summary>
		private static VmlDrawing.VmlDrawingPart2 ReadVmlDrawingPart2(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType193", UnknownValueHandler.ReferenceMarkers.Expected, reader);
				return null;
			}
			VmlDrawing.VmlDrawingPart2 result = new VmlDrawing.VmlDrawingPart2();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// ReadFillChildren must end on this object's EndObject for the depth check below to
			// pass.
			VmlJsonReader.ReadFillChildren(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
