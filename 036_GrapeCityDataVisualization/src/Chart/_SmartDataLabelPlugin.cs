/*
 * Builds data-label definitions as a plugin named "smart-label" of type "data-label" with priority
 * 1. _buildDataLabelDefinition returns a _SmartDataLabelDefinition only when the text option is
 * point-scoped, the plot's axis mode is angular or radial, and the position is outside; every
 * other combination returns null. queryInterface returns this same instance for either of two
 * builder interface names.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System;
    using Math = GrapeCity.DataVisualization.TypeScript.Math;

    public class _SmartDataLabelPlugin : IDataLabelDefinitionBuilder, IQueryInterface, IPlugin
    {
        #pragma warning disable CS0414
        public static readonly _SmartDataLabelPlugin _defaultPlugin = new _SmartDataLabelPlugin();
        #pragma warning restore CS0414

        //construstor
        public _SmartDataLabelPlugin()
        {
            name = "smart-label";
            type = "data-label";
            priority = 1;
        }

        private bool _isRadialAxisMode(IPlotDefinition p)
        {
            // Angular and radial modes are treated alike here; any other axis mode makes the
            // method return false.
            return p._plotConfigOption.axisMode == Options.AxisMode.angular ||
                p._plotConfigOption.axisMode == Options.AxisMode.radial;
        }

        public IDataLabelDefinition _buildDataLabelDefinition(IPlotDefinition plotDefinition, Options.IPlotConfigTextOption option, Options.IConfigPluginOption pluginOption)
        {
            // Example: scope "point" with radial mode and outside position yields a smart
            // definition, while the same option under any other axis mode yields null.
            if (option.scope == "point")
            {
                if (_isRadialAxisMode(plotDefinition))
                {
                    var position = option.position;
                    if (position == Options.TextPosition.outside)
                    {
                        return new _SmartDataLabelDefinition(plotDefinition, option);
                    }
                }
            }
            return null;
        }
        string _name;
        public string name
        {
            get { return _name; }
            private set { _name = value; }
        }
        string _type;
        public string type
        {
            get { return _type; }
            private set { _type = value; }
        }
        double _priority;
        public double priority
        {
            get { return _priority; }
            private set { _priority = value; }
        }
        public IQueryInterface queryInterface(string name)
        {
            // Any other name, including null, returns null.
            if (name == "data-label-builder" ||
                name == "data-label-multi-definition-builder")
                return this;
            return null;
        }
    }
}
