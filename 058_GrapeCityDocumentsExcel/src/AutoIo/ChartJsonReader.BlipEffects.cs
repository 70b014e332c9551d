/*
 * Reads chart-related JSON objects into wrapper objects, one pair of methods per object shape,
 * working directly on a forward-only Newtonsoft.Json JsonReader. Each Read method checks that the
 * reader is at a StartObject, creates an empty result, steps inside and hands off to its matching
 * Fill method. It then checks that the reader ended at the same depth it started. Each Fill method
 * walks the properties until the object's EndObject, assigning recognised properties and passing
 * everything else to the UnknownValueHandler. Nested values are read by calling other Read methods
 * in this class or in DrawingJsonReader, so one top-level call can recurse through several of
 * these pairs.
 */
using System;
using System.IO;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Fills an existing KeyValueEntry from the properties of an object whose StartObject the
		/// caller has already consumed. It expects the reader to start on the first PropertyName or
		/// on EndObject, and it returns with the reader on that EndObject. "type" goes to Name and
		/// "name" goes to Value; the caller reads nothing back except the reader position.
		/// </summary>
		private static void FillSchemeColorEntry(JsonReader reader, KeyValueEntry target, UnknownValueHandler handler)
		{
			// A do-while is used because the reader already sits on a token when this is called,
			// so that token must be handled before the first Read; each later pass advances by
			// exactly one token.
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					// Json.NET stores the property name as the token's Value, so this cast relies
					// on the current token really being a PropertyName, which the enclosing case
					// guarantees.
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "type":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						// An explicit JSON null clears Name, which is different from the property
						// being absent, where Name keeps whatever the entry already held.
						if (reader.TokenType == JsonToken.Null)
						{
							target.Name = null;
						}
						else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
						{
							// A nested array or object is not a valid value here, so it is handed
							// to the handler and Name is left untouched; the handler is expected
							// to leave the reader on the last token of that value so the loop's
							// Read moves on correctly.
							handler.SkipUnknownValue("SjsJsonAnonymousType459", propertyName, reader);
						}
						else
						{
							// Any primitive is turned into text first, so a JSON number 12 becomes
							// "12" and true becomes "True" before going through the
							// XmlEntityEscaper-based converter.
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					case "name":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Value = null;
						}
						else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
						{
							// Same rule as for "type": a structured value is skipped and Value
							// keeps its previous content.
							handler.SkipUnknownValue("SjsJsonAnonymousType459", propertyName, reader);
						}
						else
						{
							target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					default:
						// An unrecognised property is skipped together with its value. The
						// continue here jumps straight to the while condition, so it advances the
						// reader exactly as the break path below does.
						handler.SkipUnknownProperty("SjsJsonAnonymousType459", propertyName, reader);
						continue;
					}

					// Leaves the outer switch, so the while condition reads the token after the
					// value just handled.
					break;
				// Returning here leaves the reader on this object's EndObject; the calling Read
				// method depends on that position for its depth check.
				case JsonToken.EndObject:
					return;
				default:
					// Only property names and the closing brace can appear at this level, so any
					// other token means the stream is out of step with the expected object shape.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads one object into a new FillWrapper, or returns null after skipping the value if the
		/// current token is not a StartObject. On success the reader is left on the matching
		/// EndObject, which lets a caller's Fill loop continue with its own next property.
		/// </summary>
		private static FillWrapper ReadAlphaModulateEffect(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has not been read yet reports None, so it is advanced once to reach
			// the first token. If the input is empty it stays None and falls through to the skip
			// path below.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			// Anything other than an object, such as a number or an array, is not treated as an
			// error; it is skipped through the handler and null is returned to the caller.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAlphaModulateEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			FillWrapper result = new FillWrapper();
			// Json.NET reports an object's EndObject at the same depth as its StartObject, so this
			// value is used afterwards to confirm that the fill stopped on this object's closing
			// brace.
			int depth = reader.Depth;
			// Steps past the StartObject so the Fill method begins on the first property or, for
			// an empty object {}, directly on EndObject and returns at once with no properties
			// set.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaModulateEffect(reader, result, handler);
			// If the fill stopped on a token at a different depth, the reader is not where callers
			// expect it to be, so reading is aborted instead of carrying on misaligned.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Fills the FillWrapper's Fill from the "cont" property; the structure of the loop, the
		/// null handling and the exit on EndObject are the same as in FillSchemeColorEntry.
		/// </summary>
		private static void FillAlphaModulateEffect(JsonReader reader, FillWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					// Exact, case-sensitive comparison, so "Cont" or "CONT" is treated as an
					// unknown property and skipped.
					if (propertyName == "cont")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						// JSON null sets Fill to null without calling the nested reader. Reaching
						// this point requires a successful Read onto the value token.
						if (reader.TokenType == JsonToken.Null)
						{
							target.Fill = null;
						}
						else
						{
							// The nested reader returns with the reader on the inner object's
							// EndObject, and the loop's next Read then moves to this object's next
							// property or its closing brace.
							target.Fill = ReadEffectContainerValue(reader, handler);
						}
					}
					else
					{
						// Unknown properties and their values are discarded through the handler,
						// so extra fields in the input never stop the load.
						handler.SkipUnknownProperty("SjsCtAlphaModulateEffect", propertyName, reader);
					}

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
		/// Reads one object into a new TitleWrapper through FillEffectContainer. It uses the same
		/// StartObject check, skip-and-return-null path and depth check as ReadAlphaModulateEffect.
		/// </summary>
		private static TitleWrapper ReadEffectContainer(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType477", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			TitleWrapper result = new TitleWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillEffectContainer(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Sets target.Title from the "effect" property by delegating to ReadEffectReference. Null
		/// clears it, and other properties are skipped.
		/// </summary>
		private static void FillEffectContainer(JsonReader reader, TitleWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "effect")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Title = null;
						}
						else
						{
							// The nested call can itself return null when the value is not an
							// object, so Title can end up null even when the input did not contain
							// a JSON null.
							target.Title = ReadEffectReference(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType477", propertyName, reader);
					}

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
		/// Reads one object into a new AxisWrapper. A non-object value is skipped and gives null,
		/// and a depth mismatch after filling throws.
		/// </summary>
		private static AxisWrapper ReadAlphaBiLevelEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType479", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			AxisWrapper result = new AxisWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaBiLevelEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Axis from "alphaBiLevel" through ReadAlphaBiLevel. A repeated key is read
		/// again and the last occurrence wins, because each one simply overwrites Axis.
		/// </summary>
		private static void FillAlphaBiLevelEffect(JsonReader reader, AxisWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "alphaBiLevel")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Axis = null;
						}
						else
						{
							// ReadAlphaBiLevel must leave the reader on the inner EndObject for
							// this loop to stay aligned.
							target.Axis = ReadAlphaBiLevel(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType479", propertyName, reader);
					}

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
		/// Reads one object into a new LegendWrapper and returns null after skipping if the current
		/// token is not a StartObject.
		/// </summary>
		private static LegendWrapper ReadAlphaCeilingEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType481", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			LegendWrapper result = new LegendWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaCeilingEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Legend from "alphaCeiling" through ReadAlphaCeiling; JSON null clears it
		/// and unknown keys are skipped.
		/// </summary>
		private static void FillAlphaCeilingEffect(JsonReader reader, LegendWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "alphaCeiling")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Legend = null;
						}
						else
						{
							target.Legend = ReadAlphaCeiling(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType481", propertyName, reader);
					}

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
		/// Reads one object into a new PlotWrapper through FillAlphaFloorEffect, using the same
		/// entry check and depth check as the other Read methods here.
		/// </summary>
		private static PlotWrapper ReadAlphaFloorEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType483", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			PlotWrapper result = new PlotWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaFloorEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Plot from "alphaFloor" through ReadAlphaFloor. If the object has no such
		/// key, Plot keeps the value that the new wrapper started with.
		/// </summary>
		private static void FillAlphaFloorEffect(JsonReader reader, PlotWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "alphaFloor")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Plot = null;
						}
						else
						{
							target.Plot = ReadAlphaFloor(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType483", propertyName, reader);
					}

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
		/// Reads one object into a new SeriesWrapper. Here the nested value is a color choice read
		/// by DrawingJsonReader rather than by this class.
		/// </summary>
		private static SeriesWrapper ReadAlphaInverseEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType485", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			SeriesWrapper result = new SeriesWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaInverseEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Series from "alphaInv". Other properties are skipped, and the method
		/// returns on EndObject.
		/// </summary>
		private static void FillAlphaInverseEffect(JsonReader reader, SeriesWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "alphaInv")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Series = null;
						}
						else
						{
							// The reader is handed to DrawingJsonReader positioned on the value
							// token; this loop assumes that reader returns on the last token of
							// that value.
							target.Series = DrawingJsonReader.ReadColorChoice(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType485", propertyName, reader);
					}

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
		/// Reads one object into a new FormatWrapper. Its "alphaMod" property is itself read by
		/// ReadAlphaModulateEffect, so one object here nests two levels of this class's Read/Fill
		/// pairs.
		/// </summary>
		private static FormatWrapper ReadAlphaModulateContainer(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType487", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			FormatWrapper result = new FormatWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaModulateContainer(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Format from "alphaMod". JSON null clears Format, and a non-object value
		/// makes the nested Read return null after skipping it.
		/// </summary>
		private static void FillAlphaModulateContainer(JsonReader reader, FormatWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "alphaMod")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Format = null;
						}
						else
						{
							// Leads to ReadAlphaModulateEffect, then FillAlphaModulateEffect, then
							// ReadEffectContainerValue, with each level returning on its own
							// EndObject.
							target.Format = ReadAlphaModulateEffect(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType487", propertyName, reader);
					}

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
		/// Reads one object into a new BorderWrapper through FillAlphaModulateFixEffect and returns
		/// null after skipping a non-object value.
		/// </summary>
		private static BorderWrapper ReadAlphaModulateFixEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType489", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			BorderWrapper result = new BorderWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaModulateFixEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Border from "alphaModFix" through ReadAlphaModulateFixed; unknown keys
		/// are skipped and the method returns on EndObject.
		/// </summary>
		private static void FillAlphaModulateFixEffect(JsonReader reader, BorderWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "alphaModFix")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Border = null;
						}
						else
						{
							target.Border = ReadAlphaModulateFixed(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType489", propertyName, reader);
					}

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
		/// Reads one object into a new MarkerWrapper, stepping past StartObject before filling and
		/// checking the depth after it.
		/// </summary>
		private static MarkerWrapper ReadAlphaOutsetEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType491", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			MarkerWrapper result = new MarkerWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaOutsetEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Marker from "alphaOutset" through ReadAlphaOutset; JSON null clears it.
		/// </summary>
		private static void FillAlphaOutsetEffect(JsonReader reader, MarkerWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "alphaOutset")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Marker = null;
						}
						else
						{
							target.Marker = ReadAlphaOutset(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType491", propertyName, reader);
					}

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
		/// Reads one object into a new LabelWrapper. An empty object {} yields a wrapper with
		/// nothing assigned rather than null.
		/// </summary>
		private static LabelWrapper ReadAlphaReplaceEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType493", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			LabelWrapper result = new LabelWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillAlphaReplaceEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Label from "alphaRepl" through ReadAlphaReplace; any other key is skipped
		/// with its value.
		/// </summary>
		private static void FillAlphaReplaceEffect(JsonReader reader, LabelWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "alphaRepl")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Label = null;
						}
						else
						{
							target.Label = ReadAlphaReplace(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType493", propertyName, reader);
					}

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
		/// Reads one object into a new GridWrapper, whose nested value is read by
		/// DrawingJsonReader.
		/// </summary>
		private static GridWrapper ReadBiLevelEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType495", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GridWrapper result = new GridWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillBiLevelEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Gridlines from "biLevel"; null clears it and unknown keys are skipped.
		/// </summary>
		private static void FillBiLevelEffect(JsonReader reader, GridWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "biLevel")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Gridlines = null;
						}
						else
						{
							// This calls DrawingJsonReader's ReadBiLevelEffect, a separate method
							// from the ReadBiLevelEffect in this class, so the call does not
							// recurse back here.
							target.Gridlines = DrawingJsonReader.ReadBiLevelEffect(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType495", propertyName, reader);
					}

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
		/// Reads one object into a new TextBodyWrapper through FillBlendEffect, with the usual
		/// non-object skip and depth check.
		/// </summary>
		private static TextBodyWrapper ReadBlendEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType497", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			TextBodyWrapper result = new TextBodyWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillBlendEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.TextBody from "blend".
		/// </summary>
		private static void FillBlendEffect(JsonReader reader, TextBodyWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "blend")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.TextBody = null;
						}
						else
						{
							// ReadBlendEffect2 is a separate reader; calling ReadBlendEffect here
							// instead would recurse on the nested object and assign a
							// TextBodyWrapper.
							target.TextBody = ReadBlendEffect2(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType497", propertyName, reader);
					}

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
		/// Reads one object into a new ErrorBarWrapper through FillBlurEffect.
		/// </summary>
		private static ErrorBarWrapper ReadBlurEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType499", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			ErrorBarWrapper result = new ErrorBarWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillBlurEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.ErrorBars from "blur" through ReadBlur; JSON null clears it and other
		/// keys are skipped.
		/// </summary>
		private static void FillBlurEffect(JsonReader reader, ErrorBarWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "blur")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.ErrorBars = null;
						}
						else
						{
							target.ErrorBars = ReadBlur(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType499", propertyName, reader);
					}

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
		/// Reads one object into a new TrendlineWrapper, returning null after skipping any value
		/// that is not an object.
		/// </summary>
		private static TrendlineWrapper ReadColorChangeEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType501", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			TrendlineWrapper result = new TrendlineWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillColorChangeEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.Trendline from "clrChange" through ReadColorChange and returns with the
		/// reader on this object's EndObject.
		/// </summary>
		private static void FillColorChangeEffect(JsonReader reader, TrendlineWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "clrChange")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Trendline = null;
						}
						else
						{
							target.Trendline = ReadColorChange(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType501", propertyName, reader);
					}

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
		/// Reads one object into a new DataPointWrapper whose single property is a color choice.
		/// </summary>
		private static DataPointWrapper ReadColorReplaceEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType503", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			DataPointWrapper result = new DataPointWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillColorReplaceEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.DataPoint from "clrRepl"; the same DrawingJsonReader color reader is used
		/// as for "alphaInv" above.
		/// </summary>
		private static void FillColorReplaceEffect(JsonReader reader, DataPointWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "clrRepl")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.DataPoint = null;
						}
						else
						{
							// A null result from the color reader is stored as is, so DataPoint
							// can be null without a JSON null in the input.
							target.DataPoint = DrawingJsonReader.ReadColorChoice(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType503", propertyName, reader);
					}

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
		/// Reads one object into a new DataPointList, using the same StartObject check, inner read
		/// and depth check as the wrapper readers.
		/// </summary>
		private static DataPointList ReadDuotoneEffect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType505", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			DataPointList result = new DataPointList();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			FillDuotoneEffect(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Assigns target.DataPoints from "duotone". This is the only property in this group that
		/// is read as a collection of color choices rather than a single one.
		/// </summary>
		private static void FillDuotoneEffect(JsonReader reader, DataPointList target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "duotone")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.DataPoints = null;
						}
						else
						{
							// ReadColorChoices consumes the whole value, array or otherwise, and
							// must leave the reader on its last token for this loop to continue
							// correctly.
							target.DataPoints = DrawingJsonReader.ReadColorChoices(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType505", propertyName, reader);
					}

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
		/// Reads one object into a new SeriesDataWrapper. Property handling is delegated to
		/// PopulateFill instead of a Fill method in this group.
		/// </summary>
		private static SeriesDataWrapper ReadEffectParameterSet(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType507", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			SeriesDataWrapper result = new SeriesDataWrapper();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			// PopulateFill must follow the same contract as the Fill methods, ending on this
			// object's EndObject, or the depth check below throws.
			PopulateFill(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}
	}
}
