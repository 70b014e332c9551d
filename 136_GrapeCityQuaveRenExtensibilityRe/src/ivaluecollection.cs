/*
 * Read-only list of untyped values with a count and an indexer; IReportItem.OnValueChange receives
 * it.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IValueCollection
    {
        int Count { get; }
        object this[int index] { get; }
    }
}
