/*
 * Keeps a list of merged cell ranges and folds each new range into it. Merge returns without
 * adding when a stored range's Overlaps check passes, and it removes stored ranges for which
 * IsOverlapped passes. It unions the new range with any stored range that shares its columns or
 * its rows and touches or intersects it, then restarts the scan, since the larger range may now
 * join others. Only ranges with the same relation flags on both corners are compared.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Storages
{
    internal sealed class AutoMergedCellStorage
    {
        DynamicArray<RangeReference> _mergedCells;

        public AutoMergedCellStorage()
        {
            _mergedCells = new DynamicArray<RangeReference>(4);
        }

        public int Count => _mergedCells._size;

        /// <summary>
        /// Reads the backing array directly, with no check against Count.
        /// </summary>
        public RangeReference this[int index] => _mergedCells._innerArray[index];

        public Reference[] ToReferenceArray()
        {
            var length = Count;
            if (length == 0)
                return EmptyArray<Reference>.Instance;
            var array = new Reference[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = (Reference)this[i];
            }
            return array;
        }

        public void Merge(int row, int column)
        {
            Merge(new RangeReference(row, column, CellRelation.Default, row, column, CellRelation.Default));
        }

        public void Merge(int row, int column, int row2, int column2)
        {
            Merge(new RangeReference(row, column, CellRelation.Default, row2, column2, CellRelation.Default));
        }

        /// <summary>
        /// Example: with stored rows 1-3 in column 1 and a new range of rows 4-5 in column 1, both
        /// columns match and 4 is one past row 3. The two are unioned into rows 1-5, the stored
        /// range is removed, and the scan restarts.
        /// </summary>
        public void Merge(RangeReference range)
        {
            var ranges = _mergedCells._innerArray;
            var cTopLeft = range._topLeft._relation;
            var cBottomRight = range._bottomRight._relation;
            var startCol = range.Column;
            var startRow = range.Row;
            var endRow = range.Row2;
            var endCol = range.Column2;
            bool restart;
            do
            {
                restart = false;
                var size = _mergedCells._size;
                for (int i = 0; i < size; i++)
                {
                    var rg = ranges[i];
                    if (rg._topLeft._relation == cTopLeft && rg._bottomRight._relation == cBottomRight)
                    {
                        if (rg.Overlaps(ref range))
                        {
                            return;
                        }
                        if (rg.IsOverlapped(ref range))
                        {
                            _mergedCells.RemoveAt(i);
                            // After RemoveAt the next range slides into slot i, so i is stepped
                            // back to visit it; the loop stops when the removed range was the
                            // last.
                            if (--size <= i)
                                break;
                            i--;
                            continue;
                        }
                        if (rg.Column == startCol)
                        {
                            // Same column span is required, plus rows that are adjacent above or
                            // below or that intersect.
                            if (rg.Column2 != endCol || (startRow != rg.Row2 + 1 && endRow != rg.Row - 1 && !rg.IsRowIntersected(startRow, endRow)))
                            {
                                continue;
                            }
                        }
                        else if (rg.Row != startRow || rg.Row2 != endRow || (startCol != rg.Column2 + 1 && endCol != rg.Column - 1 && !rg.IsColumnIntersected(startCol, endCol)))
                        {
                            continue;
                        }
                        // Union widens range, and Extract reloads the local bounds from it for the
                        // restarted scan.
                        range.Union(ref rg);
                        range.Extract(ref startRow, ref startCol, ref endRow, ref endCol);
                        _mergedCells.RemoveAt(i);
                        restart = true;
                        break;
                    }
                }
            }
            while (restart);
            _mergedCells.Add(range);
        }

    }
}
