/*
 * Plugin that turns plot options of type "_lineRadialParallel" into radial parallel line plot
 * definitions. It builds the definition with an empty coordinate system type, the radial parallel
 * view builder, the parallel data builder and a legend builder with both flags off. It returns the
 * definition only when the first value definition is a parallel value encoding, and returns null
 * otherwise.
 */
using String = System.String;
using System;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineRadialParallelPlotPlugin : IPlotDefinitionBuilder, IPlugin
    {
        /// <summary>
        /// Shared instance, so callers need not create their own plugin.
        /// </summary>
        public static readonly _LineRadialParallelPlotPlugin _defaultPlugin = new _LineRadialParallelPlotPlugin();
        public _LineRadialParallelPlotPlugin()
        {
            this.name = "";
            this.type = "_LineRadialParallel";
            this.priority = 2;
        }

        String _name;
        public String name { get => _name; private set => _name = value; }
        String _type;
        public String type { get => _type; private set => _type = value; }
        double _priority;

        public double priority { get => _priority; private set => _priority = value; }

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, IPlotOption option, IPlotDefinitionBuildContext context)
        {
            // Exact, case-sensitive match on the option type; any other type yields null.
            if (option.type == "_lineRadialParallel")
            {
                var result = new _LineRadialParallelPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition,
                    layoutDefinition._findDataSchema(option.data),
                    option,
                    "",
                    new _LineRadialParallelPlotViewBuilder(),
                    new _ParallelPlotDataBuilder(),
                    new _LineRadialParallelLegendSymbolViewBuilder(false, false)
                );
                var valueDefinitions = result._getValueDefinitions();
                // Rejects definitions with no value definitions, or whose first one is not a
                // parallel value encoding; the view builder repeats this check.
                if(valueDefinitions != null && valueDefinitions.Length > 0 && ArrayExtension.get(valueDefinitions, 0) is IParallelValueEncodingDefinition)
                    return result;
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Answers to an empty name or to its own name and returns null for any other.
            if (name == "" || name == "_lineRadialParallelPlotPlugin")
                return this;
            return null;
        }
    }
}
