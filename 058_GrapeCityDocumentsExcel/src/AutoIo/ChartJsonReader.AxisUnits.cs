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
		private static void PopulateAxisPosition(JsonReader a, ChartSeriesNameHolder b, UnknownValueHandler c)
		{
			// This is a do-while, so the current token is examined before any Read. The caller
			// must already have moved the reader past StartObject.
			do
			{
				// Only property names and the closing EndObject are valid here. Any other token
				// means the reader has lost its place in the object.
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						// If "val" appears twice, the later value overwrites the earlier one.
						if (str == "val")
						{
							// The property name must be followed by a value token. End of input at
							// this point means the document was cut off.
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// An explicit JSON null clears the field rather than leaving an
							// earlier value in place.
							if (a.TokenType == JsonToken.Null)
							{
								b.Name = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("SjsCtAxPos", str, a);
							}
							else
							{
								// Numbers and booleans are accepted too and stored as their string
								// form, then passed through the XML entity escaper. For example, 5
								// becomes "5".
								b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							// Properties other than "val" are skipped with their values, so the
							// loop continues on the token after them.
							c.SkipUnknownProperty("SjsCtAxPos", str, a);
						}
						break;

					// The reader is left on this EndObject, and the caller's depth check relies on
					// that.
					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartAxisLabel ReadTickMark(JsonReader a, UnknownValueHandler b)
		{
			// A reader that has not been advanced yet reports None, so it is moved once onto the
			// first token before the object check. The same step opens every Read method in this
			// file.
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			// Anything other than an object is handed to the handler to skip, and null is
			// returned. The caller cannot tell a skipped value from an explicit JSON null.
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtTickMark", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartAxisLabel();
			// This is the depth of the StartObject token. After the Populate call the reader must
			// rest on the matching EndObject, which reports the same depth.
			int depth = a.Depth;
			// This steps past StartObject so the Populate loop begins on the first property name.
			// For an empty object it begins on EndObject and returns at once, leaving every field
			// at its default.
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateTickMark(a, result, b);
			// A nested value that was not fully consumed would leave the reader deeper than the
			// opening object. That is reported as an error rather than letting later properties be
			// read into the wrong parent.
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the tick mark setting from a single "val" property, using the same rules as the
		/// axis position reader above.
		/// </summary>
		private static void PopulateTickMark(JsonReader a, ChartAxisLabel b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Text = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("SjsCtTickMark", str, a);
							}
							else
							{
								b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtTickMark", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartFormatCodeHolder ReadTickLabelPosition(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtTickLblPos", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartFormatCodeHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateTickLabelPosition(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the tick label position from "val". A non-null scalar is stored as an escaped
		/// string.
		/// </summary>
		private static void PopulateTickLabelPosition(JsonReader a, ChartFormatCodeHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Code = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("SjsCtTickLblPos", str, a);
							}
							else
							{
								b.Code = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtTickLblPos", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartPlotAreaName ReadCrosses(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtCrosses", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartPlotAreaName();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateCrosses(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the crossing setting from "val". Object or array values are skipped and leave Name
		/// unchanged.
		/// </summary>
		private static void PopulateCrosses(JsonReader a, ChartPlotAreaName b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Name = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("SjsCtCrosses", str, a);
							}
							else
							{
								b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtCrosses", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartDisplayText ReadCrossBetween(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtCrossBetween", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartDisplayText();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateCrossBetween(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the cross-between setting from "val" with the same string rules.
		/// </summary>
		private static void PopulateCrossBetween(JsonReader a, ChartDisplayText b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Text = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("SjsCtCrossBetween", str, a);
							}
							else
							{
								b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtCrossBetween", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartGradientHolder ReadAxisUnit(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtAxisUnit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartGradientHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateAxisUnit(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Unlike the string readers, a non-null "val" here is never checked for object or array.
		/// All non-null tokens go to ReadNumberValue, which decides how they are handled.
		/// </summary>
		private static void PopulateAxisUnit(JsonReader a, ChartGradientHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Gradient = null;
							}
							else
							{
								// The reader is on the value token, not past it, when
								// ReadNumberValue is called.
								b.Gradient = ReadNumberValue(a, c);
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtAxisUnit", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartMarkerGroup ReadDispUnitsPart1(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtDispUnitsPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartMarkerGroup();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateDispUnitsPart1(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Holds only the label and extension parts of a display-units object. Unit keys such as
		/// "custUnit" are skipped here as unknown.
		/// </summary>
		private static void PopulateDispUnitsPart1(JsonReader a, ChartMarkerGroup b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						// Each known key advances to its value and reads it. A null value clears
						// the matching field.
						switch (str)
						{
							case "dispUnitsLbl":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.Marker = null;
								}
								else
								{
									b.Marker = ReadDispUnitsLabel(a, c);
								}
								break;

							case "extLst":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.Legend = null;
								}
								else
								{
									b.Legend = ReadExtensionEntryList(a, c);
								}
								break;

							default:
								c.SkipUnknownProperty("SjsCtDispUnitsPart1", str, a);
								// In a do-while, continue jumps to the loop condition, so the
								// reader advances exactly as it would after break.
								continue;
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartColorHolder ReadDispUnitsPart2(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtDispUnitsPart2", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartColorHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateDispUnitsPart2(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Holds only the custom unit part of a display-units object. Any other key, including
		/// "builtInUnit", is skipped.
		/// </summary>
		private static void PopulateDispUnitsPart2(JsonReader a, ChartColorHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "custUnit")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Color = null;
							}
							else
							{
								// The value token is passed to ReadDoubleValue as it stands, so a
								// non-numeric scalar is handled there.
								b.Color = ReadDoubleValue(a, c);
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtDispUnitsPart2", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartFontHolder ReadBuiltInUnit(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsBuiltInUnit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartFontHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateBuiltInUnit(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Wraps a single "builtInUnit" property whose value is itself an object read by
		/// ReadBuiltInUnitValue.
		/// </summary>
		private static void PopulateBuiltInUnit(JsonReader a, ChartFontHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "builtInUnit")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.FontName = null;
							}
							else
							{
								b.FontName = ReadBuiltInUnitValue(a, c);
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsBuiltInUnit", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartMarkerOptions ReadDispUnits(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtDispUnits", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartMarkerOptions();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateDispUnits(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads the full display-units object. It accepts the keys of both partial readers plus
		/// "builtInUnit" and fills the same field names those readers use.
		/// </summary>
		private static void PopulateDispUnits(JsonReader a, ChartMarkerOptions b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						switch (str)
						{
							case "dispUnitsLbl":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.Marker = null;
								}
								else
								{
									b.Marker = ReadDispUnitsLabel(a, c);
								}
								break;

							case "extLst":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.Legend = null;
								}
								else
								{
									b.Legend = ReadExtensionEntryList(a, c);
								}
								break;

							// "custUnit" and "builtInUnit" are stored in separate fields. If both
							// are present, both are kept and no choice is made between them here.
							case "custUnit":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.Color = null;
								}
								else
								{
									b.Color = ReadDoubleValue(a, c);
								}
								break;

							case "builtInUnit":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.FontName = null;
								}
								else
								{
									b.FontName = ReadBuiltInUnitValue(a, c);
								}
								break;

							default:
								c.SkipUnknownProperty("SjsCtDispUnits", str, a);
								// Advances through the loop condition the same way break does.
								continue;
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		/// <summary>
		/// The built-in unit arrives as a nested object carrying its own "val", not as a bare
		/// string.
		/// </summary>
		private static ChartFontNameHolder ReadBuiltInUnitValue(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtBuiltInUnit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartFontNameHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateBuiltInUnitValue(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Only "val" is read. A scalar value is stored as an escaped string.
		/// </summary>
		private static void PopulateBuiltInUnitValue(JsonReader a, ChartFontNameHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Name = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("SjsCtBuiltInUnit", str, a);
							}
							else
							{
								b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtBuiltInUnit", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartMarkerDetails ReadDispUnitsLabel(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtDispUnitsLbl", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartMarkerDetails();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateDispUnitsLabel(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Reads the display-units label. Each known key is delegated to its own reader, and
		/// unknown keys are skipped.
		/// </summary>
		private static void PopulateDispUnitsLabel(JsonReader a, ChartMarkerDetails b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						switch (str)
						{
							case "layout":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.DataTable = null;
								}
								else
								{
									// The value token, which should be an object, is passed on. A
									// non-object value is skipped by that reader, and the field
									// becomes null.
									b.DataTable = ReadPlotLayout(a, c);
								}
								break;

							case "tx":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.TextFormat = null;
								}
								else
								{
									// "tx" and "txPr" are read by different text-body readers and
									// stored in separate fields.
									b.TextFormat = ReadTextBody(a, c);
								}
								break;

							case "spPr":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.TextStyle = null;
								}
								else
								{
									b.TextStyle = ReadShapeProperties(a, c);
								}
								break;

							case "txPr":
								if (!a.Read())
								{
									throw c.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (a.TokenType == JsonToken.Null)
								{
									b.Hyperlink = null;
								}
								else
								{
									b.Hyperlink = ReadTextBody2(a, c);
								}
								break;

							default:
								c.SkipUnknownProperty("SjsCtDispUnitsLbl", str, a);
								// Continue reaches the loop condition, so the reader advances past
								// the skipped value.
								continue;
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartTitleTextHolder ReadLabelAlignment(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtLblAlgn", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartTitleTextHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateLabelAlignment(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills label alignment from "val" using the shared string rules.
		/// </summary>
		private static void PopulateLabelAlignment(JsonReader a, ChartTitleTextHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Text = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("SjsCtLblAlgn", str, a);
							}
							else
							{
								b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtLblAlgn", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartOutlineHolder ReadLabelOffset(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtLblOffset", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartOutlineHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateLabelOffset(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Label offset "val" is passed to ReadIntegerValue without an object or array check. That
		/// reader handles any type mismatch.
		/// </summary>
		private static void PopulateLabelOffset(JsonReader a, ChartOutlineHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Outline = null;
							}
							else
							{
								b.Outline = ReadIntegerValue(a, c);
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtLblOffset", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartShadowHolder ReadSkip(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtSkip", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartShadowHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSkip(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// The skip interval "val" is read as an integer, the same way as the label offset.
		/// </summary>
		private static void PopulateSkip(JsonReader a, ChartShadowHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Shadow = null;
							}
							else
							{
								b.Shadow = ReadIntegerValue(a, c);
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtSkip", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}

		private static ChartSubtitleHolder ReadTimeUnit(JsonReader a, UnknownValueHandler b)
		{
			if (a.TokenType == JsonToken.None)
			{
				a.Read();
			}
			if (a.TokenType != JsonToken.StartObject)
			{
				b.SkipUnknownValue("SjsCtTimeUnit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
				return null;
			}
			var result = new ChartSubtitleHolder();
			int depth = a.Depth;
			if (!a.Read())
			{
				throw b.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateTimeUnit(a, result, b);
			if (a.Depth != depth)
			{
				throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills the time unit from "val". A non-null scalar is stored as an escaped string, and an
		/// object or array leaves Text unchanged.
		/// </summary>
		private static void PopulateTimeUnit(JsonReader a, ChartSubtitleHolder b, UnknownValueHandler c)
		{
			do
			{
				switch (a.TokenType)
				{
					case JsonToken.PropertyName:
						var str = (string)a.Value;
						if (str == "val")
						{
							if (!a.Read())
							{
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (a.TokenType == JsonToken.Null)
							{
								b.Text = null;
							}
							else if (a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray)
							{
								c.SkipUnknownValue("SjsCtTimeUnit", str, a);
							}
							else
							{
								b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(a.Value));
							}
						}
						else
						{
							c.SkipUnknownProperty("SjsCtTimeUnit", str, a);
						}
						break;

					case JsonToken.EndObject:
						return;

					default:
						throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (a.Read());
		}
	}
}
