/*
 * Creates an IStringFormatting instance that is used to format values.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IStringFormatBuilder : IQueryInterface
    {
        IStringFormatting build();
    }
}
