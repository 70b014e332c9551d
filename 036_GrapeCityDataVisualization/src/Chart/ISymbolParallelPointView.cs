/*
 * Mirrors the symbol point contract for IParallelPointView points. It brings in the same five
 * legend hooks and the symbol, rectangle and location contracts, and adds drawing the symbol into
 * a supplied rectangle.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolParallelPointView : IParallelPointView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, ISymbolView, IRectangleView, ISymbolPoint, IXyLocation
    {
        void _renderSymbol(IRender render, IRectangle rect, IRenderContext context);
    }
}
