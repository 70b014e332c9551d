/*
 * Models one node of a pivot axis tree and flattens the tree into ordered row settings. Every node
 * points to one PivotLayout that supplies the cube, the field index order, the level count and the
 * tabular flag. ExpandByField, AddMissingItems, PruneHidden and SetLevel reshape the tree and
 * renumber its depths. AddGrandTotals then fills each node's summary and rows through the
 * recursive BuildSubtotals. It must run before CollectRows, which only reads those fields and
 * emits them depth first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
    internal class PivotNode : IValueHolder<PivotNode>
    {
        private PivotLayout layout;
        private OwnedList<PivotNode, PivotNode> children;
        public int level;
        /// <summary>
        /// Item index into sourceField.ItemCollection, or the data field index for nodes made by
        /// ExpandByField.
        /// </summary>
        public int position;
        public PivotField2 sourceField;
        /// <summary>
        /// Set only on data-field nodes; a non-null value makes BuildSubtotals pass position down
        /// as the data index.
        /// </summary>
        public DataFieldModel group;
        /// <summary>
        /// Header entry, emitted before the children.
        /// </summary>
        public PivotFieldSettings summary;
        /// <summary>
        /// Subtotal and grand total entries, emitted after the children.
        /// </summary>
        public List<PivotFieldSettings> rows;
        public object tag;
        /// <summary>
        /// Equals 1048832; CreateSettings appends it to ItemIndexes once for each level skipped
        /// between startLevel and this node's level.
        /// </summary>
        public const int PaddingIndex = 1048575 + 256 + 1;
        private bool isPlaceholder;
        private List<int> indices;
        private PivotNode parent;
        public bool IsPlaceholder
        {
            get { return isPlaceholder; }
            set { isPlaceholder = value; }
        }
        public List<int> Indices
        {
            get { return indices; }
            set { indices = value; }
        }
        public PivotNode Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        public IList<PivotNode> Children
        {
            get
            {
                if (children == null)
                {
                    children = new OwnedList<PivotNode, PivotNode>(this, false);
                }
                return children;
            }
        }
        public PivotNode(PivotLayout pivot)
        {
            rows = new List<PivotFieldSettings>();
            this.layout = pivot;
            this.Indices = new List<int>();
        }
        /// <summary>
        /// Copies are deep for summary, rows and children, but Indices is the same list object, and
        /// level, parent and tag are not copied. ExpandByField calls SetLevel afterwards to
        /// renumber the clones.
        /// </summary>
        public PivotNode Clone()
        {
            PivotNode newNode = new PivotNode(layout);
            newNode.layout = layout;
            newNode.position = position;
            newNode.sourceField = sourceField;
            newNode.group = group;
            newNode.IsPlaceholder = IsPlaceholder;
            newNode.Indices = Indices;
            if (summary != null)
            {
                newNode.summary = summary.Clone();
            }
            foreach (var x in rows)
            {
                newNode.rows.Add(x.Clone());
            }
            foreach (var x in Children)
            {
                newNode.Children.Add(x.Clone());
            }
            return newNode;
        }
        /// <summary>
        /// Pre-order output: header, then each child's subtree, then this node's subtotals, so
        /// subtotals land below the items they cover.
        /// </summary>
        public void CollectRows(List<PivotFieldSettings> list)
        {
            if (summary != null)
            {
                list.Add(summary);
            }
            foreach (var x in Children)
            {
                x.CollectRows(list);
            }
            list.AddRange(rows);
            var count = layout.fieldIndexes.Count;
            // Example with four fields: level 1 qualifies, and level 2 qualifies only when
            // levelCount is not 3. The last-entry check keeps two blank rows from stacking.
            if ((level < count - 2 || (level == count - 2 && !(layout.levelCount == count - 1))) && layout.isTabular && sourceField != null
                && sourceField.ShowEmptyRows && list.Count > 0 && list[list.Count - 1].Placement != PivotSubtotalType.Blank)
            {
                list.Add(CreateSettings(null, 0, position, null, -1, PivotSubtotalType.Blank, SubtotalType.None));
            }
        }
        /// <summary>
        /// Each top child starts at depth 0 with no index path and data index -1.
        /// </summary>
        public void AddGrandTotals()
        {
            foreach (var x in Children)
            {
                x.BuildSubtotals(0, null, -1);
            }
            if (layout.fieldIndexes.Count == 1 && layout.levelCount == 0)
            {
                return;
            }
            // && binds tighter than ||, so this reads as (tabular and totals at top) or (not
            // tabular and axis data shown).
            if (layout.isTabular && layout.cube.ShowSubtotalsAtTop || (!layout.isTabular && layout.cube.ShowAxisData))
            {
                // A non-negative levelCount gives one grand row per data field, with LevelIndex j;
                // a negative one gives a single row with -1.
                if (layout.levelCount >= 0)
                {
                    for (var j = 0; j < layout.cube.DataFields.Count; j++)
                    {
                        rows.Add(CreateSettings(this, 0, 0, null, j, PivotSubtotalType.Grand, SubtotalType.Automatic));
                    }
                }
                else
                {
                    rows.Add(CreateSettings(this, 0, 0, null, -1, PivotSubtotalType.Grand, SubtotalType.Automatic));
                }
            }
        }
        /// <summary>
        /// A data-field node replaces dataIndex with its own position, so every descendant reports
        /// that data field.
        /// </summary>
        private void BuildSubtotals(int depth, List<int> indexes, int dataIndex)
        {
            if (group != null)
            {
                dataIndex = this.position;
            }
            var showingTotal = false;
            var showTotalOnOneRow = false;
            // Outside tabular layout both flags stay false, so children always take the index-path
            // branch below.
            if (layout.isTabular)
            {
                if (group != null)
                {
                    showingTotal = layout.cube.MergeLabels;
                }
                else
                {
                    showingTotal = sourceField.ColumnTotalsEnabled;
                    showTotalOnOneRow = sourceField.AutoRefresh;
                }
            }
            var showSubtotal = sourceField != null && HasFieldDescendants(Children);
            // Leaves get only an Index header and no subtotal rows.
            if (Children.Count == 0)
            {
                summary = CreateSettings(this, depth, position, indexes, dataIndex, PivotSubtotalType.Index, SubtotalType.Automatic);
                return;
            }
            var subtotalTypes = new List<SubtotalType>();
            if (showSubtotal)
            {
                subtotalTypes = SplitSubtotals(sourceField.Subtotal);
            }
            // With exactly one subtotal type at a depth of at least levelCount, the header row
            // carries that subtotal and no trailing subtotal rows are added.
            var totalOnFirstRow = showingTotal && subtotalTypes.Count == 1 && showTotalOnOneRow && (layout.levelCount <= depth);
            if (showingTotal)
            {
                if (totalOnFirstRow)
                {
                    summary = CreateSettings(this, depth, position, indexes, dataIndex, PivotSubtotalType.Index, subtotalTypes[0]);
                }
                else
                {
                    summary = CreateSettings(this, depth, position, indexes, dataIndex, PivotSubtotalType.Index, SubtotalType.None);
                }
                // Here every child starts a fresh index path.
                foreach (var x in Children)
                {
                    x.BuildSubtotals(depth + 1, null, dataIndex);
                }
            }
            else
            {
                // Only the first child continues the path, by adding this position to the caller's
                // list in place. Example: node at position 2 whose first child is a leaf at
                // position 5 on the next level: the child gets [2] and its summary ends with
                // ItemIndexes [2, 5] and Position 0, one row for both.
                for (int j = 0; j < Children.Count; j++)
                {
                    PivotNode child = Children[j];
                    List<int> childIndexes = null;
                    if (j == 0)
                    {
                        childIndexes = indexes;
                        if (childIndexes == null)
                        {
                            childIndexes = new List<int>();
                        }
                        childIndexes.Add(position);
                    }
                    child.BuildSubtotals(depth + 1, childIndexes, dataIndex);
                }
            }
            if (subtotalTypes.Count > 0 && !totalOnFirstRow)
            {
                foreach (var st in subtotalTypes)
                {
                    // Above the data level one row per data field is emitted for each subtotal
                    // type; otherwise one row with the inherited data index.
                    if (layout.levelCount > depth)
                    {
                        for (var j = 0; j < layout.cube.DataFields.Count; j++)
                        {
                            rows.Add(CreateSettings(this, depth, position, null, j, ToPivotSubtotalType(st), st));
                        }
                    }
                    else
                    {
                        rows.Add(CreateSettings(this, depth, position, null, dataIndex, ToPivotSubtotalType(st), st));
                    }
                }
            }
        }
        /// <summary>
        /// Visits every node in the subtree without stopping early and reports whether any of them
        /// has a sourceField.
        /// </summary>
        private bool HasFieldDescendants(IList<PivotNode> nodes)
        {
            bool result = false;
            foreach (var x in nodes)
            {
                if (x.Children.Count > 0)
                {
                    // The result accumulates, so any node with field descendants makes it true.
                    result |= HasFieldDescendants(x.Children);
                }
                result |= x.sourceField != null;
            }
            return result;
        }
        /// <summary>
        /// With indexes, the given list itself becomes ItemIndexes, padded up to this level.
        /// Example: startLevel 1, level 3 and indexes [4] give [4, P, P], Position 3 - 3 = 0, and
        /// then the item position is appended. Without indexes, Position is the level clamped at 0.
        /// </summary>
        private PivotFieldSettings CreateSettings(PivotNode owner, int startLevel, int itemPosition, List<int> indexes, int dataIndex, PivotSubtotalType placement, SubtotalType subtotalMode)
        {
            var result = new PivotFieldSettings(owner);
            result.Placement = placement;
            result.SubtotalMode = subtotalMode;
            if (indexes != null)
            {
                for (; startLevel < level; startLevel++)
                {
                    indexes.Add(PaddingIndex);
                }
                result.Position = startLevel - indexes.Count;
                result.ItemIndexes = indexes;
            }
            else
            {
                result.Position = Math.Max(0, level);
            }
            result.ItemIndexes.Add(itemPosition);
            result.LevelIndex = dataIndex;
            return result;
        }
        /// <summary>
        /// Adds each enum member that shares a bit with subtotal, in Enum.GetValues order; a member
        /// equal to zero can never match.
        /// </summary>
        private List<SubtotalType> SplitSubtotals(SubtotalType subtotal)
        {
            var result = new List<SubtotalType>();
            foreach (SubtotalType st in Enum.GetValues(typeof(SubtotalType)))
            {
                if ((subtotal & st) != 0)
                {
                    result.Add(st);
                }
            }
            return result;
        }
        /// <summary>
        /// CountNums maps to CountA; any type not listed, such as Automatic, maps to Default.
        /// </summary>
        private PivotSubtotalType ToPivotSubtotalType(SubtotalType type)
        {
            switch (type)
            {
                case SubtotalType.Sum:
                    return PivotSubtotalType.Sum;
                case SubtotalType.Count:
                    return PivotSubtotalType.Count;
                case SubtotalType.Average:
                    return PivotSubtotalType.Avg;
                case SubtotalType.Max:
                    return PivotSubtotalType.Max;
                case SubtotalType.Min:
                    return PivotSubtotalType.Min;
                case SubtotalType.Product:
                    return PivotSubtotalType.Product;
                case SubtotalType.CountNums:
                    return PivotSubtotalType.CountA;
                case SubtotalType.StdDev:
                    return PivotSubtotalType.StdDev;
                case SubtotalType.StdDevP:
                    return PivotSubtotalType.StdDevP;
                case SubtotalType.Var:
                    return PivotSubtotalType.Var;
                case SubtotalType.VarP:
                    return PivotSubtotalType.VarP;
                default:
                    return PivotSubtotalType.Default;
            }
        }
        /// <summary>
        /// At the last field level, or at a leaf, the children are replaced by one group node per
        /// data field. Each group node holds clones of all old children and shares this node's
        /// Indices list. Example: 2 data fields and 3 children give 2 group nodes with 3 clones
        /// each. No data fields leaves no children.
        /// </summary>
        public void ExpandByField()
        {
            if (level == layout.levelCount - 1 || Children.Count == 0)
            {
                var oldItems = new List<PivotNode>();
                oldItems.AddRange(Children);
                Children.Clear();
                for (var j = 0; j < layout.cube.DataFields.Count; j++)
                {
                    var dp = layout.cube.DataFields[j];
                    var newItem = new PivotNode(layout);
                    newItem.group = dp;
                    newItem.position = j;
                    newItem.Indices = this.Indices;
                    foreach (var oi in oldItems)
                    {
                        newItem.Children.Add(oi.Clone());
                    }
                    // The group node takes levelCount, and its clones are renumbered below it.
                    newItem.SetLevel(layout.levelCount);
                    Children.Add(newItem);
                }
            }
            else if (level < layout.levelCount - 1)
            {
                foreach (var x in Children)
                {
                    x.ExpandByField();
                }
            }
        }
        /// <summary>
        /// Post-order: an inner node's Indices becomes a new sorted concatenation of its children's
        /// lists, keeping duplicates, while a leaf sorts its own list in place. Any node sharing
        /// that list sees the change.
        /// </summary>
        public void SortIndices()
        {
            if (Children.Count > 0)
            {
                var items = new List<int>();
                foreach (var node in Children)
                {
                    node.SortIndices();
                    items.AddRange(node.Indices);
                }
                items.Sort();
                Indices = items;
            }
            else
            {
                if (Indices != null)
                {
                    Indices.Sort();
                }
            }
        }
        /// <summary>
        /// Yields matches depth first and stops descending once targetLevel is reached.
        /// </summary>
        public IEnumerable<PivotNode> EnumerateLevel(int targetLevel, int currentLevel)
        {
            if (currentLevel == targetLevel)
            {
                yield return this;
            }
            if (currentLevel < targetLevel)
            {
                foreach (var x in this.Children)
                {
                    foreach (var y in x.EnumerateLevel(targetLevel, currentLevel + 1))
                    {
                        yield return y;
                    }
                }
            }
        }
        /// <summary>
        /// A hidden item keeps its node but loses its whole subtree; position must be a valid item
        /// index.
        /// </summary>
        public void PruneHidden()
        {
            if (sourceField != null && !sourceField.ItemCollection[position].Visible)
            {
                Children.Clear();
            }
            else
            {
                foreach (var x in Children)
                {
                    x.PruneHidden();
                }
            }
        }
        /// <summary>
        /// Nodes of hidden items return before anything below them is filled in.
        /// </summary>
        public void AddMissingItems()
        {
            if (sourceField != null && !sourceField.ItemCollection[position].Visible)
            {
                return;
            }
            PivotField2 nextField = null;
            var dataPosition = -1;
            // The first negative entry marks the data-field slot in the axis order.
            for (var j = 0; j < layout.fieldIndexes.Count; j++)
            {
                if (layout.fieldIndexes[j] < 0)
                {
                    dataPosition = j;
                    break;
                }
            }
            // Once the next level lies past the data slot, the search skips one more slot.
            // Example: with [3, -1, 5] at level 0 the search starts at slot 1, skips -1 and finds
            // field 5; at level 1 it starts at slot 3 and finds nothing.
            for (var j = level + 1 + ((dataPosition >= 0 && level + 1 > dataPosition) ? 1 : 0); j < layout.fieldIndexes.Count; j++)
            {
                if (layout.fieldIndexes[j] >= 0)
                {
                    nextField = layout.cube.PivotFields[layout.fieldIndexes[j]];
                    break;
                }
            }
            if (nextField != null)
            {
                // Rebuilds the children in item order: an existing child at position j is kept,
                // and an absent Index item gets a placeholder. Children whose position matches no
                // item are dropped.
                if (IsPlaceholder || nextField.ShowRowGrandTotals)
                {
                    var newItems = new List<PivotNode>();
                    for (var j = 0; j < nextField.ItemCollection.Count; j++)
                    {
                        var found = false;
                        foreach (var x in Children)
                        {
                            if (x.position == j)
                            {
                                newItems.Add(x);
                                found = true;
                                break;
                            }
                        }
                        if (!found && nextField.ItemCollection[j].Source == PivotSubtotalType.Index)
                        {
                            var item = new PivotNode(layout);
                            item.sourceField = nextField;
                            item.position = j;
                            item.IsPlaceholder = true;
                            item.level = level + 1;
                            newItems.Add(item);
                        }
                    }
                    Children.Clear();
                    foreach (var x in newItems)
                    {
                        Children.Add(x);
                    }
                }
            }
            // Placeholders added here are visited too, so they fill their own next level in turn.
            foreach (var x in Children)
            {
                x.AddMissingItems();
            }
        }
        public void SetLevel(int level)
        {
            this.level = level;
            foreach (var x in Children)
            {
                x.SetLevel(level + 1);
            }
        }
        /// <summary>
        /// True when this item's index is a key among the cache items for its field, or when any
        /// ancestor reached through Parent is selected. A node without sourceField returns false
        /// without asking its parent.
        /// </summary>
        public bool IsSelected()
        {
            if (sourceField != null)
            {
                var destEx = sourceField.PivotTable.CacheDefinition.HasItemsForField(sourceField.FieldIndex);
                bool selected = false;
                if (destEx)
                {
                    int ex = sourceField.PivotTable.PivotFields[sourceField.FieldIndex].ItemCollection[position].Index;
                    selected = (sourceField.PivotTable.CacheDefinition.ItemsByField[sourceField.FieldIndex].FindIndex(x => x.Key == ex) != -1);
                }
                bool currentResult = false;
                if (this.Parent != null)
                {
                    // The parent is checked even when this node is already selected.
                    currentResult = this.Parent.IsSelected();
                }
                return destEx && selected || currentResult;
            }
            return false;
        }
    }
}
