/*
 * A read-only list with a count and an indexer over any element type.
 */
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataEngine.Collections
{
    public interface IReadOnlyList<T> : IEnumerable<T>
    {
        int Count { get; }
        T this[int index] { get; }
    }
}
