/*
 * Converts chart JSON into chart-group and axis model objects, in two styles. The methods that
 * take a PropertyBag2 walk a list of key/value tuples that is already parsed and copy each known
 * key into a member of a new model object, building nested series with BuildPieSeries,
 * BuildBubbleSeries or BuildAreaSeries. The methods that take a JsonTextReader pull tokens
 * straight from the stream. Object readers consume tokens up to the closing brace of the object
 * they were entered on, and scalar element readers advance exactly one token to a value. Either
 * way the reader is left on the last token consumed, so the caller's loop moves on with its next
 * Read. Larger readers such as ReadSurfaceChart, ReadDisplayUnits and ReadScalingOptions dispatch
 * on property names to the smaller element readers here and to helpers such as ReadFlagValue and
 * ReadDoubleValue.
 */
namespace GrapeCity.Documents.Excel;

using System;
using ChartGroup = GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup; // two imported namespaces hold this name: the one this file means
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

internal partial class ChartJsonReader
{
    /// <summary>
    /// Maps the bag for a doughnut chart group onto a new SeriesNoteElement, in bag order. Keys not
    /// named in the switch match no case and are ignored, and a key that occurs twice leaves its
    /// later value. Each value is taken with an as-cast, so a value of another type is stored as
    /// null instead of throwing. Under "ser", though, a non-list value makes the foreach throw
    /// NullReferenceException.
    /// </summary>
    public static SeriesNoteElement ReadDoughnutChart(PropertyBag2 bag)
    {
        SeriesNoteElement chart = new SeriesNoteElement();
        foreach (Tuple<string, object> tuple in bag.Properties)
        {
            string key = tuple.Item1;
            switch (key)
            {
                case "holeSize":
                    {
                        chart.Items = (tuple.Item2 as ByteTenValue);
                        continue;
                    }
                // The cast makes the assignment bind to the Items member as declared on
                // ChartSeriesElement; without it the line would bind to whatever chart.Items
                // resolves to, the member the holeSize case writes.
                case "varyColors":
                    {
                        ((ChartSeriesElement)chart).Items = (tuple.Item2 as BoolFlag);
                        continue;
                    }
                case "ser":
                    {
                        // Each series is built from its own bag. Any marker that BuildPieSeries
                        // attached to the series frame is then dropped, so doughnut series keep no
                        // marker. The property pattern holds only when Frame is non-null and its
                        // Marker is non-null, so a series without a frame is added untouched.
                        List<EffectNode> list = new List<EffectNode>();
                        foreach (PropertyBag2 seriesBag in (tuple.Item2 as List<PropertyBag2>))
                        {
                            EffectNode series = ChartJsonReader.BuildPieSeries(seriesBag);
                            if (series.Frame is { Marker: not null })
                            {
                                series.Frame.Marker = null;
                            }
                            list.Add(series);
                        }
                        // The list is replaced, not appended to, so a second "ser" key discards
                        // the series from the first one.
                        chart.Items7 = list;
                        continue;
                    }
                case "dLbls":
                    {
                        chart.Insets7 = (tuple.Item2 as ChartGroup);
                        continue;
                    }
                case "firstSliceAng":
                    {
                        chart.Legend = (tuple.Item2 as UShortNoneValue);
                        continue;
                    }
                // axId is written through the ChartGroupBase view of the object, where the axis id
                // list lives for every chart-group reader in this file.
                case "axId":
                    {
                        ((ChartGroupBase)chart).Items = (tuple.Item2 as List<IntValue>);
                        continue;
                    }
                case "extLst":
                    {
                        chart.Insets = (tuple.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
                        continue;
                    }
            }
        }
        return chart;
    }

    /// <summary>
    /// Consumes one JSON object and returns OfPieChartType.pie. Property names are read into a
    /// discard and mapped to nothing, so the result does not depend on the object's content.
    /// </summary>
    public static OfPieChartType ReadPieSubtype(Newtonsoft.Json.JsonTextReader reader)
    {
        OfPieChartType result = OfPieChartType.pie;
        int depth = reader.Depth;
        // The loop ends at the first EndObject whose depth is not above the depth on entry, which
        // is the brace closing this object. EndObject tokens of nested objects sit deeper and are
        // stepped over. If the stream runs out first, Read returns false and the loop stops there.
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Advances one token, from the property name to its value, and casts that value to
    /// OfPieChartType. Convert.ToInt32 turns a null value into 0 and throws FormatException on a
    /// non-numeric string. The enum cast accepts any integer, including one that names no member.
    /// </summary>
    public static TintValue ReadOfPieTypeElement(Newtonsoft.Json.JsonTextReader reader)
    {
        TintValue result = new TintValue();
        reader.Read();
        result.Value = (OfPieChartType)Convert.ToInt32(reader.Value);
        return result;
    }

    /// <summary>
    /// Maps the bag for an of-pie chart group onto SeriesDetailElement in the same way as
    /// ReadDoughnutChart. The keys ofPieType through serLines fill members declared for this type,
    /// and the pie keys it shares with the doughnut reader go through ChartSeriesElement or
    /// ChartGroupBase casts.
    /// </summary>
    public static SeriesDetailElement ReadOfPieChart(PropertyBag2 bag)
    {
        SeriesDetailElement chart = new SeriesDetailElement();
        foreach (Tuple<string, object> tuple in bag.Properties)
        {
            string key = tuple.Item1;
            switch (key)
            {
                case "ofPieType":
                    {
                        chart.Items = (tuple.Item2 as TintValue);
                        continue;
                    }
                case "gapWidth":
                    {
                        chart.Insets = (tuple.Item2 as ShadowBlurValue);
                        continue;
                    }
                case "splitType":
                    {
                        chart.Scale = (tuple.Item2 as AutoModeOption);
                        continue;
                    }
                case "splitPos":
                    {
                        chart.Alignment = (tuple.Item2 as DoubleValue);
                        continue;
                    }
                case "custSplit":
                    {
                        chart.Items7 = (tuple.Item2 as ItemList);
                        continue;
                    }
                case "secondPieSize":
                    {
                        // secondPieSize occupies chart.Insets7 here, which is why the dLbls case
                        // below goes through the ChartSeriesElement view instead of binding to the
                        // same name on SeriesDetailElement.
                        chart.Insets7 = (tuple.Item2 as UShortSeventyFiveValue);
                        continue;
                    }
                case "serLines":
                    {
                        chart.Legend = (tuple.Item2 as List<Drawing.OOModels.EntryList>);
                        continue;
                    }
                case "varyColors":
                    {
                        ((ChartSeriesElement)chart).Items = (tuple.Item2 as BoolFlag);
                        continue;
                    }
                // Series are added exactly as BuildPieSeries returns them; unlike
                // ReadDoughnutChart, no frame marker is removed.
                case "ser":
                    {
                        List<EffectNode> list = new List<EffectNode>();
                        foreach (PropertyBag2 seriesBag in (tuple.Item2 as List<PropertyBag2>))
                        {
                            list.Add(ChartJsonReader.BuildPieSeries(seriesBag));
                        }
                        ((ChartSeriesElement)chart).Items7 = list;
                        continue;
                    }
                // The ChartGroup value is written through the ChartSeriesElement cast, while
                // ReadDoughnutChart writes the same kind of value through chart.Insets7 directly.
                case "dLbls":
                    {
                        ((ChartSeriesElement)chart).Insets7 = (tuple.Item2 as ChartGroup);
                        continue;
                    }
                // Goes through the cast because chart.Legend on this type already receives the
                // serLines list.
                case "firstSliceAng":
                    {
                        ((ChartSeriesElement)chart).Legend = (tuple.Item2 as UShortNoneValue);
                        continue;
                    }
                case "axId":
                    {
                        ((ChartGroupBase)chart).Items = (tuple.Item2 as List<IntValue>);
                        continue;
                    }
                case "extLst":
                    {
                        ((ChartGroupBase)chart).Insets = (tuple.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
                        continue;
                    }
            }
        }
        return chart;
    }

    /// <summary>
    /// Maps the bag for a bubble chart group onto an AxisElement. The bubble-specific flags and
    /// sizes land in Frame, Gradient, Offset and Bounds, and the series keep bag order. Unknown
    /// keys are ignored, and values of an unexpected type become null through the as-casts.
    /// </summary>
    public static AxisElement ReadBubbleChart(PropertyBag2 bag)
    {
        AxisElement chart = new AxisElement();
        foreach (Tuple<string, object> tuple in bag.Properties)
        {
            string key = tuple.Item1;
            switch (key)
            {
                case "varyColors":
                    {
                        chart.Items = (tuple.Item2 as BoolFlag);
                        continue;
                    }
                case "ser":
                    {
                        // Each series bag is turned into a GroupNode by BuildBubbleSeries; for
                        // example, a "ser" list of three bags yields Items8 with three nodes in
                        // the same order.
                        List<GroupNode> list = new List<GroupNode>();
                        foreach (PropertyBag2 seriesBag in (tuple.Item2 as List<PropertyBag2>))
                        {
                            list.Add(BuildBubbleSeries(seriesBag));
                        }
                        chart.Items8 = list;
                        continue;
                    }
                case "dLbls":
                    {
                        chart.Insets8 = (tuple.Item2 as ChartGroup);
                        continue;
                    }
                case "bubble3D":
                    {
                        chart.Frame = (tuple.Item2 as BoolFlag);
                        continue;
                    }
                case "bubbleScale":
                    {
                        chart.Gradient = (tuple.Item2 as UIntHundredValue);
                        continue;
                    }
                case "showNegBubbles":
                    {
                        chart.Offset = (tuple.Item2 as BoolFlag);
                        continue;
                    }
                case "sizeRepresents":
                    {
                        chart.Bounds = (tuple.Item2 as FillAreaOption);
                        continue;
                    }
                case "axId":
                    {
                        ((ChartGroupBase)chart).Items = (tuple.Item2 as List<IntValue>);
                        continue;
                    }
                case "extLst":
                    {
                        chart.Insets = (tuple.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
                        continue;
                    }
            }
        }
        return chart;
    }

    /// <summary>
    /// Reads one band-format object, entered on its StartObject as ReadBandFormats does and left on
    /// the matching EndObject. idx is read by ReadUIntValue into Hyperlink and spPr by
    /// ReadShapeProperties2 into Style; other names match neither test.
    /// </summary>
    public static LinkStyleItem ReadBandFormat(Newtonsoft.Json.JsonTextReader reader)
    {
        LinkStyleItem item = new LinkStyleItem();
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.Value as string;
                if (propertyName != null)
                {
                    if (propertyName == "idx")
                    {
                        // continue hands control back to the loop condition, whose Read moves past
                        // whatever the helper left the reader on.
                        item.Hyperlink = ChartJsonReader.ReadUIntValue(reader);
                        continue;
                    }
                    if (propertyName == "spPr")
                    {
                        item.Style = ChartJsonReader.ReadShapeProperties2(reader);
                        continue;
                    }
                }
            }
        }
        return item;
    }

    /// <summary>
    /// Reads the bandFmts object: bandFmt holds an array of band-format objects, and dumy holds a
    /// single value. Entered on the property name, it returns on the object's closing brace like
    /// the other object readers.
    /// </summary>
    public static LinkStyleList ReadBandFormats(Newtonsoft.Json.JsonTextReader reader)
    {
        LinkStyleList formats = new LinkStyleList();
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.Value as string;
                if (!(propertyName == "bandFmt"))
                {
                    // dumy is converted with Convert.ToBoolean, so a JSON null gives false, 0
                    // gives false, any other integer gives true, and a "true" or "false" string is
                    // parsed.
                    if (propertyName == "dumy")
                    {
                        reader.Read();
                        formats.IsSet = Convert.ToBoolean(reader.Value);
                    }
                }
                else
                {
                    // Read moves from the property name to the array's StartArray, whose depth is
                    // recorded. Items sit one level deeper, and only an EndArray at or above the
                    // recorded depth ends the loop. For example, with [ {…}, {…} ] each
                    // StartObject goes to ReadBandFormat, which consumes through its EndObject,
                    // and the EndArray then stops the loop with two items. An empty array ends
                    // after one Read with an empty list. Non-object tokens such as nulls are
                    // stepped over, and a stream that ends early breaks out with what was
                    // collected.
                    List<LinkStyleItem> list = new List<LinkStyleItem>();
                    if (reader.Read())
                    {
                        int arrayDepth = reader.Depth;
                        while (!(reader.TokenType == Newtonsoft.Json.JsonToken.EndArray) || arrayDepth < reader.Depth)
                        {
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                list.Add(ChartJsonReader.ReadBandFormat(reader));
                            }
                            if (!reader.Read())
                            {
                                break;
                            }
                        }
                    }
                    // Items is replaced, so a repeated bandFmt key keeps only the last array.
                    formats.Items = list;
                }
            }
        }
        return formats;
    }

    /// <summary>
    /// Streams one surface chart group into a TickLabelElement with the same keys that
    /// BuildSurfaceChart takes from a bag: wireframe, ser, bandFmts, axId and extLst. The nested
    /// negated tests work as a switch on the property name, with the first case tested in the
    /// outermost else. Any other name matches no branch.
    /// </summary>
    public static TickLabelElement ReadSurfaceChart(Newtonsoft.Json.JsonTextReader reader)
    {
        TickLabelElement chart = new TickLabelElement();
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.Value as string;
                if (propertyName != null)
                {
                    if (!(propertyName == "wireframe"))
                    {
                        if (!(propertyName == "ser"))
                        {
                            if (!(propertyName == "bandFmts"))
                            {
                                if (propertyName == "axId")
                                {
                                    // Uses the same StartArray/EndArray depth walk as
                                    // ReadBandFormats, but keeps only Integer tokens; [3, 7] gives
                                    // two IntValue entries, while null or string elements are
                                    // passed over.
                                    List<IntValue> list = new List<IntValue>();
                                    if (reader.Read())
                                    {
                                        int arrayDepth = reader.Depth;
                                        while (!(reader.TokenType == Newtonsoft.Json.JsonToken.EndArray) || arrayDepth < reader.Depth)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
                                            {
                                                list.Add(ChartJsonReader.ReadIntValue(reader, false));
                                            }
                                            if (!reader.Read())
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    ((ChartGroupBase)chart).Items = list;
                                }
                                else if (propertyName == "extLst")
                                {
                                    ((ChartGroupBase)chart).Insets = ChartJsonReader.ReadExtensionList2(reader);
                                }
                            }
                            else
                            {
                                // bandFmts is parsed by ReadBandFormats while the reader is still
                                // on the property name, so that method's Read steps onto the
                                // object's StartObject.
                                chart.Layout = ChartJsonReader.ReadBandFormats(reader);
                            }
                        }
                        else
                        {
                            // Each series object in the array is read by ReadAreaSeries2 into a
                            // MarkerNode, in the order given.
                            List<MarkerNode> list2 = new List<MarkerNode>();
                            if (reader.Read())
                            {
                                int arrayDepth2 = reader.Depth;
                                while (!(reader.TokenType == Newtonsoft.Json.JsonToken.EndArray) || arrayDepth2 < reader.Depth)
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        list2.Add(ChartJsonReader.ReadAreaSeries2(reader));
                                    }
                                    if (!reader.Read())
                                    {
                                        break;
                                    }
                                }
                            }
                            chart.Insets = list2;
                        }
                    }
                    else
                    {
                        // wireframe is the else branch of the outermost test, so it is checked
                        // first.
                        chart.Items = ChartJsonReader.ReadFlagValue(reader);
                    }
                }
            }
        }
        return chart;
    }

    /// <summary>
    /// Builds a surface chart group from a bag onto TickLabelHeader. Series come from
    /// BuildAreaSeries, and bandFmts must already be a LinkStyleList object or the as-cast stores
    /// null.
    /// </summary>
    public static TickLabelHeader BuildSurfaceChart(PropertyBag2 bag)
    {
        TickLabelHeader chart = new TickLabelHeader();
        foreach (Tuple<string, object> tuple in bag.Properties)
        {
            string key = tuple.Item1;
            switch (key)
            {
                case "wireframe":
                    {
                        chart.Items = (tuple.Item2 as BoolFlag);
                        continue;
                    }
                case "ser":
                    {
                        List<MarkerNode> list = new List<MarkerNode>();
                        foreach (PropertyBag2 seriesBag in (tuple.Item2 as List<PropertyBag2>))
                        {
                            list.Add(ChartJsonReader.BuildAreaSeries(seriesBag));
                        }
                        chart.Insets = list;
                        continue;
                    }
                case "bandFmts":
                    {
                        chart.Layout = (tuple.Item2 as LinkStyleList);
                        continue;
                    }
                case "axId":
                    {
                        ((ChartGroupBase)chart).Items = (tuple.Item2 as List<IntValue>);
                        continue;
                    }
                case "extLst":
                    {
                        ((ChartGroupBase)chart).Insets = (tuple.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
                        continue;
                    }
            }
        }
        return chart;
    }

    /// <summary>
    /// Uses the same key set and member targets as BuildSurfaceChart, and differs only in producing
    /// a TickLabelFooter.
    /// </summary>
    public static TickLabelFooter BuildSurface3DChart(PropertyBag2 bag)
    {
        TickLabelFooter chart = new TickLabelFooter();
        foreach (Tuple<string, object> tuple in bag.Properties)
        {
            string key = tuple.Item1;
            switch (key)
            {
                case "wireframe":
                    {
                        chart.Items = (tuple.Item2 as BoolFlag);
                        continue;
                    }
                case "ser":
                    {
                        List<MarkerNode> list = new List<MarkerNode>();
                        foreach (PropertyBag2 seriesBag in (tuple.Item2 as List<PropertyBag2>))
                        {
                            list.Add(ChartJsonReader.BuildAreaSeries(seriesBag));
                        }
                        chart.Insets = list;
                        continue;
                    }
                case "bandFmts":
                    {
                        chart.Layout = (tuple.Item2 as LinkStyleList);
                        continue;
                    }
                case "axId":
                    {
                        ((ChartGroupBase)chart).Items = (tuple.Item2 as List<IntValue>);
                        continue;
                    }
                case "extLst":
                    {
                        ((ChartGroupBase)chart).Insets = (tuple.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
                        continue;
                    }
            }
        }
        return chart;
    }

    /// <summary>
    /// Consumes one object with the depth loop described at ReadPieSubtype and returns
    /// LegendPosition2.b whatever the object holds.
    /// </summary>
    public static LegendPosition2 ReadTickLabelPositionEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        LegendPosition2 result = LegendPosition2.b;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads the next token as an integer and stores it cast to LegendPosition2 in AxisPosition. As
    /// with the other casting element readers, a null value becomes 0 and an out-of-range number is
    /// kept as it is.
    /// </summary>
    public static AxisPositionValue ReadTickLabelPositionElement(Newtonsoft.Json.JsonTextReader reader)
    {
        AxisPositionValue result = new AxisPositionValue();
        reader.Read();
        result.AxisPosition = (LegendPosition2)Convert.ToInt32(reader.Value);
        return result;
    }

    /// <summary>
    /// Consumes one object and returns CrossesType.autoZero regardless of its contents.
    /// </summary>
    public static CrossesType ReadCrossesEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        CrossesType result = CrossesType.autoZero;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike the other element readers, the integer is translated case by case instead of cast. 1
    /// gives autoZero, 2 gives max and 3 gives min. For input 2, num is 2, so the first test fails,
    /// the second matches and Crosses becomes max. Any other number, including 0 from a null value,
    /// leaves Crosses as a new CrossesValue holds it.
    /// </summary>
    public static CrossesValue ReadCrossesElement(Newtonsoft.Json.JsonTextReader reader)
    {
        CrossesValue crosses = new CrossesValue();
        reader.Read();
        int num = Convert.ToInt32(reader.Value);
        if (num != 1)
        {
            if (num == 2)
            {
                crosses.Crosses = CrossesType.max;
            }
            else if (num == 3)
            {
                crosses.Crosses = CrossesType.min;
            }
        }
        else
        {
            crosses.Crosses = CrossesType.autoZero;
        }
        return crosses;
    }

    /// <summary>
    /// Consumes one object and returns AxisPositionType.between without looking at its properties.
    /// </summary>
    public static AxisPositionType ReadCrossBetweenEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        AxisPositionType result = AxisPositionType.between;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Advances to the value and stores it cast to AxisPositionType in Alignment; for example, an
    /// integer token 1 becomes (AxisPositionType)1.
    /// </summary>
    public static AlignmentHolder ReadCrossBetweenElement(Newtonsoft.Json.JsonTextReader reader)
    {
        AlignmentHolder result = new AlignmentHolder();
        reader.Read();
        result.Alignment = (AxisPositionType)Convert.ToInt32(reader.Value);
        return result;
    }

    /// <summary>
    /// Consumes one object and returns TickMarkType.cross whatever it holds.
    /// </summary>
    public static TickMarkType ReadAxisCrossEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        TickMarkType result = TickMarkType.cross;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Casts the next token's integer to TickMarkType and stores it in TickMark; a non-numeric
    /// string makes Convert.ToInt32 throw FormatException.
    /// </summary>
    public static TickMarkValue ReadAxisCrossElement(Newtonsoft.Json.JsonTextReader reader)
    {
        TickMarkValue result = new TickMarkValue();
        reader.Read();
        result.TickMark = (TickMarkType)Convert.ToInt32(reader.Value);
        return result;
    }

    /// <summary>
    /// Consumes one object and returns TickLabelPosition2.high.
    /// </summary>
    public static TickLabelPosition2 ReadTickMarkEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        TickLabelPosition2 result = TickLabelPosition2.high;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Casts the next token's integer to TickLabelPosition2 and stores it in LabelPosition.
    /// </summary>
    public static LabelPositionValue ReadTickMarkElement(Newtonsoft.Json.JsonTextReader reader)
    {
        LabelPositionValue result = new LabelPositionValue();
        reader.Read();
        result.LabelPosition = (TickLabelPosition2)Convert.ToInt32(reader.Value);
        return result;
    }

    /// <summary>
    /// Convert.ToUInt16 limits the value to 0 through 65535. A null value gives 0, while -1 or
    /// 70000 throws OverflowException, and a fractional number is rounded to the nearest integer,
    /// with halves going to the even neighbour.
    /// </summary>
    public static UShortValue ReadUnsignedShortElement(Newtonsoft.Json.JsonTextReader reader)
    {
        reader.Read();
        return new UShortValue
        {
            Value = Convert.ToUInt16(reader.Value)
        };
    }

    /// <summary>
    /// Consumes one object and returns TimeUnit2.days.
    /// </summary>
    public static TimeUnit2 ReadTimeUnitEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        TimeUnit2 timeUnit = TimeUnit2.days;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return timeUnit;
    }

    /// <summary>
    /// Casts the next token's integer to TimeUnit2 and stores it in Unit.
    /// </summary>
    public static TimeUnitValue ReadTimeUnitElement(Newtonsoft.Json.JsonTextReader reader)
    {
        TimeUnitValue timeUnitValue = new TimeUnitValue();
        reader.Read();
        timeUnitValue.Unit = (TimeUnit2)Convert.ToInt32(reader.Value);
        return timeUnitValue;
    }

    public static ScaleValue ReadDoubleElement(Newtonsoft.Json.JsonTextReader reader)
    {
        reader.Read();
        return new ScaleValue
        {
            Amount = Convert.ToDouble(reader.Value)
        };
    }

    /// <summary>
    /// Consumes one object and returns BuiltInUnitType.hundreds.
    /// </summary>
    public static BuiltInUnitType ReadDisplayUnitEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        BuiltInUnitType unitType = BuiltInUnitType.hundreds;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return unitType;
    }

    /// <summary>
    /// Casts the next token's integer to BuiltInUnitType and stores it in Unit; ReadDisplayUnits
    /// calls this for builtInUnit.
    /// </summary>
    public static UnitValue ReadDisplayUnitElement(Newtonsoft.Json.JsonTextReader reader)
    {
        UnitValue unitValue = new UnitValue();
        reader.Read();
        unitValue.Unit = (BuiltInUnitType)Convert.ToInt32(reader.Value);
        return unitValue;
    }

    /// <summary>
    /// Consumes one object and returns PictureStackMode.stretch.
    /// </summary>
    public static PictureStackMode ReadPictureTypeEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        PictureStackMode stackMode = PictureStackMode.stretch;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return stackMode;
    }

    /// <summary>
    /// Casts the next token's integer to PictureStackMode and stores it in Pattern;
    /// ReadPictureOptions calls this for pictureFormat.
    /// </summary>
    public static PatternValue ReadPictureTypeElement(Newtonsoft.Json.JsonTextReader reader)
    {
        PatternValue patternValue = new PatternValue();
        reader.Read();
        patternValue.Pattern = (PictureStackMode)Convert.ToInt32(reader.Value);
        return patternValue;
    }

    /// <summary>
    /// Reads the next token as a double into Ratio with the same conversion rules as
    /// ReadDoubleElement; a value such as 2.5 is kept as read.
    /// </summary>
    public static RatioValue ReadPictureUnitElement(Newtonsoft.Json.JsonTextReader reader)
    {
        reader.Read();
        return new RatioValue
        {
            Ratio = Convert.ToDouble(reader.Value)
        };
    }

    /// <summary>
    /// Reads a picture-options object into GradientGeometry. applyToFront goes to Origin,
    /// applyToSides to Start and applyToEnd to End, each read by ReadFlagValue. pictureFormat goes
    /// to Pattern and pictureStackUnit to Ratio. The chain is a switch on the name, and
    /// unrecognised names set nothing.
    /// </summary>
    public static GradientGeometry ReadPictureOptions(Newtonsoft.Json.JsonTextReader reader)
    {
        GradientGeometry options = new GradientGeometry();
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.Value as string;
                if (propertyName != null)
                {
                    if (!(propertyName == "applyToFront"))
                    {
                        if (!(propertyName == "applyToSides"))
                        {
                            if (!(propertyName == "applyToEnd"))
                            {
                                if (!(propertyName == "pictureFormat"))
                                {
                                    if (propertyName == "pictureStackUnit")
                                    {
                                        options.Ratio = ChartJsonReader.ReadPictureUnitElement(reader);
                                    }
                                }
                                else
                                {
                                    options.Pattern = ChartJsonReader.ReadPictureTypeElement(reader);
                                }
                            }
                            else
                            {
                                options.End = ChartJsonReader.ReadFlagValue(reader);
                            }
                        }
                        else
                        {
                            options.Start = ChartJsonReader.ReadFlagValue(reader);
                        }
                    }
                    else
                    {
                        options.Origin = ChartJsonReader.ReadFlagValue(reader);
                    }
                }
            }
        }
        return options;
    }

    /// <summary>
    /// Reads a display-units label object into MarkerFormat. layout is read by ReadPlotLayout into
    /// Tags, tx by ReadSeriesText into Marker, spPr by ReadShapeProperties2 into Style, and txPr by
    /// ReadTextBody into Shadow. Each helper is called while the reader is on the property name.
    /// </summary>
    public static MarkerFormat ReadDisplayUnitsLabel(Newtonsoft.Json.JsonTextReader reader)
    {
        MarkerFormat label = new MarkerFormat();
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.Value as string;
                if (propertyName != null)
                {
                    if (!(propertyName == "layout"))
                    {
                        if (!(propertyName == "tx"))
                        {
                            if (!(propertyName == "spPr"))
                            {
                                if (propertyName == "txPr")
                                {
                                    label.Shadow = ChartJsonReader.ReadTextBody(reader, false);
                                }
                            }
                            else
                            {
                                label.Style = ChartJsonReader.ReadShapeProperties2(reader);
                            }
                        }
                        else
                        {
                            label.Marker = ChartJsonReader.ReadSeriesText(reader);
                        }
                    }
                    else
                    {
                        label.Tags = ChartJsonReader.ReadPlotLayout(reader);
                    }
                }
            }
        }
        return label;
    }

    /// <summary>
    /// Reads a display-units object into FormatSet. custUnit is read by ReadDoubleValue into
    /// Appearance, builtInUnit by ReadDisplayUnitElement into Unit, dispUnitsLbl by
    /// ReadDisplayUnitsLabel into Format, and extLst into Effects. custUnit and builtInUnit fill
    /// separate members, so input that has both keeps both.
    /// </summary>
    public static FormatSet ReadDisplayUnits(Newtonsoft.Json.JsonTextReader reader)
    {
        FormatSet displayUnits = new FormatSet();
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.Value as string;
                if (propertyName != null)
                {
                    if (!(propertyName == "custUnit"))
                    {
                        if (!(propertyName == "builtInUnit"))
                        {
                            if (!(propertyName == "dispUnitsLbl"))
                            {
                                if (propertyName == "extLst")
                                {
                                    displayUnits.Effects = ChartJsonReader.ReadExtensionList2(reader);
                                }
                            }
                            else
                            {
                                displayUnits.Format = ChartJsonReader.ReadDisplayUnitsLabel(reader);
                            }
                        }
                        else
                        {
                            displayUnits.Unit = ChartJsonReader.ReadDisplayUnitElement(reader);
                        }
                    }
                    else
                    {
                        displayUnits.Appearance = ChartJsonReader.ReadDoubleValue(reader);
                    }
                }
            }
        }
        return displayUnits;
    }

    /// <summary>
    /// Consumes one object and returns AxisOrientation.maxMin.
    /// </summary>
    public static AxisOrientation ReadAxisOrientationEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        AxisOrientation result = AxisOrientation.maxMin;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Casts the next token's integer to AxisOrientation and stores it in BoundsMode;
    /// ReadScalingOptions calls this for orientation.
    /// </summary>
    public static BoundsModeValue ReadAxisOrientationElement(Newtonsoft.Json.JsonTextReader reader)
    {
        BoundsModeValue result = new BoundsModeValue();
        reader.Read();
        result.BoundsMode = (AxisOrientation)Convert.ToInt32(reader.Value);
        return result;
    }

    /// <summary>
    /// Reads the log base as a double with no range check, so 0 or a negative number is stored as
    /// read, and null gives 0.
    /// </summary>
    public static AmountValue ReadLogBaseElement(Newtonsoft.Json.JsonTextReader reader)
    {
        reader.Read();
        return new AmountValue
        {
            Amount = Convert.ToDouble(reader.Value)
        };
    }

    /// <summary>
    /// Reads an axis scaling object into BoundsFormat. logBase goes to Amount, orientation to
    /// BoundsMode, max to Appearance and min to Shape, and extLst is read by ReadExtensionList2
    /// into Effects. For example, {"min": 0, "max": 100} sets Shape and Appearance and leaves the
    /// rest unset.
    /// </summary>
    public static BoundsFormat ReadScalingOptions(Newtonsoft.Json.JsonTextReader reader)
    {
        BoundsFormat scaling = new BoundsFormat();
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.Value as string;
                if (propertyName != null)
                {
                    if (!(propertyName == "logBase"))
                    {
                        if (!(propertyName == "orientation"))
                        {
                            if (!(propertyName == "max"))
                            {
                                if (!(propertyName == "min"))
                                {
                                    if (propertyName == "extLst")
                                    {
                                        scaling.Effects = ChartJsonReader.ReadExtensionList2(reader);
                                    }
                                }
                                else
                                {
                                    scaling.Shape = ChartJsonReader.ReadDoubleValue(reader);
                                }
                            }
                            else
                            {
                                scaling.Appearance = ChartJsonReader.ReadDoubleValue(reader);
                            }
                        }
                        else
                        {
                            scaling.BoundsMode = ChartJsonReader.ReadAxisOrientationElement(reader);
                        }
                    }
                    else
                    {
                        scaling.Amount = ChartJsonReader.ReadLogBaseElement(reader);
                    }
                }
            }
        }
        return scaling;
    }

    /// <summary>
    /// Same conversion as ReadUnsignedShortElement, but the result goes into a SizeValue's Size, so
    /// values outside 0 to 65535 throw OverflowException.
    /// </summary>
    public static SizeValue ReadUnsignedShortValue(Newtonsoft.Json.JsonTextReader reader)
    {
        SizeValue result = new SizeValue();
        reader.Read();
        result.Size = Convert.ToUInt16(reader.Value);
        return result;
    }

    /// <summary>
    /// Consumes one object and returns AxisGroup2.Primary whatever it holds.
    /// </summary>
    public static AxisGroup2 ReadAxisPositionEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        AxisGroup2 axisGroup = AxisGroup2.Primary;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return axisGroup;
    }

    /// <summary>
    /// Consumes one object with the same depth loop and returns AxisType2.Category.
    /// </summary>
    public static AxisType2 ReadAxisTypeEnum(Newtonsoft.Json.JsonTextReader reader)
    {
        AxisType2 axisType = AxisType2.Category;
        int depth = reader.Depth;
        while (reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || depth < reader.Depth))
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                _ = reader.Value;
            }
        }
        return axisType;
    }
}
