/*
 * Builds legend layer definitions from a config plugin option and registers as a plugin with the
 * default legend layer priority. If the option's arguments already implement the Sjs legend
 * manager option, they are used directly. Otherwise their raw option is wrapped in a new option
 * object, together with a strict-mode flag when the arguments expose one. A shared default
 * instance is exposed.
 */
using static GrapeCity.DataVisualization.Chart._LegendLayerUtility;
using static GrapeCity.DataVisualization.Chart._SeriesUtility;
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.Chart._ItemizedLegendDataModel;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class SjsLegendViewManagerPlugin : ILegendLayerDefinitionBuilder, IPlugin
    {
        public static readonly SjsLegendViewManagerPlugin defaultPlugin = new SjsLegendViewManagerPlugin();

        public SjsLegendViewManagerPlugin()
        {
            name = nameof(SjsLegendViewManagerPlugin);
            type = nameof(SjsLegendViewManagerPlugin);
            priority = LegendLayerOption.DefaultPriority;
        }

        public ILegendLayerDefinition _buildLegendLayerDefinition(IConfigPluginOption pluginOption)
        {
            var option = pluginOption?.arguments;
            // strictMode is null when the arguments do not implement IOptionStrictMode. A null
            // pluginOption makes the arguments null, and the wrapper then gets null for both
            // values.
            var strictMode = option is IOptionStrictMode optionStrictMode ? optionStrictMode._strictMode : (bool?)null;
            var _option = option is ISjsLegendViewManagerOption sjsLegendViewManagerOption ? sjsLegendViewManagerOption : new _SjsLegendViewManagerOption(option?.option(), strictMode);
            return new _SjsLegendLayerDefinition(_option);
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        public IQueryInterface queryInterface(string name)
        {
            // Besides the plugin name, it answers to the literal builder interface name; any other
            // name gets null.
            if (name == PluginName) return this;
            if (name == "ILegendLayerDefinitionBuilder") return this;
            return null;
        }
    }
}
