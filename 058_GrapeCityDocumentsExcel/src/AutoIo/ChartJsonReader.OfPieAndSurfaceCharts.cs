/*
 * Turns JSON for of-pie charts, surface charts and their parts, and the first part of a bubble
 * series, into chart model objects by walking a Newtonsoft JsonReader one token at a time. Each
 * element has a Read method that checks for a start-object token, records the reader depth, steps
 * inside, hands off to a Populate method, and then checks that the depth is back where it started.
 * Populate methods loop over property names and send each known key to the reader for its value
 * type, which is often another Read method here. A JSON null sets the target member to null, and
 * unknown keys go to the UnknownValueHandler. All methods share one reader, so each nested call
 * must leave it on the last token of the value it consumed.
 */
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Chart;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Reads an of-pie chart object into a new DataAccessor. A value that is not an object is
		/// handed to the handler to skip, and the default DataAccessor is returned instead.
		/// </summary>
		private static DataAccessor ReadPieChart4
			(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has not yet been read sits on None, so one Read moves it to the first
			// token. This lets the method work on a fresh reader as well as on a value inside a
			// parent object.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// Only an object is accepted here. Arrays, strings, numbers and other tokens go to the
			// handler, tagged with the element name and the start-object marker.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtOfPieChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(DataAccessor);
			}
			// The result is created before the depth check, but it is returned only if that check
			// passes, so a caller never receives a partly read object without an exception.
			DataAccessor result = new DataAccessor();
			// This is the depth of the StartObject token. Json.NET reports the same depth for the
			// matching EndObject, and the check after populating relies on that.
			int depth = reader.Depth;
			// Steps past StartObject so the populate loop starts on the first property name. For
			// an empty object {} it starts directly on EndObject, returns at once, and leaves
			// every member unset.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Populate returns while the reader is on the EndObject that closes this object,
			// without reading past it.
			PopulatePieChart(reader, result, handler);
			// A different depth means the populate step stopped inside a nested value or ran past
			// this object, so an exception is thrown instead of returning the result.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Fills target from the properties of an of-pie chart object, starting on the token after
		/// StartObject and returning on its EndObject. Each key goes to a fixed member whose name
		/// differs from the key; for example gapWidth goes to Font and serLines goes to Points. If
		/// a key appears twice, the last value read replaces the earlier one.
		/// </summary>
		private static void PopulatePieChart
			(JsonReader reader, DataAccessor target, UnknownValueHandler handler)
		{
			// A do-while is used because the caller has already moved to the first token inside
			// the object. The Read at the bottom moves from the last token of one property value
			// to the next property name or to EndObject.
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
				{
					// A property-name token carries the key as a string in Value.
					string text = (string)reader.Value;
					switch (text)
					{
					case "ofPieType":
						// Moves from the property name to its value. Running out of input here
						// means the JSON ended in the middle of a property.
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						// An explicit JSON null clears the member without calling the value
						// reader. ReadOfPieType would otherwise see a non-object token and pass it
						// to the handler as unknown.
						if (reader.TokenType == JsonToken.Null)
						{
							target.Source = null;
						}
						else
						{
							// ReadOfPieType consumes the whole nested object and leaves the reader
							// on its EndObject, ready for the loop's next Read.
							target.Source = ReadOfPieType
								(reader, handler);
						}
						// In a do-while, continue jumps to the loop condition. So the next Read
						// runs, and the unknown-property call below is bypassed.
						continue;
					case "gapWidth":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Font = null;
						}
						else
						{
							// gapWidth is stored in Font through ReadGapAmount.
							target.Font = ReadGapAmount(reader, handler);
						}
						continue;
					case "splitType":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.SourceFormat = null;
						}
						else
						{
							// splitType is a nested object with a single val entry;
							// PopulateSplitType reads it.
							target.SourceFormat = ReadSplitType
								(reader, handler);
						}
						continue;
					case "splitPos":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Spec = null;
						}
						else
						{
							// splitPos is read as a double by ReadDoubleValue and stored in Spec.
							target.Spec = ReadDoubleValue
								(reader, handler);
						}
						continue;
					case "custSplit":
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
							// custSplit is a nested object whose secondPiePt entry holds a list of
							// unsigned integers; see PopulateCustomSplit.
							target.Values = ReadCustomSplit
								(reader, handler);
						}
						continue;
					case "secondPieSize":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Labels = null;
						}
						else
						{
							// secondPieSize is a nested object with a single integer val entry;
							// see PopulateSecondPieSize.
							target.Labels = ReadSecondPieSize
								(reader, handler);
						}
						continue;
					case "serLines":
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
							target.Points = ReadChartLines
								(reader, handler);
						}
						continue;
					case "extLst":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Frame = null;
						}
						else
						{
							// Extension entries go to Frame through the extension-list reader,
							// which the surface elements below also use.
							target.Frame = ReadExtensionEntryList
								(reader, handler);
						}
						continue;
					case "varyColors":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Anchor = null;
						}
						else
						{
							// varyColors is read by the boolean element reader of
							// DrawingJsonReader2 and stored in Anchor.
							target.Anchor = DrawingJsonReader2.ReadBooleanElement
								(reader, handler);
						}
						continue;
					case "ser":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Items = null;
						}
						else
						{
							// The whole ser value is read by ReadPieSeries in one call and stored
							// in Items.
							target.Items = ReadPieSeries
								(reader, handler);
						}
						continue;
					case "dLbls":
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
							// dLbls is read by ReadDataLabels2 and stored in Layout.
							target.Layout = ReadDataLabels2
								(reader, handler);
						}
						continue;
					}
					// Keys not matched above reach this point. The handler receives the element
					// name and the key, and it must consume the property's value, because the loop
					// then reads the token after it.
					handler.SkipUnknownProperty("SjsCtOfPieChart", text, reader);
					// This break leaves only the outer switch, so the loop condition still moves
					// the reader on.
					break;
				}
				// The closing brace of this object ends population. The reader stays on it for the
				// depth check in the caller.
				case JsonToken.EndObject:
					return;
				// Any other token where a property name is expected, such as a bare value, means
				// the stream is malformed for this element.
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the ofPieType object into a SourceName with the same steps as ReadPieChart4:
		/// enter, populate, depth check.
		/// </summary>
		private static SourceName ReadOfPieType(
			JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtOfPieType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(SourceName);
			}
			SourceName result = new SourceName();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateOfPieType(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Accepts one key, val, and stores its scalar value as text in Value. All other keys go to
		/// the handler.
		/// </summary>
		private static void PopulateOfPieType(JsonReader reader, SourceName target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					{
						string text = (string)reader.Value;
						if (text == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// JSON null clears Value, matching the null rule used for every nested
							// member in this file.
							if (reader.TokenType == JsonToken.Null)
							{
								target.Value = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								// An object or array where a scalar is expected is skipped by the
								// handler under the key name. Value keeps whatever it held before.
								handler.SkipUnknownValue("SjsCtOfPieType", text, reader);
							}
							else
							{
								// Any scalar token is first turned into a string with
								// Convert.ToString, so the number 2 becomes "2" and the boolean
								// true becomes "True". The string is then passed through the
								// converter built on XmlEntityEscaper.
								target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
							}
							
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtOfPieType", text, reader);
						}
						// Both the val path and the unknown-key path reach this break. A single if
						// replaces the inner switch here, so no continue is needed.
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
		/// Reads the splitType object into a SourceFormat with the same steps as ReadOfPieType.
		/// Only the element name given to the handler and the result type differ.
		/// </summary>
		private static SourceFormat ReadSplitType
			(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSplitType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(SourceFormat);
			}
			SourceFormat result = new SourceFormat();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSplitType(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Same single-val rule as PopulateOfPieType: null clears Value, object or array values are
		/// skipped, and scalars are stored as converted text.
		/// </summary>
		private static void PopulateSplitType(JsonReader reader, SourceFormat target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					{
						string text = (string)reader.Value;
						if (text == "val")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.Value = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtSplitType", text, reader);
							}
							else
							{
								target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
							}
							
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtSplitType", text, reader);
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
		/// Reads the custSplit object into a ValueList. A value that is not an object yields the
		/// default ValueList after the handler skips it.
		/// </summary>
		private static ValueList
			ReadCustomSplit(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtCustSplit", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ValueList);
			}
			var result = new ValueList();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateCustomSplit(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Only secondPiePt is recognised; any other key inside custSplit goes to the handler.
		/// </summary>
		private static void PopulateCustomSplit(JsonReader reader, ValueList target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					{
						string text = (string)reader.Value;
						if (text == "secondPiePt")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.Items = null;
							}
							else
							{
								// The point list is read by ReadUnsignedInts, the same list reader
								// used for axId in the surface chart readers below.
								target.Items = ReadUnsignedInts(reader, handler);
							}
							
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtCustSplit", text, reader);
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
		/// Reads the secondPieSize object into a ChartBorderHolder with the same enter, populate
		/// and depth-check steps.
		/// </summary>
		private static ChartBorderHolder
			ReadSecondPieSize(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSecondPieSize", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartBorderHolder);
			}
			ChartBorderHolder result = new ChartBorderHolder();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSecondPieSize(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// The val key is read as an integer by ReadIntegerValue into Border. Unlike the
		/// text-valued val readers above, there is no object or array check here, so such values
		/// are left to ReadIntegerValue.
		/// </summary>
		private static void PopulateSecondPieSize(JsonReader reader, ChartBorderHolder target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					{
						string text = (string)reader.Value;
						if (text == "val")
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
								target.Border = ReadIntegerValue(reader, handler);
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtSecondPieSize", text, reader);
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
		/// Reads the common part of a surface series (its cat, val and extLst entries) into a
		/// ChartCoreSettings.
		/// </summary>
		private static ChartCoreSettings ReadSurfaceSeriesPart1(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSurfaceSerPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartCoreSettings);
			}
			ChartCoreSettings result = new ChartCoreSettings();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSurfaceSeriesPart1(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Handles only cat, val and extLst, storing them in Title, DataRange and Legend.
		/// PopulateSurfaceSeries repeats this same mapping for these three keys, so a change to one
		/// should be matched in the other for the results to stay alike.
		/// </summary>
		private static void PopulateSurfaceSeriesPart1(JsonReader reader, ChartCoreSettings target, UnknownValueHandler handler)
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
					case "cat":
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
							// cat is read by the axis data source reader into Title.
							target.Title = ReadAxDataSource(reader, handler);
						}
						continue;
					case "val":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.DataRange = null;
						}
						else
						{
							// val is read by the numeric data source reader into DataRange.
							target.DataRange = ReadNumDataSource(reader, handler);
						}
						continue;
					case "extLst":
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
							target.Legend = ReadExtensionEntryList(reader, handler);
						}
						continue;
					}
					// Unknown keys are reported under SjsCtSurfaceSerPart1, which keeps them apart
					// from those reported by the full series reader.
					handler.SkipUnknownProperty("SjsCtSurfaceSerPart1", text, reader);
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
		/// Reads a full surface series object into a ChartDetailSettings.
		/// </summary>
		private static ChartDetailSettings
			ReadSurfaceSeries(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSurfaceSer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartDetailSettings);
			}
			ChartDetailSettings result = new ChartDetailSettings();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSurfaceSeries(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Covers cat, val and extLst exactly as PopulateSurfaceSeriesPart1 does, plus idx, order,
		/// tx and spPr.
		/// </summary>
		private static void PopulateSurfaceSeries(JsonReader reader, ChartDetailSettings target, UnknownValueHandler handler)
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
					case "cat":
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
							target.Title = ReadAxDataSource(reader, handler);
						}
						continue;
					case "val":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.DataRange = null;
						}
						else
						{
							target.DataRange = ReadNumDataSource(reader, handler);
						}
						continue;
					case "extLst":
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
							target.Legend = ReadExtensionEntryList(reader, handler);
						}
						continue;
					// idx and order are both unsigned integers, stored in PrimarySeries and
					// SecondarySeries.
					case "idx":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.PrimarySeries = null;
						}
						else
						{
							target.PrimarySeries = ReadUnsignedIntValue(reader, handler);
						}
						continue;
					case "order":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.SecondarySeries = null;
						}
						else
						{
							target.SecondarySeries = ReadUnsignedIntValue(reader, handler);
						}
						continue;
					// tx is read as series text into Marker.
					case "tx":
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
							target.Marker = ReadSeriesText(reader, handler);
						}
						continue;
					// spPr is read as shape properties into TextStyle, the same member and reader
					// that PopulateBandFormat uses for its own spPr.
					case "spPr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.TextStyle = null;
						}
						else
						{
							target.TextStyle = ReadShapeProperties(reader, handler);
						}
						continue;
					}
					handler.SkipUnknownProperty("SjsCtSurfaceSer", text, reader);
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
		/// Reads an object holding the wireframe, ser and bandFmts keys into a ChartSeriesGroup,
		/// with the same enter and depth-check steps.
		/// </summary>
		private static ChartSeriesGroup
			ReadSurfaceChartShared(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsEgSurfaceChartShared", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartSeriesGroup);
			}
			ChartSeriesGroup result = new ChartSeriesGroup();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSurfaceChartShared(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps wireframe, ser and bandFmts to ShapeProperties, Items and Labels.
		/// PopulateSurfaceChart and PopulateSurface3dChart use this same mapping on their own
		/// target types.
		/// </summary>
		private static void PopulateSurfaceChartShared(JsonReader reader, ChartSeriesGroup target, UnknownValueHandler handler)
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
					// wireframe is a boolean element read by DrawingJsonReader2, as varyColors is
					// for the of-pie chart.
					case "wireframe":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.ShapeProperties = null;
						}
						else
						{
							target.ShapeProperties = DrawingJsonReader2.ReadBooleanElement(reader, handler);
						}
						continue;
					case "ser":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Items = null;
						}
						else
						{
							// The series value is passed whole to ReadSurfaceSeriesList.
							target.Items = ReadSurfaceSeriesList(reader, handler);
						}
						continue;
					case "bandFmts":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Labels = null;
						}
						else
						{
							target.Labels = ReadBandFormats(reader, handler);
						}
						continue;
					}
					handler.SkipUnknownProperty("SjsEgSurfaceChartShared", text, reader);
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
		/// Reads a surface chart object into a ChartSeriesSettings.
		/// </summary>
		private static ChartSeriesSettings
			ReadSurfaceChart3(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSurfaceChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartSeriesSettings);
			}
			ChartSeriesSettings result = new ChartSeriesSettings();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSurfaceChart(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Adds axId and extLst to the three keys shared with PopulateSurfaceChartShared.
		/// </summary>
		private static void PopulateSurfaceChart(JsonReader reader, ChartSeriesSettings target, UnknownValueHandler handler)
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
					case "axId":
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
							// axId is a list of unsigned integers stored in Values.
							target.Values = ReadUnsignedInts(reader, handler);
						}
						continue;
					case "extLst":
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
							target.Legend = ReadExtensionEntryList(reader, handler);
						}
						continue;
					case "wireframe":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.ShapeProperties = null;
						}
						else
						{
							target.ShapeProperties = DrawingJsonReader2.ReadBooleanElement(reader, handler);
						}
						continue;
					case "ser":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Items = null;
						}
						else
						{
							target.Items = ReadSurfaceSeriesList(reader, handler);
						}
						continue;
					case "bandFmts":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Labels = null;
						}
						else
						{
							target.Labels = ReadBandFormats(reader, handler);
						}
						continue;
					}
					handler.SkipUnknownProperty("SjsCtSurfaceChart", text, reader);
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
		/// Reads one band format object into a ChartLabelItem.
		/// </summary>
		private static ChartLabelItem
			ReadBandFormat(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtBandFmt", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartLabelItem);
			}
			var result = new ChartLabelItem();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateBandFormat(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Stores idx in Series as an unsigned integer and spPr in TextStyle as shape properties.
		/// Other keys go to the handler under SjsCtBandFmt.
		/// </summary>
		private static void PopulateBandFormat(JsonReader reader, ChartLabelItem target, UnknownValueHandler handler)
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
					case "idx":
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
							target.Series = ReadUnsignedIntValue(reader, handler);
						}
						continue;
					case "spPr":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.TextStyle = null;
						}
						else
						{
							target.TextStyle = ReadShapeProperties(reader, handler);
						}
						continue;
					}
					handler.SkipUnknownProperty("SjsCtBandFmt", text, reader);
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
		/// Reads the bandFmts wrapper object into a ChartLabelCollection.
		/// PopulateSurfaceChartShared, PopulateSurfaceChart and PopulateSurface3dChart all call it.
		/// </summary>
		private static ChartLabelCollection
			ReadBandFormats(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtBandFmts", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartLabelCollection);
			}
			var result = new ChartLabelCollection();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateBandFormats(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// The wrapper has a single recognised key, bandFmt.
		/// </summary>
		private static void PopulateBandFormats(JsonReader reader, ChartLabelCollection target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					{
						string text = (string)reader.Value;
						if (text == "bandFmt")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.Items = null;
							}
							else
							{
								// The bandFmt value is passed whole to ReadBandFormatList and
								// stored in Items.
								target.Items = ReadBandFormatList(reader, handler);
							}
							
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtBandFmts", text, reader);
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
		/// Reads a 3-D surface chart object into a ChartSeriesOptions2.
		/// </summary>
		private static ChartSeriesOptions2
			ReadSurface3dChart(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtSurface3dchart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartSeriesOptions2);
			}
			ChartSeriesOptions2 result = new ChartSeriesOptions2();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateSurface3dChart(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Uses the same keys and member mapping as PopulateSurfaceChart. Only the target type and
		/// the element name given to the handler differ.
		/// </summary>
		private static void PopulateSurface3dChart(JsonReader reader, ChartSeriesOptions2 target, UnknownValueHandler handler)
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
					case "axId":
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
							target.Values = ReadUnsignedInts(reader, handler);
						}
						continue;
					case "extLst":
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
							target.Legend = ReadExtensionEntryList(reader, handler);
						}
						continue;
					case "wireframe":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.ShapeProperties = null;
						}
						else
						{
							target.ShapeProperties = DrawingJsonReader2.ReadBooleanElement(reader, handler);
						}
						continue;
					case "ser":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Items = null;
						}
						else
						{
							target.Items = ReadSurfaceSeriesList(reader, handler);
						}
						continue;
					case "bandFmts":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Labels = null;
						}
						else
						{
							target.Labels = ReadBandFormats(reader, handler);
						}
						continue;
					}
					handler.SkipUnknownProperty("SjsCtSurface3dchart", text, reader);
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
		/// Reads the first part of a bubble series into a ChartFullSettings, with the same enter
		/// and depth-check steps as the other readers.
		/// </summary>
		private static ChartFullSettings ReadBubbleSeriesPart1(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtBubbleSerPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return default(ChartFullSettings);
			}
			ChartFullSettings result = new ChartFullSettings();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// ReadBubbleSeriesPart fills the result in the populate role. It must stop on the
			// EndObject that closes this object, or the depth check below throws.
			ReadBubbleSeriesPart(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
