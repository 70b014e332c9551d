using System;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Fills the axis position holder from an object of the form {"val": ...}. On return the
		/// reader sits on the closing EndObject.
		/// </summary>
		private static void PopulateAxisPosition(JsonReader reader, ChartSeriesNameHolder b, UnknownValueHandler handler)
		{
			// This is a do-while, so the current token is examined before any Read. The caller
			// must already have moved the reader past StartObject.
			do
			{
				// Only property names and the closing EndObject are valid here. Any other token
				// means the reader has lost its place in the object.
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						// If "val" appears twice, the later value overwrites the earlier one.
						if (str == "val")
						{
							// The property name must be followed by a value token. End of input at
							// this point means the document was cut off.
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// An explicit JSON null clears the field rather than leaving an
							// earlier value in place.
							if (reader.TokenType == JsonToken.Null)
							{
								b.Name = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtAxPos", str, reader);
							}
							else
							{
								// Numbers and booleans are accepted too and stored as their string
								// form, then passed through the XML entity escaper. For example, 5
								// becomes "5".
								b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							// Properties other than "val" are skipped with their values, so the
							// loop continues on the token after them.
							handler.SkipUnknownProperty("SjsCtAxPos", str, reader);
						}
						break;

					// The reader is left on this EndObject, and the caller's depth check relies on
					// that.
					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartAxisLabel ReadTickMark(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has not been advanced yet reports None, so it is moved once onto the
			// first token before the object check. The same step opens every Read method in this
			// file.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// Anything other than an object is handed to the handler to skip, and null is
			// returned. The caller cannot tell a skipped value from an explicit JSON null.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtTickMark", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartAxisLabel();
			// This is the depth of the StartObject token. After the Populate call the reader must
			// rest on the matching EndObject, which reports the same depth.
			int depth = reader.Depth;
			// This steps past StartObject so the Populate loop begins on the first property name.
			// For an empty object it begins on EndObject and returns at once, leaving every field
			// at its default.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateTickMark(reader, result, handler);
			// A nested value that was not fully consumed would leave the reader deeper than the
			// opening object. That is reported as an error rather than letting later properties be
			// read into the wrong parent.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the tick mark setting from a single "val" property, using the same rules as the
		/// axis position reader above.
		/// </summary>
		private static void PopulateTickMark(JsonReader reader, ChartAxisLabel b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Text = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtTickMark", str, reader);
							}
							else
							{
								b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtTickMark", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartFormatCodeHolder ReadTickLabelPosition(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtTickLblPos", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartFormatCodeHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateTickLabelPosition(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the tick label position from "val". A non-null scalar is stored as an escaped
		/// string.
		/// </summary>
		private static void PopulateTickLabelPosition(JsonReader reader, ChartFormatCodeHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Code = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtTickLblPos", str, reader);
							}
							else
							{
								b.Code = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtTickLblPos", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartPlotAreaName ReadCrosses(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtCrosses", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartPlotAreaName();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateCrosses(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the crossing setting from "val". Object or array values are skipped and leave Name
		/// unchanged.
		/// </summary>
		private static void PopulateCrosses(JsonReader reader, ChartPlotAreaName b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Name = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtCrosses", str, reader);
							}
							else
							{
								b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtCrosses", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartDisplayText ReadCrossBetween(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtCrossBetween", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartDisplayText();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateCrossBetween(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the cross-between setting from "val" with the same string rules.
		/// </summary>
		private static void PopulateCrossBetween(JsonReader reader, ChartDisplayText b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Text = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtCrossBetween", str, reader);
							}
							else
							{
								b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtCrossBetween", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartGradientHolder ReadAxisUnit(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAxisUnit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartGradientHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateAxisUnit(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Unlike the string readers, a non-null "val" here is never checked for object or array.
		/// All non-null tokens go to ReadNumberValue, which decides how they are handled.
		/// </summary>
		private static void PopulateAxisUnit(JsonReader reader, ChartGradientHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Gradient = null;
							}
							else
							{
								// The reader is on the value token, not past it, when
								// ReadNumberValue is called.
								b.Gradient = ReadNumberValue(reader, handler);
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtAxisUnit", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartMarkerGroup ReadDispUnitsPart1(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDispUnitsPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartMarkerGroup();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateDispUnitsPart1(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Holds only the label and extension parts of a display-units object. Unit keys such as
		/// "custUnit" are skipped here as unknown.
		/// </summary>
		private static void PopulateDispUnitsPart1(JsonReader reader, ChartMarkerGroup b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						// Each known key advances to its value and reads it. A null value clears
						// the matching field.
						switch (str)
						{
							case "dispUnitsLbl":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.Marker = null;
								}
								else
								{
									b.Marker = ReadDispUnitsLabel(reader, handler);
								}
								break;

							case "extLst":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.Legend = null;
								}
								else
								{
									b.Legend = ReadExtensionEntryList(reader, handler);
								}
								break;

							default:
								handler.SkipUnknownProperty("SjsCtDispUnitsPart1", str, reader);
								// In a do-while, continue jumps to the loop condition, so the
								// reader advances exactly as it would after break.
								continue;
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartColorHolder ReadDispUnitsPart2(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDispUnitsPart2", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartColorHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateDispUnitsPart2(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Holds only the custom unit part of a display-units object. Any other key, including
		/// "builtInUnit", is skipped.
		/// </summary>
		private static void PopulateDispUnitsPart2(JsonReader reader, ChartColorHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "custUnit")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Color = null;
							}
							else
							{
								// The value token is passed to ReadDoubleValue as it stands, so a
								// non-numeric scalar is handled there.
								b.Color = ReadDoubleValue(reader, handler);
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtDispUnitsPart2", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartFontHolder ReadBuiltInUnit(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsBuiltInUnit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartFontHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateBuiltInUnit(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Wraps a single "builtInUnit" property whose value is itself an object read by
		/// ReadBuiltInUnitValue.
		/// </summary>
		private static void PopulateBuiltInUnit(JsonReader reader, ChartFontHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "builtInUnit")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.FontName = null;
							}
							else
							{
								b.FontName = ReadBuiltInUnitValue(reader, handler);
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsBuiltInUnit", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartMarkerOptions ReadDispUnits(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDispUnits", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartMarkerOptions();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateDispUnits(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads the full display-units object. It accepts the keys of both partial readers plus
		/// "builtInUnit" and fills the same field names those readers use.
		/// </summary>
		private static void PopulateDispUnits(JsonReader reader, ChartMarkerOptions b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						switch (str)
						{
							case "dispUnitsLbl":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.Marker = null;
								}
								else
								{
									b.Marker = ReadDispUnitsLabel(reader, handler);
								}
								break;

							case "extLst":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.Legend = null;
								}
								else
								{
									b.Legend = ReadExtensionEntryList(reader, handler);
								}
								break;

							// "custUnit" and "builtInUnit" are stored in separate fields. If both
							// are present, both are kept and no choice is made between them here.
							case "custUnit":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.Color = null;
								}
								else
								{
									b.Color = ReadDoubleValue(reader, handler);
								}
								break;

							case "builtInUnit":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.FontName = null;
								}
								else
								{
									b.FontName = ReadBuiltInUnitValue(reader, handler);
								}
								break;

							default:
								handler.SkipUnknownProperty("SjsCtDispUnits", str, reader);
								// Advances through the loop condition the same way break does.
								continue;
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
		/// The built-in unit arrives as a nested object carrying its own "val", not as a bare
		/// string.
		/// </summary>
		private static ChartFontNameHolder ReadBuiltInUnitValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtBuiltInUnit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartFontNameHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateBuiltInUnitValue(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Only "val" is read. A scalar value is stored as an escaped string.
		/// </summary>
		private static void PopulateBuiltInUnitValue(JsonReader reader, ChartFontNameHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Name = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtBuiltInUnit", str, reader);
							}
							else
							{
								b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtBuiltInUnit", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartMarkerDetails ReadDispUnitsLabel(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDispUnitsLbl", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartMarkerDetails();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateDispUnitsLabel(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads the display-units label. Each known key is delegated to its own reader, and
		/// unknown keys are skipped.
		/// </summary>
		private static void PopulateDispUnitsLabel(JsonReader reader, ChartMarkerDetails b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						switch (str)
						{
							case "layout":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.DataTable = null;
								}
								else
								{
									// The value token, which should be an object, is passed on. A
									// non-object value is skipped by that reader, and the field
									// becomes null.
									b.DataTable = ReadPlotLayout(reader, handler);
								}
								break;

							case "tx":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.TextFormat = null;
								}
								else
								{
									// "tx" and "txPr" are read by different text-body readers and
									// stored in separate fields.
									b.TextFormat = ReadTextBody(reader, handler);
								}
								break;

							case "spPr":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.TextStyle = null;
								}
								else
								{
									b.TextStyle = ReadShapeProperties(reader, handler);
								}
								break;

							case "txPr":
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									b.Hyperlink = null;
								}
								else
								{
									b.Hyperlink = ReadTextBody2(reader, handler);
								}
								break;

							default:
								handler.SkipUnknownProperty("SjsCtDispUnitsLbl", str, reader);
								// Continue reaches the loop condition, so the reader advances past
								// the skipped value.
								continue;
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartTitleTextHolder ReadLabelAlignment(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtLblAlgn", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartTitleTextHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateLabelAlignment(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills label alignment from "val" using the shared string rules.
		/// </summary>
		private static void PopulateLabelAlignment(JsonReader reader, ChartTitleTextHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Text = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtLblAlgn", str, reader);
							}
							else
							{
								b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtLblAlgn", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartOutlineHolder ReadLabelOffset(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtLblOffset", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartOutlineHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateLabelOffset(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Label offset "val" is passed to ReadIntegerValue without an object or array check. That
		/// reader handles any type mismatch.
		/// </summary>
		private static void PopulateLabelOffset(JsonReader reader, ChartOutlineHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Outline = null;
							}
							else
							{
								b.Outline = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtLblOffset", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartShadowHolder ReadSkip(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSkip", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartShadowHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSkip(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// The skip interval "val" is read as an integer, the same way as the label offset.
		/// </summary>
		private static void PopulateSkip(JsonReader reader, ChartShadowHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Shadow = null;
							}
							else
							{
								b.Shadow = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtSkip", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		private static ChartSubtitleHolder ReadTimeUnit(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtTimeUnit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			var result = new ChartSubtitleHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateTimeUnit(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the time unit from "val". A non-null scalar is stored as an escaped string, and an
		/// object or array leaves Text unchanged.
		/// </summary>
		private static void PopulateTimeUnit(JsonReader reader, ChartSubtitleHolder b, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)reader.Value;
						if (str == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								b.Text = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtTimeUnit", str, reader);
							}
							else
							{
								b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtTimeUnit", str, reader);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
	}
}
