/*
 * Lists the kinds of action a report item can carry, with None as zero.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum ActionType
    {
        None,
        HyperLink,
        DrillThrough,
        BookmarkLink
    }
}
