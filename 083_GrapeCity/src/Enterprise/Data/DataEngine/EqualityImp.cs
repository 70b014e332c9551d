/*
 * Compares lists element by element and folds element hash codes together for the definition
 * types' equality checks. Two lists match only if both are null, or if their counts agree and each
 * same-index pair matches, so order matters. Each pair is compared with the element's own
 * IsApplicable or IEquatable<T> when it implements one, and with object.Equals otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine
{
  internal static class EqualityImp
  {
    public static bool ArrIsApplicable<T>(T[] arr, T[] other)
    {
      return arr.IsApplicable(other);
    }

    public static bool IsApplicable<T>(this IList<T> arr, IList<T> other)
    {
      if (arr == null) return other == null;
      if (other == null) return false;
      if (arr.Count != other.Count) return false;
      for (var i = 0; i < arr.Count; i++)
      {
        // An element without IIsApplicable<T> falls back to plain equality.
        var item1 = arr[i] as IIsApplicable<T>;
        if (item1 != null)
        {
          if(!item1.IsApplicable(other[i]))
          {
            return false;
          }
        }
        else if(!Equals(arr[i], other[i]))
        {
          return false;
        }
      }
      return true;
    }

    public static bool ArrEq<T>(T[] arr, T[] other)
    {
      return arr.Eq(other);
    }

    public static bool Eq<T>(this IList<T> arr, IList<T> other)
    {
      if (arr == null) return other == null;
      if (other == null) return false;
      if (arr.Count != other.Count) return false;
      for (var i = 0; i < arr.Count; i++)
      {
        var item1 = arr[i] as IEquatable<T>;
        if (item1 != null)
        {
          if (!item1.Equals(other[i]))
          {
            return false;
          }
        }
        else if (!Equals(arr[i], other[i]))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// XORs the hashes of non-null elements, so order is ignored and nulls add nothing; [a, a]
    /// hashes to 0, the same as an empty list.
    /// </summary>
    public static int EvalHashCode<T>(IList<T> list)
    {
      var s = 0;
      foreach (var pre in list.Where(elem => elem != null))
        s ^= pre.GetHashCode();
      return s;
    }
  }
}
