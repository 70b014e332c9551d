/*
 * Exposes a factory that gives each caller a new ChartImageRenderer as an IImageRenderer.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    public static class ChartRenderingServices
    {
        public static IImageRenderer CreateImageRenderer() => new ChartImageRenderer();
    }
}
