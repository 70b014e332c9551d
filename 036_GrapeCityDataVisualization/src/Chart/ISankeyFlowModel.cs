/*
 * The point model of a Sankey flow, which exposes its value as a nullable double.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyFlowModel : IPointModel
    {
        double? value { get; }
    }
}
