/*
 * Serializes chart model objects to JSON through JsonStreamWriter2. It has five series writers,
 * chart-group writers that nest those series in a ser array, small helpers that write an enum as a
 * bare integer or write a placeholder empty object, and WriteChart, which picks a chart-group
 * writer from the runtime type of a ChartGroupBase. Most object writers open an object, write a
 * numeric type tag when the input is non-null, then write each member that is set in a fixed
 * order, wrapping a helper's value in WritePropertyName and EndProperty. Null members are skipped
 * and collections appear only when non-empty. The only shared state is the writer passed in, so
 * every StartObject or StartArray must be closed in the same method.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter
    {
        #region Serializing

        /// <summary>
        /// Writes one series object for a ShapeBody. The object is opened and closed whether or not
        /// b is null, so a null b still produces {} and the surrounding array or property stays
        /// well formed. For non-null input the tag 0 comes first, then each member that is set, in
        /// the order below. A member that is null is left out rather than written as a JSON null.
        /// </summary>
        public static void WriteBarSeries(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBody b)
        {
            a.StartObject();
            if (b != null)
            {
                // Written before any optional member, so it is the first property of every
                // non-null object from this method, whatever else is set.
                a.WriteProperty("seriesType", 0);
                if (b.PrimaryAxis != null)
                {
                    // Each member follows the same three steps: the name, a value written by a
                    // helper, then EndProperty. The helper writes only the value, so the name and
                    // EndProperty calls around it must stay paired.
                    a.WritePropertyName("invertIfNegative");
                    WriteBoolElementValue(a, b.PrimaryAxis);
                    a.EndProperty();
                }

                // Layout, read straight from b, becomes pictureOptions here. The PlotAreaModel
                // declaration of Layout is read separately further down for marker.
                if (b.Layout != null)
                {
                    a.WritePropertyName("pictureOptions");
                    WriteShape3D(a, b.Layout);
                    a.EndProperty();
                }

                // Only the reference is tested, so a present but empty object still goes to
                // WriteSeriesIndex.
                if (b.ChartGroups != null)
                {
                    a.WritePropertyName("shape");
                    WriteSeriesIndex(a, b.ChartGroups);
                    a.EndProperty();
                }

                // The cast makes the compiler bind PrimaryAxis as BarPlotAreaModel declares it.
                // Where a derived type hides that name, this reads a different value than the
                // b.PrimaryAxis written above as invertIfNegative. If b's runtime type did not
                // convert to BarPlotAreaModel, the cast would throw InvalidCastException.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("cat");
                    WriteChartDataSource(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                // val is written by WriteNumberSource, while cat above goes through
                // WriteChartDataSource. The two are not interchangeable helpers.
                if (b.SecondaryAxis != null)
                {
                    a.WritePropertyName("val");
                    WriteNumberSource(a, b.SecondaryAxis);
                    a.EndProperty();
                }

                // idx and order both come from the PlotAreaModel view of b, through PrimaryAxis
                // and SecondaryAxis respectively, and both are written as doubles. This is the
                // third reading of the name PrimaryAxis in this method.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("idx");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis != null)
                {
                    a.WritePropertyName("order");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis);
                    a.EndProperty();
                }

                if (b.PlotFormat != null)
                {
                    a.WritePropertyName("tx");
                    WriteSeriesTextValue(a, b.PlotFormat);
                    a.EndProperty();
                }

                // Fill, like PlotFormat above and the collections below, is read from b with no
                // cast.
                if (b.Fill != null)
                {
                    a.WritePropertyName("spPr");
                    WriteShapeProperties(a, b.Fill);
                    a.EndProperty();
                }

                // Layout is read through PlotAreaModel here because b.Layout was already written
                // as pictureOptions. The static type of the expression decides which declaration
                // is used.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).Layout != null)
                {
                    a.WritePropertyName("marker");
                    WriteMarker(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).Layout);
                    a.EndProperty();
                }

                // The null-conditional Count gives null when ChartGroups is null, and null > 0 is
                // false, so a missing list and an empty list both omit dPt entirely. A list with
                // three entries yields an array of three objects from WriteDataPoint, in list
                // order.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).ChartGroups?.Count > 0)
                {
                    a.WritePropertyName("dPt");
                    a.StartArray();
                    foreach (var item in ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).ChartGroups)
                    {
                        WriteDataPoint(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Frame != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Frame);
                    a.EndProperty();
                }

                // trendline and errBars follow the same rule as dPt: the property appears only
                // when the collection has at least one entry, so an empty JSON array is never
                // written.
                if (b.Drawings?.Count > 0)
                {
                    a.WritePropertyName("trendline");
                    a.StartArray();
                    foreach (var item in b.Drawings)
                    {
                        WriteTrendline(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Labels?.Count > 0)
                {
                    a.WritePropertyName("errBars");
                    a.StartArray();
                    foreach (var item in b.Labels)
                    {
                        WriteErrorBars(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                // extLst is the last member in every series writer in this file. A new member
                // placed after it would change the position of extLst in the output.
                if (b.Transform != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Transform);
                    a.EndProperty();
                }
            }
            // Reached for null and non-null b alike, closing the object opened at the top.
            a.EndObject();
        }

        /// <summary>
        /// Writes a series object for a LineNode with tag 1. It follows the bar series layout
        /// without invertIfNegative and shape. Here b.PrimaryAxis itself supplies pictureOptions,
        /// while cat, idx and order are still read through the BarPlotAreaModel and PlotAreaModel
        /// casts.
        /// </summary>
        public static void WriteAreaSeries(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.LineNode b)
        {
            a.StartObject();
            if (b != null)
            {
                // The tag differs from the bar series, so the same member layout can be told apart
                // by this value alone.
                a.WriteProperty("seriesType", 1);
                if (b.PrimaryAxis != null)
                {
                    a.WritePropertyName("pictureOptions");
                    WriteShape3D(a, b.PrimaryAxis);
                    a.EndProperty();
                }

                // Same cast as in the bar series: the BarPlotAreaModel declaration of PrimaryAxis
                // supplies cat, distinct from the b.PrimaryAxis used for pictureOptions.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("cat");
                    WriteChartDataSource(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                if (b.SecondaryAxis != null)
                {
                    a.WritePropertyName("val");
                    WriteNumberSource(a, b.SecondaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("idx");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis != null)
                {
                    a.WritePropertyName("order");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis);
                    a.EndProperty();
                }

                if (b.PlotFormat != null)
                {
                    a.WritePropertyName("tx");
                    WriteSeriesTextValue(a, b.PlotFormat);
                    a.EndProperty();
                }

                if (b.Fill != null)
                {
                    a.WritePropertyName("spPr");
                    WriteShapeProperties(a, b.Fill);
                    a.EndProperty();
                }

                // Unlike the bar series, marker here takes b.Layout directly with no cast, because
                // pictureOptions came from PrimaryAxis instead.
                if (b.Layout != null)
                {
                    a.WritePropertyName("marker");
                    WriteMarker(a, b.Layout);
                    a.EndProperty();
                }

                // Omitted when ChartGroups is null or empty, as in every dPt block here.
                if (b.ChartGroups?.Count > 0)
                {
                    a.WritePropertyName("dPt");
                    a.StartArray();
                    foreach (var item in b.ChartGroups)
                    {
                        WriteDataPoint(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Frame != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Frame);
                    a.EndProperty();
                }

                if (b.Drawings?.Count > 0)
                {
                    a.WritePropertyName("trendline");
                    a.StartArray();
                    foreach (var item in b.Drawings)
                    {
                        WriteTrendline(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Labels?.Count > 0)
                {
                    a.WritePropertyName("errBars");
                    a.StartArray();
                    foreach (var item in b.Labels)
                    {
                        WriteErrorBars(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Transform != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Transform);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Writes a series object for an EffectNode with tag 3. Its first optional member is
        /// explosion, a double taken from b.PrimaryAxis. After it, the sequence from cat through
        /// extLst matches the area series member for member.
        /// </summary>
        public static void WritePieSeries(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.EffectNode b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("seriesType", 3);
                if (b.PrimaryAxis != null)
                {
                    // explosion uses WriteDoubleValue, the same helper that writes idx and order,
                    // so all three come out as numbers.
                    a.WritePropertyName("explosion");
                    WriteDoubleValue(a, b.PrimaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("cat");
                    WriteChartDataSource(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                if (b.SecondaryAxis != null)
                {
                    a.WritePropertyName("val");
                    WriteNumberSource(a, b.SecondaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("idx");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis != null)
                {
                    a.WritePropertyName("order");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis);
                    a.EndProperty();
                }

                if (b.PlotFormat != null)
                {
                    a.WritePropertyName("tx");
                    WriteSeriesTextValue(a, b.PlotFormat);
                    a.EndProperty();
                }

                if (b.Fill != null)
                {
                    a.WritePropertyName("spPr");
                    WriteShapeProperties(a, b.Fill);
                    a.EndProperty();
                }

                // b.Layout is free for marker because this writer has no pictureOptions member.
                if (b.Layout != null)
                {
                    a.WritePropertyName("marker");
                    WriteMarker(a, b.Layout);
                    a.EndProperty();
                }

                if (b.ChartGroups?.Count > 0)
                {
                    a.WritePropertyName("dPt");
                    a.StartArray();
                    foreach (var item in b.ChartGroups)
                    {
                        WriteDataPoint(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Frame != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Frame);
                    a.EndProperty();
                }

                if (b.Drawings?.Count > 0)
                {
                    a.WritePropertyName("trendline");
                    a.StartArray();
                    foreach (var item in b.Drawings)
                    {
                        WriteTrendline(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Labels?.Count > 0)
                {
                    a.WritePropertyName("errBars");
                    a.StartArray();
                    foreach (var item in b.Labels)
                    {
                        WriteErrorBars(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Transform != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Transform);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Writes a series object for a GroupNode with tag 6. Several names are reused for
        /// bubble-specific members. b.PlotFormat supplies bubbleSize and b.Fill supplies bubble3D,
        /// so tx and spPr must be read through the PlotAreaModel cast further down. xVal comes from
        /// the LinePlotAreaModel view of PrimaryAxis, not the BarPlotAreaModel view the other
        /// series writers use for cat.
        /// </summary>
        public static void WriteBubbleSeries(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.GroupNode b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("seriesType", 6);
                if (b.PrimaryAxis != null)
                {
                    a.WritePropertyName("invertIfNegative");
                    WriteBoolElementValue(a, b.PrimaryAxis);
                    a.EndProperty();
                }

                if (b.PlotFormat != null)
                {
                    // bubbleSize goes through WriteNumberSource, the same helper used for yVal
                    // below.
                    a.WritePropertyName("bubbleSize");
                    WriteNumberSource(a, b.PlotFormat);
                    a.EndProperty();
                }

                // bubble3D is a boolean element, written the same way as invertIfNegative.
                if (b.Fill != null)
                {
                    a.WritePropertyName("bubble3D");
                    WriteBoolElementValue(a, b.Fill);
                    a.EndProperty();
                }

                // xVal is written with WriteChartDataSource, the helper the other series writers
                // use for cat.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.LinePlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("xVal");
                    WriteChartDataSource(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.LinePlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                // yVal takes the place that val has in the other series writers.
                if (b.SecondaryAxis != null)
                {
                    a.WritePropertyName("yVal");
                    WriteNumberSource(a, b.SecondaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("idx");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis != null)
                {
                    a.WritePropertyName("order");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis);
                    a.EndProperty();
                }

                // The cast is needed because b.PlotFormat was already written as bubbleSize. The
                // PlotAreaModel declaration is the one passed to WriteSeriesTextValue.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PlotFormat != null)
                {
                    a.WritePropertyName("tx");
                    WriteSeriesTextValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PlotFormat);
                    a.EndProperty();
                }

                // Same reasoning as tx: b.Fill was written as bubble3D, so spPr reads the
                // PlotAreaModel declaration of Fill.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).Fill != null)
                {
                    a.WritePropertyName("spPr");
                    WriteShapeProperties(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).Fill);
                    a.EndProperty();
                }

                if (b.Layout != null)
                {
                    a.WritePropertyName("marker");
                    WriteMarker(a, b.Layout);
                    a.EndProperty();
                }

                if (b.ChartGroups?.Count > 0)
                {
                    a.WritePropertyName("dPt");
                    a.StartArray();
                    foreach (var item in b.ChartGroups)
                    {
                        WriteDataPoint(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Frame != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Frame);
                    a.EndProperty();
                }

                if (b.Drawings?.Count > 0)
                {
                    a.WritePropertyName("trendline");
                    a.StartArray();
                    foreach (var item in b.Drawings)
                    {
                        WriteTrendline(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Labels?.Count > 0)
                {
                    a.WritePropertyName("errBars");
                    a.StartArray();
                    foreach (var item in b.Labels)
                    {
                        WriteErrorBars(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Transform != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Transform);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Writes a series object for a MarkerNode with tag 7. It has no type-specific leading
        /// member: cat is the first optional property, and everything after it matches the area
        /// series.
        /// </summary>
        public static void WriteSurfaceSeries(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.MarkerNode b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("seriesType", 7);
                // Because no leading member precedes it, the BarPlotAreaModel view of PrimaryAxis
                // is the first thing written after the tag.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("cat");
                    WriteChartDataSource(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.BarPlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                if (b.SecondaryAxis != null)
                {
                    a.WritePropertyName("val");
                    WriteNumberSource(a, b.SecondaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis != null)
                {
                    a.WritePropertyName("idx");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).PrimaryAxis);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis != null)
                {
                    a.WritePropertyName("order");
                    WriteDoubleValue(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)b).SecondaryAxis);
                    a.EndProperty();
                }

                if (b.PlotFormat != null)
                {
                    a.WritePropertyName("tx");
                    WriteSeriesTextValue(a, b.PlotFormat);
                    a.EndProperty();
                }

                if (b.Fill != null)
                {
                    a.WritePropertyName("spPr");
                    WriteShapeProperties(a, b.Fill);
                    a.EndProperty();
                }

                if (b.Layout != null)
                {
                    a.WritePropertyName("marker");
                    WriteMarker(a, b.Layout);
                    a.EndProperty();
                }

                if (b.ChartGroups?.Count > 0)
                {
                    a.WritePropertyName("dPt");
                    a.StartArray();
                    foreach (var item in b.ChartGroups)
                    {
                        WriteDataPoint(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Frame != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Frame);
                    a.EndProperty();
                }

                if (b.Drawings?.Count > 0)
                {
                    a.WritePropertyName("trendline");
                    a.StartArray();
                    foreach (var item in b.Drawings)
                    {
                        WriteTrendline(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Labels?.Count > 0)
                {
                    a.WritePropertyName("errBars");
                    a.StartArray();
                    foreach (var item in b.Labels)
                    {
                        WriteErrorBars(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Transform != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Transform);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Ignores b and always writes an empty object, so the caller gets {} whether or not b is
        /// null.
        /// </summary>
        public static void WriteFloor(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.GroupingType b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes the Mode enum as its integer value, a bare number rather than an object. There is
        /// no null check, so b must be non-null. Each chart writer here tests Mode for null before
        /// calling.
        /// </summary>
        public static void WriteGrouping(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.ModeHolder b)
        {
            a.WriteValue((int)b.Mode);
        }

        /// <summary>
        /// Writes an object whose only member is spPr. For a non-null b, spPr is always present: it
        /// holds the shape properties when Settings is set, otherwise an empty object, giving
        /// {"spPr":{}}. A null b gives {}.
        /// </summary>
        public static void WriteDropLines(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.EntryList b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Settings != null)
                {
                    a.WritePropertyName("spPr");
                    WriteShapeProperties(a, b.Settings);
                    a.EndProperty();
                }
                else
                {
                    // The empty object keeps spPr present when Settings is null, so the output
                    // still differs from that of a null b.
                    a.WritePropertyName("spPr");
                    a.StartObject();
                    a.EndObject();
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Writes a chart group object for a ChartElement. No chartType property is written here,
        /// so the object begins with grouping when Mode is set. Series come from Items2 through
        /// WriteLineSeries, and axis ids come from Items.
        /// </summary>
        public static void WriteBarChart(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.ChartElement b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Mode != null)
                {
                    a.WritePropertyName("grouping");
                    WriteGrouping(a, b.Mode);
                    a.EndProperty();
                }

                if (b.Offset != null)
                {
                    a.WritePropertyName("varyColors");
                    WriteBoolElementValue(a, b.Offset);
                    a.EndProperty();
                }

                // Each element of Items2 becomes one object in ser, in list order. An empty or
                // null list leaves ser out.
                if (b.Items2?.Count > 0)
                {
                    a.WritePropertyName("ser");
                    a.StartArray();
                    foreach (var item in b.Items2)
                    {
                        WriteLineSeries(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Insets2 != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Insets2);
                    a.EndProperty();
                }

                if (b.Options != null)
                {
                    a.WritePropertyName("dropLines");
                    WriteDropLines(a, b.Options);
                    a.EndProperty();
                }

                // axId is a flat array of the Count value of each element in Items, in order: two
                // elements with Count 5 and 7 give [5, 7]. ToArray materializes the projection
                // before WriteArray receives it. The Count > 0 guard keeps an empty list from
                // producing an empty array.
                if (b.Items?.Count > 0)
                {
                    a.WritePropertyName("axId");
                    a.WriteArray(b.Items.Select(t => t.Count).ToArray());
                    a.EndProperty();
                }

                if (b.Insets != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Insets);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Writes a chart group object with chartType 8 for a ChartAxisElement. WriteChart also
        /// sends ShapeGroupWide here. The members specific to this type come first (hiLowLines,
        /// upDownBars, marker and smooth), followed by the shared run from grouping to extLst.
        /// </summary>
        public static void WriteLineChart(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.ChartAxisElement b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("chartType", 8);
                if (b.Items != null)
                {
                    a.WritePropertyName("hiLowLines");
                    // hiLowLines reuses WriteDropLines, so it has the same spPr-only shape as
                    // dropLines further down.
                    WriteDropLines(a, b.Items);
                    a.EndProperty();
                }

                if (b.Insets != null)
                {
                    a.WritePropertyName("upDownBars");
                    WriteBarGroup(a, b.Insets);
                    a.EndProperty();
                }

                // marker and smooth are read from Title and Labels and written as boolean
                // elements.
                if (b.Title != null)
                {
                    a.WritePropertyName("marker");
                    WriteBoolElementValue(a, b.Title);
                    a.EndProperty();
                }

                if (b.Labels != null)
                {
                    a.WritePropertyName("smooth");
                    WriteBoolElementValue(a, b.Labels);
                    a.EndProperty();
                }

                if (b.Mode != null)
                {
                    a.WritePropertyName("grouping");
                    WriteGrouping(a, b.Mode);
                    a.EndProperty();
                }

                if (b.Offset != null)
                {
                    a.WritePropertyName("varyColors");
                    WriteBoolElementValue(a, b.Offset);
                    a.EndProperty();
                }

                // Series from Items2 go through WriteLineSeries, one object per entry.
                if (b.Items2?.Count > 0)
                {
                    a.WritePropertyName("ser");
                    a.StartArray();
                    foreach (var item in b.Items2)
                    {
                        WriteLineSeries(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Insets2 != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Insets2);
                    a.EndProperty();
                }

                if (b.Options != null)
                {
                    a.WritePropertyName("dropLines");
                    WriteDropLines(a, b.Options);
                    a.EndProperty();
                }

                // The cast binds Items and Insets as ChartGroupBase declares them, giving the axis
                // id list and the extension list. These are not the b.Items and b.Insets written
                // above as hiLowLines and upDownBars.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items?.Count > 0)
                {
                    a.WritePropertyName("axId");
                    a.WriteArray(((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items.Select(t => t.Count).ToArray());
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Insets != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Insets);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Writes a chart group object with chartType 9 for a ChartTitleElement; WriteChart also
        /// routes ValueAxisElement here. gapDepth, taken from b.Items through WriteGapWidth, is the
        /// only member ahead of the shared grouping-to-extLst run.
        /// </summary>
        public static void WriteBar3DChart(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.ChartTitleElement b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("chartType", 9);
                if (b.Items != null)
                {
                    a.WritePropertyName("gapDepth");
                    WriteGapWidth(a, b.Items);
                    a.EndProperty();
                }

                if (b.Mode != null)
                {
                    a.WritePropertyName("grouping");
                    WriteGrouping(a, b.Mode);
                    a.EndProperty();
                }

                if (b.Offset != null)
                {
                    a.WritePropertyName("varyColors");
                    WriteBoolElementValue(a, b.Offset);
                    a.EndProperty();
                }

                if (b.Items2?.Count > 0)
                {
                    a.WritePropertyName("ser");
                    a.StartArray();
                    foreach (var item in b.Items2)
                    {
                        WriteLineSeries(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Insets2 != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Insets2);
                    a.EndProperty();
                }

                if (b.Options != null)
                {
                    a.WritePropertyName("dropLines");
                    WriteDropLines(a, b.Options);
                    a.EndProperty();
                }

                // The cast is needed because b.Items is the gapDepth value. The axis list is the
                // ChartGroupBase declaration, while extLst below uses b.Insets without a cast.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items?.Count > 0)
                {
                    a.WritePropertyName("axId");
                    a.WriteArray(((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items.Select(t => t.Count).ToArray());
                    a.EndProperty();
                }

                if (b.Insets != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Insets);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Writes chartType 0 for a LegendElement. Here b.Items holds the series and b.Insets the
        /// data labels, so axId and extLst read Items and Insets through ChartGroupBase. hiLowLines
        /// and upDownBars come after dropLines, the reverse of their place in the line chart.
        /// </summary>
        public static void WriteAreaChart(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.LegendElement b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("chartType", 0);
                // The series list is b.Items itself, unlike the bar, line and 3D bar writers,
                // which use Items2.
                if (b.Items?.Count > 0)
                {
                    a.WritePropertyName("ser");
                    a.StartArray();
                    foreach (var item in b.Items)
                    {
                        WriteLineSeries(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Insets != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Insets);
                    a.EndProperty();
                }

                if (b.Options != null)
                {
                    a.WritePropertyName("dropLines");
                    WriteDropLines(a, b.Options);
                    a.EndProperty();
                }

                // Layout supplies hiLowLines through the same spPr-only writer used for dropLines.
                if (b.Layout != null)
                {
                    a.WritePropertyName("hiLowLines");
                    WriteDropLines(a, b.Layout);
                    a.EndProperty();
                }

                if (b.Frame != null)
                {
                    a.WritePropertyName("upDownBars");
                    WriteBarGroup(a, b.Frame);
                    a.EndProperty();
                }

                // Without the cast, Items would bind to the series list enumerated above rather
                // than the axis id list.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items?.Count > 0)
                {
                    a.WritePropertyName("axId");
                    a.WriteArray(((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items.Select(t => t.Count).ToArray());
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Insets != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, ((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Insets);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Always writes an empty object; b is not read, so null is accepted.
        /// </summary>
        public static void WriteBlankArea(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesChartStyle b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes the Marker enum of b as an integer. b must be non-null; WriteScatterChart checks
        /// it before calling.
        /// </summary>
        public static void WriteScatterStyle(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.MarkerHolder b)
        {
            a.WriteValue((int)b.Marker);
        }

        /// <summary>
        /// Writes chartType 1 for a DataPointElement. The scatter style comes from b.Items and
        /// varyColors from b.Text. Series come from Items3 through WriteScatterSeries and data
        /// labels from Insets3. axId reads the ChartGroupBase Items.
        /// </summary>
        public static void WriteScatterChart(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.DataPointElement b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("chartType", 1);
                if (b.Items != null)
                {
                    a.WritePropertyName("scatterStyle");
                    WriteScatterStyle(a, b.Items);
                    a.EndProperty();
                }

                if (b.Text != null)
                {
                    a.WritePropertyName("varyColors");
                    WriteBoolElementValue(a, b.Text);
                    a.EndProperty();
                }

                // Each entry of Items3 becomes one scatter series object. A null or empty list
                // leaves ser out.
                if (b.Items3?.Count > 0)
                {
                    a.WritePropertyName("ser");
                    a.StartArray();
                    foreach (var item in b.Items3)
                    {
                        WriteScatterSeries(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Insets3 != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Insets3);
                    a.EndProperty();
                }

                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items?.Count > 0)
                {
                    a.WritePropertyName("axId");
                    a.WriteArray(((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items.Select(t => t.Count).ToArray());
                    a.EndProperty();
                }

                if (b.Insets != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Insets);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Always writes an empty object and ignores b.
        /// </summary>
        public static void WriteRadarBlank(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.RadarStyle b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes the Kind enum of b as an integer. b must be non-null; WriteRadarChart checks
        /// before calling.
        /// </summary>
        public static void WriteRadarStyle(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesTypeHolder b)
        {
            a.WriteValue((int)b.Kind);
        }

        /// <summary>
        /// Writes chartType 2 for a LineSeriesElement. Series come from Items4 and data labels from
        /// Insets4, while radarStyle and varyColors come from b.Items and b.Text.
        /// </summary>
        public static void WriteRadarChart(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.LineSeriesElement b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("chartType", 2);
                if (b.Items != null)
                {
                    a.WritePropertyName("radarStyle");
                    WriteRadarStyle(a, b.Items);
                    a.EndProperty();
                }

                if (b.Text != null)
                {
                    a.WritePropertyName("varyColors");
                    WriteBoolElementValue(a, b.Text);
                    a.EndProperty();
                }

                // Each entry goes through WriteBarSeries, so every non-null radar series object
                // carries seriesType 0 and the bar series member layout.
                if (b.Items4?.Count > 0)
                {
                    a.WritePropertyName("ser");
                    a.StartArray();
                    foreach (var item in b.Items4)
                    {
                        WriteBarSeries(a, item);
                    }
                    a.EndArray();
                    a.EndProperty();
                }

                if (b.Insets4 != null)
                {
                    a.WritePropertyName("");
                    WriteDataLabels(a, b.Insets4);
                    a.EndProperty();
                }

                // The axis id list is the ChartGroupBase declaration of Items, because b.Items is
                // the radar style holder.
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items?.Count > 0)
                {
                    a.WritePropertyName("axId");
                    a.WriteArray(((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)b).Items.Select(t => t.Count).ToArray());
                    a.EndProperty();
                }

                if (b.Insets != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionListHolder(a, b.Insets);
                    a.EndProperty();
                }
            }
            a.EndObject();
        }

        /// <summary>
        /// Always writes an empty object; b is not read.
        /// </summary>
        public static void WriteShapeBlank(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.BarGrouping b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes the Direction enum of b as an integer with no null check, so b must be non-null.
        /// </summary>
        public static void WriteBubbleScale(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.DirectionValue b)
        {
            a.WriteValue((int)b.Direction);
        }

        /// <summary>
        /// Always writes an empty object; b is not read.
        /// </summary>
        public static void WriteStockBlank(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.BarDirection b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes the Sizing enum of b as an integer with no null check, so b must be non-null.
        /// </summary>
        public static void WriteSplitType(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.SizingValue b)
        {
            a.WriteValue((int)b.Sizing);
        }

        /// <summary>
        /// Always writes an empty object; b is not read.
        /// </summary>
        public static void WriteBlankChart(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.Bar3DShape b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Dispatches on the runtime type of b to the writer for that chart group kind. The tests
        /// run top to bottom and the first match returns, so reordering them can change which
        /// writer a derived type reaches. ShapeGroupWide and ChartAxisElement both end in
        /// WriteLineChart, and ValueAxisElement and ChartTitleElement both end in WriteBar3DChart.
        /// A null b, or one matching no case, returns without writing anything, not even an empty
        /// object.
        /// </summary>
        public static void WriteChart(JsonStreamWriter2 a, GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase b)
        {
            if (b != null)
            {
                // Each branch converts with as right after the matching is test, so the argument
                // passed on is never null inside the branch.
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.LegendElement)
                {
                    WriteAreaChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.LegendElement);
                    // The return after each call keeps a later test that also matches from writing
                    // a second chart object for the same b.
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.DataPointElement)
                {
                    WriteScatterChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.DataPointElement);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.LineSeriesElement)
                {
                    WriteRadarChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.LineSeriesElement);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.AxisElement)
                {
                    WriteBubbleChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.AxisElement);
                    return;
                }
                // ShapeGroupWide is accepted by WriteLineChart, whose parameter is
                // ChartAxisElement, so it reaches the same writer as the ChartAxisElement case
                // below.
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupWide)
                {
                    WriteLineChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupWide);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupCaption)
                {
                    WriteArea3DChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupCaption);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaElement)
                {
                    WriteStackedBarChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaElement);
                    return;
                }
                // ValueAxisElement is accepted by WriteBar3DChart, whose parameter is
                // ChartTitleElement, so it produces the same chartType 9 object as the
                // ChartTitleElement case below.
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.ValueAxisElement)
                {
                    WriteBar3DChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.ValueAxisElement);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.ChartAxisElement)
                {
                    WriteLineChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.ChartAxisElement);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.ChartTitleElement)
                {
                    WriteBar3DChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.ChartTitleElement);
                    return;
                }
                // The remaining cases each map one type to its own writer, and no later test
                // shares a target with an earlier one.
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.SeriesLineElement)
                {
                    WritePieChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.SeriesLineElement);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.SeriesBarElement)
                {
                    WritePie3DChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.SeriesBarElement);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.SeriesNoteElement)
                {
                    WriteDoughnutChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.SeriesNoteElement);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.SeriesDetailElement)
                {
                    WriteOfPieChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.SeriesDetailElement);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.TickLabelHeader)
                {
                    WriteSurface3DChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.TickLabelHeader);
                    return;
                }
                if (b is GrapeCity.Documents.Excel.Drawing.OOModels.TickLabelFooter)
                {
                    WriteSurfaceContourChart(a, b as GrapeCity.Documents.Excel.Drawing.OOModels.TickLabelFooter);
                    return;
                }
            }
        }
        #endregion
    }
}
