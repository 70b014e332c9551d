/*
 * Stores a value of T for cells as a run list of integer positions into a value list, so cells
 * holding equal values can share one entry. Writers intern the value with IndexOfOrAdd and write
 * the returned position into the runs. Readers turn a found position back into a value. Assign,
 * MergeWith and CopyFromMap each take another map whose positions refer to its own value list.
 * Each first interns the other map's values here and rewrites its positions before combining the
 * run lists. MergeWith and SetRegionIf rebuild the run list through a RangeMap2 and settle cells
 * covered by two positions with a function supplied by the caller.
 */
using System;
using System.Collections.Generic;

#nullable disable

namespace GrapeCity.Documents.Excel;

/// <summary>
/// T is a reference type, so a cell with no entry reads back as null.
/// </summary>
internal class RangeMap3<T> where T : class, ICopyable<T>, IEquatable<T>
{
    /// <summary>
    /// Value list whose positions are what the run list stores; new values enter through
    /// IndexOfOrAdd.
    /// </summary>
    private CloneList<T> _values = new();
    /// <summary>
    /// Run list whose integer entries are positions in _values.
    /// </summary>
    private RunList<int> _ranges = new();

    public RangeMap3()
    {
    }

    /// <summary>
    /// Takes both lists as given, without copying them; every position stored in rangeMap must be a
    /// valid position in dataUniquer.
    /// </summary>
    public RangeMap3(CloneList<T> dataUniquer, RunList<int> rangeMap) : this()
    {
        _values = dataUniquer;
        _ranges = rangeMap;
    }
        
    public bool IsEmpty => _ranges.IsEmpty;
    public CloneList<T> Values => _values;
    public RunList<int> Ranges => _ranges;

    public void RemoveRange(int c, int d)
    {
        _ranges.OffsetRows(c, d);
    }

    public T GetValue(int row, int column)
    {
        // missing flags a cell with no entry, which is reported as null instead of indexing
        // _values.
        var index = _ranges.GetValueFlagged(row, column, out var missing);
        if (missing)
            return default;

        return _values[index];
    }

    public T GetStoredValue(int row, int column)
    {
        var index = _ranges.GetValueFlagged(row, column, out var missing);
        if (missing)
            return default;

        return _values.GetAt(index);
    }

    public void SetRange(int c, int d, T value)
    {
        // Writes a single cell by building a CellRange4 from c and d with both remaining arguments
        // set to 1.
        SetRegion(new CellRange4(c, d, 1, 1), value);
    }

    public void SetRegion(CellRange4 r, T value)
    {
        // Interns the value first, then stores its position over the whole region.
        _ranges.SetRegion(r, _values.IndexOfOrAdd(value));
    }

    public void Assign(RangeMap3<T> from)
    {
        if (from._ranges.IsEmpty)
            return;

        // ra maps each position in from's value list to the position of the same value here. It
        // starts as the identity, so positions that already match need no write.
        var ra = new int[from._values.Count];
        for (var i = 0; i < ra.Length; i++)
            ra[i] = i;

        var needRemap = false;
        // Only positions used by from's runs are interned. Example: from holds [A, B] and this
        // holds [B]; A is added here at 1 and B is found at 0, giving ra = [1, 0].
        foreach (var index in from._ranges.DistinctValues())
        {
            var i2 = _values.IndexOfOrAdd(from._values.Items[index]);
            if (i2 != index)
            {
                ra[index] = i2;
                needRemap = true;
            }
        }

        if (needRemap)
        {
            // A clone is rewritten so that from's own run list keeps its original positions.
            var remappedRange = from._ranges.Clone();
            foreach (var run in remappedRange)
            {
                for (var index = 0; index < run.Values.Count; index++)
                {
                    run.Values.Segments[index].Tag = ra[run.Values.Segments[index].Tag];
                }
            }

            _ranges.Overlay(remappedRange);
        }
        else
        {
            _ranges.Overlay(from._ranges);
        }
    }

    public void MergeWith(RangeMap3<T> from, Func<T, T, T> merger)
    {
        if (from._ranges.IsEmpty)
            return;

        var ra = new int[from._values.Count];
        for (var i = 0; i < ra.Length; i++)
            ra[i] = i;

        var needRemap = false;
        foreach (var index in from._ranges.DistinctValues())
        {
            var i2 = _values.IndexOfOrAdd(from._values.Items[index]);
            if (i2 != index)
            {
                ra[index] = i2;
                needRemap = true;
            }
        }

        // When no remap is needed, from's own run list is passed to the merge as it is.
        var remappedRange = from._ranges;
        if (needRemap)
        {
            remappedRange = from._ranges.Clone();
            foreach (var run in remappedRange)
            {
                for (var index = 0; index < run.Values.Count; index++)
                {
                    run.Values.Segments[index].Tag = ra[run.Values.Segments[index].Tag];
                }
            }
        }

        // By this point both run lists use this map's positions, so the keys produced below can
        // index _values directly.
        var bitop = new RangeMap2<int>();
        bitop.MergeSource(this._ranges);
        bitop.MergeSource(remappedRange);

        var mergedRange = new RunList<int>();
        foreach (var kv in bitop.GetValueMap())
        {
            // A key with more than one position marks cells covered by both sources. merger gets
            // the values at its first two positions, and the result is interned, which may grow
            // _values.
            if (kv.Key.Items.Count > 1)
            {
                var mergedValue = merger(_values[kv.Key.Items[0]], _values[kv.Key.Items[1]]);
                var id = _values.IndexOfOrAdd(mergedValue);
                mergedRange.SetFromRanges(kv.Value, id);
            }
            else
            {
                mergedRange.SetFromRanges(kv.Value, kv.Key.Items[0]);
            }
        }

        _ranges = mergedRange;
    }

    public void SetRegionIf(CellRange4 r, T value, Func<T, T, bool> objPriority)
    {
        // The new value is interned first so that its position can appear in a key next to the
        // existing ones.
        var vObj = _values.IndexOfOrAdd(value);
        var btOp = new RangeMap2<int>();
        btOp.MergeSource(this._ranges);
        btOp.SetValue(r, vObj);

        var newRange = new RunList<int>();
        foreach (var kv in btOp.GetValueMap())
        {
            if (kv.Key.Items.Count > 1)
            {
                // When objPriority returns true, the cell keeps the value at the key's first
                // position; otherwise it takes the second.
                if (objPriority(_values[kv.Key.Items[0]], _values[kv.Key.Items[1]]))
                {
                    newRange.SetFromRanges(kv.Value, kv.Key.Items[0]);
                }
                else
                {
                    newRange.SetFromRanges(kv.Value, kv.Key.Items[1]);
                }
            }
            else
            {
                newRange.SetFromRanges(kv.Value, kv.Key.Items[0]);
            }
        }

        _ranges = newRange;
    }

    public void SetSpan(IntervalList a, T value)
    {
        _ranges.SetFromRanges(a, _values.IndexOfOrAdd(value));
    }

    public void CopyFromMap(RangeMap3<T> other)
    {
        // An empty source clears this map's runs, while _values keeps its entries.
        if (other._ranges.IsEmpty)
        {
            _ranges.Clear();
            return;
        }

        var ra = new int[other._values.Count];
        for (var i = 0; i < ra.Length; i++)
            ra[i] = i;

        var needRemap = false;
        foreach (var index in other._ranges.DistinctValues())
        {
            var i2 = _values.IndexOfOrAdd(other._values.Items[index]);
            if (i2 != index)
            {
                ra[index] = i2;
                needRemap = true;
            }
        }

        if (needRemap)
        {
            var remappedRange = other._ranges.Clone();
            foreach (var run in remappedRange)
            {
                for (var index = 0; index < run.Values.Count; index++)
                {
                    run.Values.Segments[index].Tag = ra[run.Values.Segments[index].Tag];
                }
            }

            _ranges.IntersectWith(remappedRange);
        }
        else
        {
            _ranges.IntersectWith(other._ranges);
        }
    }

    public void AddSpan(IntervalList a)
    {
        _ranges.IntersectWithRanges(a);
    }

    public void RemoveRegion(CellRange4 r)
    {
        _ranges.RemoveRegion(r);
    }

    public void EraseSpan(IntervalList a)
    {
        _ranges.SubtractRanges(a);
    }

    public IntervalList GetBounds()
    {
        return _ranges.ToRanges();
    }

    public void Reset()
    {
        _ranges.RemoveEmpty();
    }

    /// <summary>
    /// Groups cells by stored position and keys each group by its value; Dictionary.Add throws if
    /// two positions hold values that compare equal.
    /// </summary>
    public IDictionary<T, IntervalList> ToDictionary()
    {
        var ps = new Dictionary<T, IntervalList>();
        foreach (var kv in _ranges.GroupByValue())
        {
            ps.Add(_values[kv.Key], kv.Value);
        }

        return ps;
    }

    public KeyValuePair<T, IntervalList>[] ToKeyValueArray()
    {
        var dic = _ranges.GroupByValue();
        // The array is sized from the number of groups, so each group fills exactly one slot.
        var kvs = new KeyValuePair<T, IntervalList>[dic.Keys.Count];
        var index = 0;
        foreach (var kv in dic)
        {
            kvs[index] = new KeyValuePair<T, IntervalList>(_values[kv.Key], kv.Value);
            index++;
        }

        return kvs;
    }

    public RangeMap3<T> Clone()
    {
        // Calls Clone and Copy on both parts instead of sharing the references, as the two-list
        // constructor does.
        return new RangeMap3<T>
        {
            _ranges = _ranges.Clone(),
            _values = _values.Copy()
        };
    }
}
