/*
 * Builds and searches the on-sheet layout of one pivot table: a tree of PivotLayoutNode for the
 * row axis and another for the column axis, plus the sheet ranges that the headers, totals and
 * page fields occupy. Refresh sets the value-filter and values-placement flags first, then builds
 * one or both trees through BuildHierarchicalNodes, applies value filters and prunes nodes they
 * emptied, sorts by value, and finally records the compact and tabular flags. Each node carries an
 * index list, named a bitmap here, that is narrowed level by level with Intersect, so a node's
 * list holds only the indexes matched by its whole path. The range properties are assigned from
 * outside this class and must be in place before GrandTotalRow, GrandTotalColumn, SyncRanges and
 * the lookup methods are used; those lookups map a sheet row or column back to a header node, a
 * data field position or a page field. Translate shifts every stored range, the cached totals and
 * the node trees by the same offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using static GrapeCity.CalcEngine.ArrayHelper;
using GrapeCity.Spreadsheet.PivotTables;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Linq;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Every node tree here is rebuilt by Refresh, while the sheet ranges are set by callers and
    /// kept until they are set again or shifted by Translate.
    /// </summary>
    internal sealed class PivotLayout
    {
        #region Fields

        /// <summary>
        /// Source of fields, cache, options and counts for every method; it is set once in the
        /// constructor.
        /// </summary>
        private PivotTable _pivotTable;

        /// <summary>
        /// The node arrays hold the root nodes of each axis, and the leaf arrays hold the deepest
        /// level in layout order. When an axis has a single field, both may be the same array
        /// object, which RemoveInvalidNodes detects by comparing inner arrays by reference.
        /// </summary>
        private DynamicArray<PivotLayoutNode> _columnLayoutNodes,
            _rowLayoutNodes,
            _columnLayoutLeafNodes,
            _rowLayoutLeafNodes;

        /// <summary>
        /// One grand-total value per data field, filled on first use by GetTotal and set back to
        /// null by Refresh so the next call recomputes it.
        /// </summary>
        private PivotValue[] _totalValues;

        /// <summary>
        /// A value of -1 means not computed yet. The getters then derive the value from Range, and
        /// Translate shifts only values that are zero or more.
        /// </summary>
        private int _grandTotalRow, _grandTotalColumn;

        /// <summary>
        /// Null until the property below is first read; after that it holds the answer for the row
        /// tree that existed at that moment.
        /// </summary>
        private bool? _isRowNodesContainsCalculatedItem;

        private bool? _isColumnNodesContainsCalculatedItem;

        internal bool CannotSpill;

        #endregion Fields

        public List<Reference> RowSubheadingRanges { get; } = new List<Reference>();
        public List<Reference> RowSubheading2Ranges { get; } = new List<Reference>();

        /// <summary>
        /// Every header range starts empty, so the IsEmpty checks in Translate and in the lookups
        /// treat them as absent until layout code assigns real ranges. The grand-total positions
        /// start at -1 so that their getters compute them on first access.
        /// </summary>
        public PivotLayout(PivotTable pivotTable)
        {
            _pivotTable = pivotTable;
            ColumnHeaderRowRange = Reference.Empty;
            RowFieldsRange = Reference.Empty;
            ColumnFieldsRange = Reference.Empty;
            GrandTotalRowRange = Reference.Empty;
            GrandTotalColumnRange = Reference.Empty;
            FilterRange = Reference.Empty;
            LeafRowFieldSubtotalRange = (RangeReference)Reference.Empty;
            RowLabelsCell = CellReference.Empty;
            ColumnLabelsCell = CellReference.Empty;
            ValuesRowCell = CellReference.Empty;
            _grandTotalRow = _grandTotalColumn = -1;
        }

        #region Properties

        internal PivotTable PivotTable => _pivotTable;

        internal bool IsCompactLayout { get; private set; }

        internal bool IsSummationValuesPivotFieldInColumn { get; private set; }

        internal bool IsSummationValuesPivotFieldInRow { get; private set; }
        /// <summary>
        /// The scan runs once, on first read, over the current RowLayoutNodes, and the result is
        /// kept for the lifetime of this layout; Refresh does not reset this cached flag.
        /// </summary>
        internal bool IsRowNodesContainsCalculatedItem
        {
            get
            {
                if (!_isRowNodesContainsCalculatedItem.HasValue)
                {
                    _isRowNodesContainsCalculatedItem = ContainsCalculatedItem(this.PivotTable, this.RowLayoutNodes);
                }
                return _isRowNodesContainsCalculatedItem.Value;
            }
        }
        /// <summary>
        /// Same lazy pattern as the row flag, applied to the column tree.
        /// </summary>
        internal bool IsColumnNodesContainsCalculatedItem
        {
            get
            {
                if (!_isColumnNodesContainsCalculatedItem.HasValue)
                {
                    _isColumnNodesContainsCalculatedItem = ContainsCalculatedItem(this.PivotTable, this.ColumnLayoutNodes);
                }
                return _isColumnNodesContainsCalculatedItem.Value;
            }
        }
        /// <summary>
        /// Short-circuits: when the row tree already contains a calculated item, the column tree is
        /// never scanned or cached by this read.
        /// </summary>
        internal bool IsNodesContainsCalculatedItem => this.IsRowNodesContainsCalculatedItem || this.IsColumnNodesContainsCalculatedItem;

        #endregion Properties

        #region Build Pivot Layout Nodes

        /// <summary>
        /// Looks only at the top-level nodes of the array. Each node is asked both whether it is
        /// itself a calculated item and whether it contains one, and the method returns true on the
        /// first hit. An empty array gives false.
        /// </summary>
        private bool ContainsCalculatedItem(PivotTable pivotTable, DynamicArray<PivotLayoutNode> layoutNodeArray)
        {
            int count = layoutNodeArray._size;
            var layoutNodes = layoutNodeArray._innerArray;
            var cache = pivotTable.PivotCache;
            for (int i = 0; i < count; i++)
            {
                var layoutNode = layoutNodes[i];
                if (layoutNode.IsCalculatedItem(cache) || layoutNode.ContainsCalculatedItem(cache))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the fields of one axis in position order and returns true as soon as a field shows
        /// a visible calculated item. The walk stops early with false when a field turns out to
        /// share its source data with excludeParentField's chain (isSameGroup), so fields after
        /// that one are never checked. The callers in BuildHierarchicalNodes cache the answer in
        /// nullable flags because it is the same for every item of a level.
        /// </summary>
        private bool IntersectWithCalculatedItem(bool isRowFields, PivotField excludeParentField)
        {
            var pivotTable = _pivotTable;
            var pivotCache = pivotTable.PivotCache;
            if (isRowFields)
            {
                var fieldCount = pivotTable.RowFieldCount;
                for (int i = 0; i < fieldCount; i++)
                {
                    var targetField = pivotTable.GetRowField(i);
                    if (IntersectWithCalculatedItem(targetField, excludeParentField, out bool isSameGroup))
                        return true;

                    if (isSameGroup)
                        break;
                }
            }
            else
            {
                var fieldCount = pivotTable.ColumnFieldCount;
                for (int i = 0; i < fieldCount; i++)
                {
                    var targetField = pivotTable.GetColumnField(i);
                    if (IntersectWithCalculatedItem(targetField, excludeParentField, out bool isSameGroup))
                        return true;

                    if (isSameGroup)
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides, for a single field, whether its visible calculated items count. A field that is
        /// only another view of the same source field as excludeParentField, or as a field before
        /// it on the same axis, reports isSameGroup = true and false. That happens when a group
        /// field's base is a plain field in that chain, or a plain field is the base of a group
        /// field in that chain. Fields without a cache field always give false.
        /// </summary>
        private bool IntersectWithCalculatedItem(PivotField field, PivotField excludeParentField, out bool isSameGroup)
        {
            PivotCacheField excludeParentCacheField;
            // If the excluded field has no cache field, no relation can be tested, so the method
            // gives up with false and no group match.
            if (excludeParentField != null)
            {
                excludeParentCacheField = excludeParentField.CacheField;
                if (excludeParentCacheField == null)
                {
                    isSameGroup = false;
                    return false;
                }
            }
            else
            {
                excludeParentCacheField = null;
            }

            var cacheField = field.CacheField;
            if (cacheField != null)
            {
                if (excludeParentField != null)
                {
                    if (cacheField.IsGroupField)
                    {
                        // Quick case: the group field is built directly on the excluded field
                        // itself.
                        if (excludeParentCacheField != null && cacheField.BaseField == excludeParentCacheField.FieldIndex)
                        {
                            isSameGroup = true;
                            return false;
                        }

                        // Walks backwards from the excluded field's position to position 0 on the
                        // same axis. For example, with the excluded field at position 2, the
                        // fields at positions 2, 1 and 0 are tested against this group field's
                        // base.
                        var cacheParentField = excludeParentField;
                        var isRowFields = excludeParentField.Orientation == PivotFieldOrientation.Row;
                        var index = cacheParentField.Position;

                        do
                        {
                            var cacheParentCacheField = cacheParentField.CacheField;
                            if (cacheParentCacheField != null
                                && !cacheParentCacheField.IsGroupField
                                && cacheParentCacheField.FieldIndex == cacheField.BaseField)
                            {
                                isSameGroup = true;
                                return false;
                            }

                            // The predecrement ends the loop after position 0 has been tested.
                            if (--index < 0)
                                break;

                            cacheParentField = isRowFields
                                ? _pivotTable.GetRowField(index)
                                : _pivotTable.GetColumnField(index);

                        } while (true);
                    }
                    else
                    {
                        // Mirror case: the tested field is a plain field, so the walk looks for a
                        // group field in the chain whose base is this field.
                        var cacheParentField = excludeParentField;
                        var isRowFields = excludeParentField.Orientation == PivotFieldOrientation.Row;
                        var index = cacheParentField.Position;

                        do
                        {
                            var cacheParentCacheField = cacheParentField.CacheField;
                            if (cacheParentCacheField != null
                                && cacheParentCacheField.IsGroupField
                                && cacheParentCacheField.BaseField == cacheField.FieldIndex)
                            {
                                isSameGroup = true;
                                return false;
                            }

                            if (--index < 0)
                                break;

                            cacheParentField = isRowFields
                                ? _pivotTable.GetRowField(index)
                                : _pivotTable.GetColumnField(index);

                        } while (true);
                    }
                }

                // No shared source data was found, or excludeParentField is null: the field's own
                // visible calculated items decide the result.
                isSameGroup = false;
                return field.ContainsVisibleCalculatedItem();
            }

            isSameGroup = false;
            return false;
        }

        /// <summary>
        /// Only the first page field that is a group over childField's cache field is consulted.
        /// The child item is mapped to its cache item, then to the group item containing it, and
        /// the method reports whether that group item is filtered out. Example: if child item 4 has
        /// cache item 7 and cache item 7 falls in group item 2, the result is whether group item 2
        /// is filtered out on the page field.
        /// </summary>
        private bool IsFilteredOutInPageArea(PivotField childField, int fieldItemIndex)
        {
            var pivotTable = _pivotTable;
            var pageFieldCount = pivotTable.PageFieldCount;
            if (pageFieldCount != 0)
            {
                var pivotCache = pivotTable.PivotCache;
                for (int i = 0; i < pageFieldCount; i++)
                {
                    var pageField = pivotTable.GetPageField(i);
                    var field = pivotTable.GetField(pageField.Field);
                    var cacheField = field.CacheField;
                    if (cacheField != null && cacheField.IsGroupField && cacheField.BaseField == childField.FieldIndex)
                    {
                        var cacheItemIndex = childField.GetFieldItem(fieldItemIndex).CacheItemIndex;
                        var groupIndex = cacheField.GetGroupIndexForItemIndex(pivotCache, cacheItemIndex);
                        return field.IsFilteredOut(field.GetItemIndexFromCacheItemIndex(groupIndex));
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Cheap pre-check that lets BuildHierarchicalNodes skip the per-item
        /// IsFilteredOutInPageArea call unless some page field is a group field.
        /// </summary>
        private bool IsPageAreaContainsGroupField()
        {
            var pivotTable = _pivotTable;
            for (int fieldIndex = 0, fieldCount = pivotTable.PageFieldCount; fieldIndex < fieldCount; fieldIndex++)
            {
                var pageArea = pivotTable.GetPageField(fieldIndex);
                var field = pivotTable.GetField(pageArea.Field);
                var cacheField = field.CacheField;
                if (cacheField != null && cacheField.IsGroupField)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects group fields placed on a different axis (row, column or page) whose base is
        /// this field's cache field. The null result for "none", and for the summation values
        /// field, lets callers skip the visibility test entirely.
        /// </summary>
        private List<PivotField> GetGroupFieldParents(PivotField field)
        {
            if (field.IsSummationValuesField)
                return null;
            var pivotTable = field.PivotTable;
            var pivotCache = pivotTable.PivotCache;
            var orientation = field.Orientation;
            // The orientation and cache index are read before the loop, because the loop reuses
            // the field variable for each candidate.
            var fieldIndex = field.CacheField.FieldIndex;
            var groupFieldParents = new List<PivotField>();
            for (int i = 0, count = pivotTable.FieldCount; i < count; i++)
            {
                field = pivotTable.GetField(i);
                if (orientation != field.Orientation)
                {
                    switch (field.Orientation)
                    {
                        case PivotFieldOrientation.Row:
                        case PivotFieldOrientation.Column:
                        case PivotFieldOrientation.Page:
                            var cacheField = field.CacheField;
                            if (cacheField != null && cacheField.IsGroupField && cacheField.BaseField == fieldIndex)
                                groupFieldParents.Add(field);
                            break;
                    }
                }
            }

            if (groupFieldParents.Count > 0)
                return groupFieldParents;

            return null;
        }

        /// <summary>
        /// An item stays visible only while every group parent shows the group that contains it.
        /// For example, if cache item 7 maps to group index 2 and that group's item is hidden in
        /// any parent, the result is false.
        /// </summary>
        private bool IsVisible(PivotCacheDefinition pivotCache, List<PivotField> groupFieldParents, int cacheChildItemIndex)
        {
            for (int i = 0, count = groupFieldParents.Count; i < count; i++)
            {
                var groupFieldParent = groupFieldParents[i];
                var groupIndex = groupFieldParent.CacheField.GetGroupIndexForItemIndex(pivotCache, cacheChildItemIndex);
                var itemIndex = groupFieldParent.GetItemIndexFromCacheItemIndex(groupIndex);
                if (!groupFieldParent.IsVisible(pivotCache, itemIndex))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one axis in two phases. First, nodes are created for the visible items of the
        /// axis's first field. Then one pass per remaining field expands every node of the previous
        /// level into children, each child's bitmap being the intersection of its parent's bitmap
        /// with its own item's bitmap. Items left with no matching indexes are dropped when the
        /// field hides items with no data, unless calculated items elsewhere could still give them
        /// values. Returns the root nodes and the last level built; with a single field both are
        /// the same array.
        /// </summary>
        private (DynamicArray<PivotLayoutNode> Nodes, DynamicArray<PivotLayoutNode> LeafNodes) BuildHierarchicalNodes(bool isRowFields)
        {
            var pivotTable = _pivotTable;
            int fieldCount = isRowFields ? pivotTable.RowFieldCount : pivotTable.ColumnFieldCount;
            // With no fields on the axis, the same empty array is returned twice, so later
            // reference comparisons treat the node and leaf arrays as one.
            if (fieldCount == 0)
            {
                var array = new DynamicArray<PivotLayoutNode>(0);
                return (array, array);
            }

            var sumationValuesPivotField = pivotTable.SummationValuesPivotField;
            var masterField = isRowFields ? pivotTable.GetRowField(0) : pivotTable.GetColumnField(0);
            // For the first level the no-data setting comes from the first field; each later level
            // recomputes it from its own field further down.
            var hideItemsWithNoData = !masterField.ShowItemWithNoData;
            var pivotCache = pivotTable.PivotCache;
            var itemCount = masterField.Count;
            var results = new DynamicArray<PivotLayoutNode>(itemCount);
            // "Master" is the label-filter list of the axis being built and "slave" that of the
            // opposite axis. The flags report whether each axis has a label filter.
            var (masterLabelsFilterIndexBitmap, isMasterFiltered) = pivotTable.GetLabelsFilterIndexBitmap(isRowFields);
            var (slaveLabelsFilterIndexBitmap, isSlaveFiltered) = pivotTable.GetLabelsFilterIndexBitmap(!isRowFields);
            // Whichever axis is being built, intersectWithFilters concerns the row fields and
            // intersectWithHiddenFilters the column fields. Each starts as true when that axis has
            // a label filter; otherwise it stays null until it is first needed and is then
            // computed with IntersectWithCalculatedItem on that axis.
            bool? intersectWithFilters = (isRowFields ? isMasterFiltered : isSlaveFiltered) ? true : (bool?)null;
            bool? intersectWithHiddenFilters = (isRowFields ? isSlaveFiltered : isMasterFiltered) ? true : (bool?)null;

            var isPageAreaContainsGroupField = this.IsPageAreaContainsGroupField();
            var groupFieldParents = GetGroupFieldParents(masterField);
            // Lazily computed the first time an item of a level turns out empty, then reused for
            // the rest of that level.
            bool? hasFilteredOutCalculatedItem = null;
            // itemIndex runs in display order, while each node stores the original item index
            // returned for that position.
            for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
            {
                var originalFieldItemIndex = masterField.GetOriginalFieldItemIndex(itemIndex);
                if (masterField.IsVisible(pivotCache, originalFieldItemIndex))
                {
                    // Items whose containing group is hidden by a group field on another axis are
                    // skipped before any node is kept.
                    if (groupFieldParents != null
                        && !IsVisible(pivotCache, groupFieldParents, masterField.GetFieldItem(originalFieldItemIndex).CacheItemIndex))
                        continue;

                    var piovtLayoutNode = new PivotLayoutNode(null, masterField, originalFieldItemIndex);
                    // The node is created before this page-area test; when the test filters the
                    // item out, the node is simply discarded.
                    if (hideItemsWithNoData && isPageAreaContainsGroupField)
                    {
                        if (IsFilteredOutInPageArea(masterField, originalFieldItemIndex))
                            continue;
                    }
                    // Calculated items have no source indexes of their own, so they get a default
                    // bitmap and no calculated flag.
                    if (masterField.IsCalculatedItem(originalFieldItemIndex))
                        piovtLayoutNode.SetIndexBitmap(default(DynamicArray<int>), null);
                    else
                    {
                        (DynamicArray<int> filterIndexBitmap, bool rootHasCalculatedItem, DynamicArray<int> groupCacheItemIndexes) = masterField.GetIndexBitmap(pivotCache, originalFieldItemIndex);
                        // A null inner array is treated in this file as an unrestricted set, so
                        // both the no-data test and the label-filter test below are skipped for
                        // such items.
                        if (filterIndexBitmap._innerArray != null)
                        {
                            // No-data test against the opposite axis: if none of this item's
                            // indexes pass the other axis's label filter, the item is dropped
                            // unless a calculated item could still give it a value.
                            if (hideItemsWithNoData && slaveLabelsFilterIndexBitmap._innerArray != null)
                            {
                                var intersectWithFilter = Intersect(
                                    filterIndexBitmap._innerArray, filterIndexBitmap._size,
                                    slaveLabelsFilterIndexBitmap._innerArray, slaveLabelsFilterIndexBitmap._size,
                                    out int resultCount);
                                if (resultCount == 0)
                                {
                                    // Asks whether the opposite axis has visible calculated items
                                    // that do not share source data with this field.
                                    if (!hasFilteredOutCalculatedItem.HasValue)
                                        hasFilteredOutCalculatedItem = IntersectWithCalculatedItem(!isRowFields, masterField);

                                    if (!hasFilteredOutCalculatedItem.Value)
                                    {
                                        // For a group field, the item is kept only if its group
                                        // contains a calculated item, and, when the group's base
                                        // field sits on the opposite axis, only if at least one
                                        // member of the group is visible in that base field.
                                        var parentCacheField = masterField.CacheField;
                                        if (parentCacheField != null && parentCacheField.IsGroupField)
                                        {
                                            var (_, hasCalculatedItem, _) = parentCacheField.GetIndexBitmap(pivotCache, piovtLayoutNode.CacheItemIndex);
                                            if (!hasCalculatedItem)
                                                continue;

                                            PivotFieldOrientation oppositeOrientation;
                                            switch (masterField.Orientation)
                                            {
                                                case PivotFieldOrientation.Row:
                                                    oppositeOrientation = PivotFieldOrientation.Column;
                                                    break;
                                                case PivotFieldOrientation.Column:
                                                    oppositeOrientation = PivotFieldOrientation.Row;
                                                    break;
                                                // For any orientation other than row or column, this
                                                // continue skips the item; inside a switch, continue
                                                // applies to the enclosing for loop.
                                                default:
                                                    continue;
                                            }

                                            var parentField = pivotTable.GetField(parentCacheField.BaseField);
                                            if (parentField.Orientation == oppositeOrientation)
                                            {
                                                var isParentItemVisible = false;
                                                var parentCacheItemIndexes = groupCacheItemIndexes._innerArray;
                                                // Checks the group's member cache items in turn and
                                                // stops at the first one the base field shows.
                                                for (int i = 0, count = groupCacheItemIndexes._size; i < count; i++)
                                                {
                                                    if (parentField.IsVisible(pivotCache, parentField.GetItemIndexFromCacheItemIndex(parentCacheItemIndexes[i])))
                                                    {
                                                        isParentItemVisible = true;
                                                        break;
                                                    }
                                                }

                                                if (!isParentItemVisible)
                                                    continue;
                                            }
                                        }
                                        else
                                        {
                                            // For a plain field, the item survives only when the
                                            // row fields show calculated items and a later field
                                            // on this axis contains calculated items.
                                            if (!intersectWithFilters.HasValue)
                                                intersectWithFilters = IntersectWithCalculatedItem(true, null);

                                            if (!intersectWithFilters.Value || !masterField.ContainsCalculatedItemAfter())
                                                continue;
                                        }
                                    }
                                }
                            }

                            // Narrows the item's bitmap by this axis's own label filter. The
                            // intersection replaces the bitmap further down whether or not the
                            // item is dropped for being empty.
                            if (masterLabelsFilterIndexBitmap._innerArray != null)
                            {
                                var intersectWithMasterFilter = Intersect(
                                        masterLabelsFilterIndexBitmap._innerArray, masterLabelsFilterIndexBitmap._size,
                                        filterIndexBitmap._innerArray, filterIndexBitmap._size,
                                        out int resultCount);

                                if (intersectWithMasterFilter != null && resultCount == 0)
                                {
                                    // An empty intersection is tolerated outright when this axis
                                    // has exactly one field and the summation values field is
                                    // placed on this axis.
                                    if (fieldCount != 1 || !(isRowFields ? this.IsSummationValuesPivotFieldInRow : this.IsSummationValuesPivotFieldInColumn))
                                    {
                                        if (!intersectWithFilters.HasValue)
                                            intersectWithFilters = IntersectWithCalculatedItem(true, null);
                                        if (!intersectWithHiddenFilters.HasValue)
                                            intersectWithHiddenFilters = IntersectWithCalculatedItem(false, null);
                                        // The item is dropped only if it hides no-data items and
                                        // no calculated item on either axis, in this field, or in
                                        // a later field could still give it a value.
                                        if (hideItemsWithNoData
                                            && !intersectWithFilters.Value
                                            && !intersectWithHiddenFilters.Value
                                            && !masterField.ContainsVisibleCalculatedItem()
                                            && !masterField.ContainsCalculatedItemAfter())
                                            continue;
                                    }
                                }
                                // From here on the node's bitmap is the label-filtered
                                // intersection, sized by resultCount.
                                filterIndexBitmap = new DynamicArray<int>(intersectWithMasterFilter, resultCount);
                            }
                        }

                        // Only a true flag is stored; otherwise null is passed rather than false.
                        piovtLayoutNode.SetIndexBitmap(filterIndexBitmap, rootHasCalculatedItem ? (bool?)true : null);
                    }

                    results.Add(piovtLayoutNode);
                }
            }

            // The second phase runs only when the axis has more than one field; otherwise the
            // roots are also the leaves.
            if (fieldCount > 1)
            {
                // Parsed as (IsValueFilterAvailable & isRowFields) ? row flag : column flag, so
                // building the column axis always reads the column flag.
                var isValueFilterAvailable = this.IsValueFilterAvailable & isRowFields ?
                    this.IsRowValueFilterAvailable : this.IsColumnValueFilterAvailable;

                // Holds the deepest position that carries a label filter, or fieldCount when a
                // value filter applies, so that every level counts as filtered. A collapsed parent
                // at a level up to this index still gets hidden children built, so filters can be
                // evaluated below it. Example: with fields at positions 0 to 3 and a label filter
                // on position 2, the index is 2, and collapsed parents at levels 1 and 2 are still
                // expanded.
                int maxFilteredChildFieldIndex = -1;
                if (!isValueFilterAvailable)
                {
                    for (int childFieldIndex = fieldCount - 1; childFieldIndex > 0; childFieldIndex--)
                    {
                        var childField = isRowFields ? pivotTable.GetRowField(childFieldIndex) : pivotTable.GetColumnField(childFieldIndex);
                        if (childField.IsFiltered())
                        {
                            maxFilteredChildFieldIndex = childFieldIndex;
                            break;
                        }
                    }
                }
                else
                    maxFilteredChildFieldIndex = fieldCount;

                // -2 means not searched yet, and -1 means the search found no field with
                // calculated items. The search runs once per build, starting at the level where it
                // is first needed.
                int firstFilteredOutCalcItemFieldIndex = -2;
                // rowNodeArray is the level being expanded and layoutRowNodeArray collects the
                // next one; the two buffers are swapped after each level. Cloning keeps removals
                // from this working list out of the results array.
                var rowNodeArray = results.Clone();
                var layoutRowNodeArray = new DynamicArray<PivotLayoutNode>(itemCount);
                for (int childFieldIndex = 1; childFieldIndex < fieldCount; childFieldIndex++)
                {
                    // The flag depends on the current child field, so it is recomputed for each
                    // level.
                    hasFilteredOutCalculatedItem = null;
                    // masterPosition is the field of the parent level, and masterField becomes the
                    // field whose items are the new children.
                    var masterPosition = masterField;
                    masterField = isRowFields ? pivotTable.GetRowField(childFieldIndex) : pivotTable.GetColumnField(childFieldIndex);
                    var cacheField = masterField.CacheField;

                    int resultCount, count = rowNodeArray._size;
                    int[] intersectIndexArray;
                    if (count > 0)
                    {
                        var containsParentCachedField = false;
                        var isInSameAxis = true;
                        PivotField parentCachedField = null;
                        PivotCacheField parentCacheField = null;
                        // Looks for the nearest earlier field on this axis that shares the child's
                        // source field; a group field counts by its base. If none is found, the
                        // opposite axis is searched and isInSameAxis is cleared.
                        if (cacheField != null)
                        {
                            var baseFieldIndex = cacheField.IsGroupField ? cacheField.BaseField : cacheField.FieldIndex;
                            for (int parentFieldIndex = childFieldIndex - 1; parentFieldIndex >= 0; parentFieldIndex--)
                            {
                                var field = isRowFields ? pivotTable.GetRowField(parentFieldIndex) : pivotTable.GetColumnField(parentFieldIndex);
                                var fieldCacheField = field.CacheField;
                                if (fieldCacheField != null)
                                {
                                    var parentBaseFieldIndex = fieldCacheField.IsGroupField ? fieldCacheField.BaseField : fieldCacheField.FieldIndex;
                                    if (parentBaseFieldIndex == baseFieldIndex)
                                    {
                                        containsParentCachedField = true;
                                        parentCachedField = field;
                                        parentCacheField = fieldCacheField;
                                        break;
                                    }
                                }
                            }

                            if (!containsParentCachedField)
                            {
                                for (int i = 0, count2 = isRowFields ? pivotTable.ColumnFieldCount : pivotTable.RowFieldCount; i < count2; i++)
                                {
                                    var field = isRowFields ? pivotTable.GetColumnField(i) : pivotTable.GetRowField(i);
                                    var fieldCacheField = field.CacheField;
                                    if (fieldCacheField != null)
                                    {
                                        var parentBaseFieldIndex = fieldCacheField.IsGroupField ? fieldCacheField.BaseField : fieldCacheField.FieldIndex;
                                        if (parentBaseFieldIndex == baseFieldIndex)
                                        {
                                            isInSameAxis = false;
                                            containsParentCachedField = true;
                                            parentCachedField = field;
                                            parentCacheField = fieldCacheField;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Only group fields have this array; it is indexed by base cache item and
                        // gives the group item that contains it, as used in the merge below.
                        int[] groupCacheItemIndexMap = cacheField != null && cacheField.IsGroupField ? cacheField.GetMappingIndexes() : null;

                        // Generic mode applies when a related ancestor field on the same axis is
                        // linked through a group mapping. Children are then derived from the
                        // ancestors' cache items instead of testing every item of the child field.
                        var isGenericGroupOrHierarchicalField = containsParentCachedField && isInSameAxis
                            && (parentCacheField.GetMappingIndexes() != null || groupCacheItemIndexMap != null);
                        // In generic mode nothing is listed up front, and childFieldItemArray
                        // stays null.
                        var targetItemCount = isGenericGroupOrHierarchicalField ? 0 : masterField.Count;

                        int[] childFieldItemArray = null;
                        // Lists the child field's visible items once per level, in display order,
                        // so every parent reuses the same candidate list.
                        if (!isGenericGroupOrHierarchicalField)
                        {
                            childFieldItemArray = new int[masterField.Count];
                            var index = 0;
                            for (int itemIndex = 0; itemIndex < targetItemCount; itemIndex++)
                            {
                                var originalFieldItemIndex = masterField.GetOriginalFieldItemIndex(itemIndex);
                                if (masterField.IsVisible(pivotCache, originalFieldItemIndex))
                                {
                                    if (index == targetItemCount)
                                    {
                                        Array.Resize(ref childFieldItemArray, targetItemCount = Math.Max(4, targetItemCount << 1));
                                    }
                                    childFieldItemArray[index++] = originalFieldItemIndex;
                                }
                            }
                            // From here targetItemCount is the number of visible child items
                            // actually listed.
                            targetItemCount = index;
                        }

                        for (int i = 0; i < count; i++)
                        {
                            // Each parent carries down its inherited flags: whether any ancestor
                            // is, or contains, a calculated item, and whether the node belongs to
                            // a collapsed branch.
                            var parentNode = rowNodeArray._innerArray[i];
                            var belongToCollapsedNode = parentNode.BelongToCollapsedNode;
                            var ancestorContainsCalculatedItem = parentNode.AncestorContainsCalculatedItem || parentNode.IsCalculatedItem(pivotCache);
                            // Set only when no ancestor has yet counted: the parent is a group
                            // field not based on the child's source field, and its group contains
                            // a calculated item.
                            var containsGroupFieldWithCalculatedItem = !ancestorContainsCalculatedItem
                                && (parentNode.Field.CacheField is PivotCacheField parentNodeCacheField
                                    && parentNodeCacheField.IsGroupField
                                    && (cacheField == null || parentNodeCacheField.BaseField != cacheField.FieldIndex)
                                    && parentNode.ContainsCalculatedItem(pivotCache));

                            // Nodes from an earlier level that were left unexpanded have a field
                            // other than the previous level's field, so they are passed into the
                            // next level unchanged and end up in the returned leaf array.
                            if (!ReferenceEquals(parentNode.Field, masterPosition))
                            {
                                layoutRowNodeArray.Add(parentNode);
                                continue;
                            }

                            // A parent whose item hides detail is expanded only when the values
                            // field comes after it, its level is within the filtered range, or it
                            // contains a calculated item. Its children are then marked as
                            // belonging to a collapsed node. Otherwise the parent itself is kept
                            // as a leaf.
                            if (!belongToCollapsedNode)
                            {
                                var fieldItem = parentNode.Field.GetFieldItem(parentNode.ItemIndex);
                                if (fieldItem.HideDetail)
                                {
                                    var isSummationValuesPivotFieldAfter = parentNode.Field.IsSummationValuesPivotFieldAfter();
                                    if (isSummationValuesPivotFieldAfter
                                        || childFieldIndex <= maxFilteredChildFieldIndex
                                        || parentNode.ContainsCalculatedItem(pivotCache))
                                    {
                                        belongToCollapsedNode = true;
                                        if (isSummationValuesPivotFieldAfter)
                                        {
                                            // One summation node per data field is attached to the
                                            // collapsed parent, so its values can still be laid
                                            // out in separate rows or columns.
                                            for (int j = 0, count2 = pivotTable.DataFieldCount; j < count2; j++)
                                            {
                                                var summationNode = new PivotLayoutNode(parentNode, sumationValuesPivotField, j);
                                                parentNode.AddSummationNode(summationNode);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        layoutRowNodeArray.Add(parentNode);
                                        continue;
                                    }
                                }
                            }
                            var parentBitmap = parentNode.GetIndexBitmap();
                            // The no-data setting comes from the child field. When the parent
                            // field shows items with no data, hiding stays on only if the parent's
                            // indexes overlap this axis's label filter.
                            hideItemsWithNoData = !masterField.ShowItemWithNoData;
                            if (hideItemsWithNoData && masterPosition.ShowItemWithNoData)
                                hideItemsWithNoData = ArrayHelper.IsIntersected(parentBitmap, masterLabelsFilterIndexBitmap);

                            // Intersects the cache item sets contributed by every ancestor built
                            // on the same source field. A group ancestor contributes the members
                            // of its group and a plain ancestor its own cache item, so the result
                            // holds the source items consistent with the whole path.
                            if (isGenericGroupOrHierarchicalField)
                            {
                                var intersectCacheItemIndexes = default(int[]);
                                int intersectCacheItemIndexCount = 0;
                                var baseFieldIndex = cacheField.IsGroupField ? cacheField.BaseField : cacheField.FieldIndex;
                                for (var currNode = parentNode; currNode != null; currNode = currNode.Parent)
                                {
                                    var node_ = currNode.Field;
                                    var fieldCacheField_ = node_.CacheField;
                                    if (fieldCacheField_ != null)
                                    {
                                        if (fieldCacheField_.IsGroupField)
                                        {
                                            if (fieldCacheField_.BaseField == baseFieldIndex)
                                            {
                                                var cacheItemIndex = currNode.CacheItemIndex;
                                                var groupCacheItemIndexes = node_.GetGroupCacheItemIndexes()._innerArray[currNode.CacheItemIndex].Clone();
                                                intersectCacheItemIndexes = Intersect(intersectCacheItemIndexes, intersectCacheItemIndexCount, groupCacheItemIndexes._innerArray, groupCacheItemIndexes.Length, out intersectCacheItemIndexCount);
                                            }
                                        }
                                        else if (fieldCacheField_.FieldIndex == baseFieldIndex)
                                        {
                                            intersectCacheItemIndexes = Intersect(intersectCacheItemIndexes, intersectCacheItemIndexCount, new[] { currNode.CacheItemIndex }, 1, out intersectCacheItemIndexCount);
                                        }
                                    }
                                }

                                // Turns the surviving source items into child field item indexes
                                // and keeps only the filtered-in ones. The output is written back
                                // into the same array: the write position never passes the read
                                // position, so no entry is overwritten before it is read.
                                var groupFieldItemCount = masterField.GetFieldItemCount();
                                var index = 0;
                                if (groupCacheItemIndexMap != null)
                                {
                                    // Several source items can map to the same group item; the
                                    // flags make sure each group item becomes a child only once.
                                    // Example: source items 3, 5 and 8 mapping to group items 1, 1
                                    // and 4 give two candidates, 1 and 4.
                                    var mergeFlags = new BitArray(groupFieldItemCount);
                                    for (int j = 0; j < intersectCacheItemIndexCount; j++)
                                    {
                                        var groupCacheItemIndex = groupCacheItemIndexMap[intersectCacheItemIndexes[j]];
                                        if (!mergeFlags.Get(groupCacheItemIndex))
                                        {
                                            mergeFlags.Set(groupCacheItemIndex, true);
                                            var childFieldItemIndex = masterField.GetItemIndexFromCacheItemIndex(groupCacheItemIndex);
                                            if (masterField.IsFilterIn(childFieldItemIndex))
                                                intersectCacheItemIndexes[index++] = childFieldItemIndex;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < intersectCacheItemIndexCount; j++)
                                    {
                                        var itemIndex_ = masterField.GetItemIndexFromCacheItemIndex(intersectCacheItemIndexes[j]);
                                        if (masterField.IsFilterIn(itemIndex_))
                                            intersectCacheItemIndexes[index++] = itemIndex_;
                                    }
                                }
                                intersectCacheItemIndexCount = index;

                                // Sorting puts the children in item index order, whatever order
                                // the source items came in.
                                if (intersectCacheItemIndexCount > 1)
                                    Array.Sort(intersectCacheItemIndexes, 0, intersectCacheItemIndexCount);

                                for (int j = 0; j < intersectCacheItemIndexCount; j++)
                                {
                                    var isItemOnlyContainsCalculatedItem = false;
                                    var itemIndex_ = intersectCacheItemIndexes[j];
                                    if (!masterField.IsVisible(pivotCache, itemIndex_))
                                        continue;

                                    var isCalculatedItem = masterField.IsCalculatedItem(itemIndex_);
                                    // A calculated child gets an empty, non-null array with count
                                    // 0 instead of an intersection.
                                    if (isCalculatedItem)
                                    {
                                        intersectIndexArray = EmptyArray<int>.Instance;
                                        resultCount = 0;
                                    }
                                    else
                                    {
                                        (DynamicArray<int> cacheItemIndexes, bool hasCalculatedItem, _) = masterField.GetIndexBitmap(pivotCache, itemIndex_);
                                        isItemOnlyContainsCalculatedItem = hasCalculatedItem;
                                        intersectIndexArray = Intersect(parentBitmap._innerArray, parentBitmap._size,
                                            cacheItemIndexes._innerArray, cacheItemIndexes._size, out resultCount);
                                    }

                                    var piovtLayoutNode = new PivotLayoutNode(parentNode, masterField, itemIndex_);

                                    // The no-data test runs only for ordinary items that sit under
                                    // no calculated ancestor and belong to a field that hides
                                    // items with no data.
                                    if (!isCalculatedItem
                                        && !isItemOnlyContainsCalculatedItem
                                        && !(ancestorContainsCalculatedItem | containsGroupFieldWithCalculatedItem)
                                        && !masterField.ShowItemWithNoData)
                                    {
                                        // When the opposite axis is label filtered, an empty
                                        // non-null intersection counts as no data. Otherwise
                                        // IsIntersected with the slave list decides; with no slave
                                        // list that amounts to count == 0.
                                        if (isSlaveFiltered ?
                                            resultCount == 0 && intersectIndexArray != null :
                                            !IsIntersected(slaveLabelsFilterIndexBitmap, intersectIndexArray, resultCount))
                                        {
                                            if (!hasFilteredOutCalculatedItem.HasValue)
                                                hasFilteredOutCalculatedItem = IntersectWithCalculatedItem(!isRowFields, masterField);

                                            if (!hasFilteredOutCalculatedItem.Value
                                                && !parentNode.IsCalculatedItem(pivotCache)
                                                && !piovtLayoutNode.IsCalculatedItem(pivotCache)
                                                && !masterField.ContainsCalculatedItemAfter())
                                                continue;
                                        }
                                    }

                                    piovtLayoutNode.SetIndexBitmap(new DynamicArray<int>(intersectIndexArray, resultCount),
                                        isItemOnlyContainsCalculatedItem ? (bool?)true : null);

                                    // The inherited flags are copied onto the child so the next
                                    // level can read them directly from its parent.
                                    piovtLayoutNode.BelongToCollapsedNode = belongToCollapsedNode;
                                    piovtLayoutNode.AncestorContainsCalculatedItem = ancestorContainsCalculatedItem | containsGroupFieldWithCalculatedItem;
                                    parentNode.Add(piovtLayoutNode);
                                    layoutRowNodeArray.Add(piovtLayoutNode);
                                }
                            }
                            else
                            {
                                // In the non-generic case with a related ancestor on this axis,
                                // the loop climbs to that ancestor to read its cache item. The
                                // ancestor is an earlier field on this axis, so it is found on the
                                // path before the root.
                                var parentFieldItemIndex = -1;
                                if (containsParentCachedField && isInSameAxis)
                                {
                                    var node_ = parentNode;
                                    while (!ReferenceEquals(node_.Field, parentCachedField))
                                        node_ = node_.Parent;
                                    parentFieldItemIndex = node_.CacheItemIndex;
                                }
                                for (int j = 0; j < targetItemCount; j++)
                                {
                                    var childItemIndex = childFieldItemArray[j];
                                    // The same page-area group check used for first-level items is
                                    // applied to each candidate child.
                                    if (hideItemsWithNoData && isPageAreaContainsGroupField)
                                    {
                                        if (IsFilteredOutInPageArea(masterField, childItemIndex))
                                            continue;
                                    }

                                    var isParentCalculatedItem = false;
                                    if (containsParentCachedField)
                                    {
                                        var currFieldItem = masterField.GetFieldItem(childItemIndex);
                                        var currCacheItemIndex = currFieldItem.CacheItemIndex;
                                        // On the same axis, the child must belong to the
                                        // ancestor's item. The test is asked from whichever side
                                        // is the group field.
                                        if (isInSameAxis)
                                        {
                                            if (!(parentCacheField.IsGroupField ?
                                                parentCacheField.BelongToGroup(pivotCache, parentFieldItemIndex, masterField.CacheField, currCacheItemIndex) :
                                                masterField.CacheField.BelongToGroup(pivotCache, currCacheItemIndex, parentCacheField, parentFieldItemIndex)))
                                                continue;

                                            isParentCalculatedItem = parentCachedField.IsCalculatedItem(parentFieldItemIndex);
                                        }
                                        else
                                        {
                                            // On the opposite axis, a grouped relative is checked
                                            // instead: the child is dropped when the group item
                                            // containing it is filtered out there.
                                            if (parentCacheField.IsGroupField)
                                            {
                                                var groupIndex = parentCacheField.GetGroupIndexForItemIndex(pivotCache, currCacheItemIndex);
                                                var parentItemIndex = parentCachedField.GetItemIndexFromCacheItemIndex(groupIndex);
                                                if (parentCachedField.IsFilteredOut(parentItemIndex))
                                                    continue;
                                            }
                                        }
                                    }

                                    // Under a calculated parent, the child gets a null array with
                                    // count 0, which the tests in this file treat as unrestricted
                                    // rather than empty.
                                    if (isParentCalculatedItem)
                                    {
                                        intersectIndexArray = default(int[]);
                                        resultCount = 0;
                                    }
                                    else
                                    {
                                        (DynamicArray<int> currBitmap, bool currRootHasCalculatedItem, _) = masterField.GetIndexBitmap(pivotCache, childItemIndex);
                                        intersectIndexArray = Intersect(parentBitmap._innerArray, parentBitmap._size,
                                            currBitmap._innerArray, currBitmap._size, out resultCount);

                                        if (!hasFilteredOutCalculatedItem.HasValue)
                                            hasFilteredOutCalculatedItem = IntersectWithCalculatedItem(!isRowFields, masterField);

                                        // The empty-data drop below is skipped whenever a
                                        // calculated item anywhere relevant could supply values:
                                        // in an ancestor, on the opposite axis, in this item, in a
                                        // later field, or in the child's group. The summation
                                        // values field is also exempt.
                                        if (hideItemsWithNoData
                                            && !(ancestorContainsCalculatedItem | containsGroupFieldWithCalculatedItem)
                                            && !hasFilteredOutCalculatedItem.Value
                                            && !masterField.IsSummationValuesField
                                            && !masterField.IsCalculatedItem(childItemIndex)
                                            && !masterField.ContainsCalculatedItemAfter()
                                            && !(masterField.CacheField is PivotCacheField masterFieldCacheField
                                                && masterFieldCacheField.IsGroupField
                                                && masterField.ContainsCalculatedItem(pivotCache, masterField.GetFieldItem(childItemIndex).CacheItemIndex)))
                                        {
                                            // An empty non-null intersection means no matching
                                            // data, so the child is dropped at once.
                                            var isFilterOut = resultCount == 0 && intersectIndexArray != null;
                                            if (isFilterOut)
                                                continue;

                                            var isIntersectFilteredOut = false;
                                            if (!isFilterOut && slaveLabelsFilterIndexBitmap._innerArray != null)
                                            {
                                                // Only the count of the intersection with the
                                                // opposite axis's label filter is used.
                                                Intersect(intersectIndexArray, resultCount, slaveLabelsFilterIndexBitmap._innerArray, slaveLabelsFilterIndexBitmap._size, out var resultChildFilteredCount);
                                                if (resultChildFilteredCount == 0)
                                                    isIntersectFilteredOut = true;
                                            }

                                            if (isIntersectFilteredOut && !hasFilteredOutCalculatedItem.Value)
                                            {
                                                // Finds the deepest field, from the last position
                                                // back to the current level, that contains
                                                // calculated items. Example: with fields 0 to 3
                                                // where only field 3 has calculated items, the index
                                                // becomes 3. Empty children at levels 1 and 2 are
                                                // then kept, and those at level 3 are dropped. If no
                                                // such field exists, the index is -1 and every such
                                                // child is dropped.
                                                if (firstFilteredOutCalcItemFieldIndex == -2)
                                                {
                                                    firstFilteredOutCalcItemFieldIndex = -1;
                                                    for (int tempChildFieldIndex = fieldCount - 1; tempChildFieldIndex >= childFieldIndex; tempChildFieldIndex--)
                                                    {
                                                        var tempField = isRowFields ? pivotTable.GetRowField(tempChildFieldIndex) : pivotTable.GetColumnField(tempChildFieldIndex);
                                                        if (tempField.ContainsCalculatedItem())
                                                        {
                                                            firstFilteredOutCalcItemFieldIndex = tempChildFieldIndex;
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (childFieldIndex >= firstFilteredOutCalcItemFieldIndex
                                                    && !(ancestorContainsCalculatedItem | containsGroupFieldWithCalculatedItem))
                                                    continue;
                                            }
                                        }
                                    }

                                    var piovtLayoutNode = new PivotLayoutNode(parentNode, masterField, childItemIndex);
                                    piovtLayoutNode.SetIndexBitmap(new DynamicArray<int>(intersectIndexArray, resultCount), null);
                                    piovtLayoutNode.BelongToCollapsedNode = belongToCollapsedNode;
                                    piovtLayoutNode.AncestorContainsCalculatedItem = ancestorContainsCalculatedItem | containsGroupFieldWithCalculatedItem;
                                    parentNode.Add(piovtLayoutNode);
                                    layoutRowNodeArray.Add(piovtLayoutNode);
                                }
                            }

                            // A parent that received no children is removed from the working
                            // level, and the i-- and count-- keep the loop on the next element.
                            // The climb then walks up through ancestors whose only child is the
                            // current node and detaches the topmost such node from its own parent,
                            // or from the roots if it has none. Example: root A with only child B
                            // with only child C, where C got no children: A is removed from
                            // results.
                            if (parentNode.Count == 0)
                            {
                                // Remove invalid pivot layout node
                                rowNodeArray.RemoveAt(i--);
                                count--;
                                var node = parentNode.Parent;
                                while (node != null)
                                {
                                    if (node.Count != 1)
                                        break;
                                    parentNode = node;
                                    node = node.Parent;
                                }
                                if (node != null)
                                    node.RemoveNode(parentNode);
                                else
                                    results.Remove(parentNode);
                            }
                        }
                    }

                    // The next level becomes the current one, and the old buffer is cleared for
                    // reuse.
                    var temp = rowNodeArray;
                    rowNodeArray = layoutRowNodeArray;
                    layoutRowNodeArray = temp;
                    layoutRowNodeArray.Reset();
                }
                // The second item is the last level built, including nodes carried through
                // unexpanded from earlier levels.
                return (results, rowNodeArray);
            }
            return (results, results);
        }

        /// <summary>
        /// Returns whether an index list overlaps the filter. A null index list stands for
        /// "unrestricted": without a filter it gives true, and with a filter it gives true whenever
        /// the filter is non-empty. A non-null list without a filter passes only if its count is
        /// non-zero.
        /// </summary>
        private bool IsIntersected(DynamicArray<int> intersectedFilterIndexBitmap, int[] indexes, int count)
        {
            if (intersectedFilterIndexBitmap._innerArray != null)
            {
                return indexes == null
                    ? !intersectedFilterIndexBitmap.IsEmpty()
                    : ArrayHelper.IsIntersected(indexes, count, intersectedFilterIndexBitmap._innerArray, intersectedFilterIndexBitmap._size);
            }
            return indexes == null ? true : count != 0;
        }

        internal DynamicArray<PivotLayoutNode> ColumnLayoutNodes => _columnLayoutNodes;

        internal DynamicArray<PivotLayoutNode> RowLayoutNodes => _rowLayoutNodes;

        internal DynamicArray<PivotLayoutNode> ColumnLayoutLeafNodes => _columnLayoutLeafNodes;

        internal DynamicArray<PivotLayoutNode> RowLayoutLeafNodes => _rowLayoutLeafNodes;

        public Reference ColumnHeaderRowRange { get; set; }

        public Reference ColumnFieldsRange { get; set; }

        public Reference RowFieldsRange { get; set; }

        internal Reference FilterRange { get; set; }

        internal RangeReference LeafRowFieldSubtotalRange { get; set; }

        internal Reference Range { get; set; }

        internal CellReference RowLabelsCell { get; set; }

        internal CellReference ColumnLabelsCell { get; set; }

        internal CellReference ValuesRowCell { get; set; }

        internal bool IsColumnLabelsShown { get; set; }

        internal bool IsAllTabularLayoutRowField { get; private set; }

        internal bool HasCompactRowField { get; private set; }

        /// <summary>
        /// With exactly one data field the values are always treated as laid out in the column
        /// header, whatever the values field's orientation; with none, never.
        /// </summary>
        internal bool IsLayoutSummationValuesInColumnHeader()
        {
            switch (_pivotTable.DataFieldCount)
            {
                case 0:
                    return false;
                case 1:
                    return true;
                default:
                    return _pivotTable.SummationValuesPivotField.Orientation == PivotFieldOrientation.Column;
            }
        }

        /// <summary>
        /// Values occupy the row header only when there are at least two data fields and the values
        /// field is on the row axis.
        /// </summary>
        internal bool IsLayoutSummationValuesInRowHeader()
        {
            var dataFieldCount = _pivotTable.DataFieldCount;
            if (dataFieldCount <= 1)
                return false;
            return _pivotTable.SummationValuesPivotField.Orientation == PivotFieldOrientation.Row;
        }

        /// <summary>
        /// Computed on first read and kept until set again or shifted by Translate. When the values
        /// sit in the column header, the grand total spans the last DataFieldCount columns of the
        /// header, or of Range when there is no header. Example: header ending at column 20 with 3
        /// data fields gives 18, covering columns 18 to 20.
        /// </summary>
        public int GrandTotalColumn
        {
            get
            {
                if (_grandTotalColumn == -1)
                {
                    if (IsLayoutSummationValuesInColumnHeader())
                    {
                        _grandTotalColumn = (ColumnHeaderRowRange.IsEmpty()
                            ? Range.Column2
                            : ColumnHeaderRowRange.Column2) - _pivotTable.DataFieldCount + 1;
                    }
                    else
                    {
                        _grandTotalColumn = Range.Column2;
                    }
                }
                return _grandTotalColumn;
            }
            set { _grandTotalColumn = value; }
        }

        public Reference GrandTotalColumnRange { get; set; }

        /// <summary>
        /// When values run down the rows, the grand total occupies the last DataFieldCount rows of
        /// Range: for example, Row2 = 10 with 2 data fields gives row 9. Otherwise it is the last
        /// row itself. Range must already be set before the first read.
        /// </summary>
        public int GrandTotalRow
        {
            get
            {
                if (_grandTotalRow == -1)
                {
                    if (IsLayoutSummationValuesInColumnHeader())
                    {
                        _grandTotalRow = Range.Row2;
                    }
                    else
                    {
                        _grandTotalRow = Range.Row2 - _pivotTable.DataFieldCount + 1;
                    }
                }
                return _grandTotalRow;
            }
            set { _grandTotalRow = value; }
        }

        public Reference GrandTotalRowRange { get; set; }

        /// <summary>
        /// Applies on top of the table's own setting. With no row fields it shows only when there
        /// are column fields and exactly one data field. With one row field it shows unless the
        /// values field is on the row axis. With two or more row fields it always shows.
        /// </summary>
        public bool ShowGrandTotalForColumns
        {
            get
            {
                if (_pivotTable.ShowGrandTotalForColumns)
                {
                    var rowFieldCount = _pivotTable.RowFieldCount;
                    if (rowFieldCount == 0)
                    {
                        return _pivotTable.ColumnFieldCount != 0 && _pivotTable.DataFieldCount == 1;
                    }
                    return rowFieldCount > 1
                        || (rowFieldCount == 1
                            && _pivotTable.SummationValuesPivotField.Orientation != PivotFieldOrientation.Row);
                }
                return false;
            }
        }

        /// <summary>
        /// Applies on top of the table's own setting. With no column fields it shows whenever there
        /// is a data field. With exactly one column field it is hidden when the values field is on
        /// the column axis, as recorded by Refresh.
        /// </summary>
        public bool ShowGrandTotalForRows
        {
            get
            {
                if (_pivotTable.ShowGrandTotalForRows)
                {
                    var columnFieldCount = _pivotTable.ColumnFieldCount;
                    if (columnFieldCount == 0)
                    {
                        return _pivotTable.DataFieldCount > 0;
                    }
                    return columnFieldCount != 1 ||
                           !IsSummationValuesPivotFieldInColumn;
                }
                return false;
            }
        }

        /// <summary>
        /// Merges the index lists of the given nodes into one list with MergeUniqueValues, skipping
        /// calculated items and empty lists. Refresh uses it to turn the surviving top-level nodes
        /// of a filtered tree into the index list passed to SetValueFilter.
        /// </summary>
        internal static DynamicArray<int> UnionIndexBitmap(PivotLayoutNode[] nodes, int count)
        {
            if (count == 0)
                return new DynamicArray<int>(EmptyArray<int>.Instance, 0);

            var cache = nodes[0].Field.PivotTable.PivotCache;
            int[] filterIndexArray = EmptyArray<int>.Instance;
            for (int i = 0; i < count; i++)
            {
                var node = nodes[i];
                if (node.IsCalculatedItem(cache))
                    continue;

                var cacheItemIndexes = node.GetIndexBitmap();
                var length = cacheItemIndexes._size;
                if (length != 0)
                {
                    filterIndexArray = MergeUniqueValues(filterIndexArray, filterIndexArray.Length, cacheItemIndexes._innerArray, length);
                }
            }

            return new DynamicArray<int>(filterIndexArray, filterIndexArray == null ? 0 : filterIndexArray.Length);
        }

        /// <summary>
        /// The order matters: the filter and values-placement flags must be set before the trees
        /// are built because BuildHierarchicalNodes reads them, value filters need both trees,
        /// sorting follows filtering, and the layout flags come last.
        /// </summary>
        public void Refresh()
        {
            var pivotTable = _pivotTable;
            _totalValues = null;
            this.IsRowValueFilterAvailableOnSecondPosUp = false;
            List<PivotFilter> valueFilters;
            if (pivotTable.DataFieldCount > 0)
            {
                valueFilters = pivotTable.GetValueFilters();
                IsValueFilterAvailable = valueFilters.Count > 0;
                // Each row-field value filter sets the row flags, and a column-field filter sets
                // the column flag; the loop ends once both axes are known to be filtered. For a
                // row filter, break leaves only the switch and reaches the column assignment and
                // loop exit, while continue moves to the next filter. Filters on other
                // orientations are ignored.
                for (int i = 0, count = valueFilters.Count; i < count; i++)
                {
                    var field = pivotTable.GetField(valueFilters[i].Field);
                    switch (field.Orientation)
                    {
                        case PivotFieldOrientation.Row:
                            IsRowValueFilterAvailable = true;
                            // Becomes true when any value filter targets a row field that is not
                            // in the first row position.
                            IsRowValueFilterAvailableOnSecondPosUp |= (field.Position > 0);
                            if (IsColumnValueFilterAvailable)
                                break;
                            continue;
                        case PivotFieldOrientation.Column:
                            break;
                        default:
                            continue;
                    }

                    IsColumnValueFilterAvailable = true;
                    if (IsRowValueFilterAvailable)
                        break;
                }
            }
            else
            {
                valueFilters = null;
                IsValueFilterAvailable = IsRowValueFilterAvailable = IsColumnValueFilterAvailable = false;
            }

            // Recomputed only when there are at least two data fields; otherwise both flags keep
            // their earlier values.
            if (pivotTable.DataFieldCount > 1)
            {
                IsSummationValuesPivotFieldInColumn = pivotTable.SummationValuesPivotField.Orientation == PivotFieldOrientation.Column;
                IsSummationValuesPivotFieldInRow = !IsSummationValuesPivotFieldInColumn;
            }

            // The first call, with false, returns the column axis's label-filter list and flag;
            // the second call, with true, returns the row axis's.
            var (masterFilterBitmap, isRowFieldsFilterIn) = pivotTable.GetLabelsFilterIndexBitmap(false);
            var (slaveFilterBitmap, isColumnFieldsFilterIn) = pivotTable.GetLabelsFilterIndexBitmap(true);

            bool rowsFiltersIn = isColumnFieldsFilterIn || isRowFieldsFilterIn;

            // A flag is true when neither axis has a label filter, that axis's filter list is
            // empty, and none of its fields shows items with no data. The other axis is then the
            // only one built below, and the flagged axis's arrays keep whatever they held before.
            bool isColumnHierarchical = !rowsFiltersIn
                                        && masterFilterBitmap.IsEmpty()
                                        && !ShowItemWithNoData(false);
            bool isRowHierarchical = !rowsFiltersIn
                                     && slaveFilterBitmap.IsEmpty()
                                     && !ShowItemWithNoData(true);

            // With both flags set, neither tree is built and both axes get empty arrays.
            if (isColumnHierarchical && isRowHierarchical)
            {
                _columnLayoutNodes = _columnLayoutLeafNodes = new DynamicArray<PivotLayoutNode>(0);
                _rowLayoutNodes = _rowLayoutLeafNodes = new DynamicArray<PivotLayoutNode>(0);
            }
            else if (isColumnHierarchical)
            {
                (_rowLayoutNodes, _rowLayoutLeafNodes) = BuildHierarchicalNodes(true);
            }
            else if (isRowHierarchical)
            {
                (_columnLayoutNodes, _columnLayoutLeafNodes) = BuildHierarchicalNodes(false);
            }
            else
            {
                (_columnLayoutNodes, _columnLayoutLeafNodes) = this.BuildHierarchicalNodes(false);
                if (_columnLayoutNodes._size == 0 && pivotTable.ColumnFieldCount != 0)
                {
                    if (pivotTable.RowFieldCount == 1 && IsSummationValuesPivotFieldInRow)
                    {
                        (_rowLayoutNodes, _rowLayoutLeafNodes) = this.BuildHierarchicalNodes(true);
                    }
                    else
                    {
                        _rowLayoutNodes = _rowLayoutLeafNodes = new DynamicArray<PivotLayoutNode>(0);
                    }
                }
                else
                {
                    (_rowLayoutNodes, _rowLayoutLeafNodes) = this.BuildHierarchicalNodes(true);
                    // If the row tree comes out empty although row fields exist, the column tree
                    // is emptied as well, unless the values field is on the column axis and is its
                    // only field.
                    if (_rowLayoutNodes._size == 0 && pivotTable.RowFieldCount != 0)
                    {
                        if (pivotTable.ColumnFieldCount != 1 || !IsSummationValuesPivotFieldInColumn)
                        {
                            _columnLayoutNodes = _columnLayoutLeafNodes = new DynamicArray<PivotLayoutNode>(0);
                        }
                    }
                }
            }

            DynamicArray<int> rowValueFilterIndexBitmap = default(DynamicArray<int>), columnValueFilterIndexBitmap = default(DynamicArray<int>);
            if (pivotTable.DataFieldCount > 0)
            {
                // Each value filter is tried on the column tree first; the row tree is tried only
                // when the column tree reports no match.
                for (int i = 0; i < valueFilters.Count; i++)
                {
                    var valueFilter = valueFilters[i];
                    var dataFieldIndex = valueFilter._measureField;
                    if (ValueFilter(pivotTable.PivotCache, _columnLayoutNodes._innerArray, _columnLayoutNodes._size, valueFilter, ref _columnLayoutLeafNodes))
                    {
                        RemoveInvalidNodes(ref _columnLayoutNodes, ref _columnLayoutLeafNodes);

                        // When the values field is the first column field, the top-level nodes are
                        // per-data-field nodes, and only the one whose data field matches the
                        // filter's measure supplies the index list. In every other case the index
                        // lists of all top-level nodes are merged.
                        if (IsSummationValuesPivotFieldInColumn
                            && pivotTable.SummationValuesPivotField.Position == 0)
                        {
                            for (int j = 0, count = _columnLayoutNodes._size; j < count; j++)
                            {
                                if (_columnLayoutNodes._innerArray[j].DataField.Position == dataFieldIndex)
                                {
                                    rowValueFilterIndexBitmap = _columnLayoutNodes._innerArray[j].GetCalculatedIndexBitmapFromDescendants();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            rowValueFilterIndexBitmap = UnionIndexBitmap(_columnLayoutNodes._innerArray, _columnLayoutNodes._size);
                        }

                        // Only a non-negative measure index is passed back to the pivot table.
                        if (dataFieldIndex >= 0)
                            pivotTable.SetValueFilter(valueFilter.Field, dataFieldIndex, rowValueFilterIndexBitmap);
                    }
                    else if (ValueFilter(pivotTable.PivotCache, _rowLayoutNodes._innerArray, _rowLayoutNodes._size, valueFilter, ref _rowLayoutLeafNodes))
                    {
                        RemoveInvalidNodes(ref _rowLayoutNodes, ref _rowLayoutLeafNodes);

                        if (this.IsSummationValuesPivotFieldInRow
                            && pivotTable.SummationValuesPivotField.Position == 0)
                        {
                            for (int j = 0, count = _rowLayoutNodes._size; j < count; j++)
                            {
                                if (_rowLayoutNodes._innerArray[j].DataField.Position == dataFieldIndex)
                                {
                                    columnValueFilterIndexBitmap = _rowLayoutNodes._innerArray[j].GetCalculatedIndexBitmapFromDescendants();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            columnValueFilterIndexBitmap = UnionIndexBitmap(_rowLayoutNodes._innerArray, _rowLayoutNodes._size);
                        }

                        if (dataFieldIndex >= 0)
                            pivotTable.SetValueFilter(valueFilter.Field, dataFieldIndex, columnValueFilterIndexBitmap);
                    }
                }

                // Sorting by value runs only when data fields exist, after all value filters have
                // pruned the trees.
                SortValue(this, pivotTable.PivotCache, ref _rowLayoutNodes._innerArray, _rowLayoutNodes._size);
                SortValue(this, pivotTable.PivotCache, ref _columnLayoutNodes._innerArray, _columnLayoutNodes._size);
            }

            var count_ = pivotTable.RowFieldCount;
            // Starts from the table's own setting. Any row field with the Compact option forces a
            // compact layout, and any Outline row field clears the all-tabular flag. With no row
            // fields, that flag stays true.
            IsCompactLayout = pivotTable.IsCompactLayout;
            HasCompactRowField = false;
            IsAllTabularLayoutRowField = true;

            for (int i = 0; i < count_; i++)
            {
                var options = pivotTable.GetRowField(i).Options;
                if ((options & PivotFieldOptions.Compact) != 0)
                {
                    IsCompactLayout = HasCompactRowField = true;
                }
                if ((options & PivotFieldOptions.Outline) != 0)
                {
                    IsAllTabularLayoutRowField = false;
                }
            }
            // If no row field made the layout compact, any field of the table carrying the Compact
            // option still does.
            if (!IsCompactLayout)
            {
                count_ = pivotTable.FieldCount;
                for (int i = 0; i < count_; i++)
                {
                    if ((pivotTable.GetField(i).Options & PivotFieldOptions.Compact) != 0)
                    {
                        IsCompactLayout = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the row or column fields contain a field that shows items with no data.
        /// </summary>
        /// <returns></returns>
        private bool ShowItemWithNoData(bool isRowFields)
        {
            // The first field also counts when it is the only field on the axis and is the
            // summation values field; later fields count only through their own setting.
            var pivotTable = _pivotTable;
            var fieldCount = isRowFields ? pivotTable.RowFieldCount : pivotTable.ColumnFieldCount;
            if (fieldCount > 0)
            {
                var field = isRowFields ? pivotTable.GetRowField(0) : pivotTable.GetColumnField(0);
                if (field.ShowItemWithNoData
                    || (field.IsSummationValuesField && fieldCount == 1))
                    return true;

                for (int i = 1; i < fieldCount; i++)
                {
                    field = isRowFields ? pivotTable.GetRowField(i) : pivotTable.GetColumnField(i);
                    if (field.ShowItemWithNoData)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts depth-first: each node's children are sorted first and re-added when their sort
        /// reports true, then this level is sorted by value unless its field sorts manually. The
        /// first node's field decides the sort for the whole level. The array is passed by
        /// reference so SortItemsByValue can hand back a reordered array.
        /// </summary>
        private bool SortValue(PivotLayout pivotLayout, PivotCacheDefinition pivotCache, ref PivotLayoutNode[] nodes, int count)
        {
            if (count > 0)
            {
                var node = nodes[0];
                var field = node.Field;

                for (int i = 0; i < count; i++)
                {
                    var parent = nodes[i];
                    (var childNodes, var childCount) = parent.GetChildNodes();
                    if (SortValue(pivotLayout, pivotCache, ref childNodes, childCount))
                    {
                        parent.ClearChildren();

                        for (int j = 0; j < childCount; j++)
                        {
                            parent.Add(childNodes[j]);
                        }
                    }
                }

                if (field.SortType != FieldSortType.Manual)
                    return field.SortItemsByValue(pivotLayout, pivotCache, ref nodes, count);
            }
            return false;
        }

        /// <summary>
        /// Removes top-level nodes whose index list is invalid, or empty while the first field
        /// hides no-data items and the node has no calculated item; their leaves are removed as
        /// well. Surviving nodes are searched recursively for invalid descendants.
        /// </summary>
        private void RemoveInvalidNodes(ref DynamicArray<PivotLayoutNode> layoutNodes, ref DynamicArray<PivotLayoutNode> layoutLeafNodes)
        {
            var pivotCache = this.PivotTable.PivotCache;
            var nodes = layoutNodes._innerArray;
            var isComplexArray = ReferenceEquals(nodes, layoutLeafNodes._innerArray);
            int count = layoutNodes._size;
            var hideItemsWithNoData = count > 0 ? !nodes[0].Field.ShowItemWithNoData : false;
            for (int i = 0; i < count; i++)
            {
                var node = nodes[i];
                var bitmap = node.GetIndexBitmap();
                if (bitmap.IsInvalid() || (hideItemsWithNoData && bitmap.IsEmpty() && !node.ContainsCalculatedItem(pivotCache)))
                {
                    RemoveLeafNodes(node, ref layoutLeafNodes);
                    // When both views share one inner array, the node has just been removed
                    // through the leaf view, so here only this view's count is lowered to keep the
                    // two lengths equal.
                    if (isComplexArray)
                        layoutNodes._size--;
                    else
                        layoutNodes.RemoveAt(i);
                    // Stepping i back makes the next pass look at the element that moved into this
                    // position.
                    i--;
                    count--;
                }
                else
                {
                    (var childNodes, var childCount) = node.GetChildNodes();
                    if (RemoveInvalidNodes(childNodes, childCount, ref layoutNodes, ref layoutLeafNodes))
                    {
                        // The recursive removal may have dropped whole top-level chains, so the
                        // local array and count are reloaded before the loop goes on.
                        nodes = layoutNodes._innerArray;
                        count = layoutNodes._size;
                        if (node.Count == 0) // Visit this position once more after its children were removed
                        {
                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks siblings from last to first so removals do not shift elements that have not been
        /// visited yet. An invalid node loses its leaves, then the chain of single-child ancestors
        /// above it is removed with it. Returns true when a top-level node was removed, which tells
        /// the caller to reload its array.
        /// </summary>
        private bool RemoveInvalidNodes(PivotLayoutNode[] nodes, int count, ref DynamicArray<PivotLayoutNode> layoutNodes, ref DynamicArray<PivotLayoutNode> layoutLeafNodes)
        {
            var origin = false;
            var leafNodeFlag = ReferenceEquals(layoutNodes._innerArray, layoutLeafNodes._innerArray);
            for (int i = count - 1; i >= 0; i--)
            {
                var node = nodes[i];
                if (node.GetIndexBitmap().IsInvalid())
                {
                    RemoveLeafNodes(node, ref layoutLeafNodes);
                    var parent = node.Parent;
                    while (parent != null)
                    {
                        if (parent.Count != 1)
                            break;
                        node = parent;
                        parent = parent.Parent;
                    }
                    // The removal reached a root: it is taken off the top-level array, the same
                    // way as in the caller when the arrays are shared, and its children are
                    // cleared.
                    if (parent == null)
                    {
                        if (leafNodeFlag)
                            layoutNodes._size--;
                        else
                            layoutNodes.Remove(node);
                        node.ClearChildren();
                        origin = true;
                    }
                    else
                    {
                        parent.RemoveNode(node);
                    }
                }
                else
                {
                    (var childNodes, var childCount) = node.GetChildNodes();
                    if (childCount > 0)
                        origin |= RemoveInvalidNodes(childNodes, childCount, ref layoutNodes, ref layoutLeafNodes);
                }
            }
            return origin;
        }

        /// <summary>
        /// A node without children is itself a leaf and is removed directly; otherwise all of its
        /// leaf descendants are removed.
        /// </summary>
        private void RemoveLeafNodes(PivotLayoutNode node, ref DynamicArray<PivotLayoutNode> layoutLeafNodes)
        {
            (var nodes, var childCount) = node.GetChildNodes();
            if (childCount == 0)
            {
                layoutLeafNodes.Remove(node);
            }
            else
            {
                RemoveLeafNodes(nodes, childCount, ref layoutLeafNodes);
            }
        }

        private void RemoveLeafNodes(PivotLayoutNode[] nodes, int count, ref DynamicArray<PivotLayoutNode> layoutLeafNodes)
        {
            for (int i = 0; i < count; i++)
            {
                var node = nodes[i];
                if (node.IsLeaf())
                {
                    layoutLeafNodes.Remove(node);
                }
                else
                {
                    (var childNodes, var childCount) = node.GetChildNodes();
                    if (childCount > 0)
                        RemoveLeafNodes(childNodes, childCount, ref layoutLeafNodes);
                }
            }
        }

        /// <summary>
        /// If this level's field is the filter's field, the whole level is handed to
        /// ApplyValueFilter. Otherwise the method descends through nodes that belong to the
        /// filter's measure or to no data field. After a subtree was filtered, the node's index
        /// list is rebuilt as the union of its remaining valid, non-calculated children's lists.
        /// Returns true if the filter was applied anywhere below.
        /// </summary>
        private bool ValueFilter(PivotCacheDefinition pivotCache, PivotLayoutNode[] nodes, int count, PivotFilter valueFilter, ref DynamicArray<PivotLayoutNode> layoutLeafNodes)
        {
            if (count > 0)
            {
                var result = false;
                if (valueFilter.Field == nodes[0].Field.FieldIndex)
                {
                    if (valueFilter.ApplyValueFilter(pivotCache, this, nodes, count))
                    {
                        return true;
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        var node = nodes[i];
                        if (node.DataField == null || node.DataField.Position == valueFilter._measureField)
                        {
                            (var childNodes, var childCount) = node.GetChildNodes();
                            if (ValueFilter(pivotCache, childNodes, childCount, valueFilter, ref layoutLeafNodes))
                            {
                                result = true;
                                var hasCalculatedItem = false;
                                int[] cacheIndexesOfIntersection = EmptyArray<int>.Instance;
                                for (int j = 0; j < childCount; j++)
                                {
                                    var child = childNodes[j];
                                    if (child.IsCalculatedItem(pivotCache))
                                    {
                                        hasCalculatedItem = true;
                                        continue;
                                    }

                                    var bitmap = child.GetIndexBitmap();
                                    if (bitmap.IsInvalid())
                                        continue;

                                    if (!hasCalculatedItem && child.ContainsCalculatedItem(pivotCache))
                                        hasCalculatedItem = true;

                                    if (bitmap._size > 0)
                                    {
                                        cacheIndexesOfIntersection = MergeUniqueValues(cacheIndexesOfIntersection, cacheIndexesOfIntersection.Length, bitmap._innerArray, bitmap._size);
                                    }
                                }

                                if (cacheIndexesOfIntersection != null)
                                    node.SetIndexBitmap(new DynamicArray<int>(cacheIndexesOfIntersection, cacheIndexesOfIntersection.Length), hasCalculatedItem ? (bool?)true : null);
                            }

                        }
                    }
                }
                return result;
            }
            return false;
        }

        public Reference DataRange { get; private set; }

        public bool ShowDataFieldAtCorner { get; internal set; }

        public bool IsValueFilterAvailable { get; private set; }

        public bool IsRowValueFilterAvailable { get; private set; }

        public bool IsRowValueFilterAvailableOnSecondPosUp { get; private set; }

        public bool IsColumnValueFilterAvailable { get; private set; }

        #endregion Build Pivot Layout Nodes

        #region Layout node Search

        /// <summary>
        /// Column-header lookups are limited to cells right of the column fields' first column and
        /// within the header rows.
        /// </summary>
        internal PivotLayoutNode GetColumnHeaderNode(int row, int column, bool ignoreSubTotal = false)
        {
            if (column >= ColumnFieldsRange.Column
                && row >= ColumnHeaderRowRange.Row
                && row <= ColumnHeaderRowRange.Row2)
            {
                var nodes = _columnLayoutNodes._innerArray;
                return GetColumnHeaderLayoutNode(nodes, _columnLayoutNodes._size, row, column, ignoreSubTotal);
            }
            return null;
        }

        /// <summary>
        /// Each recursion handles one header row. At the level whose row matches, the node whose
        /// range or subtotal range covers the column is returned. Above that row, the search
        /// descends into the covering node's children, or, for a node without expanded children,
        /// returns the node or one of its summation nodes.
        /// </summary>
        private PivotLayoutNode GetColumnHeaderLayoutNode(PivotLayoutNode[] columnLayoutNodes, int count, int row, int column, bool ignoreSubTotal)
        {
            if (count == 0) return null;

            var currRow = columnLayoutNodes[0].Range.Row;
            if (currRow == row)
            {
                for (int i = 0; i < count; i++)
                {
                    var node = columnLayoutNodes[i];
                    var range = node.Range;
                    if (column >= range.Column && column <= range.Column2)
                    {
                        return node;
                    }
                    if (!ignoreSubTotal)
                    {
                        range = node.SubtotalRange;
                        if (!range.IsEmpty())
                        {
                            if (column >= range.Column && column <= range.Column2)
                                return node;
                        }
                    }
                }
            }
            else if (currRow < row)
            {
                for (int i = 0; i < count; i++)
                {
                    var node = columnLayoutNodes[i];
                    var range = node.Range;
                    if (column >= range.Column && column <= range.Column2)
                    {
                        (columnLayoutNodes, count) = node.GetChildNodes();
                        var field = node.Field;
                        var isCollapsed = field.IsCollapsed(node.ItemIndex);
                        if (count > 0 && !isCollapsed)
                        {
                            var childNode = columnLayoutNodes[0];
                            if (childNode.Range.Row <= row)
                            {
                                return GetColumnHeaderLayoutNode(columnLayoutNodes, count, row, column, ignoreSubTotal);
                            }
                        }
                        else
                        {
                            if (field.IsSummationValuesPivotFieldAfter())
                            {
                                // The values row lies below this node by the distance between the
                                // values field's position and this field's. Example: a node in row
                                // 5 at position 0 with the values field at position 2 gives row 7,
                                // and from there the summation node index is the column offset
                                // modulo the summation node count.
                                var summaryValueRow = currRow +
                                    PivotTable.SummationValuesPivotField.Position - field.Position;
                                if (row >= summaryValueRow)
                                    return node.GetSummationNode((column - range.Column) % node.SummationNodeCount);

                                return node;
                            }
                            if (isCollapsed)
                                return node;
                        }
                    }
                    else if (!ignoreSubTotal)
                    {
                        range = node.SubtotalRange;
                        if (!range.IsEmpty())
                        {
                            if (column >= range.Column && column <= range.Column2)
                                return node;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Row-header lookups apply only when there are row fields, and only to cells left of the
        /// column fields, below the column header and above the grand total row.
        /// </summary>
        internal PivotLayoutNode GetRowHeaderNode(int row, int column, bool ignoreSubTotal = false)
        {
            if (_pivotTable.RowFieldCount > 0
                && (column < ColumnFieldsRange.Column || ColumnFieldsRange.IsEmpty())
                && column >= Range.Column
                && row > ColumnHeaderRowRange.Row2
                && row <= (GrandTotalRowRange.IsEmpty() ? Range.Row2 : GrandTotalRow - 1))
            {
                var nodes = _rowLayoutNodes._innerArray;
                return GetRowHeaderLayoutNode(nodes, _rowLayoutNodes._size, row, column, ignoreSubTotal);
            }
            return null;
        }

        /// <summary>
        /// Siblings are scanned top to bottom using their caption ranges. A node whose caption
        /// covers the cell is returned, unless the cell is in a compact node's child rows, in which
        /// case the search descends. Cells below a node's caption may belong to its subtotal, its
        /// blank row, or, in tabular and outline forms, to its descendants.
        /// </summary>
        private PivotLayoutNode GetRowHeaderLayoutNode(PivotLayoutNode[] rowLayoutNodes, int count, int row, int column, bool ignoreSubTotal)
        {
            if (count == 0) return null;

            if (column >= rowLayoutNodes[0].CaptionRange.Column
                && column <= RowFieldsRange.Column2)
            {
                for (int i = 0; i < count; i++)
                {
                    var node = rowLayoutNodes[i];
                    var range = node.CaptionRange;
                    if (range.Row > row)
                        break;

                    if (row <= range.Row2)
                    {
                        if (column < range.Column)
                            break;

                        if (column <= range.Column2)
                        {
                            // The caption's first row, a non-compact field, or a node without
                            // children means this node owns the cell; the node's blank row counts
                            // as no node at all.
                            if (row == range.Row || !node.Field.IsCompactLayout || node.Count == 0)
                            {
                                return row == node.BlankRow ? null : node;
                            }

                            (var childNodes, var childCount) = node.GetChildNodes();
                            if (childCount > 0 && !childNodes[0].BelongToCollapsedNode)
                                return GetRowHeaderLayoutNode(childNodes, childCount, row, column, ignoreSubTotal);

                            if (node.Field.IsSummationValuesPivotFieldAfter())
                            {
                                return FindChildSummationNode(node, row, column) ?? node;
                            }
                        }
                        else if (!node.Field.IsCompactLayout)
                        {
                            (var childNodes, var childCount) = node.GetChildNodes();
                            if (childCount > 0 && !childNodes[0].BelongToCollapsedNode)
                                return GetRowHeaderLayoutNode(childNodes, childCount, row, column, ignoreSubTotal);

                            if (node.Field.IsSummationValuesPivotFieldAfter())
                            {
                                // A collapsed item passes -1 so its summation node is matched by
                                // row alone.
                                return FindChildSummationNode(node, row,
                                    node.Field.GetFieldItem(node.ItemIndex).HideDetail ? -1 : column) ?? node;
                            }
                        }
                        else if (range.Row == row)
                        {
                            (var childNodes, var childCount) = node.GetChildNodes();
                            if (childCount > 0 && childNodes[0].BelongToCollapsedNode)
                                return node;
                        }
                    }
                    else
                    {
                        var subtotalRange = node.SubtotalRange;
                        if (!subtotalRange.IsEmpty() && subtotalRange.Contains(row, column))
                            return ignoreSubTotal ? null : node;
                        if (row == node.BlankRow || (!GrandTotalRowRange.IsEmpty() && row >= GrandTotalRowRange.Row))
                            return null;

                        var field = node.Field;
                        var isCompact = field.IsCompactLayout;
                        // True when this is the last sibling or the next sibling starts below the
                        // row, meaning the row falls within this node's block.
                        var notSameLevel = i + 1 == count || rowLayoutNodes[i + 1].CaptionRange.Row > row;
                        if (!isCompact && notSameLevel)
                        {
                            if (!node.CaptionRange.IsEmpty() && !node.IsLeaf())
                            {
                                bool isFirstSummationLayoutNode;
                                var first = node.Count == 0 ? null : node[0];
                                if (first == null || first.BelongToCollapsedNode)
                                {
                                    // When this node has no expanded children, the cell belongs to
                                    // it if it is in the columns before the values field, or
                                    // within its caption columns when the values field does not
                                    // come after it. Otherwise it belongs to it if it is left of
                                    // the first child's caption.
                                    isFirstSummationLayoutNode = field.IsSummationValuesPivotFieldAfter()
                                        ? (field.PivotTable.SummationValuesPivotField.Position - field.Position > column - range.Column)
                                        : column <= range.Column2;
                                }
                                else
                                {
                                    isFirstSummationLayoutNode = column < first.CaptionRange.Column;
                                }

                                if (isFirstSummationLayoutNode)
                                {
                                    if (row == node.BlankRow)
                                        return null;
                                    if (ignoreSubTotal && !subtotalRange.IsEmpty() && row >= subtotalRange.Row)
                                        return null;
                                    return node;
                                }
                            }
                        }

                        // Outline-form nodes pass cells in their block to their children, and in
                        // the non-compact case only cells right of the caption's first column.
                        if (field.IsOutlineForm && notSameLevel && (isCompact || column > range.Column))
                        {
                            (var childNodes, var childCount) = node.GetChildNodes();
                            if (childCount > 0)
                                return GetRowHeaderLayoutNode(childNodes, childCount, row, column, ignoreSubTotal);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Descends level by level, without recursion, to the deepest node whose range covers the
        /// column. A subtotal column returns its owner, and the children of a collapsed node are
        /// replaced by its summation nodes. Returns null when no node matches.
        /// </summary>
        internal PivotLayoutNode GetColumnLayoutNode(int column)
        {
            var columnNodeArray = ColumnLayoutNodes;
            var count = columnNodeArray._size;
            var columnLayoutNodes = columnNodeArray._innerArray;
            while (true)
            {
                var hasChildLevel = false;
                for (int i = 0; i < count; i++)
                {
                    var node = columnLayoutNodes[i];
                    var range = node.Range;
                    var side = range.Column;
                    if (column >= side && column <= range.Column2)
                    {
                        (var childNodes, var childCount) = node.GetChildNodes();
                        if (childCount == 0)
                            return node;

                        if (!childNodes[0].BelongToCollapsedNode)
                        {
                            columnLayoutNodes = childNodes;
                            count = childCount;
                            hasChildLevel = true;
                            break;
                        }

                        if (node.SummationNodeCount > 0)
                        {
                            (var summationNodes, var summationCount) = node.GetSummationNodes();
                            // Summation nodes are scanned from the last one, so the first whose
                            // range starts at or left of the column wins.
                            for (int j = summationCount - 1; j >= 0; j--)
                            {
                                var summationNode = node.GetSummationNode(j);
                                if (summationNode.Range.Column <= column)
                                    return summationNode;
                            }
                        }
                    }
                    else
                    {
                        var subtotalRange = node.SubtotalRange;
                        if (!subtotalRange.IsEmpty() && subtotalRange.Column <= column && subtotalRange.Column2 >= column)
                            return node;
                    }
                }
                if (!hasChildLevel)
                    break;
            }
            return null;
        }

        /// <summary>
        /// Scans the top-level row nodes until one starts below the row, and returns the data-field
        /// node or summation node that covers the row.
        /// </summary>
        internal PivotLayoutNode GetRowSummationValueNode(int row)
        {
            var rowNodeArray = this.RowLayoutNodes;
            var rowOfTreeNodes = rowNodeArray._innerArray;
            for (int i = rowNodeArray._size, j = 0; j < i; j++)
            {
                var currentNode = rowOfTreeNodes[j];
                var currentRange = currentNode.Range;
                if (currentRange.Row > row)
                    return null;

                if (FindRowSummationLayoutNode(currentNode, row, out var rowLayoutNode))
                {
                    return rowLayoutNode;
                }
            }

            return null;
        }

        /// <summary>
        /// A compact node's own range covers only its caption rows, so for an expanded compact node
        /// the extent is stretched down to the last row of its last descendant, computed
        /// recursively.
        /// </summary>
        internal Reference GetEntireRangeLayoutNode(PivotLayoutNode layoutNode)
        {
            if (layoutNode.Field.IsCompactLayout)
            {
                if (layoutNode.Count == 0 || layoutNode.IsCollapsed())
                    return layoutNode.Range;
                var lastChildNodeRange = GetEntireRangeLayoutNode(layoutNode[layoutNode.Count - 1]);
                return new Reference(layoutNode.Range.Row, layoutNode.Range.Column, lastChildNodeRange.Row2, layoutNode.Range.Column2);
            }
            return layoutNode.Range;
        }

        /// <summary>
        /// Within the node's full extent, a node with a data field is itself the answer. Otherwise
        /// the summation nodes are checked, or the children are searched recursively.
        /// resultLayoutNode is always assigned, even when the method returns false.
        /// </summary>
        internal bool FindRowSummationLayoutNode(PivotLayoutNode layoutNode, int row, out PivotLayoutNode resultLayoutNode)
        {
            resultLayoutNode = layoutNode;
            var currentRange = GetEntireRangeLayoutNode(layoutNode);
            if (row >= currentRange.Row && row <= currentRange.Row2)
            {
                if (layoutNode.DataField != null)
                    return true;

                if (layoutNode.SummationNodeCount > 0)
                {
                    var rowOfSummationNodes = layoutNode.SummationNodeCount;
                    for (int i = 0; i < rowOfSummationNodes; i++)
                    {
                        var currNode = layoutNode.GetSummationNode(i);
                        currentRange = currNode.Range;
                        if (row >= currentRange.Row && row <= currentRange.Row2)
                        {
                            resultLayoutNode = currNode;
                            return true;
                        }
                    }
                }
                else
                {
                    (var childNodes, var childCount) = layoutNode.GetChildNodes();
                    for (int i = 0; i < childCount; i++)
                    {
                        if (FindRowSummationLayoutNode(childNodes[i], row, out resultLayoutNode))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A column of -1 means only the row is matched. A node's blank row matches in either mode.
        /// </summary>
        private static PivotLayoutNode FindChildSummationNode(PivotLayoutNode layoutNode, int row, int column = -1)
        {
            var count = layoutNode.SummationNodeCount;
            for (int i = 0; i < count; i++)
            {
                var node = layoutNode.GetSummationNode(i);
                var node_range = node.Range;
                if ((column == -1 && node_range.Row <= row && row <= node_range.Row2)
                    || (row == node.BlankRow || (column != -1 && node_range.Contains(row, column))))
                    return node;
            }

            return null;
        }

        /// <summary>
        /// Descends level by level to the node owning the row. An outline-form or collapsed node
        /// owns its caption row. Rows in a compact node's span go to its children. Rows below a
        /// caption may belong to a subtotal, or, in outline form, to the children when no later
        /// sibling has started yet.
        /// </summary>
        internal PivotLayoutNode GetRowLayoutNode(int row)
        {
            var nodeArray = RowLayoutNodes;
            var count = nodeArray._size;
            var rowNodes = nodeArray._innerArray;

            while (true)
            {
                var hasChildLevel = false;
                for (int i = 0; i < count; i++)
                {
                    var node = rowNodes[i];
                    var captionRange = node.CaptionRange;
                    var side = captionRange.Row;
                    if (row >= side && row <= captionRange.Row2)
                    {
                        var field = node.Field;
                        if (row == side)
                        {
                            var isHideDetail = field.GetFieldItem(node.ItemIndex).HideDetail;
                            // The bitwise OR evaluates both flags; either one makes the caption
                            // row belong to this node.
                            if (field.IsOutlineForm | isHideDetail)
                            {
                                if (isHideDetail && field.IsSummationValuesPivotFieldAfter())
                                {
                                    return FindChildSummationNode(node, row, -1) ?? node;
                                }
                                return node;
                            }
                        }
                        (var childNodes, var childCount) = node.GetChildNodes();
                        if (childCount == 0) return node;
                        if (!childNodes[0].BelongToCollapsedNode)
                        {
                            rowNodes = childNodes;
                            count = childCount;
                            hasChildLevel = true;
                            break;
                        }

                        if (node.Field.IsSummationValuesPivotFieldAfter())
                        {
                            return FindChildSummationNode(node, row, -1) ?? node;
                        }
                    }
                    else
                    {
                        var subtotalRange = node.SubtotalRange;
                        if (!subtotalRange.IsEmpty() && subtotalRange.Row <= row &&
                            subtotalRange.Row2 >= row)
                            return node;

                        if (row > side && node.Field.IsOutlineForm)
                        {
                            var colIndex = i + 1;
                            if (colIndex != count)
                            {
                                captionRange = rowNodes[colIndex].CaptionRange;
                                if (captionRange.Row <= row) continue;
                            }
                            (var childNodes, var childCount) = node.GetChildNodes();
                            if (childCount != 0)
                            {
                                rowNodes = childNodes;
                                count = childCount;
                                hasChildLevel = true;
                                break;
                            }
                        }
                    }
                }
                if (!hasChildLevel)
                    break;
            }
            return null;
        }

        /// <summary>
        /// The data area begins below the column header, or at Range's top when there is none, and
        /// at the column fields' first column, or Range's when that column is negative. It ends
        /// above the grand total row or column when they are shown. The right edge never falls left
        /// of the first data column: for example, a first column of 5 and a grand total column of 5
        /// give 5, not 4.
        /// </summary>
        internal void SyncRanges()
        {
            var dataRow = ColumnHeaderRowRange.IsEmpty() ? Range.Row : ColumnHeaderRowRange.Row2 + 1;
            var dataColumn = ColumnFieldsRange.Column < 0 ? Range.Column : ColumnFieldsRange.Column;
            DataRange = new Reference(dataRow, dataColumn,
                ShowGrandTotalForColumns ? GrandTotalRow - 1 : Range.Row2,
                ShowGrandTotalForRows ? Math.Max(dataColumn, GrandTotalColumn - 1) : Range.Column2);
        }

        /// <summary>
        /// Scans the top-level row nodes in order and stops as soon as a node starts at or below
        /// the row, since later nodes begin further down.
        /// </summary>
        internal bool BelongToSubtotal(int row)
        {
            var rowNodeArray = RowLayoutNodes;
            var rowNodeArray_ = rowNodeArray._innerArray;
            for (int i = rowNodeArray._size, j = 0; j < i; j++)
            {
                var currentNode = rowNodeArray_[j];
                if (BelongToSubtotal(currentNode, row)) return true;

                if (currentNode.Range.Row >= row)
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Checks the node's subtotal range first. Rows outside the node's full extent, or on its
        /// first row, cannot be a subtotal. Leaves and nodes with leaf children are not searched
        /// further.
        /// </summary>
        internal bool BelongToSubtotal(PivotLayoutNode layoutNode, int row)
        {
            var range = layoutNode.SubtotalRange;
            if (!range.IsEmpty() && range.Row <= row && range.Row2 >= row)
            {
                return true;
            }

            var layoutNodeRange = GetEntireRangeLayoutNode(layoutNode);
            if (layoutNodeRange.Row >= row || layoutNodeRange.Row2 < row) return false;

            if (!layoutNode.IsLeaf() && !layoutNode.ContainsLeaf())
            {
                for (int i = 0, count = layoutNode.Count; i < count; i++)
                {
                    var currentNode = layoutNode[i];
                    if (BelongToSubtotal(currentNode, row)) return true;

                    if (currentNode.Range.Row >= row)
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first top-level tree containing a node, or summation node, whose blank row
        /// is the given row.
        /// </summary>
        internal bool IsBlankRow(int row, out PivotLayoutNode blankLayoutNode)
        {
            blankLayoutNode = null;
            var rowNodeArray = RowLayoutNodes;
            var rowNodePointer = rowNodeArray._innerArray;
            for (int i = rowNodeArray._size, j = 0; j < i; j++)
            {
                var currentNode = rowNodePointer[j];
                if (IsBlankRow(currentNode, row, out blankLayoutNode))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Children of a collapsed node are not searched; only this node's summation nodes are
        /// checked, and the search of this node stops at its first collapsed child.
        /// </summary>
        internal bool IsBlankRow(PivotLayoutNode layoutNode, int row, out PivotLayoutNode blankLayoutNode)
        {
            blankLayoutNode = null;
            if (layoutNode.BlankRow == row)
            {
                blankLayoutNode = layoutNode;
                return true;
            }
            if (!layoutNode.IsLeaf())
            {
                for (int i = 0, count = layoutNode.Count; i < count; i++)
                {
                    var currentNode = layoutNode[i];
                    if (currentNode.BelongToCollapsedNode)
                    {
                        for (int j = 0, summationCount = layoutNode.SummationNodeCount; j < summationCount; j++)
                        {
                            var summationNode = layoutNode.GetSummationNode(j);
                            if (summationNode.BlankRow == row)
                            {
                                blankLayoutNode = summationNode;
                                return true;
                            }
                        }
                        return false;
                    }

                    if (IsBlankRow(currentNode, row, out blankLayoutNode)) return true;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// All grand totals are computed together on first use, one per data field, and reused
        /// until Refresh clears the cache. An index at or beyond the data field count gives
        /// PivotValue.Empty.
        /// </summary>
        public PivotValue GetTotal(PivotTableGenerator generator, int dataFieldIndex)
        {
            var totalValues = _totalValues;
            if (totalValues == null)
            {
                var pivotTable = PivotTable;
                var cache = pivotTable.PivotCache;
                var dataFieldCount = pivotTable.DataFieldCount;
                _totalValues = totalValues = new PivotValue[dataFieldCount];
                for (int i = 0; i < dataFieldCount; i++)
                {
                    var dataField = pivotTable.GetDataField(i);
                    var pivotValue = generator.CalculateGrandTotalValue(this, dataField, dataField.Function);
                    totalValues[i] = pivotValue;
                }
            }
            return dataFieldIndex >= totalValues.Length ? PivotValue.Empty : totalValues[dataFieldIndex];
        }

        /// <summary>
        /// A single reference is tested at its top-left cell, row header first. With several
        /// references, the first one whose top-left cell hits a row or column header decides, and
        /// isRowHeader reports which kind matched.
        /// </summary>
        internal PivotLayoutNode FindIntersectHeaderNode(out bool isRowHeader, params Reference[] references)
        {
            isRowHeader = false;
            if (references.Length == 1)
            {
                var reference = references[0];
                var row = reference.Row;
                var row2 = reference.Row2;
                var column = reference.Column;
                var column2 = reference.Column2;
                var layoutNode = GetRowHeaderNode(row, column);
                if (layoutNode != null)
                {
                    isRowHeader = true;
                    return layoutNode;
                }
                return GetColumnHeaderNode(row, column);
            }

            for (int i = 0; i < references.Length; i++)
            {
                var reference = references[i];
                var layoutNode = GetRowHeaderNode(reference.Row, reference.Column);
                isRowHeader = layoutNode != null;
                if (isRowHeader)
                    return layoutNode;

                layoutNode = GetColumnHeaderNode(reference.Row, reference.Column);
                if (layoutNode != null)
                {
                    return layoutNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the distinct cache item indexes of the header field's nodes crossing each
        /// reference. The list stays sorted because each new index is inserted at the position that
        /// BinarySearch's complement gives.
        /// </summary>
        internal DynamicArray<int> FindIntersectHeaderFieldItems(bool isRowHeader, PivotLayoutNode headerNode, params Reference[] references)
        {
            var result = new DynamicArray<int>(0);

            foreach (var reference in references)
            {
                var nodeArray = isRowHeader
                    ? FindIntersectHeadersNodeSibling(headerNode.Field, reference.Row, reference.Row2, true)
                    : FindIntersectHeadersNodeSibling(headerNode.Field, reference.Column, reference.Column2, false);

                for (int i = nodeArray.Length, j = 0; j < i; j++)
                {
                    var cacheItemIndex = nodeArray[j].CacheItemIndex;
                    var idx = result.BinarySearch(cacheItemIndex);
                    if (idx < 0) result.Insert(~idx, cacheItemIndex);
                }
            }

            return result;
        }

        /// <summary>
        /// Searches the row tree over a row span or the column tree over a column span. With an
        /// empty tree, the tree's own inner array is returned unchanged.
        /// </summary>
        internal PivotLayoutNode[] FindIntersectHeadersNodeSibling(PivotField field, int row, int row2, bool isRowHeader)
        {
            int nodeCount;
            PivotLayoutNode[] nodes;
            if (isRowHeader)
            {
                nodes = _rowLayoutNodes._innerArray;
                nodeCount = _rowLayoutNodes.Length;
            }
            else
            {
                nodes = _columnLayoutNodes._innerArray;
                nodeCount = _columnLayoutNodes.Length;
            }
            if (nodeCount > 0)
            {
                nodes = FindHeaderNodeSibling(nodes, nodeCount, row, row2, field, isRowHeader);
                nodeCount = nodes.Length;
            }
            return nodes;
        }

        /// <summary>
        /// Once the target field's level is reached, nodes overlapping start to end are collected.
        /// Above that level, the search descends only into nodes whose block reaches start, meaning
        /// the last sibling or one followed by a sibling starting after start, and merges what
        /// their children yield.
        /// </summary>
        private PivotLayoutNode[] FindHeaderNodeSibling(PivotLayoutNode[] nodes, int nodeCount, int start, int end,
            PivotField targetField, bool isRowNode)
        {
            if (ReferenceEquals(nodes[0].Field, targetField))
            {
                var result = new DynamicArray<PivotLayoutNode>(0);
                for (int i = 0; i < nodeCount; i++)
                {
                    var node = nodes[i];
                    var range = node.CaptionRange;
                    if (isRowNode)
                    {
                        if (range.Row > end)
                            break;

                        // A row node that ends before start is still kept when it is not a leaf,
                        // its field is not compact, and no later sibling starts at or above start,
                        // since its block can reach down to start.
                        if (range.Row2 < start)
                        {
                            if (node.IsLeaf() || targetField.IsCompactLayout
                                || i + 1 != nodeCount && nodes[i + 1].CaptionRange.Row <= start)
                                continue;
                        }

                        result.Add(node);
                    }
                    else
                    {
                        if (range.Column > end)
                            break;
                        if (range.Column2 >= start)
                        {
                            result.Add(node);
                        }
                    }
                }

                return result.ToArray();
            }
            else
            {
                var result = new DynamicArray<PivotLayoutNode>(0);
                for (int i = 0; i < nodeCount; i++)
                {
                    var node = nodes[i];
                    var range = node.CaptionRange;
                    bool notSameLevel;
                    if (isRowNode)
                    {
                        if (range.Row > end) break;
                        notSameLevel = i + 1 == nodeCount || nodes[i + 1].CaptionRange.Row > start;
                    }
                    else
                    {
                        if (range.Column > end) break;
                        notSameLevel = i + 1 == nodeCount || nodes[i + 1].CaptionRange.Column > start;
                    }
                    if (notSameLevel)
                    {
                        (var childNodes, var childCount) = node.GetChildNodes();

                        if (childCount > 0)
                        {
                            var indexes = FindHeaderNodeSibling(childNodes, childCount, start, end, targetField, isRowNode);
                            if (indexes.Length != 0)
                                result.AddRange(indexes);
                        }
                    }
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// A node crosses the row if its own range does, or, for rows below its start, if the last
        /// descendant reached by following last children crosses it. The walk stops early at a
        /// collapsed node, or answers from the last summation node when there is one.
        /// </summary>
        private static bool IsIntersected(PivotLayoutNode rowNode, int row)
        {
            if (rowNode.Range.IsRowIntersected(row))
                return true;

            if (rowNode.Range.Row < row)
            {
                while (!rowNode.IsLeaf())
                {
                    if (rowNode.SummationNodeCount > 0)
                    {
                        return rowNode.GetSummationNode(rowNode.SummationNodeCount - 1).Range.Row2 >= row;
                    }
                    else if (rowNode.IsCollapsed())
                    {
                        break;
                    }
                    (var childNodes, var childCount) = rowNode.GetChildNodes();
                    rowNode = childNodes[childCount - 1];
                }

                return rowNode.Range.Row2 >= row;
            }

            return false;
        }

        /// <summary>
        /// Depth-first search for a node of the given field, whose extent crosses childLayoutIndex
        /// and which contains the given child item; returns that node's item index, or -1. Nodes
        /// whose item hides detail are skipped together with their subtree. Row fields, and any
        /// negative index, use the row test; column fields use the column test.
        /// </summary>
        internal int FindNode(PivotLayoutNode[] nodes, int length, PivotField field,
            PivotField childField, int childItemIndex, int childLayoutIndex)
        {
            for (int i = 0; i < length; i++)
            {
                var node = nodes[i];
                var nodeField = node.Field;
                if (nodeField.GetFieldItem(node.ItemIndex).HideDetail)
                    continue;

                if (ReferenceEquals(nodeField, field))
                {
                    if ((childLayoutIndex < 0 || nodeField.Orientation == PivotFieldOrientation.Row
                            ? IsIntersected(node, childLayoutIndex)
                            : node.Range.IsColumnIntersected(childLayoutIndex, childLayoutIndex))
                        && node.ContainNode(childField, childItemIndex))
                    {
                        return node.ItemIndex;
                    }
                }
                else
                {
                    (var childNodes, var childCount) = node.GetChildNodes();
                    if (childCount > 0)
                    {
                        var result = FindNode(childNodes, childCount, field, childField, childItemIndex, childLayoutIndex);
                        if (result >= 0)
                            return result;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the position of the data field shown at a cell, Int32.MinValue when the cell
        /// shows none, and -2 for cells in a row node's block that are not one of its value rows.
        /// The checks run from the most specific areas to the general data area, so their order
        /// decides which rule applies to overlapping ranges.
        /// </summary>
        internal int FindPivotDataField(int row, int column)
        {
            var pivotTable = this.PivotTable;
            var dataFieldCount = pivotTable.DataFieldCount;
            var columnFieldCount = pivotTable.ColumnFieldCount;
            var dataRange = DataRange;
            if (dataFieldCount > 0)
            {
                var range = Range;
                if (ShowDataFieldAtCorner
                    && column == range.Column && row == range.Row)
                {
                    return 0;
                }
                var subtotalRange = this.LeafRowFieldSubtotalRange;
                if (!subtotalRange.IsEmpty()
                    && subtotalRange.IsRowIntersected(row, row)
                    && column > subtotalRange.Column2)
                {
                    // Subtotal rows repeat the data fields in turn: for example, a subtotal
                    // starting at row 10 with 3 data fields maps row 14 to field 1.
                    return (row - subtotalRange.Row) % dataFieldCount;
                }

                Reference grandTotalRange = this.GrandTotalRowRange;
                Reference grandTotalColumnRange = this.GrandTotalColumnRange;
                if (!grandTotalRange.IsEmpty() && grandTotalRange.Contains(row, column))
                {
                    //GrandTotal range
                    if (IsSummationValuesPivotFieldInRow)
                        return row - grandTotalRange.Row;

                    if (!grandTotalColumnRange.IsEmpty() && grandTotalColumnRange.Contains(row, column))
                        return (column - grandTotalColumnRange.Column) % dataFieldCount;

                    if (column >= dataRange.Column)
                        return GetColumnDataField(column, dataFieldCount);

                    return 0;
                }
                if (IsSummationValuesPivotFieldInRow)
                {
                    var flag = !grandTotalColumnRange.IsEmpty() && grandTotalColumnRange.Contains(row, column)
                               || !dataRange.IsEmpty() && dataRange.Contains(row, column);
                    if (flag)
                    {
                        if (flag && row <= ColumnHeaderRowRange.Row2)
                        {
                            if (pivotTable.ColumnFieldCount == 0)
                                return Int32.MinValue;

                            return 0;
                        }

                        var rowLayoutNode = GetRowLayoutNode(row);
                        if (rowLayoutNode != null)
                        {
                            if (rowLayoutNode.DataField != null)
                                return rowLayoutNode.DataField.Position;

                            var nodeRange = rowLayoutNode.Range;
                            if (rowLayoutNode.Field.IsSummationValuesField)
                            {
                                return row - nodeRange.Row;
                            }
                            var rowLayoutNodeSubtotalRange = rowLayoutNode.SubtotalRange;
                            if (rowLayoutNodeSubtotalRange.IsRowIntersected(row, row))
                            {
                                return (row - rowLayoutNodeSubtotalRange.Row) % dataFieldCount;
                            }

                            // Value rows sit at the bottom of the node's range: with Row2 = 20 and
                            // 3 data fields they are rows 18 to 20, giving positions 0 to 2, and
                            // earlier rows give -2.
                            if (row > nodeRange.Row)
                            {
                                var beginRow = nodeRange.Row2 - dataFieldCount + 1;
                                return beginRow <= row ? row - beginRow : -2;
                            }
                        }

                        return -2;
                    }
                }

                //W/ Column AxisPosition
                if (IsSummationValuesPivotFieldInColumn)
                {
                    // In the column header, only the row that holds the values captions maps to a
                    // field, by the column offset modulo the data field count.
                    if (column >= ColumnFieldsRange.Column
                        && row >= ColumnHeaderRowRange.Row
                        && row <= ColumnHeaderRowRange.Row2)
                    {
                        var valueRangeBeginRow = ColumnLayoutNodes.Length > 0 ? ColumnLayoutNodes._innerArray[0].Range.Row
                            : ColumnHeaderRowRange.Row;//When O'C'V does not have any column node, beginRow = Column Header Range.
                        if (row != valueRangeBeginRow)
                            return int.MinValue;

                        return (column - ColumnFieldsRange.Column) % dataFieldCount;
                    }
                }

                var subtotalColumnRange = this.GrandTotalColumnRange;
                if (!subtotalColumnRange.IsEmpty() && subtotalColumnRange.Contains(row, column))
                {
                    return (column - subtotalColumnRange.Column) % dataFieldCount;
                }

                // With one data field and no column fields, the value caption sits in the last
                // column of the header row.
                if (dataFieldCount == 1 && columnFieldCount == 0)
                {
                    if (row == ColumnHeaderRowRange.Row)
                    {
                        if (column == Range.Column2)
                            return 0;
                    }
                }

                if (!dataRange.IsEmpty() && dataRange.Contains(row, column))
                {
                    return GetColumnDataField(column, dataFieldCount);
                }
            }

            return Int32.MinValue;
        }

        /// <summary>
        /// A column inside the covering node's subtotal maps by its offset modulo the data field
        /// count. Otherwise a node tied to a data field gives that field's position. Everything
        /// else falls back to 0.
        /// </summary>
        private int GetColumnDataField(int column, int dataFieldCount)
        {
            var layoutNode = GetColumnLayoutNode(column);
            if (layoutNode != null)
            {
                var subtotalRange = layoutNode.SubtotalRange;
                if (!subtotalRange.IsEmpty() && subtotalRange.Column <= column && subtotalRange.Column2 >= column)
                    return (column - subtotalRange.Column) % dataFieldCount;

                if (layoutNode.DataField != null)
                    return layoutNode.DataField.Position;
            }

            return 0;
        }

        /// <summary>
        /// Walks both trees recursively and clears each node's cached data, leaving the structure
        /// intact.
        /// </summary>
        internal void ClearCacheData()
        {
            ClearCacheData(_rowLayoutNodes._innerArray, _rowLayoutNodes._size);
            ClearCacheData(_columnLayoutNodes._innerArray, _columnLayoutNodes._size);
        }

        private void ClearCacheData(PivotLayoutNode[] nodes, int count)
        {
            for (int i = 0; i < count; i++)
            {
                var node = nodes[i];
                node.ClearCacheData();

                if (node.Count > 0)
                {
                    (var childNodes, var childCount) = node.GetChildNodes();
                    ClearCacheData(childNodes, childCount);
                }
            }
        }

        internal int GetRowLayoutNode(int row, out PivotLayoutNode[] rowNodes)
        {
            var layoutNode = GetRowLayoutNode(row);
            return GetLayoutNode(layoutNode, out rowNodes);
        }

        internal int GetColumnLayoutNode(int column, out PivotLayoutNode[] columnNodes)
        {
            var layoutNode = GetColumnLayoutNode(column);
            return GetLayoutNode(layoutNode, out columnNodes);
        }

        /// <summary>
        /// Builds the path from the root down to the target, skipping summation value nodes, by
        /// inserting each ancestor at the front. The inner array is returned as is, so callers must
        /// rely on the returned count rather than the array's length.
        /// </summary>
        private int GetLayoutNode(PivotLayoutNode targetNode, out PivotLayoutNode[] resultArray)
        {
            DynamicArray<PivotLayoutNode> layoutPath = default(DynamicArray<PivotLayoutNode>);
            if (targetNode != null)
            {
                layoutPath = new DynamicArray<PivotLayoutNode>(0);
                if (targetNode.Field != null && !targetNode.Field.IsSummationValuesField)
                {
                    layoutPath.Add(targetNode);
                }
                var parent = targetNode.Parent;
                while (parent != null)
                {
                    if (parent.Field != null && !parent.Field.IsSummationValuesField)
                    {
                        layoutPath.Insert(0, parent);
                    }
                    parent = parent.Parent;
                }
            }
            resultArray = layoutPath._innerArray;
            return layoutPath.Length;
        }

        /// <summary>
        /// Each page field uses three columns: label, filter cell, then a gap that maps to -1.
        /// Without the over-then-down option, fields run down a block of rows and then move to the
        /// next block: with a wrap of 2, the cell one row down in the second block is field 1 + 1 ×
        /// 2 = 3. With the option, the row offset times the wrap plus the block number gives the
        /// index. A wrap of 0 means no wrap, and indexes past the page field count give -1.
        /// </summary>
        internal int GetPageFieldIndex(int row, int column, out bool isFilterCell)
        {
            isFilterCell = false;
            var range = FilterRange;
            if (range.Contains(row, column))
            {
                var columnOffset = column - range.Column;
                if (columnOffset % 3 == 2)
                    return -1;

                isFilterCell = columnOffset % 3 == 1;
                var pivotTable = this.PivotTable;
                var pageFieldWrapCount = pivotTable.PageFieldWrapCount;
                if (pageFieldWrapCount == 0)
                    pageFieldWrapCount = pivotTable.FieldCount;
                var pageFieldCount = pivotTable.PageFieldCount;
                if ((pivotTable.Options & PivotTableOptions.PageOverThenDown) == 0)
                {
                    int wrapCount = Math.Min(pageFieldCount, pageFieldWrapCount);
                    var index = row - range.Row + columnOffset / 3 * wrapCount;
                    return index >= pageFieldCount ? -1 : index;
                }

                var wrapCount_ = Math.Min(pageFieldCount, pageFieldWrapCount);
                var fieldRow = (row - range.Row) * wrapCount_ + columnOffset / 3;
                return fieldRow >= pageFieldCount ? -1 : fieldRow;
            }
            return -1;
        }

        internal PivotPageField FindPivotPageField(int row, int column, out bool isFilterCell)
        {
            var pageFieldIndex = GetPageFieldIndex(row, column, out isFilterCell);
            return pageFieldIndex >= 0 ? PivotTable.GetPageField(pageFieldIndex) : null;
        }

        /// <summary>
        /// Returns one range per block of page fields, each two columns wide, with the next block
        /// three columns further right. Without the over-then-down option, 5 page fields with a
        /// wrap of 2 give ceil(5/2) = 3 blocks of heights 2, 2 and 1.
        /// </summary>
        internal Reference[] GetFilterRanges()
        {
            var pivotTable = _pivotTable as SpreadsheetPivotTable;
            var pageFieldCount = pivotTable.PageFieldCount;
            switch (pageFieldCount)
            {
                case 0:
                    return null;
                case 1:
                    return new[] { FilterRange };
                default:
                    var filterRange = FilterRange;
                    var totalCount = pivotTable.PageFieldCount;
                    var pageFieldWrapCount = pivotTable.PageFieldWrapCount;
                    if (pageFieldWrapCount == 0)
                        pageFieldWrapCount = pivotTable.FieldCount;
                    var row = filterRange.Row;
                    var column = filterRange.Column;

                    DynamicArray<Reference> results;
                    if ((pivotTable.Options & PivotTableOptions.PageOverThenDown) == 0)
                    {
                        var rowSpan = (int)Math.Ceiling(totalCount * 1.0f / pageFieldWrapCount);
                        results = new DynamicArray<Reference>(rowSpan);
                        for (int i = 0; i < rowSpan; i++)
                        {
                            int row2;
                            if ((i + 1) * pageFieldWrapCount > totalCount)
                            {
                                row2 = row + (totalCount - i * pageFieldWrapCount) - 1;
                            }
                            else
                            {
                                row2 = row + pageFieldWrapCount - 1;
                            }

                            results.Add(new Reference(row, column, row2, column + 1));
                            column += 3;
                        }
                    }
                    else
                    {
                        // With the over-then-down option, blocks start one row tall and each
                        // further field i adds a row to block i % wrap: 5 fields with a wrap of 2
                        // give heights 3 and 2.
                        var columnSpan = Math.Min(pageFieldWrapCount, totalCount);
                        results = new DynamicArray<Reference>(columnSpan);
                        for (int i = 0; i < columnSpan; i++)
                        {
                            results.Add(new Reference(row, column, row, column + 1));
                            column += 3;
                        }
                        for (int i = pageFieldWrapCount; i < totalCount; i++)
                        {
                            var j = i % pageFieldWrapCount;
                            results._innerArray[j].Row2++;
                        }
                    }
                    return results.ToArray();
            }
        }

        /// <summary>
        /// Every non-empty range moves by both offsets; Range moves unconditionally. A field range
        /// that is empty but still has a column of zero or more keeps its int.MinValue rows and
        /// shifts only its columns. Cached grand totals move only if already computed, and each
        /// top-level node of both trees is asked to translate itself.
        /// </summary>
        internal void Translate(int offsetRow, int offsetColumn)
        {
            Range = Range.Translate(offsetRow, offsetColumn);
            if (!FilterRange.IsEmpty())
                FilterRange = FilterRange.Translate(offsetRow, offsetColumn);
            if (!ColumnFieldsRange.IsEmpty())
                ColumnFieldsRange = ColumnFieldsRange.Translate(offsetRow, offsetColumn);
            else if (ColumnFieldsRange.Column >= 0)
                ColumnFieldsRange = new Reference(int.MinValue, ColumnFieldsRange.Column + offsetColumn, int.MinValue, ColumnFieldsRange.Column2 + offsetColumn);

            if (!GrandTotalColumnRange.IsEmpty())
                GrandTotalColumnRange = GrandTotalColumnRange.Translate(offsetRow, offsetColumn);
            if (!GrandTotalRowRange.IsEmpty())
                GrandTotalRowRange = GrandTotalRowRange.Translate(offsetRow, offsetColumn);
            if (!ColumnHeaderRowRange.IsEmpty())
                ColumnHeaderRowRange = ColumnHeaderRowRange.Translate(offsetRow, offsetColumn);
            if (!RowFieldsRange.IsEmpty())
                RowFieldsRange = RowFieldsRange.Translate(offsetRow, offsetColumn);
            else if (RowFieldsRange.Column >= 0)
                RowFieldsRange = new Reference(int.MinValue, RowFieldsRange.Column + offsetColumn, int.MinValue, RowFieldsRange.Column2 + offsetColumn);
            if (!LeafRowFieldSubtotalRange.IsEmpty())
                LeafRowFieldSubtotalRange = LeafRowFieldSubtotalRange.Translate(offsetRow, offsetColumn);
            if (!RowLabelsCell.IsEmpty())
                RowLabelsCell = RowLabelsCell.Translate(offsetRow, offsetColumn);
            if (!ColumnLabelsCell.IsEmpty())
                ColumnLabelsCell = ColumnLabelsCell.Translate(offsetRow, offsetColumn);
            if (!ValuesRowCell.IsEmpty())
                ValuesRowCell = ValuesRowCell.Translate(offsetRow, offsetColumn);
            if (!DataRange.IsEmpty())
                DataRange = DataRange.Translate(offsetRow, offsetColumn);
            if (_grandTotalRow >= 0)
                _grandTotalRow += offsetRow;
            if (_grandTotalColumn >= 0)
                _grandTotalColumn += offsetColumn;

            var array = RowLayoutNodes;
            if (array._size > 0)
            {
                for (int i = 0; i < array._size; i++)
                {
                    array._innerArray[i].Translate(offsetRow, offsetColumn);
                }
            }

            array = ColumnLayoutNodes;
            if (array._size > 0)
            {
                for (int i = 0; i < array._size; i++)
                {
                    array._innerArray[i].Translate(offsetRow, offsetColumn);
                }
            }
        }
    }
}
