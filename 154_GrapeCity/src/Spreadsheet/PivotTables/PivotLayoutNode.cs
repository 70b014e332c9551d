/*
 * Keeps one node of a pivot table's row or column layout tree: a field item, its parent, its
 * children and optional per-data-field summation nodes, the sheet ranges it occupies, and bitmaps
 * of the pivot cache rows it covers. The source-row bitmap is assigned from outside through
 * SetIndexBitmap. The calculated bitmap is built lazily by intersecting the item's own rows with
 * its parent's, and at the root with the page filter bitmap. The descendants bitmap is the merged
 * union of the children's bitmaps. Totals per data field are cached in _totalValues until
 * ClearCacheData, and Translate shifts every range in the subtree after the layout is moved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// The debugger view guards the field for null and shows the caption at the original item
    /// index, not at the cache index.
    /// </summary>
    [DebuggerDisplay("Field: {_pivotField?.Name}, Item: {_pivotField?.GetCaption(_originalFieldItemIndex).ToString()}")]
    internal class PivotLayoutNode
    {
        /// <summary>
        /// May be null for nodes built without a field item; IsLeaf, ContainsLeaf, IsCalculatedItem
        /// and IsGroupFieldItem all test for that case.
        /// </summary>
        private PivotField _pivotField;
        /// <summary>
        /// Index into the field's own items; IsSameItem and ItemIndex use it as the node's
        /// identity.
        /// </summary>
        private int _originalFieldItemIndex;
        /// <summary>
        /// Index into the pivot cache's shared items; taken from the field item unless the
        /// constructor is given one.
        /// </summary>
        private int _cacheFieldItemIndex;
        private DynamicArray<PivotLayoutNode> _children;
        /// <summary>
        /// Stays a default array (null inner array, size 0) until AddSummationNode creates it, so
        /// SummationNodeCount and Translate work on nodes with no summation nodes.
        /// </summary>
        private DynamicArray<PivotLayoutNode> _summationNodes;
        /// <summary>
        /// ItemIndex values of the children in ascending order, built on demand by IsChildAvailable
        /// so lookups can use a binary search.
        /// </summary>
        private int[] _childItemSortedIndexes;

        private PivotLayoutNode _parent;

        /// <summary>
        /// Layout is one block of (subtotal function count + 1) slots per data field, filled with
        /// PivotValue.Unspecified until each slot is computed; null until the first GetTotal.
        /// </summary>
        private PivotValue[] _totalValues;

        /// <summary>
        /// Tri-state caches: null means not yet computed, so the next query computes and stores the
        /// answer.
        /// </summary>
        private bool? _isCalculatedItem;
        private bool? _containsCalculatedItem;

        /// <summary>
        /// When set, LayoutOrientation reports this instead of the field's orientation.
        /// </summary>
        private PivotFieldOrientation? _overrideOrientation;
        /// <summary>
        /// -1 means no blank row; Translate only shifts non-negative values.
        /// </summary>
        private int _blankRow;

        /// <summary>
        /// Invalid means no bitmap has been assigned, and GetIndexBitmap then returns Invalid too.
        /// </summary>
        private DynamicArray<int> _dataSourceRowIndexes; //a bitmap to remember which rows in pivot cache will be added to this node
        /// <summary>
        /// Cached result of GetCalculatedIndexBitmap; Invalid until the full computation (without
        /// skipDescendants) has run once.
        /// </summary>
        private DynamicArray<int> _calculatedRowIndexes;

        //the indexes of all the rows displayed in its descendants
        private DynamicArray<int> _descendantsIndexBitmap;

        internal Reference SubtotalRange { get; set; } = Reference.Empty;

        /// <summary>
        /// Marks both lazy bitmaps Invalid so their getters compute them on first use;
        /// CloneRunningTotal calls this constructor directly and fills only a few fields.
        /// </summary>
        private PivotLayoutNode()
        {
            CaptionRange = Reference.Empty;

            _calculatedRowIndexes = _descendantsIndexBitmap = DynamicArray<int>.Invalid;
        }

        public PivotLayoutNode(PivotLayoutNode parent, PivotField pivotField, int fieldItemIndex, int? cacheFieldItemIndex = null)
            : this()
        {
            _parent = parent;

            _pivotField = pivotField;

            // A summation values node treats its item index as a data field index; other nodes
            // inherit the parent's data field, so a root node of an ordinary field has none.
            if (pivotField is SummationValuesPivotField)
                DataField = pivotField.PivotTable.GetDataField(fieldItemIndex);
            else if (parent != null)
                DataField = parent.DataField;
            this._originalFieldItemIndex = fieldItemIndex;
            this._children = new DynamicArray<PivotLayoutNode>(0);
            // Without an explicit cache index the field item is looked up here, which needs a
            // non-null field.
            this._cacheFieldItemIndex = cacheFieldItemIndex.HasValue ? cacheFieldItemIndex.Value : pivotField.GetFieldItem(fieldItemIndex).CacheItemIndex;

            this._blankRow = -1;
        }

        /// <summary>
        /// Range and CaptionRange are kept as separate values (the Range setter writes both,
        /// SetRange writes one), so each is shifted on its own; empty references are left alone.
        /// The call then recurses through summation nodes and children, so one call on a root moves
        /// the whole subtree.
        /// </summary>
        internal void Translate(int offsetRow, int offsetColumn)
        {
            if (!_range.IsEmpty())
                _range.Offset(offsetRow, offsetColumn);
            if (_blankRow >= 0)
                _blankRow += offsetRow;
            if (!CaptionRange.IsEmpty())
                CaptionRange = CaptionRange.Translate(offsetRow, offsetColumn);
            if (!SubtotalRange.IsEmpty())
                SubtotalRange = SubtotalRange.Translate(offsetRow, offsetColumn);

            if (_summationNodes._size > 0)
            {
                for (int i = 0; i < _summationNodes._size; i++)
                    _summationNodes._innerArray[i].Translate(offsetRow, offsetColumn);
            }

            if (_children._size > 0)
            {
                for (int i = 0; i < _children._size; i++)
                {
                    _children._innerArray[i].Translate(offsetRow, offsetColumn);
                }
            }
        }

        //calculated item in pivot field returns bitmap for itself (item), but hierarchical group field returns bitmap includes all the sub groups.
        internal DynamicArray<int> GetCalculatedIndexBitmap(bool skipDescendants = false)
        {
            if (_calculatedRowIndexes.IsInvalid())
            {
                DynamicArray<int> itemBitmap;
                PivotLayoutNode parent = this.Parent;
                PivotField field = this.Field;

                PivotTable pivotTable = field.PivotTable;
                PivotCacheDefinition pivotCacheDef = pivotTable.PivotCache;
                if (IsCalculatedItem(pivotCacheDef))
                {
                    itemBitmap = (skipDescendants) ? (parent != null ? parent.GetCalculatedIndexBitmap(skipDescendants: true) : default(DynamicArray<int>)) : GetCalculatedIndexBitmapFromDescendants();
                }
                else if (field.CacheField != null && field.CacheField.IsGroupField)
                {
                    itemBitmap = (skipDescendants) ? (parent != null ? parent.GetCalculatedIndexBitmap(skipDescendants: true) : default(DynamicArray<int>)) : GetCalculatedIndexBitmapFromDescendants();
                }
                else
                {
                    var gib = field.GetIndexBitmap(pivotCacheDef, ItemIndex);
                    itemBitmap = gib.Item1;
                    var containsCalculatedItem = gib.Item2;
                    var formatSimulationCalculatedItemIndexBitmap = gib.Item3;
                }

                // Asking the parent with skipDescendants keeps it from running its own descendant
                // union, which would include this node's rows again.
                var parentCalculatedIndexBitmap = (parent != null) ? parent.GetCalculatedIndexBitmap(true) : pivotTable.GetPageFilterIndexBitmap();
                var intersect = ArrayHelper.Intersect(itemBitmap, parentCalculatedIndexBitmap);
                // A result restricted by skipDescendants is returned without being cached, so
                // later full queries still compute the descendant-based bitmap.
                if (skipDescendants)
                {
                    return intersect;
                }
                _calculatedRowIndexes = intersect;
            }

            return _calculatedRowIndexes;
        }

        /// <summary>
        /// Replaces the cached calculated bitmap directly; the next GetCalculatedIndexBitmap
        /// returns it unless it is Invalid.
        /// </summary>
        internal void SetCalculatedIndexBitmap(DynamicArray<int> bitmap)
        {
            _calculatedRowIndexes = bitmap;
        }

        /// <summary>
        /// Compares the field reference and the original item index only; parent, cache index and
        /// position in the tree are ignored.
        /// </summary>
        internal bool IsSameItem(PivotLayoutNode node)
        {
            return this._pivotField == node._pivotField && this._originalFieldItemIndex == node._originalFieldItemIndex;
        }

        internal bool BelongToCollapsedNode { get; set; }

        /// <summary>
        /// Set from outside; GetCalculatedIndexBitmapFromDescendants reads it on children to take
        /// the field's raw item bitmap instead of the child's filtered one.
        /// </summary>
        internal bool AncestorContainsCalculatedItem { get; set; }

        /// <summary>
        /// Only the totals are dropped; the row bitmaps and calculated-item flags stay cached.
        /// </summary>
        internal void ClearCacheData()
        {
            _totalValues = null;
        }

        /// <summary>
        /// Copies the field, item indexes, parent and the same totals array reference, so totals
        /// computed through either node land in one array. Children, summation nodes, ranges,
        /// DataField and the row bitmaps are not copied, and the clone is not added to the parent's
        /// children.
        /// </summary>
        internal PivotLayoutNode CloneRunningTotal()
        {
            var tc = new PivotLayoutNode();
            tc._pivotField = _pivotField;
            tc._originalFieldItemIndex = _originalFieldItemIndex;
            tc._cacheFieldItemIndex = _cacheFieldItemIndex;
            tc._totalValues = _totalValues;

            tc._parent = _parent;

            return tc;
        }

        /// <summary>
        /// Returns a cached subtotal or grand total for one data field, computing it on first
        /// request. totalIndex -1 means the grand total, stored in the last slot of the data
        /// field's block. For example, with 2 subtotal functions and 3 data fields, step is 3 and
        /// the array holds 9 slots; data field 1 with totalIndex 1 uses slot 4, and its grand total
        /// uses slot 5.
        /// </summary>
        public PivotValue GetTotal(PivotTableGenerator generator, PivotLayout pivotLayout, int dataFieldIndex, int totalIndex)
        {
            // At least one slot is reserved even when the field has no subtotal functions, so
            // index math never uses a zero-width block.
            var totalCount = Math.Max(1, PivotTableGenerator.GetSubtotalFunctionCount(pivotLayout, this));

            var step = totalCount + 1; //with one space is for custom subtotal
            var totalValues = _totalValues;
            if (totalValues == null)
            {
                var pivotTable = pivotLayout.PivotTable;
                var dataFieldsCount = pivotTable.DataFieldCount;
                int length = step * dataFieldsCount;
                _totalValues = totalValues = new PivotValue[length];
                // Unspecified marks a slot as not yet computed; a computed value that happens to
                // be Unspecified will be recalculated on each call.
                ArrayHelper.Fill(totalValues, PivotValue.Unspecified, 0, length);
            }

            var isGrandTotal = totalIndex == -1;
            var totalValueIndex = (dataFieldIndex * step) + (isGrandTotal ? totalCount : totalIndex);
            var value = totalValues[totalValueIndex];

            if (value.IsUnspecified())
            {
                var pivotTable = pivotLayout.PivotTable;
                var dataField = pivotTable.GetDataField(dataFieldIndex);
                var pivotField = this.Field;
                if (isGrandTotal)
                {
                    // The grand total is always computed with Sum; when the field also lists Sum
                    // as a subtotal function, the same value is written into the block's first
                    // slot.
                    value = PivotTableGenerator.CalculateGrandTotalValue(ref generator._calculatedFieldCalculationContext, pivotTable.PivotCache, pivotLayout, this, dataField, ConsolidationFunction.Sum);
                    totalValues[totalValueIndex] = value;
                    if (pivotField != null && pivotField.IsFunctionSet(ConsolidationFunction.Sum))
                        totalValues[dataFieldIndex * step] = value;
                }
                else
                {
                    // Nodes without a field use the data field's own function, and an Unspecified
                    // subtotal function also falls back to it.
                    var subtotalFunction = pivotField != null ? pivotField.GetSubtotalFunction(dataField, totalIndex) : dataField.Function;
                    if (subtotalFunction == ConsolidationFunction.Unspecified)
                    {
                        subtotalFunction = dataField.Function;
                    }
                    value = PivotTableGenerator.CalculateGrandTotalValue(ref generator._calculatedFieldCalculationContext, pivotTable.PivotCache, pivotLayout, this, dataField, subtotalFunction);
                    totalValues[totalValueIndex] = value;
                    
                    // fill the grand total for total field with 'Automatic' subtotal function
                    if (subtotalFunction == ConsolidationFunction.Automatic || subtotalFunction == ConsolidationFunction.Sum)
                    {
                        // Writes the value into the grand-total slot too, so a later grand-total
                        // request for this data field reuses it without recalculating.
                        totalValueIndex = dataFieldIndex * step + totalCount;
                        totalValues[totalValueIndex] = value;
                    }
                }
            }

            return value;
        }

        internal int LayoutIndex { get; set; }

        internal PivotField Field
        {
            get { return _pivotField; }
        }

        internal PivotDataField DataField { get; set; }

        /// <summary>
        /// Goes through the field item's CacheItemIndex, so a cache index passed explicitly to the
        /// constructor does not affect this value.
        /// </summary>
        internal PivotValue Value
        {
            get
            {
                var pivotField = _pivotField;
                var fieldItem = pivotField.GetFieldItem(_originalFieldItemIndex);
                return pivotField.GetValue(fieldItem.CacheItemIndex);
            }
        }

        internal bool IsLeaf()
        {
            var field = Field;
            // A node without a field counts as a leaf even if it has children.
            return field == null || Count == 0;
        }

        /// <summary>
        /// True when the field sits one position before the last field of its orientation, so its
        /// children come from the innermost field. For example, with 3 row fields only the field at
        /// position 1 matches (1 == 3 - 2). Page, data and other orientations always give false.
        /// </summary>
        internal bool ContainsLeaf()
        {
            var pivotField = this.Field;
            if (pivotField == null)
                return false;
            switch (pivotField.Orientation)
            {
                case PivotFieldOrientation.Row:
                    return pivotField.Position == pivotField.PivotTable.RowFieldCount - 2;
                case PivotFieldOrientation.Column:
                    return pivotField.Position == pivotField.PivotTable.ColumnFieldCount - 2;
                default:
                    return false;
            }
        }

        internal PivotLayoutNode Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Counts how many compact-layout levels sit directly above this node; column nodes are
        /// always level 0. A summation values node under a collapsed parent counts by field
        /// positions instead of by ancestor nodes, stepping back from the previous row field while
        /// fields are compact. For example, compact row fields at positions 0 and 1 give level 2
        /// for a values field at position 2.
        /// </summary>
        internal int GetLayoutHierarchyLevel()
        {
            if (Field.Orientation == PivotFieldOrientation.Column)
                return 0;

            var parent = _parent;
            int level = 0;

            if (Field.IsSummationValuesField && _parent != null && _parent.IsCollapsed())
            {
                var pivotTable = Field.PivotTable;
                int pos = Field.Position - 1;
                var pivotField = pivotTable.GetRowField(pos);
                while (pos >= 0 && pivotField.IsCompactLayout)
                {
                    pos--;
                    level++;
                    if (pos >= 0)
                        pivotField = pivotTable.GetRowField(pos);
                }
                return level;
            }

            // The ordinary path walks up the parents and stops at the first one whose field is not
            // compact, or at the root.
            while (parent != null)
            {
                if (!parent.Field.IsCompactLayout)
                    break;
                parent = parent._parent;
                level++;
            }

            return level;
        }

        internal int ItemIndex
        {
            get { return _originalFieldItemIndex; }
        }

        internal int CacheItemIndex
        {
            get { return _cacheFieldItemIndex; }
        }

        internal void Add(PivotLayoutNode childNode)
        {
            _children.Add(childNode);
            // A cached false may become wrong once a child is added, so it is cleared for
            // recomputation; a cached true stays valid.
            if (_containsCalculatedItem.HasValue && !_containsCalculatedItem.Value)
                _containsCalculatedItem = null;
        }

        internal int Count
        {
            get { return _children._size; }
        }

        private Reference _range;
        internal Reference Range
        {
            get { return _range; }
            // Setting Range also resets the caption range to the same reference; SetRange changes
            // only the node range.
            set
            {
                _range = value;
                CaptionRange = value;
            }
        }

        internal void SetRange(Reference value)
        {
            _range = value;
        }

        internal Reference CaptionRange { get; set; }

        /// <summary>
        /// Reads the backing array directly, so callers must keep index below Count.
        /// </summary>
        internal PivotLayoutNode this[int index]
        {
            get { return this._children._innerArray[index]; }
        }

        internal int SummationNodeCount
        {
            get { return _summationNodes._size; }
        }

        internal PivotLayoutNode GetSummationNode(int index)
        {
            return _summationNodes._innerArray[index];
        }

        /// <summary>
        /// Returns the backing array and the number of used entries; the array may be longer than
        /// the count, and it is null while no summation node has been added.
        /// </summary>
        internal (PivotLayoutNode[], int) GetSummationNodes()
        {
            return (_summationNodes._innerArray, _summationNodes._size);
        }

        internal void AddSummationNode(PivotLayoutNode summationNode)
        {
            // Created on first use with room for one node per data field of the table.
            if (_summationNodes._innerArray == null)
                _summationNodes = new DynamicArray<PivotLayoutNode>(_pivotField.PivotTable.DataFieldCount);
            _summationNodes.Add(summationNode);
        }

        internal bool CanLayout()
        {
            // A node can be laid out only when its source-row bitmap holds at least one row.
            return _dataSourceRowIndexes._size != 0;
        }

        //filtered items are not included from caption headers (headers remain but items shouldn't be visible...)
        internal DynamicArray<int> GetIndexBitmap()
        {
            if (_dataSourceRowIndexes.IsInvalid())
                return DynamicArray<int>.Invalid;

            var pivotField = this._pivotField;
            if (pivotField != null)
            {
                if (pivotField.IsSummationValuesField)
                {
                    if (_parent != null)
                        return _parent.GetIndexBitmap();
                    else
                    {
                        var field = Field;
                        var fieldOrientation = field.Orientation;
                        var filterIndexInheader = field.PivotTable.GetLabelsFilterIndexBitmap(fieldOrientation == PivotFieldOrientation.Row).Item1;
                        return filterIndexInheader;
                    }
                }
                else if (IsCalculatedItem(pivotField.PivotTable.PivotCache) && _parent != null)
                {
                    var result = _parent.GetIndexBitmap();
                    return result;
                }
            }

            return _dataSourceRowIndexes;
        }

        /// <summary>
        /// Also replaces the calculated-item cache; leaving containsCalculatedItem null forces
        /// ContainsCalculatedItem to recompute. The calculated and descendants bitmaps are not
        /// reset here.
        /// </summary>
        internal void SetIndexBitmap(DynamicArray<int> indexBitmap, bool? containsCalculatedItem = null)
        {
            _dataSourceRowIndexes = indexBitmap;
            _containsCalculatedItem = containsCalculatedItem;
        }

        /// <summary>
        /// Builds and caches the union of all children's bitmaps. A node with no children stores
        /// Invalid, which is computed again on the next call. Calculated children contribute their
        /// own descendants' union; children under calculated-item ancestors contribute the field's
        /// raw item bitmap; others contribute GetIndexBitmap.
        /// </summary>
        internal DynamicArray<int> GetCalculatedIndexBitmapFromDescendants()
        {
            if (_descendantsIndexBitmap.IsInvalid())
            {
                var children = this._children._size;
                if (children == 0)
                {
                    return _descendantsIndexBitmap = DynamicArray<int>.Invalid;
                }
                DynamicArray<int> nodeBitmap;
                var pivotField = this.Field;
                // With no field the pivot cache is reached through the data field, so a node needs
                // one of the two.
                var pivotCache = (pivotField != null ? pivotField.PivotTable : DataField.PivotTable).PivotCache;
                var childNodes = _children._innerArray;
                int[] mergedBitmap = null;
                for (int i = 0; i < children; i++)
                {
                    var child = childNodes[i];
                    if (child.IsCalculatedItem(pivotCache))
                    {
                        nodeBitmap = child.GetCalculatedIndexBitmapFromDescendants();
                    }
                    else
                    {
                        if (child.AncestorContainsCalculatedItem)
                        {
                            var gib = child.Field.GetIndexBitmap(pivotCache, child.ItemIndex);
                            nodeBitmap = gib.Item1;
                            var containsCalculatedItem = gib.Item2;
                            var formatSimulationCalculatedItemIndexBitmap = gib.Item3;
                        }
                        else
                        {
                            nodeBitmap = child.GetIndexBitmap();
                        }
                    }

                    // The first non-null child bitmap is copied with ToArray so later merges never
                    // write into the child's own array.
                    if (mergedBitmap == null)
                    {
                        if (nodeBitmap._innerArray != null)
                            mergedBitmap = nodeBitmap.ToArray();
                    }
                    else
                    {
                        var nlen = nodeBitmap._size;
                        if (nlen != 0)
                        {
                            mergedBitmap = ArrayHelper.MergeUniqueValues(mergedBitmap, mergedBitmap.Length, nodeBitmap._innerArray, nlen);
                        }
                    }
                }

                // If no child supplied an array the result is an empty, valid bitmap of size 0, so
                // it stays cached.
                return _descendantsIndexBitmap = new DynamicArray<int>(mergedBitmap, mergedBitmap == null ? 0 : mergedBitmap.Length);
            }

            return _descendantsIndexBitmap;
        }

        internal (PivotLayoutNode[], int) GetChildNodes()
        {
            return (_children._innerArray, _children._size);
        }

        internal void RemoveNode(PivotLayoutNode node)
        {
            _children.Remove(node);
        }

        /// <summary>
        /// Searches only direct children, in order, and returns the first whose range contains the
        /// cell, or null if none does.
        /// </summary>
        internal PivotLayoutNode GetChildNode(int row, int column)
        {
            int num = this._children._size;
            for (int i = 0; i < num; ++i)
            {
                PivotLayoutNode child = this._children._innerArray[i];
                if (child.Range.Contains(row, column))
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Only answers for ordinary fields are cached. A node with no field returns false. A
        /// summation values node copies its parent's answer when the values field is not first in
        /// its orientation and otherwise returns false, recomputing each time. The pivotCache
        /// argument is only passed on to the parent.
        /// </summary>
        internal bool IsCalculatedItem(PivotCacheDefinition pivotCache)
        {
            if (_isCalculatedItem.HasValue)
                return this._isCalculatedItem.Value;

            var pivotField = this.Field;
            if (pivotField == null)
                return false;

            PivotTable pivotTable = pivotField.PivotTable;

            if (pivotField == pivotTable.SummationValuesPivotField) //in case of values field
            {
                if (pivotField.Position > 0)
                {
                    return Parent.IsCalculatedItem(pivotCache);
                }
                return false;
            }

            int itemIndex = this.ItemIndex;

            var isCalculatedItem = this.Field.IsCalculatedItem(itemIndex);
            _isCalculatedItem = isCalculatedItem;

            return isCalculatedItem;
        }

        /// <summary>
        /// A node with children contains a calculated item when any child is one or contains one,
        /// checked recursively. A leaf checks, depending on its kind, the cache field of its data
        /// field's source field, the fields hidden beneath it when collapsed, and its group's cache
        /// item. Both true and false results are cached.
        /// </summary>
        internal bool ContainsCalculatedItem(PivotCacheDefinition pivotCache)
        {
            if (_containsCalculatedItem.HasValue)
                return this._containsCalculatedItem.Value;

            var count = this._children._size;
            if (count == 0)
            {
                var pivotField = this.Field;
                if (pivotField != null)
                {
                    if (pivotField.IsSummationValuesField)
                    {
                        var pivotTable = pivotField.PivotTable;
                        var itemIndex = this.ItemIndex;
                        var dataField = pivotTable.GetDataField(itemIndex);
                        var valueField = pivotTable.GetField(dataField.DataFieldIndex);
                        var cacheField = valueField.CacheField;
                        if (cacheField != null && cacheField.ContainsCalculatedItem(pivotCache))
                        {
                            _containsCalculatedItem = true;
                            return true;
                        }
                    }
                    else
                    {
                        var pivotCacheField = pivotField.CacheField;
                        var isGroupField = pivotCacheField != null && pivotCacheField.IsGroupField;

                        if (pivotField.IsCollapsed(ItemIndex))
                        {
                            var pivotTable = pivotField.PivotTable;
                            var isRow = pivotField.Orientation == PivotFieldOrientation.Row;
                            // count is reused here as the number of fields in this orientation, to
                            // scan the fields nested after this one.
                            count = isRow ? pivotTable.RowFieldCount : pivotTable.ColumnFieldCount;
                            for (int i = pivotField.Position + 1; i < count; i++)
                            {
                                var fld = isRow ? pivotTable.GetRowField(i) : pivotTable.GetColumnField(i);

                                if (isGroupField && pivotCacheField.BaseField == fld.FieldIndex)
                                {
                                    //don't use group1 as sub-headers in another nested group.
                                    //in this case, this sub-header doesn't have row...
                                    //(no need to run IsGroupOfDate because of no row)
                                    //because of above code, inner-group items always have at least 1 row in bitmap.
                                    if (!pivotCacheField.IsGroupOfDate)
                                    {
                                        int[] bmp = null;
                                        int bmpSize = 0;
                                        int filteredSize = 0;
                                        var cacheItemIndex = CacheItemIndex;
                                        // Row indexes grouped under this node's cache item in the
                                        // group's base field, cloned so the in-place filtering
                                        // below leaves the shared array intact.
                                        DynamicArray<int> groupDataFieldIndexBitmap = pivotField.GetGroupCacheItemIndexes()._innerArray[CacheItemIndex].Clone(); //each group in source Field

                                        bmp = ArrayHelper.Intersect(bmp, bmpSize, groupDataFieldIndexBitmap._innerArray, groupDataFieldIndexBitmap.Length, out bmpSize);
                                        // Maps each entry to an item index of the inner field and
                                        // keeps only those the field's filter lets in, compacting
                                        // them to the front of bmp.
                                        for (int b = 0; b < bmpSize; b++)
                                        {
                                            var itemIndexInInnerGroup = fld.GetItemIndexFromCacheItemIndex(bmp[b]); //itemIndexInInnerGroup could be same
                                            if (fld.IsFilterIn(itemIndexInInnerGroup))
                                            {
                                                bmp[filteredSize++] = itemIndexInInnerGroup;
                                            }
                                        }
                                        bmpSize = filteredSize;

                                        for (int b = 0; b < bmpSize; b++)
                                        {
                                            var itemIndexInInnerGroup = bmp[b];
                                            if (fld.IsVisible(pivotCache, itemIndexInInnerGroup) && fld.IsCalculatedItem(itemIndexInInnerGroup))
                                            {
                                                _containsCalculatedItem = true;
                                                return true;
                                            }
                                        }
                                    }

                                    // The group's base field is fully handled by the check above
                                    // and skips the general field-wide test that follows.
                                    continue;
                                }

                                // Any other nested field hidden by the collapse counts if it has
                                // any calculated item at all.
                                if (fld.ContainsCalculatedItem())
                                {
                                    _containsCalculatedItem = true;
                                    return true;
                                }
                            }
                        }

                        if (isGroupField)
                        {
                            if (pivotCacheField.ContainsCalculatedItem(pivotCache, CacheItemIndex))
                            {
                                _containsCalculatedItem = true;
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    var child = _children._innerArray[i];
                    if (child.IsCalculatedItem(pivotCache) || child.ContainsCalculatedItem(pivotCache))
                    {
                        _containsCalculatedItem = true;
                        return true;
                    }
                }
            }

            _containsCalculatedItem = false;
            return false;
        }

        /// <summary>
        /// Tells whether the field with index baseField is nested after this node's field in the
        /// same orientation. For any orientation other than row or column the tuple is empty with
        /// count 0, so the result is false.
        /// </summary>
        internal bool ContainDescendant(int baseField)
        {
            var field = Field;
            if (field == null)
                return false;

            var (fieldIndexes, fieldCount) =
                field.Orientation == PivotFieldOrientation.Row ? field.PivotTable.GetRowFieldIndexes() :
                field.Orientation == PivotFieldOrientation.Column ? field.PivotTable.GetColumnFieldIndexes() : default;
            for (int i = Field.Position + 1; i < fieldCount; i++)
            {
                if (fieldIndexes[i] == baseField)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search for a node with the given field and item. It descends only through
        /// children whose field item does not hide detail, and does not descend into children that
        /// already belong to the target field.
        /// </summary>
        internal bool ContainNode(PivotField field, int itemIndex)
        {
            var (children, childrenCount) = GetChildNodes();
            for (int i = 0; i < childrenCount; i++)
            {
                var child = children[i];
                var childField = child.Field;
                if (childField == field)
                {
                    if (child.ItemIndex == itemIndex)
                    {
                        return true;
                    }
                }
                else
                {
                    if (childField.GetFieldItem(child.ItemIndex).HideDetail == false)
                    {
                        if (child.ContainNode(field, itemIndex))
                            return true;
                    }
                }

            }
            return false;
        }
        internal void ClearChildren()
        {
            _children.Clear();
        }

        /// <summary>
        /// Tells whether an item of the next nested field exists among this node's children.
        /// Innermost fields always answer true. The sorted index cache is built on the first call
        /// in which the next field matches baseFieldIndex; later calls search it directly. Until it
        /// is built, a non-matching field answers true.
        /// </summary>
        internal bool IsChildAvailable(int baseFieldIndex, int baseItemIndex)
        {
            var field = Field;
            var pt = field.PivotTable;
            var isRow = field.Orientation == PivotFieldOrientation.Row;
            var fieldCount = isRow ? pt.RowFieldCount : pt.ColumnFieldCount;
            var position = field.Position + 1;
            if (position == fieldCount) //leaf
                return true;

            var sortedItems = _childItemSortedIndexes;
            if (sortedItems == null)
            {
                var bfield = isRow ? pt.GetRowField(position) : pt.GetColumnField(position);
                if (bfield.FieldIndex == baseFieldIndex)
                {
                    var count = _children._size;
                    sortedItems = new int[count];
                    for (int i = 0; i < count; i++)
                    {
                        sortedItems[i] = _children._innerArray[i].ItemIndex;
                    }
                    Array.Sort(sortedItems);
                    _childItemSortedIndexes = sortedItems;
                }
                else
                {
                    return true;
                }
            }

            return Array.BinarySearch(sortedItems, baseItemIndex) >= 0;
        }

        internal bool IsCollapsed()
        {
            var pivotField = this.Field;
            // Summation values nodes are never collapsed; other nodes use the collapsed state of
            // their field item.
            if (pivotField.IsSummationValuesField)
                return false;
            return pivotField.IsCollapsed(ItemIndex);
        }

        internal bool IsGroupFieldItem()
        {
            var pivotField = this.Field;
            if (pivotField != null)
            {
                var pivotCacheField = pivotField.CacheField;
                return pivotCacheField != null && pivotCacheField.IsGroupField;
            }
            return false;
        }

        internal PivotFieldOrientation LayoutOrientation
        {
            // An orientation set through this property wins over the field's own orientation.
            get { return _overrideOrientation == null ? Field.Orientation : _overrideOrientation.Value; }
            set { _overrideOrientation = value; }
        }

        internal int BlankRow
        {
            get { return _blankRow; }
            set { _blankRow = value; }
        }

        /// <summary>
        /// Walks parent links up to the top; a node without a parent is its own root.
        /// </summary>
        public PivotLayoutNode RootNode
        {
            get
            {
                PivotLayoutNode node = this, parent = _parent;
                while (parent != null)
                {
                    node = parent;
                    parent = parent._parent;
                }
                return node;
            }
        }
    }

}
