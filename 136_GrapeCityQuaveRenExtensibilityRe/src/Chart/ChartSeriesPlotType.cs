/*
 * Lists how a chart series is plotted, stored in a single byte.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    public enum ChartSeriesPlotType : byte
    {
        Auto, Line, Point
    }
}
