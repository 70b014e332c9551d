/*
 * Layout builder that offers a special pie layout for data labels, with priority 10 and the same
 * string for name and type. It accepts a plot view only when every condition in
 * _buildDataLabelLayout holds. Otherwise it returns null and leaves the choice to other builders.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LibreOfficePieNativeDataLabelLayoutPlugin : INativeDataLabelLayoutBuilder, IQueryInterface, IPlugin
    {
        public static readonly _LibreOfficePieNativeDataLabelLayoutPlugin _defaultPlugin = new _LibreOfficePieNativeDataLabelLayoutPlugin();

        public _LibreOfficePieNativeDataLabelLayoutPlugin()
        {
            name = ("LibreOfficePie");
            type = ("LibreOfficePie");
            priority = (10);
        }

        public IPlotDataLabelViewListLayoutPolicy _buildDataLabelLayout(IPlotView plotView)
        {
            if (plotView is ICartesianPlotView)
            {
                if (plotView is IBarCartesianPlotView)
                {
                    IBarCartesianPlotView bcPlotView = plotView as IBarCartesianPlotView;

                    AxisMode axisMode = default;
                    // The axis mode is read once and kept for the next test; a standard chart mode
                    // rules the view out at once.
                    if ((axisMode = bcPlotView._getCartesianPlotDefinition()._getAxisMode()) != AxisMode.StandardChart)
                    {
                        // Only Both or XOnly axis modes on a view reported as a pie pass; for
                        // example, a pie view in YOnly mode falls through to null.
                        if ((axisMode == AxisMode.Both || axisMode == AxisMode.XOnly) && bcPlotView._isPie())
                        {
                            // The enums are compared by integer value; overlapping labels must be
                            // set to Bumping, so any other setting returns null even for a
                            // qualifying pie.
                            if ((int)bcPlotView._dataPointDataLabelOption().overlappingLabels == (int)global::GrapeCity.DataVisualization.Options.OverlappingLabels.Bumping)
                                return new _LibreOfficePiePlotDataLabelViewLayout<IBarCartesianPlotView>(bcPlotView);
                        }
                    }

                }
            }

            return null;
        }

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

        string _name;
        string _type;
        double _priority;

        public IQueryInterface queryInterface(string name)
        {
            return name == ("IterableReflection") || name == ("IDataLabelLayoutPlugin") ? this : null!;
        }
    }
}
