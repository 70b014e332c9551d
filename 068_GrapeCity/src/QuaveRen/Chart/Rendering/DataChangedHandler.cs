/*
 * Handler signature carrying the sender and the ChartRendererBase involved.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal delegate void DataChangedHandler(object sender, ChartRendererBase renderer);
}
