/*
 * Read-only page list with a count and an indexer that returns an IPage by position.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IFixedPagesCollection
    {
        IPage this[int pageIndex] { get; }

        int Count { get; }
    }

}
