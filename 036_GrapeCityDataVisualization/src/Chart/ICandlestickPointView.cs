using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICandlestickPointView : IStockPointView, IRectangleView, IBoundingRectangle
    {
        IPoint _getBottomLineEnd();
        IPoint _getBottomLineStart();
        IPoint _getTopLineEnd();
        IPoint _getTopLineStart();
    }
}
