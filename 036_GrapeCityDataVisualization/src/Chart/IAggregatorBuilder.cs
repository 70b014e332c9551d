/*
 * Builder, reachable through IQueryInterface, that creates an IAggregator with no arguments.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAggregatorBuilder: IQueryInterface
    {
        IAggregator _buildAggregator();
    }
}
