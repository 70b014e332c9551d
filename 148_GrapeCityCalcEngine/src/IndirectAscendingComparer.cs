/*
 * Comparers over indices: they order integers by the values at those positions in a shared array,
 * ascending or, by swapping the arguments, descending, so sorting an index array ranks it without
 * moving the values.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
  internal class IndirectAscendingComparer<T> : IComparer<int> where T : IComparable<T>
  {
    T[] _values;
    public IndirectAscendingComparer(T[] values)
    {
      _values = values;
    }

    #region IComparer<T> Members

    public int Compare(int x, int y)
    {
      return _values[x].CompareTo(_values[y]);
    }

    #endregion
  }
  internal class IndirectDescendingComparer<T> : IComparer<int> where T : IComparable<T>
  {
    T[] _values;
    public IndirectDescendingComparer(T[] values)
    {
      _values = values;
    }

    #region IComparer<T> Members

    public int Compare(int x, int y)
    {
      return _values[y].CompareTo(_values[x]);
    }

    #endregion
  }
}
