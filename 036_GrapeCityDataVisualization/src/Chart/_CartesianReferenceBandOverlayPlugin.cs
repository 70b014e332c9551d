/*
 * Plugin that turns an overlay option into a reference band definition, only for bar, line,
 * scatter and area Cartesian plot definitions. A typed reference band option is used as it is. A
 * generic overlay option with an empty type is parsed again as a reference band option, keeping
 * its strict mode flag. In both paths a definition is returned only when start and end are both
 * set; otherwise the result is null. The shared _defaultPlugin instance has an empty name and type
 * and zero priority.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianReferenceBandOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        public static readonly _CartesianReferenceBandOverlayPlugin _defaultPlugin = new _CartesianReferenceBandOverlayPlugin();

        public _CartesianReferenceBandOverlayPlugin()
        {
            name = "";
            priority = 0;
            type = "";
        }

        public IOverlayDefinition _buildOverlayDefinition(
            IPlotDefinition plotDefinition, 
            Options.IOption option, 
            IConfigPluginOption pluginOption
        )
        {
            // Any plot definition outside these four kinds gets null, whatever the option is.
            if ((
                    plotDefinition is IBarCartesianPlotDefinition || 
                     plotDefinition is ILineCartesianPlotDefinition ||
                     plotDefinition is IScatterCartesianPlotDefinition || 
                     plotDefinition is IAreaCartesianPlotDefinition)
            )
            {
                if ((option is IReferenceBandOverlayOption))
                {
                    var overlay = option as IReferenceBandOverlayOption;
                    if ((overlay.start != null) && (overlay.end != null))
                    {
                        return new _ReferenceBandDefinition(plotDefinition, overlay);
                    }
                }
                else if (option is IOverlayOption)
                {
                    var overlay = option as IOverlayOption;
                    // Only an empty type is read as a reference band; any other type yields null.
                    if ((overlay.type == ""))
                    {
                        // Strict mode is carried over only when the option implements
                        // IOptionStrictMode; otherwise null is passed.
                        var strictMode =
                            (!(overlay is IOptionStrictMode) ?
                                (bool?)null 
                                : ((IOptionStrictMode)overlay)._strictMode);
                        // The raw data from option() is wrapped as a reference band option so that
                        // start and end can be read from it.
                        var newOverlayOption = new _ReferenceBandOverlayOption(option.option(), strictMode);
                        var start = newOverlayOption.start;
                        if ((start != null))
                        {
                            var end = newOverlayOption.end;
                            if ((end != null))
                            {
                                return new _ReferenceBandDefinition(plotDefinition, newOverlayOption);
                            }
                        }
                    }
                }
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        /// <summary>
        /// Returns itself only for the two capability names checked here; any other name gets null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if ((("_supportCartesianStyle" != name) && ("_truncateOverlayItems" != name)))
            {
                return null;
            }

            return this;
        }
    }
}
