/*
 * Helpers for a chart designer that build label areas, legend areas, plot areas, series, lights
 * and axes, add each one to the collection that owns it, and return it. The type to build is
 * picked by comparing a caller's text with display strings from Resources, so callers must pass
 * that exact text. Other helpers check whether a series is bound to any data source and convert
 * between real line feeds and the two-character escape backslash-n. Images are loaded by
 * GetImageFromFile, which hands the decoded picture to ClampImage, which in turn uses
 * ResizeImageWithQuality to produce a standalone bitmap. Apart from the NULL constant, the class
 * keeps no shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using FarPoint.Win.Chart.Design.Source;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Provides methods and constants that are necessary for using FpChart.
    /// </summary>
    internal static class Utility
    {
        internal const string NULL = "NULL" ;
        /// <summary>
        /// Creates a label area.
        /// </summary>
        /// <param name="model">The chart model.</param>
        /// <param name="strText">The text of the label area.</param>
        /// <returns>The created label area.</returns>
        internal static LabelArea CreateLabelArea( ChartModel model, string strText )
        {
            //Create a label. 
            LabelArea label = new LabelArea() ;
            label.Text = strText ;
            label.LocationInternal = new PointF(0.5f,0.02f) ;
            // Horizontal alignment 0.5 with vertical alignment 0 pairs with the default location,
            // whose X is 0.5 and whose Y is near the top.
            label.AlignmentX = 0.5f ;
            label.AlignmentY = 0.0f ;
            
            //Create an initial location for the label. 
            PointF location = new PointF(0.5f,0.02f) ;
            // Each new label is placed 0.05 below the last label in the collection, not below the
            // lowest one. For example, if the last label is at Y 0.02, the new one goes to 0.07.
            // With no labels yet, the default (0.5, 0.02) is kept.
            if(model.LabelAreas.Count > 0)
            {
                int i = model.LabelAreas.Count ;
                location.Y = model.LabelAreas[i -1].Location.Y + 0.05f ;
                
                // Values above 1.0 are treated as out of range and wrap to the top. For example, a
                // last label at 0.98 gives 1.03, which becomes 0.
                if(location.Y > 1.0f)
                    location.Y = 0 ;
                // The new label copies Overlay and ManualLayout from the previous label, so a
                // stack of labels shares the same layout mode.
                label.Overlay = model.LabelAreas[i-1].Overlay ;
                label.ManualLayout = model.LabelAreas[i-1].ManualLayout ;
            }
            
            label.LocationInternal = location ;
            // The label is appended last, so the next call stacks below this one.
            model.LabelAreas.Add(label) ;
            return label ;         
        }

        /// <summary>
        /// Creates a legend area.
        /// </summary>
        /// <param name="chartModel">The chart model.</param>
        /// <param name="strChartType">The type of the chart.</param>
        /// <returns>The created legend area.</returns>
        internal static LegendArea CreateLegendArea(ChartModel chartModel, string strChartType)
        {
            //Create a legend.
            LegendArea legend = new LegendArea();

            if (Resources.LabelPieChart.Equals(strChartType))
                legend.LocationInternal = new PointF(0.95f, 0.5f);
            else
                legend.LocationInternal = new PointF(1.0f, 0.5f);

            // Right alignment 1.0 with vertical centering 0.5 anchors the legend by its right edge
            // at the given point.
            legend.AlignmentX = 1.0f;
            legend.AlignmentY = 0.5f;
            
            //Create an initial location for the legend.
            PointF location = new PointF(0.98f, 0.5f);
            // Legends stack like labels: 0.05 below the last legend's Y, wrapping to 0 past 1.0.
            // For example, a last legend at 0.5 puts the new one at 0.55, and with no legends the
            // new one sits at (0.98, 0.5).
            if (chartModel.LegendAreas.Count > 0)
            {
                int i = chartModel.LegendAreas.Count;
                location.Y = chartModel.LegendAreas[i - 1].Location.Y + 0.05f;

                if (location.Y > 1.0f)
                    location.Y = 0;
            }
            
            legend.LocationInternal = location;
            // The ID is the count before Add, which equals the index the legend will occupy. The
            // first legend gets 0 and the second gets 1.
            legend.LegendAreaId = chartModel.LegendAreas.Count;
            chartModel.LegendAreas.Add(legend);
            return legend; 
        }

        /// <summary>
        /// Gets the index of a specified element in a collection.
        /// </summary>
        /// <param name="target">The object that you want to find its index in the collection.</param>
        /// <param name="collection">The collection to handle.</param>
        /// <returns>The index of the specified element or -1 if the element is not in the collection.</returns>
        internal static int GetIndexFromCollection(object target, IEnumerable collection)
        {
            // This is a linear scan that returns the position of the first match.
            int i = 0;
            foreach (Object obj in collection)
            {
                // == on object compares references, so a distinct but equal-valued object, such as
                // another boxed number or a different string instance, is not found. An empty
                // collection returns -1.
                if (obj == target)
                    return i;
                i++;                
            }
            return -1;       
        }

        /// <summary>
        /// Decodes the special characters.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The decoded characters.</returns>
        internal static string DecodeSpecialChar(string input)
        {
            // This turns the literal two-character sequence backslash followed by n into a real
            // line feed. For example, the text A\nB typed with a backslash becomes A, then a line
            // break, then B. The input must not be null, because IndexOf is called on it.
            string newline = "\n"; 
            string newline2 = @"\n"; 
            // Text that already held a literal backslash-n before encoding also becomes a line
            // feed here, so such text does not round-trip.
            if(input.IndexOf(newline2) !=-1)
                input = input.Replace(newline2, newline);
            return input;
        }

        /// <summary>
        /// Encodes the special characters.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The encoded characters.</returns>
        internal static string EncodeSpecialChar(string input)
        {
            // This is the reverse of DecodeSpecialChar: each line feed becomes backslash-n so the
            // text fits on one line. Carriage returns are left as they are, so CR LF becomes CR
            // followed by backslash-n.
            string newline = "\n";
            string newline2 = @"\n";
            if (input.IndexOf(newline) != -1)
                input = input.Replace(newline, newline2);
            return input;
        }

        /// <summary>
        /// Creates a series.
        /// </summary>
        /// <param name="obj">The series or plot area.</param>
        /// <param name="text">The text.</param>
        /// <returns>The created series.</returns>
        internal static Series CreateSeries(Object obj, string text)
        {
            // obj is either a plot area, which gets a top-level series of the kind named by text,
            // or a clustered or stacked series, which gets a plain child series. In the second
            // case text is ignored. text must name a chart type that the given plot area kind
            // accepts, so that series is set before SeriesName is assigned.
            Series series = null;
            if (obj is PlotArea)
            {
                PlotArea plotArea = (PlotArea)obj;
                // GetType() == typeof(...) is an exact match, so a class derived from one of these
                // plot areas matches none of the branches.
                if (plotArea.GetType() == typeof(YPlotArea))
                {
                    // The same Resources strings mean different series classes on different plot
                    // areas. For example, PointChart gives PointSeries here, XYPointSeries on an
                    // XYPlotArea, and PolarPointSeries on a PolarPlotArea.
                    if (Resources.LineChart.Equals(text))
                        series = new LineSeries();
                    else if (Resources.StackedLineChart.Equals(text))
                        series = new StackedLineSeries();
                    else if (Resources.PointChart.Equals(text))
                        series = new PointSeries();
                    else if (Resources.StackedPointChart.Equals(text))
                        series = new StackedPointSeries();
                    else if (Resources.BarChart.Equals(text))
                        series = new BarSeries();
                    else if (Resources.ClusteredBarChart.Equals(text))
                        series = new ClusteredBarSeries();
                    else if (Resources.StackedBarChart.Equals(text))
                        series = new StackedBarSeries();
                    else if (Resources.HighLowBarChart.Equals(text))
                        series = new HighLowBarSeries();
                    else if (Resources.HighLowCloseChart.Equals(text))
                        series = new HighLowCloseSeries();
                    else if (Resources.OpenHighLowCloseChart.Equals(text))
                        series = new OpenHighLowCloseSeries();
                    else if (Resources.CandleStickChart.Equals(text))
                        series = new CandlestickSeries();
                    else if (Resources.AreaChart.Equals(text))
                        series = new AreaSeries();
                    else if (Resources.StackedAreaChart.Equals(text))
                        series = new StackedAreaSeries();
                    else if (Resources.HighLowAreaChart.Equals(text))
                        series = new HighLowAreaSeries();
                    else if (Resources.ClusterdBoxWhiskerChart.Equals(text))
                        series = new ClusteredBoxWhiskerSeries();
                    else if (Resources.BoxWhiskerChart.Equals(text))
                        series = new BoxWhiskerSeries();
                    else if (Resources.FunnelChart.Equals(text))
                        series = new FunnelSeries();
                    else if (Resources.ParetoChart.Equals(text))
                        series = new ParetoSeries();
                    else if (Resources.HistogramChart.Equals(text))
                        series = new HistogramSeries();
                    else if (Resources.WaterfallChart.Equals(text))
                        series = new WaterfallSeries();
                }
                else if (plotArea.GetType() == typeof(XYPlotArea))
                {
                    // XY plot areas accept only the point, line and bubble texts.
                    if (Resources.PointChart.Equals(text))
                        series = new XYPointSeries();
                    else if (Resources.LineChart.Equals(text))
                        series = new XYLineSeries();
                    else if (Resources.BubbleChart.Equals(text))
                        series = new XYBubbleSeries();
                }
                else if (plotArea.GetType() == typeof(XYZPlotArea))
                {
                    // XYZ plot areas accept only the point, line and surface texts.
                    if (Resources.PointChart.Equals(text))
                        series = new XYZPointSeries();
                    else if (Resources.LineChart.Equals(text))
                        series = new XYZLineSeries();
                    else if (Resources.SurfaceChart.Equals(text))
                        series = new XYZSurfaceSeries();
                }
                else if (plotArea.GetType() == typeof(PiePlotArea))
                    series = new PieSeries();
                else if (plotArea.GetType() == typeof(SunburstPlotArea))
                    series = new SunburstSeries();
                else if (plotArea.GetType() == typeof(PolarPlotArea))
                {
                    if (Resources.PointChart.Equals(text))
                        series = new PolarPointSeries();
                    else if (Resources.LineChart.Equals(text))
                        series = new PolarLineSeries();
                    else if (Resources.AreaChart.Equals(text))
                        series = new PolarAreaSeries();
                }
                else if (plotArea.GetType() == typeof(RadarPlotArea))
                {
                    if (Resources.PointChart.Equals(text))
                        series = new RadarPointSeries();
                    else if (Resources.LineChart.Equals(text))
                        series = new RadarLineSeries();
                    else if (Resources.AreaChart.Equals(text))
                        series = new RadarAreaSeries();
                }
                else if (plotArea.GetType() == typeof(TreemapPlotArea))
                {
                    if (Resources.TreeMapChart.Equals(text))
                        series = new TreemapSeries();
                }                

                // The new series joins the plot area's own Series collection, after any series
                // already there.
                plotArea.Series.Add(series);
            }
            else if (obj is ClusteredBarSeries)
            {
                // A clustered bar series holds BarSeries children. The cast succeeds because
                // series was just created as a BarSeries.
                series = new BarSeries();
                ClusteredBarSeries clusteredChart = (ClusteredBarSeries)obj;
                clusteredChart.Series.Add((BarSeries)series);
            }
            else if (obj is ClusteredBoxWhiskerSeries)
            {
                // Clustered box-whisker series hold BoxWhiskerSeries children.
                series = new BoxWhiskerSeries();
                ClusteredBoxWhiskerSeries clusteredChart = (ClusteredBoxWhiskerSeries)obj;
                clusteredChart.Series.Add((BoxWhiskerSeries)series);
            }
            else if (obj is StackedBarSeries)
            {
                // Each stacked series gets a child of its plain counterpart. For example, a
                // StackedBarSeries receives a new BarSeries.
                series = new BarSeries();
                StackedBarSeries stackedBarChart = (StackedBarSeries)obj;
                stackedBarChart.Series.Add((BarSeries)series);
            }
            else if (obj is StackedLineSeries)
            {
                // A StackedLineSeries receives a new LineSeries child.
                series = new LineSeries();
                StackedLineSeries stackedLineChart = (StackedLineSeries)obj;
                stackedLineChart.Series.Add((LineSeries)series);
            }
            else if (obj is StackedAreaSeries)
            {
                // A StackedAreaSeries receives a new AreaSeries child.
                series = new AreaSeries();
                StackedAreaSeries stackedAreaChart = (StackedAreaSeries)obj;
                stackedAreaChart.Series.Add((AreaSeries)series);
            }
            else if (obj is StackedPointSeries)
            {
                // A StackedPointSeries receives a new PointSeries child.
                series = new PointSeries();
                StackedPointSeries stackedPointChart = (StackedPointSeries)obj;
                stackedPointChart.Series.Add((PointSeries)series);
            }
            // Every created series, whether top-level or child, starts with the same default name
            // from Resources.
            series.SeriesName = Resources.SeriesName;
            return series;
        }

        /// <summary>
        /// Creates a plot area.
        /// </summary>
        /// <param name="model">The chart model.</param>
        /// <param name="text">The text.</param>
        /// <returns>The created plot area.</returns>
        internal static PlotArea CreatePlotArea(ChartModel model, string text)
        {
            PlotArea plotArea = null;
            // Text matching none of the plot-area names leaves plotArea null; nothing is added to
            // the model and null is returned.
            if(Resources.YPlotArea.Equals(text))
                plotArea = new YPlotArea();
            else if(Resources.XYPlotArea.Equals(text))
                plotArea = new XYPlotArea();
            else if(Resources.XYZPlotArea.Equals(text))
                plotArea = new XYZPlotArea();
            else if(Resources.PiePlotArea.Equals(text))
                plotArea = new PiePlotArea();
            else if(Resources.SunburstPlotArea.Equals(text))
                plotArea = new SunburstPlotArea();
            else if(Resources.PolarPlotArea.Equals(text))
                plotArea = new PolarPlotArea();
            else if(Resources.RadarPlotArea.Equals(text))
                plotArea = new RadarPlotArea();
            else if(Resources.TreeMapPlotArea.Equals(text))
                plotArea = new TreemapPlotArea();

            if(plotArea != null)
            {
                // Every new plot area starts with Rotation -21 and Elevation 15, and it is added
                // to the model only after these are set.
                plotArea.Rotation = -21;
                plotArea.Elevation = 15;
                model.PlotAreas.Add(plotArea);
            }
            return plotArea; 
        }

        /// <summary>
        /// Creates a light.
        /// </summary>
        /// <param name="lights">The collection of lights.</param>
        /// <param name="text">The text.</param>
        /// <returns>The created light.</returns>
        internal static Light CreateLight(LightCollection lights, string text)
        {
            Light light = null;
            // The text may be either the context-menu caption or the plain light name. Both map to
            // the same light class, and string == compares by value. Callers must pass one of
            // these four strings so that a light is created before it is added.
            if (text == Resources.ContextMenuTextNewDirectionalLight || text == Resources.DirectionalLight)
                light = new DirectionalLight();
            else if (text == Resources.ContextMenuTextNewPositionalLight || text == Resources.PositionalLight)
                light = new PositionalLight();
            lights.Add(light);
            return light;
        }

        /// <summary>
        ///  Creates a value axis.
        /// </summary>
        /// <param name="obj">The value axis collection.</param>
        /// <param name="axisId">The ID of the axis.</param>
        /// <returns>The value axis.</returns>
        internal static Axis CreateAxis(Object obj, ref int axisId)
        {
            Axis axis = null;
            // axisId is reset first, so it reads 0 when obj is none of the three collection types
            // and null is returned.
            axisId = 0;
            if(obj is ValueAxisCollection)
            {
                ValueAxisCollection valueAxisCollection = obj as ValueAxisCollection;
                ValueAxis valueAxis = new ValueAxis();
                // The new axis's ID is the collection count before Add, which is its future index.
                // For example, a collection already holding 2 axes gives ID 2, and axisId is set
                // to 2 as well.
                valueAxis.AxisId = valueAxisCollection.Count ;
                axisId = valueAxisCollection.Count ;
                axis = valueAxis ;
                valueAxisCollection.Add(valueAxis);
            }
            else if(obj is PolarRadiusAxisCollection)
            {
                PolarRadiusAxisCollection radiusAxisCollection = obj as PolarRadiusAxisCollection;
                PolarRadiusAxis polarRadiusAxis = new PolarRadiusAxis();
                // Polar radius axes are numbered in the same way, from the count of their own
                // collection.
                polarRadiusAxis.AxisId = radiusAxisCollection.Count ;
                axis = polarRadiusAxis ;
                axisId = radiusAxisCollection.Count ;
                radiusAxisCollection.Add(polarRadiusAxis);
            }
            else if(obj is RadarValueAxisCollection)
            {
                RadarValueAxisCollection valueAxisCollection = obj as RadarValueAxisCollection;
                RadarValueAxis valueAxis = new RadarValueAxis();
                // Radar value axes are numbered from the count of their own collection in the same
                // way.
                valueAxis.AxisId = valueAxisCollection.Count;
                axisId = valueAxisCollection.Count;
                axis = valueAxis;
                valueAxisCollection.Add(valueAxis);                
            }

            return axis;
        }

        /// <summary>
        /// Determines whether the series has any data bindings.
        /// </summary>
        /// <param name="series">The series to check.</param>
        /// <returns>true if the series has any data bindings; otherwise false.</returns>
        internal static bool HasDataSource(Series series)
        {
            // For every Y series, bound category names are enough to return true. After that, only
            // the value collections of the matched subtype are checked. A Y series of a type
            // matched by none of the inner branches is judged by its category names alone.
            if (series is YSeries)
            {
                YSeries sery = series as YSeries;
                if (sery.CategoryNames.DataSource != null)
                    return true;
                if (sery is BarSeries)
                {
                    BarSeries barSer = sery as BarSeries;
                    if (barSer.Values.DataSource != null)
                        return true;
                }
                else if (sery is BoxWhiskerSeries)
                {
                    BoxWhiskerSeries barSer = sery as BoxWhiskerSeries;
                    if (barSer.Values.DataSource != null)
                        return true;
                }
                else if (sery is LineSeries)
                {
                    LineSeries lineSer = sery as LineSeries;
                    if (lineSer.Values.DataSource != null)
                        return true;
                }
                else if (sery is AreaSeries)
                {
                    AreaSeries lineSer = sery as AreaSeries;
                    if (lineSer.Values.DataSource != null)
                        return true;
                }
                else if (sery is CandlestickSeries)
                {
                    CandlestickSeries lineSer = sery as CandlestickSeries;
                    // Candlestick and open-high-low-close series count as bound if any one of
                    // their four value collections has a data source.
                    if (lineSer.OpenValues.DataSource != null || lineSer.HighValues.DataSource != null || lineSer.LowValues.DataSource != null || lineSer.CloseValues.DataSource != null)
                        return true;
                }
                else if (sery is HighLowBarSeries)
                {
                    HighLowBarSeries lineSer = sery as HighLowBarSeries;
                    if (lineSer.HighValues.DataSource != null || lineSer.LowValues.DataSource != null)
                        return true;
                }
                else if (sery is HighLowAreaSeries)
                {
                    HighLowAreaSeries lineSer = sery as HighLowAreaSeries;
                    if (lineSer.HighValues.DataSource != null || lineSer.LowValues.DataSource != null)
                        return true;
                }
                else if (sery is HighLowCloseSeries)
                {
                    HighLowCloseSeries lineSer = sery as HighLowCloseSeries;
                    if (lineSer.HighValues.DataSource != null || lineSer.LowValues.DataSource != null || lineSer.CloseValues.DataSource != null)
                        return true;
                }
                else if (sery is OpenHighLowCloseSeries)
                {
                    OpenHighLowCloseSeries lineSer = sery as OpenHighLowCloseSeries;
                    if (lineSer.OpenValues.DataSource != null || lineSer.HighValues.DataSource != null || lineSer.LowValues.DataSource != null || lineSer.CloseValues.DataSource != null)
                        return true;
                }
            }
            else if (series is XYSeries)
            {
                // For XY series only the coordinate collections are checked, plus sizes for
                // bubbles. Category names are not considered here.
                if (series is XYPointSeries)
                {
                    XYPointSeries pointSer = series as XYPointSeries;
                    if (pointSer.XValues.DataSource != null || pointSer.YValues.DataSource != null)
                        return true;
                }
                else if (series is XYLineSeries)
                {
                    XYLineSeries lineSer = series as XYLineSeries;
                    if (lineSer.XValues.DataSource != null || lineSer.YValues.DataSource != null)
                        return true;
                }
                else if (series is XYBubbleSeries)
                {
                    XYBubbleSeries bubbleSer = series as XYBubbleSeries;
                    if (bubbleSer.XValues.DataSource != null || bubbleSer.YValues.DataSource != null || bubbleSer.SizeValues.DataSource != null)
                        return true;
                }
            }
            else if (series is XYZSeries)
            {
                if (series is XYZPointSeries)
                {
                    XYZPointSeries pointSer = series as XYZPointSeries;
                    if (pointSer.XValues.DataSource != null || pointSer.YValues.DataSource != null || pointSer.ZValues.DataSource != null)
                        return true;
                }
                else if (series is XYZLineSeries)
                {
                    XYZLineSeries lineSer = series as XYZLineSeries;
                    if (lineSer.XValues.DataSource != null || lineSer.YValues.DataSource != null || lineSer.ZValues.DataSource != null)
                        return true;
                }
                else if (series is XYZSurfaceSeries)
                {
                    XYZSurfaceSeries surSer = series as XYZSurfaceSeries;
                    // A surface series holds a collection of DoubleCollection rows. The first row
                    // found with a data source makes the result true.
                    foreach (DoubleCollection collection in surSer.Values)
                    {
                        if (collection.DataSource != null)
                            return true;
                    }
                }
            }
            else if (series is PolarSeries)
            {
                if (series is PolarPointSeries)
                {
                    PolarPointSeries pointSer = series as PolarPointSeries;
                    if (pointSer.XValues.DataSource != null || pointSer.YValues.DataSource != null)
                        return true;
                }
                else if (series is PolarLineSeries)
                {
                    PolarLineSeries lineSer = series as PolarLineSeries;
                    if (lineSer.XValues.DataSource != null || lineSer.YValues.DataSource != null)
                        return true;
                }
                else if (series is PolarAreaSeries)
                {
                    PolarAreaSeries lineSer = series as PolarAreaSeries;
                    if (lineSer.XValues.DataSource != null || lineSer.YValues.DataSource != null)
                        return true;
                }
            }
            else if (series is RadarSeries)
            {
                // Radar series are judged by their single Values collection.
                if (series is RadarPointSeries)
                {
                    RadarPointSeries pointSer = series as RadarPointSeries;
                    if (pointSer.Values.DataSource != null)
                        return true;
                }
                else if (series is RadarLineSeries)
                {
                    RadarLineSeries lineSer = series as RadarLineSeries;
                    if (lineSer.Values.DataSource != null)
                        return true;
                }
                else if (series is RadarAreaSeries)
                {
                    RadarAreaSeries lineSer = series as RadarAreaSeries;
                    if (lineSer.Values.DataSource != null)
                        return true;
                }
            }
            else if (series is PieSeries)
            {
                // Pie, treemap and sunburst series count as bound if either their values or their
                // category names have a data source.
                PieSeries pieSer = series as PieSeries;
                if (pieSer.Values.DataSource != null || pieSer.CategoryNames.DataSource != null)
                    return true;
            }
            else if (series is TreemapSeries)
            {
                TreemapSeries treemapSer = series as TreemapSeries;
                if (treemapSer.Values.DataSource != null || treemapSer.CategoryNames.DataSource != null)
                    return true;
            }
            else if (series is SunburstSeries)
            {
                SunburstSeries sunburstSer = series as SunburstSeries;
                if (sunburstSer.Values.DataSource != null || sunburstSer.CategoryNames.DataSource != null)
                    return true;
            }
            // false is also returned for a null series, since every is test fails on null.
            return false;
        }
      
        internal static Image GetImageFromFile(string path)
        {
            Image image = null;
            try
            {
                // The extension test uses IndexOf, not equality, so any extension containing
                // ".ico" in any letter case takes the icon path. A null path makes IndexOf throw,
                // and the outer catch reports it.
                string extension = Path.GetExtension(path);
                if (extension.IndexOf(".ico", 0, StringComparison.OrdinalIgnoreCase) !=-1)
                {
                    // If icon extraction throws or yields nothing, the file is loaded below
                    // through Image.FromStream instead.
                    try { image = Icon.ExtractAssociatedIcon(path).ToBitmap(); }
                    catch {}
                    if (image != null)
                        return image;
                }
                // Image.FromStream needs its stream to stay open while the image is in use. The
                // decoded image is therefore copied by ClampImage into a new bitmap before both
                // the image and the stream are disposed, and the returned copy has no tie to the
                // file.
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    using (Image img = Image.FromStream(fs))
                    {
                        image = ClampImage(img);
                    }
                    fs.Close();
                }
            }
            catch 
            {
                // Any failure, such as a missing file, a lock or an undecodable format, shows an
                // error box, and null is returned. Callers must be ready for a null image.
                MessageBox.Show(Resources.OpenFileErrorMessage, Resources.OpenFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return image;
        }

        internal static Image ClampImage(Image image)
        {
            Image clampedImage = null;
            // Metafiles (WMF and EMF) are recognised by the GUID of their raw format. They are
            // rendered through the PNG encoder and reloaded as a raster image at their natural
            // size, with no fitting to the screen.
            if (image.RawFormat.Guid == ImageFormat.Wmf.Guid || image.RawFormat.Guid == ImageFormat.Emf.Guid)
            {
                ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
                foreach (ImageCodecInfo ice in info)
                {
                    // The encoders are searched for the PNG one. If none is found, the loop ends
                    // with clampedImage still null, and null is returned.
                    if (ice.FormatID == ImageFormat.Png.Guid)
                    {
                        using (MemoryStream strm = new MemoryStream())
                        {
                            image.Save(strm, ice, null);
                            // The stream is rewound to the start, because Save leaves the position
                            // at the end and FromStream reads from the current position.
                            strm.Seek(0, 0);

                            using (Image img = Image.FromStream(strm))
                            {
                                // The copy is made while strm is still open, since img depends on
                                // it.
                                clampedImage = ResizeImageWithQuality(img, img.Width, img.Height);
                            }
                            break;
                        }
                    }
                   
                }
            }
            else
            {
                int imgWidth, 
                    imgHeight;
                // The limit is the working area of the screen that contains point (0, 0).
                Rectangle bounds = Screen.GetWorkingArea(new Point(0, 0));
                if (bounds.Width < image.Width || bounds.Height < image.Height)
                {
                    // The larger of the two overflow ratios is used, so both sides fit and the
                    // aspect ratio is kept. For example, a 3840x1080 image on a 1920x1040 area
                    // gives ratios 2.0 and about 1.04, so the ratio is 2.0 and the result is
                    // 1920x540. The int casts truncate any fraction.
                    float widthRatio = (float)image.Width / (float)bounds.Width;
                    float heightRatio = (float)image.Height / (float)bounds.Height;
                    float ratio = Math.Max(widthRatio, heightRatio);
                    
                    imgWidth = (int)(image.Width / ratio);
                    imgHeight = (int)(image.Height / ratio);
                }
                else
                {
                    // Images that already fit keep their size but are still copied, so the result
                    // never shares the source image.
                    imgWidth = image.Width;
                    imgHeight = image.Height;
                }
                clampedImage = ResizeImageWithQuality(image, imgWidth, imgHeight);
            }
            return clampedImage;
        }

        internal static Image ResizeImageWithQuality(Image original, int width, int height)
        {
            // The new bitmap belongs to the caller, who must dispose it. width and height must
            // both be positive for the Bitmap constructor to succeed.
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphic = Graphics.FromImage(bitmap))
            {
                // High-quality interpolation, smoothing, pixel offset and compositing are all set,
                // so that scaling down large images keeps detail.
                graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphic.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphic.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                // The whole source is stretched to fill the full target rectangle. Any change of
                // aspect ratio therefore comes only from the width and height the caller passes.
                graphic.DrawImage(original, 0, 0, width, height);
            }
            return bitmap;
        }
    }
}
