/*
 * Reads template values from any object graph: TableInfo wraps the source in ObjectNode and
 * CollectionNode wrappers that read members by reflection and build child nodes only when a path
 * reaches them. Each ReadItems call first clears the previous call's filter state. It then marks
 * and commits the rows of each of its own CompositeRegions found in the filter, evaluates which
 * rows survive, and only then walks the member path. Collections on the path yield sorted, grouped
 * ResultItems, each tagged with a CompositeRegion naming its rows so it can serve as a later
 * filter. CompositeNode joins filter nodes, and SheetRegions forwards row and column edits to its
 * SheetRegion parts and a slot store.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using System.Reflection;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// An IItemReader over one source object. The wrapper tree built here lives as long as the
    /// reader, so wrapped members and the filter marks written into nodes carry over between
    /// ReadItems calls; ResetState is what clears the marks.
    /// </summary>
    internal class TableInfo : IItemReader
    {
        public TableInfo(object source)
        {
            // One registry per reader, shared by every node of the tree, so each CLR type's
            // members are looked up once and CollectionNode can store a type as a small integer
            // id.
            this.registry = new TypeRegistry();
            // Null and leaf sources (numbers, strings, TimeSpan, byte[] and the like) stay
            // unwrapped; ReadItems handles that case separately.
            this.root = ValueNode.Wrap(this.registry, source);
        }

        /// <summary>
        /// Either the root of the ValueNode tree or a raw leaf or null.
        /// </summary>
        private object root;

        private TypeRegistry registry;

        /// <summary>
        /// Sentinel standing in for null as a Dictionary key in BuildItems, since Dictionary keys
        /// cannot be null; a fresh object equals only itself, so no real value can collide with it.
        /// </summary>
        private readonly object nullKey = new object();

        /// <summary>
        /// Maps the options to a sort direction: true ascending, false descending, null for keeping
        /// row order. An explicit Asc or Desc wins; an explicit None always gives null; with no
        /// order set, non-List modes default to ascending when UseDefaultOrder is on.
        /// </summary>
        private bool? GetSortDirection(QueryOptions options)
        {
            SortOrder3? sortOrder = options.SortOrder;
            if (sortOrder.HasValue && sortOrder.Value != SortOrder3.None)
            {
                return sortOrder.Value == SortOrder3.Asc;
            }
            if (!sortOrder.HasValue && options.UseDefaultOrder && options.Mode != DataRegionType.List)
            {
                return true;
            }
            return null;
        }

        /// <summary>
        /// Returns the values found by following path from position depth, restricted by this
        /// reader's regions in filter. The steps must run in this order: clear last call's marks,
        /// record the filter, decide surviving rows, then collect, because Collect reads the State
        /// and ordered sets that Evaluate writes.
        /// </summary>
        public IReadOnlyList<IItem> ReadItems(string[] path, int depth, QueryOptions options, INode filter)
        {
            ValueNode rootNode = this.root as ValueNode;
            // A null or leaf root has no members: it yields itself as one item only when the path
            // is already used up, and an empty list otherwise.
            if (rootNode == null)
            {
                List<IItem> list = new List<IItem>();
                if (depth == path.Length)
                {
                    ResultItem item = new ResultItem(this.root);
                    list.Add(item);
                }
                return list;
            }
            TableInfo.ResetState(rootNode);
            // foreach over a CompositeNode yields its leaf nodes, so regions nested inside
            // combined filters are found too.
            foreach (object current in filter)
            {
                CompositeRegion region = current as CompositeRegion;
                // Regions built by other readers refer to other trees and are skipped.
                if (region != null && (object)region.Parser == this)
                {
                    TableInfo.MarkRegion(region);
                    // Committing after each region keeps each region's rows as a separate entry in
                    // the collections' groups lists, which Evaluate intersects; marking every
                    // region before one commit would union them instead. Regions over rows {0,1,2}
                    // and {1,2,5} of one collection leave rows 1 and 2.
                    TableInfo.CommitPending(rootNode);
                }
            }
            TableInfo.Evaluate(rootNode);
            List<IItem> items = new List<IItem>();
            // Counts the collections on the path that produced at least one element; Collect
            // raises it once per such collection, nested ones reached through each row included.
            int levels = 0;
            bool handled;
            object value = this.Collect(this.root, path, depth, options, out handled, items, ref levels);
            // No collection was met, so Collect returned the single value at the end of the path,
            // or null, which becomes the only item.
            if (!handled)
            {
                ResultItem item = new ResultItem(value);
                items.Add(item);
            }
            // With at most one contributing collection, BuildItems has already sorted and grouped
            // the items; items from several collections are sorted and grouped again as one list.
            if (levels <= 1)
            {
                return items;
            }
            return TableInfo.GroupAndSort(items, options);
        }

        /// <summary>
        /// Sorts and merges items gathered from more than one collection; a null list gives null.
        /// Null values take options.Value first, so they sort and group with it. Outside List mode,
        /// items with equal values collapse into the first item of their group.
        /// </summary>
        internal static IReadOnlyList<IItem> GroupAndSort(IReadOnlyList<IItem> items, QueryOptions options)
        {
            if (items == null)
            {
                return null;
            }
            foreach (IItem current in items)
            {
                if (current.Value == null)
                {
                    current.Value = options.Value;
                }
            }
            SortOrder3? sortOrder = options.SortOrder;
            // No order set: List mode keeps the gathered order, other modes sort ascending when
            // UseDefaultOrder asks for it.
            if (!sortOrder.HasValue)
            {
                if (options.UseDefaultOrder && options.Mode != DataRegionType.List)
                {
                    items = TableInfo.SortItems(items, true);
                }
            }
            else if (sortOrder.Value != SortOrder3.None)
            {
                items = TableInfo.SortItems(items, sortOrder.Value == SortOrder3.Asc);
            }
            // List mode shows every item, so equal values are not merged.
            if (options.Mode == DataRegionType.List)
            {
                return items;
            }
            List<List<IItem>> groups = new List<List<IItem>>();
            Dictionary<object, int> groupIndices = new Dictionary<object, int>();
            // Local sentinel for items whose value is still null. Keys are matched with the
            // values' own Equals and GetHashCode.
            object nullGroupKey = new object();
            foreach (IItem current2 in items)
            {
                List<IItem> group = null;
                int groupIndex = 0;
                object key = current2.Value;
                if (key == null)
                {
                    key = nullGroupKey;
                }
                // A new key opens a group at the end, so groups keep the order in which their
                // first item appears in the possibly sorted list: values x, y, x give groups x and
                // y, with x holding two items.
                if (!groupIndices.TryGetValue(key, out groupIndex))
                {
                    group = new List<IItem>();
                    groupIndices.Add(key, groups.Count);
                    groups.Add(group);
                }
                else
                {
                    group = groups[groupIndex];
                }
                group.Add(current2);
            }
            List<IItem> result = new List<IItem>();
            foreach (List<IItem> current3 in groups)
            {
                if (current3.Count > 1)
                {
                    IItem first = current3[0];
                    for (int i = 1; i < current3.Count; i++)
                    {
                        // Contains is called only for its effect on the first item's node; its
                        // bool result is not used, and the later items of the group are left out
                        // of the result.
                        first.Node.Contains(current3[i].Node);
                    }
                    result.Add(first);
                }
                else
                {
                    result.Add(current3[0]);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a sorted copy and leaves the input list as it was. List.Sort is not stable, so
        /// items whose values compare equal may not keep their incoming order.
        /// </summary>
        private static IReadOnlyList<IItem> SortItems(IReadOnlyList<IItem> items, bool ascending)
        {
            List<IItem> list = new List<IItem>(items);
            if (ascending)
            {
                list.Sort(new Comparison<IItem>((IItem x, IItem y) =>
                {
                    return ValueComparer2.CompareValues(x.Value, y.Value);
                }));
            }
            else
            {
                list.Sort(new Comparison<IItem>((IItem x, IItem y) =>
                {
                    return -ValueComparer2.CompareValues(x.Value, y.Value);
                }));
            }
            return list;
        }

        /// <summary>
        /// Clears the filter state left by the last ReadItems call, top down. CommitPending sets
        /// State only along chains starting at the root, so a node with null State has no marked
        /// node below it and the walk stops there.
        /// </summary>
        private static void ResetState(ValueNode node)
        {
            bool? state = node.State;
            if (!state.HasValue)
            {
                return;
            }
            CollectionNode collection = node as CollectionNode;
            if (collection == null)
            {
                ObjectNode objectNode = node as ObjectNode;
                if (objectNode != null)
                {
                    foreach (ValueNode child in objectNode.Children)
                    {
                        TableInfo.ResetState(child);
                    }
                }
            }
            else
            {
                // Drops the per-region row sets and the surviving rows, so Collect reads every
                // element again unless new regions are committed.
                collection.groups = null;
                collection.ordered = null;
                if (collection.childIndices != null)
                {
                    foreach (int current in collection.childIndices)
                    {
                        TableInfo.ResetState(collection.Values[current] as ValueNode);
                    }
                    collection.childIndices = null;
                }
            }
            // Null State marks the node as untouched for the coming call.
            node.State = null;
        }

        /// <summary>
        /// Moves what MarkRegion and MarkPending recorded into committed state, walking down only
        /// into pending nodes and setting each of them to State true. Once committed, nodes are no
        /// longer pending, so MarkPending can mark them again for the next region.
        /// </summary>
        private static void CommitPending(ValueNode node)
        {
            if (node == null || !node.IsPending)
            {
                return;
            }
            CollectionNode collection = node as CollectionNode;
            if (collection != null)
            {
                // The rows marked for this region become one more entry of groups; Evaluate later
                // keeps only rows present in every entry.
                if (collection.keys != null)
                {
                    if (collection.groups == null)
                    {
                        collection.groups = new List<RowIndexSet>();
                    }
                    collection.groups.Add(collection.keys);
                    collection.keys = null;
                }
                // pendingKeys lists rows whose elements have marked nodes below them; those are
                // committed in turn and remembered in childIndices so Evaluate and ResetState can
                // visit them later.
                if (collection.pendingKeys != null)
                {
                    foreach (int current in collection.pendingKeys)
                    {
                        TableInfo.CommitPending(collection.Values[current] as ValueNode);
                    }
                    if (collection.childIndices == null)
                    {
                        collection.childIndices = new RowIndexSet();
                    }
                    collection.childIndices.UnionWith(collection.pendingKeys);
                    collection.pendingKeys = null;
                }
            }
            else
            {
                // An ObjectNode keeps no row sets; it passes the commit to its cached children,
                // and those not pending return at once.
                ObjectNode objectNode = node as ObjectNode;
                if (objectNode != null)
                {
                    foreach (ValueNode child in objectNode.Children)
                    {
                        TableInfo.CommitPending(child);
                    }
                }
            }
            node.State = true;
            node.IsPending = false;
        }

        /// <summary>
        /// Decides bottom up which rows survive, for nodes committed in this call. A collection
        /// keeps the rows common to all its groups whose marked elements also survive, storing them
        /// in ordered; a collection left with no rows, or an object with a failing child, becomes
        /// State false, which makes Collect drop it.
        /// </summary>
        private static void Evaluate(ValueNode node)
        {
            if (node == null || node.State != true)
            {
                return;
            }
            CollectionNode collection = node as CollectionNode;
            if (collection == null)
            {
                ObjectNode objectNode = node as ObjectNode;
                if (objectNode != null)
                {
                    // Every child is still evaluated after one fails, so each committed nested
                    // collection gets its ordered set.
                    foreach (ValueNode child in objectNode.Children)
                    {
                        TableInfo.Evaluate(child);
                        if (child.State == false)
                        {
                            node.State = false;
                        }
                    }
                }
            }
            else
            {
                // Starts empty, so a collection with no groups ends with no rows. Otherwise the
                // intersection is built in place in the first group's set: groups {0,1,2} and
                // {1,2,5} give {1,2}.
                RowIndexSet rows = new RowIndexSet();
                if (collection.groups != null && collection.groups.Count > 0)
                {
                    rows = collection.groups[0];
                    for (int i = 1; i < collection.groups.Count; i++)
                    {
                        rows.IntersectWith(collection.groups[i]);
                    }
                }
                if (rows.Count > 0 && collection.childIndices != null)
                {
                    // Only surviving rows whose elements hold marks of their own are checked;
                    // other surviving rows stay in. If the element at row 2 fails, {1,2} shrinks
                    // to {1}.
                    RowIndexSet candidates = new RowIndexSet(rows);
                    candidates.IntersectWith(collection.childIndices);
                    foreach (int current in candidates)
                    {
                        ValueNode child = collection.Values[current] as ValueNode;
                        if (child != null)
                        {
                            TableInfo.Evaluate(child);
                            if (child.State == false)
                            {
                                rows.Remove(current);
                            }
                        }
                    }
                }
                // Collect walks exactly these rows in place of all elements.
                collection.ordered = rows;
                if (rows.Count == 0)
                {
                    node.State = false;
                }
            }
        }

        /// <summary>
        /// Adds each collection's rows named by the region to that collection's keys, then marks
        /// the collection and its ancestors pending so CommitPending reaches them from the root.
        /// </summary>
        private static void MarkRegion(CompositeRegion region)
        {
            foreach (KeyValuePair<CollectionNode, RowIndexSet> keyValuePair in region.Groups)
            {
                if (keyValuePair.Key.keys == null)
                {
                    keyValuePair.Key.keys = new RowIndexSet(keyValuePair.Value);
                }
                else
                {
                    keyValuePair.Key.keys.UnionWith(keyValuePair.Value);
                }
                TableInfo.MarkPending(keyValuePair.Key);
            }
        }

        /// <summary>
        /// Climbs the parent chain marking each node pending, and stops at the first node already
        /// pending, since everything above it was marked then. A node inside a collection has its
        /// row index recorded in that collection's keys, as a row the region needs, and in
        /// pendingKeys, so the commit descends into it.
        /// </summary>
        private static void MarkPending(ValueNode node)
        {
            if (node == null || node.IsPending)
            {
                return;
            }
            node.IsPending = true;
            CollectionNode collection = node.Parent as CollectionNode;
            if (collection != null)
            {
                if (collection.keys == null)
                {
                    collection.keys = new RowIndexSet();
                }
                collection.keys.Add(node.Index);
                if (collection.pendingKeys == null)
                {
                    collection.pendingKeys = new RowIndexSet();
                }
                collection.pendingKeys.Add(node.Index);
            }
            TableInfo.MarkPending(node.Parent);
        }

        /// <summary>
        /// Follows path from position depth through value, adding items for any collection met and
        /// returning a single value otherwise. handled comes back true when the value was excluded
        /// by the filter or was a collection whose elements went into items; then the returned null
        /// is not a real value.
        /// </summary>
        private object Collect(object value, string[] path, int depth, QueryOptions options, out bool handled, List<IItem> items, ref int levels)
        {
            handled = false;
            ValueNode node = value as ValueNode;
            // A node that failed Evaluate contributes nothing, and its caller leaves it out of the
            // element list.
            if (node != null && node.State == false)
            {
                handled = true;
                return null;
            }
            if (depth > path.Length)
            {
                return null;
            }
            CollectionNode collection = value as CollectionNode;
            // Each element is read at the same depth because the path continues inside every
            // element: path Orders, Amount on an object with an Orders list gives one value per
            // order.
            if (collection != null)
            {
                List<Tuple<object, int>> list = new List<Tuple<object, int>>();
                // A filter touched this collection, so only the rows that survived Evaluate are
                // read.
                if (collection.ordered != null)
                {
                    foreach (int current in collection.ordered)
                    {
                        bool skipped;
                        object element = this.CollectElement(collection, current, path, depth, options, out skipped, items, ref levels);
                        if (!skipped)
                        {
                            list.Add(new Tuple<object, int>(element, current));
                        }
                    }
                    // Without a sort direction the values are sorted by row index, since
                    // BuildItems then keeps the list as given; with a direction BuildItems sorts
                    // them by value.
                    if (list.Count > 1)
                    {
                        bool? ascending = this.GetSortDirection(options);
                        if (!ascending.HasValue)
                        {
                            list.Sort(new Comparison<Tuple<object, int>>((Tuple<object, int> x, Tuple<object, int> y) =>
                            {
                                return x.Item2 - y.Item2;
                            }));
                        }
                    }
                }
                else
                {
                    // No filter touched this collection, so every element is read, in source
                    // order.
                    for (int i = 0; i < collection.Values.Length; i++)
                    {
                        bool skipped;
                        object element = this.CollectElement(collection, i, path, depth, options, out skipped, items, ref levels);
                        if (!skipped)
                        {
                            list.Add(new Tuple<object, int>(element, i));
                        }
                    }
                }
                // A collection whose elements were all skipped adds no items and does not count as
                // a level.
                if (list.Count > 0)
                {
                    levels = levels + 1;
                    this.BuildItems(collection, list, options, items);
                }
                // Marked handled even when nothing was added, so ReadItems does not also add a
                // null item.
                handled = true;
                return null;
            }
            // At the end of the path an ObjectNode is not a value to show, so only raw leaves are
            // returned.
            if (depth == path.Length)
            {
                if (!(value is ValueNode))
                {
                    return value;
                }
                return null;
            }
            else
            {
                // Before the end of the path only an ObjectNode can be navigated; a leaf reached
                // too early gives null.
                ObjectNode objectNode = value as ObjectNode;
                if (objectNode != null)
                {
                    return this.Collect(objectNode.GetChild(path[depth]), path, depth + 1, options, out handled, items, ref levels);
                }
                return null;
            }
        }

        /// <summary>
        /// Turns the elements gathered from one collection, each a value paired with its row index,
        /// into ResultItems whose Node is a CompositeRegion built over that collection and rows.
        /// </summary>
        private void BuildItems(CollectionNode collection, List<Tuple<object, int>> elements, QueryOptions options, List<IItem> items)
        {
            // Missing values take options.Value before sorting, so they sort and group with it.
            if (options.Value != null)
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    if (elements[i].Item1 == null)
                    {
                        elements[i] = new Tuple<object, int>(options.Value, elements[i].Item2);
                    }
                }
            }
            List<Tuple<object, List<int>>> groups = null;
            // A single element needs no sorting or grouping and gets one item of its own.
            if (elements.Count > 1)
            {
                bool? ascending = this.GetSortDirection(options);
                if (ascending.HasValue)
                {
                    if (ascending.Value)
                    {
                        elements.Sort(new Comparison<Tuple<object, int>>((Tuple<object, int> x, Tuple<object, int> y) =>
                        {
                            return ValueComparer2.CompareValues(x.Item1, y.Item1);
                        }));
                    }
                    else
                    {
                        elements.Sort(new Comparison<Tuple<object, int>>((Tuple<object, int> x, Tuple<object, int> y) =>
                        {
                            return -ValueComparer2.CompareValues(x.Item1, y.Item1);
                        }));
                    }
                    // Grouping after the sort looks only at neighbours: a run of adjacent elements
                    // with equal values becomes one group holding all their row indices. Ascending
                    // values 1, 1, 2 from rows 4, 7, 3 give groups 1 with rows 4 and 7, and 2 with
                    // row 3.
                    if (options.Mode != DataRegionType.List)
                    {
                        groups = new List<Tuple<object, List<int>>>();
                        object key = elements[0].Item1;
                        List<int> indices = new List<int>();
                        indices.Add(elements[0].Item2);
                        for (int i = 1; i < elements.Count; i++)
                        {
                            if (object.Equals(elements[i].Item1, key))
                            {
                                indices.Add(elements[i].Item2);
                            }
                            else
                            {
                                groups.Add(new Tuple<object, List<int>>(key, indices));
                                key = elements[i].Item1;
                                indices = new List<int>();
                                indices.Add(elements[i].Item2);
                            }
                        }
                        groups.Add(new Tuple<object, List<int>>(key, indices));
                    }
                }
                else if (options.Mode != DataRegionType.List)
                {
                    // Unsorted, non-List mode: equal values are gathered wherever they appear, and
                    // groups keep first-appearance order. Values A, B, A, null, null in rows 0 to
                    // 4 give A with rows 0 and 2, B with row 1, and null with rows 3 and 4.
                    groups = new List<Tuple<object, List<int>>>();
                    Dictionary<object, int> groupIndices = new Dictionary<object, int>();
                    object key = elements[0].Item1;
                    // nullKey replaces null only as the dictionary key; the group tuple keeps the
                    // real null value.
                    if (key == null)
                    {
                        key = this.nullKey;
                    }
                    List<int> indices = new List<int>();
                    indices.Add(elements[0].Item2);
                    groups.Add(new Tuple<object, List<int>>(elements[0].Item1, indices));
                    groupIndices.Add(key, 0);
                    for (int i = 1; i < elements.Count; i++)
                    {
                        object currentKey = elements[i].Item1;
                        if (currentKey == null)
                        {
                            currentKey = this.nullKey;
                        }
                        // The previous element's key is checked first, so a run of equal values
                        // needs no dictionary lookup.
                        if (object.Equals(currentKey, key))
                        {
                            indices.Add(elements[i].Item2);
                        }
                        else
                        {
                            key = currentKey;
                            int groupIndex;
                            if (!groupIndices.TryGetValue(key, out groupIndex))
                            {
                                indices = new List<int>();
                                indices.Add(elements[i].Item2);
                                groups.Add(new Tuple<object, List<int>>(elements[i].Item1, indices));
                                groupIndices.Add(key, groups.Count - 1);
                            }
                            else
                            {
                                // A value seen before reopens its earlier group, and later equal
                                // neighbours keep adding to it through indices.
                                indices = groups[groupIndex].Item2;
                                indices.Add(elements[i].Item2);
                            }
                        }
                    }
                }
            }
            // Grouped: one item per distinct value, covering all its rows.
            if (groups != null)
            {
                foreach (Tuple<object, List<int>> current in groups)
                {
                    RowIndexSet rows = new RowIndexSet();
                    foreach (int current2 in current.Item2)
                    {
                        rows.Add(current2);
                    }
                    ResultItem item = new ResultItem(current.Item1);
                    item.Node = new CompositeRegion(this, collection, rows);
                    items.Add(item);
                }
            }
            else
            {
                // List mode, or a single element: one item per element, each covering its own row.
                foreach (Tuple<object, int> current3 in elements)
                {
                    ResultItem item = new ResultItem(current3.Item1);
                    item.Node = new CompositeRegion(this, collection, current3.Item2);
                    items.Add(item);
                }
            }
        }

        /// <summary>
        /// Kind codes: 0 marks a leaf value, -1 a ValueNode, -2 an IColumnNameProvider, and any other
        /// number is a TypeRegistry id. A leaf element can only be used when the path ends at it.
        /// </summary>
        private object CollectElement(CollectionNode collection, int index, string[] path, int depth, QueryOptions options, out bool handled, List<IItem> items, ref int levels)
        {
            // handled is raised only by the nested Collect calls below, when an element's node
            // failed the filter or held a collection that produced items itself.
            handled = false;
            if (depth == path.Length)
            {
                if (collection.Kinds[index] == 0)
                {
                    return collection.Values[index];
                }
                return null;
            }
            else
            {
                if (depth < path.Length)
                {
                    if (collection.Kinds[index] == 0)
                    {
                        return null;
                    }
                    // An element already wrapped, by an earlier GetChild or as a ValueNode in the
                    // source, is navigated as a node at the same depth, which also lets Collect
                    // drop it when its State is false.
                    if (collection.Kinds[index] == -1)
                    {
                        return this.Collect(collection.Values[index] as ValueNode, path, depth, options, out handled, items, ref levels);
                    }
                    // A plain object or column provider is read directly for the next path step;
                    // GetChild wraps the element only when that member is not a leaf.
                    object child = collection.GetChild(index, path[depth]);
                    ValueNode childNode = child as ValueNode;
                    if (childNode == null)
                    {
                        return child;
                    }
                    // A wrapped member continues the path one level deeper.
                    return this.Collect(childNode, path, depth + 1, options, out handled, items, ref levels);
                }
                return null;
            }
        }
    }
    internal partial class CompositeNode : INode, IEnumerable
    {
        /// <summary>
        /// Always null, so the ReadItems check of Parser against itself never matches a composite;
        /// its leaf nodes are reached through enumeration instead.
        /// </summary>
        public IItemReader Parser
        {
            get
            {
                return null;
            }
        }

        public INode Left
        {
            get
            {
                return this.left;
            }
            set
            {
                this.left = value;
            }
        }

        public INode Right
        {
            get
            {
                return this.right;
            }
            set
            {
                this.right = value;
            }
        }

        public Workbook2 Kind
        {
            get
            {
                return this.kind;
            }
            set
            {
                this.kind = value;
            }
        }

        /// <summary>
        /// The merge of INode: a composite has no reader and holds no rows of its own, so, as a
        /// TableRowSet or CompositeRegion given a node of another reader, it takes nothing and
        /// returns false.
        /// </summary>
        public bool Contains(INode node)
        {
            return false;
        }

        /// <summary>
        /// Flattens the tree into its leaf nodes, left side before right, recursing through nested
        /// composites; null sides are skipped, so a composite with no sides yields nothing. Each
        /// call builds a new list.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            List<INode> list = new List<INode>();
            if (this.Left != null)
            {
                if (this.Left is CompositeNode)
                {
                    foreach (object current in this.Left)
                    {
                        list.Add(current as INode);
                    }
                }
                else
                {
                    list.Add(this.Left);
                }
            }
            if (this.Right != null)
            {
                if (this.Right is CompositeNode)
                {
                    foreach (object current2 in this.Right)
                    {
                        list.Add(current2 as INode);
                    }
                }
                else
                {
                    list.Add(this.Right);
                }
            }
            return list.GetEnumerator();
        }

        private INode left;

        private INode right;

        private Workbook2 kind;
    }
    /// <summary>
    /// Gives each CLR type a positive integer id and one shared TypeMembers, created on first
    /// request.
    /// </summary>
    internal class TypeRegistry
    {
        public TypeRegistry()
        {
            // Slot 0 holds null so real ids start at 1 and never clash with the kind codes 0, -1
            // and -2 that CollectionNode stores in the same array.
            this.infos.Add(null);
        }

        /// <summary>
        /// Ids are list positions: the first new type gets 1, the next 2, and so on.
        /// </summary>
        public int GetId(Type type)
        {
            int id;
            if (this.ids.TryGetValue(type, out id))
            {
                return id;
            }
            id = this.infos.Count;
            TypeMembers item = new TypeMembers(type);
            this.infos.Add(item);
            this.ids.Add(type, id);
            return id;
        }

        public TypeMembers GetInfo(Type type)
        {
            return this.infos[this.GetId(type)];
        }

        public TypeMembers GetInfoById(int id)
        {
            return this.infos[id];
        }

        /// <summary>
        /// value must be non-null, since its runtime type is read.
        /// </summary>
        public TypeMembers GetInfoFor(object value)
        {
            return this.GetInfo(value.GetType());
        }

        private Dictionary<Type, int> ids = new Dictionary<Type, int>();

        private List<TypeMembers> infos = new List<TypeMembers>();
    }
    /// <summary>
    /// Base of the wrapper tree, holding the per-call filter state written by TableInfo: State is
    /// null while untouched, true once committed and false once Evaluate excludes the node, while
    /// IsPending is set between marking and commit.
    /// </summary>
    internal class ValueNode
    {
        /// <summary>
        /// Row position in the parent CollectionNode, set when CollectionNode.GetChild wraps an
        /// element; MarkPending records it in the parent's row sets.
        /// </summary>
        private int index;

        private bool? state;

        private bool pending;

        private ValueNode parent;

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        public bool? State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        public bool IsPending
        {
            get
            {
                return this.pending;
            }
            set
            {
                this.pending = value;
            }
        }

        public ValueNode Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        /// <summary>
        /// ValueNodes and leaves come back unchanged, other enumerables become a CollectionNode and
        /// all other objects an ObjectNode.
        /// </summary>
        public static object Wrap(TypeRegistry registry, object value)
        {
            if (value == null || value is ValueNode)
            {
                return value;
            }
            // Tested before IEnumerable so that strings and byte arrays, which are enumerable,
            // stay single values.
            if (ValueNode.IsLeaf(value))
            {
                return value;
            }
            IEnumerable enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                return new CollectionNode(registry, enumerable);
            }
            return new ObjectNode(registry, value);
        }

        /// <summary>
        /// Leaves are null, every type whose TypeCode is not Object (primitives, enums, string,
        /// DateTime, decimal, DBNull), and TimeSpan and byte[].
        /// </summary>
        public static bool IsLeaf(object value)
        {
            if (value == null)
            {
                return true;
            }
            if (Type.GetTypeCode(value.GetType()) == TypeCode.Object)
            {
                if (value is TimeSpan || value is byte[])
                {
                    return true;
                }
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Wraps one object and reads its members by name, caching only the members that were wrapped
    /// as nodes.
    /// </summary>
    internal class ObjectNode : ValueNode
    {
        /// <summary>
        /// Yields only cached wrapped children, so the filter walks in TableInfo visit only members
        /// some path has already reached.
        /// </summary>
        public IEnumerable<ValueNode> Children
        {
            get
            {
                if (this.children != null)
                {
                    foreach (ValueNode child in this.children.Values)
                    {
                        yield return child;
                    }
                }
            }
        }

        public ObjectNode(TypeRegistry registry, object source)
        {
            this.registry = registry;
            this.source = source;
            this.members = this.registry.GetInfoFor(source);
        }

        /// <summary>
        /// Returns a member's value, wrapped as a node when it is not a leaf; for a reflected
        /// source a missing member reads as null. Leaf values are read anew on each call, while
        /// node children are built once and reused, keeping the filter state stored on them.
        /// </summary>
        public object GetChild(string name)
        {
            object value = null;
            ValueNode cached = null;
            if (this.children != null && this.children.TryGetValue(name, out cached))
            {
                return cached;
            }
            bool isLeaf = false;
            // A column provider is asked by name instead of through reflection.
            IColumnNameProvider dynamicSource = this.source as IColumnNameProvider;
            if (dynamicSource != null)
            {
                value = dynamicSource.GetValue(name);
                isLeaf = ValueNode.IsLeaf(value);
            }
            else
            {
                value = this.members.GetMemberValue(name, this.source, out isLeaf);
            }
            if (!isLeaf)
            {
                ValueNode child = value as ValueNode;
                if (child == null)
                {
                    IEnumerable enumerable = value as IEnumerable;
                    if (enumerable != null)
                    {
                        child = new CollectionNode(this.registry, enumerable);
                    }
                    else
                    {
                        child = new ObjectNode(this.registry, value);
                    }
                }
                // The parent link lets MarkPending climb from a marked collection to the root.
                child.Parent = this;
                if (this.children == null)
                {
                    this.children = new Dictionary<string, ValueNode>();
                }
                this.children.Add(name, child);
                return child;
            }
            return value;
        }

        private object source;

        private TypeRegistry registry;

        private TypeMembers members;

        private Dictionary<string, ValueNode> children;
    }
    /// <summary>
    /// Wraps an enumerable as fixed arrays of element values and kind codes, indexed by row.
    /// Elements are wrapped one at a time, when a path first reaches a non-leaf member of theirs.
    /// </summary>
    internal class CollectionNode : ValueNode
    {
        public int[] Kinds
        {
            get
            {
                return this.elementKinds;
            }
        }

        /// <summary>
        /// Returns the live array, so elements replaced by GetChild are seen by every later reader
        /// of Values.
        /// </summary>
        public object[] Values
        {
            get
            {
                return this.elements;
            }
        }

        public CollectionNode(TypeRegistry registry, IEnumerable source)
        {
            this.registry = registry;
            List<object> list = new List<object>();
            List<int> list2 = new List<int>();
            this.Flatten(source, list, list2);
            this.elements = list.ToArray();
            this.elementKinds = list2.ToArray();
        }

        /// <summary>
        /// Reads member name of the element at index; its kind must be -2 or a registry id, as
        /// CollectElement ensures. A leaf member is returned and the element stays raw; otherwise
        /// the element is replaced in place by an ObjectNode of kind -1 and the member is read
        /// again through it, so its wrapper gets cached there.
        /// </summary>
        public object GetChild(int index, string name)
        {
            object value = null;
            bool isLeaf = false;
            if (this.elementKinds[index] == -2)
            {
                value = (this.elements[index] as IColumnNameProvider).GetValue(name);
                isLeaf = ValueNode.IsLeaf(value);
            }
            else
            {
                value = this.registry.GetInfoById(this.elementKinds[index]).GetMemberValue(name, this.Values[index], out isLeaf);
            }
            if (isLeaf)
            {
                return value;
            }
            this.Kinds[index] = -1;
            ObjectNode child = new ObjectNode(this.registry, this.Values[index]);
            // Index and Parent let MarkPending record this row in the collection's keys.
            child.Index = index;
            child.Parent = this;
            this.Values[index] = child;
            return child.GetChild(name);
        }

        /// <summary>
        /// Appends elements in enumeration order, which fixes their row indices. Nulls are dropped
        /// and nested enumerables are spliced in, so a source of [[a, b], null, [c]] gives rows
        /// a=0, b=1, c=2.
        /// </summary>
        private void Flatten(IEnumerable source, List<object> valueList, List<int> kindList)
        {
            foreach (object current in source)
            {
                if (current != null)
                {
                    // Column providers are checked first, so they are read by name even if they
                    // are also enumerable.
                    if (current is IColumnNameProvider)
                    {
                        valueList.Add(current);
                        kindList.Add(-2);
                    }
                    else
                    {
                        Type type = current.GetType();
                        if (Type.GetTypeCode(type) != TypeCode.Object || current is TimeSpan || current is byte[])
                        {
                            valueList.Add(current);
                            kindList.Add(0);
                        }
                        else if (current is ValueNode)
                        {
                            valueList.Add(current);
                            kindList.Add(-1);
                        }
                        else
                        {
                            // A nested enumerable that is not a ValueNode is spliced in rather
                            // than kept as one element.
                            IEnumerable enumerable = current as IEnumerable;
                            if (enumerable != null)
                            {
                                this.Flatten(enumerable, valueList, kindList);
                            }
                            else
                            {
                                valueList.Add(current);
                                kindList.Add(this.registry.GetId(type));
                            }
                        }
                    }
                }
            }
        }

        private TypeRegistry registry;

        private object[] elements;

        private int[] elementKinds;

        /// <summary>
        /// Rows marked for the region being processed, gathered by MarkRegion and MarkPending until
        /// CommitPending moves them into groups.
        /// </summary>
        public RowIndexSet keys;

        /// <summary>
        /// One row set per committed region; Evaluate intersects them.
        /// </summary>
        public List<RowIndexSet> groups;

        /// <summary>
        /// Rows that survived Evaluate; when set, Collect reads only these rows.
        /// </summary>
        public RowIndexSet ordered;

        /// <summary>
        /// Rows whose elements were marked pending and still wait for CommitPending to descend into
        /// them.
        /// </summary>
        public RowIndexSet pendingKeys;

        /// <summary>
        /// Rows whose elements were committed; Evaluate checks them and ResetState clears them.
        /// </summary>
        public RowIndexSet childIndices;
    }
    /// <summary>
    /// Name-to-accessor table for one CLR type, built by reflection on first use.
    /// </summary>
    internal class TypeMembers
    {
        /// <summary>
        /// Lists public instance fields other than constants, then readable public instance
        /// properties, keyed by exact, case-sensitive name.
        /// </summary>
        private Dictionary<string, MemberAccessor> Members
        {
            get
            {
                if (this.members == null)
                {
                    this.members = new Dictionary<string, MemberAccessor>();
                    foreach (FieldInfo fieldInfo in this.ClrType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (!fieldInfo.IsLiteral && !fieldInfo.IsSpecialName)
                        {
                            this.members.Add(fieldInfo.Name, new MemberAccessor(fieldInfo));
                        }
                    }
                    foreach (PropertyInfo propertyInfo in this.ClrType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (propertyInfo.CanRead && !propertyInfo.IsSpecialName)
                        {
                            this.members.Add(propertyInfo.Name, new MemberAccessor(propertyInfo));
                        }
                    }
                }
                return this.members;
            }
        }

        public TypeMembers(Type type)
        {
            this.ClrType = type;
        }

        public object GetMemberValue(string name, object target, out bool isLeaf)
        {
            MemberAccessor accessor;
            if (this.Members.TryGetValue(name, out accessor))
            {
                return accessor.GetValue(target, out isLeaf);
            }
            // An unknown name reads as a null leaf rather than failing, so a path through a
            // missing member yields no value.
            isLeaf = true;
            return null;
        }

        private Dictionary<string, MemberAccessor> members;

        public Type ClrType;
    }
    /// <summary>
    /// Reads one field or property by reflection and reports whether the result is a leaf.
    /// </summary>
    internal class MemberAccessor
    {
        public MemberAccessor(MemberInfo member)
        {
            this.Member = member;
            // IsOpaque is set when the member's declaring type is itself a leaf type, so every
            // value read through it counts as a leaf.
            if (Type.GetTypeCode(member.DeclaringType) != TypeCode.Object || member.DeclaringType == typeof(TimeSpan) || member.DeclaringType == typeof(byte[]))
            {
                this.IsOpaque = true;
            }
        }

        public object GetValue(object target, out bool isLeaf)
        {
            object value = null;
            FieldInfo fieldInfo = this.Member as FieldInfo;
            if (fieldInfo != null)
            {
                value = fieldInfo.GetValue(target);
            }
            else
            {
                PropertyInfo propertyInfo = this.Member as PropertyInfo;
                if (propertyInfo != null)
                {
                    value = propertyInfo.GetValue(target);
                }
            }
            // A null value is always a leaf, so no wrapper is built for it.
            if (this.IsOpaque || value == null)
            {
                isLeaf = true;
                return value;
            }
            // Same leaf rule as ValueNode.IsLeaf, applied to the runtime type of the value rather
            // than the member's declared type.
            if (Type.GetTypeCode(value.GetType()) != TypeCode.Object || value is TimeSpan || value is byte[])
            {
                isLeaf = true;
            }
            else
            {
                isLeaf = false;
            }
            return value;
        }

        public bool IsOpaque;

        public MemberInfo Member;
    }

    /// <summary>
    /// One result value, plus the node naming the rows it came from.
    /// </summary>
    internal class ResultItem : IItem
    {
        public ResultItem(object value)
        {
            this.Value = value;
            if (value != null)
            {
                TypeCode typeCode = Convert.GetTypeCode(value);
                // Convert.GetTypeCode orders SByte through UInt64, then Single, Double and
                // Decimal; this test turns all of them into double, except integer-coded enums,
                // and leaves bool, char, DateTime and string as they are. An int 5 becomes 5.0, so
                // an int 1 and a long 1 group as equal in GroupAndSort.
                if (typeCode <= TypeCode.Decimal && (typeCode > TypeCode.UInt64 || (typeCode >= TypeCode.SByte && !(value is Enum))))
                {
                    this.Value = Convert.ToDouble(value);
                }
            }
        }

        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// The CompositeRegion built by BuildItems, or null for a single value read outside any
        /// collection.
        /// </summary>
        public INode Node
        {
            get
            {
                return this.node;
            }
            set
            {
                this.node = value;
            }
        }

        private object value;

        private INode node;
    }
    /// <summary>
    /// Holds a sheet's cell region and its row and column header regions, created once in the
    /// constructor, together with a DualSlotStore of row and column entries.
    /// </summary>
    internal class SheetRegions
    {
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public SheetRegion Cells
        {
            get
            {
                return this.cells;
            }
        }

        public SheetRegion RowHeaders
        {
            get
            {
                return this.rowHeaders;
            }
        }

        public SheetRegion ColumnHeaders
        {
            get
            {
                return this.columnHeaders;
            }
        }

        public SheetRegions()
        {
            // Each part gets a back reference to this container and its CellRegionKind.
            this.cells = new SheetRegion(this, CellRegionKind.Cell);
            this.rowHeaders = new SheetRegion(this, CellRegionKind.RowHeader);
            this.columnHeaders = new SheetRegion(this, CellRegionKind.ColumnHeader);
        }

        public SlotCursor GetRowEntry(int index)
        {
            return this.slots.GetRowCell(index);
        }

        public SlotCursor GetColumnEntry(int index)
        {
            return this.slots.GetColumnCell(index);
        }

        /// <summary>
        /// Each row or column edit passes the same index and count to the cell region, to one of
        /// the two header regions and to the slot store.
        /// </summary>
        public void InsertRows(int index, int count)
        {
            this.cells.RemoveLines(index, count);
            this.columnHeaders.RemoveLines(index, count);
            this.slots.RemoveColumnSlots(index, count);
        }

        public void DeleteRows(int index, int count)
        {
            this.cells.DeleteColumnCells(index, count);
            this.rowHeaders.DeleteColumnCells(index, count);
            this.slots.RemoveRowSlots(index, count);
        }

        public void InsertColumns(int index, int count)
        {
            this.cells.InsertRowCells(index, count);
            this.columnHeaders.InsertRowCells(index, count);
            this.slots.InsertColumnSlots(index, count);
        }

        public void DeleteColumns(int index, int count)
        {
            this.cells.InsertColumnCells(index, count);
            this.rowHeaders.InsertColumnCells(index, count);
            this.slots.InsertRowSlots(index, count);
        }

        /// <summary>
        /// Flag changes reach only the cell region, not the headers.
        /// </summary>
        public void SetRangeFlags(int start, int count, int flags)
        {
            this.cells.SetFormatRange(start, count, flags);
        }

        public void ClearRangeFlags(int start, int count, int flags)
        {
            this.cells.ClearFormatRange(start, count, flags);
        }

        public static bool IsEnabledByDefault = true;

        private string name;

        private SheetRegion cells;

        private SheetRegion columnHeaders;

        /// <summary>
        /// Backs GetRowEntry and GetColumnEntry and is updated by the row and column edit methods.
        /// </summary>
        private DualSlotStore slots = new DualSlotStore();

        private SheetRegion rowHeaders;
    }
}
