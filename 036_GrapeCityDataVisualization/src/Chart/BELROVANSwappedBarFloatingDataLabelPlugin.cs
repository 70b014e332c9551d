/*
 * Builds the data-label definition for floating labels on bar plots whose axes are swapped, in
 * Cartesian 2D or 3D axis mode. Each guard in _buildDataLabelDefinition returns null as soon as it
 * fails, and null means this builder produced nothing. The plugin option's arguments are reused
 * when they already implement the floating option interface. Otherwise they are wrapped in a new
 * option that also carries the arguments' strict mode when they provide one. A shared
 * defaultPlugin instance is exposed, and queryInterface hands back that same object.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class BELROVANSwappedBarFloatingDataLabelPlugin : IDataLabelDefinitionBuilder,IQueryInterface, IPlugin
    {
        private string _name;
        private string _type;
        private double _priority;

        /// <summary>
        /// Name and type start as empty literals and priority as 30; the setters are private, so
        /// these values stay fixed after construction.
        /// </summary>
        public BELROVANSwappedBarFloatingDataLabelPlugin()
        {
            name = "";
            priority = 30;
            type = "";
        }

        /// <summary>
        /// Both Cartesian2D and Cartesian3D count; any other axis mode makes the builder return
        /// null.
        /// </summary>
        private bool _isCartesianAxisMode( IPlotDefinition definition )
        {
            return definition._plotConfigOption.axisMode == AxisMode.Cartesian2D || definition._plotConfigOption.axisMode == AxisMode.Cartesian3D;
        }

        public static readonly BELROVANSwappedBarFloatingDataLabelPlugin defaultPlugin = new BELROVANSwappedBarFloatingDataLabelPlugin();

        public IDataLabelDefinition _buildDataLabelDefinition( IPlotDefinition plotDefinition, IPlotConfigTextOption option, IConfigPluginOption pluginOption )
        {
            // Guards run in this order: text scope, missing plugin option, plot type, swapped
            // axes, axis mode.
            if( option.scope != "" )
                return null;

            if( pluginOption == null )
                return null;

            if( plotDefinition._getType() != "" )
                return null;

            if( plotDefinition._plotConfigOption.swapAxes == false )
                return null;

            if( !_isCartesianAxisMode( plotDefinition ) )
                return null;

            var argument = pluginOption.arguments;
            // Strict mode is read only when the arguments implement IOptionStrictMode; otherwise
            // null is passed on.
            bool? strictMode = argument is IOptionStrictMode ? ( (IOptionStrictMode)argument )._strictMode : null;
            // Without arguments, the new option is built from a null raw option.
            var option2 = argument as IGCESSwappedBarFloatingDataLabelOption ?? ( new _BELROVANSwappedBarFloatingDataLabelOption( argument == null ? null : argument.option(), strictMode ) );
            // The resolved option's own scope is checked separately from the text option's scope
            // checked above.
            if( !(option2.scope == "") )
                return null;

            return new _BelrovanSwappedBarFloatingDataLabelDefinition( plotDefinition, option2 );
        }

        public string name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public string type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public double priority { get => _priority; private set => _priority = value; }

        /// <summary>
        /// A name other than the accepted one yields null; a match returns this same instance.
        /// </summary>
        public IQueryInterface queryInterface( string name )
        {
            if( name != "" && name != "" )
                return null;

            return this;
        }
    }
}
