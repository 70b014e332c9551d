/*
 * Supplies the Excel-style absolute-value stacking layout for pie plots. A layout is built only
 * when the plugin options list holds an entry whose type and name both equal this plugin's own.
 * The plot view must also be a bar cartesian view that reports itself as a pie. In every other
 * case it returns null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class PieExcelPlotLayoutPlugin : ICartesianPlotLayoutBuilder, IPlugin
    {
        public static readonly PieExcelPlotLayoutPlugin defaultPlugin = new PieExcelPlotLayoutPlugin();

        public PieExcelPlotLayoutPlugin()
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
            // A null or empty options list, or one with no matching entry, yields null.
            if (pluginOptions != null && pluginOptions.Count > 0 && pluginOptions.filter(a => a.type == this.type && a.name == this.name).Count > 0)
            {
                if (plotView is IBarCartesianPlotView)
                {
                    var barPlotView = plotView as IBarCartesianPlotView;
                    // Bar views that are not pies get null.
                    if (barPlotView._isPie())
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
}
