/*
 * Stores a sequence either as one item or as a list, and enumerates both slots as a single stream.
 * Helpers fill the container from a collection and convert its items into another collection,
 * choosing the slot by the source's size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal abstract class SingleOrListContainer<T> : IEnumerable<T>, IEnumerable where T : class
  {
    private T singleItem;
    private IReadOnlyList<T> itemList;

    public virtual T SingleItem
    {
      get => this.singleItem;
      set => this.singleItem = value;
    }

    public virtual IReadOnlyList<T> ItemList
    {
      get => this.itemList;
      set => this.itemList = value;
    }

    /// <summary>
    /// A null SingleItem is skipped; when both slots are set, the single item comes first.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
      if (this.SingleItem != null)
        yield return this.SingleItem;
      if (this.ItemList != null)
      {
        foreach (T item in this.ItemList)
          yield return item;
      }
    }

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

    public void ConvertInto<TResult>(ICollection<TResult> target, Converter<T, TResult> converter)
    {
      // A null target is ignored and no items are converted.
      if (target == null)
        return;
      foreach (T item in this)
        target.Add(converter(item));
    }

    /// <summary>
    /// A null or empty source returns null and leaves the container untouched. A one-item source
    /// fills SingleItem and a larger one fills ItemList, while the other slot keeps whatever it
    /// held.
    /// </summary>
    public SingleOrListContainer<T> SetFrom<TSource>(ICollection<TSource> source, Converter<TSource, T> converter) where TSource : class
    {
      if (source == null || source.Count == 0)
        return null;
      if (source.Count == 1)
        this.SingleItem = converter(source.First<TSource>());
      else
        this.ItemList = SingleOrListContainer<T>.ConvertAll<T, TSource>(source, converter);
      return this;
    }

    public static List<TResult> ConvertAll<TResult, TSource>(IEnumerable<TSource> source, Converter<TSource, TResult> converter) 
      where TResult : class
      where TSource : class
    {
      // A null source gives null, not an empty list.
      return source == null ? null : source.Select<TSource, TResult>(item => converter(item)).ToList<TResult>();
    }
  }
}
