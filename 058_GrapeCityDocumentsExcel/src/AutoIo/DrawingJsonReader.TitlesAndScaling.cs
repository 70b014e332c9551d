/*
 * Reads chart and drawing JSON objects with a streaming Json.NET reader and turns each one into a
 * model object. Every Read method accepts a reader that is on, or just before, a StartObject
 * token. It returns null after letting the handler skip anything that is not an object. Otherwise
 * it notes the depth, steps inside, lets the paired Fill method walk the properties until the
 * matching EndObject, and checks that the depth matches again. Fill methods switch on property
 * names and hand nested values to other readers. Unknown names go to
 * UnknownValueHandler.SkipUnknownProperty along with a type tag.
 */
using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class DrawingJsonReader
	{
		/// <summary>
		/// Expects the reader on the first token inside the object, because the caller has already
		/// stepped past StartObject. Returns with the reader on the matching EndObject, so a
		/// caller's next Read leaves this object.
		/// </summary>
		private static void FillFixedPercentage(JsonReader reader, Drawing.FillColorValue target, UnknownValueHandler handler)
		{
			// A do-while is used so the token the caller left the reader on is examined before any
			// further Read; a plain while loop would skip the first property.
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string text = (string)reader.Value;
					// Only "val" is recognized. If the name appears twice, the later value
					// overwrites Data, because each occurrence simply assigns.
					if (text == "val")
					{
						// Moves from the property name to its value token; false means the input
						// ended between a name and its value.
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						// An explicit JSON null clears Data instead of reaching the value reader;
						// a missing "val" leaves Data as the new object had it.
						if (reader.TokenType == JsonToken.Null)
						{
							target.Data = null;
						}
						else
						{
							// The value reader starts on the value token and must leave the reader
							// on that value's last token, since the loop's Read is what advances
							// to the next property.
							target.Data = ReadPercentageValue(reader, handler);
						}
					}
					else
					{
						// The handler gets the type tag and the property name and consumes the
						// value, so the loop's next Read lands on the following property or
						// EndObject.
						handler.SkipUnknownProperty("SjsCtFixedPercentage", text, reader);
					}
					break;
				// Any token other than a property name or the closing brace throws, including a
				// JSON comment token; the order of these case labels does not change the matching.
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				// Returns without reading further, leaving the reader on EndObject as the Read
				// methods' depth check requires.
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a positive-percentage object into a StrokeColorValue. Returns null for non-object
		/// input after the handler skips it.
		/// </summary>
		private static Drawing.StrokeColorValue ReadPositivePercentage(JsonReader reader, UnknownValueHandler handler)
		{
			// None means nothing has been read yet. The result of this Read is ignored: on empty
			// input the token stays None and falls into the skip branch below.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// The handler is told an object was expected. Returning null gives the caller the
				// same result as an explicit JSON null.
				handler.SkipUnknownValue("SjsCtPositivePercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			Drawing.StrokeColorValue result = new Drawing.StrokeColorValue();
			// Json.NET reports the same depth on a StartObject and on its matching EndObject, so
			// this value is what the reader must show again once filling ends.
			int depth = reader.Depth;
			// Steps onto the first token inside the object, which is what the Fill method expects
			// to find.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillPositivePercentage(reader, result, handler);
			// The Fill loop also ends quietly when Read reports end of input; this comparison is
			// what turns a depth left different from the start into an exception instead of a
			// partly filled result.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Same loop as FillFixedPercentage, but it fills a StrokeColorValue; "val" goes to Data
		/// through ReadPercentageValue.
		/// </summary>
		private static void FillPositivePercentage(JsonReader reader, Drawing.StrokeColorValue target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string text = (string)reader.Value;
					if (text == "val")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Data = null;
						}
						else
						{
							target.Data = ReadPercentageValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtPositivePercentage", text, reader);
					}
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a positive fixed angle object into a ScaleMeasure, using the same entry, skip and
		/// depth checks as the other Read methods.
		/// </summary>
		private static Drawing.ScaleMeasure ReadPositiveFixedAngle(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			Drawing.ScaleMeasure result = new Drawing.ScaleMeasure();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillPositiveFixedAngle(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Recognizes only "val", which is stored in Measure; every other property is skipped under
		/// the "SjsCtPositiveFixedAngle" tag.
		/// </summary>
		private static void FillPositiveFixedAngle(JsonReader reader, Drawing.ScaleMeasure target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string text = (string)reader.Value;
					if (text == "val")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Measure = null;
						}
						else
						{
							// The angle is read as an integer value, not a percentage, unlike the
							// percentage readers above.
							target.Measure = ReadIntegerValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtPositiveFixedAngle", text, reader);
					}
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an angle object into a MarginMeasure. The structure matches
		/// ReadPositiveFixedAngle, and only the type tag and result type differ.
		/// </summary>
		private static Drawing.MarginMeasure ReadAngle(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			Drawing.MarginMeasure result = new Drawing.MarginMeasure();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillAngle(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills MarginMeasure.Measure from "val" through ReadIntegerValue; null clears it, and
		/// other names are skipped under the "SjsCtAngle" tag.
		/// </summary>
		private static void FillAngle(JsonReader reader, Drawing.MarginMeasure target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string text = (string)reader.Value;
					if (text == "val")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Measure = null;
						}
						else
						{
							target.Measure = ReadIntegerValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtAngle", text, reader);
					}
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// For input {"val": 50} with the reader on StartObject at depth d: Read moves to
		/// PropertyName "val", Fill reads to the number 50 and stores ReadPercentageValue's result
		/// in Data. The loop's Read then reaches EndObject at depth d, so the check passes.
		/// </summary>
		private static Drawing.NumericValue ReadPercentage(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			Drawing.NumericValue result = new Drawing.NumericValue();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillPercentage(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills a NumericValue. The only recognized property is "val", which goes through
		/// ReadPercentageValue into Data.
		/// </summary>
		private static void FillPercentage(JsonReader reader, Drawing.NumericValue target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string text = (string)reader.Value;
					if (text == "val")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Data = null;
						}
						else
						{
							target.Data = ReadPercentageValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtPercentage", text, reader);
					}
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a gamma transform object into an AnchorPoint2. Only the object's structure is
		/// validated here, since its properties are all skipped.
		/// </summary>
		private static Drawing.AnchorPoint2 ReadGammaTransform(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGammaTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			Drawing.AnchorPoint2 result = new Drawing.AnchorPoint2();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillGammaTransform(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// No property name is recognized: each one is passed to SkipUnknownProperty, so this
		/// method never assigns a member of target.
		/// </summary>
		private static void FillGammaTransform(JsonReader reader, Drawing.AnchorPoint2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					handler.SkipUnknownProperty("SjsCtGammaTransform", (string)reader.Value, reader);
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an inverse gamma transform object into an AnchorOffset, using the same entry and
		/// depth checks as ReadGammaTransform.
		/// </summary>
		private static Drawing.AnchorOffset ReadInverseGammaTransform(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtInverseGammaTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			Drawing.AnchorOffset result = new Drawing.AnchorOffset();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillInverseGammaTransform(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Like FillGammaTransform, every property is skipped under the
		/// "SjsCtInverseGammaTransform" tag and target is left untouched.
		/// </summary>
		private static void FillInverseGammaTransform(JsonReader reader, Drawing.AnchorOffset target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					handler.SkipUnknownProperty("SjsCtInverseGammaTransform", (string)reader.Value, reader);
					break;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a chart title object into a ChartEx.SeriesEntry. FillChartTitle decides which
		/// member each JSON property lands in.
		/// </summary>
		private static ChartEx.SeriesEntry ReadChartTitle(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtChartTitle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartEx.SeriesEntry result = new ChartEx.SeriesEntry();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillChartTitle(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps "pos" to Name, "align" to Caption and "overlay" to Tag, all stored as strings.
		/// "tx", "spPr", "txPr" and "extLst" go to DataPair, Layout, Format and Options through
		/// their own readers.
		/// </summary>
		private static void FillChartTitle(JsonReader reader, ChartEx.SeriesEntry target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string text = (string)reader.Value;
					switch (text)
					{
					case "pos":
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
							// An object or array where a scalar is expected is skipped whole and
							// Name keeps its earlier value; it is not set to null.
							handler.SkipUnknownValue("SjsCtChartTitle", text, reader);
						}
						else
						{
							// Any other scalar token is turned into text by Convert.ToString and
							// then passed through the XmlEntityEscaper converter before being
							// stored.
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
						break;
					case "align":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Caption = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtChartTitle", text, reader);
						}
						else
						{
							target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
						break;
					case "overlay":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							// Null clears Tag. Unlike the string branches, a missing "overlay"
							// leaves Tag as the new object had it.
							target.Tag = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtChartTitle", text, reader);
						}
						else
						{
							// A JSON boolean true reaches Convert.ToString as a bool and becomes
							// "True" before conversion, so Tag holds text, not a bool.
							target.Tag = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
						break;
					// The title text is parsed by ReadChartText; null clears DataPair instead.
					case "tx":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.DataPair = null;
						}
						else
						{
							target.DataPair = ReadChartText(reader, handler);
						}
						break;
					// Shape properties are read by ReadShapeProperties and stored in Layout.
					case "spPr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Layout = null;
						}
						else
						{
							target.Layout = ReadShapeProperties(reader, handler);
						}
						break;
					// Text body formatting is read by ReadTextBody and stored in Format.
					case "txPr":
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
							target.Format = ReadTextBody(reader, handler);
						}
						break;
					// The extension list is read by ReadExtensionList and stored in Options.
					case "extLst":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Options = null;
						}
						else
						{
							target.Options = ReadExtensionList(reader, handler);
						}
						break;
					// Unrecognized names are skipped under the "SjsCtChartTitle" tag, so extra
					// properties do not stop the read.
					default:
						handler.SkipUnknownProperty("SjsCtChartTitle", text, reader);
						break;
					}
					// Leaves the outer switch; the do-while's Read then moves past the value just
					// consumed.
					break;
				}
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads category axis scaling into a ChartEx.SizeHolder. Non-objects are skipped and null
		/// is returned.
		/// </summary>
		private static ChartEx.SizeHolder ReadCategoryAxisScaling(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtCategoryAxisScaling", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartEx.SizeHolder result = new ChartEx.SizeHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillCategoryAxisScaling(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Only "gapWidth" is recognized; its value goes through ReadGapWidthRatioValue into Size,
		/// and null clears Size.
		/// </summary>
		private static void FillCategoryAxisScaling(JsonReader reader, ChartEx.SizeHolder target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string text = (string)reader.Value;
					if (text == "gapWidth")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Size = null;
						}
						else
						{
							target.Size = ReadGapWidthRatioValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtCategoryAxisScaling", text, reader);
					}
					break;
				}
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads value axis scaling into a ChartEx.BorderSet, whose four members receive max, min,
		/// major unit and minor unit.
		/// </summary>
		private static ChartEx.BorderSet ReadValueAxisScaling(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtValueAxisScaling", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartEx.BorderSet result = new ChartEx.BorderSet();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillValueAxisScaling(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps "max" to LeftBorder, "min" to RightBorder, "majorUnit" to TopBorder and "minorUnit"
		/// to BottomBorder. For {"max": null, "foo": 1}, LeftBorder becomes null and "foo" is
		/// skipped.
		/// </summary>
		private static void FillValueAxisScaling(JsonReader reader, ChartEx.BorderSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string text = (string)reader.Value;
					switch (text)
					{
					// max and min are read by ReadDoubleOrAutomaticValue, while the unit
					// properties below use ReadValueAxisUnitValue.
					case "max":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.LeftBorder = null;
						}
						else
						{
							target.LeftBorder = ReadDoubleOrAutomaticValue(reader, handler);
						}
						break;
					case "min":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.RightBorder = null;
						}
						else
						{
							target.RightBorder = ReadDoubleOrAutomaticValue(reader, handler);
						}
						break;
					// majorUnit and minorUnit share one value reader and differ only in which
					// border member they set.
					case "majorUnit":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.TopBorder = null;
						}
						else
						{
							target.TopBorder = ReadValueAxisUnitValue(reader, handler);
						}
						break;
					case "minorUnit":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.BottomBorder = null;
						}
						else
						{
							target.BottomBorder = ReadValueAxisUnitValue(reader, handler);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCtValueAxisScaling", text, reader);
						break;
					}
					break;
				}
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an axis title into a ChartEx.DataLabelSet, checking the depth after FillAxisTitle
		/// returns.
		/// </summary>
		private static ChartEx.DataLabelSet ReadAxisTitle(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAxisTitle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartEx.DataLabelSet result = new ChartEx.DataLabelSet();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillAxisTitle(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps "tx" to Data, "spPr" to Position, "txPr" to Format and "extLst" to Options. Unlike
		/// FillChartTitle, it has no scalar string properties.
		/// </summary>
		private static void FillAxisTitle(JsonReader reader, ChartEx.DataLabelSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string text = (string)reader.Value;
					switch (text)
					{
					case "tx":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Data = null;
						}
						else
						{
							target.Data = ReadChartText(reader, handler);
						}
						break;
					case "spPr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Position = null;
						}
						else
						{
							target.Position = ReadShapeProperties(reader, handler);
						}
						break;
					case "txPr":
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
							target.Format = ReadTextBody(reader, handler);
						}
						break;
					case "extLst":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Options = null;
						}
						else
						{
							target.Options = ReadExtensionList(reader, handler);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCtAxisTitle", text, reader);
						break;
					}
					break;
				}
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an axis units label into a ChartEx.DataPointSet; ReadAxisUnits calls it for its
		/// "unitsLabel" property.
		/// </summary>
		private static ChartEx.DataPointSet ReadAxisUnitsLabel(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAxisUnitsLabel", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartEx.DataPointSet result = new ChartEx.DataPointSet();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillAxisUnitsLabel(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Uses the same four keys and target members as FillAxisTitle, under the
		/// "SjsCtAxisUnitsLabel" tag for skipped names.
		/// </summary>
		private static void FillAxisUnitsLabel(JsonReader reader, ChartEx.DataPointSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string text = (string)reader.Value;
					switch (text)
					{
					case "tx":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Data = null;
						}
						else
						{
							target.Data = ReadChartText(reader, handler);
						}
						break;
					case "spPr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Position = null;
						}
						else
						{
							target.Position = ReadShapeProperties(reader, handler);
						}
						break;
					case "txPr":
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
							target.Format = ReadTextBody(reader, handler);
						}
						break;
					case "extLst":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Options = null;
						}
						else
						{
							target.Options = ReadExtensionList(reader, handler);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCtAxisUnitsLabel", text, reader);
						break;
					}
					break;
				}
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads axis units into a ChartEx.CategorySet, including a nested units label object.
		/// </summary>
		private static ChartEx.CategorySet ReadAxisUnits(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAxisUnits", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartEx.CategorySet result = new ChartEx.CategorySet();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillAxisUnits(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// "unit" is stored in Name as escaped text, "unitsLabel" in Points through
		/// ReadAxisUnitsLabel, and "extLst" in Options.
		/// </summary>
		private static void FillAxisUnits(JsonReader reader, ChartEx.CategorySet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string text = (string)reader.Value;
					switch (text)
					{
					case "unit":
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
							handler.SkipUnknownValue("SjsCtAxisUnits", text, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
						break;
					case "unitsLabel":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Points = null;
						}
						else
						{
							// The nested reader starts on the label's StartObject and returns on
							// its EndObject, so this loop's Read continues with the next property
							// of the units object.
							target.Points = ReadAxisUnitsLabel(reader, handler);
						}
						break;
					case "extLst":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Options = null;
						}
						else
						{
							target.Options = ReadExtensionList(reader, handler);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCtAxisUnits", text, reader);
						break;
					}
					break;
				}
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads gridlines into a ChartEx.PositionSet; only shape properties and the extension list
		/// are kept.
		/// </summary>
		private static ChartEx.PositionSet ReadGridlines(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGridlines", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartEx.PositionSet result = new ChartEx.PositionSet();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			FillGridlines(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// "spPr" goes to Position and "extLst" to Options; other names are skipped under the
		/// "SjsCtGridlines" tag.
		/// </summary>
		private static void FillGridlines(JsonReader reader, ChartEx.PositionSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					string text = (string)reader.Value;
					switch (text)
					{
					case "spPr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Position = null;
						}
						else
						{
							target.Position = ReadShapeProperties(reader, handler);
						}
						break;
					case "extLst":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Options = null;
						}
						else
						{
							target.Options = ReadExtensionList(reader, handler);
						}
						break;
					default:
						handler.SkipUnknownProperty("SjsCtGridlines", text, reader);
						break;
					}
					break;
				}
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				case JsonToken.EndObject:
					return;
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads tick marks into a ChartEx.TitleSet, with the same entry, skip and depth checks as
		/// the other Read methods.
		/// </summary>
		private static ChartEx.TitleSet ReadTickMarks(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtTickMarks", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			ChartEx.TitleSet result = new ChartEx.TitleSet();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Filling is delegated to PopulateTypeAndExtLst, not to a Fill method in this file. It
			// must likewise stop on the object's EndObject for the depth check below to pass.
			PopulateTypeAndExtLst(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
