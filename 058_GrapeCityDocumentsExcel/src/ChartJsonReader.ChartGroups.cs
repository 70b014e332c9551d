/*
 * Reads chart-related JSON from a Newtonsoft JsonTextReader into chart model objects, with one
 * static method per JSON object shape. Every method records the reader's depth on entry and reads
 * tokens until an EndObject at that depth or shallower. Most switch on property names, assign each
 * recognised value to a model property, and let unrecognised ones pass. Nested objects and arrays
 * go to other Read methods of the class, which consume them so the caller's loop continues with
 * the next sibling property. ReadChartShape collects values in a property bag and picks a factory
 * by typeName only after the whole object is read.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using ChartElement = GrapeCity.Documents.Excel.Drawing.OOModels.ChartElement; // two imported namespaces hold this name: the one this file means
    using ChartSeriesOptions = GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesOptions; // two imported namespaces hold this name: the one this file means
    using DataLabelText = GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelText; // two imported namespaces hold this name: the one this file means
    using PlotAreaModel = GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel; // two imported namespaces hold this name: the one this file means
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.AutoIo.Chart;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Builds a BarPlotAreaModel from one series object. Each recognised key fills one
        /// property, and a key that appears twice keeps its last value. Keys that are absent leave
        /// the property as the constructor set it.
        /// </summary>
        public static BarPlotAreaModel ReadBarSeries2(Newtonsoft.Json.JsonTextReader reader)
        {
            BarPlotAreaModel result = new BarPlotAreaModel();
            // The recorded depth lets the method start either on the property name or on the
            // object's StartObject. For example, a property name at depth 1 is followed by its
            // StartObject at depth 1, the body's properties at depth 2, and the closing EndObject
            // back at depth 1, which ends the loop.
            var depth = reader.Depth;
            while (reader.Read())
            {
                // EndObject tokens of objects nested inside this one are deeper than depth, so
                // they do not stop the loop; only this object's own closing token does.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // For a PropertyName token, Value holds the name. Names not listed fall
                    // through the switch, and the outer loop then walks over their value tokens
                    // without storing anything.
                    switch (reader.Value as string)
                    {
                        case "cat":
                            result.PrimaryAxis = ReadCategorySource(reader);
                            break;
                        case "val":
                            result.SecondaryAxis = ReadNumericDataSource(reader);
                            break;
                        // The cast binds the assignment to PrimaryAxis as declared on
                        // PlotAreaModel. If the derived type declares its own PrimaryAxis, idx and
                        // cat therefore land in two different properties.
                        case "idx":
                            ((PlotAreaModel)result).PrimaryAxis = ReadUIntValue(reader);
                            break;
                        case "order":
                            ((PlotAreaModel)result).SecondaryAxis = ReadUIntValue(reader);
                            break;
                        case "tx":
                            result.PlotFormat = ReadTextValueSource(reader);
                            break;
                        case "spPr":
                            result.Fill = ReadShapeProperties2(reader);
                            break;
                        case "marker":
                            result.Layout = ReadMarker(reader);
                            break;
                        case "dPt":
                            // A fresh list is built on every dPt key, so a repeated key replaces
                            // the earlier points rather than appending to them. An empty array
                            // yields an empty list, not null.
                            List<ComplexShape> points = new List<ComplexShape>();
                            // This read steps from the property name onto the StartArray. As a
                            // result, pointDepth is the array's own depth and its matching
                            // EndArray ends the inner loop.
                            reader.Read();
                            int pointDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && pointDepth >= reader.Depth) break;

                                // Each element object is handed over while the reader sits on its
                                // StartObject, and ReadDataPoint consumes it through its
                                // EndObject. Elements that are not objects are skipped.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) { points.Add(ReadDataPoint(reader)); }
                            }
                            result.ChartGroups = points;
                            break;
                        case "dLbls":
                            result.Frame = ReadDataLabels(reader);
                            break;
                        case "trendline":
                            // Uses the same array pattern as dPt: each element object becomes a
                            // SeriesFrame via ReadTrendline, and the list goes to Drawings.
                            List<SeriesFrame> trendlines = new List<SeriesFrame>();
                            reader.Read();
                            int trendlineDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && trendlineDepth >= reader.Depth) break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) { trendlines.Add(ReadTrendline(reader)); }
                            }
                            result.Drawings = trendlines;
                            break;
                        case "errBars":
                            // Uses the same array pattern again, with ReadErrorBars per element
                            // object and the list stored in Labels.
                            List<SeriesRoot> errorBars = new List<SeriesRoot>();
                            reader.Read();
                            int errorBarDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && errorBarDepth >= reader.Depth) break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) { errorBars.Add(ReadErrorBars(reader)); }
                            }
                            result.Labels = errorBars;
                            break;
                        case "extLst":
                            // The series extension list is parsed by ReadExtensionList2, whereas
                            // the theme colour scheme below uses ReadExtensionList.
                            result.Transform = ReadExtensionList2(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Fills a LinePlotAreaModel from a series object. It matches ReadBarSeries2 key for key,
        /// except that the category and numeric sources come from xVal and yVal instead of cat and
        /// val. Edits to the shared keys need making in both methods to keep them in step.
        /// </summary>
        public static LinePlotAreaModel ReadScatterSeries2(Newtonsoft.Json.JsonTextReader reader)
        {
            LinePlotAreaModel result = new LinePlotAreaModel();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "xVal":
                            result.PrimaryAxis = ReadCategorySource(reader);
                            break;
                        case "yVal":
                            result.SecondaryAxis = ReadNumericDataSource(reader);
                            break;
                        case "idx":
                            ((PlotAreaModel)result).PrimaryAxis = ReadUIntValue(reader);
                            break;
                        case "order":
                            ((PlotAreaModel)result).SecondaryAxis = ReadUIntValue(reader);
                            break;
                        case "tx":
                            result.PlotFormat = ReadTextValueSource(reader);
                            break;
                        case "spPr":
                            result.Fill = ReadShapeProperties2(reader);
                            break;
                        case "marker":
                            result.Layout = ReadMarker(reader);
                            break;
                        case "dPt":
                            // This is the same array walk as in ReadBarSeries2. The reader steps
                            // onto StartArray, every element object goes through ReadDataPoint,
                            // and the matching EndArray stops the loop.
                            List<ComplexShape> points = new List<ComplexShape>();
                            reader.Read();
                            int pointDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && pointDepth >= reader.Depth) break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) { points.Add(ReadDataPoint(reader)); }
                            }
                            result.ChartGroups = points;
                            break;
                        case "dLbls":
                            result.Frame = ReadDataLabels(reader);
                            break;
                        case "trendline":
                            List<SeriesFrame> trendlines = new List<SeriesFrame>();
                            reader.Read();
                            int trendlineDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && trendlineDepth >= reader.Depth) break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) { trendlines.Add(ReadTrendline(reader)); }
                            }
                            result.Drawings = trendlines;
                            break;
                        case "errBars":
                            List<SeriesRoot> errorBars = new List<SeriesRoot>();
                            reader.Read();
                            int errorBarDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && errorBarDepth >= reader.Depth) break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) { errorBars.Add(ReadErrorBars(reader)); }
                            }
                            result.Labels = errorBars;
                            break;
                        case "extLst":
                            result.Transform = ReadExtensionList2(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Consumes the whole object so that the caller resumes after it. No property value is
        /// inspected, so the method returns GridlineType.major whatever the JSON contains.
        /// </summary>
        public static GridlineType ReadFontSchemeKind(Newtonsoft.Json.JsonTextReader reader)
        {
            GridlineType result = GridlineType.major;
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the twelve theme colour slot keys (bg1, tx1, bg2, tx2, accent1 to accent6, hlink,
        /// folHlink) each to one AxisSet property holding an EmptyStyleSetModel, and maps extLst to
        /// Scaling.
        /// </summary>
        public static AxisSet ReadThemeColorScheme(Newtonsoft.Json.JsonTextReader reader)
        {
            AxisSet result = new AxisSet();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "extLst":
                            result.Scaling = ReadExtensionList(reader);
                            break;
                        case "bg1":
                            // Each slot reads its value token and casts it. Convert.ToInt32 takes
                            // the Int64 that JsonTextReader gives integer tokens, returns 0 for a
                            // JSON null, parses numeric strings such as "3", and rounds floats to
                            // even (2.5 gives 2). It throws for other strings or values beyond
                            // Int32. The enum cast keeps numbers that name no member.
                            reader.Read();
                            result.XAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "tx1":
                            reader.Read();
                            result.YAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "bg2":
                            reader.Read();
                            result.ZAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "tx2":
                            reader.Read();
                            result.SecondaryXAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "accent1":
                            reader.Read();
                            result.SecondaryYAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "accent2":
                            reader.Read();
                            result.CategoryAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "accent3":
                            reader.Read();
                            result.ValueAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "accent4":
                            reader.Read();
                            result.SeriesAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "accent5":
                            reader.Read();
                            result.MajorGridlines = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "accent6":
                            reader.Read();
                            result.MinorGridlines = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "hlink":
                            reader.Read();
                            result.TitleAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                        case "folHlink":
                            reader.Read();
                            result.DisplayUnits = (EmptyStyleSetModel)Convert.ToInt32(reader.Value);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Like ReadFontSchemeKind, this only advances past the object; the returned value is
        /// always EmptyStyleSetModel.dk1.
        /// </summary>
        public static EmptyStyleSetModel ReadThemeColorKind(Newtonsoft.Json.JsonTextReader reader)
        {
            EmptyStyleSetModel result = EmptyStyleSetModel.dk1;
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps only sqref as AxisTitleText.Text. ReadAsString advances onto the value and returns
        /// it as text, or null for a JSON null, and a repeated sqref keeps the last one.
        /// </summary>
        public static AxisTitleText ReadConditionalRangeSet(Newtonsoft.Json.JsonTextReader reader)
        {
            AxisTitleText result = new AxisTitleText();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "sqref")
                {
                    result.Text = reader.ReadAsString();
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same sqref-only pattern as ReadConditionalRangeSet, with LegendEntryText as
        /// the result.
        /// </summary>
        public static LegendEntryText ReadValidationRangeSet(Newtonsoft.Json.JsonTextReader reader)
        {
            LegendEntryText result = new LegendEntryText();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "sqref")
                {
                    result.Text = reader.ReadAsString();
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same sqref-only pattern again, producing the OOModels DataLabelText chosen
        /// by the alias at the top.
        /// </summary>
        public static DataLabelText ReadDataValidationRangeSet(Newtonsoft.Json.JsonTextReader reader)
        {
            DataLabelText result = new DataLabelText();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "sqref")
                {
                    result.Text = reader.ReadAsString();
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps the series text read by ReadSeriesText from the tx key into ShapeReference.Target.
        /// All other keys are passed over.
        /// </summary>
        public static ShapeReference ReadSeriesText2(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeReference result = new ShapeReference();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "tx")
                {
                    result.Target = ReadSeriesText(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps the category source from the cat key into OptionsWrapper.Options, using the same
        /// ReadCategorySource as the series readers.
        /// </summary>
        public static OptionsWrapper ReadCategoryRef(Newtonsoft.Json.JsonTextReader reader)
        {
            OptionsWrapper result = new OptionsWrapper();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "cat")
                {
                    result.Options = ReadCategorySource(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps one series per group. Each ser key replaces the previous Binding, so only the last
        /// one survives.
        /// </summary>
        public static AxisBinding ReadBarChartGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            AxisBinding result = new AxisBinding();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ser")
                {
                    result.Binding = ReadBarSeries(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the single-ser pattern, parsing the series with ReadLineSeries and storing it in
        /// Marker.
        /// </summary>
        public static MarkerOptions ReadLineChartGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            MarkerOptions result = new MarkerOptions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ser")
                {
                    result.Marker = ReadLineSeries(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the single-ser pattern, parsing the series with ReadScatterSeries and storing it
        /// in Point.
        /// </summary>
        public static DataPointOptions ReadPieChartGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            DataPointOptions result = new DataPointOptions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ser")
                {
                    result.Point = ReadScatterSeries(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// LabelOptions is written out in full to select the OOModels type. The series comes from
        /// ReadPictureSeries and goes to Label.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.LabelOptions ReadAreaChartGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.LabelOptions result = new GrapeCity.Documents.Excel.Drawing.OOModels.LabelOptions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ser")
                {
                    result.Label = ReadPictureSeries(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the single-ser pattern, parsing the series with ReadPieSeries and storing it in
        /// Trendline.
        /// </summary>
        public static TrendlineOptions ReadRadarChartGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            TrendlineOptions result = new TrendlineOptions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ser")
                {
                    result.Trendline = ReadPieSeries(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the single-ser pattern, parsing the series with ReadBubbleSeries and storing it
        /// in ErrorBar.
        /// </summary>
        public static ErrorBarOptions ReadBubbleChartGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            ErrorBarOptions result = new ErrorBarOptions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ser")
                {
                    result.ErrorBar = ReadBubbleSeries(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the single-ser pattern, parsing the series with ReadAreaSeries and storing it in
        /// DropLine.
        /// </summary>
        public static DropLineOptions ReadDoughnutChartGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            DropLineOptions result = new DropLineOptions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ser")
                {
                    result.DropLine = ReadAreaSeries(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the single-ser pattern, parsing the series with ReadAreaSeries2 and storing it
        /// in SeriesLines.
        /// </summary>
        public static SeriesLinesOptions ReadSurfaceChartGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            SeriesLinesOptions result = new SeriesLinesOptions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ser")
                {
                    result.SeriesLines = ReadAreaSeries2(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs the formula text from f with the cached strings from dlblRangeCache, read by
        /// ReadStringCache. Either key may be missing, which leaves its property at the default.
        /// </summary>
        public static FormulaHolder ReadDataLabelRangeCache(Newtonsoft.Json.JsonTextReader reader)
        {
            FormulaHolder result = new FormulaHolder();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "f":
                            result.Formula = reader.ReadAsString();
                            break;
                        case "dlblRangeCache":
                            result.FormulaSettings = ReadStringCache(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads one data-point object into a SeriesStyle. ReadCategoryFilterSet calls it once per
        /// array element, with the reader on that element's StartObject.
        /// </summary>
        public static SeriesStyle ReadPieDataPoint(Newtonsoft.Json.JsonTextReader reader)
        {
            SeriesStyle result = new SeriesStyle();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "sqref":
                            // The sqref text becomes the style's Name.
                            result.Name = reader.ReadAsString();
                            break;
                        case "spPr":
                            result.Fill = ReadShapeProperties2(reader);
                            break;
                        case "explosion":
                            // The two flag keys both use ReadFlagValue but fill separate
                            // properties: invertIfNegative goes to Format and bubble3D goes to
                            // Outline.
                            result.Axis = ReadUIntValue(reader);
                            break;
                        case "invertIfNegative":
                            result.Format = ReadFlagValue(reader);
                            break;
                        case "bubble3D":
                            result.Outline = ReadFlagValue(reader);
                            break;
                        case "marker":
                            result.StyleLayout = ReadMarker(reader);
                            break;
                        case "dLbl":
                            result.StyleEffects = ReadDataLabelItem(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only categoryFilterException is read, and it is expected as an array of data-point
        /// objects.
        /// </summary>
        public static SeriesStyleList ReadCategoryFilterSet(Newtonsoft.Json.JsonTextReader reader)
        {
            SeriesStyleList result = new SeriesStyleList();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "categoryFilterException")
                {
                    List<SeriesStyle> styles = new List<SeriesStyle>();
                    // This read steps onto StartArray so that styleDepth marks the array. Its
                    // EndArray ends the inner loop, while the EndObject of each element is deeper
                    // and is consumed by ReadPieDataPoint.
                    reader.Read();
                    int styleDepth = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && styleDepth >= reader.Depth) break;

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) { styles.Add(ReadPieDataPoint(reader)); }
                    }
                    // A repeated categoryFilterException replaces the list instead of merging into
                    // it.
                    result.SeriesStyles = styles;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills a DataPointReference from one field-table entry. txfldGUID goes to SheetName, f to
        /// Address, and dlblFieldTableCache to Cache through ReadStringCache.
        /// </summary>
        public static DataPointReference ReadDataLabelFieldEntry(Newtonsoft.Json.JsonTextReader reader)
        {
            DataPointReference result = new DataPointReference();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "txfldGUID":
                            result.SheetName = reader.ReadAsString();
                            break;
                        case "f":
                            result.Address = reader.ReadAsString();
                            break;
                        case "dlblFieldTableCache":
                            result.Cache = ReadStringCache(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects the dlblFTEntry array into References and reads the dumy flag into IsCached.
        /// </summary>
        public static ReferenceList ReadDataLabelFieldSet(Newtonsoft.Json.JsonTextReader reader)
        {
            ReferenceList result = new ReferenceList();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "dlblFTEntry":
                            List<DataPointReference> entries = new List<DataPointReference>();
                            // This uses the same array walk as elsewhere: the reader steps onto
                            // StartArray, each element object goes to ReadDataLabelFieldEntry, and
                            // the matching EndArray stops the loop.
                            reader.Read();
                            int entryDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && entryDepth >= reader.Depth) break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) { entries.Add(ReadDataLabelFieldEntry(reader)); }
                            }
                            result.References = entries;
                            break;
                        case "dumy":
                            reader.Read();
                            // Convert.ToBoolean gives false for a JSON null, treats any nonzero
                            // number as true, parses "true" or "false" without regard to case, and
                            // throws for other strings.
                            result.IsCached = Convert.ToBoolean(reader.Value);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a graphic frame into ChartSeriesOptions. The two nested parts go to
        /// ReadNonVisualFrame and ReadTransform2D, and the graphic body goes to
        /// ReadGraphicDataContainer.
        /// </summary>
        public static ChartSeriesOptions ReadGraphicFrame(Newtonsoft.Json.JsonTextReader reader)
        {
            ChartSeriesOptions result = new ChartSeriesOptions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "nvGraphicFramePr":
                            result.Title = ReadNonVisualFrame(reader);
                            break;
                        case "xfrm":
                            result.Fill = ReadTransform2D(reader);
                            break;
                        case "graphic":
                            result.Marker = ReadGraphicDataContainer(reader);
                            break;
                        case "macro":
                            result.Name = reader.ReadAsString();
                            break;
                        case "fPublished":
                            reader.Read();
                            // This conversion follows the same Convert.ToBoolean rules as dumy:
                            // null reads as false.
                            result.IsHidden = Convert.ToBoolean(reader.Value);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Splits the non-visual part into its two children: cNvPr goes to Stroke and
        /// cNvGraphicFramePr goes to Shadow.
        /// </summary>
        public static StrokeFormat ReadNonVisualFrame(Newtonsoft.Json.JsonTextReader reader)
        {
            StrokeFormat result = new StrokeFormat();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cNvPr":
                            result.Stroke = ReadNonVisualProps(reader);
                            break;
                        case "cNvGraphicFramePr":
                            result.Shadow = ReadGraphicFrameProps(reader);
                            break;
                    }
                }
            }
            return result;
        }

        public static Dimensions ReadLayoutOffset(Newtonsoft.Json.JsonTextReader reader)
        {
            Dimensions result = new Dimensions();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "x":
                            reader.Read();
                            result.Width = Convert.ToDouble(reader.Value);
                            break;
                        case "y":
                            reader.Read();
                            result.Height = Convert.ToDouble(reader.Value);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gathers a shape object into a property bag and then builds a picture or chart shape from
        /// it according to typeName.
        /// </summary>
        public static RangeSegment ReadChartShape(Newtonsoft.Json.JsonTextReader reader)
        {
            // Entries are appended as name and value pairs in JSON order, keyed by the JSON
            // property names. A repeated key adds a second entry rather than replacing the first.
            PropertyBag2 bag = new PropertyBag2();
            // An empty string means no typeName was seen. Because the factories are chosen only
            // after the loop, typeName may appear anywhere in the object.
            string typeName = string.Empty;
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "name":
                            bag.Properties.Add(new Tuple<string, object>("name", reader.ReadAsString()));
                            break;
                        case "typeName":
                            typeName = reader.ReadAsString();
                            break;
                        case "x":
                            // ReadAsDouble returns a nullable double, so a JSON null is stored as
                            // a null object in the bag rather than as 0.
                            bag.Properties.Add(new Tuple<string, object>("x", reader.ReadAsDouble()));
                            break;
                        case "y":
                            bag.Properties.Add(new Tuple<string, object>("y", reader.ReadAsDouble()));
                            break;
                        case "width":
                            bag.Properties.Add(new Tuple<string, object>("width", reader.ReadAsDouble()));
                            break;
                        case "height":
                            bag.Properties.Add(new Tuple<string, object>("height", reader.ReadAsDouble()));
                            break;
                        case "chartSpace":
                            // The nested chartSpace object is parsed in full by ReadChartSpace
                            // before it is stored, and this keeps the reader in step for the next
                            // property.
                            bag.Properties.Add(new Tuple<string, object>("chartSpace", ReadChartSpace(reader)));
                            break;
                        case "src":
                            bag.Properties.Add(new Tuple<string, object>("src", reader.ReadAsString()));
                            break;
                        case "useAnimation":
                            bag.Properties.Add(new Tuple<string, object>("useAnimation", reader.ReadAsBoolean()));
                            break;
                        case "hoverStyle":
                            // The hover style is likewise parsed into its model before it goes
                            // into the bag.
                            bag.Properties.Add(new Tuple<string, object>("hoverStyle", ReadHoverStyle(reader)));
                            break;
                    }
                }
            }
            // A typeName of "1" selects the picture factory and "2" selects the chart factory. Any
            // other value, including a JSON null read as null, reaches the final return and yields
            // null.
            if (typeName != string.Empty)
            {
                switch (typeName)
                {
                    case "1":
                        return CreatePictureShape(bag);
                    case "2":
                        return CreateChartShape(bag);
                }
            }
            // This is also the result when typeName is absent. In that case the bag has been built
            // but is not used.
            return null;
        }

        /// <summary>
        /// The AutoIo.Chart type is spelled out because the alias at the top maps the bare name
        /// ChartElement to the OOModels type.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.Chart.ChartElement ReadHoverStyle(Newtonsoft.Json.JsonTextReader reader)
        {
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartElement result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartElement();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "applyHoverStyle":
                            // ReadAsBoolean yields a nullable bool, so a JSON null leaves Enabled
                            // null instead of false.
                            result.Enabled = reader.ReadAsBoolean();
                            break;
                        case "borderStyle":
                            // The border style goes through ReadBorderStyle, the same reader that
                            // ReadSymbolStyle uses for its own border, so both share one mapping.
                            result.Layout = ReadBorderStyle(reader);
                            break;
                        case "transparency":
                            // Transparency goes to Weight and color goes to Title. Both come from
                            // the same primitive-reading calls as the border readers below.
                            result.Weight = reader.ReadAsDouble();
                            break;
                        case "color":
                            result.Title = reader.ReadAsString();
                            break;
                        case "symbolStyle":
                            result.Border = ReadSymbolStyle(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a border-style object onto ChartPosition. width goes to X, transparency to Y, color
        /// to Text, and dashStyle to Index.
        /// </summary>
        public static ChartPosition ReadBorderStyle(Newtonsoft.Json.JsonTextReader reader)
        {
            ChartPosition result = new ChartPosition();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "width":
                            result.X = reader.ReadAsDouble();
                            break;
                        case "transparency":
                            result.Y = reader.ReadAsDouble();
                            break;
                        case "color":
                            result.Text = reader.ReadAsString();
                            break;
                        case "dashStyle":
                            // ReadAsInt32 returns a nullable int. A JSON null leaves Index null,
                            // and a value outside Int32 makes the reader throw.
                            result.Index = reader.ReadAsInt32();
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a symbol-style object onto ChartBorder and nests one border style, read by
        /// ReadBorderStyle, in Position.
        /// </summary>
        public static ChartBorder ReadSymbolStyle(Newtonsoft.Json.JsonTextReader reader)
        {
            ChartBorder result = new ChartBorder();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "color":
                            // Here color goes to Style and transparency goes to Width, which
                            // differs from the border reader's mapping of the same JSON keys.
                            result.Style = reader.ReadAsString();
                            break;
                        case "transparency":
                            result.Width = reader.ReadAsDouble();
                            break;
                        case "borderStyle":
                            result.Position = ReadBorderStyle(reader);
                            break;
                    }
                }
            }
            return result;
        }
    }
}
