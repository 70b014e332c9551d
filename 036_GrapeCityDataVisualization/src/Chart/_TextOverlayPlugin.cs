/*
 * Plugin that turns text overlay options into text annotation overlay definitions for bar, line,
 * scatter, area and text cartesian plots. It accepts three option forms and normalizes each into a
 * text group overlay option. A group option is used as is. A single text option is wrapped and its
 * values copied across. A generic overlay option of the text annotation type is wrapped from its
 * raw option data. Any other plot or option returns null so other builders can handle it.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        /// <summary>
        /// Shared instance; the plugin keeps no per-call state, so one object serves every build.
        /// </summary>
        public static readonly _TextOverlayPlugin _defaultPlugin = new _TextOverlayPlugin();

        private string _name;
        private string _type;
        private double _priority;

        /// <summary>
        /// Name, type and priority are fixed here and have private setters, so they cannot change
        /// after construction.
        /// </summary>
        public _TextOverlayPlugin()
        {
            name = OverlayDefinitionBuilderType._textOverlayDefinitionBuilder;
            type = OverlayType.text;
            priority = 0;
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, IConfigPluginOption pluginOption)
        {
            if (plotDefinition is IBarCartesianPlotDefinition ||
                plotDefinition is ILineCartesianPlotDefinition ||
                plotDefinition is IScatterCartesianPlotDefinition ||
                plotDefinition is IAreaCartesianPlotDefinition ||
                plotDefinition is ITextCartesianPlotDefinition)
            {
                // Checked before ITextOverlayOption so an option that is already a group option is
                // not re-wrapped.
                if (option is ITextGroupOverlayOption)
                {
                    var option2 = option as ITextGroupOverlayOption;
                    return new _TextAnnotationOverlayDefinition(plotDefinition, option2);
                }

                if (option is ITextOverlayOption)
                {
                    var option3 = option as ITextOverlayOption;

                    // Strict mode is passed on only when the option implements IOptionStrictMode;
                    // otherwise null is passed.
                    var strictMode = (option as IOptionStrictMode) != null ? ((IOptionStrictMode)option)._strictMode : null;

                    var normalizedOption = new _TextGroupOverlayOption(option3.option(), strictMode);
                    // Copies the single text option's values onto the new group option built from
                    // its raw option data.
                    normalizedOption._copy(option3);
                    return new _TextAnnotationOverlayDefinition(plotDefinition, normalizedOption);
                }

                if (option is IOverlayOption)
                {
                    var option4 = option as IOverlayOption;
                    // A generic overlay option is accepted only when its type is the text
                    // annotation type; unlike the single text option path, no _copy follows.
                    if (option4.type == OverlayType.textAnnotation)
                    {
                        var strictMode = (option as IOptionStrictMode) != null ? ((IOptionStrictMode)option)._strictMode : null;
                        var normalizedOption = new _TextGroupOverlayOption(option.option(), strictMode);
                        return new _TextAnnotationOverlayDefinition(plotDefinition, normalizedOption);
                    }
                }
            }

            return null;
        }

        public string name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value;
            }
        }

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

        /// <summary>
        /// Answers both the plugin and the overlay-definition-builder interface names with itself;
        /// any other name gets null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name != QueryInterface._plugin)
            {
                if (name != QueryInterface._overlayDefinitionBuilder)
                {
                    return null;
                }
            }

            return this;
        }
    }
}
