/*
 * Dockable map sub item: position, docking outside the viewport, visibility, action and tooltip.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public interface IMapDockableSubItem : IMapSubItem
    {
        IAction Action { get; }
        bool Hidden { get; }
        bool DockOutsideViewport { get; }
        MapPosition Position { get; }
        string ToolTip { get; }
    }
}
