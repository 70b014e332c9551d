/*
 * Finds the nearest non-empty positions in an IntervalArray, which stores ranges as parallel
 * arrays of starts, ends and values. Each search binary-searches one position first. On a miss, it
 * uses the complemented result to choose the neighbouring range through GetRange.
 */
using System;

namespace GrapeCity.Spreadsheet.Win
{
  internal static class IntervalArrayExtensions
  {
    public static int NextNonEmptyIndex<T>(this IntervalArray<T> intervalArray, int index) where T : IEquatable<T>
    {
      T obj;
      return IntervalArrayExtensions.NextNonEmptyIndex<T>(intervalArray, index, out obj);
    }

    public static int NextNonEmptyIndex<T>(this IntervalArray<T> intervalArray, int index, out T value) where T : IEquatable<T>
    {
      // The search begins one past index. A negative index such as -1 is clamped to 0, so position
      // 0 itself is tested.
      ++index;
      if (index < 0)
        index = 0;
      int index1 = intervalArray.BinarySearch(index);
      if (index1 >= 0)
      {
        value = intervalArray.GetValueFromQuickAccessKey(index1);
        return index;
      }
      // On a miss, the complement selects the range after the position and its start is returned.
      // GetRange gives -1 once no range remains.
      int rangeIndex = ~index1;
      int endRow;
      GetRange<T>(intervalArray, rangeIndex, out index, out endRow, out value);
      return index;
    }

    public static int PreviousNonEmptyIndex<T>(this IntervalArray<T> intervalArray, int index) where T : IEquatable<T>
    {
      T obj;
      return IntervalArrayExtensions.PreviousNonEmptyIndex<T>(intervalArray, index, out obj);
    }

    public static int PreviousNonEmptyIndex<T>(
      this IntervalArray<T> intervalArray,
      int index,
      out T value)
      where T : IEquatable<T>
    {
      // Nothing lies before position 0. A negative index searches from DataLength, so the last
      // position is tested first.
      if (index == 0)
      {
        value = default(T);
        return -1;
      }
      if (index < 0)
        index = intervalArray.DataLength;
      --index;
      int index1 = intervalArray.BinarySearch(index);
      if (index1 >= 0)
      {
        value = intervalArray.GetValueFromQuickAccessKey(index1);
        return index;
      }
      // This is the range before the insertion point. Its end is returned because that is the
      // closest non-empty position below index.
      int rangeIndex = ~index1 - 1;
      int endRow;
      if (rangeIndex < 0)
      {
        value = default(T);
        return -1;
      }
      GetRange<T>(intervalArray, rangeIndex, out index, out endRow, out value);
      return endRow;
    }

    public static void GetRange<T>(
      this IntervalArray<T> intervalArray,
      int rangeIndex,
      out int startRow,
      out int endRow,
      out T value)
      where T : IEquatable<T>
    {
            // Past the last range, both rows are -1 and value is default.
            if (rangeIndex >= intervalArray._elementCount)
            {
                startRow = endRow = -1;
                value = default(T);
                return;
            }

            startRow = intervalArray._startIndexes[rangeIndex];
            endRow = intervalArray._endIndexes[rangeIndex];
            value = intervalArray._values[rangeIndex];
    }
  }
}
