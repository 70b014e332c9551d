/*
 * Creates a lightness legend initializer only when a legend's data model is the lightness model
 * and its definition is the numeric legend encoding definition; otherwise it returns null. The
 * shared instance has a null name and type and a priority of 0. queryInterface exposes it under
 * the plot area plugin name and the legend initializer builder name.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LightnessLegendInitializerBuilder : ILegendInitializerBuilder, IQueryInterface, IPlugin
    {
        public static readonly _LightnessLegendInitializerBuilder _defaultPlugin = new _LightnessLegendInitializerBuilder();

        public _LightnessLegendInitializerBuilder()
        {
            name = Interop._Null;
            type = Interop._Null;
            priority = 0;
        }

        public ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            ILegendDefinition definition = legend._getDefinition();
            // Both type checks are required because the initializer's constructor takes exactly
            // these two concrete types.
            if (legend is _LightnessLegendDataModel && definition is _NumbericLegendEncodingDefinition)
            {
                return new _LightnessLegendInitializer(plotAreaView, (_LightnessLegendDataModel)legend, (_NumbericLegendEncodingDefinition)definition);
            }
            else
            {
                return null;
            }
        }
        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        /// <summary>
        /// Returns itself for either of the two plugin names and null for any other.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name != Interop._PlotAreaPlugin && name != Interop._LegendInitializerBuilderPlugin)
            {
                return null;
            }
            return this;
        }
    }
}
