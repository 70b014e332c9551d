/*
 * Turns JSON describing drawing paths into object models through a Newtonsoft JsonReader, with one
 * Read/Fill pair for each object kind. Each Read method checks that the current token opens an
 * object, creates the target and records the depth. It then steps inside and lets its Fill method
 * walk the property names until the matching EndObject, and afterwards checks the depth again.
 * Known names are stored in fields and explicit nulls clear them; other names, and values that are
 * not objects, go to the UnknownValueHandler. Nesting follows the calls: the path geometry and the
 * one-segment wrappers call segment readers, and some segment readers call the point reader.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;
using System;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class DrawingJsonReader
	{
		/// <summary>
		/// Builds a ParagraphData from an object carrying "w", "h", "fill", "stroke" and
		/// "extrusionOk". It returns null, after the handler has skipped the value, when the
		/// current token does not open an object.
		/// </summary>
		private static ParagraphData ReadShapePath(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has not read anything yet sits on None, and one Read moves it onto the
			// first token, so top-level and nested calls can share this method. The result of that
			// Read is not checked here; input with no tokens falls through to the StartObject test
			// below.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// Anything other than an object, such as a number, string or array, is handed to the
			// handler under this type label and yields null rather than a partly filled object.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType633", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new ParagraphData();
			// Depth of the StartObject token. The object's EndObject sits at this same depth while
			// its properties sit one level deeper, which is what the check after the fill relies
			// on.
			int @if = reader.Depth;
			// Steps past StartObject so the fill loop starts on the first PropertyName. For {} it
			// starts directly on EndObject, and an object with nothing set is returned.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillShapePath(reader, @do, handler);
			// The fill loop must stop on this object's own EndObject; any other depth means it
			// left at a different nesting level, and the partly built object is dropped by
			// throwing.
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		/// <summary>
		/// Consumes properties until EndObject and leaves the reader on it. In this do-while,
		/// continue jumps to the while condition, so each handled value is followed by exactly one
		/// Read that moves to the next property name or EndObject. A property that appears twice is
		/// read twice, and the later value wins.
		/// </summary>
		private static void FillShapePath(JsonReader reader, ParagraphData b, UnknownValueHandler handler)
		{
			do
			{
				// Only PropertyName and EndObject are accepted at this level. Any other token,
				// including a JSON comment, reaches the default branch and throws.
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					switch (@do)
					{
					// "w" is stored in Color and "h" below in Background, both through
					// ReadIntegerValue. An explicit null clears the field, while an absent
					// property leaves the value the new object was constructed with.
					case "w":
						// Every property needs one more token for its value; running out right
						// after the name is reported as truncation instead of silently ending the
						// object.
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Color = null;
							}
							else
							{
								b.Color = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "h":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Background = null;
							}
							else
							{
								b.Background = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					// For the three string properties, an object or array value is skipped and
					// leaves the field untouched. A scalar is turned into text with
					// Convert.ToString, so false becomes "False" and 12 becomes "12", and the
					// converter instance then produces the stored string.
					case "fill":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Font = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								// The empty type label plus the property name tell the handler
								// what it is skipping. After it returns, continue reads on toward
								// the next property.
								handler.SkipUnknownValue("", @do, reader);
							}
							else
							{
								b.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "stroke":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Language = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("", @do, reader);
							}
							else
							{
								b.Language = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "extrusionOk":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Alignment = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("", @do, reader);
							}
							else
							{
								b.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					}
					// Names not matched by the inner switch fall through to here. They are passed
					// to the handler under this object's type label, with the reader still on the
					// property name.
					handler.SkipUnknownProperty("SjsJsonAnonymousType633", @do, reader);
					continue;
				// EndObject only breaks out of the switch. The break after the switch then ends
				// the loop without another Read, so the reader stays on EndObject for the caller's
				// depth check.
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an object whose only recognised property is "close", storing it in Axis. The same
		/// wrapper shape repeats below for moveTo, lnTo, arcTo, quadBezTo and cubicBezTo, and each
		/// wrapper holds one segment.
		/// </summary>
		private static AxisHolder ReadCloseWrapper(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType635", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			// Built before the reader advances, so the non-object case above can return null
			// without allocating.
			var @do = new AxisHolder();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillCloseWrapper(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		/// <summary>
		/// Every property other than "close" is skipped. For example, {"close": {}, "x": 1} yields
		/// an AxisHolder whose Axis is a freshly built AxisData and whose other members this method
		/// leaves unset.
		/// </summary>
		private static void FillCloseWrapper(JsonReader reader, AxisHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					// The comparison is ordinal and case-sensitive, so "Close" is treated as
					// unknown and sent to the handler.
					if (@do == "close")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Axis = null;
							}
							else
							{
								// ReadClosePath returns with the reader on the segment's
								// EndObject, which the loop's next Read steps past. A non-object
								// value makes it return null, so "close": 5 ends as Axis = null,
								// just like "close": null.
								b.Axis = ReadClosePath(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType635", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Wraps a single "moveTo" segment, read by ReadMoveToSegment, into Legend. Input that is
		/// not an object is skipped and yields null.
		/// </summary>
		private static LegendHolder ReadMoveToWrapper(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType637", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new LegendHolder();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillMoveToWrapper(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		/// <summary>
		/// A repeated "moveTo" overwrites Legend, so only the last segment in the object is kept.
		/// </summary>
		private static void FillMoveToWrapper(JsonReader reader, LegendHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					if (@do == "moveTo")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Legend = null;
							}
							else
							{
								b.Legend = ReadMoveToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType637", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Wraps a single "lnTo" segment, read by ReadLineToSegment, into Title, using the same
		/// framing and depth check as the other wrappers.
		/// </summary>
		private static TitleHolder ReadLineToWrapper(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType639", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new TitleHolder();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillLineToWrapper(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		/// <summary>
		/// Only the exact name "lnTo" is accepted. Any other spelling, including a differently
		/// cased one, goes to SkipUnknownProperty with this wrapper's type label.
		/// </summary>
		private static void FillLineToWrapper(JsonReader reader, TitleHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					if (@do == "lnTo")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Title = null;
							}
							else
							{
								b.Title = ReadLineToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType639", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Wraps a single "arcTo" segment, read by ReadArcToSegment, into Marker.
		/// </summary>
		private static MarkerHolder ReadArcToWrapper(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType641", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new MarkerHolder();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillArcToWrapper(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillArcToWrapper(JsonReader reader, MarkerHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					if (@do == "arcTo")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Marker = null;
							}
							else
							{
								// The arc segment is read through ReadArcToSegment, whose property
								// handling is done by PopulateArcTo rather than by a Fill method
								// in this group.
								b.Marker = ReadArcToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType641", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Wraps a single "quadBezTo" segment, read by ReadQuadBezierToSegment, into ErrorBar.
		/// </summary>
		private static ErrorBarHolder ReadQuadBezierWrapper(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType643", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new ErrorBarHolder();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillQuadBezierWrapper(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillQuadBezierWrapper(JsonReader reader, ErrorBarHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					if (@do == "quadBezTo")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.ErrorBar = null;
							}
							else
							{
								// The nested reader leaves the reader on the segment's EndObject,
								// so the loop's following Read lands on this wrapper's next
								// property.
								b.ErrorBar = ReadQuadBezierToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType643", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Wraps a single "cubicBezTo" segment, read by ReadCubicBezierToSegment, into Trendline.
		/// </summary>
		private static TrendlineHolder ReadCubicBezierWrapper(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType645", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new TrendlineHolder();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillCubicBezierWrapper(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillCubicBezierWrapper(JsonReader reader, TrendlineHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					if (@do == "cubicBezTo")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Trendline = null;
							}
							else
							{
								b.Trendline = ReadCubicBezierToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsJsonAnonymousType645", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the full path geometry into a ChartSeriesEntry. It takes the same five scalar
		/// properties as ReadShapePath plus one field per segment kind, and non-object input is
		/// skipped under this type label and yields null.
		/// </summary>
		private static ChartSeriesEntry ReadPathGeometry(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new ChartSeriesEntry();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillPathGeometry(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		/// <summary>
		/// Handles every name in one switch. Because each segment kind maps to a single field, a
		/// path with two "lnTo" entries keeps only the second. Order across kinds is not recorded
		/// here: {"moveTo":…,"lnTo":…} and the reverse produce the same object.
		/// </summary>
		private static void FillPathGeometry(JsonReader reader, ChartSeriesEntry b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					switch (@do)
					{
					case "w":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Color = null;
							}
							else
							{
								b.Color = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "h":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Background = null;
							}
							else
							{
								b.Background = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					// String properties follow the same rule as in FillShapePath: null clears, an
					// object or array is skipped with the field unchanged, and a scalar is
					// converted to text and then passed through the converter.
					case "fill":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Font = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("", @do, reader);
							}
							else
							{
								b.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "stroke":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Language = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("", @do, reader);
							}
							else
							{
								b.Language = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "extrusionOk":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Alignment = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("", @do, reader);
							}
							else
							{
								b.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					// Segment values are parsed by the same readers the wrappers above use, so a
					// segment read here and one read through its wrapper have the same type and
					// the same null rules.
					case "close":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Axis = null;
							}
							else
							{
								b.Axis = ReadClosePath(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					// As with the wrapper, a non-object moveTo value is skipped by
					// ReadMoveToSegment and stored as null.
					case "moveTo":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Legend = null;
							}
							else
							{
								b.Legend = ReadMoveToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "lnTo":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Title = null;
							}
							else
							{
								b.Title = ReadLineToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					// Arc segments, like the others, have their value token passed as-is to the
					// segment reader, which itself decides between reading an object and skipping.
					case "arcTo":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Marker = null;
							}
							else
							{
								b.Marker = ReadArcToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "quadBezTo":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.ErrorBar = null;
							}
							else
							{
								b.ErrorBar = ReadQuadBezierToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "cubicBezTo":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Trendline = null;
							}
							else
							{
								b.Trendline = ReadCubicBezierToSegment(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					}
					// Any name outside the eleven handled above is skipped under this geometry's
					// type label.
					handler.SkipUnknownProperty("SjsCtPath2d", @do, reader);
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a close segment into a new AxisData using the shared framing: a None check, a
		/// StartObject requirement, a depth capture and a depth check.
		/// </summary>
		private static AxisData ReadClosePath(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dclose", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new AxisData();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillClosePath(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		/// <summary>
		/// No property is recognised for close segments: every name goes to the handler. So {} and
		/// {"a": 1} both produce an AxisData that this method leaves as constructed.
		/// </summary>
		private static void FillClosePath(JsonReader reader, AxisData b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					handler.SkipUnknownProperty("SjsCtPath2dclose", @do, reader);
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a quadratic segment into an ErrorBarData whose only recognised property is "pt".
		/// </summary>
		private static ErrorBarData ReadQuadBezierToSegment(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dquadBezierTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new ErrorBarData();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillQuadBezierToSegment(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillQuadBezierToSegment(JsonReader reader, ErrorBarData b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					// The token after "pt" is handed to ReadAdjustPointList unchanged, unlike
					// moveTo and lnTo, which read a single point object with ReadAdjustPoint2d.
					if (@do == "pt")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Points = null;
							}
							else
							{
								b.Points = ReadAdjustPointList(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtPath2dquadBezierTo", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads one point object with "x" and "y" members, each read through ReadIntegerValue. It
		/// is used for the single point of moveTo and lnTo segments.
		/// </summary>
		private static DataPoint2 ReadAdjustPoint2d(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new DataPoint2();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillAdjustPoint2d(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillAdjustPoint2d(JsonReader reader, DataPoint2 b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					switch (@do)
					{
					// For example, {"x": 10, "y": null} sets XValue from ReadIntegerValue and
					// YValue to null, whereas a missing "y" leaves YValue as constructed.
					case "x":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.XValue = null;
							}
							else
							{
								b.XValue = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					case "y":
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.YValue = null;
							}
							else
							{
								b.YValue = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						continue;
					}
					// Names other than "x" and "y", such as "z", are skipped under the point's
					// type label and do not affect either coordinate.
					handler.SkipUnknownProperty("SjsCtAdjPoint2d", @do, reader);
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a cubic segment into a TrendlineData whose only recognised property is "pt".
		/// </summary>
		private static TrendlineData ReadCubicBezierToSegment(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dcubicBezierTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new TrendlineData();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillCubicBezierToSegment(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		/// <summary>
		/// Works the same way as the quadratic form: "pt" goes through ReadAdjustPointList into
		/// Points. This method does not check the number of points in the list.
		/// </summary>
		private static void FillCubicBezierToSegment(JsonReader reader, TrendlineData b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					if (@do == "pt")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Points = null;
							}
							else
							{
								b.Points = ReadAdjustPointList(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtPath2dcubicBezierTo", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a moveTo segment into a LegendData, storing its single "pt" point in Anchor.
		/// </summary>
		private static LegendData ReadMoveToSegment(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dmoveTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new LegendData();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillMoveToSegment(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillMoveToSegment(JsonReader reader, LegendData b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					if (@do == "pt")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Anchor = null;
							}
							else
							{
								// ReadAdjustPoint2d returns null for a value that is not an
								// object, so "pt": [1, 2] leaves Anchor null after the handler has
								// skipped the array.
								b.Anchor = ReadAdjustPoint2d(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtPath2dmoveTo", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an lnTo segment into a TitleData, storing its single "pt" point in Anchor exactly
		/// as moveTo does.
		/// </summary>
		private static TitleData ReadLineToSegment(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dlineTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new TitleData();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillLineToSegment(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}

		private static void FillLineToSegment(JsonReader reader, TitleData b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string @do = ((string)reader.Value);
					if (@do == "pt")
					{
						if (reader.Read())
						{
							if (reader.TokenType == JsonToken.Null)
							{
								b.Anchor = null;
							}
							else
							{
								// The point reader returns with the reader on the point's
								// EndObject, so the next Read in this loop moves to the segment's
								// next property.
								b.Anchor = ReadAdjustPoint2d(reader, handler);
							}
						}
						else
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtPath2dlineTo", @do, reader);
					}
					continue;
				case JsonToken.EndObject:
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an arcTo segment into a MarkerData, using the shared framing around PopulateArcTo.
		/// </summary>
		private static MarkerData ReadArcToSegment(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2darcTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var @do = new MarkerData();
			int @if = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// PopulateArcTo takes the Fill role for arc segments. It must likewise stop on this
			// object's EndObject, or the depth check below throws.
			PopulateArcTo(reader, @do, handler);
			if (reader.Depth != @if)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return @do;
		}
	}
}
