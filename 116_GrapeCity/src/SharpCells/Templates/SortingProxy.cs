/*
 * Presents another random-access source in a sorted row order without moving its rows. The
 * constructor shares the inner source's columns and position, turns the template strings' sort
 * markers into one ColumnSortInfo per column, groups the sorted ones by level, and sorts an array
 * of row positions with a comparer that reads values through the inner source. Only the indexer
 * goes through that position array; enumeration, GetValue and RowCount pass straight to the inner
 * source. Sorting happens once, at construction.
 */
using System;
using System.Collections;
using GrapeCity.SharpCells.Implementation.Biff.Templates;

namespace GrapeCity.SharpCells.Templates
{
    internal class SortingProxy : RandomAccessDataSource
    {
        // Fields
        private RandomAccessDataSource impl;
        /// <summary>
        /// indexTable[k] is the inner row shown at sorted position k; it starts as 0..RowCount-1
        /// before sorting.
        /// </summary>
        private int[] indexTable;
        /// <summary>
        /// One slot per column; a null slot means no template string referred to that column.
        /// </summary>
        public ColumnSortInfo[] csi;
        /// <summary>
        /// Nine buckets indexed by ColumnSortInfo.Level, each mapping SortLevel to a column's
        /// settings; a Level outside 0..8 makes BuildSortInfo throw IndexOutOfRangeException.
        /// </summary>
        private SortedList[] sortInfo = new SortedList[9];

        // Methods
        public SortingProxy(RandomAccessDataSource ds, int[] columnLevels, ArrayList templateStrings) : base(ds.Name)
        {
            impl = ds;
            indexTable = new int[ds.RowCount];

            // Shares the inner source's collections by reference, and csi is sized from the name
            // count, so the inner columns must be complete.
            columnTypes = ds.ColumnTypes;
            columnNames = ds.ColumnNames;
            csi = new ColumnSortInfo[columnNames.Count];

            Index = ds.Index;

            // Setup sorting information
            foreach (TemplateString ts in templateStrings)
            {
                // Empty tags are skipped, and the else binds to the inner if, so a non-empty
                // unsorted tag marks its column Unsorted; when several strings name the same
                // column the last one processed decides.
                if (!ts.EmptyTag)
                    if (ts.IsSorted)
                        csi[ts.ColumnNameIndex] = new ColumnSortInfo(
                            ts.SortLevel,
                            columnLevels[ts.ColumnNameIndex],
                            ts.ColumnNameIndex,
                            ts.SortAscending,
                            true);
                    else
                        csi[ts.ColumnNameIndex] = ColumnSortInfo.Unsorted;
            }

            // Perform sorting
            Sort();
        }

        public override object GetValue(object row, int columnIndex)
        {
            return impl.GetValue(row, columnIndex);
        }

        private void Sort()
        {
            // Build sorting order from TemplateStrings
            BuildSortInfo();

            // Perform multi-key sorting
            int x;

            // Initialize index table
            for (x = 0; x < indexTable.Length; x++) indexTable[x] = x;

            // Perform sorting based on sorting list array
            TemplateComparer tc = new TemplateComparer(impl, sortInfo);
            // Array.Sort is not stable, so rows equal on every sort column may come out in any
            // order.
            Array.Sort(indexTable, tc);
        }

        public override IEnumerator GetEnumerator()
        {
            // Enumeration follows the inner order, not the sorted one.
            return impl.GetEnumerator();
        }

        private void BuildSortInfo()
        {
            // Scan CSI array
            foreach (ColumnSortInfo ci in csi)
                if (ci != null && ci.IsSorted)
                {
                    // Buckets are created on demand, so levels without a sorted column stay null
                    // and the comparer skips them.
                    if (sortInfo[ci.Level] == null)
                        sortInfo[ci.Level] = new SortedList();

                    // When two columns share both Level and SortLevel, only the first in column
                    // order is kept, since SortedList.Add throws on a duplicate key.
                    if (!sortInfo[ci.Level].Contains(ci.SortLevel))
                        sortInfo[ci.Level].Add(ci.SortLevel, ci);
                }

        }

        // Properties
        public override object this[int rowIndex]
        {
            // Example: inner rows with keys {30, 10, 20} sorted ascending give indexTable {1, 2,
            // 0}, so this[0] returns inner row 1.
            get { return this.impl[this.indexTable[rowIndex]]; }
        }

        public override int RowCount
        {
            get { return this.impl.RowCount; }
        }

        private class TemplateComparer : IComparer
        {
            // Fields
            private SortedList[] sortInfo;
            private RandomAccessDataSource source;

            // Methods
            public TemplateComparer(RandomAccessDataSource source, SortedList[] sortInfo)
            {
                this.sortInfo = sortInfo;
                this.source = source;
            }

            public int Compare(object x, object y)
            {
                // x and y are boxed row positions, as the non-generic Array.Sort overload hands
                // them to IComparer.
                int rx = (int)x;
                int ry = (int)y;

                object rowX = source[rx];
                object rowY = source[ry];

                // Levels are compared from 0 upward, and SortedList yields each level's columns in
                // ascending SortLevel; the first column that differs decides.
                for (int level = 0; level < sortInfo.Length; level++)
                {
                    if (sortInfo[level] != null)
                    {
                        foreach (DictionaryEntry e in sortInfo[level])
                        {
                            int columnIndex = ((ColumnSortInfo)e.Value).ColumnIndex;
                            bool sortAsc = ((ColumnSortInfo)e.Value).SortAscending;

                            // Comparer.Default puts null before any value and throws
                            // ArgumentException when neither value implements IComparable.
                            int cc = Comparer.Default.Compare(
                                source.GetValue(rowX, columnIndex),
                                source.GetValue(rowY, columnIndex));

                            // Ascending returns -1 when cc < 0, descending when cc > 0; for
                            // descending values 5 and 3, cc is 1, (false == false) holds, so the
                            // row with 5 comes first.
                            if ((cc < 0) == sortAsc && cc != 0)
                                return -1;
                            else
                            {
                                if (cc != 0) return 1;
                            }
                        }
                    }
                }

                // Reached when every sorted column is equal, or when no column is sorted.
                return 0;
            }
        }
        private class FieldComparer : IComparer
        {
            // Methods
            public FieldComparer(int sortOrder, bool sortAsc)
            {
            }

            public int Compare(object x, object y)
            {
                return 0;
            }
        }
        /// <summary>
        /// Sort settings for one column: Level picks the bucket in sortInfo, SortLevel orders
        /// columns inside it, and ColumnIndex names the compared column.
        /// </summary>
        internal class ColumnSortInfo
        {
            // Fields
            private int sortLevel;
            private int level;
            private int columnIndex;
            private bool sortAscending;
            private bool isSorted;

            // Methods
            public ColumnSortInfo(int sortLevel, int level,
                int columnIndex, bool sortAscending, bool isSorted)
            {
                this.sortLevel = sortLevel;
                this.level = level;
                this.sortAscending = sortAscending;
                this.isSorted = isSorted;
                this.columnIndex = columnIndex;
            }

            // Properties
            public int ColumnIndex
            {
                get { return columnIndex; }
            }
            public int Level
            {
                get { return level; }
            }
            public int SortLevel
            {
                get { return sortLevel; }
            }
            public bool SortAscending
            {
                get { return sortAscending; }
            }
            public bool IsSorted
            {
                get { return isSorted; }
            }
            // Factory
            public static ColumnSortInfo Unsorted
            {
                // A new instance per read with isSorted false, so BuildSortInfo ignores it; its
                // other values are never read.
                get { return new ColumnSortInfo(0, 0, 0, true, false); }
            }
        }
    }
}
