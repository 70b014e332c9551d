/*
 * Fallback builder that returns a general layout policy for any plot view, with name Default and
 * priority 0. It never returns null, so once it is reached in a builder search it ends that
 * search.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultNativeDataLabelLayoutPlugin : INativeDataLabelLayoutBuilder, IQueryInterface, IPlugin
    {
        public static readonly _DefaultNativeDataLabelLayoutPlugin _defaultPlugin = new _DefaultNativeDataLabelLayoutPlugin();

        public _DefaultNativeDataLabelLayoutPlugin()
        {
            // Name, type and priority are set only here; their setters are private.
            name = ("Default");
            type = ("TWF");
            priority = (0);
        }

        public IPlotDataLabelViewListLayoutPolicy? _buildDataLabelLayout(IPlotView plotView)
        {
            // A new policy object on each call, bound to the given plot view.
            return new _PlotDataLabelViewListLayoutPolicy<IPlotView>(plotView);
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
            // Answers itself for the two interface names listed and null for any other name.
            return name == ("IterableReflection") || name == ("IDataLabelLayoutPlugin") ? this : null!;
        }
    }
}
