/*
 * Gives zero-value data points on donut-shaped bar plots a small visible wedge instead of an empty
 * one. buildViewLayout accepts only bar cartesian views whose axis mode is Independent or Radial.
 * For those views, layout is applied to each donut shape. Unrecognized interface queries go to the
 * base layout class.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ShowZeroValueBarDonutDataPointViewLayoutPlugin : _BaseBarDonutDataPointViewLayout, IViewLayoutBuilder, IPlugin
    {
        public _ShowZeroValueBarDonutDataPointViewLayoutPlugin()
        {
            this.name = "_ShowZeroValueBarDonutDataPointViewLayoutPlugin";
            this.type = PlotSeriesClassNames.ViewLayoutBuilder;
            this.priority = 1;
        }

        /// <summary>
        /// Shared instance with priority 1, as set in the constructor.
        /// </summary>
        public static readonly _ShowZeroValueBarDonutDataPointViewLayoutPlugin defaultPlugin = new _ShowZeroValueBarDonutDataPointViewLayoutPlugin();

        public override IDonutShape layout(IDonutShape donut, bool swap)
        {
            var shape = donut;

            // When swap is set, the input is returned as-is, even if its sweep is zero.
            if (!swap)
            {
                // Exact equality, so a tiny non-zero sweep is kept unchanged.
                if (donut.sweepAngle == 0)
                {
                    // Center, radii and start angle are kept and only the sweep is replaced; e.g.
                    // a zero-value point starting at 0 becomes a wedge from 0 to π/20, which is 9
                    // degrees if angles are in radians.
                    shape = new _DonutShape(donut.center, donut.radius, donut.innerRadius, donut.startAngle, Math.PI / 20);
                }
            }

            return shape;
        }

        #region IViewLayoutPlugin

        public IQueryInterface buildViewLayout(IViewModel owner)
        {
            var view = _PlotViewModelUtility._toPlotView(owner);
            
            if (view != null)
            {
                if (view is IBarCartesianPlotView)
                {
                    var axisMode = (view as IBarCartesianPlotView)._getCartesianPlotDefinition()._getAxisMode();

                    // Views in any other axis mode get null, and this layout is not used for them.
                    if (axisMode == Options.AxisMode.Independent || axisMode == Options.AxisMode.Radial)
                    {
                        return this;
                    }
                }
            }
            return null;
        }

        #endregion IViewLayoutPlugin

        #region Plugin

        public string name
        {
            get;
            private set;
        }

        public string type
        {
            get;
            private set;
        }

        public double priority
        {
            get;
            private set;
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == QueryInterface.Plugin || name == QueryInterface.IViewLayoutBuilder)
            {
                return this;
            }

            else
            {
                // Names other than the plugin and builder interfaces are resolved by the base
                // layout class.
                return base.queryInterface(name);
            }
        }

        #endregion Plugin
    }
}
