/*
 * Builds a point-space policy for two kinds of view: tree-map hierarchical views, and bar
 * cartesian views that report themselves as pie. Any other view gets null. Before the policy is
 * built, _getOption normalizes the plugin's arguments. Arguments that already have the expected
 * interface are passed through; other arguments are wrapped together with any strict-mode flag;
 * missing arguments give null. A shared static instance is exposed, and queryInterface answers for
 * both the plugin and the builder interface.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class BELROVANPointSpacePolicyPlugin : IPointSpacePolicyBuilder, IPlugin
    {
        public BELROVANPointSpacePolicyPlugin()
        {
            this.name = "BELROVANPointSpacePolicyPlugin";
            this.type = PlotSeriesClassNames.PointSpacePolicyBuilder;
            this.priority = 0;
        }

        #region IPointSpacePolicyPlugin

        /// <summary>
        /// Shared instance whose name, type and priority are fixed by the constructor.
        /// </summary>
        public static readonly BELROVANPointSpacePolicyPlugin _defaultPlugin = new BELROVANPointSpacePolicyPlugin();

        public IPointSpacePolicy _buildPointSpacePolicy(IPlotView plotView, IConfigPluginOption option)
        {
            // Hierarchical views are checked first, so a hierarchical view that is not a tree map
            // falls through to null without reaching the bar check.
            if (plotView is IHierarchicalPlotView)
            {
                if (plotView as IHierarchicalPlotView is ITreeMapPlotView)
                {
                    return new _BELROVANPointSpacePolicy(_getOption(option));
                }
            }
            else
            {
                if (plotView is IBarCartesianPlotView)
                {
                    if ((plotView as IBarCartesianPlotView)._isPie())
                    {
                        return new _BELROVANPointSpacePolicy(_getOption(option));
                    }
                }
            }

            // Null means this builder offers no policy for the given view.
            return null;
        }

        #endregion IPointSpacePolicyPlugin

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

        public IQueryInterface queryInterface(string name)
        {
            // Any other interface name yields null.
            if (name == QueryInterface.Plugin || name == QueryInterface.IPointSpacePolicyBuilder)
            {
                return this;
            }

            else
            {
                return null;
            }
        }

        #endregion Plugin

        private IPointSpacePolicyPluginArgumentsOption _getOption(IConfigPluginOption configOption)
        {
            if (configOption != null)
            {
                if (configOption.arguments != null)
                {
                    var option = configOption.arguments;

                    if (option is IPointSpacePolicyPluginArgumentsOption)
                    {
                        return option as IPointSpacePolicyPluginArgumentsOption;
                    }

                    else
                    {
                        // Strict mode is carried over only when the arguments implement
                        // IOptionStrictMode; otherwise it stays null.
                        bool? strictMode = option is IOptionStrictMode ? (option as IOptionStrictMode)._strictMode : null;

                        return new _PointSpacePolicyPluginArgumentsOption(option.option(), strictMode);
                    }
                }
            }

            // Reached when either the config option or its arguments are null.
            return null;
        }
    }
}
