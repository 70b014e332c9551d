/*
 * Names a symbol type and builds ISymbol instances for a rectangle and style; the angle and layout
 * arguments are null when the caller leaves them out.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolDefinition
    {
        string type { get; }

        ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null);
    }
}
