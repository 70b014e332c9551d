/*
 * Reads the area-chart, series-text, marker and data-label parts of a chart JSON document from a
 * Newtonsoft JsonReader into chart model objects. Each Read method checks that the reader is on a
 * StartObject, records its depth, steps inside and calls the matching Populate method. Populate
 * loops over property names, dispatches each known key to another Read method and returns on the
 * object's EndObject, after which the depth is compared. All methods share one reader cursor, so
 * every nested reader must leave it on the last token of its own value. Unknown keys and values go
 * to the UnknownValueHandler, and structural errors are raised through handler.CreateException.
 */
using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo;
using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)

internal partial class ChartJsonReader
{
	/// <summary>
	/// Fills a series wrapper from an object whose StartObject the caller has already stepped past,
	/// as the Read methods here arrange for their own Populate calls; an empty object reaches
	/// EndObject on the first pass and returns with nothing assigned. Each key writes one fixed
	/// member: for example cat goes to ColorScheme, val to ValueRange and tx to AxisStyle. A key
	/// that appears twice is read twice, so the last occurrence wins.
	/// </summary>
	private static void PopulateChartSeries(JsonReader reader, Chart.ChartDataWrapper target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
						case "dPt":
							// Advance from the property name onto its value; a false return means
							// the input stopped right after the name, which is reported as
							// truncation instead of leaving the member unchanged.
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// An explicit JSON null clears the member, which also erases anything
							// stored by an earlier duplicate of this key.
							if (reader.TokenType == JsonToken.Null)
							{
								target.SeriesItems = null;
							}
							else
							{
								// ReadDataPoints starts on the value's first token and has to
								// finish on its last one, because the do/while below calls Read to
								// move on to the next property name.
								target.SeriesItems = ReadDataPoints(reader, handler);
							}
							break;
						case "dLbls":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.SeriesStyle = null;
							}
							else
							{
								// dLbls goes to SeriesStyle through ReadDataLabels2, the same
								// reader the area-chart fills use for their own dLbls key.
								target.SeriesStyle = ReadDataLabels2(reader, handler);
							}
							break;
						case "trendline":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.PointItems = null;
							}
							else
							{
								target.PointItems = ReadTrendlines(reader, handler);
							}
							break;
						case "errBars":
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
								target.Options = ReadErrorBars2(reader, handler);
							}
							break;
						case "cat":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ColorScheme = null;
							}
							else
							{
								// The cat value is read by ReadAxDataSource and the val value by
								// ReadNumDataSource, so the two data sources are parsed by
								// different readers even though both sit at this level.
								target.ColorScheme = ReadAxDataSource(reader, handler);
							}
							break;
						case "val":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ValueRange = null;
							}
							else
							{
								target.ValueRange = ReadNumDataSource(reader, handler);
							}
							break;
						case "extLst":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ChartLayout = null;
							}
							else
							{
								target.ChartLayout = ReadExtensionEntryList(reader, handler);
							}
							break;
						case "idx":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.PrimaryAxis = null;
							}
							else
							{
								// idx and order are both single values read by
								// ReadUnsignedIntValue but stored in separate members, PrimaryAxis
								// and SecondaryAxis, so the two never overwrite each other.
								target.PrimaryAxis = ReadUnsignedIntValue(reader, handler);
							}
							break;
						case "order":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.SecondaryAxis = null;
							}
							else
							{
								target.SecondaryAxis = ReadUnsignedIntValue(reader, handler);
							}
							break;
						case "tx":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.AxisStyle = null;
							}
							else
							{
								target.AxisStyle = ReadSeriesText(reader, handler);
							}
							break;
						case "spPr":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.TextFormat = null;
							}
							else
							{
								// spPr goes to TextFormat through ReadShapeProperties; the marker
								// and data-label fills below use the same reader for their spPr.
								target.TextFormat = ReadShapeProperties(reader, handler);
							}
							break;
						default:
							// Keys not listed above are passed with the label SjsCtAreaSer; the
							// handler is expected to consume the whole value so that the next Read
							// lands on the following property name and not inside the skipped
							// value.
							handler.SkipUnknownProperty("SjsCtAreaSer", propertyName, reader);
							break;
					}
					break;
				// This object's closing brace ends the fill; the reader is left on it so the
				// calling Read method can check the depth.
				case JsonToken.EndObject:
					return;
				default:
					// Any other token at this level, such as a bare value or an array start where
					// a property name belongs, means the stream is out of step with the object
					// structure, and loading stops.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
			}
		}
		while (reader.Read());
	}

	/// <summary>
	/// Reads one object under the label SjsEgAreaChartShared into a new ChartLinkData. The same
	/// guard, depth record, fill and depth check make up every Read method in this file, and they
	/// are described in detail here once.
	/// </summary>
	private static Chart.ChartLinkData ReadAreaChartShared(JsonReader reader, UnknownValueHandler handler)
	{
		// JsonToken.None is the state of a reader that has not read anything yet, so one Read lets
		// this method start on a fresh reader as well as in the middle of a document.
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			// A value that is not an object is not parsed. It is handed to the handler with the
			// StartObject marker and null is returned, so callers get null both for skipped values
			// and for missing ones.
			handler.SkipUnknownValue("SjsEgAreaChartShared", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.ChartLinkData result = new Chart.ChartLinkData();
		// Json.NET gives the matching EndObject the same depth as its StartObject, so the later
		// comparison confirms that Populate stopped on this object's own closing brace and not on
		// a nested one.
		int depth = reader.Depth;
		// Step past the brace so Populate begins on the first property name or, for {}, directly
		// on EndObject.
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateAreaChartShared(reader, result, handler);
		// If the depth differs, the fill returned at a different nesting level, and the document
		// is rejected instead of being read from a misplaced position.
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// Accepts five keys: grouping goes to ChartName, varyColors to LinkFormat, ser to LinkedItems,
	/// dLbls to LinkStyle and dropLines to LinkTrend. Keys may come in any order because each case
	/// works on its own.
	/// </summary>
	private static void PopulateAreaChartShared(JsonReader reader, Chart.ChartLinkData target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
						case "grouping":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ChartName = null;
							}
							else
							{
								target.ChartName = ReadChartGrouping(reader, handler);
							}
							break;
						case "varyColors":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.LinkFormat = null;
							}
							else
							{
								// varyColors is parsed by the shared
								// DrawingJsonReader2.ReadBooleanElement and not by a reader of
								// this class; the data-label flags below use the same helper.
								target.LinkFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
							}
							break;
						case "ser":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.LinkedItems = null;
							}
							else
							{
								// The whole ser value, whatever its shape, goes to ReadAreaSeries
								// in one call, and this loop only sees the token after it.
								target.LinkedItems = ReadAreaSeries(reader, handler);
							}
							break;
						case "dLbls":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.LinkStyle = null;
							}
							else
							{
								target.LinkStyle = ReadDataLabels2(reader, handler);
							}
							break;
						case "dropLines":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.LinkTrend = null;
							}
							else
							{
								target.LinkTrend = ReadChartLines2(reader, handler);
							}
							break;
						default:
							// Unknown keys here are reported under SjsEgAreaChartShared, which
							// tells them apart from keys skipped by the full area-chart fill.
							handler.SkipUnknownProperty("SjsEgAreaChartShared", propertyName, reader);
							break;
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
	/// Entry point for an area-chart object, building a ChartWrapperData with the same guard, depth
	/// and fill steps as ReadAreaChartShared.
	/// </summary>
	private static Chart.ChartWrapperData ReadAreaChart(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtAreaChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.ChartWrapperData result = new Chart.ChartWrapperData();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateAreaChart(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// Accepts the five keys of PopulateAreaChartShared plus axId and extLst. varyColors, ser,
	/// dLbls and dropLines go to members with the same names as in the shared fill, while grouping
	/// goes to NameValue here and not to ChartName.
	/// </summary>
	private static void PopulateAreaChart(JsonReader reader, Chart.ChartWrapperData target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
						case "axId":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.DataItems = null;
							}
							else
							{
								// The axId value is read as one value by ReadUnsignedInts into
								// DataItems, unlike idx and order in the series fill, which each
								// use ReadUnsignedIntValue.
								target.DataItems = ReadUnsignedInts(reader, handler);
							}
							break;
						case "extLst":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.DataLayout = null;
							}
							else
							{
								// extLst goes to DataLayout through ReadExtensionEntryList; the
								// series fill sends its extLst to ChartLayout and the marker fill
								// sends its own to Layout.
								target.DataLayout = ReadExtensionEntryList(reader, handler);
							}
							break;
						case "grouping":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.NameValue = null;
							}
							else
							{
								target.NameValue = ReadChartGrouping(reader, handler);
							}
							break;
						case "varyColors":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.LinkFormat = null;
							}
							else
							{
								target.LinkFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
							}
							break;
						case "ser":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.LinkedItems = null;
							}
							else
							{
								target.LinkedItems = ReadAreaSeries(reader, handler);
							}
							break;
						case "dLbls":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.LinkStyle = null;
							}
							else
							{
								target.LinkStyle = ReadDataLabels2(reader, handler);
							}
							break;
						case "dropLines":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.LinkTrend = null;
							}
							else
							{
								target.LinkTrend = ReadChartLines2(reader, handler);
							}
							break;
						default:
							// Keys that this fill does not list, including any key that only the
							// series fill knows, are passed to the handler under SjsCtAreaChart.
							handler.SkipUnknownProperty("SjsCtAreaChart", propertyName, reader);
							break;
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
	/// Reads a grouping object into a ChartNameHolder. Both area-chart fills call it, and both
	/// leave the parsing of the val key to PopulateChartGrouping.
	/// </summary>
	private static Chart.ChartNameHolder ReadChartGrouping(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtGrouping", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.ChartNameHolder result = new Chart.ChartNameHolder();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateChartGrouping(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// Only the val key is kept, and its value has to be a scalar; every other key is passed to the
	/// handler under SjsCtGrouping.
	/// </summary>
	private static void PopulateChartGrouping(JsonReader reader, Chart.ChartNameHolder target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "val")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.Text = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							// An object or array under val is handed off with an empty label and
							// Text keeps its previous value, so a nested value neither throws nor
							// clears an earlier string.
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// Any scalar is turned into text by Convert.ToString, so a JSON
							// integer 3, which Json.NET holds as an Int64, becomes "3". The text
							// then goes through the converter instance parameterised with
							// XmlEntityEscaper before it is stored.
							target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtGrouping", propertyName, reader);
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
	/// Reads an object that may carry only strRef, giving a TickHolder. ReadSeriesText accepts the
	/// same key together with v and stores it in a member of the same name.
	/// </summary>
	private static Chart.TickHolder ReadSeriesTextRef(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtSerTxPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.TickHolder result = new Chart.TickHolder();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateSeriesTextRef(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	private static void PopulateSeriesTextRef(JsonReader reader, Chart.TickHolder target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					// strRef is the only recognised key; any other key, v included, goes to the
					// handler under SjsCtSerTxPart1.
					if (propertyName == "strRef")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.TickLabels = null;
						}
						else
						{
							// ReadStrRef receives the value's first token and fills TickLabels,
							// the same member PopulateSeriesText uses for strRef.
							target.TickLabels = ReadStrRef(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtSerTxPart1", propertyName, reader);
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
	/// Counterpart of ReadSeriesTextRef for an object that may carry only v, giving a ShapeHolder.
	/// </summary>
	private static Chart.ShapeHolder ReadSeriesTextValue(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtSerTxPart2", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.ShapeHolder result = new Chart.ShapeHolder();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateSeriesTextValue(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	private static void PopulateSeriesTextValue(JsonReader reader, Chart.ShapeHolder target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					// Here v is the only recognised key, so a strRef in this object goes to the
					// handler under SjsCtSerTxPart2.
					if (propertyName == "v")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						if (reader.TokenType == JsonToken.Null)
						{
							target.ShapeFormat = null;
						}
						else
						{
							// ReadByRefString reads the value into ShapeFormat; the same reader
							// also handles v in PopulateSeriesText and separator in the data-label
							// fill.
							target.ShapeFormat = ReadByRefString(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtSerTxPart2", propertyName, reader);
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
	/// Reads the tx value of a series into an AxisHolder; the series fill calls it for its tx key.
	/// </summary>
	private static Chart.AxisHolder ReadSeriesText(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtSerTx", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.AxisHolder result = new Chart.AxisHolder();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateSeriesText(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// Takes both keys of the two partial readers. strRef and v may appear together and both are
	/// kept, since each writes its own member and neither excludes the other.
	/// </summary>
	private static void PopulateSeriesText(JsonReader reader, Chart.AxisHolder target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
						case "strRef":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.TickLabels = null;
							}
							else
							{
								target.TickLabels = ReadStrRef(reader, handler);
							}
							break;
						case "v":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ShapeFormat = null;
							}
							else
							{
								target.ShapeFormat = ReadByRefString(reader, handler);
							}
							break;
						default:
							// Keys other than strRef and v are reported under SjsCtSerTx, the
							// label of the combined object, not under either partial label.
							handler.SkipUnknownProperty("SjsCtSerTx", propertyName, reader);
							break;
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
	/// Reads a marker object into a ChartTextInfo, with the same guard, depth and fill sequence as
	/// the other Read methods.
	/// </summary>
	private static Chart.ChartTextInfo ReadLineMarkerChart(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtMarkerChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.ChartTextInfo result = new Chart.ChartTextInfo();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateLineMarkerChart(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// Maps symbol to TextValue, size to TextStyleInfo, spPr to FontFormat and extLst to Layout;
	/// any other key goes to the handler under SjsCtMarkerChart.
	/// </summary>
	private static void PopulateLineMarkerChart(JsonReader reader, Chart.ChartTextInfo target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
						case "symbol":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.TextValue = null;
							}
							else
							{
								// symbol and size are themselves objects holding a val key, parsed
								// by ReadMarkerStyle and ReadMarkerSize further down.
								target.TextValue = ReadMarkerStyle(reader, handler);
							}
							break;
						case "size":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.TextStyleInfo = null;
							}
							else
							{
								target.TextStyleInfo = ReadMarkerSize(reader, handler);
							}
							break;
						case "spPr":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.FontFormat = null;
							}
							else
							{
								target.FontFormat = ReadShapeProperties(reader, handler);
							}
							break;
						case "extLst":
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
								target.Layout = ReadExtensionEntryList(reader, handler);
							}
							break;
						default:
							handler.SkipUnknownProperty("SjsCtMarkerChart", propertyName, reader);
							break;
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
	/// Reads a marker symbol object into a TextValueHolder; the scalar check in its fill matches
	/// the one used for grouping.
	/// </summary>
	private static Chart.TextValueHolder ReadMarkerStyle(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtMarkerStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.TextValueHolder result = new Chart.TextValueHolder();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateMarkerStyle(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// Keeps only val, stored in Value. A null clears it, an object or array is skipped and leaves
	/// it unchanged, and any other scalar is stored as text.
	/// </summary>
	private static void PopulateMarkerStyle(JsonReader reader, Chart.TextValueHolder target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "val")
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
							handler.SkipUnknownValue("", propertyName, reader);
						}
						else
						{
							// Conversion works as in the grouping fill, so a JSON boolean true
							// becomes the string "True" through Convert.ToString before it is
							// passed to the converter.
							target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtMarkerStyle", propertyName, reader);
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
	/// Reads a marker size object into a TextStyleHolder, with the same guard, depth and fill steps
	/// as the other Read methods.
	/// </summary>
	private static Chart.TextStyleHolder ReadMarkerSize(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtMarkerSize", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.TextStyleHolder result = new Chart.TextStyleHolder();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateMarkerSize(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// Keeps only val, stored in TextStyle. Unlike the symbol fill, objects and arrays are not
	/// screened out here: whatever token follows, other than null, is given to ReadNumberValue.
	/// </summary>
	private static void PopulateMarkerSize(JsonReader reader, Chart.TextStyleHolder target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "val")
					{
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
							target.TextStyle = ReadNumberValue(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtMarkerSize", propertyName, reader);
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
	/// Reads a data-label fragment holding a layout and a tx value into an AxisInfoHolder.
	/// </summary>
	private static Chart.AxisInfoHolder ReadDataLabelPart3(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsCtDlblPart3", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.AxisInfoHolder result = new Chart.AxisInfoHolder();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateDataLabelPart3(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// layout goes to GridLines through ReadPlotLayout and tx goes to AxisInfo through
	/// ReadTextBody; any other key goes to the handler under SjsCtDlblPart3.
	/// </summary>
	private static void PopulateDataLabelPart3(JsonReader reader, Chart.AxisInfoHolder target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
						case "layout":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.GridLines = null;
							}
							else
							{
								target.GridLines = ReadPlotLayout(reader, handler);
							}
							break;
						case "tx":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.AxisInfo = null;
							}
							else
							{
								// This tx value is read by ReadTextBody, whereas txPr in the
								// shared data-label fill uses ReadTextBody2, so the two text
								// bodies are parsed by different readers.
								target.AxisInfo = ReadTextBody(reader, handler);
							}
							break;
						default:
							handler.SkipUnknownProperty("SjsCtDlblPart3", propertyName, reader);
							break;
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
	/// Reads the settings shared by data labels into a ChartSeriesOptions, with the same guard,
	/// depth and fill sequence as the other Read methods.
	/// </summary>
	private static Chart.ChartSeriesOptions ReadDataLabelsShared(JsonReader reader, UnknownValueHandler handler)
	{
		if (reader.TokenType == JsonToken.None)
		{
			reader.Read();
		}
		if (reader.TokenType != JsonToken.StartObject)
		{
			handler.SkipUnknownValue("SjsEgDlblShared", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
			return null;
		}
		Chart.ChartSeriesOptions result = new Chart.ChartSeriesOptions();
		int depth = reader.Depth;
		if (!reader.Read())
		{
			throw handler.CreateException("Error reading from JsonReader. File was truncated.");
		}
		PopulateDataLabelsShared(reader, result, handler);
		if (reader.Depth != depth)
		{
			throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
		}
		return result;
	}

	/// <summary>
	/// Accepts eleven keys, including a number format, shape and text properties, a label position,
	/// six show flags and a separator. Each key writes its own member, so the order of keys does
	/// not matter.
	/// </summary>
	private static void PopulateDataLabelsShared(JsonReader reader, Chart.ChartSeriesOptions target, UnknownValueHandler handler)
	{
		do
		{
			switch (reader.TokenType)
			{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
						case "numFmt":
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
								// numFmt goes to Options through ReadDataLabelNumberFormat, and
								// dLblPos goes to ErrorStyle through ReadDataLabelPosition a few
								// cases below.
								target.Options = ReadDataLabelNumberFormat(reader, handler);
							}
							break;
						case "spPr":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.FontFormat = null;
							}
							else
							{
								target.FontFormat = ReadShapeProperties(reader, handler);
							}
							break;
						case "txPr":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.DataTable = null;
							}
							else
							{
								// txPr is stored in DataTable, while spPr above goes to FontFormat
								// through the same shape reader the series and marker fills use.
								target.DataTable = ReadTextBody2(reader, handler);
							}
							break;
						case "dLblPos":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ErrorStyle = null;
							}
							else
							{
								target.ErrorStyle = ReadDataLabelPosition(reader, handler);
							}
							break;
						// The six flags from showLegendKey to showBubbleSize share one boolean
						// reader but each has its own member, for example showVal goes to
						// OutlineFormat. A null for one flag clears only that member.
						case "showLegendKey":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.FillFormat = null;
							}
							else
							{
								target.FillFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
							}
							break;
						case "showVal":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.OutlineFormat = null;
							}
							else
							{
								target.OutlineFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
							}
							break;
						case "showCatName":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ShadowFormat = null;
							}
							else
							{
								target.ShadowFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
							}
							break;
						case "showSerName":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.GlowFormat = null;
							}
							else
							{
								target.GlowFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
							}
							break;
						case "showPercent":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.SoftEdgeFormat = null;
							}
							else
							{
								target.SoftEdgeFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
							}
							break;
						case "showBubbleSize":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ReflectionFormat = null;
							}
							else
							{
								target.ReflectionFormat = DrawingJsonReader2.ReadBooleanElement(reader, handler);
							}
							break;
						case "separator":
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.ShapeFormat = null;
							}
							else
							{
								// separator is read by ReadByRefString into ShapeFormat, the same
								// reader PopulateSeriesText uses for v.
								target.ShapeFormat = ReadByRefString(reader, handler);
							}
							break;
						default:
							// Keys not listed above are reported under SjsEgDlblShared.
							handler.SkipUnknownProperty("SjsEgDlblShared", propertyName, reader);
							break;
					}
					break;
				case JsonToken.EndObject:
					return;
				default:
					// As in the other fills, a token that is neither a property name nor the
					// closing brace ends loading with an exception instead of being skipped.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
			}
		}
		while (reader.Read());
	}
}
