/*
 * Holds what an axis is built from: the axis option, its orientation and the plugin collection
 * taken from its coordinate system definition, plus fixed default paddings. The view builder
 * passed in is reachable only through queryInterface.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _AxisDefinition : IAxisDefinition, IQueryInterface
    {
        private readonly IAxisViewBuilder _axisViewBuilderInstance;
        public _AxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IAxisOption option, Orientation orientation, IAxisViewBuilder axisViewBuilder)
        {
            this._option = option;
            this._pluginCollection = coordinateSystemDefinition._pluginCollection;
            this._orientation = orientation;
            this._axisViewBuilderInstance = axisViewBuilder;
        }

        public IAxisOption _option { get; private set; }
        public PluginCollection _pluginCollection { get; private set; }
        public string _coordinateSystemType { get; }
        public Orientation _orientation { get; private set; }

        /// <summary>
        /// Both default paddings are fixed at 16 and ignore the option.
        /// </summary>
        public double _getDefaultTitlePadding()
        {
            return 16;
        }

        public double _getDefaultLabelPadding()
        {
            return 16;
        }

        /// <summary>
        /// Only an exact, case-sensitive match on the name returns the builder; any other name,
        /// null included, returns null.
        /// </summary>
        public IQueryInterface queryInterface(string name) => name == "IAxisViewBuilder" ? this._axisViewBuilderInstance : null;
    }
}
