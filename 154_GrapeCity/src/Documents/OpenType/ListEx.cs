using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>A list of items that is also a read-only list of the interface they implement.</summary>
    internal class ListEx<TItem, TInterface> : List<TItem>, IReadOnlyList<TInterface> where TItem : TInterface
    {
        TInterface IReadOnlyList<TInterface>.this[int index] => this[index];

        IEnumerator<TInterface> IEnumerable<TInterface>.GetEnumerator()
        {
            foreach (var item in this)
                yield return item;
        }
    }
}
