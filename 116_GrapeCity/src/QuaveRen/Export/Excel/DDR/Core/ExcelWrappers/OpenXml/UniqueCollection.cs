using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
  /// <summary>
  /// Set-like collection whose items are given their position in order of insertion; equality of
  /// items decides uniqueness.
  /// </summary>
  internal class UniqueCollection<T> : IReadOnlyCollection<T>
  {
    private readonly Dictionary<T, T> _dictionary = new Dictionary<T, T>();

    /// <inheritdoc />
    public IEnumerator<T> GetEnumerator()
    {
      return _dictionary.Keys.GetEnumerator();
    }

    /// <inheritdoc cref="_dictionary.Count" />
    public int Count => _dictionary.Count;

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Unconditionally adds the given item to the collection.
    /// </summary>
    /// <param name="createItem">Item creator.</param>
    public T Add(System.Func<int, T> createItem)
    {
      // The creator receives the current count as the new index; an item equal to one already
      // stored makes Dictionary.Add throw.
      var item = createItem(_dictionary.Count);
      _dictionary.Add(item, item);
      return item;
    }

    /// <summary>
    /// Returns the given item if it is present in collection, otherwise the given item is added
    /// to the collection and returned.
    /// </summary>
    /// <param name="createItem">Item creator.</param>
    public T GetOrCreate(System.Func<int, T> createItem)
    {
      // The item is always created, even when an equal one exists; the stored instance wins and
      // the new one is discarded with its unused index.
      var item = createItem(_dictionary.Count);

      if (_dictionary.TryGetValue(item, out var value))
      {
        return value;
      }

      _dictionary.Add(item, item);
      return item;
    }
  }
}
