/*
 * Orders mixed cell values: doubles first, then strings, then booleans, then other comparable
 * values, then everything else. Values of the same kind compare naturally, strings ordinally, and
 * the remaining values by their ToString text, ordinally.
 */
using System;
namespace GrapeCity.Documents.Excel
{
  internal class ValueComparer2
  {
    public static int CompareValues(object a, object b)
    {
      if (a == null)
      {
        if (b == null)
          return 0;
        // Null sorts after every non-null value.
        return 1;
      }
      if (b == null)
        return -1;
      if (a is double)
      {
        if (b is double)
          return ((IComparable) a).CompareTo(b);
        return -1;
      }
      if (a is string)
      {
        if (b is double)
          return 1;
        if (b is string)
          return string.Compare((string) a, (string) b, StringComparison.Ordinal);
        return -1;
      }
      if (a is bool)
      {
        if (b is double || b is string)
          return 1;
        if (b is bool)
          return ((IComparable) a).CompareTo(b);
        return -1;
      }
      if (a is IComparable)
      {
        if (b is double || b is string || b is bool)
          return 1;
        if (!(b is IComparable))
          return -1;
        return ((IComparable) a).CompareTo(b);
      }
      if (b is IComparable)
        return 1;
      return string.Compare(a.ToString(), b.ToString(), StringComparison.Ordinal);
    }
  }
}
