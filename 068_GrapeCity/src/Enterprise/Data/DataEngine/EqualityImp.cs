/*
 * Element-wise array comparison and hashing shared by the data definition types. Eq and
 * IsApplicable follow one pattern: both null is a match, one null is not, differing lengths are
 * not, then items are compared index by index with the left item's IEquatable<T> or
 * IIsApplicable<T> implementation, or with object.Equals when it has none.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataEngine
{
  internal static class EqualityImp
  {
    public static bool ArrIsApplicable<T>(T[] arr, T[] other)
    {
      return IsApplicable(arr, other);
    }

    public static bool IsApplicable<T>(this IList<T> arr, IList<T> other)
    {
      if (arr == null)
        return other == null;
      if (other == null)
        return false;
      if (arr.Count != other.Count)
        return false;
      for (int i = 0; i < arr.Count; i++)
      {
        var appl = arr[i] as IIsApplicable<T>;
        if (appl != null)
        {
          if (!appl.IsApplicable(other[i]))
            return false;
        }
        else
        {
          if (!object.Equals(arr[i], other[i]))
            return false;
        }
      }
      return true;
    }

    public static bool ArrEq<T>(T[] arr, T[] other)
    {
      return Eq(arr, other);
    }

    public static bool Eq<T>(this IList<T> arr, IList<T> other)
    {
      if (arr == null)
        return other == null;
      if (other == null)
        return false;
      if (arr.Count != other.Count)
        return false;
      for (int i = 0; i < arr.Count; i++)
      {
        var eq = arr[i] as IEquatable<T>;
        if (eq != null)
        {
          if (!eq.Equals(other[i]))
            return false;
        }
        else
        {
          if (!object.Equals(arr[i], other[i]))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// XOR of item hashes, skipping null items; order does not matter and duplicates cancel, so [a,
    /// b] and [b, a] hash alike and [x, x] hashes to 0 like an empty list. A null list throws
    /// NullReferenceException in foreach, so callers test nullable arrays first.
    /// </summary>
    public static int EvalHashCode<T>(IList<T> list)
    {
      int hash = 0;
      foreach (var item in list)
        if (item != null) hash ^= item.GetHashCode();
      return hash;
    }
  }
}
