/*
 * Plugin that builds error-bar overlay definitions for bar, line, scatter and area cartesian
 * plots. It accepts a typed error-bar option directly, or a generic overlay option whose type is
 * errorBar, which it wraps in _ErrorBarOption with the raw option and strict-mode flag. Other plot
 * or option kinds give null, and queryInterface returns the plugin only for the overlay and
 * error-bar plugin names.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;


    /// <summary>
    ///  以类型为 errorBar 的覆盖图层
    /// </summary>
     public class _ErrorBarOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        #region  默认的唯一覆盖图层
        public static readonly _ErrorBarOverlayPlugin _defaultPlugin = new _ErrorBarOverlayPlugin();
        #endregion

        /// <summary>
        /// Sets the fixed name, type and priority; their private setters prevent later changes.
        /// </summary>
        public _ErrorBarOverlayPlugin()
        {
            this.name        = "";
            this.type        = "";
            this.priority    = 0;
        }



        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            // Only these four plot definition kinds get error bars; any other plot returns null
            // without looking at the option.
            if ((plotDefinition is IBarCartesianPlotDefinition) ||
                (plotDefinition is ILineCartesianPlotDefinition) ||
                (plotDefinition is IScatterCartesianPlotDefinition) ||
                (plotDefinition is IAreaCartesianPlotDefinition)
                )
            {
                // A typed error-bar option is used as it is; a generic overlay option must carry
                // type errorBar before it is wrapped.
                if (option is GrapeCity.DataVisualization.Options.IErrorBarOption)
                {
                    var plotOption = option as GrapeCity.DataVisualization.Options.IErrorBarOption;
                    return new _ErrorBarOverlayDefinition(plotDefinition, plotOption);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption)
                {
                    var overlayOption = option as GrapeCity.DataVisualization.Options.IOverlayOption;
                    if (overlayOption.type == _OptionType.errorBar)
                    {
                        // Strict mode is copied only from options implementing IOptionStrictMode;
                        // otherwise null is passed to the wrapper.
                        var strictMode = overlayOption is IOptionStrictMode ? ((IOptionStrictMode)overlayOption)._strictMode : (bool?)null;
                        return new _ErrorBarOverlayDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._ErrorBarOption(option.option(), strictMode));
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
            // Answers both the generic "overlay" query and the error-bar overlay plugin name with
            // this instance; any other name gives null.
            if (name == "overlay" || name == PluginNames.errorBarOverlay)
                return this;
            return null;
        }
    }

}
