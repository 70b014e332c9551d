/*
 * Plugin with priority 1 that builds XY parallel coordinate system definitions. It accepts the
 * type "_xyParallelCoordinateSystem" or an empty type, passes the layout, type and alignments
 * straight to the definition, and returns null for any other type.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XyParallelCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder
    {
        public static readonly _XyParallelCoordinateSystemDefinitionPlugin _defaultPlugin = new _XyParallelCoordinateSystemDefinitionPlugin();

        public _XyParallelCoordinateSystemDefinitionPlugin()
        {
            this.name = "";
            this.type = "_XyParallelCoordinateSystem";
            this.priority = 1;
        }

        String _name;
        public String name { get => _name; private set => _name = value; }
        String _type;
        public String type { get => _type; private set => _type = value; }
        double _priority;

        public double priority { get => _priority; private set => _priority = value; }

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, GrapeCity.DataVisualization.Options.HAlign? hAlign, GrapeCity.DataVisualization.Options.VAlign? vAlign)
        {
            // An empty type is accepted too and is passed on unchanged, so the definition can
            // carry an empty type string.
            if (type == "" || type == "_xyParallelCoordinateSystem")
                return new _XyParallelCoordinateSystemDefinition(layoutDefinition, type, hAlign, vAlign);
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Answers to an empty name or "_XyParallelCoordinateSystemPlugin"; it returns null for
            // other names.
            if (name == "" || name == "_XyParallelCoordinateSystemPlugin")
                return this;
            return null;
        }
    }
}
