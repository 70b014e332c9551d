/*
 * Plugin that turns a chart option into a bar-line overlay definition for bar cartesian plots.
 * _buildOverlayDefinition accepts either an already typed bar-line option or a generic overlay
 * option whose type is barLine, wrapping the latter in _BarLineOverlayOption with its raw option
 * and strict-mode flag; any other plot or option yields null. queryInterface exposes the plugin as
 * itself under two names.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _BarLineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        /// <summary>
        /// Shared instance for callers that need a default bar-line overlay plugin.
        /// </summary>
        public static readonly _BarLineOverlayPlugin _defaultPlugin = new _BarLineOverlayPlugin();

        /// <summary>
        /// Fixes the plugin's name, type and priority; the private setters keep them unchanged
        /// afterwards.
        /// </summary>
        public _BarLineOverlayPlugin()
        {
            this.name = "";
            this.type = "";
            this.priority = 0;
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            if (plotDefinition is IBarCartesianPlotDefinition)
            {
                if (option is GrapeCity.DataVisualization.Options.IBarLineOverlayOption)
                {
                    var barLineOverlayOption = option as GrapeCity.DataVisualization.Options.IBarLineOverlayOption;
                    return new _BarLineOverlayDefinition(plotDefinition, barLineOverlayOption);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption)
                {
                    var overlayOption = option as GrapeCity.DataVisualization.Options.IOverlayOption;
                    if (overlayOption.type == _OptionType.barLine)
                    {
                        // Strict mode is carried over only when the option implements
                        // IOptionStrictMode; otherwise the wrapper receives null.
                        var strictMode = overlayOption is IOptionStrictMode ? ((IOptionStrictMode)overlayOption)._strictMode : (bool?)null;
                        return new _BarLineOverlayDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._BarLineOverlayOption(option.option(), strictMode));
                    }
                }
            }
            // Reached for non-bar plots, unrelated option types, or overlay options with a
            // different type.
            return null;
        }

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
            // Returns this plugin for the generic "overlay" query or the bar-line overlay plugin
            // name, and null for any other name.
            if (name == "overlay" || name == PluginNames.barLineOverlay)
                return this;
            return null;
        }
    }
}
