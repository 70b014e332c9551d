/*
 * Reads chart plot-area and area-series JSON into chart model objects by streaming through a
 * Newtonsoft JsonReader, one JSON object per model. Each method that returns a model follows the
 * same steps: it accepts a reader that is before or on a StartObject, creates the model, steps
 * into the object, hands off to a fill loop, and then compares the reader's depth to confirm the
 * loop stopped on the matching EndObject. Each fill loop is a do/while over property names. It
 * matches each name exactly and stores JSON null as null; for any other value it calls a nested
 * reader, so nested objects are read recursively by the same pattern. Names that are not matched,
 * and values that are not objects where an object is required, are passed to the shared
 * UnknownValueHandler together with a type tag. Input cut off between a name and its value, and
 * any token out of place, become exceptions created by that handler.
 */
using System;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using Newtonsoft.Json;
namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Fills an existing PlotAreaModel2 from a plot-area object. The caller must already have
		/// read past the StartObject, so the reader starts on the first property name or, for an
		/// empty object, on the EndObject. The method returns with the reader on that EndObject and
		/// makes no depth check of its own, so confirming that the object closed where expected is
		/// left to the caller. Properties may come in any order. A key that appears twice is read
		/// twice, and the later value overwrites the earlier one.
		/// </summary>
		private static void ReadPlotAreaProperties(JsonReader jsonReader, PlotAreaModel2 plotArea, UnknownValueHandler handler)
		{
			// A do/while is used so the token the caller left the reader on is examined before any
			// Read and is not skipped. Each continue falls through to the Read in the loop
			// condition, which moves off the last token of the value just consumed. If that Read
			// returns false because input ended, the loop exits quietly without having seen an
			// EndObject.
			do
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string text;
					// The property name is taken from Value. A null name matches none of the
					// branches and goes straight to the unknown-property handler below, with null
					// as the name.
					if ((text = (string)jsonReader.Value) != null)
					{
						// Names are compared with ordinal, case-sensitive equality, so "Layout" or
						// "LAYOUT" would not match here and would be handed to the
						// unknown-property handler.
						if (text == "layout")
						{
							// Each branch first advances from the property name to its value. A
							// false Read means the input ended between a name and its value, and
							// this is reported as truncation rather than leaving the member
							// silently unset.
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// An explicit JSON null clears the member instead of leaving its
							// previous value, so a later null for the same key resets it; the
							// nested reader is not called in that case.
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.PlotLayout = null;
								continue;
							}
							// The nested reader must consume the whole value and leave the reader
							// on its last token, otherwise the loop's next Read would not land on
							// the following property name or the EndObject.
							plotArea.PlotLayout = ChartJsonReader.ReadPlotLayout(jsonReader, handler);
							continue;
						}
						if (text == "spPr")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.PlotFrame = null;
								continue;
							}
							plotArea.PlotFrame = ChartJsonReader.ReadShapeProperties(jsonReader, handler);
							continue;
						}
						if (text == "extLst")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.PlotCaption = null;
								continue;
							}
							// The members written do not always echo the JSON key; here "extLst"
							// ends up in PlotCaption. Trace data by key rather than by member name
							// when changing a mapping.
							plotArea.PlotCaption = ChartJsonReader.ReadExtensionEntryList(jsonReader, handler);
							continue;
						}
						// Each chart-group key fills its own member, so a plot area that holds
						// both "areaChart" and "lineChart" ends with both AreaChart and LineChart
						// set.
						if (text == "areaChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.AreaChart = null;
								continue;
							}
							plotArea.AreaChart = ChartJsonReader.ReadAreaChartOrArray(jsonReader, handler);
							continue;
						}
						if (text == "area3DChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.Area3DChart = null;
								continue;
							}
							plotArea.Area3DChart = ChartJsonReader.ReadArea3dChart(jsonReader, handler);
							continue;
						}
						if (text == "lineChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.LineChart = null;
								continue;
							}
							plotArea.LineChart = ChartJsonReader.ReadLineChartOrArray(jsonReader, handler);
							continue;
						}
						if (text == "line3DChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.Line3DChart = null;
								continue;
							}
							plotArea.Line3DChart = ChartJsonReader.ReadLine3dChart(jsonReader, handler);
							continue;
						}
						if (text == "stockChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.StockChart = null;
								continue;
							}
							plotArea.StockChart = ChartJsonReader.ReadStockChartOrArray(jsonReader, handler);
							continue;
						}
						if (text == "radarChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.RadarChart = null;
								continue;
							}
							plotArea.RadarChart = ChartJsonReader.ReadRadarChart2(jsonReader, handler);
							continue;
						}
						if (text == "scatterChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.ScatterChart = null;
								continue;
							}
							plotArea.ScatterChart = ChartJsonReader.ReadScatterChartOrArray(jsonReader, handler);
							continue;
						}
						if (text == "pieChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.PieChart = null;
								continue;
							}
							plotArea.PieChart = ChartJsonReader.ReadPieChart(jsonReader, handler);
							continue;
						}
						if (text == "pie3DChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.Pie3DChart = null;
								continue;
							}
							plotArea.Pie3DChart = ChartJsonReader.ReadPie3dChart(jsonReader, handler);
							continue;
						}
						if (text == "doughnutChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.DoughnutChart = null;
								continue;
							}
							plotArea.DoughnutChart = ChartJsonReader.ReadDoughnutChart2(jsonReader, handler);
							continue;
						}
						if (text == "barChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.BarChart = null;
								continue;
							}
							plotArea.BarChart = ChartJsonReader.ReadBarChart2(jsonReader, handler);
							continue;
						}
						if (text == "bar3DChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.Bar3DChart = null;
								continue;
							}
							plotArea.Bar3DChart = ChartJsonReader.ReadBar3dChart(jsonReader, handler);
							continue;
						}
						if (text == "ofPieChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.OfPieChart = null;
								continue;
							}
							plotArea.OfPieChart = ChartJsonReader.ReadOfPieChart2(jsonReader, handler);
							continue;
						}
						if (text == "surfaceChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.SurfaceChart = null;
								continue;
							}
							plotArea.SurfaceChart = ChartJsonReader.ReadSurfaceChart3(jsonReader, handler);
							continue;
						}
						if (text == "surface3DChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.Surface3DChart = null;
								continue;
							}
							plotArea.Surface3DChart = ChartJsonReader.ReadSurface3dChart(jsonReader, handler);
							continue;
						}
						if (text == "bubbleChart")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.BubbleChart = null;
								continue;
							}
							plotArea.BubbleChart = ChartJsonReader.ReadBubbleChart2(jsonReader, handler);
							continue;
						}
						// Each axis key fills one member through a single reader call. A repeated
						// "valAx" key replaces the earlier result instead of adding to it.
						if (text == "valAx")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.ValueAxes = null;
								continue;
							}
							plotArea.ValueAxes = ChartJsonReader.ReadValueAxisArray(jsonReader, handler);
							continue;
						}
						if (text == "catAx")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.CategoryAxes = null;
								continue;
							}
							plotArea.CategoryAxes = ChartJsonReader.ReadCategoryAxisArray(jsonReader, handler);
							continue;
						}
						if (text == "dateAx")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.DateAxes = null;
								continue;
							}
							plotArea.DateAxes = ChartJsonReader.ReadDateAxisArray(jsonReader, handler);
							continue;
						}
						if (text == "serAx")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.SeriesAxes = null;
								continue;
							}
							plotArea.SeriesAxes = ChartJsonReader.ReadSeriesAxisArray(jsonReader, handler);
							continue;
						}
						// "n_" accepts only a scalar. Null clears Name, an array or object is
						// skipped through the handler under the "SjsCtPlotArea" tag, and any other
						// token is turned into a string.
						if (text == "n_")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.Name = null;
								continue;
							}
							if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
							{
								handler.SkipUnknownValue("SjsCtPlotArea", text, jsonReader);
								continue;
							}
							// Convert.ToString formats non-string scalars, so 12 becomes "12" and
							// true becomes "True". The string then passes through the
							// XmlEntityEscaper converter before it is stored in Name.
							plotArea.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(jsonReader.Value));
							continue;
						}
						else if (text == "c_")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								plotArea.Series = null;
								continue;
							}
							// The whole "c_" value is handed to ReadPlotAreaContents in one call,
							// and the result replaces Series; a null clears it.
							plotArea.Series = ChartJsonReader.ReadPlotAreaContents(jsonReader, handler);
							continue;
						}
					}
					// Reached for any name not listed above and for a null name. The handler
					// receives the type tag and the name, and the loop's next Read continues from
					// wherever the handler leaves the reader.
					handler.SkipUnknownProperty("SjsCtPlotArea", text, jsonReader);
					continue;
				}
				// Once a property has been handled, the only other acceptable token is the closing
				// EndObject. Anything else, such as a value with no name before it, means the loop
				// has lost its place, and loading stops with an exception.
				if (jsonReader.TokenType != JsonToken.EndObject)
				{
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				// Breaking here leaves the reader on the EndObject, which is the position the
				// caller's next step expects.
				break;
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads one area-chart-part object into a new ChartLegendModel. If the value is not an
		/// object, it passes the value to the handler and returns null. Only the axId and extLst
		/// properties are kept, through FillAreaChartPart.
		/// </summary>
		private static ChartLegendModel ReadAreaChartPart(JsonReader jsonReader, UnknownValueHandler handler)
		{
			// None means nothing has been read yet, so one Read is made first. This lets the
			// method start on a fresh reader as well as on a value token a parent loop has already
			// reached.
			if (jsonReader.TokenType == JsonToken.None)
			{
				jsonReader.Read();
			}
			// Only an object can be parsed. For a number, a string or an array, the handler is
			// given the "SjsCtAreaChartPart1" tag and the start-object marker as the expected
			// token, and null is returned for the parent to store. The fill loops in this file
			// test for JSON null before calling, so a null value does not arrive here from them.
			if (jsonReader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAreaChartPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			ChartLegendModel result = new ChartLegendModel();
			// The depth is recorded while the reader is on StartObject. Newtonsoft reports the
			// same Depth for the matching EndObject, so equality after the fill confirms that the
			// loop stopped on this object's own closing brace. For example, an object that is the
			// value of a top-level property has Depth 1, its own property names have Depth 2, and
			// its EndObject is back at Depth 1.
			int depth = jsonReader.Depth;
			// Steps from StartObject onto the first property name or, for {}, straight onto
			// EndObject, which is where the fill loop expects to start. Input that ends right
			// after the opening brace is reported as truncation.
			if (!jsonReader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// An empty object yields a ChartLegendModel with every member at its default, because
			// the fill loop breaks at once on the EndObject.
			ChartJsonReader.FillAreaChartPart(jsonReader, result, handler);
			// A different depth means the fill loop stopped somewhere other than this object's
			// EndObject, for example inside a nested value. That is treated as a position error,
			// not returned as a half-filled model.
			if (jsonReader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Uses the same loop contract as the plot-area loop: it starts on the first property name
		/// or on EndObject and ends on EndObject. Two keys are recognised: "axId" through
		/// ReadUnsignedInts into Entries, and "extLst" through ReadExtensionEntryList into Text.
		/// </summary>
		private static void FillAreaChartPart(JsonReader jsonReader, ChartLegendModel part, UnknownValueHandler handler)
		{
			do
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string text;
					if ((text = (string)jsonReader.Value) != null)
					{
						if (text == "axId")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								part.Entries = null;
								continue;
							}
							// The whole "axId" value goes to ReadUnsignedInts in one call. A
							// second "axId" key replaces Entries rather than extending it.
							part.Entries = ChartJsonReader.ReadUnsignedInts(jsonReader, handler);
							continue;
						}
						else if (text == "extLst")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								part.Text = null;
								continue;
							}
							part.Text = ChartJsonReader.ReadExtensionEntryList(jsonReader, handler);
							continue;
						}
					}
					// Unknown names, including a null name, are reported under the same
					// "SjsCtAreaChartPart1" tag that ReadAreaChartPart uses for a non-object
					// value, so both kinds of unexpected input are reported against one type.
					handler.SkipUnknownProperty("SjsCtAreaChartPart1", text, jsonReader);
					continue;
				}
				if (jsonReader.TokenType != JsonToken.EndObject)
				{
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads one data-point object into a new ChartBackdropModel, or returns null after passing
		/// a non-object value to the handler under "SjsCtDpt". It uses the same None, StartObject
		/// and depth steps as ReadAreaChartPart.
		/// </summary>
		private static ChartBackdropModel ReadDataPoint(JsonReader jsonReader, UnknownValueHandler handler)
		{
			if (jsonReader.TokenType == JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDpt", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			ChartBackdropModel result = new ChartBackdropModel();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ChartJsonReader.FillDataPoint(jsonReader, result, handler);
			if (jsonReader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Maps seven keys onto ChartBackdropModel members: two unsigned integers, two boolean
		/// elements, a marker, shape properties and an extension list. Anything else goes to the
		/// handler under "SjsCtDpt".
		/// </summary>
		private static void FillDataPoint(JsonReader jsonReader, ChartBackdropModel point, UnknownValueHandler handler)
		{
			do
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string text;
					if ((text = (string)jsonReader.Value) != null)
					{
						if (text == "idx")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								// A null "idx" clears FloorData. Any other value goes to the
								// unsigned-integer reader, which has to consume it fully for the
								// loop to stay in step.
								point.FloorData = null;
								continue;
							}
							// idx and explosion use the unsigned-integer element reader. The
							// boolean-style flags use DrawingJsonReader2.ReadBooleanElement.
							point.FloorData = ChartJsonReader.ReadUnsignedIntValue(jsonReader, handler);
							continue;
						}
						else if (text == "invertIfNegative")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								point.FloorFrame = null;
								continue;
							}
							point.FloorFrame = DrawingJsonReader2.ReadBooleanElement(jsonReader, handler);
							continue;
						}
						else if (text == "marker")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								point.FloorShape = null;
								continue;
							}
							// "marker" is read by ReadLineMarkerChart into FloorShape. Like every
							// branch, it relies on that reader stopping on the last token of the
							// marker value.
							point.FloorShape = ChartJsonReader.ReadLineMarkerChart(jsonReader, handler);
							continue;
						}
						else if (text == "bubble3D")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								point.WallFrame = null;
								continue;
							}
							point.WallFrame = DrawingJsonReader2.ReadBooleanElement(jsonReader, handler);
							continue;
						}
						else if (text == "explosion")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								point.WallData = null;
								continue;
							}
							// "explosion" uses the same unsigned-integer reader as "idx" but
							// writes WallData. The two are distinguished only by the member they
							// fill.
							point.WallData = ChartJsonReader.ReadUnsignedIntValue(jsonReader, handler);
							continue;
						}
						else if (text == "spPr")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								point.WallRegion = null;
								continue;
							}
							// "spPr" goes through ReadShapeProperties into WallRegion. The
							// plot-area, trendline, error-bar and shared-series loops in this file
							// use the same reader for their own "spPr" keys.
							point.WallRegion = ChartJsonReader.ReadShapeProperties(jsonReader, handler);
							continue;
						}
						else if (text == "extLst")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								point.WallText = null;
								continue;
							}
							point.WallText = ChartJsonReader.ReadExtensionEntryList(jsonReader, handler);
							continue;
						}
					}
					// An unrecognised or null property name on a data point is handed to the
					// handler. After the handler returns, the loop does not examine the skipped
					// value itself.
					handler.SkipUnknownProperty("SjsCtDpt", text, jsonReader);
					continue;
				}
				if (jsonReader.TokenType != JsonToken.EndObject)
				{
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads one trendline object into a new ChartModel3, or returns null after passing a
		/// non-object value to the handler under "SjsCtTrendline". The depth check works as in
		/// ReadAreaChartPart.
		/// </summary>
		private static ChartModel3 ReadTrendline(JsonReader jsonReader, UnknownValueHandler handler)
		{
			if (jsonReader.TokenType == JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtTrendline", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			ChartModel3 result = new ChartModel3();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ChartJsonReader.FillTrendline(jsonReader, result, handler);
			if (jsonReader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Recognises twelve trendline keys, each written to a single ChartModel3 member. Scalar
		/// settings go through small typed readers, and the nested label and extension list go
		/// through their own readers. Unmatched names go to the handler.
		/// </summary>
		private static void FillTrendline(JsonReader jsonReader, ChartModel3 trendline, UnknownValueHandler handler)
		{
			do
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string text;
					if ((text = (string)jsonReader.Value) != null)
					{
						if (text == "name")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.ShapeFormat = null;
								continue;
							}
							// "name" is read with ReadByRefString and stored in ShapeFormat; JSON
							// null clears it.
							trendline.ShapeFormat = ChartJsonReader.ReadByRefString(jsonReader, handler);
							continue;
						}
						else if (text == "spPr")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.FontFormat = null;
								continue;
							}
							trendline.FontFormat = ChartJsonReader.ReadShapeProperties(jsonReader, handler);
							continue;
						}
						else if (text == "trendlineType")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.AxisGroup = null;
								continue;
							}
							// "trendlineType" has its own reader, ReadTrendlineType, so the
							// accepted values are decided there and not in this loop.
							trendline.AxisGroup = ChartJsonReader.ReadTrendlineType(jsonReader, handler);
							continue;
						}
						else if (text == "order")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.LegendGroup = null;
								continue;
							}
							// "order" here uses ReadChartOrder and "period" uses ReadChartPeriod.
							// This differs from the "order" key of FillSeriesShared, which uses
							// ReadUnsignedIntValue, so changing one "order" mapping does not
							// affect the other.
							trendline.LegendGroup = ChartJsonReader.ReadChartOrder(jsonReader, handler);
							continue;
						}
						else if (text == "period")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.TitleGroup = null;
								continue;
							}
							trendline.TitleGroup = ChartJsonReader.ReadChartPeriod(jsonReader, handler);
							continue;
						}
						else if (text == "forward")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.LabelSet = null;
								continue;
							}
							// "forward", "backward" and "intercept" all come from ReadDoubleValue
							// and differ only in the target: LabelSet, ErrorBarSet and
							// TrendlineSet. Because the reader is the same, writing to the wrong
							// one of these members would still compile.
							trendline.LabelSet = ChartJsonReader.ReadDoubleValue(jsonReader, handler);
							continue;
						}
						else if (text == "backward")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.ErrorBarSet = null;
								continue;
							}
							trendline.ErrorBarSet = ChartJsonReader.ReadDoubleValue(jsonReader, handler);
							continue;
						}
						else if (text == "intercept")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.TrendlineSet = null;
								continue;
							}
							trendline.TrendlineSet = ChartJsonReader.ReadDoubleValue(jsonReader, handler);
							continue;
						}
						else if (text == "dispRSqr")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.BorderFormat = null;
								continue;
							}
							// "dispRSqr" is stored in BorderFormat and "dispEq" in OutlineFormat,
							// each read as a boolean element.
							trendline.BorderFormat = DrawingJsonReader2.ReadBooleanElement(jsonReader, handler);
							continue;
						}
						else if (text == "dispEq")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.OutlineFormat = null;
								continue;
							}
							trendline.OutlineFormat = DrawingJsonReader2.ReadBooleanElement(jsonReader, handler);
							continue;
						}
						else if (text == "trendlineLbl")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.PlotArea = null;
								continue;
							}
							// "trendlineLbl" is a nested object read by ReadTrendlineLabel into
							// PlotArea. Its own closing brace must be consumed there before
							// control returns to this loop.
							trendline.PlotArea = ChartJsonReader.ReadTrendlineLabel(jsonReader, handler);
							continue;
						}
						else if (text == "extLst")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								trendline.Layout = null;
								continue;
							}
							trendline.Layout = ChartJsonReader.ReadExtensionEntryList(jsonReader, handler);
							continue;
						}
					}
					// Unmatched trendline properties are reported under "SjsCtTrendline", the same
					// tag ReadTrendline uses for a non-object value.
					handler.SkipUnknownProperty("SjsCtTrendline", text, jsonReader);
					continue;
				}
				if (jsonReader.TokenType != JsonToken.EndObject)
				{
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads one error-bars object into a new SeriesModel through FillErrorBars. It returns
		/// null after passing a non-object value to the handler under "SjsCtErrBars".
		/// </summary>
		private static SeriesModel ReadErrorBars3(JsonReader jsonReader, UnknownValueHandler handler)
		{
			if (jsonReader.TokenType == JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtErrBars", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			SeriesModel result = new SeriesModel();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ChartJsonReader.FillErrorBars(jsonReader, result, handler);
			if (jsonReader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Recognises nine error-bar keys. Three are read by enum-like readers, one is a boolean
		/// element, two are numeric data sources, one is a double, and the last two are shape
		/// properties and an extension list.
		/// </summary>
		private static void FillErrorBars(JsonReader jsonReader, SeriesModel errorBars, UnknownValueHandler handler)
		{
			do
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string text;
					if ((text = (string)jsonReader.Value) != null)
					{
						if (text == "errDir")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.SeriesData = null;
								continue;
							}
							// "errDir", "errBarType" and "errValType" each have a dedicated reader
							// and fill SeriesData, MarkerData and LineData respectively.
							errorBars.SeriesData = ChartJsonReader.ReadErrorDirection(jsonReader, handler);
							continue;
						}
						else if (text == "errBarType")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.MarkerData = null;
								continue;
							}
							errorBars.MarkerData = ChartJsonReader.ReadErrorBarType(jsonReader, handler);
							continue;
						}
						else if (text == "errValType")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.LineData = null;
								continue;
							}
							errorBars.LineData = ChartJsonReader.ReadErrorValueType(jsonReader, handler);
							continue;
						}
						else if (text == "noEndCap")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.ValueFormat = null;
								continue;
							}
							// "noEndCap" is read as a boolean element into ValueFormat.
							errorBars.ValueFormat = DrawingJsonReader2.ReadBooleanElement(jsonReader, handler);
							continue;
						}
						else if (text == "plus")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.MinRange = null;
								continue;
							}
							// "plus" and "minus" are both numeric data sources read by
							// ReadNumDataSource, stored in MinRange and MaxRange respectively. A
							// null for either clears only that member.
							errorBars.MinRange = ChartJsonReader.ReadNumDataSource(jsonReader, handler);
							continue;
						}
						else if (text == "minus")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.MaxRange = null;
								continue;
							}
							errorBars.MaxRange = ChartJsonReader.ReadNumDataSource(jsonReader, handler);
							continue;
						}
						else if (text == "val")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.FillData = null;
								continue;
							}
							// "val" is a single double from ReadDoubleValue, unlike "plus" and
							// "minus", which are full data sources. A file may carry both forms,
							// and each is kept in its own member.
							errorBars.FillData = ChartJsonReader.ReadDoubleValue(jsonReader, handler);
							continue;
						}
						else if (text == "spPr")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.FontFormat = null;
								continue;
							}
							errorBars.FontFormat = ChartJsonReader.ReadShapeProperties(jsonReader, handler);
							continue;
						}
						else if (text == "extLst")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								errorBars.LayoutData = null;
								continue;
							}
							errorBars.LayoutData = ChartJsonReader.ReadExtensionEntryList(jsonReader, handler);
							continue;
						}
					}
					// Unmatched error-bar properties are reported under "SjsCtErrBars".
					handler.SkipUnknownProperty("SjsCtErrBars", text, jsonReader);
					continue;
				}
				if (jsonReader.TokenType != JsonToken.EndObject)
				{
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads one area-series-part object into a new ChartGroupData through FillAreaSeriesPart.
		/// It returns null after passing a non-object value to the handler under
		/// "SjsCtAreaSerPart1".
		/// </summary>
		private static ChartGroupData ReadAreaSeriesPart(JsonReader jsonReader, UnknownValueHandler handler)
		{
			if (jsonReader.TokenType == JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAreaSerPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			ChartGroupData result = new ChartGroupData();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ChartJsonReader.FillAreaSeriesPart(jsonReader, result, handler);
			if (jsonReader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Recognises seven series keys: data points, data labels, trendlines, error bars, category
		/// data, value data and an extension list. Each whole value is passed to its reader in one
		/// call.
		/// </summary>
		private static void FillAreaSeriesPart(JsonReader jsonReader, ChartGroupData seriesPart, UnknownValueHandler handler)
		{
			do
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string text;
					if ((text = (string)jsonReader.Value) != null)
					{
						if (text == "dPt")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								seriesPart.SeriesItems = null;
								continue;
							}
							// The whole "dPt" value is passed to ReadDataPoints, and the result
							// replaces SeriesItems. A repeated key therefore keeps only the last
							// set of points.
							seriesPart.SeriesItems = ChartJsonReader.ReadDataPoints(jsonReader, handler);
							continue;
						}
						else if (text == "dLbls")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								seriesPart.SeriesStyle = null;
								continue;
							}
							seriesPart.SeriesStyle = ChartJsonReader.ReadDataLabels2(jsonReader, handler);
							continue;
						}
						else if (text == "trendline")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								seriesPart.PointItems = null;
								continue;
							}
							// "trendline" is read by ReadTrendlines into PointItems. That reader
							// must leave the reader on the last token of the value, as every
							// branch requires.
							seriesPart.PointItems = ChartJsonReader.ReadTrendlines(jsonReader, handler);
							continue;
						}
						else if (text == "errBars")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								seriesPart.Options = null;
								continue;
							}
							// Error bars here are read through ReadErrorBars2. In this file
							// FillErrorBars is called from ReadErrorBars3, so editing
							// FillErrorBars affects this key only if ReadErrorBars2 reaches it as
							// well.
							seriesPart.Options = ChartJsonReader.ReadErrorBars2(jsonReader, handler);
							continue;
						}
						else if (text == "cat")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								seriesPart.ColorScheme = null;
								continue;
							}
							// "cat" is read by ReadAxDataSource into ColorScheme. "val" below uses
							// ReadNumDataSource, the same reader as the error-bar "plus" and
							// "minus" keys.
							seriesPart.ColorScheme = ChartJsonReader.ReadAxDataSource(jsonReader, handler);
							continue;
						}
						else if (text == "val")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								seriesPart.ValueRange = null;
								continue;
							}
							seriesPart.ValueRange = ChartJsonReader.ReadNumDataSource(jsonReader, handler);
							continue;
						}
						else if (text == "extLst")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								seriesPart.ChartLayout = null;
								continue;
							}
							seriesPart.ChartLayout = ChartJsonReader.ReadExtensionEntryList(jsonReader, handler);
							continue;
						}
					}
					// Unmatched series-part properties are reported under "SjsCtAreaSerPart1".
					handler.SkipUnknownProperty("SjsCtAreaSerPart1", text, jsonReader);
					continue;
				}
				if (jsonReader.TokenType != JsonToken.EndObject)
				{
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads the shared series fields (index, order, text and shape properties) into a new
		/// ChartAxisData. It returns null after passing a non-object value to the handler under
		/// "SjsEgSerShared".
		/// </summary>
		private static ChartAxisData ReadSeriesShared(JsonReader jsonReader, UnknownValueHandler handler)
		{
			if (jsonReader.TokenType == JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsEgSerShared", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			ChartAxisData result = new ChartAxisData();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			ChartJsonReader.FillSeriesShared(jsonReader, result, handler);
			if (jsonReader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Recognises four keys. "idx" and "order" are unsigned integers, "tx" is series text, and
		/// "spPr" is shape properties; every other name goes to the handler under "SjsEgSerShared".
		/// </summary>
		private static void FillSeriesShared(JsonReader jsonReader, ChartAxisData shared, UnknownValueHandler handler)
		{
			do
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string text;
					if ((text = (string)jsonReader.Value) != null)
					{
						if (text == "idx")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								shared.PrimaryAxis = null;
								continue;
							}
							// "idx" fills PrimaryAxis and "order" fills SecondaryAxis, both from
							// ReadUnsignedIntValue, so the two keys are told apart only by their
							// branch.
							shared.PrimaryAxis = ChartJsonReader.ReadUnsignedIntValue(jsonReader, handler);
							continue;
						}
						else if (text == "order")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								shared.SecondaryAxis = null;
								continue;
							}
							shared.SecondaryAxis = ChartJsonReader.ReadUnsignedIntValue(jsonReader, handler);
							continue;
						}
						else if (text == "tx")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								shared.AxisStyle = null;
								continue;
							}
							// "tx" is read by ReadSeriesText into AxisStyle, and "spPr" below by
							// ReadShapeProperties into TextFormat.
							shared.AxisStyle = ChartJsonReader.ReadSeriesText(jsonReader, handler);
							continue;
						}
						else if (text == "spPr")
						{
							if (!jsonReader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jsonReader.TokenType == JsonToken.Null)
							{
								shared.TextFormat = null;
								continue;
							}
							shared.TextFormat = ChartJsonReader.ReadShapeProperties(jsonReader, handler);
							continue;
						}
					}
					handler.SkipUnknownProperty("SjsEgSerShared", text, jsonReader);
					continue;
				}
				if (jsonReader.TokenType != JsonToken.EndObject)
				{
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
				break;
			}
			while (jsonReader.Read());
		}

		/// <summary>
		/// Reads one area-series object into a new ChartDataWrapper. It returns null after passing
		/// a non-object value to the handler under "SjsCtAreaSer". The same None, StartObject and
		/// depth steps as the other Read methods apply.
		/// </summary>
		private static ChartDataWrapper ReadAreaSeries2(JsonReader jsonReader, UnknownValueHandler handler)
		{
			if (jsonReader.TokenType == JsonToken.None)
			{
				jsonReader.Read();
			}
			if (jsonReader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAreaSer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
				return null;
			}
			ChartDataWrapper result = new ChartDataWrapper();
			int depth = jsonReader.Depth;
			if (!jsonReader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// The filling is delegated to PopulateChartSeries. The depth check that follows is the
			// only verification that it stopped on this object's EndObject, so it must leave the
			// reader there, as the fill loops in this file do.
			ChartJsonReader.PopulateChartSeries(jsonReader, result, handler);
			if (jsonReader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}
	}
}
