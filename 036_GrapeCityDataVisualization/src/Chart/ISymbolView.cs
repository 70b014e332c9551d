/*
 * A rectangle view that reports its default shape name, its symbol definition and an ISymbol.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolView : IRectangleView
    {
        string _getDefaultShape();

        ISymbolDefinition _symbolDefinition();

        ISymbol _symbol();
    }
}
