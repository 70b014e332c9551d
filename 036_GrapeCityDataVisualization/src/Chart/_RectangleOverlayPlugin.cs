/*
 * Provides a plugin that builds rectangle annotation definitions for bar, line, scatter and area
 * cartesian plots. It accepts either a typed rectangle overlay option, used as is, or a generic
 * overlay option whose type is "rectangle", which it wraps into a rectangle option along with any
 * strict-mode flag. Other plots or options give null. Its name, type and priority are set once in
 * the constructor, and queryInterface exposes it under two names.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;


namespace GrapeCity.DataVisualization.Chart
{
    public class _RectangleOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Shared instance, so callers can use the plugin without constructing their own.
        /// </summary>
        public static readonly _RectangleOverlayPlugin _defaultPlugin = new _RectangleOverlayPlugin();

        public _RectangleOverlayPlugin()
        {
            name = "";
            type = "";
            priority = 0;
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, IConfigPluginOption pluginOption)
        {
            if (plotDefinition is IBarCartesianPlotDefinition || plotDefinition is ILineCartesianPlotDefinition ||
                plotDefinition is IScatterCartesianPlotDefinition || plotDefinition is IAreaCartesianPlotDefinition)
            {
                // The typed check comes first, so an option matching it is passed through without
                // being rewrapped.
                if (option is IRectangleOverlayOption)
                {
                    var rectAnnotationOption = option as IRectangleOverlayOption;
                    return new _RectangleAnnotationDefinition(plotDefinition, rectAnnotationOption);
                }

                else if (option is IOverlayOption)
                {
                    var overlayOption = option as IOverlayOption;
                    if (overlayOption.type == "rectangle")
                    {
                        // Strict mode is carried over only when the option exposes it; otherwise
                        // it stays null.
                        bool? _strictMode = overlayOption is IOptionStrictMode ? ((IOptionStrictMode)overlayOption)._strictMode : null;
                        // The raw option data from option() is rewrapped so that the definition
                        // always receives a rectangle overlay option.
                        return new _RectangleAnnotationDefinition(plotDefinition, new _RectangleOverlayOption(option.option(), _strictMode));
                    }

                }
            }
            return null;
        }

        private string _name;
        public string name
        {
            get
            {
                return _name;
            }
            // Private setters keep the empty name, empty type and zero priority fixed after
            // construction.
            private set
            {
                _name = value;
            }
        }

        private string _type;
        public string type
        {
            get
            {
                return _type;
            }
            private set
            {
                _type = value;
            }
        }

        private double _priority;
        public double priority
        {
            get
            {
                return _priority;
            }
            private set
            {
                _priority = value;
            }
        }

        public IQueryInterface queryInterface(string name)
        {
            // Answers with itself for "overlayDefinitionBuilder" or "origin" and null for any
            // other name.
            return name == "overlayDefinitionBuilder" || name == "origin" ? this : null;
        }
    }

}
