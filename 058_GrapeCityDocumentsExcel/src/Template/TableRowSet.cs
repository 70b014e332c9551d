/*
 * Scope leaf that pairs a TableSource with the rows of it that a result item covers.
 * TableSource.BuildItems creates these, and TableSource.CollectRows reads their Rows back when a
 * later query is scoped to the same table.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// 表示表的范围。
    /// </summary>
    internal class TableRowSet : INode, System.Collections.IEnumerable
    {
        private TableSource table;
        private RowIndexSet rows;

        public IItemReader Parser { get { return this.table; } }

        public RowIndexSet Rows { get { return this.rows; } }

        public INode Left { get; set; }
        public INode Right { get; set; }
        public Workbook2 Kind { get; set; }

        /// <summary>
        /// Keeps the given set itself, so a union through Contains on an unshared set also changes
        /// it for the caller.
        /// </summary>
        public TableRowSet(TableSource table, RowIndexSet rows)
        {
            this.table = table;
            this.rows = rows;
        }

        public TableRowSet(TableSource table, int row)
        {
            this.table = table;
            this.rows = new RowIndexSet();
            this.rows.Add(row);
        }

        public TableRowSet(TableSource table, IEnumerable<int> rows)
        {
            this.table = table;
            this.rows = new RowIndexSet(rows);
        }

        /// <summary>
        /// Merges rather than tests: rows of another TableRowSet over the same table are unioned
        /// into this one and true is returned, while other nodes leave it unchanged.
        /// </summary>
        public bool Contains(INode other)
        {
            TableRowSet rowSet = other as TableRowSet;
            if (rowSet != null && rowSet.Parser == this.Parser)
            {
                this.rows.UnionWith(rowSet.Rows);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enumerates the node itself when it is bound to a table, otherwise its non-null Left and
        /// Right children.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            if (this.Parser != null)
            {
                return new List<INode>() { this }.GetEnumerator();
            }
            else
            {
                List<INode> list = new List<INode>();
                if (Left != null)
                {
                    list.Add(Left);
                }
                if (Right != null)
                {
                    list.Add(Right);
                }
                return list.GetEnumerator();
            }
        }
    }
}
