/*
 * Reads nested JSON objects from a Newtonsoft JsonReader into holder and data objects: path
 * objects with keys such as moveTo, lnTo, arcTo, quadBezTo and cubicBezTo, their points,
 * rectangles with l/t/r/b keys, connection sites, and single-key wrapper objects. Each object kind
 * has a Read method and, in most cases, a Populate method. The Read method makes sure the reader
 * is on a StartObject, creates the target and steps inside. It then hands off to the Populate
 * method and checks that the reader came back at the same depth, on the matching EndObject. The
 * Populate method loops over property names, stores the keys it knows by calling another Read
 * method or ReadIntegerValue, and passes every other key to the UnknownValueHandler. The handler
 * also creates the exceptions thrown for truncated input and unexpected tokens.
 */
using System;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Reads an object whose only recognised key is "quadBezTo" into an ErrorBarHolder. The
		/// reader may arrive on the property name or on its value. Either way the value must be a
		/// StartObject; otherwise it goes to the handler and null is returned. On success the
		/// reader is left on the object's closing EndObject, so the caller's own Read moves past
		/// it.
		/// </summary>
		private static ErrorBarHolder ReadQuadBezToSegment(JsonReader reader, UnknownValueHandler handler)
		{
			// Step from a property name onto its value so that both entry positions work. The bool
			// from Read is not checked here; any token that is not an object falls to the test
			// below.
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				// Values that are not objects (scalars, arrays, null) are not parsed. The handler
				// receives the type label, the expected start marker and the reader, and the
				// caller gets null rather than an exception.
				handler.SkipUnknownValue("SjsJsonAnonymousType643", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ErrorBarHolder();
			// This is the depth of the StartObject. Json.NET gives the matching EndObject the same
			// depth, and the check after Populate relies on that.
			var depth = reader.Depth;
			// Move to the first token inside the object: a PropertyName, or EndObject for {}.
			// Running out of input at this point is reported as truncation.
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateQuadBezToSegment(reader, result, handler);
			// If Populate stopped anywhere other than the matching EndObject, for example deeper
			// inside a nested value, the depth differs and the read is rejected.
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Expects the reader on the first token inside the object and loops until EndObject,
		/// returning with the reader still on it. Only "quadBezTo" is mapped: for
		/// {"quadBezTo":{...},"extra":1} the first key becomes target.ErrorBar and "extra" is given
		/// to the handler. A repeated key overwrites the earlier value.
		/// </summary>
		private static void PopulateQuadBezToSegment(JsonReader reader, ErrorBarHolder target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						// C# string equality is ordinal and case-sensitive, so "QuadBezTo" falls
						// to the handler.
						if (propertyName == "quadBezTo")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							// An explicit JSON null clears the property without calling the nested
							// reader. That reader would otherwise pass the null to the handler and
							// return null anyway.
							if (reader.TokenType == JsonToken.Null)
								target.ErrorBar = null;
							else
							{
								// ReadQuadBezierTo leaves the reader on the nested EndObject, so
								// the loop's Read moves on to the next property or to this
								// object's EndObject.
								target.ErrorBar = ReadQuadBezierTo(reader, handler);
							}
						}
						else
							handler.SkipUnknownProperty("SjsJsonAnonymousType643", propertyName, reader);
						break;
					// Returning here, without reading further, leaves the reader on the closing
					// brace, which is what the caller's depth check expects.
					case JsonToken.EndObject:
						return;
					default:
						// A token other than a property name or the closing brace at this level,
						// such as a stray value, means the reader has lost its place, so parsing
						// stops.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Same contract as ReadQuadBezToSegment, but for an object holding a "cubicBezTo" key,
		/// producing a TrendlineHolder.
		/// </summary>
		private static TrendlineHolder ReadCubicBezToSegment(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				// A value that is not an object is handed to the handler under this wrapper's own
				// type label, and null is returned to the caller.
				handler.SkipUnknownValue("SjsJsonAnonymousType645", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new TrendlineHolder();
			// Captured before stepping inside so that it can be compared with the depth of the
			// EndObject that PopulateCubicBezToSegment stops on.
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateCubicBezToSegment(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Maps "cubicBezTo" to target.Trendline via ReadCubicBezierTo. Other keys go to the
		/// handler and null clears the property. The method returns with the reader on the closing
		/// EndObject.
		/// </summary>
		private static void PopulateCubicBezToSegment(JsonReader reader, TrendlineHolder target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						if (propertyName == "cubicBezTo")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							// A null value skips ReadCubicBezierTo so that Trendline is set to
							// null directly.
							if (reader.TokenType == JsonToken.Null)
								target.Trendline = null;
							else
							{
								target.Trendline = ReadCubicBezierTo(reader, handler);
							}
						}
						else
							handler.SkipUnknownProperty("SjsJsonAnonymousType645", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads one path object into a ChartSeriesEntry, following the same enter, populate and
		/// depth-check steps as the other Read methods. A value that is not an object yields null.
		/// </summary>
		private static ChartSeriesEntry ReadPath2d(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartSeriesEntry();
			var depth = reader.Depth;
			// An empty path {} makes the first token EndObject, so PopulatePath2d returns at once
			// and an entry with nothing set is returned.
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulatePath2d(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Dispatches each key of the path object to a target property. "w" and "h" go through
		/// ReadIntegerValue, "fill", "stroke" and "extrusionOk" are read as strings, and "close",
		/// "moveTo", "lnTo", "arcTo", "quadBezTo" and "cubicBezTo" go through their nested readers.
		/// Each command kind fills one property, so a path with two "lnTo" keys keeps only the last
		/// one read. Keys may appear in any order.
		/// </summary>
		private static void PopulatePath2d(JsonReader reader, ChartSeriesEntry target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						switch(propertyName)
						{
							// Both integer keys go through ReadIntegerValue. A null sets the
							// property to null explicitly rather than leaving it untouched.
							case "w":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Color = null;
								else
								{
									target.Color = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "h":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Background = null;
								else
								{
									target.Background = ReadIntegerValue(reader, handler);
								}
								break;
							}
							// String keys accept any scalar. Convert.ToString turns 12 into "12"
							// and true into "True", and the XmlEntityEscaper converter is then
							// applied. An object or array is handed to the handler with an empty
							// type label and the key name, and the property is left unset.
							case "fill":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Font = null;
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
									handler.SkipUnknownValue(String.Empty, propertyName, reader);
								else
								{
									target.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
								break;
							}
							// Same string handling as "fill"; the result is stored in Language.
							case "stroke":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Language = null;
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
									handler.SkipUnknownValue(String.Empty, propertyName, reader);
								else
								{
									target.Language = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
								break;
							}
							// Also read as a string, so a JSON true reaches the converter as
							// "True" rather than as a bool.
							case "extrusionOk":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Alignment = null;
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
									handler.SkipUnknownValue(String.Empty, propertyName, reader);
								else
								{
									target.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
								break;
							}
							// The reader for "close" maps no keys, so even {} produces a non-null
							// Axis. Only the presence of "close" is recorded.
							case "close":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Axis = null;
								else
								{
									target.Axis = ReadPath2dClose(reader, handler);
								}
								break;
							}
							// "moveTo" and "lnTo" each hold one point under "pt". Their readers
							// return with the reader on the nested EndObject.
							case "moveTo":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Legend = null;
								else
								{
									target.Legend = ReadMoveTo(reader, handler);
								}
								break;
							}
							case "lnTo":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Title = null;
								else
								{
									target.Title = ReadLineTo(reader, handler);
								}
								break;
							}
							// The arc object's four integer keys are read by ReadArcTo into a
							// MarkerData.
							case "arcTo":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Marker = null;
								else
								{
									target.Marker = ReadArcTo(reader, handler);
								}
								break;
							}
							// The Bézier commands are parsed exactly as in the single-key wrapper
							// methods and stored directly on this entry as ErrorBar and Trendline.
							case "quadBezTo":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.ErrorBar = null;
								else
								{
									target.ErrorBar = ReadQuadBezierTo(reader, handler);
								}
								break;
							}
							case "cubicBezTo":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Trendline = null;
								else
								{
									target.Trendline = ReadCubicBezierTo(reader, handler);
								}
								break;
							}
							default:
								// Unknown keys, including known ones with different casing, are
								// passed to the handler with the path's type label.
								handler.SkipUnknownProperty("SjsCtPath2d", propertyName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Accepts an object and returns an AxisData for it. A value that is not an object gives
		/// null instead.
		/// </summary>
		private static AxisData ReadPath2dClose(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dclose", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new AxisData();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulatePath2dClose(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// No key is recognised, so every property goes to the handler and the returned AxisData
		/// carries nothing set by this method. The loop still has to walk the properties so that
		/// the reader ends on the matching EndObject.
		/// </summary>
		private static void PopulatePath2dClose(JsonReader reader, AxisData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						handler.SkipUnknownProperty("SjsCtPath2dclose", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the command object held under "quadBezTo" into an ErrorBarData. A value that is
		/// not an object yields null.
		/// </summary>
		private static ErrorBarData ReadQuadBezierTo(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dquadBezierTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ErrorBarData();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateQuadBezierTo(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Only "pt" is read. Its value is delegated to ReadAdjustPoint2DList, which decides what
		/// shape the list may take. Null clears Points, and other keys go to the handler.
		/// </summary>
		private static void PopulateQuadBezierTo(JsonReader reader, ErrorBarData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						if (propertyName == "pt")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							if (reader.TokenType == JsonToken.Null)
								target.Points = null;
							else
							{
								target.Points = ReadAdjustPoint2DList(reader, handler);
							}
						}
						else
							handler.SkipUnknownProperty("SjsCtPath2dquadBezierTo", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads a single point object into a DataPoint2. Here it serves the "pt" of moveTo and
		/// lnTo and the "pos" of a connection site.
		/// </summary>
		private static DataPoint2 ReadAdjPoint2d(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new DataPoint2();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateAdjPoint2d(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Reads "x" into XValue and "y" into YValue through ReadIntegerValue. A missing coordinate
		/// is left unset rather than defaulted: for {"x":5} only XValue is assigned. For
		/// {"x":5,"x":7} the second assignment replaces the first.
		/// </summary>
		private static void PopulateAdjPoint2d(JsonReader reader, DataPoint2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						switch(propertyName)
						{
							case "x":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.XValue = null;
								else
								{
									target.XValue = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "y":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.YValue = null;
								else
								{
									target.YValue = ReadIntegerValue(reader, handler);
								}
								break;
							}
							default:
								handler.SkipUnknownProperty("SjsCtAdjPoint2d", propertyName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Counterpart of ReadQuadBezierTo for the object under "cubicBezTo", producing a
		/// TrendlineData with the same depth check.
		/// </summary>
		private static TrendlineData ReadCubicBezierTo(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dcubicBezierTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new TrendlineData();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateCubicBezierTo(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Same rules as PopulateQuadBezierTo: "pt" is delegated to ReadAdjustPoint2DList, null
		/// clears Points, and unknown keys go to the handler under the cubic type label.
		/// </summary>
		private static void PopulateCubicBezierTo(JsonReader reader, TrendlineData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						if (propertyName == "pt")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							if (reader.TokenType == JsonToken.Null)
								target.Points = null;
							else
							{
								target.Points = ReadAdjustPoint2DList(reader, handler);
							}
						}
						else
							handler.SkipUnknownProperty("SjsCtPath2dcubicBezierTo", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the "moveTo" command object into a LegendData. A value that is not an object
		/// yields null.
		/// </summary>
		private static LegendData ReadMoveTo(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dmoveTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new LegendData();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateMoveTo(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// A single point under "pt" becomes target.Anchor through ReadAdjPoint2d. Unlike the
		/// Bézier readers, this takes one point object, not a list.
		/// </summary>
		private static void PopulateMoveTo(JsonReader reader, LegendData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						if (propertyName == "pt")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							if (reader.TokenType == JsonToken.Null)
								target.Anchor = null;
							else
							{
								target.Anchor = ReadAdjPoint2d(reader, handler);
							}
						}
						else
							handler.SkipUnknownProperty("SjsCtPath2dmoveTo", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the object under the path's "lnTo" key into a TitleData, with the same structure
		/// as ReadMoveTo.
		/// </summary>
		private static TitleData ReadLineTo(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2dlineTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new TitleData();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateLineTo(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Same shape as PopulateMoveTo: one point under "pt" goes into Anchor, and every other key
		/// goes to the handler.
		/// </summary>
		private static void PopulateLineTo(JsonReader reader, TitleData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						if (propertyName == "pt")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							if (reader.TokenType == JsonToken.Null)
								target.Anchor = null;
							else
							{
								target.Anchor = ReadAdjPoint2d(reader, handler);
							}
						}
						else
							handler.SkipUnknownProperty("SjsCtPath2dlineTo", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the "arcTo" command object into a MarkerData. A value that is not an object yields
		/// null.
		/// </summary>
		private static MarkerData ReadArcTo(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPath2darcTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new MarkerData();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateArcTo(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Maps four integer keys, "wR", "hR", "stAng" and "swAng", onto Symbol, Size, FillColor
		/// and BorderColor in that order. Each key is independent: an arc object with only "stAng"
		/// sets just FillColor, and a null for any key clears only that property.
		/// </summary>
		private static void PopulateArcTo(JsonReader reader, MarkerData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						switch(propertyName)
						{
							case "wR":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Symbol = null;
								else
								{
									target.Symbol = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "hR":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Size = null;
								else
								{
									target.Size = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "stAng":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.FillColor = null;
								else
								{
									target.FillColor = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "swAng":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.BorderColor = null;
								else
								{
									target.BorderColor = ReadIntegerValue(reader, handler);
								}
								break;
							}
							default:
								handler.SkipUnknownProperty("SjsCtPath2darcTo", propertyName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads an object with keys l, t, r and b into a LabelData. A value that is not an object
		/// yields null.
		/// </summary>
		private static LabelData ReadGeomRect(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGeomRect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new LabelData();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateGeomRect(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Each of "l", "t", "r" and "b" is read through ReadIntegerValue into Font, Background,
		/// Border and Padding respectively. Other keys go to the handler.
		/// </summary>
		private static void PopulateGeomRect(JsonReader reader, LabelData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						switch(propertyName)
						{
							case "l":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Font = null;
								else
								{
									target.Font = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "t":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Background = null;
								else
								{
									target.Background = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "r":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Border = null;
								else
								{
									target.Border = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "b":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Padding = null;
								else
								{
									target.Padding = ReadIntegerValue(reader, handler);
								}
								break;
							}
							default:
								handler.SkipUnknownProperty("SjsCtGeomRect", propertyName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads an object whose "cxn" key holds the site collection, producing a DataLabelList.
		/// </summary>
		private static DataLabelList ReadConnectionSiteList(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtConnectionSiteList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new DataLabelList();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateConnectionSiteList(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// The "cxn" value is delegated to ReadConnectionSiteList2, which decides what shape it
		/// accepts. Null clears Labels.
		/// </summary>
		private static void PopulateConnectionSiteList(JsonReader reader, DataLabelList target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						if (propertyName == "cxn")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							if (reader.TokenType == JsonToken.Null)
								target.Labels = null;
							else
							{
								target.Labels = ReadConnectionSiteList2(reader, handler);
							}
						}
						else
							handler.SkipUnknownProperty("SjsCtConnectionSiteList", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads one site object into a DataLabel, using the same enter, populate and depth-check
		/// steps.
		/// </summary>
		private static DataLabel ReadConnectionSite(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new DataLabel();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateConnectionSite(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// "ang" goes through ReadIntegerValue into Text, and "pos" goes through ReadAdjPoint2d
		/// into Point. A site therefore looks like {"ang":n,"pos":{"x":..,"y":..}}, and either part
		/// may be missing.
		/// </summary>
		private static void PopulateConnectionSite(JsonReader reader, DataLabel target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						switch(propertyName)
						{
							case "ang":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Text = null;
								else
								{
									target.Text = ReadIntegerValue(reader, handler);
								}
								break;
							}
							case "pos":
							{
								if (!reader.Read())
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								if (reader.TokenType == JsonToken.Null)
									target.Point = null;
								else
								{
									target.Point = ReadAdjPoint2d(reader, handler);
								}
								break;
							}
							default:
								handler.SkipUnknownProperty("SjsCtConnectionSite", propertyName, reader);
								break;
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads a wrapper object whose "ahXY" key is parsed by ReadXyAdjustHandle, returning a
		/// ShadowHolder2.
		/// </summary>
		private static ShadowHolder2 ReadAdjustHandleXY(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType677", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ShadowHolder2();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			PopulateAdjustHandleXY(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Only "ahXY" is mapped, into Shadow. Null clears it, and other keys go to the handler.
		/// </summary>
		private static void PopulateAdjustHandleXY(JsonReader reader, ShadowHolder2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var propertyName = (string)reader.Value;
						if (propertyName == "ahXY")
						{
							if (!reader.Read())
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							if (reader.TokenType == JsonToken.Null)
								target.Shadow = null;
							else
							{
								target.Shadow = ReadXyAdjustHandle(reader, handler);
							}
						}
						else
							handler.SkipUnknownProperty("SjsJsonAnonymousType677", propertyName, reader);
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Builds a GlowHolder from an object but fills it through ReadShapeAdjustments rather than
		/// a Populate method. The depth check therefore relies on ReadShapeAdjustments also
		/// starting on the first inner token and returning on the matching EndObject.
		/// </summary>
		private static GlowHolder ReadShapeGuideEntry(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.PropertyName)
				reader.Read();
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType679", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new GlowHolder();
			var depth = reader.Depth;
			if (!reader.Read())
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			// The reader is already past the StartObject at this point, which is the position the
			// Populate methods expect.
			ReadShapeAdjustments(reader, result, handler);
			if (reader.Depth != depth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
	}
}
