/*
 * Builds line annotation overlay definitions for bar, line, scatter and area cartesian plots, and
 * acts as a plugin whose name and type are one fixed string and whose priority is zero. Options
 * that already implement ILineOverlayOption pass straight through. A generic overlay option must
 * carry the matching type string, and is then rebuilt as a _LineOverlayOption with the same strict
 * mode. queryInterface returns this plugin for two names.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public class _LineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Shared readonly instance of the plugin.
        /// </summary>
        public static readonly _LineOverlayPlugin _defaultPlugin = new _LineOverlayPlugin();

        private string _name;

        private string _type;

        private double _priority;

        public _LineOverlayPlugin()
        {
            // Name and type share one string value.
            this.name = QKsC.RgYce8("1<94M/(9&)&QK1)?*F:9&M1Q+g");
            this.type = QKsC.RgYce8("1<94M/(9&)&QK1)?*F:9&M1Q+g");
            this.priority = 0d;
        }

        public IOverlayDefinition _buildOverlayDefinition(
          IPlotDefinition plotDefinition,
          IOption option,
          IConfigPluginOption pluginOption)
        {
            // Plots other than the four cartesian kinds produce null, so no line overlay
            // definition exists for them.
            if (!(plotDefinition is IBarCartesianPlotDefinition) &&
                !(plotDefinition is ILineCartesianPlotDefinition) &&
                !(plotDefinition is IScatterCartesianPlotDefinition) &&
                !(plotDefinition is IAreaCartesianPlotDefinition))
            {
                return null;
            }
            // A typed line option is used without checking its type string.
            if (option is ILineOverlayOption)
            {
                return new _LineAnnotationDefinition(plotDefinition, option as ILineOverlayOption);
            }

            if (!(option is IOverlayOption))
            {
                return null;
            }

            // Generic options are accepted only when their type equals the value from QKsC.RgYce8.
            if ((option as IOverlayOption).type != QKsC.RgYce8("153?=M:<-%"))
            {
                return null;
            }
            bool? strictMode;
            // Strict mode is left null for options that do not implement IOptionStrictMode.
            if (!(option is IOptionStrictMode))
            {
                strictMode = new bool?();
            }
            else
            {
                strictMode = (option as IOptionStrictMode)._strictMode;
            }
            // Raw option values are re-wrapped as a typed line option so the definition always
            // receives ILineOverlayOption.
            return new _LineAnnotationDefinition(plotDefinition,
            new _LineOverlayOption(option.option(), strictMode));
        }

        public string name
        {
            get
            {
                return this._name;
            }
            private set
            {
                this._name = value;
            }
        }

        public string type
        {
            get
            {
                return this._type;
            }
            private set
            {
                this._type = value;
            }
        }

        public double priority
        {
            get
            {
                return this._priority;
            }
            private set
            {
                this._priority = value;
            }
        }

        public IQueryInterface queryInterface(string name)
        {
            // Returns this plugin for either of two names, and null otherwise.
            if (name == QKsC.RgYce8("9:?=M=1.'*.8?7") || name == QKsC.RgYce8("3.<9;MC7=M'9>:,*"))
            {
                return this;
            }
            return null;
        }
    }
}
