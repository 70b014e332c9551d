/*
 * Reads the JSON form of line, 3D line, stock and radar chart parts into chart model objects,
 * moving forward through a Newtonsoft JsonReader. Each Read method checks that the current token
 * opens an object and creates the target object. It then steps onto the first property, hands off
 * to the matching Populate loop, and checks that the reader ended back at the object's depth. Each
 * Populate loop dispatches on property names, passes each value to another reader method and
 * stores the result in a field of the target. The only state these methods share is the reader's
 * position, so every method must leave the reader on the last token it consumed. Unknown keys and
 * non-object values go to the UnknownValueHandler, which also creates the exceptions thrown for
 * structural errors.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Parses one line series object into a ChartDataView. The reader may be on the object's
        /// StartObject or may not have started yet. On success the method returns with the reader
        /// on the matching EndObject, so the caller's own loop can advance past it. If the value is
        /// not an object, the method skips it through the handler and returns null, and the calling
        /// Populate loop stores that null in its field.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView ReadLineSeries2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not consumed any token reports None, so one Read primes it. The
            // result of that Read is ignored: on empty input the token stays None, fails the
            // StartObject test below and goes down the skip path.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                // Any token other than StartObject is passed to SkipUnknownValue with the series
                // tag and the StartObject marker. The null return tells the caller that no object
                // was built.
                handler.SkipUnknownValue("SjsCtLineSer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView();
            // This is the depth of the opening brace. Newtonsoft reports the matching closing
            // brace at the same depth and the properties inside one level deeper. If the series
            // object is the value of a property at depth 1, its braces are both at depth 1 and its
            // own keys are at depth 2.
            int depth = reader.Depth;
            // Moves off the opening brace onto the first property name. For an empty object {} it
            // moves straight onto EndObject, so Populate returns at once and the result keeps its
            // default field values. A false return means the stream ended just after the opening
            // brace.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Populate fills the new object in place and stops on the closing brace when the input
            // is well formed.
            PopulateLineSeries(reader, result, handler);
            // Populate can also stop because its trailing Read returned false when the stream ran
            // out before the closing brace. The reader is then somewhere other than the opening
            // depth, and this check turns that into an exception instead of returning a
            // half-filled series.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// At the top of each pass the reader is on either a property name or the object's closing
        /// brace. For a known key the loop reads one token to reach the value, stores null or the
        /// parsed value, and the Read in the while condition moves on to the next key. This only
        /// works if every value reader leaves the reader on the last token of its own value. If a
        /// key appears twice, the later value overwrites the earlier one. Example:
        /// {"order":2,"smooth":null} stores the unsigned int in SecondaryMarker, sets Brush to
        /// null, then reaches EndObject and returns.
        /// </summary>
        private static void PopulateLineSeries(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    // Newtonsoft reports property names as strings, so this cast holds whenever
                    // the token is PropertyName.
                    string propertyName = (string)reader.Value;
                    switch (propertyName)
                    {
                    // The JSON keys go into fields whose names do not follow the keys: marker goes
                    // to TitleStyle, dPt to SeriesItems, dLbls to Legend, trendline to AxisItems
                    // and errBars to PlotRegion. This switch is the only place that pairs each key
                    // with its field, so renaming a key or a field must keep the pairs intact.
                    case "marker":
                        // Moves from the key onto its value. A false return means the stream ended
                        // right after a property name.
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        // An explicit JSON null is stored as null without calling the value
                        // reader, so the value readers are never handed a Null token from this
                        // loop.
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.TitleStyle = null;
                        }
                        else
                        {
                            target.TitleStyle = ReadLineMarkerChart(reader, handler);
                        }
                        break;
                    // The dPt value is parsed by ReadDataPoints and kept in SeriesItems. A null
                    // here clears any value set by an earlier dPt key in the same object.
                    case "dPt":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.SeriesItems = null;
                        }
                        else
                        {
                            target.SeriesItems = ReadDataPoints(reader, handler);
                        }
                        break;
                    // ReadDataLabels2 is the same reader used for dLbls in every chart-level loop
                    // in this file. At series level the result goes to Legend.
                    case "dLbls":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Legend = null;
                        }
                        else
                        {
                            target.Legend = ReadDataLabels2(reader, handler);
                        }
                        break;
                    // The trendline value is parsed by ReadTrendlines into AxisItems.
                    case "trendline":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.AxisItems = null;
                        }
                        else
                        {
                            target.AxisItems = ReadTrendlines(reader, handler);
                        }
                        break;
                    // The errBars value is parsed by ReadErrorBars2 into PlotRegion.
                    case "errBars":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.PlotRegion = null;
                        }
                        else
                        {
                            target.PlotRegion = ReadErrorBars2(reader, handler);
                        }
                        break;
                    // cat and val use different source readers: cat is read as an axis data source
                    // into FormatStyle, and val as a numeric data source into DataLabel.
                    case "cat":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FormatStyle = null;
                        }
                        else
                        {
                            target.FormatStyle = ReadAxDataSource(reader, handler);
                        }
                        break;
                    // val goes through ReadNumDataSource. Swapping the cat and val cases would
                    // feed each value to the wrong parser.
                    case "val":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.DataLabel = null;
                        }
                        else
                        {
                            target.DataLabel = ReadNumDataSource(reader, handler);
                        }
                        break;
                    // smooth is parsed as a boolean element by DrawingJsonReader2 and kept in
                    // Brush.
                    case "smooth":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Brush = null;
                        }
                        else
                        {
                            target.Brush = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                        }
                        break;
                    // The extLst value is parsed by ReadExtensionEntryList into FrameShape. Every
                    // Populate method in this file except PopulateUpDownBar routes extLst the same
                    // way.
                    case "extLst":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FrameShape = null;
                        }
                        else
                        {
                            target.FrameShape = ReadExtensionEntryList(reader, handler);
                        }
                        break;
                    // idx and order both use ReadUnsignedIntValue. idx is stored in PrimaryMarker
                    // and order in SecondaryMarker, so only the key decides which field receives
                    // the number.
                    case "idx":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.PrimaryMarker = null;
                        }
                        else
                        {
                            target.PrimaryMarker = ReadUnsignedIntValue(reader, handler);
                        }
                        break;
                    case "order":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.SecondaryMarker = null;
                        }
                        else
                        {
                            target.SecondaryMarker = ReadUnsignedIntValue(reader, handler);
                        }
                        break;
                    // The tx value is parsed by ReadSeriesText into NumberStyle.
                    case "tx":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.NumberStyle = null;
                        }
                        else
                        {
                            target.NumberStyle = ReadSeriesText(reader, handler);
                        }
                        break;
                    // The spPr value is parsed by ReadShapeProperties into Font, the same routing
                    // PopulateUpDownBar uses for its single key.
                    case "spPr":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Font = null;
                        }
                        else
                        {
                            target.Font = ReadShapeProperties(reader, handler);
                        }
                        break;
                    default:
                        // An unknown key is passed to SkipUnknownProperty with the series tag and
                        // the key. After this call the trailing Read must land on the next key or
                        // the closing brace. The handler therefore has to leave the reader on the
                        // last token of the value it skipped.
                        handler.SkipUnknownProperty("SjsCtLineSer", propertyName, reader);
                        break;
                    }
                    break;
                }
                // Returns without reading further, leaving the reader on the closing brace for the
                // depth check in ReadLineSeries2.
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                // Inside a well-formed object only a key or the closing brace can appear at this
                // point. Any other token, such as a comment token or a value a reader left
                // unconsumed, means the position is wrong, so the read stops with an exception.
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Builds a ChartPlot from the group of keys shared by line charts. It follows the same
        /// entry steps as ReadLineSeries2: prime the reader, require StartObject or skip and return
        /// null, step inside, populate, then verify the depth.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlot ReadLineChartShared(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsEgLineChartShared", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlot result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlot();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateLineChartShared(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Accepts only grouping, varyColors, ser, dLbls and dropLines. Any other key is skipped
        /// through the handler under the shared-group tag.
        /// </summary>
        private static void PopulateLineChartShared(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlot target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)reader.Value;
                    switch (propertyName)
                    {
                    // grouping is parsed by ReadChartGrouping into SeriesRef, the same field
                    // PopulateLineChart and PopulateLine3dChart use for this key.
                    case "grouping":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.SeriesRef = null;
                        }
                        else
                        {
                            target.SeriesRef = ReadChartGrouping(reader, handler);
                        }
                        break;
                    // varyColors is a boolean element stored in Brush here, while
                    // PopulateLineChart stores the same key in PlotBrush.
                    case "varyColors":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Brush = null;
                        }
                        else
                        {
                            target.Brush = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                        }
                        break;
                    // ser is parsed by ReadLineSeries, a separate method from ReadLineSeries2
                    // above, and the result goes to Plots.
                    case "ser":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Plots = null;
                        }
                        else
                        {
                            target.Plots = ReadLineSeries(reader, handler);
                        }
                        break;
                    case "dLbls":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Legend = null;
                        }
                        else
                        {
                            target.Legend = ReadDataLabels2(reader, handler);
                        }
                        break;
                    // dropLines is parsed by ReadChartLines2 into AxisSettings. PopulateLineChart
                    // routes this key to PlotAxisSettings instead.
                    case "dropLines":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.AxisSettings = null;
                        }
                        else
                        {
                            target.AxisSettings = ReadChartLines2(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsEgLineChartShared", propertyName, reader);
                        // In a do-while loop, continue jumps to the while condition, so
                        // reader.Read() still runs. The effect is the same as the break used for
                        // unknown keys in PopulateLineSeries.
                        continue;
                    }
                    break;
                }
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Builds a ChartPlotView for a line chart. Its single flat loop accepts every key of the
        /// shared group plus hiLowLines, upDownBars, marker, smooth, axId and extLst, so no
        /// separate shared-group read is needed.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotView ReadLineChart2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLineChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotView result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotView();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // On success the reader is left on the chart's closing brace, which the depth check
            // below relies on.
            PopulateLineChart(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Uses the same name-dispatch loop as PopulateLineSeries, but several keys land in fields
        /// that differ from those used by the shared group. The field assignments below are
        /// therefore specific to ChartPlotView.
        /// </summary>
        private static void PopulateLineChart(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotView target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)reader.Value;
                    switch (propertyName)
                    {
                    // hiLowLines and dropLines are both parsed by ReadChartLines2. hiLowLines goes
                    // to RenderAxisSettings and dropLines to PlotAxisSettings, so the two kinds of
                    // lines are kept apart.
                    case "hiLowLines":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.RenderAxisSettings = null;
                        }
                        else
                        {
                            target.RenderAxisSettings = ReadChartLines2(reader, handler);
                        }
                        break;
                    // upDownBars is parsed by ReadUpDownBars, defined below, and the resulting
                    // ChartLabelData is kept in LabelSettings.
                    case "upDownBars":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.LabelSettings = null;
                        }
                        else
                        {
                            target.LabelSettings = ReadUpDownBars(reader, handler);
                        }
                        break;
                    // At chart level, marker is a plain boolean element stored in RenderBrush. At
                    // series level the same key is parsed by ReadLineMarkerChart into TitleStyle.
                    case "marker":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.RenderBrush = null;
                        }
                        else
                        {
                            target.RenderBrush = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                        }
                        break;
                    // smooth is also a boolean element here, stored in RenderSecondaryBrush. The
                    // series-level smooth goes to Brush instead.
                    case "smooth":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.RenderSecondaryBrush = null;
                        }
                        else
                        {
                            target.RenderSecondaryBrush = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                        }
                        break;
                    // axId is parsed by ReadUnsignedInts into Markers, the same routing used in
                    // the stock and 3D parts.
                    case "axId":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Markers = null;
                        }
                        else
                        {
                            target.Markers = ReadUnsignedInts(reader, handler);
                        }
                        break;
                    case "extLst":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FrameShape = null;
                        }
                        else
                        {
                            target.FrameShape = ReadExtensionEntryList(reader, handler);
                        }
                        break;
                    case "grouping":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.SeriesRef = null;
                        }
                        else
                        {
                            target.SeriesRef = ReadChartGrouping(reader, handler);
                        }
                        break;
                    // varyColors goes to PlotBrush for this type, not Brush as in
                    // ReadLineChartShared and PopulateLine3dChart.
                    case "varyColors":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.PlotBrush = null;
                        }
                        else
                        {
                            target.PlotBrush = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                        }
                        break;
                    // ser uses ReadLineSeries here as in every chart-level loop in this file, and
                    // the result goes to Plots.
                    case "ser":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Plots = null;
                        }
                        else
                        {
                            target.Plots = ReadLineSeries(reader, handler);
                        }
                        break;
                    case "dLbls":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Legend = null;
                        }
                        else
                        {
                            target.Legend = ReadDataLabels2(reader, handler);
                        }
                        break;
                    // Because dropLines goes to PlotAxisSettings and hiLowLines to
                    // RenderAxisSettings, a chart that has both keeps both values.
                    case "dropLines":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.PlotAxisSettings = null;
                        }
                        else
                        {
                            target.PlotAxisSettings = ReadChartLines2(reader, handler);
                        }
                        break;
                    default:
                        // An unknown key is skipped under the line chart tag, and the following
                        // break still reaches the loop's Read.
                        handler.SkipUnknownProperty("SjsCtLineChart", propertyName, reader);
                        break;
                    }
                    break;
                }
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads the up/down bar group into a ChartLabelData, using the same entry and depth checks
        /// as the other Read methods. Both PopulateLineChart and PopulateStockChart call it for
        /// their upDownBars key.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelData ReadUpDownBars(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtUpDownBars", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelData result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelData();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateUpDownBars(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Accepts gapWidth, upBars, downBars and extLst, and skips every other key under the
        /// up/down bars tag.
        /// </summary>
        private static void PopulateUpDownBars(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)reader.Value;
                    switch (propertyName)
                    {
                    // gapWidth is parsed by ReadGapAmount into RangeSpan. The 3D parts use the
                    // same reader and field for their gapDepth key.
                    case "gapWidth":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.RangeSpan = null;
                        }
                        else
                        {
                            target.RangeSpan = ReadGapAmount(reader, handler);
                        }
                        break;
                    // upBars and downBars share ReadUpDownBar. The up bar goes to TextSettings and
                    // the down bar to SecondaryTextSettings, so the key alone decides which bar is
                    // which.
                    case "upBars":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.TextSettings = null;
                        }
                        else
                        {
                            target.TextSettings = ReadUpDownBar(reader, handler);
                        }
                        break;
                    // A null downBars clears only SecondaryTextSettings and leaves the up bar as
                    // it was.
                    case "downBars":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.SecondaryTextSettings = null;
                        }
                        else
                        {
                            target.SecondaryTextSettings = ReadUpDownBar(reader, handler);
                        }
                        break;
                    case "extLst":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FrameShape = null;
                        }
                        else
                        {
                            target.FrameShape = ReadExtensionEntryList(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCtUpDownBars", propertyName, reader);
                        // As in PopulateLineChartShared, continue still runs the loop's Read, so
                        // the skipped key is stepped past.
                        continue;
                    }
                    break;
                }
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads a single up or down bar into a ChartTextData. Its only recognised content is the
        /// shape properties.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartTextData ReadUpDownBar(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtUpDownBar", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartTextData result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartTextData();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateUpDownBar(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// With one known key, an if statement replaces the name switch. Every other key is passed
        /// to the handler under the up/down bar tag.
        /// </summary>
        private static void PopulateUpDownBar(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartTextData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)reader.Value;
                    // spPr is parsed by ReadShapeProperties into Font. A null value clears Font.
                    if (propertyName == "spPr")
                    {
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Font = null;
                        }
                        else
                        {
                            target.Font = ReadShapeProperties(reader, handler);
                        }
                    }
                    else
                    {
                        handler.SkipUnknownProperty("SjsCtUpDownBar", propertyName, reader);
                    }
                    // This break leaves the token switch, not the loop, so the while condition's
                    // Read moves to the next key.
                    break;
                }
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Builds a ChartSeriesData2 from the 3D line chart keys gapDepth, axId and extLst only. It
        /// uses the same prime, check, populate and depth-verify sequence as the other Read
        /// methods.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData2 ReadLine3dChartPart1(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLine3dchartPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData2 result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData2();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateLine3dChartPart1(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Any key other than the three accepted ones is skipped under the 3D part tag.
        /// </summary>
        private static void PopulateLine3dChartPart1(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)reader.Value;
                    switch (propertyName)
                    {
                    // gapDepth is parsed by ReadGapAmount into RangeSpan, the same field gapWidth
                    // fills in PopulateUpDownBars.
                    case "gapDepth":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.RangeSpan = null;
                        }
                        else
                        {
                            target.RangeSpan = ReadGapAmount(reader, handler);
                        }
                        break;
                    case "axId":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Markers = null;
                        }
                        else
                        {
                            target.Markers = ReadUnsignedInts(reader, handler);
                        }
                        break;
                    case "extLst":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FrameShape = null;
                        }
                        else
                        {
                            target.FrameShape = ReadExtensionEntryList(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCtLine3dchartPart1", propertyName, reader);
                        // The continue still evaluates reader.Read(), so the loop advances past
                        // the skipped value.
                        continue;
                    }
                    break;
                }
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Builds a ChartSeriesView for a 3D line chart. Its single loop accepts the three keys of
        /// ReadLine3dChartPart1 plus the shared-group keys grouping, varyColors, ser, dLbls and
        /// dropLines.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesView ReadLine3dChart(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLine3dchart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesView result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesView();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateLine3dChart(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// The field routing matches the pieces it combines: the 3D keys fill the same fields as in
        /// PopulateLine3dChartPart1, and the shared keys fill the same fields as in
        /// PopulateLineChartShared.
        /// </summary>
        private static void PopulateLine3dChart(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesView target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)reader.Value;
                    switch (propertyName)
                    {
                    // gapDepth again goes to RangeSpan, so a duplicate gapDepth key overwrites the
                    // first value.
                    case "gapDepth":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.RangeSpan = null;
                        }
                        else
                        {
                            target.RangeSpan = ReadGapAmount(reader, handler);
                        }
                        break;
                    case "axId":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Markers = null;
                        }
                        else
                        {
                            target.Markers = ReadUnsignedInts(reader, handler);
                        }
                        break;
                    case "extLst":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FrameShape = null;
                        }
                        else
                        {
                            target.FrameShape = ReadExtensionEntryList(reader, handler);
                        }
                        break;
                    case "grouping":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.SeriesRef = null;
                        }
                        else
                        {
                            target.SeriesRef = ReadChartGrouping(reader, handler);
                        }
                        break;
                    case "varyColors":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Brush = null;
                        }
                        else
                        {
                            target.Brush = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                        }
                        break;
                    // ser is parsed by ReadLineSeries into Plots, as in the 2D line chart.
                    case "ser":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Plots = null;
                        }
                        else
                        {
                            target.Plots = ReadLineSeries(reader, handler);
                        }
                        break;
                    case "dLbls":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Legend = null;
                        }
                        else
                        {
                            target.Legend = ReadDataLabels2(reader, handler);
                        }
                        break;
                    // dropLines goes to AxisSettings here, matching the shared group rather than
                    // PopulateLineChart.
                    case "dropLines":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.AxisSettings = null;
                        }
                        else
                        {
                            target.AxisSettings = ReadChartLines2(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCtLine3dchart", propertyName, reader);
                        break;
                    }
                    break;
                }
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Builds a ChartAreaData for a stock chart with the same entry and depth checks. It has no
        /// grouping or varyColors case, so those keys are passed to the handler as unknown.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaData ReadStockChart2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtStockChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaData result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaData();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateStockChart(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Accepts ser, dLbls, dropLines, hiLowLines, upDownBars, axId and extLst. All other keys
        /// are skipped under the stock chart tag.
        /// </summary>
        private static void PopulateStockChart(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)reader.Value;
                    switch (propertyName)
                    {
                    // ser is parsed by ReadLineSeries into Plots.
                    case "ser":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Plots = null;
                        }
                        else
                        {
                            target.Plots = ReadLineSeries(reader, handler);
                        }
                        break;
                    case "dLbls":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Legend = null;
                        }
                        else
                        {
                            target.Legend = ReadDataLabels2(reader, handler);
                        }
                        break;
                    // dropLines goes to AxisSettings, while hiLowLines, parsed by the same
                    // ReadChartLines2, goes to SecondaryAxisSettings, so the two are kept apart.
                    case "dropLines":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.AxisSettings = null;
                        }
                        else
                        {
                            target.AxisSettings = ReadChartLines2(reader, handler);
                        }
                        break;
                    // Unlike PopulateLineChart, which uses RenderAxisSettings for hiLowLines, this
                    // type stores it in SecondaryAxisSettings.
                    case "hiLowLines":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.SecondaryAxisSettings = null;
                        }
                        else
                        {
                            target.SecondaryAxisSettings = ReadChartLines2(reader, handler);
                        }
                        break;
                    // upDownBars is parsed by ReadUpDownBars into LabelSettings, as in the line
                    // chart.
                    case "upDownBars":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.LabelSettings = null;
                        }
                        else
                        {
                            target.LabelSettings = ReadUpDownBars(reader, handler);
                        }
                        break;
                    // axId is parsed by ReadUnsignedInts into Markers.
                    case "axId":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Markers = null;
                        }
                        else
                        {
                            target.Markers = ReadUnsignedInts(reader, handler);
                        }
                        break;
                    case "extLst":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FrameShape = null;
                        }
                        else
                        {
                            target.FrameShape = ReadExtensionEntryList(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCtStockChart", propertyName, reader);
                        break;
                    }
                    break;
                }
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Builds a ChartFrameData for a radar series with the same entry and depth checks. It
        /// accepts the line series keys except trendline, errBars, smooth, idx, order, tx and spPr,
        /// which are skipped here as unknown.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameData ReadRadarSeriesPart1(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRadarSerPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameData result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameData();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateRadarSeriesPart1(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// The keys it accepts land in the same fields PopulateLineSeries uses: marker in
        /// TitleStyle, dPt in SeriesItems, dLbls in Legend, cat in FormatStyle, val in DataLabel
        /// and extLst in FrameShape.
        /// </summary>
        private static void PopulateRadarSeriesPart1(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                case Newtonsoft.Json.JsonToken.PropertyName:
                {
                    string propertyName = (string)reader.Value;
                    switch (propertyName)
                    {
                    // marker is parsed by ReadLineMarkerChart, as at line series level, and not as
                    // a boolean element.
                    case "marker":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.TitleStyle = null;
                        }
                        else
                        {
                            target.TitleStyle = ReadLineMarkerChart(reader, handler);
                        }
                        break;
                    case "dPt":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.SeriesItems = null;
                        }
                        else
                        {
                            target.SeriesItems = ReadDataPoints(reader, handler);
                        }
                        break;
                    case "dLbls":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.Legend = null;
                        }
                        else
                        {
                            target.Legend = ReadDataLabels2(reader, handler);
                        }
                        break;
                    // cat is parsed as an axis data source and val as a numeric data source, as
                    // for line series.
                    case "cat":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FormatStyle = null;
                        }
                        else
                        {
                            target.FormatStyle = ReadAxDataSource(reader, handler);
                        }
                        break;
                    case "val":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.DataLabel = null;
                        }
                        else
                        {
                            target.DataLabel = ReadNumDataSource(reader, handler);
                        }
                        break;
                    case "extLst":
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                        {
                            target.FrameShape = null;
                        }
                        else
                        {
                            target.FrameShape = ReadExtensionEntryList(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCtRadarSerPart1", propertyName, reader);
                        // The continue runs the loop's Read, so the skipped key and its value are
                        // stepped past before the next pass.
                        continue;
                    }
                    break;
                }
                // Returns on the closing brace so that ReadRadarSeriesPart1 finds the reader back
                // at the opening depth.
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
    }
}
