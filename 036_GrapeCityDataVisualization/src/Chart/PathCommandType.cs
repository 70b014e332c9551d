/*
 * Six path command kinds with aliases: ClosePath and close equal Close, arc and arcTo equal Arc,
 * bezierCurveTo and curveTo equal CurveTo, and lineTo equals LineTo.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public enum PathCommandType
    {
        MoveTo, LineTo, CurveTo, QuadraticCurveTo, Arc, Close,
        ClosePath = Close,
        arc = Arc,
        arcTo = Arc,
        bezierCurveTo = CurveTo,
        close = Close,
        curveTo = CurveTo,
        lineTo = LineTo
    }
}
