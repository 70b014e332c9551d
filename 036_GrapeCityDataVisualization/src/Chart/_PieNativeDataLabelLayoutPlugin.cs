/*
 * Supplies the pie data label layout policy. _buildDataLabelLayout returns a
 * _PiePlotDataLabelViewLayout only for a pie bar cartesian view on a radial or polar axis whose
 * overlappingLabels option is Auto, and returns null for every other view. The plugin's name, type
 * "native" and priority 2 are set once in the constructor through private setters. queryInterface
 * returns the instance itself for the two interface names it supports.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// default implementation  
    /// </summary>
    public class _PieNativeDataLabelLayoutPlugin : INativeDataLabelLayoutBuilder, IPlugin
    {
        /// <summary>
        /// A single shared instance; the plugin holds no state beyond its fixed identity values.
        /// </summary>
        public static readonly _PieNativeDataLabelLayoutPlugin _defaultPlugin = new _PieNativeDataLabelLayoutPlugin();

        public _PieNativeDataLabelLayoutPlugin()
        {
            name = "_PieNativeDataLabelLayoutPlugin";
            type = "native";
            // The radial bar plugin uses Double.MaxValue, so 2 stays below it.
            priority = 2; //value must be less than polar radial bar plugin
        }

        public IPlotDataLabelViewListLayoutPolicy _buildDataLabelLayout(IPlotView plotView)
        {
            if (plotView is ICartesianPlotView)
            {
                var barPlotView = plotView as IBarCartesianPlotView;
                // The as cast above yields null for cartesian views that are not bar views, and
                // this check filters those out.
                if (barPlotView is IBarCartesianPlotView)
                {
                    var axisMode = barPlotView._getCartesianPlotDefinition()._getAxisMode();
                    if ((axisMode == AxisMode.Radial || axisMode == AxisMode.Polar) && barPlotView._isPie() && barPlotView._dataPointDataLabelOption().overlappingLabels == global::GrapeCity.DataVisualization.Options.OverlappingLabels.Auto)
                        return new _PiePlotDataLabelViewLayout<IBarCartesianPlotView>(barPlotView);
                }
            }

            return null;            
        }

        #region IPlugin
        private string _name;
        private string _type;
        private double _priority;

        public string name
        {
            get
            {
                return this._name;
            }
            private set
            {
                this._name = value;
            }
        }

        public string type
        {
            get
            {
                return this._type;
            }
            private set
            {
                this._type = value;
            }
        }

        public double priority
        {
            get
            {
                return this._priority;
            }
            private set
            {
                this._priority = value;
            }
        }

        public IQueryInterface queryInterface(string name)
        {
            // The comparison is exact and case-sensitive, and any other name returns null.
            if (name == "INativeDataLabelLayoutBuilder" || name == "IPlugin")
                return this;

            return null;
        }
        #endregion
    }
}
