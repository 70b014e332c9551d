/*
 * Answers item queries against one tabular data source by reading a single column. ReadItems first
 * picks the candidate rows: every row or the row-filter spans when the scope says nothing about
 * this table, or else the rows CollectRows gathers from the scope tree. It then applies the value
 * filter and passes the (value, row) pairs to BuildItems. Depending on QueryOptions, BuildItems
 * fills null values, sorts and groups equal values, and wraps each result in a ResultItem whose
 * TableRowSet node can scope later queries back to those rows.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    internal class TableSource : IItemReader
    {
        private ITableDataSource source;
        internal ITableDataSource DataSource { get { return source; } }

        /// <summary>
        /// Sentinel that stands in for null values as dictionary keys when unsorted rows are
        /// grouped, since a Dictionary key cannot be null.
        /// </summary>
        private readonly object nullKey = new object();
        private readonly Dictionary<int, SortedDictionary<object, RangeSet>> indexes = new Dictionary<int, SortedDictionary<object, RangeSet>>();

        public TableSource(ITableDataSource source)
        {
            this.source = source;
        }

        /// <summary>
        /// Returns true for ascending, false for descending, or null for no sorting. An explicit
        /// Asc or Desc always wins. A null SortOrder becomes ascending only when UseDefaultOrder is
        /// set and Mode is not List. SortOrder None still gives null, even with UseDefaultOrder
        /// true.
        /// </summary>
        private bool? GetSortAscending(QueryOptions options)
        {
            if (options.SortOrder != null && options.SortOrder != SortOrder3.None)
            {
                return options.SortOrder == SortOrder3.Asc;
            }

            if (options.SortOrder == null && options.UseDefaultOrder && options.Mode != DataRegionType.List)
            {
                return true;
            }

            return null;
        }

        public IReadOnlyList<IItem> ReadItems(string[] path, int index, QueryOptions config, INode scope)
        {
            // The path must end at this source, because its last segment names the column; a
            // source reached before the final segment returns null.
            if (index != path.Length - 1)
            {
                return null;
            }
            int value = this.ColumnIndex(path[index]);
            if (value < 0)
            {
                return null;
            }
            // 1. collect scopes
            RowIndexSet rs = this.CollectRows(scope);
            // A non-null empty set means the scope rules out every row of this table, so nothing
            // is returned; null means the scope places no limit.
            if (rs != null && rs.Count == 0)
            {
                return null;
            }
            List<Tuple<object, int>> list = new List<Tuple<object, int>>();
            if (rs == null)
            {
                // Each span covers rows from Start up to End, exclusive; without a row filter
                // every row of the source is read. In both cases DBNull is turned into null, null
                // values are kept, and source order is preserved.
                if (config.RowFilter != null)
                {
                    foreach (IndexSpan item in config.RowFilter.Bind(this, config.DataSource as NestedScope, scope))
                    {

                        for (int i = item.Start; i < item.End; i++)
                        {
                            object item2 = this.source.GetValue(i, value);
                            if (item2 is DBNull)
                            {
                                item2 = null;
                            }
                            list.Add(new Tuple<object, int>(item2, i));
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < this.source.GetRowCount(); j++)
                    {
                        object item2 = this.source.GetValue(j, value);
                        if (item2 is DBNull)
                        {
                            item2 = null;
                        }
                        list.Add(new Tuple<object, int>(item2, j));
                    }
                }
                list = this.ApplyValueFilter(config, scope, list);
            }
            else
            {
                // Rows arrive in ascending index order. Unlike the unscoped branch, DBNull is not
                // converted here, and null values are dropped.
                foreach (var item in rs)
                {
                    if (config.RowFilter == null || config.RowFilter.Bind(item, this, config.DataSource as NestedScope, scope))
                    {
                        object cellValue = this.source.GetValue(item, value);
                        if (cellValue != null)
                        {
                            list.Add(new Tuple<object, int>(cellValue, item));
                        }
                    }
                }
                list = this.ApplyValueFilter(config, scope, list);
                if (list.Count > 1)
                {
                    // With no sort direction the pairs are ordered by row index; otherwise
                    // BuildItems sorts them by value.
                    bool? nullable = this.GetSortAscending(config);
                    if (!nullable.HasValue)
                    {
                        list.Sort((x, y) => x.Item2 - y.Item2);
                    }
                }
            }
            List<IItem> rangeScopes = new List<IItem>();
            this.BuildItems(list, config, rangeScopes);
            return rangeScopes;
        }

        internal int ColumnIndex(string name)
        {
            return source.GetColumnIndex(name);
        }

        private List<Tuple<object, int>> ApplyValueFilter(QueryOptions options, INode scope, List<Tuple<object, int>> rows)
        {
            // The filter is bound against a temporary source built over the (value, row) list, so
            // the index passed to Bind is a position in rows, not a row of the underlying table.
            TableSource filterSource = new TableSource(new TupleListDataSource(rows));
            if (options.ValueFilter != null)
            {
                List<Tuple<object, int>> list = new List<Tuple<object, int>>();
                for (int i = 0; i < rows.Count; i++)
                {
                    if (options.ValueFilter.Bind(i, filterSource, options.DataSource as NestedScope, scope))
                    {
                        list.Add(rows[i]);
                    }
                }
                rows = list;
            }
            return rows;
        }

        /// <summary>
        /// Walks the scope tree. A node whose Parser is this table is cast to TableRowSet and
        /// contributes a copy-on-write copy of its rows. The sets found under Left and Right are
        /// intersected, so {1,2,5} and {2,5,7} give {2,5}. A side with no node for this table is
        /// ignored, and null comes back when neither side has one.
        /// </summary>
        private RowIndexSet CollectRows(INode node)
        {
            if (node == null)
            {
                return null;
            }
            if (object.Equals(this, node.Parser))
            {
                return new RowIndexSet((node as TableRowSet).Rows);
            }
            RowIndexSet rs = this.CollectRows(node.Left);
            RowIndexSet rs2 = this.CollectRows(node.Right);
            if (rs != null && rs2 != null)
            {
                rs.IntersectWith(rs2);
                return rs;
            }
            else if (rs != null)
            {
                return rs;
            }
            else if (rs2 != null)
            {
                return rs2;
            }
            return null;
        }

        private void BuildItems(List<Tuple<object, int>> rows, QueryOptions options, List<IItem> result)
        {
            if (rows.Count == 0)
            {
                return;
            }
            // A non-null Value acts as the default that replaces null cell values before sorting
            // and grouping.
            if (options.Value != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].Item1 == null)
                    {
                        rows[i] = new Tuple<object, int>(options.Value, rows[i].Item2);
                    }
                }
            }
            List<Tuple<object, List<int>>> list = null;
            // A single row needs no sorting or grouping and falls through to one item per row.
            if (rows.Count > 1)
            {
                bool? nullable = this.GetSortAscending(options);
                if (nullable.HasValue)
                {
                    if (nullable == true)
                    {
                        rows.Sort((x, y) => ValueComparer2.CompareValues(x.Item1, y.Item1));
                    }
                    else
                    {
                        rows.Sort((x, y) => -ValueComparer2.CompareValues(x.Item1, y.Item1));
                    }
                    // Outside List mode, the sorted rows are grouped by runs of equal values. For
                    // example, values B, A, B at rows 0, 1, 2 sorted ascending give A with row 1
                    // and B with rows 0 and 2.
                    if (options.Mode != DataRegionType.List)
                    {
                        list = new List<Tuple<object, List<int>>>();
                        object obj = rows[0].Item1;
                        List<int> list2 = new List<int>();
                        list2.Add(rows[0].Item2);
                        for (int i = 1; i < rows.Count; i++)
                        {
                            if (object.Equals(rows[i].Item1, obj))
                            {
                                list2.Add(rows[i].Item2);
                            }
                            else
                            {
                                list.Add(new Tuple<object, List<int>>(obj, list2));
                                obj = rows[i].Item1;
                                list2 = new List<int>();
                                list2.Add(rows[i].Item2);
                            }
                        }
                        list.Add(new Tuple<object, List<int>>(obj, list2));
                    }
                }
                else if (options.Mode != DataRegionType.List)
                {
                    // Unsorted and not in List mode, equal values are grouped in order of first
                    // appearance. The dictionary maps each value, with null stored as nullKey, to
                    // its group's position. For example, X, Y, X at rows 3, 4, 5 give X with rows
                    // 3 and 5 and Y with row 4.
                    list = new List<Tuple<object, List<int>>>();
                    Dictionary<object, int> dictionary = new Dictionary<object, int>();
                    object obj = rows[0].Item1;
                    if (obj == null)
                    {
                        obj = nullKey;
                    }
                    List<int> item = new List<int>();
                    item.Add(rows[0].Item2);
                    // The group keeps the original value, so a null value is reported as null
                    // rather than as the sentinel.
                    list.Add(new Tuple<object, List<int>>(rows[0].Item1, item));
                    dictionary.Add(obj, 0);
                    for (int i = 1; i < rows.Count; i++)
                    {
                        object item2 = rows[i].Item1;
                        if (item2 == null)
                        {
                            item2 = nullKey;
                        }
                        // obj holds the previous row's key, so a run of equal values extends the
                        // current group without a dictionary lookup.
                        if (object.Equals(item2, obj))
                        {
                            item.Add(rows[i].Item2);
                        }
                        else
                        {
                            obj = item2;
                            int num;
                            if (!dictionary.TryGetValue(obj, out num))
                            {
                                item = new List<int>();
                                item.Add(rows[i].Item2);
                                list.Add(new Tuple<object, List<int>>(rows[i].Item1, item));
                                dictionary.Add(obj, list.Count - 1);
                            }
                            else
                            {
                                item = list[num].Item2;
                                item.Add(rows[i].Item2);
                            }
                        }
                    }
                }
            }
            // Grouped results give one item per distinct value covering all its rows; otherwise
            // each row becomes its own item.
            if (list != null)
            {
                foreach (var item in list)
                {
                    ResultItem resultItem = new ResultItem(item.Item1);
                    resultItem.Node = new TableRowSet(this, item.Item2);
                    result.Add(resultItem);
                }
            }
            else
            {
                foreach (var item in rows)
                {
                    ResultItem resultItem = new ResultItem(item.Item1);
                    resultItem.Node = new TableRowSet(this, item.Item2);
                    result.Add(resultItem);
                }
            }
        }

        internal Dictionary<int, SortedDictionary<object, RangeSet>> Indexes { get { return indexes; } }
    }
}
