using System;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>A series that draws markers (line, area, radar, scatter, bubble series).</summary>
    internal interface IMarkerSeries
    {
        Marker Marker { get; }

        Marker GetPaintingMarker(ChartPaintingContext context, IDrawingContext drawingContext, Chart owner, int index);
    }

    /// <summary>A series drawn as a line through its points (line, area, scatter, bubble series).</summary>
    internal interface ILineSeries : IMarkerSeries
    {
        bool Smooth { get; set; }

        /// <summary>The x position of category i when the categories are numbers; null otherwise.</summary>
        Func<int, double> CatValueFn { get; }

        ShapeProperties GetPaintingDataPointSpPr(ChartPaintingContext context, Chart owner, int index);

        LineSeriesShape CreateSeriesShape(ShapeProperties spPr, AutoShapeType shapeType, int chartIndex, int seriesIndex);

        void OnPaintEndPoint(FreeFormBuilder builder, double baseY);
    }
}
