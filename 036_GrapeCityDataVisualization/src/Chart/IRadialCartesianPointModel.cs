/*
 * Adds a nullable radial offset to a cartesian point model.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialCartesianPointModel : ICartesianPointModel
    {
        double? radialOffset { get; set; }
    }
}
