/*
 * Plugin that builds axis definitions for parallel plots, registered under the name
 * "_line-parallel" with medium priority. _buildAxisDefinition picks the axis orientation from the
 * plot's coordinate system type. queryInterface lets callers obtain the builder through either of
 * two interface names.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 平行坐标系下普通坐标轴默认构造器
    /// </summary>
    public class _LineParallelAxisDefinitionBuilder : IAxisDefinitionBuilder, IQueryInterface, IPlugin
    {
        private string _name;
        private string _type;
        /// <summary>
        /// Name, type and priority are set once in the constructor, and their setters are private.
        /// </summary>
        private double _priority;

        public _LineParallelAxisDefinitionBuilder()
        {
            this.name = "_line-parallel";
            this.priority = DefPriority.medium;
            this.type = _ViewUtility.CoordinateSystemType_Line_Parallel;
        }

        public IAxisDefinition _buildAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IAxisOption axisOption, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            if (!(plotDefinition is IParallelPlotDefinition)) return null;

            // Line_Parallel coordinate systems get vertical axes and ParallelAxis ones get
            // horizontal axes; any other type, or a non-parallel plot, gets null.
            if (plotDefinition._getCoordinateSystemType() == _ViewUtility.CoordinateSystemType_Line_Parallel)
            {
                return new _LineParallelAxisDefinition(coordinateSystemDefinition, axisOption, Orientation.vertical, null);
            }

            if (plotDefinition._getCoordinateSystemType() == _ViewUtility.CoordinateSystemType_ParallelAxis)
            {
                return new _LineParallelAxisDefinition(coordinateSystemDefinition, axisOption, Orientation.horizontal, null);
            }

            return null;
        }

        /// <summary>
        /// Shared instance for callers that need no separate builder.
        /// </summary>
        public static readonly _LineParallelAxisDefinitionBuilder _defaultBuilder = new _LineParallelAxisDefinitionBuilder();

        public string name
        {
            get { return this._name; }
            private set { this._name = value; }
        }

        public string type
        {
            get { return this._type; }
            private set { this._type = value; }
        }

        public double priority
        {
            get { return this._priority; }
            private set { this._priority = value; }
        }

        public IQueryInterface queryInterface(string name)
        {
            // Both names return this builder; any other name returns null.
            if (name == "_axisDefinitionBuilder" || name == "_cartesianAxisDefinitionBuilder")
            {
                return this;
            }

            return null;
        }
    }
}
