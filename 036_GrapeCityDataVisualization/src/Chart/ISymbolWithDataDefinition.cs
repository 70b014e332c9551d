/*
 * A symbol definition bound to a data value, exposing that value and the inner definition it is
 * paired with.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolWithDataDefinition : ISymbolDefinition
    {
        DataValueType value { get; }
        ISymbolDefinition symbolDefinition { get; }
    }
}
