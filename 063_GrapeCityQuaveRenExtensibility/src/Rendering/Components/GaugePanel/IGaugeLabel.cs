/*
 * Gauge panel item that carries constant text alongside the Name it inherits.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    public interface IGaugeLabel : IGaugePanelItem
    {
        /// <summary>
        /// Const Text.
        /// </summary>
        string Text { get; }
    }
}
