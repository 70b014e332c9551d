/*
 * Combines a cartesian point view with five legend property contracts and with the rectangle,
 * symbol and xy-location contracts. It adds a symbol name, drawing the symbol into a supplied
 * rectangle, a coordinate value that can be set and read back, and a reversed flag.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolCartesianPointView : ICartesianPointView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, IRectangleView, ISymbolView, ISymbolPoint, IXyLocation
    {
        string _getSymbolName();

        void _renderSymbol(IRender render, IRectangle rect, IRenderContext context);

        void _setCoordinateValue(IPoint value);

        IPoint _getCoordinateValue();
        bool _reversed();
    }
}
