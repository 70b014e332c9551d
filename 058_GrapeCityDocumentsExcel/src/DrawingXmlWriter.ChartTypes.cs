/*
 * Serializes chart-group model objects from the drawing models into JSON through
 * JsonStreamWriter2, with one static writer per chart kind. Each writer opens an object and, when
 * the model is non-null, writes an optional integer chartType and then properties in a fixed
 * order. A property is written only when its source member is non-null, and a list only when it is
 * also non-empty; each value is handed to another Write* helper of this partial class, and the
 * object is then closed. Series arrays go to per-series writers. The shared axId and extLst
 * members are read from ChartGroupBase, through a cast where the derived type has its own Items or
 * Insets. A null model still yields an empty object.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter
    {
        /// <summary>
        /// Writes a bar chart group with no chartType key, in the order barDir, grouping,
        /// varyColors, ser, dLbls, gapWidth, axId, extLst. The subtypes below repeat this sequence
        /// after their own leading properties, so a change to the order here should be mirrored in
        /// WriteStackedBarChart and WriteBar3DChart.
        /// </summary>
        public static void WriteBarChart(JsonStreamWriter2 w, ChartAreaElement r)
        {
            // StartObject comes before the null check and EndObject after it, so the braces stay
            // balanced for any input; a null r produces just {}.
            w.StartObject();

            if(r != null)
            {
                if(r.Sizing != null)
                {
                    w.WritePropertyName("barDir");
                    // barDir comes from r.Sizing. Each property follows the same three steps:
                    // WritePropertyName, a helper that writes the value, then EndProperty. A new
                    // property should keep all three together and in that order.
                    WriteSplitType(w, r.Sizing);
                    w.EndProperty();
                }
                if(r.Direction != null)
                {
                    w.WritePropertyName("grouping");
                    // grouping here is taken from r.Direction and written by WriteBubbleScale, the
                    // helper the bubble chart also uses for bubbleScale.
                    WriteBubbleScale(w, r.Direction);
                    w.EndProperty();
                }
                if(r.Text != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Text);
                    w.EndProperty();
                }
                // ser is emitted only for a non-empty list, so an empty Items5 leaves the key out
                // rather than writing []. With three series the value is an array of three
                // objects, one from each WriteBarSeries call, in list order.
                if(r.Items5 != null && r.Items5.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items5)
                    {
                        WriteBarSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets5 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets5);
                    w.EndProperty();
                }
                if(r.Caption != null)
                {
                    w.WritePropertyName("gapWidth");
                    WriteGapWidth(w, r.Caption);
                    w.EndProperty();
                }
                // Each axId is the Count member of an entry in r.Items, not the entry object
                // itself. For example, entries whose Count values are 10 and 20 produce
                // "axId":[10,20], keeping the list order. An empty list leaves the key out.
                if(r.Items != null && r.Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = r.Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                // extLst is always the last property written, after the axis ids.
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes the same properties as WriteBarChart, but first writes chartType 6, then overlap
        /// and serLines. Because PlotAreaElement's own Items feeds overlap, the shared axis and
        /// extension members are reached through ChartGroupBase casts.
        /// </summary>
        public static void WriteStackedBarChart(JsonStreamWriter2 w, PlotAreaElement r)
        {
            w.StartObject();

            if(r != null)
            {
                // chartType is written unconditionally once r is non-null, so every non-null
                // object from this writer starts with the code 6 before any optional key.
                w.WriteProperty("chartType", 6);
                if(r.Items != null)
                {
                    w.WritePropertyName("overlap");
                    // overlap comes from r.Items as seen on PlotAreaElement. The axis-id list of
                    // the same name is read separately further down, through the cast.
                    WriteOverlap(w, r.Items);
                    w.EndProperty();
                }
                // serLines is the list form: each entry is written with WriteDropLines into one
                // array. An empty Insets list leaves the key out.
                if(r.Insets != null && r.Insets.Count > 0)
                {
                    w.WritePropertyName("serLines");
                    w.StartArray();
                    foreach(var o1 in r.Insets)
                    {
                        WriteDropLines(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Sizing != null)
                {
                    w.WritePropertyName("barDir");
                    WriteSplitType(w, r.Sizing);
                    w.EndProperty();
                }
                if(r.Direction != null)
                {
                    w.WritePropertyName("grouping");
                    WriteBubbleScale(w, r.Direction);
                    w.EndProperty();
                }
                if(r.Text != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Text);
                    w.EndProperty();
                }
                if(r.Items5 != null && r.Items5.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items5)
                    {
                        WriteBarSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets5 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets5);
                    w.EndProperty();
                }
                if(r.Caption != null)
                {
                    w.WritePropertyName("gapWidth");
                    WriteGapWidth(w, r.Caption);
                    w.EndProperty();
                }
                // The cast makes the lookup bind to the Items declared on ChartGroupBase, the list
                // whose Count values become axId, rather than to the Items used above for overlap.
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                // The same cast selects ChartGroupBase's Insets for extLst, separate from the
                // serLines list that r.Insets gives above.
                if(((ChartGroupBase)r).Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, ((ChartGroupBase)r).Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes a 3-D bar group: chartType 7, then gapDepth and shape, then the same bar sequence
        /// as WriteBarChart. The derived Items and Insets hold gapDepth and shape, so axId and
        /// extLst read the ChartGroupBase members through casts.
        /// </summary>
        public static void WriteBar3DChart(JsonStreamWriter2 w, ValueAxisElement r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 7);
                if(r.Items != null)
                {
                    w.WritePropertyName("gapDepth");
                    // gapDepth and gapWidth both go through WriteGapWidth, but from different
                    // members: r.Items here and r.Caption further down. Moving either key means
                    // keeping its source member with it.
                    WriteGapWidth(w, r.Items);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("shape");
                    // shape is written by WriteSeriesIndex from r.Insets, which for this type is a
                    // single element rather than the extension list.
                    WriteSeriesIndex(w, r.Insets);
                    w.EndProperty();
                }
                if(r.Sizing != null)
                {
                    w.WritePropertyName("barDir");
                    WriteSplitType(w, r.Sizing);
                    w.EndProperty();
                }
                if(r.Direction != null)
                {
                    w.WritePropertyName("grouping");
                    WriteBubbleScale(w, r.Direction);
                    w.EndProperty();
                }
                if(r.Text != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Text);
                    w.EndProperty();
                }
                if(r.Items5 != null && r.Items5.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items5)
                    {
                        WriteBarSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets5 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets5);
                    w.EndProperty();
                }
                if(r.Caption != null)
                {
                    w.WritePropertyName("gapWidth");
                    WriteGapWidth(w, r.Caption);
                    w.EndProperty();
                }
                // Cast needed because r.Items on ValueAxisElement is the gapDepth element, not the
                // axis list.
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(((ChartGroupBase)r).Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, ((ChartGroupBase)r).Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes a line chart group without a chartType. grouping comes from Mode via
        /// WriteGrouping, unlike the bar writers, which use Direction and WriteBubbleScale. The
        /// series come from Items6 and are written with WriteAreaSeries, and drop lines come from
        /// Options. axId and extLst read r.Items and r.Insets directly, with no cast.
        /// </summary>
        public static void WriteLineChartBase(JsonStreamWriter2 w, ShapeGroupElement r)
        {
            w.StartObject();

            if(r != null)
            {
                if(r.Mode != null)
                {
                    w.WritePropertyName("grouping");
                    WriteGrouping(w, r.Mode);
                    w.EndProperty();
                }
                if(r.Text != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Text);
                    w.EndProperty();
                }
                // An empty Items6 leaves ser out; otherwise each entry becomes one array element,
                // in list order.
                if(r.Items6 != null && r.Items6.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items6)
                    {
                        WriteAreaSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets6 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets6);
                    w.EndProperty();
                }
                if(r.Options != null)
                {
                    // dropLines is a single object written by WriteDropLines, the same helper the
                    // bar and of-pie writers apply to each element of their serLines arrays.
                    w.WritePropertyName("dropLines");
                    WriteDropLines(w, r.Options);
                    w.EndProperty();
                }
                if(r.Items != null && r.Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = r.Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Matches WriteLineChartBase property for property, except that it starts with chartType
        /// 4. A change to one of these two bodies should be copied to the other so both stay in
        /// step.
        /// </summary>
        public static void WriteLineChart(JsonStreamWriter2 w, ShapeGroupWide r)
        {
            w.StartObject();

            if(r != null)
            {
                // The code 4 is fixed and differs from every other chartType value written in this
                // file.
                w.WriteProperty("chartType", 4);
                if(r.Mode != null)
                {
                    w.WritePropertyName("grouping");
                    WriteGrouping(w, r.Mode);
                    w.EndProperty();
                }
                if(r.Text != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Text);
                    w.EndProperty();
                }
                if(r.Items6 != null && r.Items6.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items6)
                    {
                        WriteAreaSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets6 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets6);
                    w.EndProperty();
                }
                if(r.Options != null)
                {
                    w.WritePropertyName("dropLines");
                    WriteDropLines(w, r.Options);
                    w.EndProperty();
                }
                if(r.Items != null && r.Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = r.Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes a 3-D area group: chartType 5 and gapDepth, then the same grouping, varyColors,
        /// ser, dLbls and dropLines sequence the line writers use. r.Items here is the gapDepth
        /// element, so axId goes through the ChartGroupBase cast, while extLst still reads r.Insets
        /// directly.
        /// </summary>
        public static void WriteArea3DChart(JsonStreamWriter2 w, ShapeGroupCaption r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 5);
                if(r.Items != null)
                {
                    w.WritePropertyName("gapDepth");
                    // gapDepth reuses WriteGapWidth, the helper the bar writers use for gapWidth,
                    // with r.Items as its source.
                    WriteGapWidth(w, r.Items);
                    w.EndProperty();
                }
                if(r.Mode != null)
                {
                    w.WritePropertyName("grouping");
                    WriteGrouping(w, r.Mode);
                    w.EndProperty();
                }
                if(r.Text != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Text);
                    w.EndProperty();
                }
                if(r.Items6 != null && r.Items6.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items6)
                    {
                        WriteAreaSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets6 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets6);
                    w.EndProperty();
                }
                if(r.Options != null)
                {
                    w.WritePropertyName("dropLines");
                    WriteDropLines(w, r.Options);
                    w.EndProperty();
                }
                // Without the cast, Items would resolve to the gapDepth element written above, not
                // to the axis list whose Count values make up axId.
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes a pie group without a chartType. varyColors comes from r.Items here, not from
        /// Text. Series come from Items7 via WritePieSeries, dLbls from Insets7, and firstSliceAng
        /// from Legend via WriteCrossAxisId. The pie, 3-D pie, doughnut and of-pie writers share
        /// this sequence.
        /// </summary>
        public static void WritePieChartBase(JsonStreamWriter2 w, ChartSeriesElement r)
        {
            w.StartObject();

            if(r != null)
            {
                if(r.Items != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Items);
                    w.EndProperty();
                }
                if(r.Items7 != null && r.Items7.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items7)
                    {
                        WritePieSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets7 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets7);
                    w.EndProperty();
                }
                if(r.Legend != null)
                {
                    w.WritePropertyName("firstSliceAng");
                    WriteCrossAxisId(w, r.Legend);
                    w.EndProperty();
                }
                // r.Items on ChartSeriesElement is the varyColors element, so the axis list has to
                // be read through ChartGroupBase.
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Same sequence as WritePieChartBase, preceded by chartType 10.
        /// </summary>
        public static void WritePieChart(JsonStreamWriter2 w, SeriesLineElement r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 10);
                if(r.Items != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Items);
                    w.EndProperty();
                }
                // Each pie series becomes one element of the ser array; an empty Items7 leaves the
                // key out.
                if(r.Items7 != null && r.Items7.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items7)
                    {
                        WritePieSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets7 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets7);
                    w.EndProperty();
                }
                if(r.Legend != null)
                {
                    w.WritePropertyName("firstSliceAng");
                    WriteCrossAxisId(w, r.Legend);
                    w.EndProperty();
                }
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Same sequence as WritePieChartBase, preceded by chartType 11.
        /// </summary>
        public static void WritePie3DChart(JsonStreamWriter2 w, SeriesBarElement r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 11);
                if(r.Items != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Items);
                    w.EndProperty();
                }
                if(r.Items7 != null && r.Items7.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items7)
                    {
                        WritePieSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets7 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets7);
                    w.EndProperty();
                }
                if(r.Legend != null)
                {
                    w.WritePropertyName("firstSliceAng");
                    WriteCrossAxisId(w, r.Legend);
                    w.EndProperty();
                }
                // The axis ids come from ChartGroupBase's Items through the cast, because this
                // type's Items is the varyColors element above.
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Doughnut variant of the pie sequence: chartType 12, then holeSize, then the pie
        /// properties. SeriesNoteElement exposes Items at three levels, and each cast below picks
        /// the one for its property.
        /// </summary>
        public static void WriteDoughnutChart(JsonStreamWriter2 w, SeriesNoteElement r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 12);
                if(r.Items != null)
                {
                    w.WritePropertyName("holeSize");
                    // holeSize comes from the Items of SeriesNoteElement itself and is written by
                    // WriteCrossBetween.
                    WriteCrossBetween(w, r.Items);
                    w.EndProperty();
                }
                if(((ChartSeriesElement)r).Items != null)
                {
                    w.WritePropertyName("varyColors");
                    // varyColors reads the Items declared on ChartSeriesElement. Leaving out the
                    // cast would pass the holeSize element instead.
                    WriteBoolElementValue(w, ((ChartSeriesElement)r).Items);
                    w.EndProperty();
                }
                if(r.Items7 != null && r.Items7.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items7)
                    {
                        WritePieSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets7 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets7);
                    w.EndProperty();
                }
                if(r.Legend != null)
                {
                    w.WritePropertyName("firstSliceAng");
                    WriteCrossAxisId(w, r.Legend);
                    w.EndProperty();
                }
                // The third Items, on ChartGroupBase, supplies the axis ids as their Count values.
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes an empty object; the output does not depend on r.
        /// </summary>
        public static void WriteRadarChartBase(JsonStreamWriter2 w, OfPieChartType r)
        {
            w.StartObject();

            w.EndObject();
        }

        /// <summary>
        /// Writes the numeric value of r.Value as a bare integer with no surrounding object, so the
        /// caller must already have written the property name. r is dereferenced directly, so it
        /// must be non-null; WriteOfPieChart checks both null and IsSet before calling.
        /// </summary>
        public static void WriteOfPieType(JsonStreamWriter2 w, TintValue r)
        {
            w.WriteValue((int)r.Value);
        }

        /// <summary>
        /// Writes an of-pie group: chartType 13, then the type-specific keys ofPieType, gapWidth,
        /// splitType, splitPos, custSplit, secondPieSize and serLines. After those come the pie
        /// members declared on ChartSeriesElement, then the ChartGroupBase tail. Several member
        /// names repeat across these levels, so the casts decide which member feeds each key.
        /// </summary>
        public static void WriteOfPieChart(JsonStreamWriter2 w, SeriesDetailElement r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 13);
                // ofPieType needs both a present element and IsSet. An element that exists but is
                // unset is left out, which also keeps WriteOfPieType from reading an unset value.
                if(r.Items != null && r.Items.IsSet)
                {
                    w.WritePropertyName("ofPieType");
                    WriteOfPieType(w, r.Items);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("gapWidth");
                    WriteGapWidth(w, r.Insets);
                    w.EndProperty();
                }
                if(r.Scale != null)
                {
                    w.WritePropertyName("splitType");
                    // splitType is written from r.Scale by WriteCrosses, and splitPos below from
                    // r.Alignment by WriteStringValue.
                    WriteCrosses(w, r.Scale);
                    w.EndProperty();
                }
                if(r.Alignment != null)
                {
                    w.WritePropertyName("splitPos");
                    WriteStringValue(w, r.Alignment);
                    w.EndProperty();
                }
                // custSplit is checked only for null, not for a count, so whenever this Items7
                // exists it is written in full by WriteSecondPiePoints.
                if(r.Items7 != null)
                {
                    w.WritePropertyName("custSplit");
                    WriteSecondPiePoints(w, r.Items7);
                    w.EndProperty();
                }
                if(r.Insets7 != null)
                {
                    w.WritePropertyName("secondPieSize");
                    // secondPieSize comes from this type's Insets7 via WriteFirstSliceAngle. The
                    // dLbls key further down reads the Insets7 of ChartSeriesElement instead.
                    WriteFirstSliceAngle(w, r.Insets7);
                    w.EndProperty();
                }
                // serLines comes from this type's Legend list, each entry written by
                // WriteDropLines. firstSliceAng below reads ChartSeriesElement's Legend through a
                // cast.
                if(r.Legend != null && r.Legend.Count > 0)
                {
                    w.WritePropertyName("serLines");
                    w.StartArray();
                    foreach(var o1 in r.Legend)
                    {
                        WriteDropLines(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(((ChartSeriesElement)r).Items != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, ((ChartSeriesElement)r).Items);
                    w.EndProperty();
                }
                // The series list is the Items7 declared on ChartSeriesElement. The uncast
                // r.Items7 above is the custSplit source, so without the cast ser would be read
                // from the wrong member.
                if(((ChartSeriesElement)r).Items7 != null && ((ChartSeriesElement)r).Items7.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in ((ChartSeriesElement)r).Items7)
                    {
                        WritePieSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(((ChartSeriesElement)r).Insets7 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, ((ChartSeriesElement)r).Insets7);
                    w.EndProperty();
                }
                if(((ChartSeriesElement)r).Legend != null)
                {
                    w.WritePropertyName("firstSliceAng");
                    WriteCrossAxisId(w, ((ChartSeriesElement)r).Legend);
                    w.EndProperty();
                }
                // axId again uses ChartGroupBase's Items, the third Items this method reads.
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(((ChartGroupBase)r).Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, ((ChartGroupBase)r).Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes a bubble group: chartType 3, varyColors from Items, and series from Items8 via
        /// WriteBubbleSeries. After dLbls come bubble3D, bubbleScale, showNegBubbles and
        /// sizeRepresents; axId uses the ChartGroupBase cast, and extLst reads r.Insets directly.
        /// </summary>
        public static void WriteBubbleChart(JsonStreamWriter2 w, AxisElement r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 3);
                if(r.Items != null)
                {
                    w.WritePropertyName("varyColors");
                    WriteBoolElementValue(w, r.Items);
                    w.EndProperty();
                }
                // An empty Items8 leaves ser out; otherwise there is one array element per bubble
                // series, in list order.
                if(r.Items8 != null && r.Items8.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Items8)
                    {
                        WriteBubbleSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Insets8 != null)
                {
                    w.WritePropertyName("dLbls");
                    WriteDataLabels(w, r.Insets8);
                    w.EndProperty();
                }
                if(r.Frame != null)
                {
                    w.WritePropertyName("bubble3D");
                    // bubble3D (from Frame) and showNegBubbles (from Offset) both go through
                    // WriteBoolElementValue.
                    WriteBoolElementValue(w, r.Frame);
                    w.EndProperty();
                }
                if(r.Gradient != null)
                {
                    w.WritePropertyName("bubbleScale");
                    WriteBubbleScale(w, r.Gradient);
                    w.EndProperty();
                }
                if(r.Offset != null)
                {
                    w.WritePropertyName("showNegBubbles");
                    WriteBoolElementValue(w, r.Offset);
                    w.EndProperty();
                }
                if(r.Bounds != null)
                {
                    w.WritePropertyName("sizeRepresents");
                    // sizeRepresents comes from r.Bounds and is written by WriteAxisId.
                    WriteAxisId(w, r.Bounds);
                    w.EndProperty();
                }
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(r.Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, r.Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes one band format: idx from Hyperlink via WriteDoubleValue and spPr from Style via
        /// WriteShapeProperties. Each key is left out when its member is null, and a null r gives
        /// {}.
        /// </summary>
        public static void WriteBandFormat(JsonStreamWriter2 w, LinkStyleItem r)
        {
            w.StartObject();

            if(r != null)
            {
                if(r.Hyperlink != null)
                {
                    w.WritePropertyName("idx");
                    WriteDoubleValue(w, r.Hyperlink);
                    w.EndProperty();
                }
                if(r.Style != null)
                {
                    w.WritePropertyName("spPr");
                    WriteShapeProperties(w, r.Style);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes the band-format container used by the surface writers: a bandFmt array with one
        /// WriteBandFormat object per entry, followed by the dumy flag.
        /// </summary>
        public static void WriteBandFormats(JsonStreamWriter2 w, LinkStyleList r)
        {
            w.StartObject();

            if(r != null)
            {
                // An empty Items list leaves bandFmt out, as with the other arrays in this file.
                if(r.Items != null && r.Items.Count > 0)
                {
                    w.WritePropertyName("bandFmt");
                    w.StartArray();
                    foreach(var o1 in r.Items)
                    {
                        WriteBandFormat(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                // dumy is written whenever r is non-null, regardless of the band list. A
                // LinkStyleList with no bands therefore still produces an object with this one key
                // holding IsSet, while a null list gives {}.
                w.WriteProperty("dumy", r.IsSet);
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes a surface group without a chartType: wireframe from Items, series from the Insets
        /// list via WriteSurfaceSeries, and bandFmts from Layout. Because this type's Items and
        /// Insets carry wireframe and the series, axId and extLst read the ChartGroupBase members
        /// through casts.
        /// </summary>
        public static void WriteSurfaceChart(JsonStreamWriter2 w, TickLabelElement r)
        {
            w.StartObject();

            if(r != null)
            {
                if(r.Items != null)
                {
                    w.WritePropertyName("wireframe");
                    WriteBoolElementValue(w, r.Items);
                    w.EndProperty();
                }
                // Here the series list is Insets and not an Items-numbered member, and an empty
                // list leaves ser out.
                if(r.Insets != null && r.Insets.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Insets)
                    {
                        WriteSurfaceSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Layout != null)
                {
                    w.WritePropertyName("bandFmts");
                    WriteBandFormats(w, r.Layout);
                    w.EndProperty();
                }
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(((ChartGroupBase)r).Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, ((ChartGroupBase)r).Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Same body as WriteSurfaceChart, preceded by chartType 14. The two should be changed
        /// together.
        /// </summary>
        public static void WriteSurface3DChart(JsonStreamWriter2 w, TickLabelHeader r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 14);
                if(r.Items != null)
                {
                    w.WritePropertyName("wireframe");
                    WriteBoolElementValue(w, r.Items);
                    w.EndProperty();
                }
                if(r.Insets != null && r.Insets.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Insets)
                    {
                        WriteSurfaceSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Layout != null)
                {
                    w.WritePropertyName("bandFmts");
                    WriteBandFormats(w, r.Layout);
                    w.EndProperty();
                }
                // The cast reads the axis list from ChartGroupBase, because r.Items on this type
                // is the wireframe element.
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                if(((ChartGroupBase)r).Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, ((ChartGroupBase)r).Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Same body as WriteSurfaceChart, preceded by chartType 15. The three surface writers
        /// differ only in input type and chartType.
        /// </summary>
        public static void WriteSurfaceContourChart(JsonStreamWriter2 w, TickLabelFooter r)
        {
            w.StartObject();

            if(r != null)
            {
                w.WriteProperty("chartType", 15);
                if(r.Items != null)
                {
                    w.WritePropertyName("wireframe");
                    WriteBoolElementValue(w, r.Items);
                    w.EndProperty();
                }
                if(r.Insets != null && r.Insets.Count > 0)
                {
                    w.WritePropertyName("ser");
                    w.StartArray();
                    foreach(var o1 in r.Insets)
                    {
                        WriteSurfaceSeries(w, o1);
                    }
                    w.EndArray();
                    w.EndProperty();
                }
                if(r.Layout != null)
                {
                    w.WritePropertyName("bandFmts");
                    WriteBandFormats(w, r.Layout);
                    w.EndProperty();
                }
                if(((ChartGroupBase)r).Items != null && ((ChartGroupBase)r).Items.Count > 0)
                {
                    w.WritePropertyName("axId");
                    int[] iA = ((ChartGroupBase)r).Items.Select(a => a.Count).ToArray();
                    w.WriteArray(iA);
                    w.EndProperty();
                }
                // extLst uses ChartGroupBase's Insets, because this type's Insets is the surface
                // series list written above.
                if(((ChartGroupBase)r).Insets != null)
                {
                    w.WritePropertyName("extLst");
                    WriteExtensionListHolder(w, ((ChartGroupBase)r).Insets);
                    w.EndProperty();
                }
            }

            w.EndObject();
        }

        /// <summary>
        /// Writes an empty object; the output does not depend on r.
        /// </summary>
        public static void WriteSurfaceChartBase(JsonStreamWriter2 w, LegendPosition2 r)
        {
            w.StartObject();

            w.EndObject();
        }

        /// <summary>
        /// Writes the integer value of r.AxisPosition as a bare value, so a property name must
        /// already be open. r must be non-null, because it is dereferenced without a check.
        /// </summary>
        public static void WriteChartTypeValue(JsonStreamWriter2 w, AxisPositionValue r)
        {
            w.WriteValue((int)r.AxisPosition);
        }

        /// <summary>
        /// Writes an empty object; the output does not depend on r.
        /// </summary>
        public static void WritePlotAreaBase(JsonStreamWriter2 w, CrossesType r)
        {
            w.StartObject();

            w.EndObject();
        }
    }
}
