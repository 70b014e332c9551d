/*
 * Kinds of collection change: add, remove, replace, reset.
 */
namespace GrapeCity.Viewer.Common
{
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Reset
    }
}
