/*
 * Generic read-only sequence that adds Count and an indexer by position to IEnumerable<T>.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using System.Collections.Generic;

    public interface IItemCollection<T> : IEnumerable<T>
    {
        int Count { get; }

        T this[int index] { get; }
    }
}
