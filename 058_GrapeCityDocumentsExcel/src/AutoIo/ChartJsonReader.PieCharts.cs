/*
 * Streams chart JSON from a Newtonsoft JsonReader into chart model objects for pie, 3-D pie,
 * doughnut and bar charts, one Read/Populate pair per object type. Each Read method checks that
 * the current value is an object and creates a fresh model. It then steps inside, hands the reader
 * to its Populate method, and finally checks that the reader ended at the depth where it started.
 * Each Populate method loops over property names, sends each known name either to a nested Read
 * method or to a null assignment, and passes unknown names to the UnknownValueHandler. The methods
 * share only the reader's position and the handler, so every method must leave the reader on the
 * last token of the value it consumed.
 */
using Newtonsoft.Json;
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Fills an accessor that already exists from the properties of one pie series object. The
        /// reader must already be inside the object, on its first property name or on the closing
        /// EndObject, not on the StartObject. Unlike the Read/Populate pairs below, this method
        /// creates no model and checks no depth, so confirming that the object was fully consumed
        /// is left to whoever calls it.
        /// </summary>
        private static void LoadPieSeriesProperties(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelAccessor target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A do-while is needed because the token under the reader on entry has not been looked
            // at yet; a plain while(reader.Read()) would skip the first property name. An empty
            // object {} arrives here already on EndObject and returns at once, leaving the target
            // untouched.
            do
            {
                // At this level only two token kinds are legal: a property name or the EndObject
                // that closes the object. Values never show up here, because every branch below
                // consumes its whole value before the loop's Read moves on.
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        // While TokenType is PropertyName, Newtonsoft exposes the name through
                        // Value as a string, so the cast is valid only inside this case.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // The "explosion" value is stored in Source. Every known key below
                            // follows the same three steps: move from the name to its value, store
                            // null for an explicit JSON null, or otherwise let a nested reader
                            // consume the whole value.
                            case "explosion":
                                // Moves from the property name onto its value. A false result
                                // means the stream ended right after a name, with no value at all,
                                // and that is reported as truncation instead of leaving the
                                // property unset without notice.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // An explicit JSON null clears the property, while a key that is
                                // absent leaves whatever the accessor already held. If a key
                                // appears twice, the later occurrence overwrites the earlier one,
                                // because the last assignment wins.
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Source = null;
                                }
                                else
                                {
                                    // The nested reader starts on the value's first token and must
                                    // stop on its last token. The loop's Read then lands on the
                                    // next property name or on EndObject.
                                    target.Source = ReadUnsignedIntValue(reader, handler);
                                }

                                break;
                            // "dPt" is stored in Series. The same key and reader also appear in
                            // the bar series parser further down, which stores the result in its
                            // own model's Series property.
                            case "dPt":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Series = null;
                                }
                                else
                                {
                                    // ReadDataPoints is given the reader on the value's first
                                    // token, and its return value is assigned as it is.
                                    target.Series = ReadDataPoints(reader, handler);
                                }

                                break;
                            // "dLbls" is read by ReadDataLabels2 into Layout. The same
                            // key-to-Layout route recurs in the shared, pie, 3-D pie, doughnut and
                            // bar series parsers in this file.
                            case "dLbls":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadDataLabels2(reader, handler);
                                }

                                break;
                            // "cat" and "val" form the series' category and value sources. They
                            // land in Style and Options respectively, read by ReadAxDataSource and
                            // ReadNumDataSource; the bar series parser uses the same routing.
                            case "cat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Style = null;
                                }
                                else
                                {
                                    target.Style = ReadAxDataSource(reader, handler);
                                }

                                break;
                            // Here "val" is a property of the series whose value goes to
                            // ReadNumDataSource. The "val" keys inside firstSliceAng and holeSize
                            // objects are separate scalar fields, each handled by its own Populate
                            // method.
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Options = null;
                                }
                                else
                                {
                                    target.Options = ReadNumDataSource(reader, handler);
                                }

                                break;
                            // "extLst" is read by ReadExtensionEntryList into Frame. Most objects
                            // in this file route extLst to Frame; the doughnut parsers are the
                            // exception, because there Frame is used for holeSize.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frame = null;
                                }
                                else
                                {
                                    target.Frame = ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            // "idx" and "order" are both read with ReadUnsignedIntValue but stored
                            // in different properties, Tag and Label. Swapping these two cases
                            // would exchange the values without any error being raised.
                            case "idx":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Tag = null;
                                }
                                else
                                {
                                    target.Tag = ReadUnsignedIntValue(reader, handler);
                                }

                                break;
                            // Same shape as the idx case; only the target property, Label,
                            // differs.
                            case "order":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Label = null;
                                }
                                else
                                {
                                    target.Label = ReadUnsignedIntValue(reader, handler);
                                }

                                break;
                            // "tx" is read by ReadSeriesText and stored in Comment.
                            case "tx":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Comment = null;
                                }
                                else
                                {
                                    target.Comment = ReadSeriesText(reader, handler);
                                }

                                break;
                            // "spPr" is read by ReadShapeProperties and stored in Annotation.
                            case "spPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Annotation = null;
                                }
                                else
                                {
                                    target.Annotation = ReadShapeProperties(reader, handler);
                                }

                                break;
                            default:
                                // Unknown names go to the handler together with the label
                                // "SjsCtPieSer", while the reader still sits on the property name.
                                // The loop needs the handler either to throw or to leave the
                                // reader on the last token of the skipped value. Otherwise the
                                // loop's Read would land on a value token and trigger the
                                // unexpected-token exception below.
                                handler.SkipUnknownProperty("SjsCtPieSer", propertyName, reader);
                                break;
                        }

                        break;
                    // Returning here leaves the reader on this object's EndObject, which is the
                    // position that a Read method's depth check expects.
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Any other token, for example a bare number where a property name
                        // belongs, means the token stream is out of step with the object
                        // structure, so loading stops with an exception.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a new SeriesModel2, or returns null when the current value is not
        /// an object. The work is split between the token checks here and PopulatePieChartShared,
        /// with a depth check afterwards confirming that the whole object was consumed.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel2 ReadPieChartShared(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A reader that has not produced any token yet reports None, and one Read moves it
            // onto the first token. The result of that Read is not checked, so empty input stays
            // at None and falls into the non-object branch below.
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                // A value that is not an object (string, number, array and so on) is passed to the
                // handler with the StartObject marker as the expected shape. Null is then returned
                // instead of a model, and no model is created.
                handler.SkipUnknownValue("SjsEgPieChartShared", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The model is created only after the token check has passed, so a rejected value
            // never produces a half-built result.
            GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel2 result = new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel2();
            // The depth is captured while the reader is on StartObject. In Newtonsoft an object's
            // EndObject reports the same depth as its StartObject. Example: an object that is a
            // property value of the root has StartObject and EndObject both at depth 1, while its
            // own property names sit at depth 2.
            int depth = reader.Depth;
            // Steps past StartObject, so that Populate begins on the first property name or, for
            // {}, directly on EndObject. A failed Read here means the stream stopped right after
            // an opening brace.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Populate fills the model in place. It returns either on EndObject or when its loop's
            // Read reports that no tokens remain.
            PopulatePieChartShared(reader, result, handler);
            // If Populate stopped anywhere other than the matching EndObject, for instance because
            // input ran out inside the object, the depth no longer matches. The partly filled
            // model is then dropped by throwing.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            // On return the reader rests on the object's EndObject. The caller's loop treats that
            // as the last token of this value and reads on from there.
            return result;
        }

        /// <summary>
        /// Accepts only "varyColors", "ser" and "dLbls". These same three keys, stored in the same
        /// Anchor, Items and Layout properties, also appear in PopulatePieChart, PopulatePie3dChart
        /// and PopulateDoughnutChart, which accept further keys besides.
        /// </summary>
        private static void PopulatePieChartShared(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel2 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "varyColors" is read by DrawingJsonReader2.ReadBooleanElement and
                            // stored in Anchor. The same reader and handler are passed along, so
                            // that reader's skips and errors go through the same handler.
                            case "varyColors":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Anchor = null;
                                }
                                else
                                {
                                    target.Anchor = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                }

                                break;
                            // "ser" is parsed by ReadPieSeries in this method and in the pie, 3-D
                            // pie and doughnut parsers, so all four share one series format,
                            // stored in Items.
                            case "ser":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Items = null;
                                }
                                else
                                {
                                    target.Items = ReadPieSeries(reader, handler);
                                }

                                break;
                            // Same dLbls-to-Layout routing as in the series parser above.
                            case "dLbls":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadDataLabels2(reader, handler);
                                }

                                break;
                            default:
                                // The label "SjsEgPieChartShared" is the same one
                                // ReadPieChartShared gives for a value that is not an object, so
                                // both kinds of report name the same type.
                                handler.SkipUnknownProperty("SjsEgPieChartShared", propertyName, reader);
                                break;
                        }

                        break;
                    // Returning on EndObject keeps the reader where ReadPieChartShared's depth
                    // comparison expects it.
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // A token that is neither a name nor EndObject stops loading, rather than
                        // being read as a value.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a pie chart object into a new AxisModelAccessor, or returns null with the handler
        /// notified when the value is not an object. It follows the same sequence of token check,
        /// depth capture, populate and depth check as the other Read methods here.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.AxisModelAccessor ReadPieChart3(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            // The non-object path reports the label "SjsCtPieChart", the same one PopulatePieChart
            // uses for unknown keys.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPieChart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The accessor is created only once an object has been confirmed, and it is returned
            // only if the depth check below passes.
            GrapeCity.Documents.Excel.AutoIo.Chart.AxisModelAccessor result = new GrapeCity.Documents.Excel.AutoIo.Chart.AxisModelAccessor();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The reader is now on the first token inside the object; PopulatePieChart fills the
            // accessor in place.
            PopulatePieChart(reader, result, handler);
            // A mismatch means the object was not closed where expected, for example when input
            // ended partway through it.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Accepts the three keys of PopulatePieChartShared plus "firstSliceAng" and "extLst",
        /// routing each into the AxisModelAccessor. Keys the pie chart and the shared part have in
        /// common go to the same properties in both.
        /// </summary>
        private static void PopulatePieChart(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.AxisModelAccessor target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "firstSliceAng" holds an object with a single "val" field.
                            // ReadFirstSliceAngle wraps that field in a TitleModel, which is
                            // stored in Title.
                            case "firstSliceAng":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Title = null;
                                }
                                else
                                {
                                    // If ReadFirstSliceAngle meets a non-object value it returns
                                    // null, so Title ends up null there as well, after the handler
                                    // has been notified.
                                    target.Title = ReadFirstSliceAngle(reader, handler);
                                }

                                break;
                            // Here "extLst" goes to Frame, as it does in the series and bar
                            // parsers.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frame = null;
                                }
                                else
                                {
                                    target.Frame = ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            // Same boolean varyColors routing into Anchor as the shared part.
                            case "varyColors":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Anchor = null;
                                }
                                else
                                {
                                    target.Anchor = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                }

                                break;
                            // Series for a pie chart use the same ReadPieSeries reader as the 3-D
                            // pie and doughnut charts.
                            case "ser":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Items = null;
                                }
                                else
                                {
                                    target.Items = ReadPieSeries(reader, handler);
                                }

                                break;
                            // "dLbls" at chart level goes to Layout, just as it does on each
                            // series.
                            case "dLbls":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadDataLabels2(reader, handler);
                                }

                                break;
                            default:
                                // Unknown keys are reported under "SjsCtPieChart", matching
                                // ReadPieChart3's label.
                                handler.SkipUnknownProperty("SjsCtPieChart", propertyName, reader);
                                break;
                        }

                        break;
                    // Ending on EndObject satisfies ReadPieChart3's depth comparison.
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a {"val": n} wrapper into a TitleModel whose Text holds n. It is shared by the pie
        /// parser and both doughnut parsers, so the three read the slice angle in the same way.
        /// Trace for {"val":90} nested at depth 1: depth 1 is captured, Read moves to "val" (depth
        /// 2), the value is read into Text, the loop's Read reaches EndObject (depth 1), and the
        /// check passes.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.TitleModel ReadFirstSliceAngle(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Handles a reader that has not been advanced yet; for a nested call the reader is
            // already on the value, so this does nothing.
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                // Callers in this file assign the result directly to Title, so a firstSliceAng
                // that is not an object leaves Title null after the handler has been notified.
                handler.SkipUnknownValue("SjsCtFirstSliceAng", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The model is created only after the object check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.TitleModel result = new GrapeCity.Documents.Excel.AutoIo.Chart.TitleModel();
            // The captured depth is compared once PopulateFirstSliceAngle returns, to confirm the
            // wrapper object closed where it opened.
            int depth = reader.Depth;
            // Moving past StartObject can fail only if the stream ends immediately after the
            // opening brace.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateFirstSliceAngle stores the wrapper's single field in Text.
            PopulateFirstSliceAngle(reader, result, handler);
            // The check fails if the wrapper object was not closed where it opened.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Only one key is recognised here, so a plain if/else replaces the switch. The surrounding
        /// loop and error handling match the other Populate methods.
        /// </summary>
        private static void PopulateFirstSliceAngle(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.TitleModel target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // "val" is compared as an exact, case-sensitive string, so "Val" would go
                        // to the handler as an unknown key.
                        if (propertyName == "val")
                        {
                            // Moves from "val" onto its scalar; a missing value is reported as
                            // truncation.
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // An explicit {"val": null} clears Text, whereas {} leaves the
                            // TitleModel as it was constructed.
                            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Text = null;
                            }
                            else
                            {
                                // ReadIntegerValue reads the scalar and leaves the reader on it,
                                // so the loop's next Read goes straight to EndObject or to another
                                // key.
                                target.Text = ReadIntegerValue(reader, handler);
                            }

                        }
                        else
                        {
                            // Other keys inside the wrapper, for example a stray "unit", are
                            // skipped by the handler under "SjsCtFirstSliceAng" and the loop
                            // continues.
                            handler.SkipUnknownProperty("SjsCtFirstSliceAng", propertyName, reader);
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        // For {} this is reached on the very first pass, and the TitleModel is
                        // returned without Text being set.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an object whose only recognised key is "extLst" into a new LabelModel. A value
        /// that is not an object is reported under "SjsCtPie3dchartPart1" and yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.LabelModel ReadPie3dChartPart1(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPie3dchartPart1", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The LabelModel is created only after the StartObject check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.LabelModel result = new GrapeCity.Documents.Excel.AutoIo.Chart.LabelModel();
            // The depth is recorded on StartObject; the matching EndObject must report the same
            // value.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulatePie3dChartPart1 reads at most the extension list and hands every other key
            // to the handler.
            PopulatePie3dChartPart1(reader, result, handler);
            // A mismatch means the object was not closed where it opened, so the partly filled
            // model is dropped by throwing.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Single-key parser: "extLst" goes to Frame, and every other name goes to the handler
        /// under the same label the Read method uses.
        /// </summary>
        private static void PopulatePie3dChartPart1(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.LabelModel target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // Exact match only; any other key is passed on to the handler below.
                        if (propertyName == "extLst")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Frame = null;
                            }
                            else
                            {
                                // ReadExtensionEntryList consumes the whole value, so the loop's
                                // Read continues with the next key.
                                target.Frame = ReadExtensionEntryList(reader, handler);
                            }

                        }
                        else
                        {
                            // Skipping relies on the handler moving the reader past the whole
                            // value, even when that value is a nested object or array.
                            handler.SkipUnknownProperty("SjsCtPie3dchartPart1", propertyName, reader);
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        // The reader is left on EndObject for the depth check in
                        // ReadPie3dChartPart1.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a 3-D pie chart object into a new LegendAccessor. It uses the same token check,
        /// depth capture and depth check as the 2-D pie reader but fills a different model type.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.LegendAccessor ReadPie3dChart(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                // A value that is not an object is reported under "SjsCtPie3dchart" and produces
                // null instead of an accessor.
                handler.SkipUnknownValue("SjsCtPie3dchart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The accessor is created only after the StartObject check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.LegendAccessor result = new GrapeCity.Documents.Excel.AutoIo.Chart.LegendAccessor();
            // StartObject and its matching EndObject report the same depth, which is what the
            // later check relies on.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulatePie3dChart fills the accessor while the reader moves from the first key to
            // EndObject.
            PopulatePie3dChart(reader, result, handler);
            // Anything other than the matching EndObject at this point raises an error instead of
            // returning a partial accessor.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Accepts "extLst", "varyColors", "ser" and "dLbls", which is the pie chart's key set
        /// without "firstSliceAng". A firstSliceAng key here therefore goes to the handler as
        /// unknown.
        /// </summary>
        private static void PopulatePie3dChart(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.LegendAccessor target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "extLst" goes to Frame, read by the same ReadExtensionEntryList used
                            // throughout this file.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frame = null;
                                }
                                else
                                {
                                    target.Frame = ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            // The boolean varyColors flag is stored in Anchor, the same slot the
                            // other pie-family parsers use.
                            case "varyColors":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Anchor = null;
                                }
                                else
                                {
                                    target.Anchor = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                }

                                break;
                            // 3-D pie series are parsed by ReadPieSeries, like 2-D pie and
                            // doughnut series.
                            case "ser":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Items = null;
                                }
                                else
                                {
                                    target.Items = ReadPieSeries(reader, handler);
                                }

                                break;
                            // "dLbls" goes to Layout through ReadDataLabels2.
                            case "dLbls":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadDataLabels2(reader, handler);
                                }

                                break;
                            default:
                                // Unknown keys, including "firstSliceAng", which this chart type
                                // does not read, are skipped under "SjsCtPie3dchart".
                                handler.SkipUnknownProperty("SjsCtPie3dchart", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        // The reader stops on EndObject so that ReadPie3dChart's depth comparison
                        // holds.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the doughnut-specific object (first slice angle, hole size, extensions) into a new
        /// PlotAreaModel3. A value that is not an object is reported under
        /// "SjsCtDoughnutChartPart1" and yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel3 ReadDoughnutChartPart1(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtDoughnutChartPart1", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The model is created only after the object check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel3 result = new GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel3();
            // The depth is captured on StartObject for the end-of-object check.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateDoughnutChartPart1 reads the three doughnut-specific keys and leaves the
            // reader on EndObject.
            PopulateDoughnutChartPart1(reader, result, handler);
            // Fails if the reader did not finish on the EndObject that matches the captured depth.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Reads "firstSliceAng", "holeSize" and "extLst". Because holeSize takes the Frame
        /// property here, extLst is stored in Extent instead of Frame, which differs from the pie
        /// and bar parsers.
        /// </summary>
        private static void PopulateDoughnutChartPart1(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel3 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // The slice angle goes to Title through the same {"val": n} wrapper
                            // reader the pie chart uses.
                            case "firstSliceAng":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Title = null;
                                }
                                else
                                {
                                    target.Title = ReadFirstSliceAngle(reader, handler);
                                }

                                break;
                            // "holeSize" is another {"val": n} wrapper. ReadHoleSize turns it into
                            // a FrameModel stored in Frame.
                            case "holeSize":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frame = null;
                                }
                                else
                                {
                                    // If ReadHoleSize sees a value that is not an object, it
                                    // returns null and Frame becomes null.
                                    target.Frame = ReadHoleSize(reader, handler);
                                }

                                break;
                            // "extLst" is stored in Extent, because Frame already holds the hole
                            // size in this model.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Extent = null;
                                }
                                else
                                {
                                    target.Extent = ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            default:
                                // Unknown keys are reported under "SjsCtDoughnutChartPart1".
                                handler.SkipUnknownProperty("SjsCtDoughnutChartPart1", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        // Ending on EndObject satisfies ReadDoughnutChartPart1's depth check.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a full doughnut chart object into a new PlotAreaAccessor, with the usual
        /// null-on-non-object result and depth check.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor ReadDoughnutChart4(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                // A non-object is reported under "SjsCtDoughnutChart" and null is returned.
                handler.SkipUnknownValue("SjsCtDoughnutChart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The accessor is created only after the StartObject check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor result = new GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor();
            // The depth recorded here must match the depth of the EndObject on which
            // PopulateDoughnutChart stops.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateDoughnutChart reads all six doughnut keys into the accessor.
            PopulateDoughnutChart(reader, result, handler);
            // A mismatch aborts with an exception instead of returning a partially read chart.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Accepts the doughnut-specific keys of PopulateDoughnutChartPart1, stored in the same
        /// Title, Frame and Extent properties, plus the shared "varyColors", "ser" and "dLbls". Six
        /// keys are recognised in all.
        /// </summary>
        private static void PopulateDoughnutChart(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // Title receives the {"val": n} slice-angle wrapper, as in the pie and
                            // doughnut-part parsers.
                            case "firstSliceAng":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Title = null;
                                }
                                else
                                {
                                    target.Title = ReadFirstSliceAngle(reader, handler);
                                }

                                break;
                            // Frame receives the hole size wrapper; as in
                            // PopulateDoughnutChartPart1, Frame is not used for extensions here.
                            case "holeSize":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frame = null;
                                }
                                else
                                {
                                    target.Frame = ReadHoleSize(reader, handler);
                                }

                                break;
                            // Extensions go to Extent, not Frame, to match
                            // PopulateDoughnutChartPart1.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Extent = null;
                                }
                                else
                                {
                                    target.Extent = ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            // The varyColors boolean is stored in Anchor, consistent with the pie
                            // parsers.
                            case "varyColors":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Anchor = null;
                                }
                                else
                                {
                                    target.Anchor = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                }

                                break;
                            // Doughnut series go through ReadPieSeries, so they share the pie
                            // series key set.
                            case "ser":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Items = null;
                                }
                                else
                                {
                                    target.Items = ReadPieSeries(reader, handler);
                                }

                                break;
                            // Chart-level data labels are stored in Layout.
                            case "dLbls":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadDataLabels2(reader, handler);
                                }

                                break;
                            default:
                                // Unknown keys are reported under "SjsCtDoughnutChart".
                                handler.SkipUnknownProperty("SjsCtDoughnutChart", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        // Returning on EndObject lets ReadDoughnutChart4's depth check pass.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a {"val": n} hole size wrapper into a new FrameModel whose Color holds n. Trace
        /// for {"val":50}: StartObject is checked, the depth is stored, Read moves to "val", 50 is
        /// read into Color, the loop's Read reaches EndObject, and the depth matches.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.FrameModel ReadHoleSize(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                // A non-object is reported under "SjsCtHoleSize". Both doughnut parsers store the
                // returned null in Frame.
                handler.SkipUnknownValue("SjsCtHoleSize", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The model is created only after the object check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.FrameModel result = new GrapeCity.Documents.Excel.AutoIo.Chart.FrameModel();
            // The depth taken on StartObject is compared after population.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateHoleSize fills Color from the wrapper's val.
            PopulateHoleSize(reader, result, handler);
            // Fails if the wrapper object was not closed at the same depth it opened.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Single-key parser like PopulateFirstSliceAngle, but "val" is stored in Color of a
        /// FrameModel rather than in Text of a TitleModel.
        /// </summary>
        private static void PopulateHoleSize(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.FrameModel target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // Only the exact key "val" is read; any other name goes to the handler.
                        if (propertyName == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // {"val": null} clears Color; an empty {} leaves the FrameModel as it
                            // was constructed.
                            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Color = null;
                            }
                            else
                            {
                                // ReadIntegerValue consumes the scalar, so the loop's Read moves
                                // to EndObject or the next key.
                                target.Color = ReadIntegerValue(reader, handler);
                            }

                        }
                        else
                        {
                            // Extra keys are skipped under "SjsCtHoleSize" without stopping the
                            // read.
                            handler.SkipUnknownProperty("SjsCtHoleSize", propertyName, reader);
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        // The reader is left on EndObject for ReadHoleSize's depth comparison.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a bar chart object into a new SheetModel, with the same sequence of None handling,
        /// object check, depth capture and depth check. A non-object is reported under
        /// "SjsCtBarChartPart1" and yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.SheetModel ReadBarChartPart1(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBarChartPart1", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The model is created only after the object check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.SheetModel result = new GrapeCity.Documents.Excel.AutoIo.Chart.SheetModel();
            // The depth is captured on StartObject so that the closing EndObject can be confirmed.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateBarChartPart1 reads gap width, overlap, series lines, axis ids and
            // extensions.
            PopulateBarChartPart1(reader, result, handler);
            // Any mismatch raises an error, so no partly read SheetModel is returned.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Recognises five keys and stores them in Font, Fill, Points, Ranges and Frame; every
        /// other key goes to the handler under "SjsCtBarChartPart1".
        /// </summary>
        private static void PopulateBarChartPart1(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SheetModel target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "gapWidth" is read by ReadGapAmount and stored in Font.
                            case "gapWidth":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Font = null;
                                }
                                else
                                {
                                    target.Font = ReadGapAmount(reader, handler);
                                }

                                break;
                            // "overlap" is read by ReadOverlap and stored in Fill.
                            case "overlap":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Fill = null;
                                }
                                else
                                {
                                    target.Fill = ReadOverlap(reader, handler);
                                }

                                break;
                            // "serLines" is read by ReadChartLines and stored in Points.
                            case "serLines":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Points = null;
                                }
                                else
                                {
                                    target.Points = ReadChartLines(reader, handler);
                                }

                                break;
                            // "axId" is read by ReadUnsignedInts, a separate reader from the
                            // single-value ReadUnsignedIntValue used for idx and order, and stored
                            // in Ranges.
                            case "axId":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Ranges = null;
                                }
                                else
                                {
                                    target.Ranges = ReadUnsignedInts(reader, handler);
                                }

                                break;
                            // Extensions go to Frame here, as in the pie parsers.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frame = null;
                                }
                                else
                                {
                                    target.Frame = ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            default:
                                // Unknown keys are skipped under the same label the Read method
                                // uses for a value that is not an object.
                                handler.SkipUnknownProperty("SjsCtBarChartPart1", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        // Ending on EndObject lets ReadBarChartPart1's depth check succeed.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a bar series object into a new ChartAreaModel. A value that is not an object is
        /// reported under "SjsCtBarSerPart1" and yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaModel ReadBarSeriesPart1(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBarSerPart1", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The model is created only after the object check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaModel result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaModel();
            // The depth is taken on StartObject and compared with the reader's depth after
            // population.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateBarSeriesPart1 reads the bar series keys, from invertIfNegative through
            // extLst.
            PopulateBarSeriesPart1(reader, result, handler);
            // A mismatch means the series object did not end where it began, and loading stops.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Accepts nine keys. Of the keys the pie series parser also reads (dPt, dLbls, cat, val,
        /// extLst), each goes to the same property as there; the bar-only keys go to Anchor,
        /// Points, Point and Caption.
        /// </summary>
        private static void PopulateBarSeriesPart1(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaModel target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "invertIfNegative" is a boolean element read by
                            // DrawingJsonReader2.ReadBooleanElement and stored in Anchor.
                            case "invertIfNegative":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Anchor = null;
                                }
                                else
                                {
                                    target.Anchor = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                }

                                break;
                            // Data point overrides go to Series, as they do for pie series.
                            case "dPt":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Series = null;
                                }
                                else
                                {
                                    target.Series = ReadDataPoints(reader, handler);
                                }

                                break;
                            // Per-series data labels are stored in Layout.
                            case "dLbls":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadDataLabels2(reader, handler);
                                }

                                break;
                            // "trendline" is read by ReadTrendlines into Points, while "errBars"
                            // below goes into Point. The two property names differ by one letter,
                            // so it is easy to store a value in the wrong one.
                            case "trendline":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Points = null;
                                }
                                else
                                {
                                    target.Points = ReadTrendlines(reader, handler);
                                }

                                break;
                            // "errBars" is read by ReadErrorBars2 and stored in Point.
                            case "errBars":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Point = null;
                                }
                                else
                                {
                                    target.Point = ReadErrorBars2(reader, handler);
                                }

                                break;
                            // The category source goes to Style, matching the pie series routing.
                            case "cat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Style = null;
                                }
                                else
                                {
                                    target.Style = ReadAxDataSource(reader, handler);
                                }

                                break;
                            // The value source goes to Options, matching the pie series routing.
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Options = null;
                                }
                                else
                                {
                                    target.Options = ReadNumDataSource(reader, handler);
                                }

                                break;
                            // "shape" is read by ReadShapeChart and stored in Caption.
                            case "shape":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Caption = null;
                                }
                                else
                                {
                                    target.Caption = ReadShapeChart(reader, handler);
                                }

                                break;
                            // Extensions are stored in Frame.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Frame = null;
                                }
                                else
                                {
                                    target.Frame = ReadExtensionEntryList(reader, handler);
                                }

                                break;
                            default:
                                // Unknown keys are reported under "SjsCtBarSerPart1"; the handler
                                // must leave the reader on the value's last token.
                                handler.SkipUnknownProperty("SjsCtBarSerPart1", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        // The reader stays on EndObject so that ReadBarSeriesPart1's depth check
                        // passes.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a bar series object into a new ChartAreaAccessor. It uses the same token check,
        /// depth capture and depth check as the other Read methods. A value that is not an object
        /// is reported under "SjsCtBarSer" and yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor ReadBarSeries(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBarSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The accessor is created only after the StartObject check has passed.
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor();
            // The depth captured here has to match the depth at which ReadBarSeriesFields leaves
            // the reader.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // ReadBarSeriesFields fills the accessor in place. To pass the check below, it must
            // stop on this object's EndObject.
            ReadBarSeriesFields(reader, result, handler);
            // If ReadBarSeriesFields stopped anywhere else, for instance at the end of the input,
            // the depth differs and an exception replaces the result.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
    }
}
