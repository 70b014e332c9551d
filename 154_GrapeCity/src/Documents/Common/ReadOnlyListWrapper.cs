using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// A read-only view of the items of a list that are of type T, in the list's order. It reads
    /// the list on each access, so it follows later changes; a null list gives an empty view.
    /// </summary>
    internal class ReadOnlyListWrapper<TSource, T> : IReadOnlyList<T> where T : TSource
    {
        private readonly IList<TSource> source;

        public ReadOnlyListWrapper(IList<TSource> source)
        {
            this.source = source;
        }

        private IEnumerable<T> Items => source == null ? Enumerable.Empty<T>() : source.OfType<T>();

        public int Count => Items.Count();

        public T this[int index] => Items.ElementAt(index);

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
