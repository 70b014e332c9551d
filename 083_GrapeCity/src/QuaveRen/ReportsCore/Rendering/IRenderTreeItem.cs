/*
 * A render tree node wrapping any item object.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
    internal interface IRenderTreeItem
    {
        object Item { get; }
    }
}
