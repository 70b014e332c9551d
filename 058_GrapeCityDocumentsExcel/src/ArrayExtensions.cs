/*
 * Grows arrays and turns plain double arrays into calculation values, with ToCellMatrix and
 * ToCellArray storing each number as a CalcValue with NumberValue set.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  internal static class ArrayExtensions
  {
    private const int m_1M = 1024 * 1024;

    /// <summary>
    /// Growth is at most double the current length, and past 1M elements at most 1M more; minSize
    /// overrides both limits, and the same array comes back when the size would not grow, as for an
    /// empty array with minSize 0. For example, length 10 grows to 20 and length 2M grows to 3M.
    /// </summary>
    public static T[] Resize<T>(this T[] array, int defaultSize = int.MaxValue, int minSize = 0)
    {
      int currentSize = array.Length;
      int size = defaultSize;
      if (size > currentSize * 2)
      {
        size = currentSize * 2;
      }
      if (size > m_1M)
      {
        if (currentSize < m_1M)
        {
          size = m_1M;
        }
        else
        {
          size = (currentSize + m_1M);
        }
      }
      if (size < minSize)
      {
        size = minSize;
      }
      if (size <= currentSize)
      {
        return array;
      }
      T[] newArray = new T[size];
      Array.Copy(array, newArray, currentSize);
      return newArray;
    }

    public static CellMatrix ToCellMatrix(double[,] x)
    {
      if (x == null)
        return null;

      var r = x.GetLength(0);
      var c = x.GetLength(1);
      var arr = new CellMatrix(r, c, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
      for (int i = 0; i < r; i++)
      {
        for (int j = 0; j < c; j++)
        {
          CalcValue v = new CalcValue();
          v.NumberValue = x[i, j];
          arr[i, j] = v;
        }
      }

      return arr;
    }

    public static CalcValue[] ToCellArray(double[] x)
    {
      if (x == null)
        return null;

      var r = x.GetLength(0);
      var rv = new CalcValue[r];
      for (int i = 0; i < r; i++)
      {
        CalcValue v = new CalcValue();
        v.NumberValue = x[i];
        rv[i] = v;
      }
      return rv;
    }
  }
}
