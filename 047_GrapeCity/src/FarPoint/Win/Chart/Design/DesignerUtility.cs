/*
 * Static helpers for the chart designer: combo-box sizing through Win32, reflection-based
 * property, method and form access, sample data for empty series, data-binding detection,
 * parent-collection lookup, font parsing and number conversion. InitChartSampleData walks each
 * plot area's series and, for each empty one, dispatches by runtime type to an Init method that
 * appends values from the shared static arrays or from inline constants. Grouped series types fill
 * each child series in turn, cycling through three arrays. IsDataSourceBinding and
 * FindParentCollection also branch on runtime type. The first returns true when a series has a
 * bound value or category collection, and the second returns the model collection, or for some
 * axes the plot area, that holds an object. The sample arrays are shared by all Init methods and
 * are only read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PointF = System.Drawing.PointF;
using System.Reflection;


namespace FarPoint.Win.Chart.Design
{
    static class DesignerUtility
    {
        /// <summary>
        /// Four-value sample sets for single-value series; element i becomes point i. The Init
        /// methods only read them, so one set can back several series at once.
        /// </summary>
        static double[] series1_1 = { 2, 5, 8, 4 };
        static double[] series1_2 = { 6, 3, 2, 1 };
        static double[] series1_3 = { 1, 6, 5, 3 };
        static double[] series1_4 = { 4, 1, 3, 6 };

        /// <summary>
        /// Each row is one (x, y) point: element 0 goes to XValues and element 1 to YValues, so
        /// this set yields (1,2), (2,4), (4,3), (8,5).
        /// </summary>
        static double[][] series2_1 =
        {
            new double[] { 1d, 2 },
            new double[] { 2, 4 },
            new double[] { 4, 3 },
            new double[] { 8, 5 }
        };

        /// <summary>
        /// Second (x, y) set, read by InitXYPointSeries; x rises evenly 1, 3, 5, 7 while y runs 1,
        /// 2, 4, 8.
        /// </summary>
        static double[][] series2_2 =
        {
            new double[] { 1d, 1 },
            new double[] { 3, 2 },
            new double[] { 5, 4 },
            new double[] { 7, 8 }
        };

        /// <summary>
        /// Each row is one (x, y, z) point, split across XValues, YValues and ZValues in that
        /// order; the first row gives x 5, y 2, z 4.
        /// </summary>
        static double[][] series3_1 =
        {
            new double[] { 5, 2, 4},
            new double[] { 2, 4 ,3},
            new double[] { 4, 1, 5},
            new double[] { 8, 5, 3}
        };

        /// <summary>
        /// Second (x, y, z) set, read by InitXYZPointSeries in the same row layout.
        /// </summary>
        static double[][] series3_2 =
        {
            new double[] { 1, 3, 7},
            new double[] { 6, 2, 5},
            new double[] { 3, 5, 6},
            new double[] { 2, 6, 3}
        };

        /// <summary>
        /// Win32 SendMessage from user32 with integer wParam and lParam; used here only for the
        /// combo-box height message.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam,
            int lParam);

        /// <summary>
        /// Message number passed to SendMessage to set a combo-box item height.
        /// </summary>
        const int CB_MESSAGE_ID_SET_ITEM_HEIGHT = 0x0153;
        /// <summary>
        /// Sets a combo box's height through its window handle. A wParam of -1 targets the
        /// selection field rather than a list item, and lParam carries the height. The handle must
        /// already exist, so this can only run once the control has been created.
        /// </summary>
        public static void SetComboBoxHeight(IntPtr comboBoxHandle, int height)
        {
            SendMessage(comboBoxHandle, CB_MESSAGE_ID_SET_ITEM_HEIGHT, -1, height);
        }

        /// <summary>
        /// Sets a public instance property by name through reflection. A name that does not resolve
        /// is ignored without any error, so a misspelt name changes nothing. obj must not be null,
        /// since GetType is called on it.
        /// </summary>
        internal static void SetProperty(object obj, string property, object value)
        {
            PropertyInfo pi = obj.GetType().GetProperty(property);
            if (pi != null)
            {
                pi.SetValue(obj, value, null);
            }
        }
            
        /// <summary>
        /// Reads a public instance property by name. It returns null both when the property is
        /// missing and when its value is null, so callers cannot tell these cases apart.
        /// </summary>
        internal static object GetProperty(object obj , string property)
        {
            object retObj = null;
            PropertyInfo pi = obj.GetType().GetProperty(property);
            if (pi != null)
            {
                retObj = pi.GetValue(obj, null);
            }
            return retObj;
        }

        /// <summary>
        /// Invokes a public method by name with the given arguments and returns its result, which
        /// is null for void methods. Unlike the property helpers, there is no check here for a
        /// missing method. The name must therefore resolve to a single public method, and the
        /// argument array must match its signature.
        /// </summary>
        internal static object CallMethod(object obj, string methodName, object[] parammeters)
        {
            MethodInfo mi = obj.GetType().GetMethod(methodName);
            object retObj = mi.Invoke(obj, parammeters);
            return retObj;
        }

        /// <summary>
        /// Looks up a form type by name in an assembly and constructs it. It returns null for a
        /// null assembly, for any exception during lookup or construction, and for a created object
        /// that is not a Form. A type name the assembly cannot find leaves type null, the next call
        /// on it throws, and the catch turns that into null as well.
        /// </summary>
        internal static System.Windows.Forms.Form CreateInstance(Assembly assembly, string typeName, object[] parameters)
        {
            object obj = null;
            try
            {
                if (assembly != null)
                {
                    Type type = assembly.GetType(typeName);
                    // When arguments are supplied, a constructor taking two booleans is preferred.
                    // The arguments must then be two booleans in that order, or Invoke throws and
                    // null is returned.
                    if (parameters != null)
                    {
                        //引数が２つのコンストラクタを探す
                        ConstructorInfo ci = type.GetConstructor(new Type[] { typeof(bool), typeof(bool) });
                        if (ci != null)
                        {
                            //見つかったら、それを使用してインスタンスを作成する
                            obj = ci.Invoke(parameters);
                        }
                        else
                        {
                            //見つからなかったら、自動マッピングに任せる
                            obj = Activator.CreateInstance(type, parameters);
                        }
                    }
                    else
                    {
                        // With no arguments, the type needs a public parameterless constructor;
                        // otherwise the catch returns null.
                        obj = Activator.CreateInstance(type);
                    }
                }
            }
            catch
            {
                return null;
            }
            // The as cast yields null rather than throwing when the created object is not a Form.
            return obj as System.Windows.Forms.Form;
        }

        /// <summary>
        /// Gives each series that has no points some sample values so that a preview has something
        /// to draw. Grouped types such as clustered and stacked series are passed whole and fill
        /// each of their child series themselves.
        /// </summary>
        internal static void InitChartSampleData(ChartModel chartModel)
        {
            foreach (PlotArea plotArea in chartModel.PlotAreas)
            {
                foreach (Series series in plotArea.Series)
                {
                    // Skips any series whose Count is nonzero, leaving its existing data as it is.
                    if (series.Count == 0)
                    {
                        // Order matters in this chain: a series that matches an earlier test never
                        // reaches a later one. Types that are not listed fall through and stay
                        // empty.
                        if (series is BarSeries)
                        {
                            InitBarSeries((BarSeries)series);
                        }
                        else if (series is ClusteredBarSeries)
                        {
                            InitClusterBarSeries((ClusteredBarSeries)series);
                        }
                        else if (series is StackedBarSeries)
                        {
                            InitStackedBarSeries((StackedBarSeries)series);
                        }
                        else if (series is PointSeries)
                        {
                            InitPointSeries((PointSeries)series);
                        }
                        else if (series is StackedPointSeries)
                        {
                            InitStackedPointSeries((StackedPointSeries)series);
                        }
                        else if (series is LineSeries)
                        {
                            InitLineSeries((LineSeries)series);
                        }
                        else if (series is StackedLineSeries)
                        {
                            InitStackedLineSeries((StackedLineSeries)series);
                        }
                        else if (series is AreaSeries)
                        {
                            InitAreaSeries((AreaSeries)series);
                        }
                        else if (series is StackedAreaSeries)
                        {
                            InitStackedAreaSeries((StackedAreaSeries)series);
                        }
                        else if (series is HighLowCloseSeries)
                        {
                            InitHighLowCloseSeries((HighLowCloseSeries)series);
                        }
                        else if (series is OpenHighLowCloseSeries)
                        {
                            InitOpenHighLowCloseSeries((OpenHighLowCloseSeries)series);
                        }
                        else if (series is CandlestickSeries)
                        {
                            InitCandlestickSeries((CandlestickSeries)series);
                        }
                        else if (series is HighLowBarSeries)
                        {
                            InitHighLowBarSeries((HighLowBarSeries)series);
                        }
                        else if (series is HighLowAreaSeries)
                        {
                            InitHighLowAreaSeries((HighLowAreaSeries)series);
                        }
                        else if (series is XYPointSeries)
                        {
                            InitXYPointSeries((XYPointSeries)series);
                        }
                        else if (series is XYLineSeries)
                        {
                            InitXYLineSeries((XYLineSeries)series);
                        }
                        else if (series is XYBubbleSeries)
                        {
                            InitXYBubbleSeries((XYBubbleSeries)series);
                        }
                        else if (series is XYZPointSeries)
                        {
                            InitXYZPointSeries((XYZPointSeries)series);
                        }
                        else if (series is XYZLineSeries)
                        {
                            InitXYZLineSeries((XYZLineSeries)series);
                        }
                        else if (series is XYZSurfaceSeries)
                        {
                            InitXYZSurfaceSeries((XYZSurfaceSeries)series);
                        }
                        else if (series is PieSeries)
                        {
                            InitPieSeries((PieSeries)series);
                        }
                        else if (series is PolarPointSeries)
                        {
                            InitPolarPointSeries((PolarPointSeries)series);
                        }
                        else if (series is PolarLineSeries)
                        {
                            InitPolarLineSeries((PolarLineSeries)series);
                        }
                        else if (series is PolarAreaSeries)
                        {
                            InitPolarAreaSeries((PolarAreaSeries)series);
                        }
                        else if (series is RadarPointSeries)
                        {
                            InitRadarPointSeries((RadarPointSeries)series);
                        }
                        else if (series is RadarLineSeries)
                        {
                            InitRadarLineSeries((RadarLineSeries)series);
                        }
                        else if (series is RadarAreaSeries)
                        {
                            InitRadarAreaSeries((RadarAreaSeries)series);
                        }
                        else if (series is BoxWhiskerSeries)
                        {
                            InitBoxWhiskerSeries((BoxWhiskerSeries)series);
                        }
                        else if (series is ClusteredBoxWhiskerSeries)
                        {
                            InitClusterBoxWhiskerSeries((ClusteredBoxWhiskerSeries)series);
                        }
                        else if (series is TreemapSeries)
                        {
                            InitTreeMapSeries((TreemapSeries)series);
                        }
                        else if (series is SunburstSeries)
                        {
                            InitSunburstSeries((SunburstSeries)series);
                        }
                        else if (series is HistogramSeries || series is ParetoSeries)
                        {
                            InitHistogramSeries((HistogramSeries)series);
                        }
                        else if (series is WaterfallSeries)
                        {
                            InitWaterfallSeries((WaterfallSeries)series);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends series1_1 (2, 5, 8, 4) as four pie values.
        /// </summary>
        internal static void InitPieSeries(PieSeries series)
        {
            for (int i = 0; i < series1_1.Length; i++)
            {
                series.Values.Add(series1_1[i]);
            }
        }
        /// <summary>
        /// A single line series gets series1_1; stacked lines reuse the same internal helper with
        /// other arrays.
        /// </summary>
        internal static void InitLineSeries(LineSeries series)
        {
            InitLineSeriesInternal(series, series1_1);
        }

        /// <summary>
        /// Appends each element of data in order, so point i takes data[i]. Shared by the single
        /// and stacked line initialisers.
        /// </summary>
        private static void InitLineSeriesInternal (LineSeries series, double[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                series.Values.Add(data[i]);
            }
        }

        /// <summary>
        /// A point series defaults to series1_2 (6, 3, 2, 1).
        /// </summary>
        internal static void InitPointSeries(PointSeries series)
        {
            InitPointSeriesInternal(series, series1_2);
        }

        /// <summary>
        /// Appends data in order; InitStackedPointSeries also calls it for each child.
        /// </summary>
        private static void InitPointSeriesInternal(PointSeries series, double[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                series.Values.Add(data[i]);
            }
        }
        /// <summary>
        /// A bar series defaults to series1_3 (1, 6, 5, 3).
        /// </summary>
        internal static void InitBarSeries(BarSeries series)
        {
            InitBarSeriesInternal(series, series1_3);
        }

        /// <summary>
        /// Appends data in order; reused for each child bar series of clustered and stacked bar
        /// groups.
        /// </summary>
        private static void InitBarSeriesInternal(BarSeries series, double[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                series.Values.Add(data[i]);
            }
        }
        /// <summary>
        /// Fills a box-whisker series with series1_3, the same as InitBoxWhiskerSeries does.
        /// </summary>
        internal static void InitBoxSeries(BoxWhiskerSeries series)
        {
            InitBowShiskerSeriesInternal(series, series1_3);
        }

        internal static void InitBoxWhiskerSeries(BoxWhiskerSeries series)
        {
            InitBowShiskerSeriesInternal(series, series1_3);
        }

        /// <summary>
        /// Appends data in order as box-whisker values. Used by both box initialisers and, for each
        /// child, by the clustered variant.
        /// </summary>
        private static void InitBowShiskerSeriesInternal(BoxWhiskerSeries series, double[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                series.Values.Add(data[i]);
            }
        }

        /// <summary>
        /// Fills each child box series by cycling through three arrays with index modulo 3. With
        /// four children, child 0 gets series1_2, child 1 gets series1_3, child 2 gets series1_4,
        /// and child 3 wraps back to series1_2. A group with no children is left unchanged.
        /// </summary>
        internal static void InitClusterBoxWhiskerSeries(ClusteredBoxWhiskerSeries group)
        {
            double[][] seriesData = new double[][] { series1_2, series1_3, series1_4 };
            for (int i = 0; i < group.Series.Count; i++)
            {
                BoxWhiskerSeries series = group.Series[i];
                InitBowShiskerSeriesInternal(series, seriesData[i % 3]);
            }
        }

        /// <summary>
        /// A treemap gets the four values of series1_1.
        /// </summary>
        internal static void InitTreeMapSeries(TreemapSeries series)
        {
            for (int i = 0; i < series1_1.Length; i++)
            {
                series.Values.Add(series1_1[i]);
            }
        }

        /// <summary>
        /// A sunburst gets the four values of series1_1, the same as the treemap.
        /// </summary>
        internal static void InitSunburstSeries(SunburstSeries series)
        {
            for (int i = 0; i < series1_1.Length; i++)
            {
                series.Values.Add(series1_1[i]);
            }
        }

        /// <summary>
        /// Waterfall values come straight from series1_1: 2, 5, 8, 4.
        /// </summary>
        internal static void InitWaterfallSeries(WaterfallSeries series)
        {
            for (int i = 0; i < series1_1.Length; i++)
            {
                series.Values.Add(series1_1[i]);
            }
        }

        /// <summary>
        /// Histogram series, and through the dispatcher Pareto series, get series1_3.
        /// </summary>
        internal static void InitHistogramSeries(HistogramSeries series)
        {
            InitHistogramSeriesInternal(series, series1_3);
        }

        private static void InitHistogramSeriesInternal(HistogramSeries series, double[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                series.Values.Add(data[i]);
            }
        }

        /// <summary>
        /// An area series defaults to series1_4 (4, 1, 3, 6).
        /// </summary>
        internal static void InitAreaSeries(AreaSeries series)
        {
            InitAreaSeriesInternal(series, series1_4);
        }
        /// <summary>
        /// Appends data in order; InitStackedAreaSeries also uses it for each child.
        /// </summary>
        private static void InitAreaSeriesInternal (AreaSeries series, double[]data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                series.Values.Add(data[i]);
            }
        }

        /// <summary>
        /// Adds ten points. Each group of three Add calls builds one point with high, low and close
        /// at the same index, so the three lists stay equal in length. In every point the close
        /// lies between low and high; for example, the first point is high 31, low 28, close 30.
        /// </summary>
        internal static void InitHighLowCloseSeries(HighLowCloseSeries series)
        {
            series.HighValues.Add(31d);
            series.LowValues.Add(28d);
            series.CloseValues.Add(30d);

            series.HighValues.Add(33d);
            series.LowValues.Add(29d);
            series.CloseValues.Add(31d);

            series.HighValues.Add(33d);
            series.LowValues.Add(27d);
            series.CloseValues.Add(29d);

            series.HighValues.Add(31d);
            series.LowValues.Add(27d);
            series.CloseValues.Add(28d);

            series.HighValues.Add(32d);
            series.LowValues.Add(26d);
            series.CloseValues.Add(30d);

            series.HighValues.Add(35d);
            series.LowValues.Add(29d);
            series.CloseValues.Add(32d);

            series.HighValues.Add(37d);
            series.LowValues.Add(31d);
            series.CloseValues.Add(34d);

            series.HighValues.Add(36d);
            series.LowValues.Add(32d);
            series.CloseValues.Add(33d);

            series.HighValues.Add(35d);
            series.LowValues.Add(30d);
            series.CloseValues.Add(34d);

            series.HighValues.Add(37d);
            series.LowValues.Add(33d);
            series.CloseValues.Add(36d);
        }

        /// <summary>
        /// Adds ten points, with open, high, low and close added together for each point so that
        /// all four lists keep the same length. High, low and close match InitHighLowCloseSeries
        /// point for point. Each open lies within its point's low-to-high range, for example open
        /// 29 inside 28 to 31.
        /// </summary>
        internal static void InitOpenHighLowCloseSeries(OpenHighLowCloseSeries series)
        {
            series.OpenValues.Add(29d);
            series.HighValues.Add(31d);
            series.LowValues.Add(28d);
            series.CloseValues.Add(30d);

            series.OpenValues.Add(30d);
            series.HighValues.Add(33d);
            series.LowValues.Add(29d);
            series.CloseValues.Add(31d);

            series.OpenValues.Add(32d);
            series.HighValues.Add(33d);
            series.LowValues.Add(27d);
            series.CloseValues.Add(29d);

            series.OpenValues.Add(30d);
            series.HighValues.Add(31d);
            series.LowValues.Add(27d);
            series.CloseValues.Add(28d);

            series.OpenValues.Add(29d);
            series.HighValues.Add(32d);
            series.LowValues.Add(26d);
            series.CloseValues.Add(30d);

            series.OpenValues.Add(30d);
            series.HighValues.Add(35d);
            series.LowValues.Add(29d);
            series.CloseValues.Add(32d);

            series.OpenValues.Add(33d);
            series.HighValues.Add(37d);
            series.LowValues.Add(31d);
            series.CloseValues.Add(34d);

            series.OpenValues.Add(35d);
            series.HighValues.Add(36d);
            series.LowValues.Add(32d);
            series.CloseValues.Add(33d);

            series.OpenValues.Add(32d);
            series.HighValues.Add(35d);
            series.LowValues.Add(30d);
            series.CloseValues.Add(34d);

            series.OpenValues.Add(35d);
            series.HighValues.Add(37d);
            series.LowValues.Add(33d);
            series.CloseValues.Add(36d);
        }

        /// <summary>
        /// Adds four points, each with one high and one low so both lists line up by index. Every
        /// high exceeds its low, for example 31 over 15.
        /// </summary>
        internal static void InitHighLowBarSeries(HighLowBarSeries series)
        {
            series.HighValues.Add(31d);
            series.LowValues.Add(15d);

            series.HighValues.Add(25d);
            series.LowValues.Add(11d);

            series.HighValues.Add(20d);
            series.LowValues.Add(18d);

            series.HighValues.Add(35d);
            series.LowValues.Add(24d);
        }

        /// <summary>
        /// Uses the same four high/low pairs as InitHighLowBarSeries.
        /// </summary>
        internal static void InitHighLowAreaSeries(HighLowAreaSeries series)
        {
            series.HighValues.Add(31d);
            series.LowValues.Add(15d);

            series.HighValues.Add(25d);
            series.LowValues.Add(11d);

            series.HighValues.Add(20d);
            series.LowValues.Add(18d);

            series.HighValues.Add(35d);
            series.LowValues.Add(24d);
        }

        /// <summary>
        /// Uses the same ten open/high/low/close points as InitOpenHighLowCloseSeries, added point
        /// by point so all four lists stay aligned.
        /// </summary>
        internal static void InitCandlestickSeries(CandlestickSeries series)
        {
            series.OpenValues.Add(29d);
            series.HighValues.Add(31d);
            series.LowValues.Add(28d);
            series.CloseValues.Add(30d);

            series.OpenValues.Add(30d);
            series.HighValues.Add(33d);
            series.LowValues.Add(29d);
            series.CloseValues.Add(31d);

            series.OpenValues.Add(32d);
            series.HighValues.Add(33d);
            series.LowValues.Add(27d);
            series.CloseValues.Add(29d);

            series.OpenValues.Add(30d);
            series.HighValues.Add(31d);
            series.LowValues.Add(27d);
            series.CloseValues.Add(28d);

            series.OpenValues.Add(29d);
            series.HighValues.Add(32d);
            series.LowValues.Add(26d);
            series.CloseValues.Add(30d);

            series.OpenValues.Add(30d);
            series.HighValues.Add(35d);
            series.LowValues.Add(29d);
            series.CloseValues.Add(32d);

            series.OpenValues.Add(33d);
            series.HighValues.Add(37d);
            series.LowValues.Add(31d);
            series.CloseValues.Add(34d);

            series.OpenValues.Add(35d);
            series.HighValues.Add(36d);
            series.LowValues.Add(32d);
            series.CloseValues.Add(33d);

            series.OpenValues.Add(32d);
            series.HighValues.Add(35d);
            series.LowValues.Add(30d);
            series.CloseValues.Add(34d);

            series.OpenValues.Add(35d);
            series.HighValues.Add(37d);
            series.LowValues.Add(33d);
            series.CloseValues.Add(36d);
        }

        /// <summary>
        /// Splits each row of series2_1 into an x and a y value, giving four aligned points.
        /// </summary>
        internal static void InitXYLineSeries(XYLineSeries series)
        {
            foreach (double[] sample in series2_1)
            {
                series.XValues.Add(sample[0]);
                series.YValues.Add(sample[1]);
            }
        }

        /// <summary>
        /// Splits each row of series2_2 into x and y, giving the points (1,1), (3,2), (5,4), (7,8).
        /// </summary>
        internal static void InitXYPointSeries(XYPointSeries series)
        {
            foreach (double[] sample in series2_2)
            {
                series.XValues.Add(sample[0]);
                series.YValues.Add(sample[1]);
            }
        }

        /// <summary>
        /// Splits each row of series3_1 into x, y and z so that the three lists stay aligned by
        /// index.
        /// </summary>
        internal static void InitXYZLineSeries(XYZLineSeries series)
        {
            foreach (double[] sample in series3_1)
            {
                series.XValues.Add(sample[0]);
                series.YValues.Add(sample[1]);
                series.ZValues.Add(sample[2]);
            }
        }

        /// <summary>
        /// Uses the same row split as InitXYZLineSeries, reading series3_2.
        /// </summary>
        internal static void InitXYZPointSeries(XYZPointSeries series)
        {
            foreach (double[] sample in series3_2)
            {
                series.XValues.Add(sample[0]);
                series.YValues.Add(sample[1]);
                series.ZValues.Add(sample[2]);
            }
        }

        /// <summary>
        /// Adds five points with x values 0, 45, 90, 180 and 270 and y values 4, 3, 1, 2, 5. Each
        /// pair is added together so XValues and YValues stay aligned.
        /// </summary>
        internal static void InitPolarLineSeries(PolarLineSeries series)
        {
            series.XValues.Add(0);
            series.YValues.Add(4);

            series.XValues.Add(45);
            series.YValues.Add(3);

            series.XValues.Add(90);
            series.YValues.Add(1);

            series.XValues.Add(180);
            series.YValues.Add(2);

            series.XValues.Add(270);
            series.YValues.Add(5);
        }

        /// <summary>
        /// Uses the same five x values as the polar line sample, with y rising from 1 to 5.
        /// </summary>
        internal static void InitPolarPointSeries(PolarPointSeries series)
        {
            series.XValues.Add(0);
            series.YValues.Add(1);

            series.XValues.Add(45);
            series.YValues.Add(2);

            series.XValues.Add(90);
            series.YValues.Add(3);

            series.XValues.Add(180);
            series.YValues.Add(4);

            series.XValues.Add(270);
            series.YValues.Add(5);
        }

        /// <summary>
        /// Uses the same five x values, with y values 5, 3, 4, 1, 2.
        /// </summary>
        internal static void InitPolarAreaSeries(PolarAreaSeries series)
        {
            series.XValues.Add(0);
            series.YValues.Add(5);

            series.XValues.Add(45);
            series.YValues.Add(3);

            series.XValues.Add(90);
            series.YValues.Add(4);

            series.XValues.Add(180);
            series.YValues.Add(1);

            series.XValues.Add(270);
            series.YValues.Add(2);
        }

        /// <summary>
        /// A radar line series gets series1_1 as its values.
        /// </summary>
        internal static void InitRadarLineSeries(RadarLineSeries series)
        {
            for (int i = 0; i < series1_1.Length; i++)
            {
                series.Values.Add(series1_1[i]);
            }
        }

        /// <summary>
        /// A radar point series gets series1_2.
        /// </summary>
        internal static void InitRadarPointSeries(RadarPointSeries series)
        {
            for (int i = 0; i < series1_2.Length; i++)
            {
                series.Values.Add(series1_2[i]);
            }
        }

        /// <summary>
        /// A radar area series gets series1_3.
        /// </summary>
        internal static void InitRadarAreaSeries(RadarAreaSeries series)
        {
            for (int i = 0; i < series1_3.Length; i++)
            {
                series.Values.Add(series1_3[i]);
            }
        }

        /// <summary>
        /// Adds four bubbles: x runs 1 to 4, y takes 2, 4, 3, 5, and sizes double 1, 2, 4, 8. Each
        /// bubble is added as a unit so all three lists line up.
        /// </summary>
        internal static void InitXYBubbleSeries(XYBubbleSeries series)
        {
            series.XValues.Add(1);
            series.YValues.Add(2);
            series.SizeValues.Add(1);

            series.XValues.Add(2);
            series.YValues.Add(4);
            series.SizeValues.Add(2);

            series.XValues.Add(3);
            series.YValues.Add(3);
            series.SizeValues.Add(4);

            series.XValues.Add(4);
            series.YValues.Add(5);
            series.SizeValues.Add(8);
        }

        /// <summary>
        /// Builds a 30 by 30 grid of surface values from f(x, y) = x² − y² + 200·sin(x/4)·cos(y/4),
        /// with x and y starting at −15 and rising in steps of 1. It then appends the grid as 30
        /// DoubleCollections of 30 values each.
        /// </summary>
        internal static void InitXYZSurfaceSeries(XYZSurfaceSeries series)
        {
            // Divisor applied to x and y inside the sine and cosine terms; a larger value
            // stretches the waves across the grid.
            double nRandomRange = 4;
            int nSampleX = 30;
            int nSampleY = 30;

            double dblValue;
            double x; double y;
            double[,] dblValues = new double[nSampleX, nSampleY];
            //データポイント数による階調間隔
            double deltX = 30d / nSampleX;
            double deltY = 30d / nSampleY;
            y = -15 ;
            for (int row = 0; row < nSampleY; row++)
            {
                x = -15 ;
                for (int col = 0; col < nSampleX; col++)
                {
                    // Worked value: at x = 10, y = 0 this line gives 100, and the wave term adds
                    // 200·sin(2.5)·cos(0) ≈ 119.7, for about 219.7 in total.
                    dblValue = (x * x) - (y * y);
                    dblValue += 200 * Math.Sin(x / nRandomRange) * Math.Cos(y / nRandomRange);
                    // Stored with the column first, so the first index follows x.
                    dblValues[col, row] = dblValue;
                    x += deltX;
                }
                y += deltY;
            }

            //値データ取得----------------------
            for (int row = 0; row < dblValues.GetLength(0); row++)
            {
                // The new collection must be added before the inner loop, which reaches it through
                // Values[row]. Indexing by row requires that Values held no collections before
                // this loop.
                series.Values.Add(new DoubleCollection());
                for (int col = 0; col < dblValues.GetLength(1); col++)
                {
                    series.Values[row].Add(dblValues[row, col]);
                }
            }
        }

        /// <summary>
        /// Fills each child point series with series1_2, series1_3 and series1_4 in turn, wrapping
        /// by index modulo 3.
        /// </summary>
        internal static void InitStackedPointSeries(StackedPointSeries group)
        {
            double[][] seriesData = new double[][] { series1_2, series1_3, series1_4 };
            for (int i = 0; i < group.Series.Count; i++)
            {
                PointSeries series = group.Series[i];
                InitPointSeriesInternal(series, seriesData[i % 3]);
            }
        }

        /// <summary>
        /// Clustered bars use the same three-array cycle; child 0 gets 6, 3, 2, 1.
        /// </summary>
        internal static void InitClusterBarSeries(ClusteredBarSeries group)
        {
            double[][] seriesData = new double[][] { series1_2, series1_3, series1_4 };
            for (int i = 0; i < group.Series.Count; i++)
            {
                BarSeries series = group.Series[i];
                InitBarSeriesInternal(series, seriesData[i % 3]);
            }
        }

        /// <summary>
        /// Stacked bars share the clustered bar cycle, so both group types show identical child
        /// data.
        /// </summary>
        internal static void InitStackedBarSeries(StackedBarSeries group)
        {
            double[][] seriesData = new double[][] { series1_2, series1_3, series1_4 };
            for (int i = 0; i < group.Series.Count; i++)
            {
                BarSeries series = group.Series[i];
                InitBarSeriesInternal(series, seriesData[i % 3]);
            }
        }

        /// <summary>
        /// Stacked areas cycle through series1_2, series1_4 and series1_1; a fourth child wraps
        /// back to series1_2.
        /// </summary>
        internal static void InitStackedAreaSeries(StackedAreaSeries group)
        {
            double[][] seriesData = new double[][] { series1_2, series1_4, series1_1};
            for (int i = 0; i < group.Series.Count; i++)
            {
                AreaSeries series = group.Series[i];
                InitAreaSeriesInternal(series, seriesData[i % 3]);
            }
        }

        /// <summary>
        /// Stacked lines cycle through series1_1, series1_4 and series1_2.
        /// </summary>
        internal static void InitStackedLineSeries(StackedLineSeries group)
        {
            double[][] seriesData = new double[][] { series1_1, series1_4, series1_2 };
            for (int i = 0; i < group.Series.Count; i++)
            {
                LineSeries series = group.Series[i];
                InitLineSeriesInternal(series, seriesData[i % 3]);
            }
        }

        /// <summary>
        /// Reports whether a series takes any of its data from a bound source: it returns true when
        /// at least one of the checked category or value collections has a non-null DataSource. The
        /// outer tests pick the family and the inner tests pick the concrete type. A type that
        /// matches no inner branch reaches the final return false.
        /// </summary>
        internal static bool IsDataSourceBinding(Series series)
        {
            if (series is YSeries)
            {
                if (series is BarSeries)
                {
                    BarSeries barSeries = series as BarSeries;
                    return barSeries.CategoryNames.DataSource != null || barSeries.Values.DataSource != null;
                }
                else if (series is LineSeries)
                {
                    LineSeries lineSeries = series as LineSeries;
                    return lineSeries.CategoryNames.DataSource != null || lineSeries.Values.DataSource != null;
                }
                else if (series is PointSeries)
                {
                    PointSeries pointSeries = series as PointSeries;
                    return pointSeries.CategoryNames.DataSource != null || pointSeries.Values.DataSource != null;
                }
                else if (series is AreaSeries)
                {
                    AreaSeries areaSeries = series as AreaSeries;
                    return areaSeries.CategoryNames.DataSource != null || areaSeries.Values.DataSource != null;
                }
                else if (series is HighLowAreaSeries)
                {
                    HighLowAreaSeries highLowSeries = series as HighLowAreaSeries;
                    return highLowSeries.CategoryNames.DataSource != null || highLowSeries.HighValues.DataSource != null || highLowSeries.LowValues.DataSource != null;
                }
                else if (series is HighLowBarSeries)
                {
                    HighLowBarSeries highLowSeries = series as HighLowBarSeries;
                    return highLowSeries.CategoryNames.DataSource != null || highLowSeries.HighValues.DataSource != null || highLowSeries.LowValues.DataSource != null;
                }
                else if (series is HighLowCloseSeries)
                {
                    HighLowCloseSeries highLowSeries = series as HighLowCloseSeries;
                    return highLowSeries.CategoryNames.DataSource != null || highLowSeries.HighValues.DataSource != null || highLowSeries.LowValues.DataSource != null || highLowSeries.CloseValues.DataSource != null;
                }
                else if (series is OpenHighLowCloseSeries)
                {
                    OpenHighLowCloseSeries highLowSeries = series as OpenHighLowCloseSeries;
                    return highLowSeries.CategoryNames.DataSource != null || highLowSeries.HighValues.DataSource != null || highLowSeries.LowValues.DataSource != null || highLowSeries.OpenValues.DataSource != null || highLowSeries.CloseValues.DataSource != null;
                }
                else if (series is CandlestickSeries)
                {
                    CandlestickSeries candlestickSeries = series as CandlestickSeries;
                    return candlestickSeries.CategoryNames.DataSource != null || candlestickSeries.OpenValues.DataSource != null || candlestickSeries.HighValues.DataSource != null || candlestickSeries.LowValues.DataSource != null || candlestickSeries.CloseValues.DataSource != null;
                }
                else if (series is ChartModelSeries)
                {
                    // Catch-all for other Y-family series that are ChartModelSeries; only category
                    // names and Values are checked.
                    ChartModelSeries chartSeries = series as ChartModelSeries;
                    return chartSeries.CategoryNames.DataSource != null || chartSeries.Values.DataSource != null;
                }
            }
            else if (series is XYSeries)
            {
                if (series is XYLineSeries)
                {
                    XYLineSeries xySeries = series as XYLineSeries;
                    return xySeries.XValues.DataSource != null || xySeries.YValues.DataSource != null;
                }
                else if (series is XYPointSeries)
                {
                    XYPointSeries xySeries = series as XYPointSeries;
                    return xySeries.XValues.DataSource != null || xySeries.YValues.DataSource != null;
                }
                else if (series is XYBubbleSeries)
                {
                    XYBubbleSeries bubbleSeries = series as XYBubbleSeries;
                    return bubbleSeries.XValues.DataSource != null || bubbleSeries.YValues.DataSource != null || bubbleSeries.SizeValues.DataSource != null;
                }
            }
            else if (series is XYZSeries)
            {
                if (series is XYZLineSeries)
                {
                    XYZLineSeries xyzSeries = series as XYZLineSeries;
                    return xyzSeries.XValues.DataSource != null || xyzSeries.YValues.DataSource != null || xyzSeries.ZValues.DataSource != null;
                }
                else if (series is XYZPointSeries)
                {
                    XYZPointSeries xyzSeries = series as XYZPointSeries;
                    return xyzSeries.XValues.DataSource != null || xyzSeries.YValues.DataSource != null || xyzSeries.ZValues.DataSource != null;
                }
                else if (series is XYZSurfaceSeries)
                {
                    XYZSurfaceSeries xyzSeries = series as XYZSurfaceSeries;
                    // A surface series holds one collection per grid line. One bound collection is
                    // enough to return true, and a series with no collections returns false.
                    foreach (DoubleCollection doubleValues in xyzSeries.Values)
                    {
                        if (doubleValues.DataSource != null)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            else if (series is PolarSeries)
            {
                if (series is PolarPointSeries)
                {
                    PolarPointSeries polarPointSeries = series as PolarPointSeries;
                    return polarPointSeries.XValues.DataSource != null || polarPointSeries.YValues.DataSource != null;
                }
                else if (series is PolarLineSeries)
                {
                    PolarLineSeries polarLineSeries = series as PolarLineSeries;
                    return polarLineSeries.XValues.DataSource != null || polarLineSeries.YValues.DataSource != null;
                }
                else if (series is PolarAreaSeries)
                {
                    PolarAreaSeries polarAreaSeries = series as PolarAreaSeries;
                    return polarAreaSeries.XValues.DataSource != null || polarAreaSeries.YValues.DataSource != null;
                }
            }
            else if (series is RadarSeries)
            {
                if (series is RadarPointSeries)
                {
                    RadarPointSeries radarPointSeries = series as RadarPointSeries;
                    return radarPointSeries.CategoryNames.DataSource != null || radarPointSeries.Values.DataSource != null;
                }
                else if (series is RadarAreaSeries)
                {
                    RadarAreaSeries radarAreaSeries = series as RadarAreaSeries;
                    return radarAreaSeries.CategoryNames.DataSource != null || radarAreaSeries.Values.DataSource != null;
                }
                else if (series is RadarLineSeries)
                {
                    RadarLineSeries radarLineSeries = series as RadarLineSeries;
                    return radarLineSeries.CategoryNames.DataSource != null || radarLineSeries.Values.DataSource != null;
                }
            }
            else
            {
                if (series is PieSeries)
                {
                    PieSeries pieSeries = series as PieSeries;
                    return pieSeries.CategoryNames.DataSource != null || pieSeries.Values.DataSource != null;
                }
                else if (series is ChartModelSeries)
                {
                    ChartModelSeries candlestickSeries = series as ChartModelSeries;
                    return candlestickSeries.CategoryNames.DataSource != null || candlestickSeries.Values.DataSource != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds what holds obj in the model. That may be the model's label, legend or plot area
        /// collection, a plot area's series collection, or an axis collection. For index,
        /// radar-index and polar-angle axes it is the plot area itself, because those axes sit in
        /// single properties. Returns null when obj is not found or is of another type. The loops
        /// do not break, so if obj appeared in several places the last match would be returned.
        /// </summary>
        internal static object FindParentCollection(ChartModel ChartModel, object obj)
        {
            object parentObj = null;

            // Areas are only looked for in the model's top-level collections; an area not
            // contained there yields null.
            if (obj is LabelArea)
            {
                LabelArea labelArea = obj as LabelArea;
                if (ChartModel.LabelAreas.Contains(labelArea))
                {
                    parentObj = ChartModel.LabelAreas;
                }
            }
            else if (obj is LegendArea)
            {
                LegendArea legendArea = obj as LegendArea;
                if (ChartModel.LegendAreas.Contains(legendArea))
                {
                    parentObj = ChartModel.LegendAreas;
                }
            }
            else if (obj is PlotArea)
            {
                PlotArea plotArea = obj as PlotArea;
                if (ChartModel.PlotAreas.Contains(plotArea))
                {
                    parentObj = ChartModel.PlotAreas;
                }
            }
            else if (obj is Series)
            {
                Series series = obj as Series;

                // Searches each plot area's series list, looking inside composite and mix series
                // as well as at top-level series.
                foreach (PlotArea plot in ChartModel.PlotAreas)
                {
                    foreach (Series seri in plot.Series)
                    {
                        if (seri is ICompositeSeries || seri is IMixSeries)
                        {
                            IList<Series> subSeries;
                            if (seri is ICompositeSeries)
                            {
                                subSeries = ((ICompositeSeries)seri).Series;
                            }
                            else
                            {
                                subSeries = ((IMixSeries)seri).Series;
                            }

                            // A child of a composite or mix series reports the top-level series
                            // collection of its plot area, not the composite's own list.
                            if (subSeries.Contains(series))
                            {
                                parentObj = plot.Series;
                            }
                        }
                        else if (seri == obj)
                        {
                            parentObj = plot.Series;
                        }
                    }
                }
            }
            else if (obj is Axis)
            {
                // Value axes may sit in Y, XY or XYZ plot areas. Each plot type exposes different
                // axis collections, so each is checked separately.
                if (obj is ValueAxis)
                {
                    ValueAxis valueAxis = obj as ValueAxis;
                    foreach (PlotArea plot in ChartModel.PlotAreas)
                    {
                        if (plot is YPlotArea)
                        {
                            YPlotArea yplot = plot as YPlotArea;
                            if (yplot.YAxes.Contains(valueAxis))
                            {
                                parentObj = yplot.YAxes;
                            }
                        }
                        else if (plot is XYPlotArea)
                        {
                            // In XY plot areas a value axis can belong to either collection; XAxes
                            // is checked before YAxes.
                            XYPlotArea xyplot = plot as XYPlotArea;
                            if (xyplot.XAxes.Contains(valueAxis))
                            {
                                parentObj = xyplot.XAxes;
                            }
                            else if (xyplot.YAxes.Contains(valueAxis))
                            {
                                parentObj = xyplot.YAxes;
                            }
                        }
                        else if (plot is XYZPlotArea)
                        {
                            // XYZ plot areas check XAxes, then YAxes, then ZAxes.
                            XYZPlotArea xyzplot = plot as XYZPlotArea;
                            if (xyzplot.XAxes.Contains(valueAxis))
                            {
                                parentObj = xyzplot.XAxes;
                            }
                            else if (xyzplot.YAxes.Contains(valueAxis))
                            {
                                parentObj = xyzplot.YAxes;
                            }
                            else if (xyzplot.ZAxes.Contains(valueAxis))
                            {
                                parentObj = xyzplot.ZAxes;
                            }
                        }
                    }
                }
                else if (obj is PolarRadiusAxis)
                {
                    PolarRadiusAxis polarRadiusAxis = obj as PolarRadiusAxis;
                    // Polar radius axes are looked up only in the YAxes of polar plot areas.
                    foreach (PlotArea plot in ChartModel.PlotAreas)
                    {
                        if (plot is PolarPlotArea)
                        {
                            PolarPlotArea polar = plot as PolarPlotArea;
                            if (polar.YAxes.Contains(polarRadiusAxis))
                            {
                                parentObj = polar.YAxes;
                            }
                        }
                    }
                }
                else if (obj is RadarValueAxis)
                {
                    RadarValueAxis radarValueAxis = obj as RadarValueAxis;
                    // Radar value axes are looked up only in the YAxes of radar plot areas.
                    foreach (PlotArea plot in ChartModel.PlotAreas)
                    {
                        if (plot is RadarPlotArea)
                        {
                            RadarPlotArea radar = plot as RadarPlotArea;
                            if (radar.YAxes.Contains(radarValueAxis))
                            {
                                parentObj = radar.YAxes;
                            }
                        }
                    }
                }
                else if (obj is IndexAxis)
                {
                    // Index axes are held in single XAxis or ZAxis properties rather than in
                    // collections, so the owning plot area is returned instead.
                    foreach (PlotArea plot in ChartModel.PlotAreas)
                    {
                        if (plot is YPlotArea)
                        {
                            YPlotArea yplot = plot as YPlotArea;
                            if (yplot.XAxis == obj || yplot.ZAxis == obj)
                            {
                                parentObj = plot;
                            }
                        }
                        else if (plot is XYPlotArea)
                        {
                            XYPlotArea xyplot = plot as XYPlotArea;
                            if (xyplot.ZAxis == obj)
                            {
                                parentObj = plot;
                            }
                        }
                    }
                }
                else if (obj is RadarIndexAxis)
                {
                    // A radar index axis matches a radar plot area's XAxis, and that plot area is
                    // returned.
                    foreach (PlotArea plot in ChartModel.PlotAreas)
                    {
                        if (plot is RadarPlotArea)
                        {
                            RadarPlotArea radar = plot as RadarPlotArea;
                            if (radar.XAxis == obj)
                            {
                                parentObj = plot;
                            }
                        }
                    }
                }
                else if (obj is PolarAngleAxis)
                {
                    // A polar angle axis matches a polar plot area's XAxis, and that plot area is
                    // returned.
                    foreach(PlotArea plot in ChartModel.PlotAreas)
                    {
                        if(plot is PolarPlotArea)
                        {
                            PolarPlotArea polarPlot = plot as PolarPlotArea;
                            if(polarPlot.XAxis == obj)
                            {
                                parentObj = plot;
                            }   
                        }
                    }
                }
            }

            return parentObj;
        }

        /// <summary>
        /// Creates a font of the named family and size using the first style the family supports,
        /// in FontStyle value order: Regular first, then Bold, Italic, Underline and Strikeout.
        /// Returns fontDefault when the family name cannot be resolved, since the constructor
        /// throws and the catch takes over. It also returns fontDefault when font creation throws
        /// or when no style is available.
        /// </summary>
        internal static Font ParseFont(string fontText, float value, Font fontDefault)
        {
            Font result = fontDefault;
            try
            {
                FontFamily fontFamily = new FontFamily(fontText);
                // For a family that offers only Bold, Regular fails the test and the loop stops at
                // Bold.
                foreach (object style in Enum.GetValues(typeof(FontStyle)))
                {
                    if (fontFamily.IsStyleAvailable((FontStyle)style))
                    {
                        result = new Font(fontText, value, (FontStyle)style);
                        break;
                    }
                }
            }
            catch
            {
                result = fontDefault;
            }
            return result;
        }

        /// <summary>
        /// Works like the other overload but tries the requested style first. If that style is
        /// missing, it falls back to the first available style in enum order, so a request for
        /// Italic on a family without it may yield Regular. Any exception returns fontDefault.
        /// </summary>
        internal static Font ParseFont(string fontText, float value, FontStyle fontStyle, Font fontDefault)
        {
            Font result = fontDefault;
            try
            {
                FontFamily fontFamily = new FontFamily(fontText);
                if (fontFamily.IsStyleAvailable(fontStyle))
                {
                    result = new Font(fontText, value, fontStyle);
                }
                else
                {
                    foreach(object style in Enum.GetValues(typeof(FontStyle)))
                    {
                        if(fontFamily.IsStyleAvailable((FontStyle)style))
                        {
                            result = new Font(fontText, value, (FontStyle)style);
                            break;
                        }
                    }
                }
            }
            catch
            {
                result = fontDefault;
            }
            return result;
        }

        /// <summary>
        /// Parses the text of value as a decimal, using the current culture. It returns
        /// defaultValue when parsing fails or when the result equals a bound that is excluded. Only
        /// equality with min or max is tested: with includeMinimum false and min 0, "0" returns the
        /// default, while "-1" comes back as −1. value must not be null, since ToString is called
        /// on it.
        /// </summary>
        internal static decimal ConvertToDecimal(object value, bool includeMinimum, decimal min, bool includeMaximum, decimal max, decimal defaultValue)
        {
            decimal result = 0;
            if (!Decimal.TryParse(value.ToString(), out result) || (!includeMinimum && result == min) || (!includeMaximum && result == max))
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Converts a decimal to double by formatting it as text and parsing the text back with the
        /// current culture. For 1.5m this gives the text 1.5 and the double 1.5. If parsing fails,
        /// defaultValue is cast to double and returned instead.
        /// </summary>
        internal static double ConvertDecimalToDouble(decimal value, decimal defaultValue)
        {
            double result = 0;
            if (!double.TryParse(value.ToString(), out result))
            {
                result = (double)(double)defaultValue;
            }
            return result;
        }
    }
}
