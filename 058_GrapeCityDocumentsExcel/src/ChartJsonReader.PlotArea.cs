/*
 * Turns a chart described in JSON into the drawing model objects by reading tokens forward from a
 * Newtonsoft JsonTextReader, with no backtracking. ParseChart walks the top-level chart object and
 * hands each known property to a helper: title, pivot formats, walls, legend and display flags,
 * and the plot area. ParsePlotArea descends into chart groups, axes and the plot-area region,
 * whose series reach data points, data labels and formula objects. Every object helper records the
 * reader depth on entry and reads until the EndObject that brings the depth back to it. It leaves
 * the reader on that token, so the caller's next Read moves to the following property.
 * ParseDataSet separately reads a 'data' array of dimension sets into numeric and string
 * dimensions with their formula references.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Builds the plot-area container from the object that follows the current token. Layout,
        /// data table, region, shape properties and extensions each fill one member. Chart groups
        /// go to Items, and all axis arrays go into the one Links list.
        /// </summary>
        public static ObjectContainer ParsePlotArea(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ObjectContainer();

            // The depth is taken from whatever token the caller left the reader on: the property
            // name, or the StartObject of an array element. In either case the object's closing
            // EndObject reports this same depth, so it marks the end.
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                // Nested objects close at a greater depth, so their EndObject tokens fail this
                // test and the loop keeps going until the object that was entered is closed.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Each helper below is called while the reader still sits on the property
                    // name. The helper reads the value itself, including any nested object, and
                    // returns with the reader on the value's last token.
                    switch (reader.Value as string)
                    {
                        case "layout":
                            {
                                t.Root = ReadPlotLayout(reader);
                                break;
                            }
                        case "chartGroups":
                            {
                                // Chart groups are read from an array of objects, and
                                // ReadChartByType picks the group model from each element. The
                                // result is assigned to Items, so a repeated 'chartGroups' key
                                // replaces the earlier list.
                                var v = new List<ChartGroupBase>();
                                // Moves off the property name onto the array's StartArray. Its
                                // depth is the bound that the element loop stops at.
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    // Only the EndArray that closes this array has a depth no
                                    // greater than startDepth1. Arrays nested inside elements
                                    // close deeper, so they do not end the loop.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    // Only element-level objects reach this test, because each
                                    // child parser reads its own nested tokens through to its
                                    // EndObject. Scalar elements in the array are passed by
                                    // without adding anything.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ReadChartByType(reader));
                                    }
                                }
                                t.Items = v;
                                break;
                            }
                        case "axes":
                            {
                                var v = new List<SeriesFormatDetail>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        // This is the only axis array that filters out null
                                        // results from its reader; the typed arrays below add
                                        // whatever their reader returns.
                                        var _v = ReadAxisModel(reader);
                                        if (_v != null)
                                            v.Add(_v);
                                    }
                                }
                                // The generic 'axes' array assigns a fresh list, while the typed
                                // arrays below append to Links. Any axes appended before 'axes' is
                                // read are therefore replaced, and axes appended after it
                                // accumulate in the same list.
                                t.Links = v;
                                break;
                            }
                        case "catAx":
                            {
                                var v = new List<SeriesDetailExtended>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ReadCategoryAxis(reader));
                                    }
                                }
                                // Category axes are appended to the existing Links list, so 'axes'
                                // and the typed arrays together give one combined list in reading
                                // order.
                                t.Links.AddRange(v);
                                break;
                            }
                        case "valAx":
                            {
                                var v = new List<ChartBinding>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ReadValueAxis(reader));
                                    }
                                }
                                // Value axes are appended to Links after the axes already read, in
                                // the same way as category axes.
                                t.Links.AddRange(v);
                                break;
                            }
                        case "dateAx":
                            {
                                var v = new List<ShapeBinding>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ReadDateAxis(reader));
                                    }
                                }
                                // Date axes are appended to Links in reading order.
                                t.Links.AddRange(v);
                                break;
                            }
                        case "serAx":
                            {
                                var v = new List<ConnectorBinding>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ReadSeriesAxis(reader));
                                    }
                                }
                                // Series axes are appended to Links in reading order.
                                t.Links.AddRange(v);
                                break;
                            }
                        case "dTable":
                            {
                                t.Style = ReadDataTable(reader);
                                break;
                            }
                        case "plotAreaRegion":
                            {
                                // The region object carries the series list. ParsePlotAreaRegion
                                // consumes the whole object, and its result is stored in Palette.
                                t.Palette = ParsePlotAreaRegion(reader);
                                break;
                            }
                        case "spPr":
                            {
                                t.Theme = ReadShapeProperties2(reader);
                                break;
                            }
                        case "extLst":
                            {
                                t.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }

            }
            return t;
        }

        /// <summary>
        /// Reads one pivot-format entry from an element of the 'pivotFmt' array: index, shape and
        /// text properties, marker, a single data label and extensions. Absent keys leave their
        /// members at their defaults.
        /// </summary>
        public static ShapeEntry ParsePivotFormat(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeEntry();

            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "idx":
                            {
                                // ReadUIntValue is passed the reader on the property name, so it
                                // reads the value token itself, and this method does not advance
                                // the reader first.
                                t.Model = ReadUIntValue(reader);
                                break;
                            }
                        case "spPr":
                            {
                                t.Frame = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                t.Style = ReadTextBody(reader, false);
                                break;
                            }
                        case "marker":
                            {
                                t.Transform = ReadMarker(reader);
                                break;
                            }
                        case "dLbl":
                            {
                                t.Effect = ReadDataLabelItem(reader);
                                break;
                            }
                        case "extLst":
                            {
                                t.Fill = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }

            }
            return t;
        }

        /// <summary>
        /// Reads the plot-area region. Only the 'series' property is acted on, and every element of
        /// its array becomes a ShapeData through ParseSeries.
        /// </summary>
        public static DrawingContainer2 ParsePlotAreaRegion(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainer2();

            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                // The name test is folded into the condition because 'series' is the only key this
                // method handles.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "series")
                {
                    var v = new List<ShapeData>();
                    // Steps from the property name onto the StartArray so that startDepth1 is the
                    // array's own depth.
                    reader.Read();
                    int startDepth1 = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            v.Add(ParseSeries(reader));
                        }
                    }
                    // Assigned rather than appended, so if 'series' occurs twice only the second
                    // list survives.
                    t.Shapes = v;
                }
            }
            return t;
        }

        /// <summary>
        /// Reads one series element. Scalar keys are read inline after stepping onto the value, and
        /// object or array keys go to their own parsers. Keys not present leave their members
        /// untouched.
        /// </summary>
        public static ShapeData ParseSeries(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "dataId":
                            {
                                // The data id is an object holding 'val', so ParseDataId walks it
                                // and stores the number in a Counter.
                                t.Frame = ParseDataId(reader);
                                break;
                            }
                        case "uniqueId":
                            {
                                // Steps from the property name to the value token; without this,
                                // reader.Value would still be the property name.
                                reader.Read();
                                t.Drawings = Convert.ToString(reader.Value);
                                break;
                            }
                        case "formatIdx":
                            {
                                reader.Read();
                                // A JSON integer arrives as a long. Convert.ToUInt32 narrows it
                                // and throws OverflowException for a negative value or one above
                                // uint.MaxValue.
                                t.Labels = Convert.ToUInt32(reader.Value);
                                break;
                            }
                        case "layoutId":
                            {
                                reader.Read();
                                // The layout id selects the extended chart type. For example, 21
                                // sets treemap and 17 sets funnel. Any value other than 17, 20, 21
                                // or 22 matches no case, so Locks keeps whatever it held before.
                                var layoutId = Convert.ToInt32(reader.Value);
                                switch (layoutId)
                                {
                                    case 20:
                                        t.Locks = ExtendedChartType.sunburst;
                                        break;
                                    case 21:
                                        t.Locks = ExtendedChartType.treemap;
                                        break;
                                    case 17:
                                        t.Locks = ExtendedChartType.funnel;
                                        break;
                                    case 22:
                                        t.Locks = ExtendedChartType.waterfall;
                                        break;
                                }
                                break;
                            }
                        case "hidden":
                            {
                                reader.Read();
                                // Convert.ToBoolean accepts a JSON boolean directly and also the
                                // strings "true" and "false" in any case. Other strings throw
                                // FormatException.
                                t.IsHidden = Convert.ToBoolean(reader.Value);
                                break;
                            }
                        case "tx":
                            {
                                t.PrimaryAxis = ReadSeriesText(reader);
                                break;
                            }
                        case "formulaObj":
                            {
                                t.AltText = ParseFormulaObject(reader);
                                break;
                            }
                        case "dataPt":
                            {
                                // Each object in the 'dataPt' array becomes a ComplexShape through
                                // ParseDataPoint. The list replaces Layout, so only the last
                                // 'dataPt' array counts.
                                var v = new List<ComplexShape>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ParseDataPoint(reader));
                                    }
                                }
                                t.Layout = v;
                                break;
                            }
                        case "spPr":
                            {
                                t.SecondaryAxis = ReadShapeProperties2(reader);
                                break;
                            }
                        case "dataLabels":
                            {
                                ((PlotAreaModel)t).Frame = ParseDataLabels(reader);
                                break;
                            }
                        case "layoutPr":
                            {
                                // The label-layout object holds a nested 'parentLabelLayout'
                                // object, and the two parsers below unwrap it one level at a time.
                                t.Picture = ParseParentLabelLayout(reader);
                                break;
                            }
                    }
                }

            }
            return t;
        }

        /// <summary>
        /// Unwraps the layout object: only its 'parentLabelLayout' member is read, and its parsed
        /// option becomes Style.
        /// </summary>
        public static ShapeSpec ParseParentLabelLayout(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeSpec();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "parentLabelLayout")
                {
                    t.Style = ParseParentLabelLayoutOption(reader);
                }
            }
            return t;
        }

        /// <summary>
        /// Reads the parent-label option object, whose 'val' string names a member of
        /// TitleOverlayMode.
        /// </summary>
        public static StyleContainer ParseParentLabelLayoutOption(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleContainer();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "val")
                {
                    // ReadAsString advances to the value and returns it as text. Enum.Parse is
                    // case-sensitive here and throws ArgumentException for a name that is not a
                    // member. A JSON null gives null, and Enum.Parse then throws
                    // ArgumentNullException. A numeric string such as "2" is accepted and produces
                    // that underlying value.
                    t.Style = (TitleOverlayMode)Enum.Parse(typeof(TitleOverlayMode), reader.ReadAsString());
                }
            }
            return t;
        }

        /// <summary>
        /// Reads a series' data-label settings. The position is taken as a bare number, the
        /// visibility as a nested object of flags, and the shape, text and extension parts come
        /// from the shared readers.
        /// </summary>
        public static ChartGroup ParseDataLabels(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "extLst":
                            {
                                t.Reflection = ReadLeaderLineExtensions(reader);
                                break;
                            }
                        case "pos":
                            {
                                reader.Read();
                                // The integer is cast without a range check, so a value that no
                                // DataLabelPosition2 member has is still stored as that number.
                                // Convert.ToInt32 rounds a fractional JSON number to the nearest
                                // integer, with halves going to the even neighbour.
                                t.Marker = new MarkerRef() { Marker = (DataLabelPosition2)Convert.ToInt32(reader.Value) };
                                break;
                            }
                        case "visibility":
                            {
                                t.AltText = ParseDataLabelVisibility(reader);
                                break;
                            }
                        case "spPr":
                            {
                                t.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                t.Outline = ReadTextBody(reader, false);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Reads three independent visibility flags. A key that is absent leaves its flag at the
        /// TextFlags default rather than forcing it off.
        /// </summary>
        public static TextFlags ParseDataLabelVisibility(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "seriesName":
                            {
                                reader.Read();
                                // The series-name flag is stored in Wrapped; a JSON null yields
                                // false through Convert.ToBoolean.
                                t.Wrapped = Convert.ToBoolean(reader.Value);
                                break;
                            }
                        case "categoryName":
                            {
                                reader.Read();
                                t.Vertical = Convert.ToBoolean(reader.Value);
                                break;
                            }
                        case "value":
                            {
                                reader.Read();
                                t.Locked = Convert.ToBoolean(reader.Value);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Reads one data point: its index and its shape properties. Other keys leave the shape
        /// unchanged.
        /// </summary>
        public static ComplexShape ParseDataPoint(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "idx":
                            {
                                // ReadAsString turns the index token into text, and uint.Parse
                                // converts it back. For example, "idx": 4 gives "4" and then Index
                                // 4. A negative number throws OverflowException, and a JSON null
                                // throws ArgumentNullException.
                                t.Paragraph = new UIntValue() { Index = uint.Parse(reader.ReadAsString()) };
                                break;
                            }
                        case "spPr":
                            {
                                t.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Reads a series' formula object. Here 'numDim' and 'strDim' are single strings, unlike
        /// the arrays of the same names that ParseDimensions reads.
        /// </summary>
        public static AltTextInfo ParseFormulaObject(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.AltTextInfo();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "numDim":
                            {
                                reader.Read();
                                // Convert.ToString turns a numeric token into its text, so a
                                // formula given as a number is still stored as a string.
                                t.Description = Convert.ToString(reader.Value);
                                break;
                            }
                        case "strDim":
                            {
                                reader.Read();
                                t.Title = Convert.ToString(reader.Value);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Reads the data id object and keeps only its 'val' number as the count.
        /// </summary>
        public static Counter ParseDataId(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.Counter();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "val")
                {
                    reader.Read();
                    // The same narrowing rule applies as for 'formatIdx': negative or too-large
                    // values throw, and a JSON null gives 0.
                    t.Count = Convert.ToUInt32(reader.Value);
                }
            }
            return t;
        }

        /// <summary>
        /// Reads pivot formats. The caller has already stepped onto the value, so the reader starts
        /// on a StartArray whose elements are objects carrying a 'pivotFmt' array.
        /// </summary>
        public static ShapeList ParsePivotFormats(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeList();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                // This loop ends on EndArray, not EndObject, because the token it started on opens
                // an array. The closing bracket at the starting depth ends it.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "pivotFmt")
                {
                    // Each 'pivotFmt' array seen builds a new list of entries, one
                    // ParsePivotFormat call per element object.
                    var v = new List<ShapeEntry>();
                    reader.Read();
                    int startDepth1 = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            v.Add(ParsePivotFormat(reader));
                        }
                    }
                    // Entries is overwritten for every 'pivotFmt' found, so when several array
                    // elements carry one, only the last list is returned.
                    t.Entries = v;
                }
            }
            return t;
        }

        /// <summary>
        /// Maps a numeric legend position to the layout enum: 1 gives t, 2 gives r, 3 gives l, 4
        /// gives b and 5 gives tr.
        /// </summary>
        public static LegendLayoutPosition ToLegendPosition(int a)
        {
            switch (a)
            {
                case 1:
                    return LegendLayoutPosition.t;
                case 2:
                    return LegendLayoutPosition.r;
                case 3:
                    return LegendLayoutPosition.l;
                case 4:
                    return LegendLayoutPosition.b;
                case 5:
                    return LegendLayoutPosition.tr;
            }
            // Every other input, including 0 and negative numbers, falls through to l. For
            // example, 9 returns l, the same result as 3.
            return LegendLayoutPosition.l;
        }

        /// <summary>
        /// The legend position is a bare number rather than an object, so one Read steps onto it
        /// and the reader stays on that token for the caller's loop to move past.
        /// </summary>
        public static FormatRef ParseLegendPosition(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.FormatRef();
            reader.Read();
            // Convert.ToInt32 of a JSON null gives 0, which ToLegendPosition maps to l.
            t.Value = ToLegendPosition(Convert.ToInt32(reader.Value));
            return t;
        }

        /// <summary>
        /// Reads one legend entry: its index, delete flag, text properties and extensions. Both the
        /// index and flag readers are passed the reader on the property name.
        /// </summary>
        public static ShapeLink ParseLegendEntry(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLink();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "idx":
                            {
                                t.Model = ReadUIntValue(reader);
                                break;
                            }
                        case "delete":
                            {
                                t.Owner = ReadFlagValue(reader);
                                break;
                            }
                        case "txPr":
                            {
                                t.Style = ReadTextBody(reader, false);
                                break;
                            }
                        case "extLst":
                            {
                                t.Fill = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }

            }
            return t;
        }

        /// <summary>
        /// Reads the legend object. The position, entries, layout, overlay flag, shape and text
        /// properties, and extensions each fill a separate member of ShapeOptions.
        /// </summary>
        public static ShapeOptions ParseLegend(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "legendPos":
                            {
                                t.Size = ParseLegendPosition(reader);
                                break;
                            }
                        case "legendEntry":
                            {
                                // Every object in 'legendEntry' becomes a ShapeLink. The list
                                // replaces Links, so a repeated key keeps only the last array.
                                var v = new List<ShapeLink>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ParseLegendEntry(reader));
                                    }
                                }
                                t.Links = v;
                                break;
                            }
                        case "layout":
                            {
                                t.Font = ReadPlotLayout(reader);
                                break;
                            }
                        case "overlay":
                            {
                                // The overlay flag comes from the shared flag reader, which is
                                // handed the reader on the property name.
                                t.Owner = ReadFlagValue(reader);
                                break;
                            }
                        case "spPr":
                            {
                                t.Frame = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                t.Style = ReadTextBody(reader, false);
                                break;
                            }
                        case "extLst":
                            {
                                t.Fill = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Returns span whatever the object holds. The loop only moves the reader to the object's
        /// closing token, so the caller resumes at the next property.
        /// </summary>
        public static BlankCellsDisplay ParseBlanksAs(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = BlankCellsDisplay.span;
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;
            }
            return t;
        }

        /// <summary>
        /// Reads a bare integer and casts it to BlankCellsDisplay without checking, so any integer
        /// is stored. This differs from ParseBlanksAs, which expects an object.
        /// </summary>
        public static SizeOption ParseDispBlanksAs(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.SizeOption();
            reader.Read();
            t.Value = (BlankCellsDisplay)Convert.ToInt32(reader.Value);
            return t;
        }

        /// <summary>
        /// Consumes a level object without reading any of its properties and returns an empty
        /// NumericSeriesData. This keeps the enclosing 'lvl' array loop in step.
        /// </summary>
        public static NumericSeriesData ParseCategoryLevel(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.NumericSeriesData();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;
            }
            return t;
        }

        /// <summary>
        /// Consumes a string level object in the same way and returns an empty CategoryLevel.
        /// </summary>
        public static CategoryLevel ParseStringLevel(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.CategoryLevel();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;
            }
            return t;
        }

        /// <summary>
        /// Reads a formula reference: the direction number becomes Id and the formula text becomes
        /// Value. Both numeric dimensions and string dimensions share this parser.
        /// </summary>
        public static IdValuePair ParseFormulaReference(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.IdValuePair();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "dir":
                            {
                                reader.Read();
                                // The direction integer is cast to PlotDirection without a range
                                // check.
                                t.Id = (PlotDirection)Convert.ToInt32(reader.Value);
                                break;
                            }
                        case "formula":
                            {
                                reader.Read();
                                t.Value = Convert.ToString(reader.Value);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Reads one numeric dimension. 'type' is cast to BubbleDataField, 'f' and 'nf' are both
        /// formula references stored in Start and End, and 'lvl' is an array of level objects.
        /// </summary>
        public static DataSourceRange ParseNumericDimension(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSourceRange();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "type":
                            {
                                reader.Read();
                                // Unchecked cast: the integer is stored even if BubbleDataField
                                // names no member with that value.
                                t.Options = (BubbleDataField)Convert.ToInt32(reader.Value);
                                break;
                            }
                        case "f":
                            {
                                t.Start = ParseFormulaReference(reader);
                                break;
                            }
                        case "lvl":
                            {
                                // Each level object is consumed by ParseCategoryLevel, so the list
                                // holds one empty entry per element. The element count is kept
                                // even though the contents are not.
                                var v = new List<NumericSeriesData>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ParseCategoryLevel(reader));
                                    }
                                }
                                t.Series = v;
                                break;
                            }
                        case "nf":
                            {
                                t.End = ParseFormulaReference(reader);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Reads one string dimension with the same layout as a numeric one. The type is cast to
        /// MapDataColumn, and the levels become CategoryLevel entries through ParseStringLevel.
        /// </summary>
        public static CategoryAxisRange ParseStringDimension(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.CategoryAxisRange();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "type":
                            {
                                reader.Read();
                                t.Settings = (MapDataColumn)Convert.ToInt32(reader.Value);
                                break;
                            }
                        case "f":
                            {
                                t.Start = ParseFormulaReference(reader);
                                break;
                            }
                        case "lvl":
                            {
                                var v = new List<CategoryLevel>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ParseStringLevel(reader));
                                    }
                                }
                                t.Levels = v;
                                break;
                            }
                        case "nf":
                            {
                                t.End = ParseFormulaReference(reader);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Reads one data set: arrays of numeric and string dimensions plus a numeric id. The id is
        /// narrowed to uint and stored as Order.
        /// </summary>
        public static CategoryDataSet ParseDimensions(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.CategoryDataSet();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "numDim":
                            {
                                var v = new List<DataSourceRange>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ParseNumericDimension(reader));
                                    }
                                }
                                // Numeric dimensions replace Ranges, and string dimensions below
                                // replace Axes. The two lists stay separate rather than being
                                // merged.
                                t.Ranges = v;
                                break;
                            }
                        case "strDim":
                            {
                                var v = new List<CategoryAxisRange>();
                                reader.Read();
                                int startDepth1 = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        v.Add(ParseStringDimension(reader));
                                    }
                                }
                                t.Axes = v;
                                break;
                            }
                        case "id":
                            {
                                reader.Read();
                                // Convert.ToUInt32 throws OverflowException for a negative or
                                // too-large id.
                                t.Order = Convert.ToUInt32(reader.Value);
                                break;
                            }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Reads the chart data container: only its 'data' array is acted on, with each element
        /// parsed as one CategoryDataSet.
        /// </summary>
        public static ChartDataModel ParseDataSet(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartDataModel();
            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "data")
                {
                    var v = new List<CategoryDataSet>();
                    reader.Read();
                    int startDepth1 = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth) break;

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            v.Add(ParseDimensions(reader));
                        }
                    }
                    // Assigned rather than appended, so a second 'data' array would replace the
                    // first.
                    t.DataSets = v;
                }
            }
            return t;
        }

        /// <summary>
        /// Entry point for the chart object. It dispatches each known top-level property to its
        /// reader, and ParsePlotArea handles the nested plot area. Every value read is stored in a
        /// member of the returned DrawingModel.
        /// </summary>
        public static DrawingModel ParseChart(Newtonsoft.Json.JsonTextReader reader)
        {
            var t = new GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModel();

            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "title":
                            {
                                t.Layout = ReadTitle(reader);
                                break;
                            }
                        case "autoTitleDeleted":
                            {
                                t.Owner = ReadFlagValue(reader);
                                break;
                            }
                        case "pivotFmts":
                            {
                                // Unlike the other cases, this one steps onto the value first.
                                // ParsePivotFormats then records the array's own depth and stops
                                // at its matching EndArray.
                                reader.Read();
                                // Only the entry list is kept; the ShapeList wrapper is discarded
                                // after reading.
                                t.Shapes = ParsePivotFormats(reader).Entries;
                                break;
                            }
                        case "view3D":
                            {
                                t.Border = ReadView3D(reader);
                                break;
                            }
                        case "floor":
                            {
                                // The floor and the side and back walls share ReadSurface and
                                // differ only in the member they fill: Fill, Line and Shadow.
                                t.Fill = ReadSurface(reader);
                                break;
                            }
                        case "sideWall":
                            {
                                t.Line = ReadSurface(reader);
                                break;
                            }
                        case "backWall":
                            {
                                t.Shadow = ReadSurface(reader);
                                break;
                            }
                        case "plotArea":
                            {
                                t.Container = ParsePlotArea(reader);
                                break;
                            }
                        case "legend":
                            {
                                t.Options = ParseLegend(reader);
                                break;
                            }
                        case "plotVisOnly":
                            {
                                t.Theme = ReadFlagValue(reader);
                                break;
                            }
                        case "dispBlanksAs":
                            {
                                // The blanks mode is a bare number, so ParseDispBlanksAs reads it
                                // with one step. ParseBlanksAs is not used here.
                                t.Size = ParseDispBlanksAs(reader);
                                break;
                            }
                        case "dispNaAsBlank":
                            {
                                t.Foreground = ReadFlagValue(reader);
                                break;
                            }
                        case "showDLblsOverMax":
                            {
                                // Each display flag goes through the same flag reader and lands in
                                // its own member: Foreground for the N/A setting, Background for
                                // labels over the maximum.
                                t.Background = ReadFlagValue(reader);
                                break;
                            }
                        case "extLst":
                            {
                                t.Effects = ReadExtensionList2(reader);
                                break;
                            }

                    }
                }
            }
            return t;
        }
    }
}
