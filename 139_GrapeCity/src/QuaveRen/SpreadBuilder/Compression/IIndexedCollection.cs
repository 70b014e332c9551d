/*
 * Enumerable collection that adds a getter-only indexer and Count, with no members for changing
 * it.
 */
using System.Collections.Generic;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IIndexedCollection<T> : IEnumerable<T>
    {
        T this[int index]
        {
            get;
        }
        int Count
        {
            get;
        }
    }
}
