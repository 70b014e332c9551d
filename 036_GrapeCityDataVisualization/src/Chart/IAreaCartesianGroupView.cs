/*
 * Cartesian group view for area charts that exposes a base line.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAreaCartesianGroupView : ICartesianGroupView
    {
        IBaseLine _getBaseLine();
    }
}
