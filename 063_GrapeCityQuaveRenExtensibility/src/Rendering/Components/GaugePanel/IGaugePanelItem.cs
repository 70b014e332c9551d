/*
 * Common base of gauge panel items, giving each one a name.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    public interface IGaugePanelItem
    {
        string Name { get; }
    }
}
