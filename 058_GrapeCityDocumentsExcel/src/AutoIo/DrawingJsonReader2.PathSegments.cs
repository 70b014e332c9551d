/*
 * Turns JSON that describes two-dimensional drawing paths into drawing model objects, reading
 * straight from a forward-only Json.NET JsonReader. It covers path segments, adjust points, arc
 * parameters, a geometry rectangle and a connection-site list. Each Read method here is paired
 * with a Populate method. Read checks that the reader sits on a StartObject, creates the target,
 * records the reader depth, steps inside, calls Populate, and then requires the depth to be back
 * where it started. Populate walks property tokens until EndObject, maps each known key to a
 * property and hands any other key to the UnknownValueHandler. Data descends from ReadPath2d
 * through the segment readers down to ReadAdjPoint2d, and callers must place the reader on the
 * object's first token, or on one comment just before it.
 */
using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class DrawingJsonReader2
	{
		/// <summary>
		/// Fills an already created LegendHolder from the properties of the current object,
		/// starting on the first token after its StartObject. Only the key moveTo is understood,
		/// and it is read with ReadMoveToPoint, the same reader PopulatePath2d uses for its own
		/// moveTo key. The loop returns while the reader sits on the object's EndObject, so a
		/// caller can compare depths afterwards.
		/// </summary>
		private static void PopulateMoveToSegment(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LegendHolder drawingPath2dTo, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						// The cast relies on a PropertyName token carrying its name as a string in
						// Value, which is how Json.NET reports property tokens.
						string tempVariable = (string)reader.Value;
						if (tempVariable == "moveTo")
						{
							// Moves from the property name onto its value. A false return means
							// the input ended between a name and its value, so loading stops with
							// an exception.
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							// An explicit JSON null clears the property here. If null were passed
							// to ReadMoveToPoint instead, that reader would not see a StartObject
							// and would route the token through SkipUnknownValue.
							if (reader.TokenType == JsonToken.Null)
							{
								drawingPath2dTo.Legend = null;
							}
							else
							{
								// ReadMoveToPoint leaves the reader on the nested object's closing
								// brace. The Read in the do-while condition then advances to the
								// next property of this object.
								drawingPath2dTo.Legend = ReadMoveToPoint(reader, existing);
							}
						}
						else
						{
							// Any other key is given to the handler together with this object's
							// label and the property name, rather than raising an error here. A
							// repeated moveTo key simply overwrites the value assigned earlier.
							existing.SkipUnknownProperty("SjsJsonAnonymousType637", tempVariable, reader);
						}

						break;

					// EndObject is the only normal exit. Returning on it, without another Read, is
					// what lets the calling Read method find the depth unchanged.
					case JsonToken.EndObject:
						return;

					// Anything other than a property name or EndObject is rejected with an
					// exception. This includes a comment token placed between two properties.
					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads one lnTo wrapper object into a new TitleHolder, or returns null when the current
		/// value is not an object. After PopulateLineToSegment returns, the reader rests on the
		/// closing brace, which Json.NET reports at the same depth as the opening brace.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.TitleHolder ReadLineToSegment(JsonReader reader, UnknownValueHandler existing)
		{
			// Only one comment is stepped over, and the result of this Read is not checked. A
			// second comment in a row fails the StartObject test below, so the value is treated as
			// unknown.
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			// Numbers, strings, booleans and arrays are all given to SkipUnknownValue with the
			// start-object marker and produce null. Callers therefore get null even when the JSON
			// value itself was not null.
			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsJsonAnonymousType639", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.TitleHolder drawingPath2dlnTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.TitleHolder();
			// This is the depth of the StartObject token. Example for {"pt":{"x":1}} read at the
			// root: the outer brace is depth 0, "pt" is depth 1, the inner brace is depth 1, "x"
			// is depth 2 and the inner closing brace is depth 1 again. A nested read that starts
			// on the inner brace records 1 and expects 1 when it ends.
			int tempVariable2 = reader.Depth;
			// Steps past StartObject so that Populate begins on the first property name, or
			// directly on EndObject when the object is empty.
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateLineToSegment(reader, drawingPath2dlnTo, existing);
			// A mismatch means Populate left the reader somewhere other than the matching closing
			// brace. Loading then fails instead of returning a partly read object.
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2dlnTo;
		}

		/// <summary>
		/// Runs the same loop as PopulateMoveToSegment, but its single known key is lnTo. That
		/// object is read by ReadLineToPoint into Title, and every other key goes to the handler
		/// under this object's label.
		/// </summary>
		private static void PopulateLineToSegment(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TitleHolder lnToSegment, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "lnTo")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							// A null lnTo value assigns null to Title explicitly. An absent lnTo
							// key never touches Title at all.
							if (reader.TokenType == JsonToken.Null)
							{
								lnToSegment.Title = null;
							}
							else
							{
								lnToSegment.Title = ReadLineToPoint(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsJsonAnonymousType639", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads an arcTo wrapper object into a new MarkerHolder. It uses the same comment skip,
		/// null-on-non-object rule and depth check as ReadLineToSegment.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerHolder ReadArcToSegment(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsJsonAnonymousType641", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerHolder drawingPath2darcTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerHolder();
			// The recorded depth is compared again after PopulateArcToSegment. Because of this,
			// any change that makes the Populate loop read past its EndObject will surface as an
			// exception here.
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateArcToSegment(reader, drawingPath2darcTo, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2darcTo;
		}

		/// <summary>
		/// Accepts only the arcTo key and stores the MarkerData built by ReadArcToParameters in
		/// Marker. PopulatePath2d stores the same kind of data in its own Marker property.
		/// </summary>
		private static void PopulateArcToSegment(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerHolder arcToSegment, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "arcTo")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								arcToSegment.Marker = null;
							}
							else
							{
								// The reader is on the value's first token here.
								// ReadArcToParameters itself decides between building an object
								// and skipping an unexpected scalar or array.
								arcToSegment.Marker = ReadArcToParameters(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsJsonAnonymousType641", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reader for the quadBezTo wrapper; it yields an ErrorBarHolder. On success the reader
		/// ends on the wrapper's closing brace, and on a non-object value the result is null.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarHolder ReadQuadBezToSegment(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsJsonAnonymousType643", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarHolder drawingPath2dquadBezTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarHolder();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateQuadBezToSegment(reader, drawingPath2dquadBezTo, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2dquadBezTo;
		}

		/// <summary>
		/// Only quadBezTo is recognised, and its object becomes ErrorBar through
		/// ReadQuadBezierPoint. PopulatePath2d calls that same reader for the same key.
		/// </summary>
		private static void PopulateQuadBezToSegment(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarHolder quadBezToSegment, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "quadBezTo")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								quadBezToSegment.ErrorBar = null;
							}
							else
							{
								quadBezToSegment.ErrorBar = ReadQuadBezierPoint(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsJsonAnonymousType643", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reader for the cubicBezTo wrapper; it yields a TrendlineHolder through
		/// PopulateCubicBezToSegment. It follows the guard and depth-check sequence shared by every
		/// Read method here.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineHolder ReadCubicBezToSegment(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsJsonAnonymousType645", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineHolder drawingPath2dcubicBezTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineHolder();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateCubicBezToSegment(reader, drawingPath2dcubicBezTo, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2dcubicBezTo;
		}

		/// <summary>
		/// Only cubicBezTo is recognised, and its body goes through ReadCubicBezierPoint into
		/// Trendline. A duplicate key replaces the earlier result.
		/// </summary>
		private static void PopulateCubicBezToSegment(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineHolder cubicBezToSegment, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "cubicBezTo")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								cubicBezToSegment.Trendline = null;
							}
							else
							{
								cubicBezToSegment.Trendline = ReadCubicBezierPoint(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsJsonAnonymousType645", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Entry point for one path object. It creates a ChartSeriesEntry, fills it through
		/// PopulatePath2d and returns null for any value that is not an object. It has the same
		/// precondition as the other readers: the reader must sit on the value's first token.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry ReadPath2d(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtPath2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry drawingPath2d = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulatePath2d(reader, drawingPath2d, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2d;
		}

		/// <summary>
		/// Maps the path's keys onto ChartSeriesEntry. w and h become Color and Background through
		/// ReadIntegerValue, while fill, stroke and extrusionOk become Font, Language and Alignment
		/// as strings. close becomes Axis, and each segment key fills the same property its
		/// single-key wrapper uses. Each segment kind occupies one property, so a second lnTo in
		/// the same object replaces the first. Example:
		/// {"w":100,"h":50,"moveTo":{"pt":{"x":0,"y":0}},"close":{}} sets Color and Background from
		/// 100 and 50, sets Legend to a LegendData whose Anchor holds the point, and sets Axis to
		/// an AxisData.
		/// </summary>
		private static void PopulatePath2d(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry drawingPath2d, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						// The switch compares names exactly, so a key that differs only in letter
						// case falls through to the default branch.
						switch (tempVariable)
						{
							case "w":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Color = null;
								}
								else
								{
									// Numbers go to ReadIntegerValue with the reader already on
									// the value token, and the result is stored as returned.
									drawingPath2d.Color = ReadIntegerValue(reader, existing);
								}

								break;

							case "h":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Background = null;
								}
								else
								{
									drawingPath2d.Background = ReadIntegerValue(reader, existing);
								}

								break;

							case "fill":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Font = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									existing.SkipUnknownValue(string.Empty, tempVariable, reader);
								}
								else
								{
									// Any scalar value (string, number or boolean) is first turned
									// into text with Convert.ToString and then passed through the
									// converter parameterised with XmlEntityEscaper. For example,
									// stroke: 3 is handed over as "3", and a boolean false as
									// "False".
									drawingPath2d.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
								}

								break;

							case "stroke":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Language = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									existing.SkipUnknownValue(string.Empty, tempVariable, reader);
								}
								else
								{
									drawingPath2d.Language = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
								}

								break;

							case "extrusionOk":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Alignment = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									existing.SkipUnknownValue(string.Empty, tempVariable, reader);
								}
								else
								{
									// The extrusionOk value is kept as text like fill and stroke,
									// so extrusionOk: true is stored through the converter
									// starting from "True" rather than as a boolean.
									drawingPath2d.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
								}

								break;

							case "close":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Axis = null;
								}
								else
								{
									// Axis ends up null when close is absent or JSON null.
									// Otherwise it is the AxisData from ReadPathClose2, on which
									// this code sets no properties.
									drawingPath2d.Axis = ReadPathClose2(reader, existing);
								}

								break;

							case "moveTo":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Legend = null;
								}
								else
								{
									// moveTo here is read directly as the point body. The
									// LegendHolder path in PopulateMoveToSegment reads the same
									// body one wrapper level deeper.
									drawingPath2d.Legend = ReadMoveToPoint(reader, existing);
								}

								break;

							case "lnTo":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Title = null;
								}
								else
								{
									drawingPath2d.Title = ReadLineToPoint(reader, existing);
								}

								break;

							case "arcTo":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Marker = null;
								}
								else
								{
									drawingPath2d.Marker = ReadArcToParameters(reader, existing);
								}

								break;

							case "quadBezTo":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.ErrorBar = null;
								}
								else
								{
									drawingPath2d.ErrorBar = ReadQuadBezierPoint(reader, existing);
								}

								break;

							case "cubicBezTo":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2d.Trendline = null;
								}
								else
								{
									// cubicBezTo and quadBezTo bodies both hold a pt collection,
									// but they are kept in separate properties, Trendline and
									// ErrorBar.
									drawingPath2d.Trendline = ReadCubicBezierPoint(reader, existing);
								}

								break;

							default:
								// Keys outside the list above go to the handler under the path
								// label, and the loop then continues with the following token.
								existing.SkipUnknownProperty("SjsCtPath2d", tempVariable, reader);
								break;
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the close marker object into a new AxisData. The object still goes through the
		/// depth-checked pattern, so its closing brace is consumed in step with the rest of the
		/// path.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.AxisData ReadPathClose2(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtPath2dclose", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.AxisData drawingPath2dclose = new GrapeCity.Documents.Excel.AutoIo.Drawing.AxisData();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulatePathClose(reader, drawingPath2dclose, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2dclose;
		}

		/// <summary>
		/// No key is recognised here, so each property name is passed to SkipUnknownProperty. An
		/// empty object {} is the only case that reaches EndObject without calling the handler.
		/// </summary>
		private static void PopulatePathClose(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.AxisData drawingPath2dclose, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						existing.SkipUnknownProperty("SjsCtPath2dclose", tempVariable, reader);
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the quadBezTo body into ErrorBarData. Unlike the wrapper readers, this body holds
		/// a pt collection rather than a single segment object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarData ReadQuadBezierPoint(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtPath2dquadBezierTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarData drawingPath2dquadBezTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarData();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateQuadBezierPoint(reader, drawingPath2dquadBezTo, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2dquadBezTo;
		}

		/// <summary>
		/// The pt value is passed whole to ReadAdjustPoints and stored in Points. The cubic body is
		/// parsed the same way and differs only in the label given to the handler.
		/// </summary>
		private static void PopulateQuadBezierPoint(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarData quadBezierTo, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "pt")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								quadBezierTo.Points = null;
							}
							else
							{
								quadBezierTo.Points = ReadAdjustPoints(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsCtPath2dquadBezierTo", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads a single point object into a DataPoint2. It serves the pt key of both moveTo and
		/// lineTo bodies.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2 ReadAdjPoint2d(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2 drawingAdjPoint2d = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateAdjPoint2d(reader, drawingAdjPoint2d, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingAdjPoint2d;
		}

		/// <summary>
		/// x and y go to XValue and YValue through ReadIntegerValue. A missing key leaves that
		/// property unassigned, while "x":null assigns null explicitly. Example: {"x":10} sets
		/// XValue from 10 and never touches YValue.
		/// </summary>
		private static void PopulateAdjPoint2d(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2 drawingAdjPoint2d, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						switch (tempVariable)
						{
							case "x":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingAdjPoint2d.XValue = null;
								}
								else
								{
									drawingAdjPoint2d.XValue = ReadIntegerValue(reader, existing);
								}

								break;

							case "y":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingAdjPoint2d.YValue = null;
								}
								else
								{
									drawingAdjPoint2d.YValue = ReadIntegerValue(reader, existing);
								}

								break;

							default:
								existing.SkipUnknownProperty("SjsCtAdjPoint2d", tempVariable, reader);
								break;
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the cubicBezTo body into TrendlineData, with the same null result for a non-object
		/// value as every other Read method here.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineData ReadCubicBezierPoint(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtPath2dcubicBezierTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineData drawingPath2dcubicBezierTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineData();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateCubicBezierPoint(reader, drawingPath2dcubicBezierTo, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2dcubicBezierTo;
		}

		/// <summary>
		/// Same shape as PopulateQuadBezierPoint: the pt collection goes through ReadAdjustPoints
		/// into Points, and other keys are reported under the cubic body's label.
		/// </summary>
		private static void PopulateCubicBezierPoint(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineData cubicBezierTo, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "pt")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								cubicBezierTo.Points = null;
							}
							else
							{
								cubicBezierTo.Points = ReadAdjustPoints(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsCtPath2dcubicBezierTo", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads a moveTo body into LegendData. PopulatePath2d and PopulateMoveToSegment both reach
		/// this method.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.LegendData ReadMoveToPoint(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtPath2dmoveTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.LegendData drawingPath2dmoveTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.LegendData();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateMoveToPoint(reader, drawingPath2dmoveTo, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2dmoveTo;
		}

		/// <summary>
		/// Here pt is a single point, read by ReadAdjPoint2d into Anchor. The bezier bodies instead
		/// read pt as a collection through ReadAdjustPoints.
		/// </summary>
		private static void PopulateMoveToPoint(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LegendData moveTo, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "pt")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								moveTo.Anchor = null;
							}
							else
							{
								moveTo.Anchor = ReadAdjPoint2d(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsCtPath2dmoveTo", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads an lnTo body into TitleData. It is reached from both PopulatePath2d and
		/// PopulateLineToSegment.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.TitleData ReadLineToPoint(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtPath2dlineTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.TitleData drawingPath2dlineTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.TitleData();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateLineToPoint(reader, drawingPath2dlineTo, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2dlineTo;
		}

		/// <summary>
		/// Mirrors PopulateMoveToPoint: one pt point goes into Anchor, and other keys are reported
		/// under the line body's label.
		/// </summary>
		private static void PopulateLineToPoint(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TitleData lineTo, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "pt")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								lineTo.Anchor = null;
							}
							else
							{
								lineTo.Anchor = ReadAdjPoint2d(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsCtPath2dlineTo", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the arc parameter object into MarkerData. Both arcTo paths, direct and wrapped,
		/// end up here.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerData ReadArcToParameters(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtPath2darcTo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerData drawingPath2darcTo = new GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerData();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateArcToParameters(reader, drawingPath2darcTo, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingPath2darcTo;
		}

		/// <summary>
		/// wR, hR, stAng and swAng are each read as numbers with ReadIntegerValue and stored in
		/// Symbol, Size, FillColor and BorderColor respectively. The four are independent, so any
		/// subset may appear, in any order.
		/// </summary>
		private static void PopulateArcToParameters(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerData drawingPath2darcTo, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						switch (tempVariable)
						{
							case "wR":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2darcTo.Symbol = null;
								}
								else
								{
									drawingPath2darcTo.Symbol = ReadIntegerValue(reader, existing);
								}

								break;

							case "hR":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2darcTo.Size = null;
								}
								else
								{
									drawingPath2darcTo.Size = ReadIntegerValue(reader, existing);
								}

								break;

							case "stAng":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2darcTo.FillColor = null;
								}
								else
								{
									drawingPath2darcTo.FillColor = ReadIntegerValue(reader, existing);
								}

								break;

							// No range check is applied to the angles or radii here; whatever
							// ReadIntegerValue returns is stored.
							case "swAng":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingPath2darcTo.BorderColor = null;
								}
								else
								{
									drawingPath2darcTo.BorderColor = ReadIntegerValue(reader, existing);
								}

								break;

							default:
								existing.SkipUnknownProperty("SjsCtPath2darcTo", tempVariable, reader);
								break;
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads a geometry rectangle object into LabelData, following the same guard and depth
		/// check as the other readers.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.LabelData ReadGeomRect(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtGeomRect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.LabelData drawingGeomRect = new GrapeCity.Documents.Excel.AutoIo.Drawing.LabelData();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateGeomRect(reader, drawingGeomRect, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingGeomRect;
		}

		/// <summary>
		/// The four edges l, t, r and b are stored in Font, Background, Border and Padding. Nothing
		/// here compares one edge with another, so values are kept exactly as ReadIntegerValue
		/// returns them.
		/// </summary>
		private static void PopulateGeomRect(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LabelData drawingGeomRect, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						switch (tempVariable)
						{
							case "l":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingGeomRect.Font = null;
								}
								else
								{
									drawingGeomRect.Font = ReadIntegerValue(reader, existing);
								}

								break;

							case "t":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingGeomRect.Background = null;
								}
								else
								{
									drawingGeomRect.Background = ReadIntegerValue(reader, existing);
								}

								break;

							case "r":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingGeomRect.Border = null;
								}
								else
								{
									drawingGeomRect.Border = ReadIntegerValue(reader, existing);
								}

								break;

							case "b":
								if (!reader.Read())
								{
									throw existing.CreateException("Error reading from JsonReader. File was truncated.");
								}

								if (reader.TokenType == JsonToken.Null)
								{
									drawingGeomRect.Padding = null;
								}
								else
								{
									drawingGeomRect.Padding = ReadIntegerValue(reader, existing);
								}

								break;

							default:
								existing.SkipUnknownProperty("SjsCtGeomRect", tempVariable, reader);
								break;
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads a connection-site list object into a new DataLabelList, returning null when the
		/// current value is not an object.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelList ReadConnectionSiteList(JsonReader reader, UnknownValueHandler existing)
		{
			if (reader.TokenType == JsonToken.Comment)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				existing.SkipUnknownValue("SjsCtConnectionSiteList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelList drawingConnectionSiteList = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelList();
			int tempVariable2 = reader.Depth;
			if (!reader.Read())
			{
				throw existing.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateConnectionSiteList(reader, drawingConnectionSiteList, existing);
			if (reader.Depth != tempVariable2)
			{
				throw existing.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return drawingConnectionSiteList;
		}

		/// <summary>
		/// Only cxn is read: its value goes to ReadConnectionSites and the result to Labels. A null
		/// cxn sets Labels to null, and a repeated cxn replaces the earlier result.
		/// </summary>
		private static void PopulateConnectionSiteList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelList drawingConnectionSiteList, UnknownValueHandler existing)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string tempVariable = (string)reader.Value;
						if (tempVariable == "cxn")
						{
							if (!reader.Read())
							{
								throw existing.CreateException("Error reading from JsonReader. File was truncated.");
							}

							if (reader.TokenType == JsonToken.Null)
							{
								drawingConnectionSiteList.Labels = null;
							}
							else
							{
								// ReadConnectionSites receives the reader on the first token of
								// the cxn value. The do-while Read afterwards moves on to this
								// object's next property or its EndObject.
								drawingConnectionSiteList.Labels = ReadConnectionSites(reader, existing);
							}
						}
						else
						{
							existing.SkipUnknownProperty("SjsCtConnectionSiteList", tempVariable, reader);
						}

						break;

					case JsonToken.EndObject:
						return;

					default:
						throw existing.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
	}
}
