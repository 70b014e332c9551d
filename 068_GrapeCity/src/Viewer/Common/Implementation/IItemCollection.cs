/*
 * Read-only indexed collection exposing only a count and an indexer.
 */
namespace GrapeCity.Viewer.Common.Implementation
{
    public interface IItemCollection<T>
    {
        int Count { get; }
        T this[int index] { get; }
    }
}
