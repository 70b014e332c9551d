/*
 * Builds Cartesian line definitions for parallel plots and their legend symbol views. The builder
 * acts only when the option type is "parallel" and the axis mode is Cartesian. It creates a
 * definition wired to the line view, parallel data and legend symbol builders. It keeps that
 * definition only if it has a leading parallel value encoding or a parallel config, and otherwise
 * returns null.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineXyParallelPlotPlugin : IPlotDefinitionBuilder, IPlugin
    {
        /// <summary>
        /// Shared instance with the fixed name "line", an empty type and priority 2.
        /// </summary>
        public static readonly _LineXyParallelPlotPlugin _defaultPlugin = new _LineXyParallelPlotPlugin();
        public _LineXyParallelPlotPlugin()
        {
            this.name = "line";
            this.type = "";
            this.priority = 2;
        }

        public IPlotDefinition? _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, IPlotOption option, IPlotDefinitionBuildContext context)
        {
            if (option.type == "parallel")
            {
                if (option.config.axisMode == AxisMode.Cartesian)
                {
                    IParallelPlotDefinition? parallelPlotDefinition = null;
                    // Setting swapAxes passes "y" instead of "x", and the other arguments are the
                    // same in both branches.
                    if (!option.config.swapAxes)
                    {
                        parallelPlotDefinition = new _LineXyParallelPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, "x", new _LineXyParallelPlotViewBuilder(), new _ParallelPlotDataBuilder(), new _LineXyParallelLegendSymbolViewBuilder());
                    }
                    else
                    {
                        parallelPlotDefinition = new _LineXyParallelPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, "y", new _LineXyParallelPlotViewBuilder(), new _ParallelPlotDataBuilder(), new _LineXyParallelLegendSymbolViewBuilder());
                    }

                    // Element 0 must be a parallel value encoding, and a null or empty list falls
                    // through to the config check.
                    var valueDefinitions = parallelPlotDefinition._getValueDefinitions();
                    if (valueDefinitions != null && valueDefinitions.Length > 0 && valueDefinitions[0] is IParallelValueEncodingDefinition)
                    {
                        return parallelPlotDefinition;
                    }
                    // A non-null parallel plot config alone is also enough to accept the
                    // definition.
                    if (parallelPlotDefinition._getParallelPlotConfigOption() != null)
                    {
                        return parallelPlotDefinition;
                    }
                }
            }
            return null;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public IQueryInterface? queryInterface(string name)
        {
            // Both names return this same instance, and any other name gives null.
            if (name == "plotDefinitionBuilder" || name == "plotPlugin")
            {
                return this;
            }
            return null;
        }
    }

    public class _LineXyParallelLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _LineXyParallelLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true) : base(showSymbols, useSymbolStyle)
        {
        }

        public override ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
        {
            // A missing symbols setting counts as false, so .Value below always has a value.
            var symbols = plotDefinition._plotConfigOption.symbols;
            if (symbols == null)
            {
                symbols = false;
            }

            var symbolView = new _LineLegendSymbolView(symbols.Value, _ParallelLegendSymbolColorBuilder._legendSymbolColorBuilder(), _ParallelLineLegendSymbolStyleBuilder._legendSymbolStyleBuilder());
            ((ILegendSymbolView)symbolView)._setPlotDefinition(plotDefinition);
            return symbolView;
        }
    }
}
