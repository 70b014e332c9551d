/*
 * Builds Chart model objects from JSON for radar charts, scatter charts and parts of pie charts
 * and series, by walking a Newtonsoft.Json JsonReader token by token. Each element has an entry
 * method. It checks for a StartObject, records its depth, steps inside and passes the reader to a
 * matching properties loop, then checks that the reader came back to the same depth. The loop
 * dispatches on each property name. A JSON null sets the target member to null; any other value is
 * filled by a nested reader. Unknown names and non-object values go to the UnknownValueHandler
 * under the element's tag string. The only state is the shared reader, and every nested reader
 * must leave it on the last token of the value it consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Reads one radar-series object into a new Chart.ChartFrameView, or returns null when the
        /// current token does not start an object. On success the reader is left on the object's
        /// closing EndObject, not past it, so a caller that loops with Read moves on to the next
        /// sibling token. Every entry method in this class repeats the same steps: advance an
        /// unstarted reader, pass non-objects to the handler, step inside, run the properties loop,
        /// verify the depth.
        /// </summary>
        private static Chart.ChartFrameView ReadRadarSeries2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not been read yet reports None, and one Read moves it onto the
            // first token, so this method works at the top of a stream as well as on a nested
            // value. The return value of that Read is ignored: on empty input the token stays
            // None, which then fails the StartObject test below.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // Scalars and arrays are not accepted here. The handler receives the element's tag and
            // the StartObjectMarker so it can report or skip the value, and null is returned
            // without creating a ChartFrameView.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRadarSer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartFrameView();
            // Depth is captured while the reader still sits on the StartObject. Json.NET gives an
            // object's EndObject the same depth as its StartObject, and the check after the loop
            // compares against this number. For an object that opens at depth 1, its property
            // names are at depth 2 and its EndObject is back at depth 1.
            var depth = reader.Depth;
            // Stepping past StartObject puts the reader on the first property name, or straight
            // onto EndObject for an empty object. Input that ends right after the opening brace
            // raises the truncation exception instead of returning a half-built object.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The loop fills result in place and returns with the reader on the EndObject where it
            // stopped.
            ReadRadarSeriesProperties(reader, result, handler);
            // Catches a loop that stopped somewhere other than this object's own EndObject, for
            // example when the input ran out and the loop ended because Read returned false. The
            // reader is then not necessarily at the recorded depth, and a mismatch becomes an
            // exception instead of a partly filled result.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            // For an empty object the loop returns at once, and the ChartFrameView comes back with
            // every member at its initial value.
            return result;
        }

        /// <summary>
        /// Property loop for a radar series. It maps ten known names onto members of the
        /// ChartFrameView and passes every other name to the handler. It expects to start on the
        /// first token inside the object and ends on that object's EndObject. Property order in the
        /// JSON does not matter. When a name occurs twice, the later value overwrites the earlier
        /// one, and a later null clears an object read earlier.
        /// </summary>
        private static void ReadRadarSeriesProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartFrameView target, UnknownValueHandler handler)
        {
            // A do-while is used because the entry method has already advanced onto the first
            // inner token; testing before reading keeps that token from being skipped. Each pass
            // ends with the reader on the last token it consumed, and the trailing Read moves to
            // the next property name or to EndObject.
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // For a PropertyName token Json.NET stores the name as a string in Value,
                        // so the cast yields the key the switch compares.
                        var propertyName = reader.Value as string;
                        switch (propertyName)
                        {
                            // Each known property follows the same three steps: advance from the
                            // name to its value, treat a JSON null as clearing the member,
                            // otherwise let a dedicated reader consume the value. That reader has
                            // to stop on the value's last token, or the loop's next Read would
                            // land inside the value. Here marker is read by ReadLineMarkerChart
                            // and kept in TitleStyle.
                            case "marker":
                                // A property name with nothing after it means the input ended in
                                // the middle of a property, and this is reported as truncation.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // Null is tested before the nested reader is called. An explicit
                                // null therefore leaves the member null and does not go through
                                // the handler as a non-object value.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.TitleStyle = null;
                                }
                                else
                                {
                                    target.TitleStyle = ChartJsonReader.ReadLineMarkerChart(reader, handler);
                                }

                                break;

                            // Data points are assigned as a whole from ReadDataPoints. A second
                            // dPt in the same object replaces the first collection and does not
                            // add to it.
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
                                    target.SeriesItems = ChartJsonReader.ReadDataPoints(reader, handler);
                                }

                                break;

                            // dLbls is read with ReadDataLabels2, the same reader that the radar
                            // chart group, both scatter series readers, the scatter chart and the
                            // pie series part use for their own dLbls.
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
                                    target.Legend = ChartJsonReader.ReadDataLabels2(reader, handler);
                                }

                                break;

                            // Categories are read with ReadAxDataSource, while values under val
                            // use ReadNumDataSource, so the two keys are not interchangeable. The
                            // category result goes into FormatStyle, the same member the scatter
                            // readers fill from xVal.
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
                                    target.FormatStyle = ChartJsonReader.ReadAxDataSource(reader, handler);
                                }

                                break;

                            // val fills DataLabel through ReadNumDataSource, the same member and
                            // reader that the scatter series readers use for yVal.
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
                                    target.DataLabel = ChartJsonReader.ReadNumDataSource(reader, handler);
                                }

                                break;

                            // Extension lists are read by ReadExtensionEntryList into FrameShape.
                            // Every other reader in this class does the same, except the pie
                            // series part, which stores its list in Frame.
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
                                    target.FrameShape = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                }

                                break;

                            // idx and order are each read as one unsigned integer by
                            // ReadUnsignedIntValue, into PrimaryMarker and SecondaryMarker. This
                            // loop never compares the two, so equal values or values in any
                            // sequence are passed through as the nested reader returns them.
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
                                    target.PrimaryMarker = ChartJsonReader.ReadUnsignedIntValue(reader, handler);
                                }

                                break;

                            // order is handled independently of idx. If only one of them appears,
                            // the other member keeps whatever value the new object started with.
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
                                    target.SecondaryMarker = ChartJsonReader.ReadUnsignedIntValue(reader, handler);
                                }

                                break;

                            // tx and spPr complete the keys that this radar series shares with the
                            // full scatter series reader, and both readers store them in the same
                            // members, NumberStyle and Font.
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
                                    target.NumberStyle = ChartJsonReader.ReadSeriesText(reader, handler);
                                }

                                break;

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
                                    target.Font = ChartJsonReader.ReadShapeProperties(reader, handler);
                                }

                                break;

                            // Any name not matched above goes to SkipUnknownProperty with the same
                            // tag the entry method uses, and the handler decides whether to skip
                            // it or fail. The string switch is case-sensitive, so a differently
                            // cased key also lands here. For the loop to continue in step, the
                            // handler has to leave the reader on the last token of the skipped
                            // value.
                            default:
                                handler.SkipUnknownProperty("SjsCtRadarSer", propertyName, reader);
                                break;
                        }

                        break;
                    // EndObject ends the object. Returning without another Read leaves the reader
                    // on it, so the entry method's depth check compares this token with the
                    // StartObject.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // At this level only property names and the closing brace can appear, because
                    // each value is consumed by the case that read its name. Any other token means
                    // the reader has lost its place, and the whole read fails.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a radar chart group object into a Chart.ChartGroupData2. The entry steps match
        /// those of the radar series reader: an unstarted reader is advanced once, a non-object
        /// goes to the handler under the SjsCtRadarChart tag and yields null, and the depth is
        /// checked after the loop.
        /// </summary>
        private static Chart.ChartGroupData2 ReadRadarChart2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A group given as a scalar or an array is not parsed. The caller receives null, and
            // the handler has already seen the value.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRadarChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartGroupData2();
            // The StartObject depth is recorded so the check below can confirm that the loop
            // finished on the group's own EndObject and not on the EndObject of a nested series or
            // style.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadRadarChartProperties(reader, result, handler);
            // When a nested reader such as the one for ser has left the reader at the wrong level,
            // the mismatch shows up here as an exception rather than as a silently shortened
            // group.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Six names are recognized for the chart group. The nested readers for ser and radarStyle
        /// go deeper into the tree, so the group relies on each of them returning with the reader
        /// on its own last token. ReadRadarStyle, further down, does this by stopping on its
        /// EndObject.
        /// </summary>
        private static void ReadRadarChartProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartGroupData2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        var propertyName = reader.Value as string;
                        switch (propertyName)
                        {
                            // radarStyle is an object whose only recognized member is val, and the
                            // returned ChartCaption goes into ChartTitle. If the value is not an
                            // object, ReadRadarStyle returns null after calling the handler, so
                            // ChartTitle ends up null, the same as for an explicit null.
                            case "radarStyle":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.ChartTitle = null;
                                }
                                else
                                {
                                    target.ChartTitle = ChartJsonReader.ReadRadarStyle(reader, handler);
                                }

                                break;
                            // varyColors is parsed by DrawingJsonReader2.ReadBooleanElement, a
                            // reader outside this class, and kept in Brush.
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
                            // All series arrive under the single key ser and are read by one call
                            // to ReadRadarSeries. Its result replaces Frames as a whole, so a
                            // repeated ser key keeps only the last one.
                            case "ser":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frames = null;
                                }
                                else
                                {
                                    target.Frames = ChartJsonReader.ReadRadarSeries(reader, handler);
                                }

                                break;
                            // Data labels at group level use a member named Legend, as the
                            // series-level readers do, but the value is stored on the group
                            // object.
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
                                    target.Legend = ChartJsonReader.ReadDataLabels2(reader, handler);
                                }

                                break;
                            // axId is read as a set by ReadUnsignedInts and stored in Markers. idx
                            // and order in the series readers are read one value at a time
                            // instead.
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
                                    target.Markers = ChartJsonReader.ReadUnsignedInts(reader, handler);
                                }

                                break;
                            // The group's extension list is kept in FrameShape, the same member
                            // the series readers use for theirs.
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
                                    target.FrameShape = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            // Unknown group properties are reported under SjsCtRadarChart. The
                            // series and style readers use their own tags, so the handler can tell
                            // at which level an unexpected name appeared.
                            default:
                                handler.SkipUnknownProperty("SjsCtRadarChart", propertyName, reader);
                                break;
                        }

                        break;
                    // Returning on EndObject without reading past it is what lets ReadRadarChart2
                    // verify the depth.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Any token other than a property name or the closing brace fails the read.
                    // This includes a bare value that a nested reader left unconsumed.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a radar style object into a Chart.ChartCaption, the type ReadRadarChartProperties
        /// stores in ChartTitle. A non-object is passed to the handler under SjsCtRadarStyle and
        /// yields null.
        /// </summary>
        private static Chart.ChartCaption ReadRadarStyle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // Style values given as a bare string instead of an object are rejected here, so
            // {"radarStyle": "x"} leaves ChartTitle null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRadarStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartCaption();
            // Same depth bookkeeping as the other entry methods: the EndObject found by the loop
            // must match this StartObject's depth.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // With only one recognized member, the loop either stores Text or skips the contents;
            // it returns on the style's EndObject.
            ReadRadarStyleProperties(reader, result, handler);
            // A style object that is cut off before its closing brace is caught here once the loop
            // has ended.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// The style has a single recognized key, val, which becomes Text. Every other key is
        /// passed to the handler, and val given as an object or array is skipped without setting
        /// Text.
        /// </summary>
        private static void ReadRadarStyleProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartCaption target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        var propertyName = reader.Value as string;
                        // The comparison is ordinal and case-sensitive, so "Val" is treated as an
                        // unknown property.
                        if (propertyName == "val")
                        {
                            // The name is consumed first; a missing value after it is treated as
                            // truncation, as everywhere else in this class.
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            // An explicit null sets Text to null; it is not treated as an error.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                     reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                            {
                                // An object or array under val goes to SkipUnknownValue with the
                                // property name, not the StartObjectMarker the entry methods pass,
                                // and Text is not assigned in this case.
                                handler.SkipUnknownValue("SjsCtRadarStyle", propertyName, reader);
                            }
                            else
                            {
                                // Any scalar is accepted. Convert.ToString turns the token's Value
                                // into text, so a number 5 becomes "5" and a boolean true becomes
                                // "True". That text then passes through the ValueConverter built
                                // on XmlEntityEscaper before it is stored.
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            // Keys other than val are reported under SjsCtRadarStyle and left to
                            // the handler to skip.
                            handler.SkipUnknownProperty("SjsCtRadarStyle", propertyName, reader);
                        }

                        break;
                    // The style's EndObject ends the loop and stays current for the depth check in
                    // ReadRadarStyle.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // A stray token inside the style object, outside any property, fails the read.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads the subset of scatter-series properties into a Chart.ChartOptions2. This subset
        /// leaves out idx, order, tx and spPr, which ReadScatterSeries2 also handles; under this
        /// reader those four names go to the handler as unknown.
        /// </summary>
        private static Chart.ChartOptions2 ReadScatterSeriesPart(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A part given as anything but an object is passed to the handler under
            // SjsCtScatterSerPart1 and returns null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtScatterSerPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartOptions2();
            // The depth of the opening brace is kept for comparison with the EndObject the loop
            // stops on.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The loop fills the nine recognized members of result in place.
            ReadScatterSeriesPartProperties(reader, result, handler);
            // A mismatch here means the loop ended somewhere other than this part's closing brace,
            // for instance when the input ran out.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Nine names are recognized, and each fills a member whose name it shares with
        /// ReadScatterSeriesProperties. Code that reads a ChartOptions2 or a ChartOptionsView can
        /// therefore find marker, data points, labels, trendlines, error bars, x and y values,
        /// smooth and extensions in the same places. A JSON null clears the member, and a repeated
        /// key overwrites it.
        /// </summary>
        private static void ReadScatterSeriesPartProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartOptions2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        var propertyName = reader.Value as string;
                        switch (propertyName)
                        {
                            // marker is read by ReadLineMarkerChart into TitleStyle, as in the
                            // radar series and full scatter series readers.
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
                                    target.TitleStyle = ChartJsonReader.ReadLineMarkerChart(reader, handler);
                                }

                                break;

                            // dPt replaces SeriesItems with the collection returned by
                            // ReadDataPoints.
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
                                    target.SeriesItems = ChartJsonReader.ReadDataPoints(reader, handler);
                                }

                                break;

                            // Series-level labels go through ReadDataLabels2 into Legend.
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
                                    target.Legend = ChartJsonReader.ReadDataLabels2(reader, handler);
                                }

                                break;

                            // Trendlines are read by ReadTrendlines into AxisItems. As with dPt, a
                            // repeated key replaces the earlier value and does not add to it.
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
                                    target.AxisItems = ChartJsonReader.ReadTrendlines(reader, handler);
                                }

                                break;

                            // Error bars use ReadErrorBars2 and are stored in PlotRegion.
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
                                    target.PlotRegion = ChartJsonReader.ReadErrorBars2(reader, handler);
                                }

                                break;

                            // xVal and yVal use different readers: xVal takes what
                            // ReadAxDataSource accepts, while yVal is limited to
                            // ReadNumDataSource. They fill FormatStyle and DataLabel, the members
                            // the radar series uses for cat and val.
                            case "xVal":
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
                                    target.FormatStyle = ChartJsonReader.ReadAxDataSource(reader, handler);
                                }

                                break;

                            // yVal is read as a numeric source only; no category reader is tried
                            // for it.
                            case "yVal":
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
                                    target.DataLabel = ChartJsonReader.ReadNumDataSource(reader, handler);
                                }

                                break;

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
                                    // "smooth" goes to Brush through DrawingJsonReader2.ReadBooleanElement, the same
                                    // reader and member the chart group uses for "varyColors".
                                    target.Brush = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                }

                                break;

                            // The part's extension list is read into FrameShape.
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
                                    target.FrameShape = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                }

                                break;

                            // Unknown names are reported under SjsCtScatterSerPart1 rather than
                            // SjsCtScatterSer, so the handler can tell which of the two scatter
                            // series readers met them.
                            default:
                                handler.SkipUnknownProperty("SjsCtScatterSerPart1", propertyName, reader);
                                break;
                        }

                        break;
                    // The part's closing brace ends the loop with the reader left on it.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Only property names or EndObject are valid at this level, so anything else
                    // fails the read.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a complete scatter series into a Chart.ChartOptionsView. Unlike
        /// ReadScatterSeriesPart, the loop also accepts idx, order, tx and spPr. Entry behaviour is
        /// the same: an unstarted reader is advanced, a non-object is passed to the handler and
        /// yields null, and the depth is checked after the loop.
        /// </summary>
        private static Chart.ChartOptionsView ReadScatterSeries2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A series value that is not an object is reported under SjsCtScatterSer and yields
            // null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtScatterSer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartOptionsView();
            // The recorded depth lets the check below confirm that the reader is back on this
            // series' closing brace.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The property loop fills result and leaves the reader on the series' EndObject.
            ReadScatterSeriesProperties(reader, result, handler);
            // Failing here signals that a nested reader or the handler left the reader inside a
            // child value, or that the input ended early.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Thirteen names are recognized: the nine of ReadScatterSeriesPartProperties, stored in
        /// the same-named members, plus idx, order, tx and spPr. These extra four use the same
        /// members as the radar series reader. Order of keys is free, and the last occurrence of a
        /// key wins.
        /// </summary>
        private static void ReadScatterSeriesProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartOptionsView target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        var propertyName = reader.Value as string;
                        switch (propertyName)
                        {
                            // marker goes to TitleStyle, the same member the other series readers
                            // here use.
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
                                    target.TitleStyle = ChartJsonReader.ReadLineMarkerChart(reader, handler);
                                }

                                break;

                            // dPt replaces SeriesItems as a whole.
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
                                    target.SeriesItems = ChartJsonReader.ReadDataPoints(reader, handler);
                                }

                                break;

                            // Labels read by ReadDataLabels2 are stored in Legend.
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
                                    target.Legend = ChartJsonReader.ReadDataLabels2(reader, handler);
                                }

                                break;

                            // Trendlines go into AxisItems through ReadTrendlines.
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
                                    target.AxisItems = ChartJsonReader.ReadTrendlines(reader, handler);
                                }

                                break;

                            // errBars fills PlotRegion through ReadErrorBars2.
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
                                    target.PlotRegion = ChartJsonReader.ReadErrorBars2(reader, handler);
                                }

                                break;

                            // xVal uses the axis data source reader, which can accept categories,
                            // and the result is kept in FormatStyle.
                            case "xVal":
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
                                    target.FormatStyle = ChartJsonReader.ReadAxDataSource(reader, handler);
                                }

                                break;

                            // yVal uses the numeric source reader, and the result is kept in
                            // DataLabel.
                            case "yVal":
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
                                    target.DataLabel = ChartJsonReader.ReadNumDataSource(reader, handler);
                                }

                                break;

                            // smooth takes the same path as in the partial scatter reader, so
                            // Brush receives the value from ReadBooleanElement.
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

                            // Extensions are read into FrameShape.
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
                                    target.FrameShape = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                }

                                break;

                            // idx is read as one unsigned integer into PrimaryMarker; this loop
                            // does not compare it with order.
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
                                    target.PrimaryMarker = ChartJsonReader.ReadUnsignedIntValue(reader, handler);
                                }

                                break;

                            // order fills SecondaryMarker through the same integer reader as idx.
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
                                    target.SecondaryMarker = ChartJsonReader.ReadUnsignedIntValue(reader, handler);
                                }

                                break;

                            // Series text from ReadSeriesText is stored in NumberStyle.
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
                                    target.NumberStyle = ChartJsonReader.ReadSeriesText(reader, handler);
                                }

                                break;

                            // Shape properties from ReadShapeProperties are stored in Font.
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
                                    target.Font = ChartJsonReader.ReadShapeProperties(reader, handler);
                                }

                                break;

                            // Names outside the thirteen go to the handler under SjsCtScatterSer.
                            default:
                                handler.SkipUnknownProperty("SjsCtScatterSer", propertyName, reader);
                                break;
                        }

                        break;
                    // Reaching the series' EndObject returns without advancing, so the depth check
                    // in ReadScatterSeries2 sees that token.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // A token that is neither a property name nor the closing brace fails the
                    // read.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a scatter chart group into a Chart.ChartLayoutData. It has the same shape as
        /// ReadRadarChart2, but the style goes through ReadScatterStyle and the series through
        /// ReadScatterSeries.
        /// </summary>
        private static Chart.ChartLayoutData ReadScatterChart2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object group is passed to the handler under SjsCtScatterChart, and the caller
            // gets null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtScatterChart", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartLayoutData();
            // The opening depth is saved so the loop's final EndObject can be matched against it.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The loop fills result and stops on the group's closing brace.
            ReadScatterChartProperties(reader, result, handler);
            // A different depth means the loop ended inside a child value or ran out of input, and
            // the group is rejected.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Six names are recognized for the scatter group, matching the radar group's set. Style
        /// and series go to LayoutTitle and OptionsViews here, where the radar group uses
        /// ChartTitle and Frames.
        /// </summary>
        private static void ReadScatterChartProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartLayoutData target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        var propertyName = reader.Value as string;
                        switch (propertyName)
                        {
                            // scatterStyle is read by ReadScatterStyle, further down, into a
                            // ChartLayoutName kept in LayoutTitle. A non-object value yields null
                            // from that reader, so LayoutTitle ends up null.
                            case "scatterStyle":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.LayoutTitle = null;
                                }
                                else
                                {
                                    target.LayoutTitle = ChartJsonReader.ReadScatterStyle(reader, handler);
                                }

                                break;
                            // varyColors is read by DrawingJsonReader2.ReadBooleanElement into
                            // Brush, as in the radar group.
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
                            // The ser value is read in one call to ReadScatterSeries and replaces
                            // OptionsViews as a whole.
                            case "ser":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.OptionsViews = null;
                                }
                                else
                                {
                                    target.OptionsViews = ChartJsonReader.ReadScatterSeries(reader, handler);
                                }

                                break;
                            // Group-level labels are kept in Legend on the group object.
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
                                    target.Legend = ChartJsonReader.ReadDataLabels2(reader, handler);
                                }

                                break;
                            // Axis ids are read as a set by ReadUnsignedInts into Markers.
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
                                    target.Markers = ChartJsonReader.ReadUnsignedInts(reader, handler);
                                }

                                break;
                            // The group's extension list is kept in FrameShape.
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
                                    target.FrameShape = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            // Unknown group keys are reported under SjsCtScatterChart.
                            default:
                                handler.SkipUnknownProperty("SjsCtScatterChart", propertyName, reader);
                                break;
                        }

                        break;
                    // The group's EndObject ends the loop and stays current for the depth check.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // A stray token at group level fails the read.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a scatter style object into a Chart.ChartLayoutName. Apart from the result type
        /// and the SjsCtScatterStyle tag, it matches ReadRadarStyle.
        /// </summary>
        private static Chart.ChartLayoutName ReadScatterStyle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A style given as a scalar or array is passed to the handler, and null is returned.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtScatterStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartLayoutName();
            // The StartObject depth is kept so the loop's EndObject can be checked against it.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The loop stores Text or skips unknown contents, and ends on the style's EndObject.
            ReadScatterStyleProperties(reader, result, handler);
            // An unterminated style object is caught here after the loop ends.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// val is the only recognized key, and it becomes Text. Handling is the same as in
        /// ReadRadarStyleProperties: null clears Text, an object or array is skipped, and a scalar
        /// is converted to text.
        /// </summary>
        private static void ReadScatterStyleProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartLayoutName target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        var propertyName = reader.Value as string;
                        // The comparison is ordinal, so any other spelling of val goes to the
                        // handler.
                        if (propertyName == "val")
                        {
                            // A property name at the very end of the input counts as truncation.
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            // An explicit null leaves Text null without involving the handler.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                     reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                            {
                                // Structured values under val are skipped with the property name
                                // as the marker, and Text is left unassigned.
                                handler.SkipUnknownValue("SjsCtScatterStyle", propertyName, reader);
                            }
                            else
                            {
                                // Scalars become text with Convert.ToString, so for example a
                                // number 2 becomes "2". The XmlEntityEscaper-based converter is
                                // then applied before the result is stored in Text.
                                target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            // Other keys are reported under SjsCtScatterStyle.
                            handler.SkipUnknownProperty("SjsCtScatterStyle", propertyName, reader);
                        }

                        break;
                    // The style's closing brace ends the loop with the reader left on it.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Any other token at this level fails the read.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a pie chart part object into a Chart.ChartRef. Only firstSliceAng and extLst are
        /// recognized in it. The entry steps are those of every other reader here.
        /// </summary>
        private static Chart.ChartRef ReadPieChartPart(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object part is reported under SjsCtPieChartPart1 and gives null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPieChartPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartRef();
            // The depth of the opening brace is kept for the check after the loop.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The two recognized properties are filled in place, and the loop ends on the part's
            // EndObject.
            ReadPieChartPartProperties(reader, result, handler);
            // The read fails if the loop did not finish on this part's own closing brace.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Two names are recognized. firstSliceAng fills AnchorPoint, and extLst fills FrameShape.
        /// Any other key, including series-level keys such as dPt, goes to the handler under
        /// SjsCtPieChartPart1.
        /// </summary>
        private static void ReadPieChartPartProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartRef target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        var propertyName = reader.Value as string;
                        switch (propertyName)
                        {
                            // The first slice angle is read by ReadFirstSliceAngle into
                            // AnchorPoint, and an explicit null clears it.
                            case "firstSliceAng":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.AnchorPoint = null;
                                }
                                else
                                {
                                    target.AnchorPoint = ChartJsonReader.ReadFirstSliceAngle(reader, handler);
                                }

                                break;
                            // The part's extension list is kept in FrameShape, as in the chart
                            // group readers.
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
                                    target.FrameShape = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            // Unknown names are passed to SkipUnknownProperty under
                            // SjsCtPieChartPart1.
                            default:
                                handler.SkipUnknownProperty("SjsCtPieChartPart1", propertyName, reader);
                                break;
                        }

                        break;
                    // The part's EndObject ends the loop and remains current for the depth check.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Any token that is neither a property name nor EndObject fails the read.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a pie series part into a Chart.ChartModel4. The member names differ from those of
        /// the radar and scatter series readers, though several keys use the same nested readers.
        /// </summary>
        private static Chart.ChartModel4 ReadPieSeriesPart(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object value is reported under SjsCtPieSerPart1 and yields null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPieSerPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartModel4();
            // The opening depth is saved for comparison with the EndObject the loop stops on.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Six properties are filled in place, and the loop stops on the closing brace.
            ReadPieSeriesPartProperties(reader, result, handler);
            // A depth mismatch means the loop ended inside a child value or at the end of input,
            // and the part is rejected.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Six names are recognized: explosion, dPt, dLbls, cat, val and extLst. They fill Source,
        /// Series, Layout, Style, Options and Frame. dPt, dLbls, cat, val and extLst use the same
        /// nested readers as the radar series, but store the results under these different members.
        /// A null clears a member, and a repeated key overwrites it.
        /// </summary>
        private static void ReadPieSeriesPartProperties(Newtonsoft.Json.JsonReader reader, Chart.ChartModel4 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        var propertyName = reader.Value as string;
                        switch (propertyName)
                        {
                            // explosion is read as one unsigned integer by ReadUnsignedIntValue,
                            // the reader the series loops use for idx and order, and stored in
                            // Source.
                            case "explosion":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Source = null;
                                }
                                else
                                {
                                    target.Source = ChartJsonReader.ReadUnsignedIntValue(reader, handler);
                                }

                                break;
                            // Data points replace Series as a whole.
                            case "dPt":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Series = null;
                                }
                                else
                                {
                                    target.Series = ChartJsonReader.ReadDataPoints(reader, handler);
                                }

                                break;
                            // Labels read by ReadDataLabels2 are stored in Layout here, not in
                            // Legend.
                            case "dLbls":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ChartJsonReader.ReadDataLabels2(reader, handler);
                                }

                                break;
                            // Categories use ReadAxDataSource and go into Style.
                            case "cat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Style = null;
                                }
                                else
                                {
                                    target.Style = ChartJsonReader.ReadAxDataSource(reader, handler);
                                }

                                break;
                            // Values use ReadNumDataSource and go into Options.
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Options = null;
                                }
                                else
                                {
                                    target.Options = ChartJsonReader.ReadNumDataSource(reader, handler);
                                }

                                break;

                            // The extension list is stored in Frame, the only reader in this class
                            // that does not use FrameShape for it.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frame = null;
                                }
                                else
                                {
                                    target.Frame = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            // Keys outside the six are reported under SjsCtPieSerPart1.
                            default:
                                handler.SkipUnknownProperty("SjsCtPieSerPart1", propertyName, reader);
                                break;
                        }

                        break;
                    // The series part's EndObject ends the loop and is left current for the depth
                    // check.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Any other token at this level fails the read.
                    default:
                        throw handler.CreateException(
                            "Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a pie series into a Chart.ChartModelAccessor, with the same entry steps as the
        /// other readers. Its properties are filled by LoadPieSeriesProperties.
        /// </summary>
        private static Chart.ChartModelAccessor ReadPieSeries2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object series is reported under SjsCtPieSer and yields null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPieSer", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new Chart.ChartModelAccessor();
            // The recorded depth is what LoadPieSeriesProperties has to return to, by ending on
            // this object's EndObject.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // LoadPieSeriesProperties fills result in place, starting on the first token inside
            // the object.
            LoadPieSeriesProperties(reader, result, handler);
            // If LoadPieSeriesProperties stopped anywhere other than the matching closing brace,
            // the series is rejected here.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(
                    "Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
    }
}
