/*
 * Queryable factory whose single method returns an ISymbolDefinition.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolDefinitionBuilder : IQueryInterface
    {
        ISymbolDefinition buildSymbolDefinition();
    }
}
