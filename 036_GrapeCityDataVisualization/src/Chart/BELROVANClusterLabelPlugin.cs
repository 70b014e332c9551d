/*
 * Builds the data label definition for "belrovan" scoped labels on bar charts, and reports itself
 * through queryInterface under its plugin and builder names. _buildDataLabelDefinition returns a
 * definition only when the text option and the resolved plugin arguments both have scope
 * "belrovan" and the plot type is "bar", "clusteredbar" or "stackedbar". In every other case it
 * returns null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class BELROVANClusterLabelPlugin : IDataLabelDefinitionBuilder
    {
        /// <summary>
        /// Shared instance; the constructor leaves no per-call state on it, so one instance can
        /// serve every plot.
        /// </summary>
        public static readonly BELROVANClusterLabelPlugin defaultPlugin = new BELROVANClusterLabelPlugin();

        public BELROVANClusterLabelPlugin()
        {
            this.name = "_belrovanClusterLabels";
            this.type = "dataLabels";
            this.priority = 1000;
        }

        public IDataLabelDefinition _buildDataLabelDefinition(IPlotDefinition plotDefinition, IPlotConfigTextOption option,
            IConfigPluginOption pluginOption)
        {
            // The text option's scope is checked first; any scope other than "belrovan" returns
            // null at the end of the method.
            if (option.scope == "belrovan")
            {
                if (pluginOption != null)
                {
                    // The plot type is read up to three times; any type outside these three
                    // returns null even when the scope matches.
                    if (!(plotDefinition._getType() == "bar" ||
                        plotDefinition._getType() == "clusteredbar" ||
                        plotDefinition._getType() == "stackedbar"))
                    {
                        return null;
                    }

                    var arguments = pluginOption.arguments;
                    // Strict mode is passed on only when the arguments implement
                    // IOptionStrictMode; otherwise null is given to the wrapper.
                    var strictMode = arguments is IOptionStrictMode smode ? smode._strictMode : null;
                    // Arguments that already are an IGCESDataLabelOption are used as they are;
                    // anything else is wrapped from arguments?.option(), so null arguments give
                    // the wrapper a null source.
                    var belrovanOption = arguments is IGCESDataLabelOption
                        ? (IGCESDataLabelOption) arguments
                        : new _BELROVANDataLabelOption(arguments?.option(), strictMode);
                    // The resolved option must also carry scope "belrovan"; if it does not, the
                    // method falls through to null.
                    if (belrovanOption.scope == "belrovan")
                    {
                        return new _BelrovanBarCartesianClusterDataLabelDefinition(plotDefinition, belrovanOption);
                    }
                }
            }

            return null;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Only these two interface names resolve to this instance; any other name gives null.
            if (name == "pluginOption" || name == "dataLabelDefinitionBuilder")
            {
                return this;
            }

            return null;
        }
    }
}
