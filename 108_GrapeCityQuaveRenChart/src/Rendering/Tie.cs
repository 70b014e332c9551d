/*
 * Declares a settable float Scale, and a resolver that returns the minimum and maximum of a series
 * range through out parameters.
 */
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface IScalable
    {
        float Scale { get; set; }
    }

    internal interface IRangeResolver
    {
        void ResolveRange(ISeriesRange series, out double min, out double max);
    }
}
