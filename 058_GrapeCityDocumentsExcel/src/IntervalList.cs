/*
 * Stores a set of sheet cells as a sorted run of non-overlapping column bands, each band (a
 * TextSpan) holding the set of row spans (a RangeSet of IndexSpan) that it covers. Set operations
 * such as UnionWith, IntersectWith, ExceptWith, AddRegion, TryClearRegion and KeepOnly walk the
 * bands in column order and then rebuild or splice the array. Along the way they join neighbors
 * that touch and have equal row sets, so the list stays compact. SplitAndOffset, CollapseRange,
 * ShiftSegments, RemoveColumns and ApplyBorder split, shift or cut bands and row spans at a
 * barrier. Column lookups go through get_column_tindex, which keeps a cursor in lastIndex between
 * calls, and Bounds keeps a cached rectangle that the set operations reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Bands are TextSpan objects held by reference, so changing a band taken from the array changes
  /// the list itself. Several methods rely on this by editing locals such as lastItem, item or
  /// item1 in place. A band's Start and End are column bounds with End exclusive: Add treats End ==
  /// next Start as touching and End &gt; next Start as overlap.
  /// </summary>
  internal class IntervalList : IEnumerable<TextSpan>, IEquatable<IntervalList>
  {
    /// <summary>
    /// Backing array. Only the first intervalCount slots are in use; slots past that can hold stale
    /// bands left by RemoveRange or Clear. The live bands are sorted by Start and do not overlap.
    /// </summary>
    protected TextSpan[] intervals;
    /// <summary>
    /// While this is true, Bounds returns cachedBounds unchanged. The set operations reset it, but
    /// Add, InsertAt, RemoveRange, Clear, SplitAndOffset, CollapseRange, Offset and Translate do
    /// not, so after them Bounds keeps returning the old rectangle until InvalidateBounds is
    /// called.
    /// </summary>
    protected bool boundsCached;
    protected CellRange4 cachedBounds;
    /// <summary>
    /// Number of live bands. Clear only zeroes this and keeps the array for reuse.
    /// </summary>
    protected int intervalCount;
    /// <summary>
    /// Index of the last band found by get_column_tindex, so lookups that move steadily left or
    /// right start next to the previous hit. After removals it can exceed intervalCount; the next
    /// lookup clamps it.
    /// </summary>
    protected int lastIndex;
    /// <summary>
    /// Smallest array size that expand_capacity allocates, so the first Add makes room for two
    /// bands.
    /// </summary>
    protected int minCapacity = 2;

    /// <summary>
    /// 保持されている要素の最大数です。
    /// 通常はCountを代わりに使います。
    /// </summary>
    public int Capacity
    {
      // This is the array length, which can exceed Count after removals. It is zero while there is
      // no array: for a new list, after TrimExcess empties it, or for a clone of an empty list.
      get { return intervals == null ? 0 : intervals.Length; }
    }

    /// <summary>
    /// 範囲項目を取得、設定します。
    /// </summary>
    public TextSpan this[int index]
    {
      // The index is checked only against the array length, so callers must keep it below Count.
      // The setter neither resets the bounds cache nor keeps the bands sorted.
      get { return intervals[index]; }
      set { intervals[index] = value; }
    }

    /// <summary>
    /// 範囲項目の数
    /// </summary>
    public int Count
    {
      get { return intervalCount; }
    }

    /// <summary>
    /// 空のコレクション
    /// </summary>
    public bool IsEmpty
    {
      get { return intervalCount == 0; }
    }

    /// <summary>
    /// 本コレクションが含む範囲を表す長方形
    /// </summary>
    public CellRange4 Bounds
    {
      get
      {
        // The column extent runs from the first band's Start to the last band's End. The row
        // extent runs from the lowest first span Start to the highest last span End over all
        // bands. Every band must hold at least one row span, or Formats[0] fails.
        if (!boundsCached)
        {
          boundsCached = true;
          if (IsEmpty)
          {
            cachedBounds = default(CellRange4);
          }
          else
          {
            int oStart = intervals[0].Start;
            int oEnd = intervals[Count - 1].End;
            int iStart = intervals[0].Formats[0].Start;
            int iEnd = intervals[0].Formats[intervals[0].Formats.Count - 1].End;

            // Example: bands [2,5) with row span 10 to 20 and [7,9) with row span 4 to 12 give Row
            // 4, RowCount 16, Column 2 and ColumnCount 7.
            for (int i1 = 1; i1 < Count; i1++)
            {
              if (iStart > intervals[i1].Formats[0].Start)
                iStart = intervals[i1].Formats[0].Start;

              int e = intervals[i1].Formats[intervals[i1].Formats.Count - 1].End;
              if (iEnd < e)
                iEnd = e;
            }

            cachedBounds = new CellRange4 { Row = iStart, Column = oStart, RowCount = iEnd - iStart, ColumnCount = oEnd - oStart };
          }
        }
        return cachedBounds;
      }
    }

    /// <summary>
    /// コレクションが空ならfalse
    /// </summary>
    public bool IsFullCover
    {
      get
      {
        // True when the bands cover columns 0 to int.MaxValue with no gap and some row lies in
        // every band's row set. A single full-width band counts whatever its rows are. common
        // starts as the last band's rows and is intersected with each earlier band; the check
        // stops at the first gap or empty intersection.
        if (Count == 0)
          return false;

        if (Count == 1)
        {
          var item = this[0];
          if (item.Start == 0 && item.End == int.MaxValue)
            return true;
        } else
        {
          var fstItem = this[0];
          var lstItem = this[Count - 1];

          if (fstItem.Start == 0 && lstItem.End == int.MaxValue)
          {
            var common = lstItem.Formats.Clone();
            for (int i = 0; i < Count - 1; i++)
            {
              var i0 = this[i];
              var i1 = this[i + 1];

              if (i0.End != i1.Start)
                return false;

              common.IntersectWith(i0.Formats);

              if (common.Count == 0)
                return false;
            }
            return true;
          }
        }

        return false;
      }
    }

    public bool HasUnbounded
    {
      get
      {
        // True when some band's row set is the single span from 0 to int.MaxValue, so that band
        // covers its columns from top to bottom.
        foreach (var item in this)
        {
          if (item.Formats.Count == 1)
          {
            var i = item.Formats[0];
            if (i.Start == 0 && i.End == int.MaxValue)
              return true;
          }
        }

        return false;
      }
    }

    public IntervalList() { }

    /// <summary>
    /// Takes the bands in the given order without sorting, merging or cloning them. ToArray copies
    /// only the references, so the list shares its band objects with the source, and Capacity
    /// equals Count.
    /// </summary>
    public IntervalList(IEnumerable<TextSpan> collection)
    {
      intervals = collection.ToArray();
      intervalCount = intervals.Length;
    }

    public IntervalList ToFixedSpan()
    {
      // Returns a single band starting at column 0 that holds the rows common to every band, but
      // only when this list passes the same full-cover test as IsFullCover; otherwise the result
      // is empty. For one full-width band its rows are cloned; for several bands, common holds
      // their intersection.
      var result = new IntervalList();

      if (Count == 0)
        return result;

      if (Count == 1)
      {
        var item = this[0];
        if (item.Start == 0 && item.End == int.MaxValue)
        {
          // The single-band case is capped at 16384, the same as the multi-band case below.
          result.Add(new TextSpan() { Start = 0, End = 16384, Formats = item.Formats.Clone() }, true);
        }
      } else
      {
        var fstItem = this[0];
        var lstItem = this[Count - 1];

        if (fstItem.Start == 0 && lstItem.End == int.MaxValue)
        {
          var common = lstItem.Formats.Clone();
          for (int i = 0; i < Count - 1; i++)
          {
            var i0 = this[i];
            var i1 = this[i + 1];

            if (i0.End != i1.Start)
              return result;

            common.IntersectWith(i0.Formats);

            if (common.Count == 0)
              return result;
          }

          result.Add(new TextSpan() { Start = 0, End = 16384, Formats = common }, true);
        }
      }

      return result;
    }

    public IntervalList FilterUnbounded()
    {
      // Copies only the bands whose rows are the single span 0 to int.MaxValue, keeping their
      // columns and cloning their row sets. Because all copied row sets are that same span, adding
      // them in order with autoMerge joins the ones that touch.
      var result = new IntervalList();
      foreach (var item in this)
      {
        if (item.Formats.Count == 1)
        {
          var i = item.Formats[0];
          if (i.Start == 0 && i.End == int.MaxValue)
          {
            result.Add(new TextSpan()
            {
              Start = item.Start, End = item.End, Formats = item.Formats.Clone()
            }, true);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// エレメントを追加。
    /// </summary>
    public void Add(TextSpan column, bool autoMerge = true)
    {
      // Bands must arrive in column order: a band that starts before the last band's End throws
      // ArgumentException. With autoMerge, a band that starts exactly at the last End and has
      // equal rows extends the last band and is not stored itself, so later edits to the passed
      // object do not reach the list.
      if (intervalCount > 0)
      {
        TextSpan lastItem = intervals[intervalCount - 1];

        if (lastItem.End > column.Start)
        {
          throw new ArgumentException(nameof(column));
        }

        // 前のと接している場合はマージしてよい場合
        if (autoMerge && lastItem.End == column.Start && lastItem.Formats.Equals(column.Formats))
        {
          // lastItem is the stored band, so setting its End updates the list directly.
          lastItem.End = column.End;
          return;
        }
      }

      // With autoMerge false, a touching band with equal rows is still stored as its own entry.
      expand_capacity(intervalCount + 1);
      intervals[intervalCount] = column;
      intervalCount++;
    }

    /// <summary>
    /// 要素を特定indexに挿入
    /// </summary>
    public void InsertAt(int index, TextSpan column)
    {
      // There is no order or overlap check, so the caller must choose an index that keeps the
      // bands sorted. The tail from index onward moves one slot right before the new band is
      // written.
      expand_capacity(intervalCount + 1);
      Array.Copy(intervals, index, intervals, index + 1, intervalCount - index);
      intervals[index] = column;
      intervalCount++;
    }

    /// <summary>
    /// 複数要素を特定indexに挿入
    /// </summary>
    public void InsertGap(int index, int count)
    {
      // Opens count slots at index and moves the tail right. Array.Clear leaves the new slots
      // null, so the caller must fill every one before anything else reads them; AddRegion does
      // this after its splice.
      expand_capacity(intervalCount + count);
      Array.Copy(intervals, index, intervals, index + count, intervalCount - index);
      Array.Clear(intervals, index, count);
      intervalCount += count;
    }

    public void SplitAndOffset(int barrier, int shift)
    {
      // Finds the band that holds barrier or, if barrier is in a gap, the first band after it. A
      // result of -1 means nothing lies at or past barrier, so nothing moves.
      int i = get_column_tindex(barrier);
      if (i < 0)
        return;

      // A band that straddles barrier is split. Its clone goes in front as the left part, ending
      // at barrier; the original, now one slot to the right, starts at barrier. Shift(shift) then
      // applies to that right part and every later band. Example: bands [0,10) and [12,15) with
      // barrier 4 become [0,4), [4,10) and [12,15), and the last two are shifted by the given
      // amount.
      if (barrier > intervals[i].Start)
      {
        InsertAt(i, intervals[i].Clone());
        intervals[i].End = barrier;
        i++;
        intervals[i].Start = barrier;
      }

      for (int i1 = i;i1 < intervalCount;i1++)
      {
        intervals[i1].Shift(shift);
      }
    }

    /// <summary>
    /// 任意の列以降に区間を追加
    /// </summary>
    public void ShiftSegments(int barrier, int shift)
    {
      // Works on rows, not columns: each band's row set runs its own SplitAndShift at barrier. The
      // bands' column bounds and the band count stay as they are.
      for (int i1 = 0; i1 < intervalCount; i1++)
      {
        intervals[i1].Formats.SplitAndShift(barrier, shift);
      }
    }

    /// <summary>
    /// Moves the cells past a line by a count. With byColumn, cells in rowCount rows from row, at
    /// or right of column, are cut out and put back columnCount columns further right. Otherwise,
    /// cells in columnCount columns from column, at or below row, are put back rowCount rows
    /// further down. The width int.MaxValue - column makes Column plus ColumnCount equal
    /// int.MaxValue without overflow. KeepOnly cuts the copy down to the region, so cells outside
    /// the region stay where they are.
    /// </summary>
    public void ApplyBorder(int row, int column, int rowCount, int columnCount, bool byColumn)
    {
      var copy = Clone();
      if (byColumn)
      {
        var region = new CellRange4(row, column, rowCount, int.MaxValue - column);
        ClearRegion(region);
        copy.KeepOnly(region);
        copy.Offset(0, columnCount);
      } else
      {
        var region = new CellRange4(row, column, int.MaxValue - row, columnCount);
        ClearRegion(region);
        copy.KeepOnly(region);
        copy.Offset(rowCount, 0);
      }
      UnionWith(copy);
    }

    /// <summary>
    /// Moves the tail left over the removed slots without clearing anything, so the last count
    /// slots keep stale references. A count of zero or less does nothing.
    /// </summary>
    public void RemoveRange(int index, int count = 1)
    {
      if (count > 0)
      {
        Array.Copy(intervals, index + count, intervals, index, intervalCount - index - count);
        intervalCount -= count;
      }
    }

    /// <summary>
    /// Deletes the columns from barrier to barrier+shift and pulls every later band left by shift.
    /// A band that starts before barrier and holds the whole deleted stretch only shrinks.
    /// Otherwise, the band holding barrier is cut at barrier, the band holding barrier+shift is
    /// trimmed to start there, the bands wholly inside the stretch are dropped, and the two cut
    /// ends can join. Example: bands [0,5), [6,8) and [10,20) with equal rows, barrier 5 and shift
    /// 6 give i1 = 1 and i2 = 2. Band 2 becomes [11,20) and then [5,14), joins [0,5) to make
    /// [0,14), and slots 1 and 2 are removed.
    /// </summary>
    public void CollapseRange(int barrier, int shift = 1)
    {
      int i1 = get_column_tindex(barrier);
      if (i1 < 0)
      {
        return;
      }

      int t2 = barrier + shift;
      int i2;

      if (barrier > intervals[i1].Start)
      {
        if (t2 <= intervals[i1].End)
        {
          intervals[i1].Length -= shift;
          for (var i1p = i1 + 1; i1p < intervalCount; i1p++)
          {
            intervals[i1p].Shift(-shift);
          }
          return;
        }

        intervals[i1].End = barrier;
        i1++;
      }

      i2 = get_column_tindex(t2);
      if (i2 < 0)
      {
        // No band reaches barrier+shift, so every band from i1 onward lay inside the deleted
        // stretch and is dropped by lowering the count.
        intervalCount = i1;
        return;
      }

      if (t2 > intervals[i2].Start)
      {
        intervals[i2].Start = t2;
      }

      for (int i1p = i2; i1p < intervalCount; i1p++)
      {
        intervals[i1p].Shift(-shift);
      }

      // After the shift, the left remainder and the right remainder can touch. They are joined
      // when they touch and their row sets match.
      if(i1>0 && intervals[i1-1].End == intervals[i2].Start && intervals[i1-1].Formats.Equals(intervals[i2].Formats))
      {
          intervals[i1 - 1].End = intervals[i2].End;
          i2++;
      }
      // Bands i1 to i2-1 lie in the deleted stretch, plus the right remainder if it joined the
      // left one, and are removed. When i2 equals i1, nothing is removed.
      RemoveRange(i1, i2 - i1);
    }

    /// <summary>
    /// 任意の列以降の要素を削除
    /// </summary>
    public void RemoveColumns(int barrier, int shift = 1)
    {
      // Calls Remove(barrier, shift) on every band's row set and drops bands left with no rows.
      // Column bounds are not touched, so neighbors whose rows become equal stay separate. The
      // loop runs from the end so that RemoveRange's left shift never skips a band.
      for (int i = intervalCount - 1; i >= 0; i--)
      {
        intervals[i].Formats.Remove(barrier, shift);
        if (intervals[i].Formats.Count == 0)
          RemoveRange(i, 1);
      }
    }

    /// <summary>
    /// コレクションを空にする
    /// </summary>
    public void Clear()
    {
      // The array is kept, and Bounds goes on returning its cached rectangle until
      // InvalidateBounds or a set operation resets the flag.
      intervalCount = 0;
    }

    public bool ClearRegion(CellRange4 range)
    {
      // Same as TryClearRegion: true when some cell was removed.
      return TryClearRegion(range);
    }

    /// <summary>
    /// Copies the cells of this list that lie in oldRange into pool at newRange, repeating them to
    /// fill a larger target. pool first loses everything inside newRange. If oldRange holds
    /// nothing, the call stops there and returns whether that clearing removed anything; otherwise
    /// it returns true.
    /// </summary>
    public bool ApplyPattern(CellRange4 oldRange, CellRange4 newRange, IntervalList pool)
    {
      var q = Clone();
      q.KeepOnly(oldRange);
      bool cleared = pool.ClearRegion(newRange);
      if (q.IsEmpty)
        return cleared;

      // The copy moves so that its top-left corner lands on newRange's top-left corner.
      q.Offset(newRange.Row - oldRange.Row, newRange.Column - oldRange.Column);

      // Only a taller target calls ReplaceRepeated on each band's rows, passing the old and new
      // row start and count.
      if (newRange.RowCount > oldRange.RowCount)
      {
        foreach (var item in q)
        {
          item.Formats.ReplaceRepeated(newRange.Row, oldRange.RowCount, newRange.Row, newRange.RowCount, item.Formats);
        }
      }

      // Columns repeat by whole tiles only: v is the integer quotient, and the copies land at
      // oldRange.ColumnCount, twice that, and so on. Example: an old width of 2 and a new width of
      // 5 give v = 2, so one extra copy shifted by 2 is added and the fifth column stays empty. x
      // is cloned once, so each tile copies the original tile and not the growing union.
      var v = newRange.ColumnCount / oldRange.ColumnCount;
      if (v > 1)
      {
        var x = q.Clone();
        for (int i = 1; i < v; i++)
        {
          var t = x.Clone();
          t.Offset(0, oldRange.ColumnCount * i);
          q.UnionWith(t);
        }
      }

      pool.UnionWith(q);
      return true;
    }

    /// <summary>
    /// 指定コレクションの矩形要素をこのコレクションに加える
    /// </summary>
    public void UnionWith(IntervalList items)
    {
      // Merges another list into this one as a union of cells. An empty argument changes nothing,
      // and an empty self just receives clones of the argument's bands. Otherwise both lists are
      // walked in Start order like a merge sort, and each next band is folded into lastMyItem, the
      // last band of the result.
      if (items.IsEmpty)
        return;

      boundsCached = false;

      if (IsEmpty)
      {
        // このコレクションに全く矩形がなかったら、足すだけ
        for (int id1 = 0; id1 < items.Count; id1++)
        {
          Add(items.intervals[id1].Clone(), true);
        }
        return;
      }

      // The argument is cloned because its bands get trimmed and re-rowed during the walk. This
      // list's own bands are used as they are and edited in place.
      var others = items.Clone();

      // この時点で他にもitemが1つ以上存在してるはず
      var resultItems = new List<TextSpan>();
      int i1 = 0;
      int i2 = 0;
      var lastMyItem = new TextSpan();

      while (i1 < Count || i2 < others.Count)
      {
        TextSpan item;
        if (i1 < Count)
        {
          if (i2 < others.Count)
          {
            var my = intervals[i1];
            var others1 = others.intervals[i2];
            if (my.Start <= others1.Start)
            {
              item = my;
              i1++;
            } else
            {
              item = others1;
              i2++;
            }
          }
          else
          {
            item = intervals[i1];
            i1++;
          }
        }
        else
        {
          item = others.intervals[i2];
          i2++;
        }

        // If item does not reach the last result band, a new result band starts. If it overlaps or
        // touches with equal rows, the last band stretches over both. If it only touches with
        // different rows, the two stay separate.
        if (resultItems.Count == 0 || item.Start > lastMyItem.End)
        {
          resultItems.Add(item);
          lastMyItem = item;
        } else if (item.Formats.Equals(lastMyItem.Formats))
        {
          lastMyItem.Length = Math.Max(lastMyItem.End, item.End) - lastMyItem.Start;
        } else if (item.Start == lastMyItem.End)
        {
          resultItems.Add(item);
          lastMyItem = item;
        } else
        {
          // itemとlastMyItem合体
          var merged = RangeSet.Union(item.Formats, lastMyItem.Formats);

          // The bands overlap with different rows. If item adds no rows, only the part of item
          // past the last band's End is kept, with item's own rows.
          if (merged.Equals(lastMyItem.Formats))
          {
            if (item.End > lastMyItem.End)
            {
              item.SetBounds(lastMyItem.End, item.End);
              resultItems.Add(item);
              lastMyItem = item;
            }
          } else if (item.Start == lastMyItem.Start)
          {
            // Same Start and item is shorter: the shared prefix gets the merged rows and goes in
            // before the last band, which then starts at item.End. If the band before that touches
            // it and already has exactly the merged rows, that band grows instead. Example: last
            // band [0,10) with rows A and item [0,4) with rows B give [0,4) with A plus B, then
            // [4,10) with A.
            if (item.End < lastMyItem.End)
            {
              if (resultItems.Count > 1 && resultItems[resultItems.Count - 2].End == resultItems[resultItems.Count - 1].Start && resultItems[resultItems.Count - 2].Formats.Equals(merged))
              {
                resultItems[resultItems.Count - 2].Length += item.Length;
                lastMyItem.SetBounds(item.End, lastMyItem.End);
                continue;
              }

              item.Formats = merged;
              resultItems.Insert(resultItems.Count - 1, item);
              lastMyItem.SetBounds(item.End, lastMyItem.End);

            } else if (item.End == lastMyItem.End)
            {
              // Same Start and End: the last band takes the merged rows, or is absorbed into a
              // touching earlier band that already has them.
              if (resultItems.Count > 1 && resultItems[resultItems.Count - 2].End == resultItems[resultItems.Count - 1].Start && resultItems[resultItems.Count - 2].Formats.Equals(merged))
              {
                resultItems[resultItems.Count - 2].Length += item.Length;
                lastMyItem = resultItems[resultItems.Count - 2];
                resultItems.RemoveAt(resultItems.Count - 1);
              }
              else
              {
                lastMyItem.Formats = merged;
              }
            } else
            {
              // Same Start and item is longer: the shared part gets the merged rows, and the rest
              // of item follows with item's own rows. When item's rows already equal the merged
              // set, one band covers everything. The check on the band before again keeps two
              // touching bands from having equal rows.
              if (resultItems.Count > 1 && resultItems[resultItems.Count-2].End == resultItems[resultItems.Count-1].Start && resultItems[resultItems.Count - 2].Formats.Equals(merged))
              {
                if (!item.Formats.Equals(merged))
                {
                  resultItems[resultItems.Count - 2].Length += lastMyItem.Length;
                  lastMyItem.SetBounds(lastMyItem.End, item.End);
                  lastMyItem.Formats = item.Formats;
                } else {
                  resultItems[resultItems.Count - 2].End = item.End;
                  lastMyItem = resultItems[resultItems.Count - 2];
                  resultItems.RemoveAt(resultItems.Count - 1);
                }
              } else {
                lastMyItem.Formats = merged;
                if (!item.Formats.Equals(merged))
                {
                  item.SetBounds(lastMyItem.End, item.End);
                  resultItems.Add(item);
                  lastMyItem = item;
                } else {
                  lastMyItem.SetBounds(lastMyItem.Start, item.End);
                }
              }
            }
          } else if (item.End < lastMyItem.End)
          {
            // item starts inside the last band and ends before it. The last band is cut to end at
            // item.Start, item takes the merged rows, and a new band with a copy of the old rows
            // covers the rest. Example: last band [0,10) with row span 0 to 5 and item [4,6) with
            // row span 8 to 9 give [0,4), then [4,6) with both spans, then [6,10).
            int lastMyItemEnd = lastMyItem.End;
            lastMyItem.Length = item.Start - lastMyItem.Start;
            item.Formats = merged;
            resultItems.Add(item);

            lastMyItem = new TextSpan() { Formats = new RangeSet((IEnumerable<IndexSpan>)lastMyItem.Formats) };
            lastMyItem.SetBounds(item.End, lastMyItemEnd);
            resultItems.Add(lastMyItem);
          } else if (item.End == lastMyItem.End)
          {
            // item starts inside the last band and ends with it. The last band is cut to end at
            // item.Start, and item, with the merged rows, becomes the new last band.
            lastMyItem.Length = item.Start - lastMyItem.Start;
            item.Formats = merged;
            resultItems.Add(item);
            lastMyItem = item;
          } else
          {
            // item starts inside the last band and runs past it. The overlap becomes its own band
            // with the merged rows unless item already has them, and item keeps only the part
            // after the old End.
            int lastMyItemEnd = lastMyItem.End;
            lastMyItem.End = item.Start;
            if (!merged.Equals(item.Formats))
            {
              resultItems.Add(new TextSpan()
              {
                Start = item.Start,
                Length = lastMyItemEnd - item.Start,
                Formats = merged
              });
              item.SetBounds(lastMyItemEnd, item.End);
            }
            resultItems.Add(item);
            lastMyItem = item;
          }
        }
      }
      // The result replaces the array outright, so Capacity now equals Count.
      intervals = resultItems.ToArray();
      intervalCount = intervals.Length;
    }

    /// <summary>
    /// 特定矩形領域の集合を足す
    /// </summary>
    public bool AddRegion(CellRange4 range)
    {
      // Adds one rectangle and splices only the changed bands instead of rebuilding the array.
      // Each branch below picks its case by where the range's columns fall against item1, the band
      // at or after range.Column. It then tries TryMergeEdit or TryMerge on the neighbors so that
      // touching bands with equal rows stay joined. A negative result from InsertMerge or
      // InsertMergeCopy makes the single-band paths return false, and in the sweep it keeps that
      // band out of the replaced run.
      range.Normalize();
      boundsCached = false;

      if (intervalCount == 0)
      {
        Add(TextSpan.FromEdit(range), true);
        return true;
      }

      int i1 = get_column_tindex(range.Column);
      // The range begins at or past the last band's End, so it is either joined to the last band
      // or appended after it.
      if (i1 < 0)
      {
        if (!intervals[intervalCount - 1].TryMergeEdit(range))
        {
          Add(TextSpan.FromEdit(range), true);
        }

        return true;
      }

      var item1 = intervals[i1];

      // The range ends within or before item1, so only item1 and its left neighbor can change.
      if (range.EndColumn <= item1.End)
      {
        // The range lies wholly in the gap before item1. It is offered to the left neighbor, then
        // to item1, and otherwise inserted as its own band. If the neighbor takes it, the neighbor
        // may now reach item1 and join it.
        if (range.EndColumn <= item1.Start)
        {
          if (i1 == 0)
          {
            if (!item1.TryMergeEdit(range))
            {
              InsertAt(i1, TextSpan.FromEdit(range));
            }
          } else
          {
            var prevItem = intervals[i1 - 1];
            if (!prevItem.TryMergeEdit(range))
            {
              // 包含不可能ならitem1の挿入位置にrangeを入れるだけ
              if (!item1.TryMergeEdit(range))
              {
                InsertAt(i1, TextSpan.FromEdit(range));
              }
            } else if (prevItem.TryMerge(item1))
            {
              RemoveRange(i1, 1);
            }
          }
        } else
        {
          if (range.FirstColumn >= item1.Start && range.EndColumn <= item1.End)
          {
            // The range covers exactly item1's columns, so its rows go straight into item1's row
            // set. item1 is then tried against both neighbors, and RemoveRange drops whichever
            // bands were absorbed.
            if (range.FirstColumn == item1.Start && range.ColumnCount == item1.Length)
            {
              // 1項目を水平に足して包含完了
              if (item1.Formats.InsertMerge(range.Row, range.RowCount) < 0)
              {
                return false;
              }

              if (i1 == 0)
              {
                if (i1 < intervalCount - 1 && item1.TryMerge(intervals[i1 + 1]))
                {
                  RemoveRange(i1 + 1, 1);
                }
              } else
              {
                var prevItem = intervals[i1 - 1];
                if (i1 == intervalCount - 1)
                {
                  if (prevItem.TryMerge(item1))
                  {
                    RemoveRange(i1, 1);
                  }
                } else if (prevItem.TryMerge(item1))
                {
                  if (prevItem.TryMerge(intervals[i1 + 1]))
                  {
                    RemoveRange(i1, 2);
                  } else
                  {
                    RemoveRange(i1, 1);
                  }
                } else if (item1.TryMerge(intervals[i1 + 1]))
                {
                  RemoveRange(i1 + 1, 1);
                }
              }
              return true;
            }

            RangeSet merged;
            // The range is narrower than item1, so the merged rows go into a copy and item1 is
            // split so that only the range's columns get them. Example: item1 [0,10) and range
            // columns 3 to 6 give [0,3) and [6,10) with the old rows, and [3,6) with the merged
            // rows.
            if (item1.Formats.InsertMergeCopy(range.Row, range.RowCount, out merged) < 0)
            {
              return false;
            }

            var pr2 = new TextSpan() { Start = range.FirstColumn, Length = range.ColumnCount };
            pr2.Formats = merged;

            if (range.FirstColumn > item1.Start)
            {
              if (range.EndColumn < item1.End)
              {
                // InsertGap leaves two null slots. The old item1 moves to i1+2, and its clone
                // fills slot i1 as the left part.
                InsertGap(i1, 2);
                intervals[i1] = intervals[i1 + 2].Clone();
                intervals[i1].SetBounds(item1.Start, range.FirstColumn);
                intervals[i1 + 2].SetBounds(range.EndColumn, item1.End);
                intervals[i1 + 1] = pr2;
              } else
              {
                intervals[i1].SetBounds(item1.Start, range.FirstColumn);
                if (i1 == intervalCount - 1 || !intervals[i1 + 1].TryMerge(pr2))
                {
                  InsertAt(i1 + 1, pr2);
                }
              }
            } else
            {
              // The range starts at item1.Start and ends inside it. item1 keeps only its right
              // part, and pr2 goes in front of it unless the left neighbor absorbs it.
              intervals[i1].SetBounds(range.EndColumn, item1.End);
              if (i1 == 0 || !intervals[i1 - 1].TryMerge(pr2))
              {
                InsertAt(i1, pr2);
              }
            }
            return true;
          }

          // The range starts before item1 and ends inside it. before is the part in the gap ahead
          // of item1, pr2 is item1's left part with the merged rows, and item1 keeps the rest.
          if (range.EndColumn < item1.End)
          {
            RangeSet r2;
            if (item1.Formats.InsertMergeCopy(range.Row, range.RowCount, out r2) >= 0)
            {
              var pr2 = new TextSpan()
              {
                Start = item1.Start,
                Length = range.EndColumn - item1.Start,
              };
              pr2.Formats = r2;

              var before = range;
              before.ColumnCount = item1.Start - range.Column;
              item1.SetBounds(range.EndColumn, item1.End);

              if (pr2.TryMergeEdit(before))
              {
                if (i1 == 0 || !intervals[i1 - 1].TryMerge(pr2))
                {
                  InsertAt(i1, pr2);
                }
              } else if (i1 == 0 || !intervals[i1 - 1].TryMergeEdit(before))
              {
                InsertGap(i1, 2);
                intervals[i1] = TextSpan.FromEdit(before);
                intervals[i1 + 1] = pr2;
              } else
              {
                InsertAt(i1, pr2);
              }
            } else if (item1.TryMergeEdit(range))
            {
              if (i1 > 0 && intervals[i1 - 1].TryMerge(item1))
              {
                RemoveRange(i1, 1);
              }
            } else
            {
              var before = range;
              before.ColumnCount = item1.Start - range.Column;
              if (i1 == 0 || !intervals[i1 - 1].TryMergeEdit(before))
              {
                InsertAt(i1, TextSpan.FromEdit(before));
              }
            }
          } else
          {
            // The range starts before item1 and ends at item1's End. item1 takes the rows in
            // place, and before covers the gap ahead of it.
            var before = range;
            before.ColumnCount = item1.Start - range.Column;
            item1.Formats.InsertMerge(range.Row, range.RowCount);
            if (item1.TryMergeEdit(before))
            {
              if (i1 > 0 && intervals[i1 - 1].TryMerge(item1))
              {
                RemoveRange(i1, 1);
              }
            } else if (i1 == 0 || !intervals[i1 - 1].TryMergeEdit(before))
            {
              InsertAt(i1, TextSpan.FromEdit(before));
            }
          }
        }

        return true;
      }

      // The range runs past item1.End. The bands from i0+1 to i2-1 will be replaced by
      // resultItems, which collects the new bands in order. i0 starts as the band left of item1,
      // and i2 starts as the count, meaning every band up to the end.
      int i0 = i1 - 1;
      int i2 = intervalCount;
      var resultItems = new List<TextSpan>();
      var resultItem = item1;

      // Left edge, in one of three ways: a gap part before item1 followed by item1 with the rows
      // added in place; item1 with the rows added in place; or item1 split at range.FirstColumn
      // with its right part re-rowed. Whenever item1 itself is kept outside the results, i0 moves
      // onto it so it stays outside the replaced run.
      if (range.FirstColumn < item1.Start)
      {
        var r2 = range;
        r2.ColumnCount = item1.Start - range.FirstColumn;
        resultItem = TextSpan.FromEdit(r2);
        resultItems.Add(resultItem);

        item1.Formats.InsertMerge(range.Row, range.RowCount);
        if (!resultItem.TryMerge(item1))
        {
          resultItem = item1;
          resultItems.Add(item1);
        }
      } else if (range.FirstColumn == item1.Start)
      {
        if (item1.Formats.InsertMerge(range.Row, range.RowCount) >= 0)
        {
          resultItem = item1;
          resultItems.Add(resultItem);
        } else
        {
          i0 = i1;
        }
      } else
      {
        RangeSet merged;
        if (item1.Formats.InsertMergeCopy(range.Row, range.RowCount, out merged) >= 0)
        {
          resultItem = new TextSpan() { Start = range.FirstColumn, Length = item1.End - range.FirstColumn };
          resultItem.Formats = merged;
          resultItems.Add(resultItem);
          item1.Length = range.FirstColumn - item1.Start;
        }

        i0 = i1;
      }

      // Each later band the range reaches gets the rows, and gaps between those bands become new
      // bands holding only the range's rows. The loop stops at the first band that the range ends
      // before, inside, or at the End of, and i2 marks the first band kept after the run.
      for (int i1p = i1 + 1; i1p < intervalCount; i1p++)
      {
        var item = intervals[i1p];
        if (range.EndColumn <= item.Start)
        {
          // 最後の項目 itemの前にある高さを追加
          var r2 = range;
          r2.Column = resultItem.End;
          r2.ColumnCount = range.EndColumn - r2.Column;
          var intervalItem2 = TextSpan.FromEdit(r2);
          if (!resultItem.TryMerge(intervalItem2))
          {
            resultItem = intervalItem2;
            resultItems.Add(resultItem);
          }

          i2 = i1p;
          break;
        }

        if (item.Start > resultItem.End)
        {
          // うまく連結できない高さ。その前だけ足して今アイテム追加。
          var r2 = range;
          r2.Column = resultItem.End;
          r2.ColumnCount = item.Start - r2.Column;
          var intervalItem2 = TextSpan.FromEdit(r2);
          if (!resultItem.TryMerge(intervalItem2))
          {
            resultItem = intervalItem2;
            resultItems.Add(resultItem);
          }
        }

        // The range ends inside this band. The band's left part, with the merged rows, joins the
        // result, and the band itself keeps its right part outside the replaced run.
        if (range.EndColumn < item.End)
        {
          RangeSet merged;
          if (item.Formats.InsertMergeCopy(range.Row, range.RowCount, out merged) >= 0)
          {
            var pr2 = new TextSpan() { Start = item.Start, Length = range.EndColumn - item.Start };
            pr2.Formats = merged;
            if (resultItem == null || !resultItem.TryMerge(pr2))
            {
              resultItem = pr2;
              resultItems.Add(resultItem);
            }
            item.SetBounds(range.EndColumn, item.End);
          }

          i2 = i1p;
          break;
        }

        if (range.EndColumn == item.End)
        {
          // rangeの下端とitem.Endが一致。この項目を最後にループ終了。
          if (item.Formats.InsertMerge(range.Row, range.RowCount) >= 0)
          {
            if (resultItem == null || !resultItem.TryMerge(item))
            {
              resultItem = item;
              resultItems.Add(resultItem);
            }

            i2 = i1p + 1;
            break;
          }

          i2 = i1p;
          break;
        }

        item.Formats.InsertMerge(range.Row, range.RowCount);
        if (resultItem == null || !resultItem.TryMerge(item))
        {
          resultItem = item;
          resultItems.Add(resultItem);
        }
      }

      // The range runs past every band, so the part after the last result band is added as a new
      // band.
      if (i2 == intervalCount && range.EndColumn > resultItem.End)
      {
        var r2 = range;
        r2.Column = resultItem.End;
        r2.ColumnCount = range.EndColumn - r2.Column;
        var pr2 = TextSpan.FromEdit(r2);
        if (!resultItem.TryMerge(pr2))
        {
          resultItem = pr2;
          resultItems.Add(resultItem);
        }
      }

      // The first and last result bands may absorb the kept neighbors at i0 and i2. Widening i0 or
      // i2 then brings those neighbors inside the replaced run so they are overwritten.
      if (resultItems.Count > 0)
      {
        if (i0 >= 0 && resultItems[0].TryMerge(intervals[i0]))
        {
          i0--;
        }

        if (i2 < intervalCount && resultItems[resultItems.Count - 1].TryMerge(intervals[i2]))
        {
          i2++;
        }
      }

      // Splice step: the run from i0+1 to i2-1 has i2-i0-1 slots for resultItems.Count bands.
      // Example: i0 = 1, i2 = 5 and five result bands give insertCount 2, so InsertGap opens two
      // slots at 5 and the loop writes slots 2 to 6.
      int insertCount = resultItems.Count - (i2 - i0 - 1);

      if (insertCount > 0)
      {
        InsertGap(i2, insertCount);
      } else if (insertCount < 0)
      {
        RemoveRange(i0 + 1, -insertCount);
      }

      for (int i = 0; i < resultItems.Count; i++)
      {
        intervals[i0 + 1 + i] = resultItems[i];
      }

      return true;
    }

    /// <summary>
    /// 要素領域の重なり(積集合)だけを残す
    /// </summary>
    public void IntersectWith(IntervalList items)
    {
      if (IsEmpty)
        return;

      boundsCached = false;

      if (items.IsEmpty)
      {
        Clear();
        return;
      }

      // Keeps only the cells that are in both lists. Both band lists are walked together, and at
      // each step the band that ends first is moved into item2 while its list advances. The
      // overlap from the later Start to item2.End gets the intersected rows. Example: this list's
      // [0,10) with row span 0 to 5 and the other's [5,20) with row span 3 to 8: this band ends
      // first, so the overlap is [5,10) with rows 3 to 5, and then this list is done.
      var list = new List<TextSpan>();

      var i1 = 0;
      var i2 = 0;

      while (i1 < Count && i2 < items.Count)
      {
        var item1 = intervals[i1];
        var item2 = items.intervals[i2];

        if (item1.End < item2.End)
        {
          var v = item2;
          item2 = item1;
          item1 = v;
          i1++;
        } else
        {
          i2++;
        }

        if (item2.End > item1.Start)
        {
          int t = Math.Max(item2.Start, item1.Start);
          int h = item2.End - t;
          var pr = new TextSpan();
          pr.Start = t;
          pr.Length = h;
          pr.Formats = RangeSet.Intersect(item2.Formats, item1.Formats);
          if (pr.Formats.Count > 0)
          {
            // Bands that touch and end up with equal rows are joined, so the result stays compact.
            if (list.Count > 0 && list[list.Count - 1].End == pr.Start && list[list.Count - 1].Formats.Equals(pr.Formats))
            {
              list[list.Count - 1].Length += pr.Length;
            } else
            {
              list.Add(pr);
            }
          }
        }
      }
      intervals = list.ToArray();
      intervalCount = intervals.Length;
    }

    /// <summary>
    /// 指定範囲に含まれる部分だけを残す
    /// </summary>
    public bool KeepOnly(CellRange4 range)
    {
      // Cuts the set down to the rectangle in place. It returns true when the range is narrower
      // than the list's columns or when ExceptWith reports a change. A range that misses every
      // band's columns empties the list. Surviving bands are clamped to the range's columns and
      // packed toward slot 0, overwriting bands left of range.Column, and neighbors that now match
      // are joined with TryMerge.
      range.Normalize();
      if (intervalCount == 0)
        return false;

      if (range.EndColumn <= intervals[0].Start || range.FirstColumn >= intervals[intervalCount - 1].End)
      {
        intervalCount = 0;
        boundsCached = false;
        return true;
      }

      int start = get_column_tindex(range.Column);
      int i1 = -1;

      bool result = false;

      if (range.FirstColumn > intervals[0].Start || range.EndColumn < intervals[intervalCount - 1].End)
        result = true;

      for (int i = start; i < intervalCount; i++)
      {
        var item = intervals[i];
        if (range.EndColumn <= item.Start)
          break;

        // Each band's row set is passed to ExceptWith with the range's rows; a non-negative return
        // counts as a change.
        if (item.Formats.ExceptWith(range.Row, range.RowCount) >= 0)
          result = true;

        // 削った後が空の場合は削除
        if (item.Formats.Count != 0)
        {
          // item is the stored band, so this clamping edits it in place before it is packed.
          item.Start = Math.Max(item.Start, range.FirstColumn);
          item.End = Math.Min(item.End, range.EndColumn);

          if (i1 == -1)
          {
            intervals[0] = item;
            i1 = 0;
          } else
          {
            if (!intervals[i1].TryMerge(item))
            {
              intervals[++i1] = item;
            }
          }
        }
      }

      // i1 is the last packed slot, so a list with no surviving rows ends with a count of zero.
      intervalCount = i1 + 1;
      boundsCached = false;
      return result;
    }

    /// <summary>
    /// 指定範囲と重なっていればtrue
    /// </summary>
    public bool Intersects(CellRange4 a)
    {
      // Only the bands from the one at a.Column up to the first that starts at or after
      // a.EndColumn can meet the rectangle, and the first band with overlapping rows ends the
      // search. The rectangle is not normalized here.
      int index = get_column_tindex(a.Column);
      if (index < 0)
        return false;

      for (int i = index; i < intervalCount; i++)
      {
        var item = intervals[i];
        if (a.EndColumn <= item.Start)
          break;

        if (item.Formats.Overlaps(a.Row, a.RowCount))
          return true;
      }
      return false;
    }

    public bool OverlapsWith(IntervalList collection)
    {
      // Tests each rectangle of the other list, one per band and row span, against this list and
      // stops at the first hit.
      foreach (var item in collection)
      {
        foreach (IndexSpan item2 in item.Formats)
          if (Intersects(new CellRange4(item2.Start, item.Start, item2.Length, item.Length)))
            return true;
      }

      return false;
    }

    /// <summary>
    /// 指定セルを含んでいればtrue
    /// </summary>
    public bool ContainsAt(int row, int column)
    {
      // get_column_tindex returns the band holding column, or the next band after a gap. In the
      // gap case, column < item.Start stops the loop, so at most one band's rows are checked.
      int i1 = get_column_tindex(column);
      if (i1 < 0)
        return false;

      for (int i = i1; i < intervalCount; i++)
      {
        var item = intervals[i];
        if (column < item.Start)
          break;

        if (item.Formats.Contains(row))
          return true;
      }
      return false;
    }

    /// <summary>
    /// 指定範囲に含まれる各矩形を排除する
    /// </summary>
    public bool TryClearRegion(CellRange4 a)
    {
      // Removes every cell in the rectangle, splitting bands at its column edges. An empty
      // rectangle, an empty list, or a rectangle that misses the list's columns returns false at
      // once. Otherwise the result is true only if some band met the rectangle.
      if (a.IsEmpty)
        return false;

      a.Normalize();

      bool result = false;
      if (IsEmpty || a.EndColumn <= intervals[0].Start)
        return result;

      int lastItem = Count - 1;
      if (a.FirstColumn >= intervals[lastItem].End)
        return result;

      boundsCached = false;

      // Count is read on each pass because inserts and removals change it. After InsertAt, i is
      // raised so it still points at the band being edited; after RemoveRange, i is lowered so the
      // next band is not skipped.
      for (int i = 0; i < Count; i++)
      {
        var item = intervals[i];
        if (item.Start < a.EndColumn && item.End > a.FirstColumn && item.Formats.Overlaps(a.Row, a.RowCount))
        {
          result = true;
          // The rectangle starts at or before the band. If it ends inside the band, the band's
          // left part within the rectangle becomes a new band with the rows excised, dropped if no
          // rows remain, and the band keeps the part after. Otherwise the whole band loses the
          // rows.
          if (a.FirstColumn <= item.Start)
          {
            if (a.EndColumn < item.End)
            {
              var head = new TextSpan();
              head.Start = item.Start;
              head.End = a.EndColumn;
              head.Formats = item.Formats.Clone();
              head.Formats.Excise(a.Row, a.RowCount);
              if (head.Formats.Count > 0)
              {
                InsertAt(i, head);
                i++;
              }
              item.Start = a.EndColumn;
            } else
            {
              item.Formats.Excise(a.Row, a.RowCount);
              if (item.Formats.Count == 0)
              {
                RemoveRange(i, 1);
                i--;
              }
            }
          } else if (a.EndColumn < item.End)
          {
            // The rectangle lies inside the band's columns. The band splits into an untouched left
            // part, a middle part with the rows excised, and the original as the untouched right
            // part. Example: band [0,10) and rectangle columns 3 to 6 give [0,3), [3,6) and
            // [6,10).
            var head = new TextSpan();
            head.Start = item.Start;
            head.End = a.FirstColumn;
            head.Formats = item.Formats.Clone();
            InsertAt(i, head);
            i++;

            var middle = new TextSpan();
            middle.Start = a.FirstColumn;
            middle.End = a.EndColumn;
            middle.Formats = item.Formats.Clone();
            middle.Formats.Excise(a.Row, a.RowCount);
            if (middle.Formats.Count > 0)
            {
              InsertAt(i, middle);
              i++;
            }
            item.Start = a.EndColumn;
          } else
          {
            // The rectangle starts inside the band and reaches its End. An untouched left part is
            // inserted, and the band keeps its right part with the rows excised.
            var head = new TextSpan();
            head.Start = item.Start;
            head.End = a.FirstColumn;
            head.Formats = item.Formats.Clone();
            InsertAt(i, head);
            i++;

            item.Start = a.FirstColumn;
            item.Formats.Excise(a.Row, a.RowCount);
            if (item.Formats.Count == 0)
            {
              RemoveRange(i, 1);
              i--;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// 引数のコレクションが含まれないように自身を削る
    /// </summary>
    public bool ExceptWith(IntervalList collection)
    {
      // Removes from this list every cell of the argument. Bounds rule out lists that cannot meet;
      // once past that check, the result is true even if no cell is removed.
      if (IsEmpty || collection.IsEmpty)
        return false;

      if (!Bounds.Intersects(collection.Bounds))
        return false;

      boundsCached = false;

      // A sweep builds pool in column order. item1 is the current band of this list, trimmed as
      // its left parts are emitted, and item2 is the current band of the argument; either is null
      // when the next one must be fetched. pool_add joins a band to the pool's last band when they
      // touch and have equal rows.
      var pool = new List<TextSpan>();
      int i1 = 0;
      int i2 = 0;
      TextSpan item1 = null;
      TextSpan item2 = collection.intervals[0];

      while (true)
      {
        if (item1 == null)
        {
          bool first = true;
          // Bands of this list that end before item2 starts pass through unchanged. Only the first
          // of them can touch the pool's last band, so only that one goes through pool_add.
          for (; i1 < Count && intervals[i1].End <= item2.Start; i1++)
          {
            if (first)
            {
              first = false;
              pool_add(pool, intervals[i1]);
            } else
            {
              pool.Add(intervals[i1]);
            }
          }

          if (i1 == Count)
            break;
          item1 = intervals[i1];
          i1++;
        }

        // Argument bands that end before item1 are skipped. If none remain, item1 and all later
        // bands pass through.
        if (item2 == null || item2.End <= item1.Start)
        {
          while (i2 < collection.Count && collection.intervals[i2].End <= item1.Start)
            i2++;

          if (i2 == collection.Count)
          {
            pool_add(pool, item1);
            for (; i1 < Count; i1++)
            {
              pool.Add(intervals[i1]);
            }

            break;
          }

          item2 = collection.intervals[i2];
          i2++;
        }

        if (item1.End <= item2.Start)
        {
          pool_add(pool, item1);
          item1 = null;
          continue;
        }

        // s1 is what SymmetricExcept returns for the two row sets and is used for the columns both
        // bands share. When s1 equals item1's rows, the argument takes nothing from item1: item2
        // is dropped if item1 runs past it, and otherwise item1 is emitted whole.
        var s1 = RangeSet.SymmetricExcept(item1.Formats, item2.Formats);
        if (item1.Formats.Equals(s1))
        {
          if (item1.End > item2.End)
          {
            item2 = null;
          } else
          {
            pool_add(pool, item1);
            item1 = null;
          }
        } else if (item1.Start < item2.Start)
        {
          // item1 starts before item2 and runs past it. The part before item2 is emitted with
          // item1's rows, the shared part with s1 if any rows remain, and the rest stays as item1.
          if (item1.End > item2.End)
          {
            pool_add(pool,
              new TextSpan()
              {
                Start = item1.Start, Length = item2.Start - item1.Start, Formats = new RangeSet((IEnumerable<IndexSpan>)item1.Formats)
              });

            if (s1.Count > 0)
              pool.Add(new TextSpan() { Start = item2.Start, Length = item2.Length, Formats = s1 });

            item1.SetBounds(item2.End, item1.End);
          } else
          {
            // item1 starts before item2 and ends within it. The left part is emitted, then the
            // rest up to item1's old End with s1.
            int v = item1.End;
            item1.End = item2.Start;
            pool_add(pool, item1);
            if (s1.Count > 0)
              pool.Add(new TextSpan() { Start = item2.Start, End = v, Formats = s1 });

            item1 = null;
          }
        } else if (item1.End > item2.End)
        {
          // item1 starts within item2 and runs past it. The shared part is emitted with s1 and the
          // rest stays as item1; item2 is then done because its End is now at or before
          // item1.Start.
          if (s1.Count > 0)
            pool_add(pool, new TextSpan() { Start = item1.Start, Length = item2.End - item1.Start, Formats = s1 });

          item1.SetBounds(item2.End, item1.End);
        } else
        {
          // item1 lies wholly within item2's columns. It is replaced by a band with s1 over the
          // same columns, or dropped when no rows remain.
          if (s1.Count > 0)
            pool_add(pool, new TextSpan() { Start = item1.Start, Length = item1.Length, Formats = s1 });

          item1 = null;
        }
      }

      intervals = pool.ToArray();
      intervalCount = intervals.Length;
      return true;
    }

    /// <summary>
    /// 指定X,Y座標の移動
    /// </summary>
    public void Offset(int rowShift, int columnShift)
    {
      // Moves every band and row span without resizing: Translate with zero sizes.
      Translate(rowShift, columnShift, 0, 0);
    }

    /// <summary>
    /// 指定X,Y座標の移動、長方形Itemの場合は幅、高さも変更
    /// </summary>
    public void Translate(int rowShift, int columnShift, int rowCount, int columnCount)
    {
      // Moves each band by columnShift, widens it by columnCount, and passes rowShift and rowCount
      // to its row set's OffsetAll; the bands are edited in place. Each moved band is then unioned
      // into a fresh list one at a time, so bands that now touch or overlap are combined by
      // UnionWith's rules instead of kept as overlapping entries.
      var newItems = new IntervalList();

      for (var i1 = 0; i1 < Count; i1++)
      {
        var item = intervals[i1];
        item.Formats.OffsetAll(rowShift, rowCount);

        item.Start += columnShift;
        item.End += columnShift + columnCount;

        var newCollection = new IntervalList();
        newCollection.Add(item, true);

        newItems.UnionWith(newCollection);
      }

      intervals = newItems.intervals;
      intervalCount = newItems.intervalCount;
    }

    public TextSpan IntervalAt(int position)
    {
      // Returns the band holding position, or null when position falls in a gap before the next
      // band or lies past the last band.
      int id = get_column_tindex(position);
      if (id < 0 || position < intervals[id].Start)
        return null;

      return intervals[id];
    }

    /// <summary>
    /// キャッシュしている矩形のサイズをクリアする
    /// </summary>
    public void InvalidateBounds()
    {
      boundsCached = false;
    }

    /// <summary>
    /// 要素の一覧の文字列表現を取得します
    /// </summary>
    public override string ToString()
    {
      return getITileListString(this);
    }

    /// <summary>
    /// 指定したオブジェクトが、現在のオブジェクトと等しいかどうかを判断します
    /// </summary>
    public bool Equals(IntervalList a)
    {
      // Lists are equal when they have the same number of bands and each pair matches in order by
      // TextSpan.Equals. Spare capacity, the cursor and the bounds cache are ignored.
      if (a == null)
        return false;

      if (intervalCount != a.intervalCount)
        return false;

      for (int i = 0; i < intervalCount; i++)
      {
        if (!intervals[i].Equals(a.intervals[i]))
          return false;
      }
      return true;
    }

    /// <summary>
    /// 本コレクションのクローンを作ります
    /// </summary>
    public IntervalList Clone()
    {
      // Makes a deep copy: each live band is cloned, the array is sized to the count, and the
      // bounds cache and lookup cursor carry over. An empty source gives a clone with no array,
      // which expand_capacity allocates later.
      var result = new IntervalList();
      result.intervalCount = intervalCount;
      result.cachedBounds = cachedBounds;
      result.boundsCached = boundsCached;
      result.lastIndex = lastIndex;
      result.minCapacity = minCapacity;
      if (intervalCount > 0)
      {
        result.intervals = new TextSpan[intervalCount];
        for (int i = 0; i < intervalCount; i++)
        {
          result.intervals[i] = intervals[i].Clone();
        }
      }
      return result;
    }

    /// <summary>
    /// 未使用容量を圧縮する
    /// </summary>
    public void TrimExcess()
    {
      // An empty list drops its array entirely. Otherwise the array is cut down to the count, and
      // every band's row set is trimmed too.
      if (intervalCount == 0)
      {
        intervals = null;
        return;
      }

      if (intervals.Length > intervalCount)
      {
        var v = new TextSpan[intervalCount];
        Array.Copy(intervals, 0, v, 0, intervalCount);
        intervals = v;
      }

      for (int i = 0; i < intervalCount; i++)
        intervals[i].Formats.TrimExcess();
    }

    /// <summary>
    /// 長方形領域を全範囲で列挙
    /// </summary>
    public IEnumerable<CellRange4> EnumerateRegions()
    {
      // Yields one rectangle per row span of each band, taking the rows from the span and the
      // columns from the band, in band order and then span order.
      foreach (var item in this)
      {
        foreach (IndexSpan v in item.Formats)
        {
          yield return new CellRange4 { Row = v.Start, Column = item.Start, RowCount = v.Length, ColumnCount = item.Length };
        }
      }
    }

    public void Rebuild()
    {
      // Clears the list and re-adds each band-and-span rectangle of a copy through AddRegion, so
      // the stored form becomes whatever AddRegion's merging produces.
      var copy = Clone();
      Clear();
      foreach (var item in copy)
      {
        foreach (IndexSpan v in item.Formats)
        {
          AddRegion(new CellRange4(item.Start, v.Start, item.Length, v.Length));
        }
      }
    }

    /// <summary>
    /// 要素を全列挙
    /// </summary>
    public IEnumerator<TextSpan> GetEnumerator()
    {
      // Yields the live bands in column order. These are the stored objects, so edits made through
      // them change the list.
      for (int i = 0; i < intervalCount; i++)
      {
        yield return intervals[i];
      }
    }

    /// <summary>
    /// 要素を全列挙
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
      for (int i = 0; i < intervalCount; i++)
        yield return intervals[i];
    }

    private void expand_capacity(int minSize, int max = int.MaxValue)
    {
      // Grows the array to hold minSize bands, never fewer than minCapacity. A first allocation is
      // exactly that size; later ones double the old length, capped by max, unless minSize needs
      // more. Example: a length of 4 and minSize 5 give 8, while a length of 4 and minSize 11 give
      // 11.
      if (intervals == null || intervals.Length < minSize)
      {
        if (minSize < minCapacity)
          minSize = minCapacity;

        if (intervals == null)
        {
          intervals = new TextSpan[minSize];
        } else
        {
          var n = new TextSpan[Math.Max(minSize, Math.Min(max, intervals.Length * 2))];
          Array.Copy(intervals, n, intervals.Length);
          intervals = n;
        }
      }
    }

    private int get_column_tindex(int top)
    {
      // Finds the band whose [Start, End) holds top or, when top falls in a gap, the first band
      // after it. It returns -1 when the list is empty or top is at or past the last band's End.
      // It checks the band at lastIndex and one neighbor first, then binary searches the remaining
      // side, and leaves lastIndex on the answer. Example: bands [0,5), [10,20), [30,40): top 12
      // gives 1, top 7 gives 1, and top 45 gives -1.
      if (intervalCount == 0)
        return -1;

      if (lastIndex >= intervalCount)
        lastIndex = intervalCount - 1;

      int ib = 0;
      int ie = intervalCount - 1;

      var item = intervals[lastIndex];

      // top is before the cursor band's End, so it lies in that band, in the gap just before it,
      // or further left.
      if (top < item.End)
      {
        if (top >= item.Start || lastIndex == 0)
          return lastIndex;

        var item2 = intervals[lastIndex - 1];
        if (top >= item2.End)
        {
          return lastIndex;
        }

        lastIndex--;
        if (top >= item2.Start || lastIndex == 0)
          return lastIndex;

        if (top < intervals[0].End)
        {
          lastIndex = 0;
          return lastIndex;
        }

        ie = lastIndex;
      } else
      {
        // top is at or past the cursor band's End. The cursor steps one band right, and the rest
        // is searched only if top is still past that band.
        if (lastIndex == intervalCount - 1)
          return -1;

        lastIndex++;
        if (top < intervals[lastIndex].End)
          return lastIndex;

        if (lastIndex == intervalCount - 1)
          return -1;
        if (top >= intervals[intervalCount - 1].End)
        {
          lastIndex = intervalCount - 1;
          return -1;
        }

        ib = lastIndex + 1;
      }

      // Binary search over [ib, ie]. A probe band that starts after top is the answer when top
      // lies in the gap just before it; otherwise the search continues to the left.
      while (ib <= ie)
      {
        int i3 = (ib + ie) / 2;
        if (top < intervals[i3].Start)
        {
          if (i3 > ib && top < intervals[i3 - 1].End)
          {
            ie = i3 - 1;
          } else
          {
            lastIndex = i3;
            return lastIndex;
          }
        } else if (top >= intervals[i3].End)
        {
          ib = i3 + 1;
        } else
        {
          lastIndex = i3;
          return lastIndex;
        }
      }

      return -1;
    }

    private static void pool_add(IList<TextSpan> pool, TextSpan item)
    {
      // Joins item to the pool's last band, by growing that band's Length, when the two touch and
      // have equal rows; in that case item itself is not stored.
      if (pool.Count > 0)
      {
        var itemLast = pool[pool.Count - 1];
        if (itemLast.End == item.Start && itemLast.Formats.Equals(item.Formats))
        {
          itemLast.Length += item.Length;
          return;
        }
      }

      pool.Add(item);
    }

    private static string getITileListString(IntervalList a)
    {
      // Writes each band as [Start,End] followed by its row spans as (Start,End), with bands
      // separated by a vertical bar and numbers padded to two digits in the invariant culture.
      // Example: band [0,5) with row span 3 to 7 gives [00,05](03,07).
      var sb = new System.Text.StringBuilder();

      for (var i1 = 0; i1 < a.Count; i1++)
      {
        if (i1 > 0)
        {
          sb.Append("|");
        }

        sb.Append(getStringAtIIntervalID(a[i1]));

        var itemList = a[i1].Formats;
        for (var i2 = 0; i2 < itemList.Count; i2++)
        {
          sb.Append(getStringAtColumnRange(itemList[i2]));
        }
      }

      return sb.ToString();
    }

    private static string getStringAtIIntervalID(TextSpan a)
    {
      return String.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0:d2},{1:d2}]", a.Start, a.End);
    }

    private static string getStringAtColumnRange(IndexSpan a)
    {
      return String.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:d2},{1:d2})", a.Start, a.End);
    }
  }
}
