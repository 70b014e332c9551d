/*
 * Queryable builder of an axis view from a coordinate system view and an axis definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisViewBuilder : IQueryInterface
    {
        IAxisView buildAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition);
    }
}
