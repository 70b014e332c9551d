/*
 * Stores a two-dimensional map of cell values as a sorted array of column runs. Each run covers a
 * span of columns and holds a RangeMap of tagged row segments, and Fallback answers for columns
 * that no run covers. Lookups go through FindRunIndex, a binary search with a cached cursor that
 * returns either the run containing a column or the next run after a gap. Edits such as SetRegion,
 * ClearRegion, Overlay and the subtract and intersect methods split runs at region edges, rewrite
 * the affected maps and often join touching runs with equal maps. InsertShift and DeleteShift move
 * a band of cells in four steps: crop a clone with RemoveRegion, shift the clone, clear the band
 * here, then overlay the clone back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Each run's Start and End are columns and its Values segments are rows, as GetValue, CreateRun
/// and GroupByValue read them. Enumeration yields the live run objects themselves, so editing their
/// maps changes this list.
/// </summary>
internal class RunList<T0> : IEnumerable<TypedTextSpan<T0>>
    where T0 : IEquatable<T0>
{
    /// <summary>
    /// Backing array. Only the first RunCount slots are live, and they are kept in ascending Start
    /// order without overlap; Add throws when that order would break.
    /// </summary>
    protected TypedTextSpan<T0>[] Runs;

    /// <summary>
    /// Tells Bounds whether Summary still holds. Overlay, SetRegion and the set operations reset
    /// it, and Clone copies it.
    /// </summary>
    protected bool SummaryValid;

    protected CellRange4 Summary;

    /// <summary>
    /// Number of live runs in Runs. The array can be longer, because capacity grows by doubling in
    /// EnsureCapacity.
    /// </summary>
    protected int RunCount;

    /// <summary>
    /// Cursor used by FindRunIndex to start its search near the previous hit. It is clamped
    /// whenever it points past RunCount after runs were removed.
    /// </summary>
    protected int LastIndex;

    /// <summary>
    /// Value reported for cells in columns no run covers. It is also the default handed to every
    /// run and map that this class creates.
    /// </summary>
    protected T0 Fallback;

    /// <summary>
    /// When true, SetRegion and SetFromRanges turn writes of Fallback into clears. Enabling it
    /// through AutoCompact runs Compact at once.
    /// </summary>
    protected bool AutoCompactFlag;

    /// <summary>
    /// Smallest array size EnsureCapacity allocates, so the first Add gets room for two runs.
    /// </summary>
    protected int MinCapacity = 2;

    public int Capacity
    {
        get
        {
            if (Runs == null)
            {
                // Runs is null on a fresh list, on an empty clone and after TrimExcess on an empty
                // list.
                return 0;
            }
            return Runs.Length;
        }
    }

    public TypedTextSpan<T0> this[int index]
    {
        get
        {
            // Indexes the backing array directly, so the bound is Capacity rather than Count.
            return Runs[index];
        }
        set
        {
            Runs[index] = value;
        }
    }

    public int Count => RunCount;

    public bool IsEmpty => RunCount == 0;

    public int End
    {
        get
        {
            if (IsEmpty)
            {
                return 0;
            }
            // Runs are sorted, so the last run's End is the rightmost covered column plus one.
            return Runs[Count - 1].End;
        }
    }

    public CellRange4 Bounds
    {
        get
        {
            // The rectangle is rebuilt only when SummaryValid is false, then reused. Columns come
            // from the first and last runs alone, because runs are sorted. Rows take the lowest
            // first-segment Start and the highest last-segment End across all maps. Example: runs
            // [2,5) with rows 1..4 and [5,9) with rows 0..3 give Row 0, Column 2, RowCount 4,
            // ColumnCount 7.
            if (!SummaryValid)
            {
                SummaryValid = true;
                if (IsEmpty)
                {
                    Summary = default(CellRange4);
                }
                else
                {
                    int firstStart = Runs[0].Start;
                    int lastEnd = Runs[Count - 1].End;
                    int minRow = Runs[0].Values[0].Start;
                    int maxRow = Runs[0].Values[Runs[0].Values.Count - 1].End;
                    for (int i = 1; i < Count; i++)
                    {
                        if (minRow > Runs[i].Values[0].Start)
                        {
                            minRow = Runs[i].Values[0].Start;
                        }
                        int rowEnd = Runs[i].Values[Runs[i].Values.Count - 1].End;
                        if (maxRow < rowEnd)
                        {
                            maxRow = rowEnd;
                        }
                    }
                    Summary = new CellRange4
                    {
                        Row = minRow,
                        Column = firstStart,
                        RowCount = maxRow - minRow,
                        ColumnCount = lastEnd - firstStart
                    };
                }
            }
            return Summary;
        }
    }

    public T0 DefaultValue
    {
        get
        {
            return Fallback;
        }
        set
        {
            // The default can change only while the list is empty. Once runs exist it throws, so
            // stored runs and maps never disagree with Fallback.
            if (RunCount > 0)
            {
                throw new InvalidOperationException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionCoreInvalidDefaultValue2);
            }
            Fallback = value;
        }
    }

    public bool AutoCompact
    {
        get
        {
            return AutoCompactFlag;
        }
        set
        {
            if (AutoCompactFlag != value)
            {
                AutoCompactFlag = value;
                // Only the switch from off to on does work. Turning it off leaves the runs as they
                // are.
                if (AutoCompactFlag)
                {
                    Compact();
                }
            }
        }
    }

    /// <summary>
    /// Leaves Fallback at default(T0) and AutoCompact off.
    /// </summary>
    public RunList()
    {
    }

    public RunList(T0 defaultValue, bool autoCompact)
    {
        Fallback = defaultValue;
        AutoCompactFlag = autoCompact;
    }

    /// <summary>
    /// Every segment is re-applied through SetRegion on a cleared list with rows and columns swapped,
    /// as IntervalList.Rebuild does, so the runs then stand for rows and their segments for columns.
    /// </summary>
    public void Rebuild()
    {
        // The clone is needed because Clear only resets RunCount and keeps the array. SetRegion
        // would otherwise overwrite runs that the loop is still reading.
        RunList<T0> snapshot = Clone();
        Clear();
        foreach (TypedTextSpan<T0> run in snapshot)
        {
            foreach (TaggedSpan<T0> segment in run.Values)
            {
                SetRegion(new CellRange4(run.Start, segment.Start, run.Length, segment.Length), segment.Tag);
            }
        }
    }

    public T0 GetValueFlagged(int row, int column, out bool usedDefault)
    {
        // Uses the same gap test as GetValue. Inside a run, the map's ValueAt decides usedDefault.
        int index = FindRunIndex(column);
        if (index < 0 || column < Runs[index].Start)
        {
            usedDefault = true;
            return Fallback;
        }
        return Runs[index].Values.ValueAt(row, out usedDefault);
    }

    public T0 GetValue(int row, int column)
    {
        // FindRunIndex returns -1 past the last run, or the next run's index when column falls in
        // a gap. Both cases answer Fallback; otherwise the run's map gives the value for row.
        int index = FindRunIndex(column);
        if (index < 0 || column < Runs[index].Start)
        {
            return Fallback;
        }
        return Runs[index].Values.ValueAt(row);
    }

    public void CollectValues(HashSet<T0> values)
    {
        // Adds into the caller's set, so values already present stay and each value is counted
        // once.
        for (int i = 0; i < RunCount; i++)
        {
            Runs[i].Values.CollectValues(values);
        }
    }

    public List<T0> DistinctValues()
    {
        // The list order follows the HashSet and is unspecified. The Fallback shows up only if
        // some map holds it as a segment value.
        HashSet<T0> hashSet = new HashSet<T0>();
        for (int i = 0; i < RunCount; i++)
        {
            Runs[i].Values.CollectValues(hashSet);
        }
        return hashSet.ToList();
    }

    public List<T0> ValuesIn(CellRange4 range)
    {
        List<T0> list = new List<T0>();
        // range is a local copy, so normalizing it does not affect the caller's value.
        range.Normalize();
        if (RunCount == 0)
        {
            return list;
        }
        // A range wholly left of the first run or right of the last one touches nothing, and an
        // empty list comes back.
        if (range.EndColumn <= Runs[0].Start || range.FirstColumn >= Runs[RunCount - 1].End)
        {
            return list;
        }
        HashSet<T0> hashSet = new HashSet<T0>();
        for (int i = FindRunIndex(range.Column); i < RunCount; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            // Runs are sorted, so the first run starting at or after the range's end column stops
            // the scan.
            if (range.EndColumn <= run.Start)
            {
                break;
            }
            run.Values.CollectValuesInRange(range.Row, range.RowCount, hashSet);
        }
        list.AddRange(hashSet);
        return list;
    }

    public List<T0> ValuesInRegions(IEnumerable<CellRange4> ranges)
    {
        List<T0> list = new List<T0>();
        if (RunCount == 0)
        {
            return list;
        }
        HashSet<T0> hashSet = new HashSet<T0>();
        foreach (CellRange4 item in ranges)
        {
            // Each region is checked and collected on its own into one shared set, so a value
            // found in several regions appears once.
            item.Normalize();
            if (item.EndColumn > Runs[0].Start && item.FirstColumn < Runs[RunCount - 1].End)
            {
                for (int i = FindRunIndex(item.Column); i < RunCount; i++)
                {
                    TypedTextSpan<T0> run = Runs[i];
                    if (item.EndColumn <= run.Start)
                    {
                        break;
                    }
                    run.Values.CollectValuesInRange(item.Row, item.RowCount, hashSet);
                }
            }
        }
        list.AddRange(hashSet);
        return list;
    }

    public void Add(TypedTextSpan<T0> column, bool autoMerge = true)
    {
        // Appends after the last run. A Start below the last run's End throws ArgumentException,
        // so callers must add runs in column order.
        if (RunCount > 0)
        {
            TypedTextSpan<T0> last = Runs[RunCount - 1];
            if (last.End > column.Start)
            {
                throw new ArgumentException("column");
            }
            // With autoMerge, a run that touches the last one and has an equal map only widens the
            // last run, and the passed run object is not stored.
            if (autoMerge && last.End == column.Start && last.Values.Equals(column.Values))
            {
                last.End = column.End;
                return;
            }
        }
        EnsureCapacity(RunCount + 1);
        Runs[RunCount] = column;
        RunCount++;
    }

    public void Add(int colIndex, int colCount, RangeMap<T0> rows, bool autoMerge = true)
    {
        // Wraps rows as the map of a new run over colCount columns from colIndex. The map is
        // assigned to the run, and the run takes its default and flag from rows.
        TypedTextSpan<T0> column = new TypedTextSpan<T0>(rows.DefaultValue, rows.IsSparse)
        {
            Start = colIndex,
            Length = colCount,
            Values = rows
        };
        Add(column, autoMerge);
    }

    public void InsertRun(int index, TypedTextSpan<T0> run)
    {
        // Moves the tail one slot right. The caller must pick an index that keeps the columns
        // sorted.
        EnsureCapacity(RunCount + 1);
        Array.Copy(Runs, index, Runs, index + 1, RunCount - index);
        Runs[index] = run;
        RunCount++;
    }

    public void InsertGap(int index, int count)
    {
        // The opened slots are left null but counted in RunCount, so the caller must fill every
        // one before anything reads them, as SetRegion does right after.
        EnsureCapacity(RunCount + count);
        Array.Copy(Runs, index, Runs, index + count, RunCount - index);
        Array.Clear(Runs, index, count);
        RunCount += count;
    }

    public void SplitAndOffset(int position, int offset)
    {
        // Shifts every column at or after position by offset. When position falls inside a run,
        // that run is split first so only its right part moves. Example: run [2,8), position 5,
        // offset 3 gives [2,5) and [8,11). A position in a gap shifts the next run and all runs
        // after it, and a position past the last run does nothing.
        int index = FindRunIndex(position);
        if (index < 0)
        {
            return;
        }
        if (position > Runs[index].Start)
        {
            // The clone placed at index keeps the left part, and the original, now at index+1,
            // keeps the right part.
            InsertRun(index, Runs[index].Clone());
            Runs[index].End = position;
            index++;
            Runs[index].Start = position;
        }
        for (int i = index; i < RunCount; i++)
        {
            Runs[i].Shift(offset);
        }
    }

    public void ShiftPayloads(int position, int count)
    {
        // Passes position and count to every run's map. Column spans are untouched, so no run has
        // to be split; InsertShift uses this when rows are inserted.
        for (int i = 0; i < RunCount; i++)
        {
            Runs[i].Values.ClearRange(position, count);
        }
    }

    public void RemoveRuns(int index, int count = 1)
    {
        // Slots past the new RunCount keep stale references. They lie outside the live range and
        // are overwritten by later inserts.
        if (count > 0)
        {
            Array.Copy(Runs, index + count, Runs, index, RunCount - index - count);
            RunCount -= count;
        }
    }

    /// <summary>
    /// Removes count columns from position and pulls later runs left by count. Example: runs [0,4),
    /// [6,8) and [10,14) with DeleteRange(3, 8) delete columns 3..10. The first run becomes [0,3),
    /// [6,8) goes away, and [10,14) is cut to [11,14) and shifted to [3,6). If its map equals the
    /// first run's map, the two then join as [0,6).
    /// </summary>
    public void DeleteRange(int position, int count = 1)
    {
        int first = FindRunIndex(position);
        if (first < 0)
        {
            return;
        }
        int end = position + count;
        if (position > Runs[first].Start)
        {
            // The deleted columns sit inside one run, so that run shrinks and every later run
            // shifts left.
            if (end <= Runs[first].End)
            {
                Runs[first].Length -= count;
                for (int i = first + 1; i < RunCount; i++)
                {
                    Runs[i].Shift(-count);
                }
                return;
            }
            Runs[first].End = position;
            first++;
        }
        // Finds the run containing the first column after the deletion, or the run after the gap
        // it falls in.
        int last = FindRunIndex(end);
        if (last < 0)
        {
            // Nothing starts after the deleted columns, so every run from first onward is dropped.
            RunCount = first;
            return;
        }
        if (end > Runs[last].Start)
        {
            Runs[last].Start = end;
        }
        for (int j = last; j < RunCount; j++)
        {
            Runs[j].Shift(-count);
        }
        // Closing the hole can make the run before the deletion touch the first run after it. When
        // their maps are equal the left one absorbs the right one, and last++ includes that run in
        // the removal.
        if (first > 0 && Runs[first - 1].End == Runs[last].Start && Runs[first - 1].Values.Equals(Runs[last].Values))
        {
            Runs[first - 1].End = Runs[last].End;
            last++;
        }
        RemoveRuns(first, last - first);
    }

    /// <summary>
    /// Deletes count positions from every run's row map at position (rows deleted: DeleteShift,
    /// ShowRowAt; ShiftPayloads opens them). Runs whose map ends up with no segments are
    /// removed. The walk goes from the end, so removals do not shift runs that are still unvisited.
    /// </summary>
    public void InsertSpaceAt(int position, int count = 1)
    {
        for (int index = RunCount - 1; index >= 0; index--)
        {
            Runs[index].Values.DeleteSpan(position, count);
            if (Runs[index].Values.Count == 0)
            {
                RemoveRuns(index, 1);
            }
        }
    }

    /// <summary>
    /// Inserts space inside a band and pushes the band's cells aside. With alongColumns, rows
    /// row..row+rowCount-1 across all columns are cropped from a clone, and cells at or after
    /// column shift right by columnCount. Otherwise, columns column..column+columnCount-1 across
    /// all rows shift down by rowCount. The band is then cleared here and the shifted clone
    /// overlaid, and the result is true only when the band held cells.
    /// </summary>
    public bool InsertShift(int row, int column, int rowCount, int columnCount, bool alongColumns)
    {
        bool result = false;
        if (IsEmpty)
        {
            return result;
        }
        CellRange4 region = default(CellRange4);
        RunList<T0> moved = Clone();
        if (alongColumns)
        {
            region.Row = row;
            region.Column = 0;
            region.RowCount = rowCount;
            region.ColumnCount = int.MaxValue;
            moved.RemoveRegion(region);
            if (!moved.IsEmpty)
            {
                // Example: row 2, rowCount 1, column 4, columnCount 3. Cells of row 2 at column 4
                // and beyond move to column 7 and beyond, while other rows keep their places.
                moved.SplitAndOffset(column, columnCount);
                ClearRegion(region);
                Overlay(moved);
                result = true;
            }
        }
        else
        {
            region.Row = 0;
            region.Column = column;
            region.RowCount = int.MaxValue;
            region.ColumnCount = columnCount;
            moved.RemoveRegion(region);
            if (!moved.IsEmpty)
            {
                moved.ShiftPayloads(row, rowCount);
                ClearRegion(region);
                Overlay(moved);
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Mirror of InsertShift for deletion. In the cropped clone, DeleteRange removes columnCount
    /// columns at column, or InsertSpaceAt removes rowCount rows at row. Cells past the deleted
    /// part move back to close the hole before the band is cleared here and the clone overlaid.
    /// </summary>
    public bool DeleteShift(int row, int column, int rowCount, int columnCount, bool alongColumns)
    {
        bool result = false;
        if (IsEmpty)
        {
            return result;
        }
        CellRange4 region = default(CellRange4);
        RunList<T0> moved = Clone();
        if (alongColumns)
        {
            region.Row = row;
            region.Column = 0;
            region.RowCount = rowCount;
            region.ColumnCount = int.MaxValue;
            moved.RemoveRegion(region);
            if (!moved.IsEmpty)
            {
                // Example: row 2, rowCount 1, column 4, columnCount 3. Cells of row 2 in columns
                // 4..6 vanish, and those from column 7 on move to column 4 on.
                moved.DeleteRange(column, columnCount);
                ClearRegion(region);
                Overlay(moved);
                result = true;
            }
        }
        else
        {
            region.Row = 0;
            region.Column = column;
            region.RowCount = int.MaxValue;
            region.ColumnCount = columnCount;
            moved.RemoveRegion(region);
            if (!moved.IsEmpty)
            {
                moved.InsertSpaceAt(row, rowCount);
                ClearRegion(region);
                Overlay(moved);
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Drops runs whose map has no segments, merges equal neighbours in each remaining map (keeping
    /// default-valued segments), and joins touching runs
    /// with equal maps. Survivors are packed to the front in order.
    /// </summary>
    public void RemoveEmpty()
    {
        int last = -1;
        TypedTextSpan<T0> previous = null;
        for (int i = 0; i < Count; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            if (run.Values.Count == 0)
            {
                continue;
            }
            run.Values.Normalize(false);
            if (previous != null && previous.End == run.Start && previous.Values.Equals(run.Values))
            {
                // The absorbed run's slot is dropped because last is not advanced for it. Later
                // survivors are packed over it.
                previous.Length += run.Length;
                continue;
            }
            last++;
            previous = Runs[i];
            if (last != i)
            {
                Runs[last] = previous;
            }
        }
        if (Count > last + 1)
        {
            RemoveRuns(last + 1, Count - last - 1);
        }
    }

    public void Clear()
    {
        // Keeps the array so later Adds reuse its capacity. Bounds is not recomputed until
        // SummaryValid is next reset.
        RunCount = 0;
    }

    public bool Erase(CellRange4 region)
    {
        // Same as ClearRegion, including its result: true when some run had values inside the
        // region.
        return ClearRegion(region);
    }

    /// <summary>
    /// Normalizes every map with Normalize's default argument, unlike RemoveEmpty, and only then
    /// drops runs whose map became empty. It also joins touching survivors with equal maps and
    /// packs them to the front.
    /// </summary>
    public void Compact()
    {
        int last = -1;
        TypedTextSpan<T0> previous = null;
        for (int i = 0; i < Count; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            run.Values.Normalize();
            if (run.Values.Count != 0)
            {
                if (previous != null && previous.End == run.Start && previous.Values.Equals(run.Values))
                {
                    previous.Length += run.Length;
                    continue;
                }
                last++;
                previous = Runs[i];
                if (last != i)
                {
                    Runs[last] = previous;
                }
            }
        }
        if (Count > last + 1)
        {
            RemoveRuns(last + 1, Count - last - 1);
        }
    }

    /// <summary>
    /// Copies the source block of this list into target in destination. The block is cropped from a
    /// clone, target is erased in destination, and the block is moved by the row and column
    /// distance between the two corners. It is then repeated to fill target before being overlaid.
    /// If the source held nothing, the result is only whether the erase cleared something;
    /// otherwise it is true.
    /// </summary>
    public bool CopyRegionInto(CellRange4 source, CellRange4 target, RunList<T0> destination)
    {
        RunList<T0> copy = Clone();
        copy.RemoveRegion(source);
        bool result = destination.Erase(target);
        if (copy.IsEmpty)
        {
            return result;
        }
        copy.OffsetRows(target.Row - source.Row, target.Column - source.Column);
        // A taller target has each map repeat its source rows down to target.RowCount.
        if (target.RowCount > source.RowCount)
        {
            foreach (TypedTextSpan<T0> item in copy)
            {
                item.Values.TileInto(target.Row, source.RowCount, target.Row, target.RowCount, item.Values);
            }
        }
        // Whole copies only, through integer division. Example: source 3 columns wide and target 7
        // wide give repeat 2: one extra copy is placed 3 columns to the right, and the seventh
        // target column gets nothing.
        int repeat = target.ColumnCount / source.ColumnCount;
        if (repeat > 1)
        {
            RunList<T0> pattern = copy.Clone();
            for (int i = 1; i < repeat; i++)
            {
                RunList<T0> tile = pattern.Clone();
                tile.OffsetRows(0, source.ColumnCount * i);
                copy.Overlay(tile);
            }
        }
        destination.Overlay(copy);
        return true;
    }

    /// <summary>
    /// Merges other into this list by walking both sorted arrays in order of Start and building the
    /// result in list, where current tracks the last run written. other is not changed, because its
    /// runs are cloned first, but this list's run objects are reused and edited in place.
    /// Overlapped columns get RangeMap.Union of the two maps, and the parts outside an overlap keep
    /// their own map.
    /// </summary>
    public void Overlay(RunList<T0> other)
    {
        if (other.IsEmpty)
        {
            return;
        }
        SummaryValid = false;
        if (IsEmpty)
        {
            // An empty list can take clones of other's runs directly, because they are already
            // sorted and disjoint.
            foreach (TypedTextSpan<T0> item in other)
            {
                Add(item.Clone());
            }
            return;
        }
        RunList<T0> incoming = other.Clone();
        List<TypedTextSpan<T0>> list = new List<TypedTextSpan<T0>>();
        int ownIndex = 0;
        int otherIndex = 0;
        // Placeholder only. The first pass always appends, because list is empty, and replaces it.
        TypedTextSpan<T0> current = new TypedTextSpan<T0>(Fallback, AutoCompactFlag);
        while (ownIndex < RunCount || otherIndex < incoming.RunCount)
        {
            bool fromSelf = true;
            TypedTextSpan<T0> next;
            if (ownIndex < RunCount)
            {
                if (otherIndex < incoming.RunCount)
                {
                    TypedTextSpan<T0> own = Runs[ownIndex];
                    TypedTextSpan<T0> theirs = incoming.Runs[otherIndex];
                    // On equal starts this list's run is taken first, so an incoming run is always
                    // compared against an existing one.
                    if (own.Start <= theirs.Start)
                    {
                        next = own;
                        ownIndex++;
                    }
                    else
                    {
                        next = theirs;
                        otherIndex++;
                        fromSelf = false;
                    }
                }
                else
                {
                    next = Runs[ownIndex];
                    ownIndex++;
                }
            }
            else
            {
                next = incoming.Runs[otherIndex];
                otherIndex++;
                fromSelf = false;
            }
            if (list.Count == 0 || next.Start > current.End)
            {
                list.Add(next);
                current = next;
                continue;
            }
            // Equal maps need no union; current just widens to cover both. Example: [0,5) and
            // [3,8) with equal maps become [0,8).
            if (next.Values.Equals(current.Values))
            {
                current.Length = Math.Max(current.End, next.End) - current.Start;
                continue;
            }
            // Touching runs with different maps stay separate.
            if (next.Start == current.End)
            {
                list.Add(next);
                current = next;
                continue;
            }
            RangeMap<T0> merged;
            // Whichever of the two came first in the walk, this list's map is passed first and the
            // incoming map second, so Union always sees the same precedence.
            if (fromSelf)
            {
                merged = RangeMap<T0>.Union(next.Values, current.Values);
            }
            else
            {
                merged = RangeMap<T0>.Union(current.Values, next.Values);
            }
            // The union adds nothing to current's map. Only next's part beyond current.End, if
            // any, is kept, as a run starting at current.End.
            if (merged.Equals(current.Values))
            {
                if (next.End > current.End)
                {
                    next.SetBounds(current.End, next.End);
                    list.Add(next);
                    current = next;
                }
            }
            else if (next.Start == current.Start)
            {
                // Same start, with next ending first. The shared columns take merged, either by
                // widening the run before current when it touches and already holds merged, or as
                // next placed before current. current then keeps [next.End, current.End).
                if (next.End < current.End)
                {
                    if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && list[list.Count - 2].Values.Equals(merged))
                    {
                        list[list.Count - 2].Length += next.Length;
                        current.SetBounds(next.End, current.End);
                    }
                    else
                    {
                        next.Values = merged;
                        list.Insert(list.Count - 1, next);
                        current.SetBounds(next.End, current.End);
                    }
                }
                else if (next.End == current.End)
                {
                    if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && list[list.Count - 2].Values.Equals(merged))
                    {
                        list[list.Count - 2].Length += next.Length;
                        current = list[list.Count - 2];
                        list.RemoveAt(list.Count - 1);
                    }
                    else
                    {
                        current.Values = merged;
                    }
                }
                else if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && list[list.Count - 2].Values.Equals(merged))
                {
                    if (!next.Values.Equals(merged))
                    {
                        list[list.Count - 2].Length += current.Length;
                        current.SetBounds(current.End, next.End);
                        current.Values = next.Values;
                    }
                    else
                    {
                        list[list.Count - 2].End = next.End;
                        current = list[list.Count - 2];
                        list.RemoveAt(list.Count - 1);
                    }
                }
                else
                {
                    // current takes merged over the shared columns. next keeps the rest unless its
                    // map equals merged, in which case current widens to next.End.
                    current.Values = merged;
                    if (!next.Values.Equals(merged))
                    {
                        next.SetBounds(current.End, next.End);
                        list.Add(next);
                        current = next;
                    }
                    else
                    {
                        current.SetBounds(current.Start, next.End);
                    }
                }
            }
            else if (next.End < current.End)
            {
                int oldEnd = current.End;
                current.Length = next.Start - current.Start;
                next.Values = merged;
                list.Add(next);
                current = new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                {
                    Values = new RangeMap<T0>(current.Values, Fallback, AutoCompactFlag)
                };
                current.SetBounds(next.End, oldEnd);
                list.Add(current);
            }
            else if (next.End == current.End)
            {
                current.Length = next.Start - current.Start;
                next.Values = merged;
                list.Add(next);
                current = next;
            }
            else
            {
                // next starts inside current and runs past it. The overlap [next.Start, oldEnd)
                // becomes its own run with merged, unless merged equals next's map, in which case
                // next covers it unchanged.
                int oldEnd = current.End;
                current.End = next.Start;
                if (!merged.Equals(next.Values))
                {
                    list.Add(new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = next.Start,
                        Length = oldEnd - next.Start,
                        Values = merged
                    });
                    next.SetBounds(oldEnd, next.End);
                }
                list.Add(next);
                current = next;
            }
        }
        // The array is sized exactly to the result, so the next insert grows it.
        Runs = list.ToArray();
        RunCount = Runs.Length;
    }

    public bool SetCell(int row, int column, T0 value)
    {
        // A single cell is a one-by-one region, so it follows every SetRegion rule.
        return SetRegion(new CellRange4(row, column, 1, 1), value);
    }

    /// <summary>
    /// Writes value over every cell of range. It finds the run at the range's first column, then
    /// handles three cases: the range lies in a gap or inside one run, it ends inside or at the end
    /// of run, or it spans past run. Afterwards it tries TryMerge or TryMergeEdit with neighbours
    /// so equal touching runs join. The result is false only when AssignAt or the subset assignment
    /// reports a negative result for the run being edited.
    /// </summary>
    public bool SetRegion(CellRange4 range, T0 value)
    {
        range.Normalize();
        SummaryValid = false;
        // With AutoCompact on, writing the default is the same as clearing, so this path never
        // stores the default as a segment.
        if (AutoCompactFlag && value.Equals(Fallback))
        {
            return ClearRegion(range);
        }
        if (RunCount == 0)
        {
            Add(CreateRun(range, value));
            return true;
        }
        int index = FindRunIndex(range.Column);
        // The range starts at or past the last run's End. The last run may absorb it through
        // TryMergeEdit; otherwise a new run is appended, which Add accepts because the new Start
        // is not below the last End.
        if (index < 0)
        {
            if (!Runs[RunCount - 1].TryMergeEdit(range, value))
            {
                Add(CreateRun(range, value));
            }
            return true;
        }
        TypedTextSpan<T0> run = Runs[index];
        if (range.EndColumn <= run.End)
        {
            // The whole range lies in the gap before run. It is offered to the previous run, then
            // to run, and becomes a new run only if neither takes it.
            if (range.EndColumn <= run.Start)
            {
                if (index == 0)
                {
                    if (!run.TryMergeEdit(range, value))
                    {
                        InsertRun(index, CreateRun(range, value));
                    }
                }
                else
                {
                    TypedTextSpan<T0> previous = Runs[index - 1];
                    if (!previous.TryMergeEdit(range, value))
                    {
                        if (!run.TryMergeEdit(range, value))
                        {
                            InsertRun(index, CreateRun(range, value));
                        }
                    }
                    else if (previous.TryMerge(run))
                    {
                        RemoveRuns(index);
                    }
                }
            }
            else
            {
                if (range.FirstColumn >= run.Start && range.EndColumn <= run.End)
                {
                    // The range covers exactly run's columns, so only run's map changes. The run
                    // is then offered to its neighbours, because the new map may now equal one of
                    // theirs.
                    if (range.FirstColumn == run.Start && range.ColumnCount == run.Length)
                    {
                        if (run.Values.AssignAt(range.Row, range.RowCount, value) < 0)
                        {
                            return false;
                        }
                        if (index == 0)
                        {
                            if (index < RunCount - 1 && run.TryMerge(Runs[index + 1]))
                            {
                                RemoveRuns(index + 1);
                            }
                        }
                        else
                        {
                            TypedTextSpan<T0> previous = Runs[index - 1];
                            if (index == RunCount - 1)
                            {
                                if (previous.TryMerge(run))
                                {
                                    RemoveRuns(index);
                                }
                            }
                            else if (previous.TryMerge(run))
                            {
                                if (previous.TryMerge(Runs[index + 1]))
                                {
                                    RemoveRuns(index, 2);
                                }
                                else
                                {
                                    RemoveRuns(index);
                                }
                            }
                            else if (run.TryMerge(Runs[index + 1]))
                            {
                                RemoveRuns(index + 1);
                            }
                        }
                        return true;
                    }
                    // The range covers part of run's columns. The edited map comes back as updated
                    // and is carried by a new middle run, while the parts of run outside the range
                    // keep run's map.
                    if (run.Values.AssignWithOverflow(range.Row, range.RowCount, value, out var updated) < 0)
                    {
                        return false;
                    }
                    TypedTextSpan<T0> middle = new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = range.FirstColumn,
                        Length = range.ColumnCount
                    };
                    middle.Values = updated;
                    if (range.FirstColumn > run.Start)
                    {
                        if (range.EndColumn < run.End)
                        {
                            // Range strictly inside run. Two slots are opened before run, which
                            // moves to index+2. A clone of it becomes the left part, middle takes
                            // the range and run itself keeps the right part. Example: run [0,10)
                            // and range columns [3,6) give [0,3), [3,6) and [6,10).
                            InsertGap(index, 2);
                            Runs[index] = Runs[index + 2].Clone();
                            Runs[index].SetBounds(run.Start, range.FirstColumn);
                            Runs[index + 2].SetBounds(range.EndColumn, run.End);
                            Runs[index + 1] = middle;
                        }
                        else
                        {
                            // The range reaches run.End, so run keeps the left part. middle goes
                            // after it, either merged into the next run or inserted as a new run.
                            Runs[index].SetBounds(run.Start, range.FirstColumn);
                            if (index == RunCount - 1 || !Runs[index + 1].TryMerge(middle))
                            {
                                InsertRun(index + 1, middle);
                            }
                        }
                    }
                    else
                    {
                        // The range starts at run.Start, so run keeps the right part. middle goes
                        // before it, merged into the previous run or inserted.
                        Runs[index].SetBounds(range.EndColumn, run.End);
                        if (index == 0 || !Runs[index - 1].TryMerge(middle))
                        {
                            InsertRun(index, middle);
                        }
                    }
                    return true;
                }
                // The range begins in the gap before run and ends inside it. before is the gap
                // part, [range.Column, run.Start), and leading is run's covered part with the
                // edited map.
                if (range.EndColumn < run.End)
                {
                    if (run.Values.AssignWithOverflow(range.Row, range.RowCount, value, out var overlap) >= 0)
                    {
                        TypedTextSpan<T0> leading = new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                        {
                            Start = run.Start,
                            Length = range.EndColumn - run.Start
                        };
                        leading.Values = overlap;
                        CellRange4 before = range;
                        before.ColumnCount = run.Start - range.Column;
                        run.SetBounds(range.EndColumn, run.End);
                        // If leading can absorb the gap part, the widened leading may then join
                        // the previous run. Otherwise the gap part goes to the previous run or
                        // becomes its own run, placed ahead of leading.
                        if (leading.TryMergeEdit(before, value))
                        {
                            if (index == 0 || !Runs[index - 1].TryMerge(leading))
                            {
                                InsertRun(index, leading);
                            }
                        }
                        else if (index == 0 || !Runs[index - 1].TryMergeEdit(before, value))
                        {
                            InsertGap(index, 2);
                            Runs[index] = CreateRun(before, value);
                            Runs[index + 1] = leading;
                        }
                        else
                        {
                            InsertRun(index, leading);
                        }
                    }
                    else if (run.TryMergeEdit(range, value))
                    {
                        if (index > 0 && Runs[index - 1].TryMerge(run))
                        {
                            RemoveRuns(index);
                        }
                    }
                    else
                    {
                        // Otherwise only the gap part is written, into the previous run or as a
                        // new run.
                        CellRange4 before = range;
                        before.ColumnCount = run.Start - range.Column;
                        if (index == 0 || !Runs[index - 1].TryMergeEdit(before, value))
                        {
                            InsertRun(index, CreateRun(before, value));
                        }
                    }
                }
                else
                {
                    // The range ends exactly at run.End. run's whole map takes the rows, then the
                    // gap part is offered to run, to the previous run, or becomes a new run.
                    CellRange4 before = range;
                    before.ColumnCount = run.Start - range.Column;
                    run.Values.AssignAt(range.Row, range.RowCount, value);
                    if (run.TryMergeEdit(before, value))
                    {
                        if (index > 0 && Runs[index - 1].TryMerge(run))
                        {
                            RemoveRuns(index);
                        }
                    }
                    else if (index == 0 || !Runs[index - 1].TryMergeEdit(before, value))
                    {
                        InsertRun(index, CreateRun(before, value));
                    }
                }
            }
            return true;
        }
        // The range spans past run.End. New and edited runs are collected in replacement, which
        // later takes the place of the old slots strictly between lower and upper. tail is the run
        // that the next piece tries to join.
        int lower = index - 1;
        int upper = RunCount;
        List<TypedTextSpan<T0>> replacement = new List<TypedTextSpan<T0>>();
        TypedTextSpan<T0> tail = run;
        // The range starts in the gap before run. A new run covers the gap, and run, after taking
        // the rows, is merged into it when possible.
        if (range.FirstColumn < run.Start)
        {
            CellRange4 lead = range;
            lead.ColumnCount = run.Start - range.FirstColumn;
            tail = CreateRun(lead, value);
            replacement.Add(tail);
            run.Values.AssignAt(range.Row, range.RowCount, value);
            if (!tail.TryMerge(run))
            {
                tail = run;
                replacement.Add(run);
            }
        }
        else if (range.FirstColumn == run.Start)
        {
            if (run.Values.AssignAt(range.Row, range.RowCount, value) >= 0)
            {
                tail = run;
                replacement.Add(tail);
            }
            else
            {
                // The assignment into run reported a negative result. run stays outside the
                // replaced block, and later pieces are still offered to it through tail.
                lower = index;
            }
        }
        else
        {
            // The range starts inside run. The covered part becomes a new run carrying rest, while
            // run keeps its left part and stays outside the replaced block.
            if (run.Values.AssignWithOverflow(range.Row, range.RowCount, value, out var rest) >= 0)
            {
                tail = new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                {
                    Start = range.FirstColumn,
                    Length = run.End - range.FirstColumn
                };
                tail.Values = rest;
                replacement.Add(tail);
                run.Length = range.FirstColumn - run.Start;
            }
            lower = index;
        }
        for (int i = index + 1; i < RunCount; i++)
        {
            TypedTextSpan<T0> next = Runs[i];
            // The range ends in the gap before next. A filler run of value reaches EndColumn, and
            // next stays untouched at upper.
            if (range.EndColumn <= next.Start)
            {
                CellRange4 gap = range;
                gap.Column = tail.End;
                gap.ColumnCount = range.EndColumn - gap.Column;
                TypedTextSpan<T0> filler = CreateRun(gap, value);
                if (!tail.TryMerge(filler))
                {
                    tail = filler;
                    replacement.Add(tail);
                }
                upper = i;
                break;
            }
            // A gap between tail and next inside the range is filled with a run of value.
            if (next.Start > tail.End)
            {
                CellRange4 gap = range;
                gap.Column = tail.End;
                gap.ColumnCount = next.Start - gap.Column;
                TypedTextSpan<T0> filler = CreateRun(gap, value);
                if (!tail.TryMerge(filler))
                {
                    tail = filler;
                    replacement.Add(tail);
                }
            }
            // next straddles the range end. Its covered part becomes piece, and next keeps the
            // columns from EndColumn on.
            if (range.EndColumn < next.End)
            {
                if (next.Values.AssignWithOverflow(range.Row, range.RowCount, value, out var covered) >= 0)
                {
                    TypedTextSpan<T0> piece = new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = next.Start,
                        Length = range.EndColumn - next.Start
                    };
                    piece.Values = covered;
                    if (tail == null || !tail.TryMerge(piece))
                    {
                        tail = piece;
                        replacement.Add(tail);
                    }
                    next.SetBounds(range.EndColumn, next.End);
                }
                upper = i;
                break;
            }
            // The range ends exactly at next.End, so next is replaced when its assignment succeeds
            // and kept outside the block otherwise.
            if (range.EndColumn == next.End)
            {
                if (next.Values.AssignAt(range.Row, range.RowCount, value) >= 0)
                {
                    if (tail == null || !tail.TryMerge(next))
                    {
                        tail = next;
                        replacement.Add(tail);
                    }
                    upper = i + 1;
                    break;
                }
                upper = i;
                break;
            }
            // next lies wholly inside the range, so its map takes the rows and it joins the
            // replacement.
            next.Values.AssignAt(range.Row, range.RowCount, value);
            if (tail == null || !tail.TryMerge(next))
            {
                tail = next;
                replacement.Add(tail);
            }
        }
        // The range reaches past the last run, so a trailing run of value covers the remaining
        // columns.
        if (upper == RunCount && range.EndColumn > tail.End)
        {
            CellRange4 trailing = range;
            trailing.Column = tail.End;
            trailing.ColumnCount = range.EndColumn - trailing.Column;
            TypedTextSpan<T0> last = CreateRun(trailing, value);
            if (!tail.TryMerge(last))
            {
                tail = last;
                replacement.Add(tail);
            }
        }
        if (replacement.Count > 0)
        {
            // The runs just outside the block may join the replacement's ends. When they do, the
            // block widens so their old slots are overwritten too.
            if (lower >= 0 && replacement[0].TryMerge(Runs[lower]))
            {
                lower--;
            }
            if (upper < RunCount && replacement[replacement.Count - 1].TryMerge(Runs[upper]))
            {
                upper++;
            }
        }
        // Size change of the block. Example: lower 0 and upper 3 hold two old slots; three
        // replacements give delta 1, so one slot opens at 3 and slots 1..3 are written.
        int delta = replacement.Count - (upper - lower - 1);
        if (delta > 0)
        {
            InsertGap(upper, delta);
        }
        else if (delta < 0)
        {
            RemoveRuns(lower + 1, -delta);
        }
        for (int j = 0; j < replacement.Count; j++)
        {
            Runs[lower + 1 + j] = replacement[j];
        }
        return true;
    }

    /// <summary>
    /// Each TextSpan in ranges supplies columns from its Start and Length and rows from its
    /// Formats, and every segment built from them gets value. The runs are gathered in a separate
    /// list and overlaid, so existing cells outside these rows keep their values. With AutoCompact
    /// on, a write of Fallback subtracts the ranges instead.
    /// </summary>
    public void SetFromRanges(IntervalList ranges, T0 value)
    {
        if (ranges == null || ranges.IsEmpty)
        {
            return;
        }
        if (AutoCompactFlag && value.Equals(Fallback))
        {
            SubtractRanges(ranges);
            return;
        }
        RunList<T0> incoming = new RunList<T0>(Fallback, AutoCompactFlag);
        for (int i = 0; i < ranges.Count; i++)
        {
            TextSpan span = ranges[i];
            TypedTextSpan<T0> run = new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
            {
                Start = span.Start,
                Length = span.Length
            };
            for (int j = 0; j < span.Formats.Count; j++)
            {
                TaggedSpan<T0> segment;
                segment = new TaggedSpan<T0>
                {
                    Start = span.Formats[j].Start,
                    Length = span.Formats[j].Length,
                    Tag = value
                };
                run.Values.AddSegment(segment, true);
            }
            // Add merges touching spans whose maps are equal, so the overlay sees fewer runs.
            incoming.Add(run);
        }
        Overlay(incoming);
    }

    /// <summary>
    /// Uses the same walk and case split as Overlay. Overlapped columns get RangeMap.Combine with
    /// the caller's combine function instead of Union. Overlapping runs with equal maps are not
    /// widened up front but go through Combine like any other overlap.
    /// </summary>
    public void MergeWith(RunList<T0> other, Func<T0, T0, T0> combine)
    {
        if (other.IsEmpty)
        {
            return;
        }
        SummaryValid = false;
        if (IsEmpty)
        {
            foreach (TypedTextSpan<T0> item in other)
            {
                Add(item.Clone());
            }
            return;
        }
        RunList<T0> incoming = other.Clone();
        List<TypedTextSpan<T0>> list = new List<TypedTextSpan<T0>>();
        int ownIndex = 0;
        int otherIndex = 0;
        TypedTextSpan<T0> current = new TypedTextSpan<T0>(Fallback, AutoCompactFlag);
        while (ownIndex < RunCount || otherIndex < incoming.RunCount)
        {
            bool fromSelf = true;
            TypedTextSpan<T0> next;
            if (ownIndex < RunCount)
            {
                if (otherIndex < incoming.RunCount)
                {
                    TypedTextSpan<T0> own = Runs[ownIndex];
                    TypedTextSpan<T0> theirs = incoming.Runs[otherIndex];
                    if (own.Start <= theirs.Start)
                    {
                        next = own;
                        ownIndex++;
                    }
                    else
                    {
                        next = theirs;
                        otherIndex++;
                        fromSelf = false;
                    }
                }
                else
                {
                    next = Runs[ownIndex];
                    ownIndex++;
                }
            }
            else
            {
                next = incoming.Runs[otherIndex];
                otherIndex++;
                fromSelf = false;
            }
            if (list.Count == 0 || next.Start > current.End)
            {
                list.Add(next);
                current = next;
                continue;
            }
            if (next.Start == current.End)
            {
                list.Add(next);
                current = next;
                continue;
            }
            RangeMap<T0> merged;
            // This list's map is passed first and the incoming one second, so combine gets its
            // arguments in the same order in both branches.
            if (fromSelf)
            {
                merged = RangeMap<T0>.Combine(next.Values, current.Values, combine);
            }
            else
            {
                merged = RangeMap<T0>.Combine(current.Values, next.Values, combine);
            }
            if (merged.Equals(current.Values))
            {
                if (next.End > current.End)
                {
                    next.SetBounds(current.End, next.End);
                    list.Add(next);
                    current = next;
                }
            }
            else if (next.Start == current.Start)
            {
                if (next.End < current.End)
                {
                    if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && list[list.Count - 2].Values.Equals(merged))
                    {
                        list[list.Count - 2].Length += next.Length;
                        current.SetBounds(next.End, current.End);
                    }
                    else
                    {
                        next.Values = merged;
                        list.Insert(list.Count - 1, next);
                        current.SetBounds(next.End, current.End);
                    }
                }
                else if (next.End == current.End)
                {
                    if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && list[list.Count - 2].Values.Equals(merged))
                    {
                        list[list.Count - 2].Length += next.Length;
                        current = list[list.Count - 2];
                        list.RemoveAt(list.Count - 1);
                    }
                    else
                    {
                        current.Values = merged;
                    }
                }
                else if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && list[list.Count - 2].Values.Equals(merged))
                {
                    if (!next.Values.Equals(merged))
                    {
                        list[list.Count - 2].Length += current.Length;
                        current.SetBounds(current.End, next.End);
                        current.Values = next.Values;
                    }
                    else
                    {
                        list[list.Count - 2].End = next.End;
                        current = list[list.Count - 2];
                        list.RemoveAt(list.Count - 1);
                    }
                }
                else
                {
                    current.Values = merged;
                    if (!next.Values.Equals(merged))
                    {
                        next.SetBounds(current.End, next.End);
                        list.Add(next);
                        current = next;
                    }
                    else
                    {
                        current.SetBounds(current.Start, next.End);
                    }
                }
            }
            else if (next.End < current.End)
            {
                int oldEnd = current.End;
                current.Length = next.Start - current.Start;
                next.Values = merged;
                list.Add(next);
                current = new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                {
                    Values = new RangeMap<T0>(current.Values, Fallback, AutoCompactFlag)
                };
                current.SetBounds(next.End, oldEnd);
                list.Add(current);
            }
            else if (next.End == current.End)
            {
                current.Length = next.Start - current.Start;
                next.Values = merged;
                list.Add(next);
                current = next;
            }
            else
            {
                int oldEnd = current.End;
                current.End = next.Start;
                if (!merged.Equals(next.Values))
                {
                    list.Add(new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = next.Start,
                        Length = oldEnd - next.Start,
                        Values = merged
                    });
                    next.SetBounds(oldEnd, next.End);
                }
                list.Add(next);
                current = next;
            }
        }
        Runs = list.ToArray();
        RunCount = Runs.Length;
    }

    /// <summary>
    /// Keeps only cells present in both lists. Both arrays are walked together, and each step takes
    /// the pair of current runs and advances whichever ends first. The overlapped columns get
    /// RangeMap.Intersect with this list's map first. Example: own [0,10) against [5,8) and [9,12)
    /// gives pieces [5,8) and [9,10). Pieces with empty maps are dropped, and touching pieces with
    /// equal maps join.
    /// </summary>
    public void IntersectWith(RunList<T0> other)
    {
        if (IsEmpty)
        {
            return;
        }
        SummaryValid = false;
        if (other.IsEmpty)
        {
            if (!IsEmpty)
            {
                RunCount = 0;
            }
            return;
        }
        List<TypedTextSpan<T0>> list = new List<TypedTextSpan<T0>>();
        int i = 0;
        int j = 0;
        while (i < Count && j < other.Count)
        {
            TypedTextSpan<T0> longer = Runs[i];
            bool swapped = false;
            TypedTextSpan<T0> shorter = other.Runs[j];
            // This list's run ends first, so the two are swapped and swapped records that shorter
            // is now this list's run.
            if (longer.End < shorter.End)
            {
                TypedTextSpan<T0> temp = shorter;
                shorter = longer;
                longer = temp;
                i++;
                swapped = true;
            }
            else
            {
                j++;
            }
            if (shorter.End <= longer.Start)
            {
                continue;
            }
            int start = Math.Max(shorter.Start, longer.Start);
            int length = shorter.End - start;
            TypedTextSpan<T0> piece = new TypedTextSpan<T0>(Fallback, AutoCompactFlag);
            piece.Start = start;
            piece.Length = length;
            if (swapped)
            {
                piece.Values = RangeMap<T0>.Intersect(shorter.Values, longer.Values);
            }
            else
            {
                piece.Values = RangeMap<T0>.Intersect(longer.Values, shorter.Values);
            }
            if (piece.Values.Count > 0)
            {
                if (list.Count > 0 && list[list.Count - 1].End == piece.Start && list[list.Count - 1].Values.Equals(piece.Values))
                {
                    list[list.Count - 1].Length += piece.Length;
                    continue;
                }
                list.Add(piece);
            }
        }
        Runs = list.ToArray();
        RunCount = Runs.Length;
    }

    /// <summary>
    /// Same walk as IntersectWith against plain ranges. Each TextSpan's Formats give the rows kept
    /// in the overlapped columns, and the overlap ends at the smaller of the two Ends.
    /// </summary>
    public void IntersectWithRanges(IntervalList ranges)
    {
        if (IsEmpty)
        {
            return;
        }
        SummaryValid = false;
        if (ranges.IsEmpty)
        {
            if (!IsEmpty)
            {
                RunCount = 0;
            }
            return;
        }
        List<TypedTextSpan<T0>> list = new List<TypedTextSpan<T0>>();
        int i = 0;
        int j = 0;
        while (i < Count && j < ranges.Count)
        {
            TypedTextSpan<T0> run = Runs[i];
            TextSpan span = ranges[j];
            if (run.End < span.End)
            {
                i++;
            }
            else
            {
                j++;
            }
            int start = Math.Max(run.Start, span.Start);
            int length = Math.Min(run.End, span.End) - start;
            if (length <= 0)
            {
                continue;
            }
            TypedTextSpan<T0> piece = new TypedTextSpan<T0>(Fallback, AutoCompactFlag);
            piece.Start = start;
            piece.Length = length;
            piece.Values = RangeMap<T0>.IntersectRanges(run.Values, span.Formats);
            if (piece.Values.Count > 0)
            {
                if (list.Count > 0 && list[list.Count - 1].End == piece.Start && list[list.Count - 1].Values.Equals(piece.Values))
                {
                    list[list.Count - 1].Length += piece.Length;
                    continue;
                }
                list.Add(piece);
            }
        }
        Runs = list.ToArray();
        RunCount = Runs.Length;
    }

    /// <summary>
    /// Cuts this list down to region. Runs are clipped to the region's columns, the region's rows
    /// are passed to each map's Erase, and runs whose map ends up empty are dropped; CopyRegionInto
    /// and the shift methods use it to crop a block. A region beside all runs empties the list and
    /// returns true. Otherwise the result is true when the region is narrower than the run span or
    /// some Erase returns a non-negative result.
    /// </summary>
    public bool RemoveRegion(CellRange4 region)
    {
        region.Normalize();
        if (RunCount == 0)
        {
            return false;
        }
        if (region.EndColumn <= Runs[0].Start || region.FirstColumn >= Runs[RunCount - 1].End)
        {
            RunCount = 0;
            SummaryValid = false;
            return true;
        }
        int first = FindRunIndex(region.Column);
        int last = -1;
        bool result = false;
        if (region.FirstColumn > Runs[0].Start || region.EndColumn < Runs[RunCount - 1].End)
        {
            result = true;
        }
        for (int i = first; i < RunCount; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            if (region.EndColumn <= run.Start)
            {
                break;
            }
            if (run.Values.Erase(region.Row, region.RowCount) >= 0)
            {
                result = true;
            }
            if (run.Values.Count != 0)
            {
                run.Start = Math.Max(run.Start, region.FirstColumn);
                run.End = Math.Min(run.End, region.EndColumn);
                if (last == -1)
                {
                    // Survivors are packed from slot 0, and runs before first are dropped by not
                    // being copied. A survivor that touches the previous one is merged into it.
                    Runs[0] = run;
                    last = 0;
                }
                else if (!Runs[last].TryMerge(run))
                {
                    Runs[++last] = run;
                }
            }
        }
        RunCount = last + 1;
        SummaryValid = false;
        return result;
    }

    public bool Intersects(CellRange4 region)
    {
        // Scans from the run at or after region.Column until one starts at or past EndColumn. It
        // returns true as soon as a map reports values in the region's rows.
        int first = FindRunIndex(region.Column);
        if (first < 0)
        {
            return false;
        }
        for (int i = first; i < RunCount; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            if (region.EndColumn <= run.Start)
            {
                break;
            }
            if (run.Values.HasValueIn(region.Row, region.RowCount))
            {
                return true;
            }
        }
        return false;
    }

    public bool IntersectsAny(IntervalList ranges)
    {
        // Each TextSpan gives columns and each of its Formats gives rows, so the check runs one
        // rectangle at a time and stops at the first hit. Empty ranges give false.
        foreach (TextSpan item in ranges)
        {
            foreach (IndexSpan part in item.Formats)
            {
                if (Intersects(new CellRange4(part.Start, item.Start, part.Length, item.Length)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the region's rows from the runs under its columns, splitting runs at the region's
    /// column edges. The untouched outer parts keep the full map, and covered parts that end up
    /// empty are not kept. Touching pieces are not rejoined. The result is true when any run had
    /// values inside the region.
    /// </summary>
    public bool ClearRegion(CellRange4 region)
    {
        region.Normalize();
        bool result = false;
        if (IsEmpty || region.EndColumn <= Runs[0].Start)
        {
            return result;
        }
        int lastRun = Count - 1;
        if (region.FirstColumn >= Runs[lastRun].End)
        {
            return result;
        }
        for (int i = 0; i < Count; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            if (run.Start >= region.EndColumn || run.End <= region.FirstColumn || !run.Values.HasValueIn(region.Row, region.RowCount))
            {
                continue;
            }
            result = true;
            if (region.FirstColumn <= run.Start)
            {
                // The region covers run's left part. That part becomes a new run without the
                // region's rows, inserted before run, and run keeps the columns from EndColumn on
                // with its map untouched.
                if (region.EndColumn < run.End)
                {
                    TypedTextSpan<T0> covered = new TypedTextSpan<T0>(Fallback, AutoCompactFlag);
                    covered.Start = run.Start;
                    covered.End = region.EndColumn;
                    covered.Values = run.Values.Clone();
                    covered.Values.RemoveSpan(region.Row, region.RowCount);
                    if (covered.Values.Count > 0)
                    {
                        // The insert moves run one slot right, so i is advanced to keep pointing
                        // at it.
                        InsertRun(i, covered);
                        i++;
                    }
                    run.Start = region.EndColumn;
                    continue;
                }
                run.Values.RemoveSpan(region.Row, region.RowCount);
                if (run.Values.Count == 0)
                {
                    RemoveRuns(i);
                    // The slot is removed, so i steps back and the loop's increment lands on the
                    // run that moved into it.
                    i--;
                }
            }
            else if (region.EndColumn < run.End)
            {
                // The region lies strictly inside run's columns, so run is cut into an untouched
                // head, a covered middle without the region's rows, and run itself as the
                // untouched right part.
                TypedTextSpan<T0> head = new TypedTextSpan<T0>(Fallback, AutoCompactFlag);
                head.Start = run.Start;
                head.End = region.FirstColumn;
                head.Values = run.Values.Clone();
                InsertRun(i, head);
                i++;
                TypedTextSpan<T0> covered = new TypedTextSpan<T0>(Fallback, AutoCompactFlag);
                covered.Start = region.FirstColumn;
                covered.End = region.EndColumn;
                covered.Values = run.Values.Clone();
                covered.Values.RemoveSpan(region.Row, region.RowCount);
                if (covered.Values.Count > 0)
                {
                    InsertRun(i, covered);
                    i++;
                }
                run.Start = region.EndColumn;
            }
            else
            {
                // The region starts inside run and reaches its end. A head clone keeps the left
                // columns, and run becomes the covered part.
                TypedTextSpan<T0> head = new TypedTextSpan<T0>(Fallback, AutoCompactFlag);
                head.Start = run.Start;
                head.End = region.FirstColumn;
                head.Values = run.Values.Clone();
                InsertRun(i, head);
                i++;
                run.Start = region.FirstColumn;
                run.Values.RemoveSpan(region.Row, region.RowCount);
                if (run.Values.Count == 0)
                {
                    RemoveRuns(i);
                    i--;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Removes other's cells from this list using a two-pointer walk. current is the run being cut
    /// and cutter is the other list's run against it. Where they overlap, the columns keep
    /// RangeMap.Except of the two maps, and pieces left empty are dropped. It returns early when
    /// either list is empty or the Bounds rectangles do not intersect.
    /// </summary>
    public void SubtractRuns(RunList<T0> other)
    {
        if (IsEmpty || other.IsEmpty)
        {
            return;
        }
        if (!Bounds.Intersects(other.Bounds))
        {
            return;
        }
        SummaryValid = false;
        List<TypedTextSpan<T0>> list = new List<TypedTextSpan<T0>>();
        int i = 0;
        int j = 0;
        TypedTextSpan<T0> current = null;
        TypedTextSpan<T0> cutter = other.Runs[0];
        while (true)
        {
            if (current == null)
            {
                bool first = true;
                // Runs wholly left of cutter pass through unchanged. Only the first of them can
                // touch the last output run, so it alone goes through AppendOrMerge.
                for (; i < Count && Runs[i].End <= cutter.Start; i++)
                {
                    if (first)
                    {
                        first = false;
                        AppendOrMerge(list, Runs[i]);
                    }
                    else
                    {
                        list.Add(Runs[i]);
                    }
                }
                if (i == Count)
                {
                    break;
                }
                current = Runs[i];
                i++;
            }
            // A null cutter means the last one was used up. Other runs ending at or before
            // current.Start are skipped, and when none is left current and every later run are
            // copied as they are.
            if (cutter == null || cutter.End <= current.Start)
            {
                while (j < other.Count && other.Runs[j].End <= current.Start)
                {
                    j++;
                }
                if (j == other.Count)
                {
                    AppendOrMerge(list, current);
                    for (; i < Count; i++)
                    {
                        list.Add(Runs[i]);
                    }
                    break;
                }
                cutter = other.Runs[j];
                j++;
            }
            if (current.End <= cutter.Start)
            {
                AppendOrMerge(list, current);
                current = null;
                continue;
            }
            RangeMap<T0> remaining = RangeMap<T0>.Except(current.Values, cutter.Values);
            // The cutter removed nothing from these rows. If current reaches past cutter, a fresh
            // cutter is fetched for the rest of current; otherwise current is kept whole.
            if (current.Values.Equals(remaining))
            {
                if (current.End > cutter.End)
                {
                    cutter = null;
                    continue;
                }
                AppendOrMerge(list, current);
                current = null;
            }
            else if (current.Start < cutter.Start)
            {
                // current starts before cutter and ends after it, so it is cut into an untouched
                // head, a middle with remaining, and current as the tail. The tail then meets the
                // next cutter on the following pass.
                if (current.End > cutter.End)
                {
                    AppendOrMerge(list, new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = current.Start,
                        Length = cutter.Start - current.Start,
                        Values = new RangeMap<T0>(current.Values, Fallback, AutoCompactFlag)
                    });
                    if (remaining.Count > 0)
                    {
                        list.Add(new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                        {
                            Start = cutter.Start,
                            Length = cutter.Length,
                            Values = remaining
                        });
                    }
                    current.SetBounds(cutter.End, current.End);
                    continue;
                }
                // current starts before cutter and ends inside it. The head keeps the map, and the
                // rest takes remaining.
                int oldEnd = current.End;
                current.End = cutter.Start;
                AppendOrMerge(list, current);
                if (remaining.Count > 0)
                {
                    list.Add(new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = cutter.Start,
                        End = oldEnd,
                        Values = remaining
                    });
                }
                current = null;
            }
            else if (current.End > cutter.End)
            {
                // current starts inside cutter and reaches past it. The covered part takes
                // remaining, and current keeps the columns from cutter.End on.
                if (remaining.Count > 0)
                {
                    AppendOrMerge(list, new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = current.Start,
                        Length = cutter.End - current.Start,
                        Values = remaining
                    });
                }
                current.SetBounds(cutter.End, current.End);
            }
            else
            {
                if (remaining.Count > 0)
                {
                    AppendOrMerge(list, new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = current.Start,
                        Length = current.Length,
                        Values = remaining
                    });
                }
                current = null;
            }
        }
        Runs = list.ToArray();
        RunCount = Runs.Length;
    }

    /// <summary>
    /// Same walk as SubtractRuns against plain ranges. Each TextSpan's Formats give the rows
    /// removed in its columns, through RangeMap.ExceptRanges. The result is false when nothing
    /// could overlap, and true once the walk has run.
    /// </summary>
    public bool SubtractRanges(IntervalList ranges)
    {
        if (IsEmpty || ranges.IsEmpty)
        {
            return false;
        }
        if (!Bounds.Intersects(ranges.Bounds))
        {
            return false;
        }
        SummaryValid = false;
        List<TypedTextSpan<T0>> list = new List<TypedTextSpan<T0>>();
        int i = 0;
        int j = 0;
        TypedTextSpan<T0> current = null;
        TextSpan cutter = ranges[0];
        while (true)
        {
            if (current == null)
            {
                bool first = true;
                for (; i < Count && Runs[i].End <= cutter.Start; i++)
                {
                    if (first)
                    {
                        first = false;
                        AppendOrMerge(list, Runs[i]);
                    }
                    else
                    {
                        list.Add(Runs[i]);
                    }
                }
                if (i == Count)
                {
                    break;
                }
                current = Runs[i];
                i++;
            }
            if (cutter == null || cutter.End <= current.Start)
            {
                while (j < ranges.Count && ranges[j].End <= current.Start)
                {
                    j++;
                }
                if (j == ranges.Count)
                {
                    AppendOrMerge(list, current);
                    for (; i < Count; i++)
                    {
                        list.Add(Runs[i]);
                    }
                    break;
                }
                cutter = ranges[j];
                j++;
            }
            if (current.End <= cutter.Start)
            {
                AppendOrMerge(list, current);
                current = null;
                continue;
            }
            RangeMap<T0> remaining = RangeMap<T0>.ExceptRanges(current.Values, cutter.Formats);
            if (current.Values.Equals(remaining))
            {
                if (current.End > cutter.End)
                {
                    cutter = null;
                    continue;
                }
                AppendOrMerge(list, current);
                current = null;
            }
            else if (current.Start < cutter.Start)
            {
                if (current.End > cutter.End)
                {
                    AppendOrMerge(list, new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = current.Start,
                        Length = cutter.Start - current.Start,
                        Values = new RangeMap<T0>(current.Values, Fallback, AutoCompactFlag)
                    });
                    if (remaining.Count > 0)
                    {
                        list.Add(new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                        {
                            Start = cutter.Start,
                            Length = cutter.Length,
                            Values = remaining
                        });
                    }
                    current.SetBounds(cutter.End, current.End);
                    continue;
                }
                int oldEnd = current.End;
                current.Length = cutter.Start - current.Start;
                AppendOrMerge(list, current);
                current = null;
                if (remaining.Count > 0)
                {
                    list.Add(new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = cutter.Start,
                        Length = oldEnd - cutter.Start,
                        Values = remaining
                    });
                }
            }
            else if (current.End > cutter.End)
            {
                if (remaining.Count > 0)
                {
                    AppendOrMerge(list, new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = current.Start,
                        Length = cutter.End - current.Start,
                        Values = remaining
                    });
                }
                current.SetBounds(cutter.End, current.End);
            }
            else
            {
                if (remaining.Count > 0)
                {
                    AppendOrMerge(list, new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
                    {
                        Start = current.Start,
                        Length = current.Length,
                        Values = remaining
                    });
                }
                current = null;
            }
        }
        Runs = list.ToArray();
        RunCount = Runs.Length;
        return true;
    }

    /// <summary>
    /// The first allocation is exactly required, but never below MinCapacity. Later growth doubles
    /// the length, capped by limit, unless required is larger. Example: a length of 4 and a
    /// requirement of 5 give 8.
    /// </summary>
    private void EnsureCapacity(int required, int limit = int.MaxValue)
    {
        if (Runs == null || Runs.Length < required)
        {
            if (required < MinCapacity)
            {
                required = MinCapacity;
            }
            if (Runs == null)
            {
                Runs = new TypedTextSpan<T0>[required];
                return;
            }
            TypedTextSpan<T0>[] array = new TypedTextSpan<T0>[Math.Max(required, Math.Min(limit, Runs.Length * 2))];
            Array.Copy(Runs, array, Runs.Length);
            Runs = array;
        }
    }

    /// <summary>
    /// Returns the index of the run containing position, or the next run's index when position lies
    /// in a gap, or -1 when it is at or past the last run's End. Callers then test position &lt;
    /// Start to tell a gap from a hit. Example: runs [0,5), [10,15) and [20,25) give 1 for position
    /// 7 and -1 for 30. The cached cursor is checked first, along with its neighbours, so nearby
    /// lookups skip the binary search.
    /// </summary>
    public int FindRunIndex(int position)
    {
        if (RunCount == 0)
        {
            return -1;
        }
        if (LastIndex >= RunCount)
        {
            LastIndex = RunCount - 1;
        }
        int low = 0;
        int high = RunCount - 1;
        TypedTextSpan<T0> cached = Runs[LastIndex];
        // position lies before the cached run's end, so it is in that run, in the gap just before
        // it, or further left.
        if (position < cached.End)
        {
            if (position >= cached.Start || LastIndex == 0)
            {
                return LastIndex;
            }
            TypedTextSpan<T0> previous = Runs[LastIndex - 1];
            if (position >= previous.End)
            {
                return LastIndex;
            }
            LastIndex--;
            if (position >= previous.Start || LastIndex == 0)
            {
                return LastIndex;
            }
            if (position < Runs[0].End)
            {
                LastIndex = 0;
                return LastIndex;
            }
            // Neither the cursor nor its neighbour held position, so the binary search runs over
            // the runs up to the cursor.
            high = LastIndex;
        }
        else
        {
            // position lies at or past the cached run's end, so only later runs can hold it.
            if (LastIndex == RunCount - 1)
            {
                return -1;
            }
            LastIndex++;
            if (position < Runs[LastIndex].End)
            {
                return LastIndex;
            }
            if (LastIndex == RunCount - 1)
            {
                return -1;
            }
            // Past the last run's End the answer is -1, and the cursor is parked on the last run.
            if (position >= Runs[RunCount - 1].End)
            {
                LastIndex = RunCount - 1;
                return -1;
            }
            low = LastIndex + 1;
        }
        while (low <= high)
        {
            int mid = (low + high) / 2;
            if (position < Runs[mid].Start)
            {
                // position lies before Runs[mid]. If it is also before the previous run's End, the
                // search goes left. Otherwise mid is the run right after the gap that holds
                // position.
                if (mid > low && position < Runs[mid - 1].End)
                {
                    high = mid - 1;
                    continue;
                }
                LastIndex = mid;
                return LastIndex;
            }
            if (position >= Runs[mid].End)
            {
                low = mid + 1;
                continue;
            }
            LastIndex = mid;
            return LastIndex;
        }
        return -1;
    }

    /// <summary>
    /// Appends run to list, or widens the last entry when it touches run and has an equal map. The
    /// run object is then dropped.
    /// </summary>
    private static void AppendOrMerge(IList<TypedTextSpan<T0>> list, TypedTextSpan<T0> run)
    {
        if (list.Count > 0 && list[list.Count - 1].End == run.Start && list[list.Count - 1].Values.Equals(run.Values))
        {
            list[list.Count - 1].Length += run.Length;
        }
        else
        {
            list.Add(run);
        }
    }

    /// <summary>
    /// Builds one run over the range's columns whose map holds a single segment over its rows,
    /// tagged value.
    /// </summary>
    private TypedTextSpan<T0> CreateRun(CellRange4 range, T0 value)
    {
        TypedTextSpan<T0> run = new TypedTextSpan<T0>(Fallback, AutoCompactFlag)
        {
            Start = range.Column,
            Length = range.ColumnCount
        };
        TaggedSpan<T0> segment;
        segment = new TaggedSpan<T0>
        {
            Start = range.Row,
            Length = range.RowCount,
            Tag = value
        };
        run.Values.AddSegment(segment, true);
        return run;
    }

    /// <summary>
    /// Moves every run by rowOffset rows and columnOffset columns, editing the run objects in
    /// place. The list is rebuilt by overlaying the moved runs one at a time, so runs that now
    /// touch or overlap are merged as Overlay decides.
    /// </summary>
    public void OffsetRows(int rowOffset, int columnOffset)
    {
        RunList<T0> result = new RunList<T0>(Fallback, AutoCompactFlag);
        for (int i = 0; i < Count; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            run.Values.Shift(rowOffset);
            run.Start += columnOffset;
            run.End += columnOffset;
            RunList<T0> single = new RunList<T0>(Fallback, AutoCompactFlag);
            single.Add(run);
            result.Overlay(single);
        }
        Runs = result.Runs;
        RunCount = result.RunCount;
    }

    /// <summary>
    /// Widens each run by columnDelta columns at its end and passes rowDelta to its map's
    /// ExpandEnds, then rebuilds through Overlay the same way as OffsetRows.
    /// </summary>
    public void OffsetColumns(int rowDelta, int columnDelta)
    {
        RunList<T0> result = new RunList<T0>(Fallback, AutoCompactFlag);
        for (int i = 0; i < Count; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            run.Values.ExpandEnds(rowDelta);
            run.End += columnDelta;
            RunList<T0> single = new RunList<T0>(Fallback, AutoCompactFlag);
            single.Add(run);
            result.Overlay(single);
        }
        Runs = result.Runs;
        RunCount = result.RunCount;
    }

    /// <summary>
    /// Compares runs pairwise in order with their Equals, so Fallback and AutoCompact are not part
    /// of the comparison.
    /// </summary>
    public bool ContentEquals(RunList<T0> other)
    {
        if (other == null)
        {
            return false;
        }
        if (RunCount != other.RunCount)
        {
            return false;
        }
        for (int i = 0; i < RunCount; i++)
        {
            if (!Runs[i].Equals(other.Runs[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Deep copy: every run is cloned, and the array is sized exactly to RunCount, or left null
    /// when the list is empty. The cache fields are copied too, so Bounds and FindRunIndex keep
    /// their state.
    /// </summary>
    public RunList<T0> Clone()
    {
        RunList<T0> copy = new RunList<T0>(Fallback, AutoCompactFlag);
        copy.RunCount = RunCount;
        copy.Summary = Summary;
        copy.SummaryValid = SummaryValid;
        copy.LastIndex = LastIndex;
        copy.MinCapacity = MinCapacity;
        if (RunCount > 0)
        {
            copy.Runs = new TypedTextSpan<T0>[RunCount];
            for (int i = 0; i < RunCount; i++)
            {
                copy.Runs[i] = Runs[i].Clone();
            }
        }
        return copy;
    }

    /// <summary>
    /// Converts the runs to an IntervalList of column spans, each carrying the row spans of its map
    /// from ToSpanList. The values themselves are not carried over.
    /// </summary>
    public IntervalList ToRanges()
    {
        IntervalList intervals = new IntervalList();
        for (int i = 0; i < RunCount; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            TextSpan span = new TextSpan
            {
                Start = run.Start,
                End = run.End
            };
            span.FormatRuns = run.Values.ToSpanList();
            intervals.Add(span, true);
        }
        return intervals;
    }

    /// <summary>
    /// Writes each run as [start,end] followed by (start,end,tag) for each segment, with runs
    /// separated by "|". Numbers are padded to two digits in the invariant culture. Example:
    /// columns 1 to 3 with rows 0 to 5 tagged X give "[01,03](00,05,X)".
    /// </summary>
    public override string ToString()
    {
        return Describe(this);
    }

    public void TrimExcess()
    {
        // An empty list releases its array, so Capacity reports 0 afterwards.
        if (RunCount == 0)
        {
            Runs = null;
            return;
        }
        if (Runs.Length > RunCount)
        {
            TypedTextSpan<T0>[] array = new TypedTextSpan<T0>[RunCount];
            Array.Copy(Runs, 0, array, 0, RunCount);
            Runs = array;
        }
        for (int i = 0; i < RunCount; i++)
        {
            if (Runs[i].Values != null)
            {
                Runs[i].Values.TrimExcess();
            }
        }
    }

    /// <summary>
    /// Builds a list from one map per column, where a null entry means the column has no run.
    /// Consecutive entries whose maps compare equal share one run, which uses the first entry of
    /// the group. Example: [A, A, null, B] gives runs [0,2) with A and [3,4) with B. The default
    /// value and flag come from the first non-null map.
    /// </summary>
    public static RunList<T0> FromValues(IList<RangeMap<T0>> values)
    {
        T0 defaultValue = default(T0);
        bool sparse = false;
        for (int i = 0; i < values.Count; i++)
        {
            if (values[i] != null)
            {
                defaultValue = values[i].DefaultValue;
                sparse = values[i].IsSparse;
                break;
            }
        }
        RunList<T0> result = new RunList<T0>(defaultValue, sparse);
        int start = -1;
        for (int j = 0; j < values.Count; j++)
        {
            if (start == -1)
            {
                if (values[j] != null)
                {
                    start = j;
                }
                continue;
            }
            // A null ends the open group, and the next non-null entry opens a new one.
            if (values[j] == null)
            {
                TypedTextSpan<T0> column = new TypedTextSpan<T0>(defaultValue, sparse)
                {
                    Start = start,
                    Length = j - start,
                    Values = values[start]
                };
                result.Add(column);
                start = -1;
                continue;
            }
            if (!values[j].Equals(values[start]))
            {
                TypedTextSpan<T0> column2 = new TypedTextSpan<T0>(defaultValue, sparse)
                {
                    Start = start,
                    Length = j - start,
                    Values = values[start]
                };
                result.Add(column2);
                start = j;
            }
        }
        if (start >= 0)
        {
            TypedTextSpan<T0> column3 = new TypedTextSpan<T0>(defaultValue, sparse)
            {
                Start = start,
                Length = values.Count - start,
                Values = values[start]
            };
            result.Add(column3);
        }
        return result;
    }

    /// <summary>
    /// Groups every segment by its tag and records the rectangle it covers, rows from the segment
    /// and columns from the run, in that tag's IntervalList. Segments with a null tag are skipped.
    /// </summary>
    public IDictionary<T0, IntervalList> GroupByValue()
    {
        IDictionary<T0, IntervalList> dictionary = new Dictionary<T0, IntervalList>();
        for (int i = 0; i < RunCount; i++)
        {
            TypedTextSpan<T0> run = Runs[i];
            for (int j = 0; j < run.Values.Count; j++)
            {
                TaggedSpan<T0> segment = run.Values[j];
                if ((object)segment.Tag != null)
                {
                    CellRange4 region = new CellRange4(segment.Start, run.Start, segment.Length, run.Length);
                    IntervalList value = null;
                    if (!dictionary.TryGetValue(segment.Tag, out value))
                    {
                        value = new IntervalList();
                        dictionary.Add(segment.Tag, value);
                    }
                    value.AddRegion(region);
                }
            }
        }
        return dictionary;
    }

    private static string Describe(RunList<T0> runs)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < runs.Count; i++)
        {
            if (i > 0)
            {
                stringBuilder.Append("|");
            }
            stringBuilder.Append(DescribeRun(runs[i]));
            RangeMap<T0> values = runs[i].Values;
            for (int j = 0; j < values.Count; j++)
            {
                stringBuilder.Append(DescribeSegment(values[j]));
            }
        }
        return stringBuilder.ToString();
    }

    private static string DescribeRun(TypedTextSpan<T0> run)
    {
        return string.Format(CultureInfo.InvariantCulture, "[{0:d2},{1:d2}]", run.Start, run.End);
    }

    private static string DescribeSegment(TaggedSpan<T0> segment)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:d2},{1:d2},{2})", segment.Start, segment.End, segment.Tag);
    }

    /// <summary>
    /// Yields live runs from the backing array in column order. Callers that edit the yielded runs
    /// change this list directly, as CopyRegionInto does through TileInto.
    /// </summary>
    public IEnumerator<TypedTextSpan<T0>> GetEnumerator()
    {
        for (int i = 0; i < RunCount; i++)
        {
            yield return Runs[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        for (int i = 0; i < RunCount; i++)
        {
            yield return Runs[i];
        }
    }
}
