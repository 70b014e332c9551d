
/*
 * Marks stock plot definitions, which build on the Cartesian plot definition, as using the
 * Cartesian coordinate system.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract partial class
        _BaseStockPlotDefinition<TLayoutDefinition>
        : _BaseCartesianPlotDefinition<TLayoutDefinition>
        where TLayoutDefinition : ILayoutDefinition
    {
        public override string _getCoordinateSystemType()
        {
            return MapConstructors.coordinateSystemType.cartesian;
        }
    }
}
