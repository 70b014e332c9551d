/*
 * Describes an item's action as a bookmark link, a hyperlink or a drillthrough target, with
 * ActionType naming which kind applies.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IAction
    {
        string BookmarkLink { get; }

        string HyperLink { get; }

        IDrillthrough Drillthrough { get; }

        ActionType ActionType { get; }
    }
}
