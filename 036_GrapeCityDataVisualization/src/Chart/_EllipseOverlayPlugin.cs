/*
 * Builds ellipse annotation overlay definitions for bar, line, scatter and area cartesian plots,
 * and registers itself as a plugin with a fixed name, type and zero priority.
 * _buildOverlayDefinition accepts either an option that already implements IEllipseOverlayOption
 * or a generic overlay option whose type string matches. A generic option is wrapped in a new
 * _EllipseOverlayOption that carries its strict mode. queryInterface lets callers ask for this
 * plugin under either of two interface names.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public class _EllipseOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Shared instance, created once for the class and never replaced because the field is
        /// readonly.
        /// </summary>
        public static readonly _EllipseOverlayPlugin _defaultPlugin = new _EllipseOverlayPlugin();

        private string _name;

        private string _type;

        private double _priority;

        public _EllipseOverlayPlugin()
        {
            // Name and type are set to the same string, so both properties report one identifier.
            this.name = QKsC.RgYce8("&@9:<C1>d\"\"&\"*MC$4@1Q+g");
            this.type = QKsC.RgYce8("&@9:<C1>d\"\"&\"*MC$4@1Q+g");
            this.priority = 0d;
        }

        public IOverlayDefinition _buildOverlayDefinition(
          IPlotDefinition plotDefinition,
          IOption option,
          IConfigPluginOption pluginOption)
        {
            // Any plot that is not one of these four cartesian kinds gets null, and no overlay
            // definition is built for it.
            if (!(plotDefinition is IBarCartesianPlotDefinition) &&
                !(plotDefinition is ILineCartesianPlotDefinition) &&
                !(plotDefinition is IScatterCartesianPlotDefinition) &&
                !(plotDefinition is IAreaCartesianPlotDefinition))
            {
                return null;
            }
            // A typed ellipse option is used as is and needs no type-string check.
            if (option is IEllipseOverlayOption)
            {
                return new _EllipseAnnotationDefinition(plotDefinition, option as IEllipseOverlayOption);
            }
            if (!(option is IOverlayOption))
            {
                return null;
            }

            // A generic overlay option is accepted only when its type equals the value from
            // QKsC.RgYce8; any other type returns null.
            if ((option as IOverlayOption).type != QKsC.RgYce8("&@9:<C1>3\"4#:aC1=@;M9;=@1I7$M2*"))
            {
                return null;
            }
            bool? strictMode;
            // Options without strict-mode support get a null strict mode instead of true or false.
            if (!(option is IOptionStrictMode))
            {
                strictMode = new bool?();
            }
            else
            {
                strictMode = (option as IOptionStrictMode)._strictMode;
            }
            // The typed option is rebuilt from the raw values of option.option(), together with
            // the strict mode found above.
            return new _EllipseAnnotationDefinition(plotDefinition,
            new _EllipseOverlayOption(option.option(), strictMode));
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
            // Returns this plugin for either accepted name; any other name, including null,
            // returns null.
            if (name == QKsC.RgYce8("&$:<M.M(;9=*") || name == QKsC.RgYce8("&9<:*2M<;<C;"))
            {
                return this;
            }
            return null;
        }
    }
}
