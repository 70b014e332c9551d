/*
 * Supplies and implements an Excel-style stacking layout in which every point is stacked by its
 * absolute value. The donut plugin returns that layout when a plugin option matches its type and
 * name and the plot view is a bar cartesian view whose plot definition uses the absolute axis
 * mode.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class DonutExcelPlotLayoutPlugin : ICartesianPlotLayoutBuilder, IPlugin
    {
        public static readonly DonutExcelPlotLayoutPlugin defaultPlugin = new DonutExcelPlotLayoutPlugin();

        public DonutExcelPlotLayoutPlugin()
        {
            this.name = "";
            this.type = "";
            this.priority = 0.0;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public ICartesianPlotLayout buildPlotLayout(ICartesianPlotView plotView, List<Options.IConfigPluginOption> pluginOptions)
        {
            if (pluginOptions != null && pluginOptions.Count > 0 && pluginOptions.filter(a => a.type == this.type && a.name == this.name).Count > 0)
            {
                if (plotView is IBarCartesianPlotView)
                {
                    // Unlike the pie plugin, this one tests the plot definition's axis mode rather
                    // than the view's pie flag.
                    if (plotView._getCartesianPlotDefinition()._getAxisMode() == AxisMode.Absolute)
                    {
                        return new _ExcelAbsoluteValuesPlotLayout();
                    }
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == Names.ICartesianPlotLayoutBuilder | name == Names.IPlugin)
            {
                return this;
            }
            return null;
        }
    }

    public class _ExcelAbsoluteValuesPlotLayout : _BarPlotLayout
    {
        /// <summary>
        /// Keeps one running total per x value index across all series, in list order. Each point's
        /// previous display value is the total before it, and its display value is that total plus
        /// the absolute value of the point. For example, values 3, -2 and 4 at one index give
        /// display values 3, 5 and 9, with previous values null, 3 and 5.
        /// </summary>
        protected override void _stack(List<ICartesianSeriesView> seriesViews, string stack, string previous)
        {
            _Map<double?, double?> xValueIndex2PreviousDisplayValueMapper = new _Map<double?, double?>();

            foreach (ICartesianSeriesView seriesView in seriesViews)
            {
                foreach (ICartesianPointView pointView in seriesView._filterPointViews())
                {
                    double? xValueIndex = pointView._getXValueIndex();
                    double? previousValue = xValueIndex2PreviousDisplayValueMapper._get(xValueIndex);
                    double? newValue = TypeScript.Math.abs(pointView._value());
                    // The previous display value is set before the total is updated, so it always
                    // holds the stack height beneath this point.
                    pointView._setPreviousDisplayValue(previousValue);

                    if (previousValue != null)
                    {
                        double dv = (double)previousValue;

                        if (newValue != null)
                        {
                            newValue = dv + (double)newValue;
                        }
                        else
                        {
                            // A null value stores null as the total. The next point at that index
                            // then starts again from its own absolute value, so values 3, null and
                            // 4 display as 3, null and 4.
                            newValue = null;
                        }
                    }
                    xValueIndex2PreviousDisplayValueMapper._set(xValueIndex, newValue);

                    pointView._setDisplayValue(newValue);
                }
            }
        }
    }
}
