/*
 * Keeps a list of rectangular cell spans consistent as rows and columns are inserted or deleted.
 * It merges overlapping spans and answers cell and region lookups. Lookups go through a RunList
 * that maps each covered cell to the span's position in the list. Index builds that map on first
 * use, and each method that reorders, removes or reshapes spans sets it to null so the next lookup
 * rebuilds it. Add is the one path that updates a built map in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Template
{
    // 维护区域的集合，提供区域重叠和索引的运算
    internal class SpanCollection
    {
        /// <summary>
        /// Order matters: the values stored in spanIndex are positions in this list, so any removal
        /// or reordering invalidates them.
        /// </summary>
        private List<CellRange4> spans = new List<CellRange4>();

        /// <summary>
        /// Null means "not built or out of date"; the Index getter rebuilds it from spans on
        /// demand.
        /// </summary>
        private RunList<int> spanIndex;

        /// <summary>
        /// Exposes the live list, not a copy; changes made through it do not reset the cached
        /// Index.
        /// </summary>
        public List<CellRange4> Spans
        {
            get { return spans; }
        }

        public RunList<int> Index
        {
            // Builds the map by writing each span's list position over its region, in list order.
            get
            {
                if (spanIndex == null)
                {
                    spanIndex = new RunList<int>();
                    for (var i = 0; i < spans.Count; i++)
                    {
                        var range = spans[i];
                        spanIndex.SetRegion(range, i);
                    }
                }

                return spanIndex;
            }
        }

        // 从集合中删除被指定区域包含的区域
        public void RemoveContained(CellRange4 area)
        {
            // Walks backwards so RemoveAt does not shift the positions of entries still to be
            // visited.
            for (var i = spans.Count - 1; i >= 0; i--)
            {
                var range = spans[i];
                if (area.Contains(range))
                {
                    spans.RemoveAt(i);
                    // Removal shifts later positions, so the cached map would point at wrong
                    // spans.
                    spanIndex = null;
                }
            }
        }

        // rowIndex行发生插入后调用
        public void InsertColumns(int rowIndex, int count)
        {
            // Despite the name, the comparisons and the size change here work on rows: spans
            // starting at or after rowIndex are moved by calling Offset(0, count), and spans that
            // straddle rowIndex grow by count rows.
            for (var i = 0; i < spans.Count; i++)
            {
                var range = spans[i];
                if (rowIndex <= range.FirstRow)
                {
                    range.Offset(0, count);
                    spans[i] = range;
                    spanIndex = null;
                }
                else if (rowIndex < range.EndRow)
                {
                    range.RowCount += count;
                    spans[i] = range;
                    spanIndex = null;
                }
            }
        }

        // rowIndex行发生删除后调用
        public void DeleteColumns(int rowIndex, int count)
        {
            // The arithmetic treats EndRow as one past the last row; end is likewise one past the
            // last deleted row.
            int end = rowIndex + count;
            List<CellRange4> result = new List<CellRange4>();

            for (var i = 0; i < spans.Count; i++)
            {
                var range = spans[i];

                // Spans with no rows are dropped from the result rather than adjusted.
                if (range.RowCount == 0)
                    continue;

                if (rowIndex <= range.FirstRow)
                {
                    if (end <= range.FirstRow)
                    {
                        // For rows 2..4 deleted (rowIndex 2, count 3, end 5), a span wholly below
                        // them is handled here by calling Offset(0, -3).
                        range.Offset(0, -count);
                    }
                    else if (end >= range.EndRow)
                    {
                        continue;
                    }
                    else
                    {
                        // Deletion covers the span's top: for rows 2..4 deleted and a span at Row
                        // 4 with RowCount 4 (EndRow 8), RowCount becomes 8 - 5 = 3 and Row becomes
                        // 2.
                        range.RowCount = range.EndRow - end;
                        range.Row = rowIndex;
                    }
                }
                else if (rowIndex < range.EndRow)
                {
                    // Deletion starts inside the span: for a span at Row 0 with RowCount 4 and
                    // rows 2..4 deleted, del = min(5, 4) - 2 = 2, leaving RowCount 2.
                    var del = Math.Min(end, range.EndRow) - rowIndex;
                    range.RowCount -= del;
                }

                result.Add(range);
            }

            // The list is rebuilt rather than edited in place, so the index is always discarded.
            spans = result;
            spanIndex = null;
        }

        // colIndex列发生插入后调用
        public void InsertRows(int columnIndex, int size)
        {
            // Column counterpart of InsertColumns: spans starting at or after columnIndex are
            // moved by calling Offset(size, 0), and spans that straddle columnIndex grow by size
            // columns.
            for (var i = 0; i < spans.Count; i++)
            {
                var range = spans[i];
                if (columnIndex <= range.FirstColumn)
                {
                    range.Offset(size, 0);
                    spans[i] = range;
                    spanIndex = null;
                }
                else if (columnIndex < range.EndColumn)
                {
                    range.ColumnCount += size;
                    spans[i] = range;
                    spanIndex = null;
                }
            }
        }

        // colIndex列发生删除后调用
        public void DeleteRows(int columnIndex, int size)
        {
            int end = columnIndex + size;
            List<CellRange4> result = new List<CellRange4>();

            for (var i = 0; i < spans.Count; i++)
            {
                var range = spans[i];

                // This test reads RowCount, as in DeleteColumns, not ColumnCount.
                if (range.RowCount == 0)
                    continue;

                if (columnIndex <= range.FirstColumn)
                {
                    if (end <= range.FirstColumn)
                    {
                        range.Offset(-size, 0);
                    }
                    else if (end >= range.EndColumn)
                    {
                        continue;
                    }
                    else
                    {
                        range.ColumnCount = range.EndColumn - end;
                        range.Column = columnIndex;
                    }
                }
                else if (columnIndex < range.EndColumn)
                {
                    var del = Math.Min(end, range.EndColumn) - columnIndex;
                    range.ColumnCount -= del;
                }

                result.Add(range);
            }

            spans = result;
            spanIndex = null;
        }

        // 从集合中找出所有和指定区域重叠的区域，返回其 Union
        // 如果找不到重叠区域，返回构造时使用的区域
        public CellRange4 ResolveOverlaps(CellRange4 area)
        {
            if (spans.Count == 0)
                return area;

            // An area with both Row and Column negative is returned unchanged.
            if (area.Row < 0 && area.Column < 0)
                return area;

            var changed = true;
            // Growing the area can make it touch further spans, so the search repeats until every
            // overlapping span already lies inside it.
            while (changed)
            {
                changed = false;

                // GetOverlapping is a lazy iterator and is enumerated twice below; this is
                // consistent only because the index is not changed between the two passes.
                var result = GetOverlapping(area);
                foreach (var range in result)
                {
                    if (!area.Contains(range))
                    {
                        changed = true;
                        break;
                    }
                }

                if (changed)
                {
                    foreach (var range in result)
                    {
                        area.ExpandToInclude(range);
                    }
                }
            }

            return area;
        }

        // 从集合中找出和指定区域列表中的任意一个区域重叠的区域，返回 true
        public bool IntersectsAny(IEnumerable<CellRange4> ranges)
        {
            if (spans.Count == 0)
                return false;

            foreach (var range in ranges)
            {
                if (Index.Intersects(range))
                    return true;
            }

            return false;
        }

        // 从集合中查找包含指定cell的区域，返回该区域
        public CellRange4 GetSpanAt(int row, int column)
        {
            if (spans.Count == 0)
                return CellRange4.Empty;

            var notFound = false;
            // notFound covers cells outside every span; a negative index is also treated as not
            // found.
            int index = Index.GetValueFlagged(row, column, out notFound);
            if (index < 0 || notFound)
                return CellRange4.Empty;

            return spans[index];
        }

        // 判断给出的区域是否重叠，如果重叠返回false。
        // 比如区域A、B、C，如果B不和A重叠，判断B和C是否重叠
        // 如果不重叠则判断A和C
        public bool AreNonOverlapping(IEnumerable<CellRange4> ranges)
        {
            // An empty input counts as overlapping and returns false.
            if (ranges.Count() == 0)
                return false;

            var select = new List<CellRange4>();

            foreach (var range in ranges)
            {
                var area = range;

                // A negative Row is widened to all 1048576 worksheet rows, and a negative Column
                // to all 16384 columns, before testing.
                if (area.Row < 0)
                {
                    area.Row = 0;
                    area.RowCount = 1048576;
                }

                if (area.Column < 0)
                {
                    area.Column = 0;
                    area.ColumnCount = 16384;
                }

                select.Add(area);
            }

            // Compares every pair, so any single intersecting pair makes the result false.
            for (int left = 0; left < select.Count - 1; left++)
            {
                for (int right = left + 1; right < select.Count; right++)
                {
                    if (select[left].Intersects(select[right]))
                        return false;
                }
            }

            return true;
        }

        // 将区域选择列表中的区域进行合并，使得列表中的区域彼此不重叠
        public void MergeSpans(IEnumerable<CellRange4> selections)
        {
            foreach (var tmp in selections)
            {
                var area = tmp;

                if (area.Row < 0)
                {
                    area.Row = 0;
                    area.RowCount = 1048576;
                }

                if (area.Column < 0)
                {
                    area.Column = 0;
                    area.ColumnCount = 16384;
                }

                // Single-cell areas are skipped, matching Add, which never stores them.
                if ((area.RowCount == 1) && (area.ColumnCount == 1))
                    continue;

                var merged = false;
                do
                {
                    merged = false;

                    // Each pass absorbs every intersecting span into area and removes it; because
                    // area may have grown, another pass runs until one finds nothing, and only
                    // then is area added.
                    for (var kk = spans.Count - 1; kk >= 0; kk--)
                    {
                        var existing = spans[kk];
                        if (existing.Intersects(area))
                        {
                            merged = true;
                            area.ExpandToInclude(existing);
                            spans.RemoveAt(kk);
                        }
                    }

                    if (!merged)
                        Add(area);
                } while (merged);
            }

            // Positions shifted during merging, so the index is rebuilt from the final list on
            // next use.
            spanIndex = null;
        }

        // 从集合中删除和指定区域列表中任一区域重叠的区域
        public void RemoveOverlapping(IEnumerable<CellRange4> selections)
        {
            foreach (var area in selections)
            {
                for (int i = spans.Count - 1; i >= 0; i--)
                {
                    if (spans[i].Intersects(area))
                    {
                        spans.RemoveAt(i);
                        spanIndex = null;
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the last span equal to area, searching from the end.
        /// </summary>
        public void Remove(CellRange4 area)
        {
            for (var index = spans.Count - 1; index >= 0; index--)
            {
                var r = spans[index];
                if (r.Equals(area))
                {
                    spans.RemoveAt(index);
                    spanIndex = null;
                    return;
                }
            }
        }

        // 从集合中删除所有重复区域
        public void RemoveDuplicates()
        {
            spanIndex = null;

            var seen = new List<CellRange4>();

            // Scanning from the end keeps the last copy of each span: [A, B, A] becomes [B, A].
            for (int kk = spans.Count - 1; kk >= 0; kk--)
            {
                var found = false;
                foreach (var area in seen)
                {
                    if (spans[kk].Equals(area))
                    {
                        found = true;
                        spans.RemoveAt(kk);
                        break;
                    }
                }

                if (!found)
                    seen.Add(spans[kk]);
            }
        }

        // 合并选区过程中调用
        public void Add(CellRange4 area)
        {
            if (area.RowCount > 1 || area.ColumnCount > 1)
            {
                // spans.Count before the append is the new span's position; skipped when the map
                // is not built, since a later rebuild includes it.
                spanIndex?.SetRegion(area, spans.Count);
                spans.Add(area);
            }
        }

        // 返回和指定区域重叠的选区
        public IEnumerable<CellRange4> GetOverlapping(CellRange4 area)
        {
            foreach (var index in Index.ValuesIn(area))
            {
                yield return spans[index];
            }
        }

        // 获取指定cell对应的选区
        public CellRange4? TryGetSpanAt(int row, int column)
        {
            bool notFound;
            var index = Index.GetValueFlagged(row, column, out notFound);
            // Unlike GetSpanAt, there is no empty-list shortcut or negative-index check; a missing
            // cell yields null.
            return notFound ? (CellRange4?)null : spans[index];
        }

        // 删除空的区域
        public void RemoveMarked()
        {
            for (var kk = spans.Count - 1; kk >= 0; kk--)
            {
                // Removes every span whose IsEmpty is true.
                if (spans[kk].IsEmpty)
                {
                    spans.RemoveAt(kk);
                    spanIndex = null;
                }
            }
        }

        internal void Clear()
        {
            // A fresh list replaces the old one rather than clearing it, so a list obtained
            // earlier through Spans keeps its contents.
            spans = new List<CellRange4>();
            spanIndex = null;
        }
    }
}
