/*
 * Defines the sunburst plot definition on top of the hierarchical one, and uses a sunburst plot
 * view builder when none is passed in. It reports a polar coordinate system, and its type string
 * joins the settings id, the sunburst coordinate system name and the shape type.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;


namespace GrapeCity.DataVisualization.Chart
{
    public class _SunburstPlotDefinition<TLayoutDefinition>: _HierarchicalPlotDefinition<TLayoutDefinition>, ISunburstPlotDefinition where TLayoutDefinition:ILayoutDefinition
    {
        public _SunburstPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotViewBuilder plotViewBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _SunburstPlotViewBuilder())
        {
        }

        public override string _getType()
        {
            return Settings._Id + Components.CoordinateSystem.CoordinateSystems._Sunburst + _shapeType;
        }

        public override string _getCoordinateSystemType()
        {
            return Components.CoordinateSystem.CoordinateSystems._Polar;
        }
    }
}
