/*
 * Gives zero-value bars on rectangle bar plots a thickness of one unit so they stay visible.
 * buildViewLayout accepts only bar cartesian views that report _isRectangleBar. For those views,
 * layout adjusts each bar rectangle along its value direction, which swap selects. Unrecognized
 * interface queries fall back to the base layout class.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ShowZeroValueBarRectangleDataPointViewLayoutPlugin : _BaseBarRectangleDataPointViewLayout, IViewLayoutBuilder, IPlugin
    {
        public _ShowZeroValueBarRectangleDataPointViewLayoutPlugin()
        {
            this.name = "_ShowZeroValueBarRectangleDataPointViewLayoutPlugin";
            this.type = PlotSeriesClassNames.ViewLayoutBuilder;
            this.priority = 1;
        }

        public static readonly _ShowZeroValueBarRectangleDataPointViewLayoutPlugin defaultPlugin = new _ShowZeroValueBarRectangleDataPointViewLayoutPlugin();

        public override IRectangle layout(IRectangle rectangle, bool swap)
        {
            // Changes are made to the result of clone() rather than to the argument directly.
            IRectangle rect = rectangle.clone();

            // Unswapped bars grow vertically, so height is the value dimension; negative heights
            // are also raised, e.g. height -3 becomes 1.
            if (rect.height <= 0 && !swap)
            {
                rect.height = 1;
            }
            else if (rect.width <= 0 && swap)
            {
                rect.width = 1;
            }

            return rect;
        }

        #region IViewLayoutPlugin

        public IQueryInterface buildViewLayout(IViewModel owner)
        {
            var view = _PlotViewModelUtility._toPlotView(owner);

            if (view != null)
            {
                if (view is IBarCartesianPlotView)
                {
                    // Non-rectangle bar views get null, and this layout is not applied to them.
                    if ((view as IBarCartesianPlotView)._isRectangleBar())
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
