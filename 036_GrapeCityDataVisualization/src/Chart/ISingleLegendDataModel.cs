/*
 * Legend data that is tied to a single legend definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISingleLegendDataModel : ILegendDataModel
    {
        ILegendDefinition _definition { get; }
    }
}
