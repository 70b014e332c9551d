/*
 * Builds image annotation overlay definitions for bar, line, scatter and area cartesian plots, and
 * acts as a plugin with a fixed name, type and zero priority. An option that already implements
 * IImageOverlayOption is used directly. A generic overlay option is accepted only if its type
 * string matches, and is then wrapped in a _ImageOverlayOption that keeps its strict mode.
 * queryInterface hands back this plugin for two names and null for all others.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    public class _ImageOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Shared readonly instance of the plugin.
        /// </summary>
        public static readonly _ImageOverlayPlugin _defaultPlugin = new _ImageOverlayPlugin();

        private string _name;

        private string _type;

        private double _priority;

        public _ImageOverlayPlugin()
        {
            // Name and type hold the same string value.
            this.name = QKsC.RgYce8("M>?9<E!M5@3.&-KA8)?M1Q+g");
            this.type = QKsC.RgYce8("M>?9<E!M5@3.&-KA8)?M1Q+g");
            this.priority = 0d;
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, IConfigPluginOption pluginOption)
        {
            // Plots outside the four cartesian kinds yield null, so no image overlay is built for
            // them.
            if (!(plotDefinition is IBarCartesianPlotDefinition) &&
                !(plotDefinition is ILineCartesianPlotDefinition) &&
                !(plotDefinition is IScatterCartesianPlotDefinition) &&
                !(plotDefinition is IAreaCartesianPlotDefinition))
            {
                return null;
            }
            // A typed image option skips the type-string comparison below.
            if (option is IImageOverlayOption)
            {
                return new _ImageAnnotationDefinition(plotDefinition, option as IImageOverlayOption);
            }
            if (!(option is IOverlayOption))
            {
                return null;
            }
            // Generic options whose type differs from the value from QKsC.RgYce8 are rejected with
            // null.
            if ((option as IOverlayOption).type != QKsC.RgYce8("M>?9<E!2.&1&:7,'"))
            {
                return null;
            }
            bool? strictMode;
            // Strict mode stays null unless the option implements IOptionStrictMode.
            if (!(option is IOptionStrictMode))
            {
                strictMode = new bool?();
            }
            else
            {
                strictMode = (option as IOptionStrictMode)._strictMode;
            }
            // Wraps the raw values from option.option() in a typed image option before building
            // the definition.
            return new _ImageAnnotationDefinition(plotDefinition,
            new _ImageOverlayOption(option.option(), strictMode));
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
            // Either of the two names returns this plugin; anything else returns null.
            if (name == QKsC.RgYce8("MC7=M'9>:,*") || name == QKsC.RgYce8(";,<9.MC7=M'9>:,*"))
            {
                return this;
            }
            return null;
        }
    }
}
