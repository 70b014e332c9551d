/*
 * Lists chart subtypes numbered from zero in declared order, so reordering changes their integer
 * values.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    public enum ChartSubtype
    {
        Stacked, PercentStacked, Plain, Smooth,
        Exploded,
        Line, SmoothLine,
        HighLowClose, OpenHighLowClose, Candlestick
    }
}
