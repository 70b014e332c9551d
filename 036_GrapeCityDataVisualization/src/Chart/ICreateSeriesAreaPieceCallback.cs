using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public delegate TSeriesAreaPiece ICreateSeriesAreaPieceCallback<TSeriesArea, TLocation, TSeriesAreaPiece>(TSeriesArea owner, List<TLocation> upperPoints, List<TLocation> lowerPoints, IPoint crossPoint1, IPoint crossPoint2);
}
