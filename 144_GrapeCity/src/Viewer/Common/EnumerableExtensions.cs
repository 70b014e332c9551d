/*
 * Adds LINQ-style helpers: eager iteration with a callback, pairwise combination of two sequences,
 * and depth-first flattening of a tree.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
  public static class EnumerableExtensions
  {
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
      if (action == null)
        throw new ArgumentNullException("action");
      foreach (T element in source)
      {
        action(element);
      }
    }

    public static IEnumerable<TResult> ZipEx<TSource1, TSource2, TResult>(
        this IEnumerable<TSource1> source1,
        IEnumerable<TSource2> source2,
        Func<TSource1, TSource2, TResult> selector)
    {
      IEnumerator<TSource1> enum1 = source1.GetEnumerator();
      IEnumerator<TSource2> enum2 = source2.GetEnumerator();
      // Stops as soon as either sequence runs out: with lengths 3 and 5, three results come out.
      while (enum1.MoveNext() && enum2.MoveNext())
      {
        yield return selector(enum1.Current, enum2.Current);
      }
    }

    public static IEnumerable<T> GetRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> selector)
    {
      foreach (T item in source)
      {
        // Each item is yielded before its descendants, giving a pre-order walk; selector must
        // return an empty sequence, not null, for leaves.
        yield return item;
        foreach (T child in selector(item).GetRecursive(selector))
        {
          yield return child;
        }
      }
    }
  }
}
