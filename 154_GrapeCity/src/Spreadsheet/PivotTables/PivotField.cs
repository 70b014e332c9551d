/*
 * Models one pivot table field: the list of field items built over a pivot cache field, a bit-flag
 * option set, the subtotal functions, the sort setup, the filters, and the export to a pivotField
 * XML element. Field items are built from the cache field by RebuildFieldItems, UpdateFieldItems
 * or EnsureCacheLoaded, and GenerateSubtotalItems puts subtotal items after the data items. Manual
 * visibility flags and label or value filters become sorted item index arrays, and
 * GetFilterIndexBitmap merges the index bitmaps of the passing items. Several lookup caches are
 * built lazily from the item list. Methods that add, insert, remove or move items drop these
 * caches through ClearFieldItemCache, and filter changes go through ResetFilterIndexBitmapCache,
 * which also clears the owning table's cache for this orientation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Besides being a field, the class works as a calculated item owner for the pivot cache. The
    /// explicit interface members near the end turn either a raw field item index or a filtered
    /// (visible) position into a cache item index, and give access to that item's index bitmap.
    /// </summary>
    [DebuggerDisplay("PivotField: {Name}, Position: {Position}, Orientation: {Orientation}")]
    internal class PivotField : CopyableElement, PivotCacheDefinition.ICalculatedItemOwner
    {
        /// <summary>
        /// Compact and Outline together make the compact layout (IsCompactLayout needs both bits),
        /// and SubtotalTop puts subtotals above their group.
        /// </summary>
        internal const PivotFieldOptions LAYOUT_OPTIONS = PivotFieldOptions.Compact
                                                          | PivotFieldOptions.Outline
                                                          | PivotFieldOptions.SubtotalTop;

        /// <summary>
        /// These are exactly the flags that Export treats as on by default: it writes each of them
        /// as an attribute set to "0" only when the flag is cleared. A field whose options equal
        /// this set writes none of those attributes.
        /// </summary>
        internal const PivotFieldOptions DEFAULT_OPTIONS = PivotFieldOptions.ShowDropDowns
                                                           | PivotFieldOptions.Compact
                                                           | PivotFieldOptions.Outline
                                                           | PivotFieldOptions.SubtotalTop
                                                           | PivotFieldOptions.DragToRow
                                                           | PivotFieldOptions.DragToCol
                                                           | PivotFieldOptions.DragToPage
                                                           | PivotFieldOptions.DragToData
                                                           | PivotFieldOptions.DragOff
                                                           | PivotFieldOptions.ShowAll
                                                           | PivotFieldOptions.TopAutoShow
                                                           | PivotFieldOptions.DefaultSubtotal;

        /// <summary>
        /// Mask of the eleven per-function subtotal flags. The Options and Subtotals setters use it
        /// to convert between these flags and ConsolidationFunction bits. GenerateSubtotalItems
        /// uses it to choose between a single automatic total item and one item per function.
        /// </summary>
        internal const PivotFieldOptions SUBTOTAL_FUNCTIONS = PivotFieldOptions.SumSubtotal
                                                              | PivotFieldOptions.CountASubtotal
                                                              | PivotFieldOptions.AvgSubtotal
                                                              | PivotFieldOptions.MaxSubtotal
                                                              | PivotFieldOptions.MinSubtotal
                                                              | PivotFieldOptions.ProductSubtotal
                                                              | PivotFieldOptions.CountSubtotal
                                                              | PivotFieldOptions.StdDevSubtotal
                                                              | PivotFieldOptions.StdDevPSubtotal
                                                              | PivotFieldOptions.VarSubtotal
                                                              | PivotFieldOptions.VarPSubtotal;
                                                        

        /// <summary>
        /// Constructor default for _itemPageCount; Export leaves out the itemPageCount attribute
        /// while the value still equals this.
        /// </summary>
        internal const int DEFAULT_ITEM_PAGE_COUNT = 10;

        //SUM subtotal type
        private const int FIRST_FUNCTION_INDEX = 2;
        //StdDevp subtotal type
        private const int LAST_FUNCTION_INDEX = 12;

        /// <summary>
        /// The uri value of the extension element that Export writes when FillDownLabels is set.
        /// </summary>
        internal const string EXT_PIVOT_FIELD_DEFINITION_GUID = "{2946ED86-A175-432a-8AC1-64E0C546D7DE}";
        private string _subtotalCaption;
        private string _uniqueMemberProperty;
        /// <summary>
        /// Bit flags behind most of the boolean properties. Each property reads or toggles one or
        /// two bits, and Export maps them to attributes one by one.
        /// </summary>
        private PivotFieldOptions _options;
        /// <summary>
        /// Subtotal functions in use: None when subtotals are off, Automatic for the default
        /// subtotal, otherwise a combination of single-function bits. _functionCount holds the
        /// number of set bits and is 0 for None and Automatic.
        /// </summary>
        private ConsolidationFunction _functions;
        private int _functionCount;
        /// <summary>
        /// Int32.MinValue, as set by the constructor, means the field has no number format of its
        /// own. DisplayNumberFormatId then falls back to the cache field, and Export writes
        /// numFmtId only when the value is 0 or more.
        /// </summary>
        private int _numFmtId;
        private int _itemPageCount;
        /// <summary>
        /// Export writes rankBy only when this is not zero.
        /// </summary>
        private int _rankBy;
        private FieldSortType _sortType;

        /// <summary>
        /// Axis the field sits on; Export maps it to the axis attribute, and Hidden writes none.
        /// </summary>
        private PivotFieldOrientation _axis;
        /// <summary>
        /// Data items (type Data) come first, then subtotal items of types Total1 to Total12.
        /// GetDataFieldItemCount, ContainsHiddenItem and ContainsVisibleCalculatedItem rely on that
        /// order and stop or count at the first non-data item.
        /// </summary>
        private DynamicArray<PivotFieldItem> _fieldItems;
        /// <summary>
        /// Reverse map indexed by cache item index, giving the field item index. It is built lazily
        /// by GetItemIndexFromCacheItemIndex, and null means it must be rebuilt.
        /// </summary>
        private int[] _cacheFieldItemToFieldItemMap;
        /// <summary>
        /// Auto-sort scope. Its first reference names the data field that values are sorted by, and
        /// an optional second reference names a key field and item or a subtotal function.
        /// IsSortValue and SortingFieldIndex read it.
        /// </summary>
        private PivotArea _autoSortScope;
        private PivotCacheField _cacheField;

        private string _customName;
        /// <summary>
        /// Sorted field item indexes that pass the current filters. Null means the field is not
        /// filtered, and an empty array means nothing passes. IsFilterIn binary-searches it, so it
        /// must stay in ascending order.
        /// </summary>
        private int[] _filterItemIndexes;
        /// <summary>
        /// For a group field filtered by value: the filter indexes converted to group field item
        /// indexes, without duplicates and sorted. GetFilterFieldItemIndexes builds it and
        /// ResetFilterIndexBitmapCache clears it.
        /// </summary>
        private int[] _displayFilterItemIndexes;
        /// <summary>
        /// Indexes of the items left visible by their Visible flags, built by ApplyManualFilter.
        /// Null means no item is hidden. _isAppliedManualFilter records whether the array is
        /// current.
        /// </summary>
        private int[] _manualFilterItemIndexes;
        private bool _isAppliedManualFilter;
        /// <summary>
        /// Result of GetFilterIndexBitmap: the merged index bitmaps of all passing items. Null
        /// means there is no restriction and an empty array means nothing passes.
        /// _isAppliedFilterIndexBitmap marks it as current.
        /// </summary>
        private int[] _filterIndexBitmap;
        private bool _isAppliedFilterIndexBitmap;
        /// <summary>
        /// Case-insensitive map from formatted caption to field item index. GetFieldItemIndexByName
        /// builds it only for fields with more than 16 items, and SortItems sets it back to null.
        /// </summary>
        private Dictionary<string, int> _fieldNameMap;
        /// <summary>
        /// Cache for GetGroupCacheItemIndexes. A null inner array means it has not been built.
        /// </summary>
        private DynamicArray<DynamicArray<int>> _groupItemSets;
        /// <summary>
        /// Cached answer of ContainsCalculatedItem(). Null means it has not been computed yet.
        /// AddCalculatedItem and GetChildrenLabelsFilterIndexBitmap can also set it to true.
        /// </summary>
        private bool? _containsCalculatedItem;
        /// <summary>
        /// One visibility bit per field item, 64 items per ulong word, built by IsVisible.
        /// </summary>
        private ulong[] _visibleBitmap;

        //indexbitmap, hasItems, itemIndexes / NOTE: hasItems == false is MissingItem.
        (DynamicArray<int>, bool, DynamicArray<int>)[] _fieldItemIndexBitmaps;

        /// <summary>
        /// DynamicArray&lt;int&gt;.Invalid marks this cache as not computed;
        /// GetChildrenLabelsFilterIndexBitmap fills it.
        /// </summary>
        private DynamicArray<int> _childrenLabelsFilterIndexBitmap;

        /// <summary>
        /// Null means ContainsVisibleCalculatedItem has to compute the value again. Both
        /// ClearFieldItemCache and ResetFilterIndexBitmapCache reset it.
        /// </summary>
        private bool? _containsVisibleCalculatedItem;

        /// <summary>
        /// Starts with no items. The items are built later from the cache field, either lazily by
        /// GetFieldItemCount or by EnsureCacheLoaded and RebuildFieldItems. _numFmtId starts at
        /// Int32.MinValue, so DisplayNumberFormatId begins by deferring to the cache field.
        /// Position starts at -1.
        /// </summary>
        internal PivotField(PivotCacheField cacheField)
        {
            _cacheField = cacheField;
            _itemPageCount = DEFAULT_ITEM_PAGE_COUNT;
            _autoSortScope = null;
            _fieldItems = new DynamicArray<PivotFieldItem>(0);
            _numFmtId = Int32.MinValue;
            this.Position = -1;
            _childrenLabelsFilterIndexBitmap = DynamicArray<int>.Invalid;
        }

        /// <summary>
        /// Returns the index of the field item whose formatted caption equals name, ignoring case,
        /// or -1. With more than 16 items a dictionary is built once and reused until SortItems
        /// clears it, and it holds only visible items. With 16 items or fewer, each call scans
        /// every item, hidden ones included, and returns the first match.
        /// </summary>
        public int GetFieldItemIndexByName(string name)
        {
            if (_fieldNameMap == null)
            {
                int count = this.GetFieldItemCount();
                // Above 16 items a one-time dictionary pays off. At 16 or fewer the linear scan
                // below runs on every call.
                if (count > 16)
                {
                    PivotTable pivotTable = this.PivotTable;
                    // A single formatter, based on the display number format, is shared by all
                    // captions so each item formats the same way.
                    IFormatter formatter = pivotTable.GetFormatter(this.DisplayNumberFormatId);
                    _fieldNameMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                    for (int i = 0; i < count; i++)
                    {
                        // Only visible items are added, so on this path the name of a hidden item
                        // returns -1.
                        if (this.IsVisible(pivotTable.PivotCache, i))
                        {
                            FormatResult formatResult = pivotTable.FormatValue(this.GetCaption(i), formatter);
                            // Items whose caption fails to format are left out of the map and
                            // cannot be found by name.
                            if (formatResult.Success)
                            {
                                // When two visible items format to the same text, ignoring case,
                                // the first one keeps the name, as on the linear path.
                                if (!_fieldNameMap.ContainsKey(formatResult.Text))
                                {
                                    _fieldNameMap.Add(formatResult.Text, i);
                                }
                            }
                        }
                    }
                }
            }

            // A non-null map may come from this call or an earlier one. It stays in use until
            // SortItems resets it, because the item order could change what the stored indexes
            // point to.
            if (_fieldNameMap != null)
            {
                if (_fieldNameMap.TryGetValue(name, out int result))
                {
                    return result;
                }

                return -1;
            }
            else
            {
                PivotTable pivotTable = this.PivotTable;
                // The formatter is fetched only when the first item is formatted, so a field with
                // no items never asks the table for one.
                var formatter = null as IFormatter;

                for (int i = 0, count = this.GetFieldItemCount(); i < count; i++)
                {
                    FormatResult formatResult = pivotTable.FormatValue(this.GetCaption(i), formatter ?? (formatter = pivotTable.GetFormatter(this.DisplayNumberFormatId)));
                    if (formatResult.Success && string.Equals(formatResult.Text, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        internal PivotFilter ValueFilter
        {
            get
            {
                // Returns null when the field is not attached to a table or when the table has no
                // value filter for this FieldIndex.
                return this.PivotTable?.GetValueFilter(this.FieldIndex);
            }
        }

        /// <summary>
        /// Makes every item visible, subtotal items included. Caches are not reset here; the public
        /// callers reset them afterwards.
        /// </summary>
        private void ClearManualFilterCore()
        {
            var n = _fieldItems._size;
            var array = _fieldItems._innerArray;
            for (int i = 0; i < n; i++)
            {
                array[i].Visible = true;
            }
        }

        /// <summary>
        /// Clears the Visible flags and then drops all filter-derived caches, so the next
        /// GetFilterIndexBitmap or Filter call starts again from the new flags.
        /// </summary>
        internal void ClearManualFilter()
        {
            ClearManualFilterCore();
            ResetFilterIndexBitmapCache();
        }

        /// <summary>
        /// Looks up the table's label (item) filter or its value filter for this FieldIndex and
        /// removes it if there is one. No caches are reset here.
        /// </summary>
        private void ClearItemFilterCore(bool isItemFilter)
        {
            PivotTable pivotTable = this.PivotTable;

            var filter = isItemFilter ? pivotTable.GetItemFilter(this.FieldIndex) : pivotTable.GetValueFilter(this.FieldIndex);

            if (filter != null)
            {
                pivotTable.RemoveFilterCore(filter);
            }                        
        }

        /// <summary>
        /// A null argument removes both the label filter and the value filter; true or false
        /// removes only that kind. The caches are reset once at the end either way.
        /// </summary>
        internal void ClearItemFilter(bool? isItemFilter)
        {            
            if (!isItemFilter.HasValue)
            {
                ClearItemFilterCore(true);
                ClearItemFilterCore(false);               
            }
            else
            {
                ClearItemFilterCore(isItemFilter.Value);
            }
            ResetFilterIndexBitmapCache();
        }

        /// <summary>
        /// Clears the page selection and both table filters, and optionally the per-item
        /// visibility. All filter caches are then reset once, after every part has changed.
        /// </summary>
        internal void ClearFilters(bool clearManualFilter = true)
        {
            if (clearManualFilter)
            {
                this.ClearManualFilterCore();
            }
            this.ClearPageFilter();
            this.ClearItemFilterCore(true);
            this.ClearItemFilterCore(false);
            this.ResetFilterIndexBitmapCache();
        }

        /// <summary>
        /// Finds the page field entry whose Field equals this FieldIndex and sets its selected item
        /// to -1. ContainsHiddenItem reads -1 as no single item selected. Only the first matching
        /// entry is changed.
        /// </summary>
        internal void ClearPageFilter()
        {
            PivotTable pivotTable = this.PivotTable;
            for (int i = 0, pageFieldCount = pivotTable.PageFieldCount; i < pageFieldCount; i++)
            {
                var pageField = pivotTable.GetPageField(i);
                if (pageField.Field == this.FieldIndex)
                {
                    pageField._itemIndex = -1; break;
                }
            }
        }

        internal int ItemPageCount
        {
            get { return _itemPageCount; }
            set { _itemPageCount = value; }
        }

        internal int RankBy
        {
            get { return _rankBy; }
            set { _rankBy = value; }
        }

        public PivotTable PivotTable { get; set; }

        /// <summary>
        /// Index of the field in the table. It is compared with page field entries, with a group
        /// cache field's BaseField, and with PivotTableHelper.DATA_FIELD_INDEX.
        /// </summary>
        internal int FieldIndex { get; set; }
        internal PivotCacheField CacheField
        {
            get { return _cacheField; }
        }

        internal int NumberFormatId
        {
            get { return _numFmtId; }
            set { _numFmtId = value; }
        }

        /// <summary>
        /// Uses the field's own format when _numFmtId is 0 or more. Otherwise it asks the cache
        /// field, and returns Int32.MinValue when there is no cache field. For example, _numFmtId
        /// 14 gives 14, while Int32.MinValue falls through to the cache field's format.
        /// </summary>
        internal int DisplayNumberFormatId
        {
            get
            {
                int numFmtId = _numFmtId;
                if (numFmtId >= 0)
                {
                    return numFmtId;
                }
                var cacheField = this.CacheField;
                if (cacheField == null) return Int32.MinValue;
                return cacheField.GetDisplayNumberFormatId(this.PivotTable.PivotCache);
            }
        }

        internal bool IsSummationValuesField
        {
            // Set on the field that stands for the values (data) fields. GetSubtotalFunction uses
            // it to let a None subtotal still return the data field's function.
            get { return (this.Options & PivotFieldOptions.SummationValues) != 0; }
        }

        /// <summary>
        /// Returns the field index held by the first auto-sort reference, or -1 when there is no
        /// sort type or no scope. When that reference is the data pseudo field, its first item
        /// index is returned, which is a data field index, or -1 when it has no items.
        /// </summary>
        internal int SortingFieldIndex()
        {
            if (this._sortType != FieldSortType.None && _autoSortScope != null)
            {
                if (this._autoSortScope.ReferenceLength > 0)
                {
                    PivotAreaReference item = this._autoSortScope.GetReference(0);
                    int fieldIndex = item._field;

                    if (fieldIndex == PivotTableHelper.DATA_FIELD_INDEX)
                    {
                        fieldIndex = item._itemIndexes.Length > 0 ? item._itemIndexes._innerArray[0] : -1;
                    }
                    return fieldIndex;
                }
            }
            return -1;
        }

        internal bool MultipleItemSelectionAllowed
        {
            // Plain flag access with no side effects; ContainsHiddenItem checks it before treating
            // a page field's single selection as a filter.
            get { return (_options & PivotFieldOptions.MultipleItemSelectionAllowed) != 0; }
            set
            {
                if (value)
                {
                    _options |= PivotFieldOptions.MultipleItemSelectionAllowed;
                }
                else
                {
                    _options &= ~PivotFieldOptions.MultipleItemSelectionAllowed;
                }
            }
        }

        /// <summary>
        /// Stores the flags and then derives _functions from them. If DefaultSubtotal is clear,
        /// subtotals become None. If it is set but no per-function flag is, they become Automatic
        /// with a count of 0. Otherwise each flag maps to its function bit, for example
        /// DefaultSubtotal|SumSubtotal|AvgSubtotal gives Sum|Average with a count of 2. Unlike the
        /// Subtotals setter, this does not regenerate the subtotal items.
        /// </summary>
        internal virtual PivotFieldOptions Options
        {
            get { return _options; }
            set
            {
                _options = value;
                if (ShowSubtotals)
                {
                    ConsolidationFunction subtotals = ConsolidationFunction.None;
                    if ((value & SUBTOTAL_FUNCTIONS) != 0)
                    {
                        if ((value & PivotFieldOptions.SumSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.Sum;
                        }
                        if ((value & PivotFieldOptions.CountASubtotal) != 0)
                        {
                            // CountASubtotal maps to Count, while CountSubtotal further down maps
                            // to CountNumbers.
                            subtotals |= ConsolidationFunction.Count;
                        }
                        if ((value & PivotFieldOptions.AvgSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.Average;
                        }
                        if ((value & PivotFieldOptions.MaxSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.Max;
                        }
                        if ((value & PivotFieldOptions.MinSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.Min;
                        }
                        if ((value & PivotFieldOptions.ProductSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.Product;
                        }
                        if ((value & PivotFieldOptions.CountSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.CountNumbers;
                        }
                        if ((value & PivotFieldOptions.StdDevSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.StdDev;
                        }
                        if ((value & PivotFieldOptions.StdDevPSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.StdDevP;
                        }
                        if ((value & PivotFieldOptions.VarSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.Var;
                        }
                        if ((value & PivotFieldOptions.VarPSubtotal) != 0)
                        {
                            subtotals |= ConsolidationFunction.VarP;
                        }
                    }

                    // Microsoft Excel does not actually use client-specified option if the options are specified without subtotal options.
                    if (subtotals == ConsolidationFunction.None)
                    {
                        _functions = ConsolidationFunction.Automatic;
                        _functionCount = 0;
                    }
                    else
                    {
                        _functions = subtotals;
                        // Counts the set bits, so the count equals the number of subtotal items
                        // GenerateSubtotalItems adds for these flags.
                        _functionCount = MathHelper.PopCnt((int)subtotals);
                    }
                }
                else
                {
                    _functions = ConsolidationFunction.None;
                    _functionCount = 0;
                }
            }
        }

        /// <summary>
        /// Keeps _functions, _functionCount and the subtotal flags in _options in step, then
        /// rebuilds the subtotal items. None clears DefaultSubtotal and every per-function flag.
        /// Other values set DefaultSubtotal and one per-function flag for each function bit, the
        /// reverse of the Options setter mapping.
        /// </summary>
        internal ConsolidationFunction Subtotals
        {
            get { return _functions; }
            set
            {
                if (value == ConsolidationFunction.None)
                {
                    _functions = ConsolidationFunction.None;
                    _functionCount = 0;
                    _options = _options & ~(PivotFieldOptions.DefaultSubtotal | SUBTOTAL_FUNCTIONS);
                }
                else
                {
                    // A value that combines Automatic with other bits is rejected. Nothing changes
                    // and the subtotal items are not regenerated.
                    if ((0 != (value & ConsolidationFunction.Automatic)) && (value != ConsolidationFunction.Automatic))
                    {
                        return;
                    }

                    _functions = value;
                    _options = _options & ~SUBTOTAL_FUNCTIONS
                        | PivotFieldOptions.DefaultSubtotal;

                    // Automatic, and any value not above it in the enum, leaves every per-function
                    // flag clear. GenerateSubtotalItems reads that as a single Total1 item.
                    if (value <= ConsolidationFunction.Automatic)
                    {
                        _functionCount = 0;
                    }
                    else
                    {
                        if ((0 != (value & ConsolidationFunction.Sum)))
                        {
                            _options = _options | PivotFieldOptions.SumSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.Count)))
                        {
                            _options = _options | PivotFieldOptions.CountASubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.Average)))
                        {
                            _options = _options | PivotFieldOptions.AvgSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.Max)))
                        {
                            _options = _options | PivotFieldOptions.MaxSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.Min)))
                        {
                            _options = _options | PivotFieldOptions.MinSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.Product)))
                        {
                            _options = _options | PivotFieldOptions.ProductSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.CountNumbers)))
                        {
                            _options = _options | PivotFieldOptions.CountSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.StdDev)))
                        {
                            _options = _options | PivotFieldOptions.StdDevSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.StdDevP)))
                        {
                            _options = _options | PivotFieldOptions.StdDevPSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.Var)))
                        {
                            _options = _options | PivotFieldOptions.VarSubtotal;
                        }
                        if ((0 != (value & ConsolidationFunction.VarP)))
                        {
                            _options = _options | PivotFieldOptions.VarPSubtotal;
                        }
                        _functionCount = MathHelper.PopCnt((int)value);
                    }
                }
                //作り直し
                this.GenerateSubtotalItems();
            }
        }

        /// <summary>
        /// Gets or sets whether the items in the field are in the outline form or tabular form.
        /// </summary>
        /// <value>
        /// <c>true</c> if the display form of the field is outline; otherwise, <c>false</c>.
        /// </value>
        internal virtual bool IsOutlineForm
        {
            // Turning outline off also clears Compact, because IsCompactLayout needs both bits and
            // a compact flag without outline would not count as compact.
            get { return (_options & PivotFieldOptions.Outline) != 0; }
            set
            {
                if (value)
                {
                    _options |= PivotFieldOptions.Outline;
                }
                else
                {
                    _options &= ~(PivotFieldOptions.Compact | PivotFieldOptions.Outline);
                }
            }
        }

        /// <summary>
        /// Compact counts only when both Compact and Outline are set. Setting it to true sets both
        /// bits; setting it to false clears only Compact, which leaves the field in outline form.
        /// </summary>
        internal virtual bool IsCompactLayout
        {
            get { return (_options & (PivotFieldOptions.Compact | PivotFieldOptions.Outline)) == (PivotFieldOptions.Compact | PivotFieldOptions.Outline); }
            set
            {
                if (value)
                {
                    _options |= (PivotFieldOptions.Compact | PivotFieldOptions.Outline);
                }
                else
                {
                    _options &= ~(PivotFieldOptions.Compact);
                }
            }
        }

        /// <summary>
        /// Export writes this flag as fillDownLabels inside an extension element, not as a
        /// pivotField attribute.
        /// </summary>
        internal bool RepeatItemLabels
        {
            get { return (_options & PivotFieldOptions.FillDownLabels) != 0; }
            set
            {
                if (value)
                {
                    _options |= PivotFieldOptions.FillDownLabels;
                }
                else
                {
                    _options &= ~(PivotFieldOptions.FillDownLabels);
                }
            }
        }

        internal virtual bool InsertBlankRow
        {
            get { return (_options & PivotFieldOptions.InsertBlankRow) != 0; }
            set
            {
                if (value)
                {
                    _options |= PivotFieldOptions.InsertBlankRow;
                }
                else
                {
                    _options &= ~(PivotFieldOptions.InsertBlankRow);
                }
            }
        }
        /// <summary>
        /// UpdateFieldItems and UpdateGroupFieldItems read this flag to decide whether newly added
        /// items start out visible.
        /// </summary>
        internal bool IncludeNewItemsInFilter
        {
            get { return (_options & PivotFieldOptions.IncludeNewItemsInFilter) != 0; }
            set
            {
                if (value)
                {
                    _options |= PivotFieldOptions.IncludeNewItemsInFilter;
                }
                else
                {
                    _options &= ~(PivotFieldOptions.IncludeNewItemsInFilter);
                }
            }
        }

        internal SubtotalLocationType LayoutSubtotalLocation
        {
            // Any value other than Top clears SubtotalTop, which reads back as Bottom.
            get { return this.SubtotalTop ? SubtotalLocationType.Top : SubtotalLocationType.Bottom; }
            set
            {
                if (value == SubtotalLocationType.Top)
                {
                    _options |= PivotFieldOptions.SubtotalTop;
                }
                else
                {
                    _options &= ~(PivotFieldOptions.SubtotalTop);
                }
            }
        }

        internal bool ShowSubtotals
        {
            // Gates all subtotals: the Options setter and GenerateSubtotalItems both produce no
            // subtotals while this flag is clear.
            get { return (_options & PivotFieldOptions.DefaultSubtotal) != 0;}
        }

        internal bool AutoSortDefault
        {
            // True unless the NonAutoSortDefault flag is set.
            get { return (_options & PivotFieldOptions.NonAutoSortDefault) == 0; }
        }

        internal bool SubtotalTop
        {
            get { return (_options & PivotFieldOptions.SubtotalTop) != 0; }
        }

        internal bool ShowItemWithNoData
        {
            // The flag is passed to the cache field by IsVisible and decides whether unused cache
            // items count as visible.
            get { return (_options & PivotFieldOptions.ShowAll) != 0; }
            set
            {
                if (value)
                {
                    _options |= PivotFieldOptions.ShowAll;
                }
                else
                {
                    _options &= ~(PivotFieldOptions.ShowAll);
                }
            }
        }

        /// <summary>
        /// With subtotals None, returns the data field's function only for the values field and a
        /// non-null data field, otherwise None. With Automatic, returns the data field's function,
        /// or Automatic when dataField is null. Otherwise returns the index-th set function bit,
        /// scanning bits 2 to 12 from low to high, and falls back to Sum when index is past the
        /// last one. For example, bits 2 and 4 set with index 1 returns 1 &lt;&lt; 4.
        /// </summary>
        internal ConsolidationFunction GetSubtotalFunction(PivotDataField dataField, int index = 0)
        {
            var subtotals = _functions;
            switch(subtotals)
            {
                case ConsolidationFunction.None:
                    return dataField != null && this.IsSummationValuesField ? dataField.Function : ConsolidationFunction.None;
                case ConsolidationFunction.Automatic:
                    return dataField == null ? ConsolidationFunction.Automatic : dataField.Function;
                default:
                    for (int i = FIRST_FUNCTION_INDEX; i <= LAST_FUNCTION_INDEX; i++)
                    {
                        if ((subtotals & (ConsolidationFunction)(1 << i)) != 0)
                        {
                            if (index == 0)
                            {
                                return (ConsolidationFunction) (1 << i);
                            }

                            index--;
                        }
                    }
                    return ConsolidationFunction.Sum;
            }
        }

        /// <summary>
        /// Returns how many set function bits come before the given single-bit function, whether or
        /// not that bit is set itself, or -1 when the function is not one bit between 2 and 12. For
        /// example, with bits 2 and 5 set, 1 &lt;&lt; 5 gives 1, and 1 &lt;&lt; 4 also gives 1
        /// because only bit 2 is counted before it.
        /// </summary>
        internal int GetSubtotalIndex(ConsolidationFunction function)
        {
            var subtotals = _functions;

            int index = 0;
            for (int i = FIRST_FUNCTION_INDEX; i <= LAST_FUNCTION_INDEX; i++)
            {
                var func = ((ConsolidationFunction)(1 << i));
                if (func == function)
                {
                    return index;
                }
                if ((subtotals & func) != 0)
                {
                    index++;
                }
            }

            return -1;
        }

        internal bool IsFunctionSet(ConsolidationFunction function)
        {
            // True when any bit of the argument is set, so a combined argument matches if one of
            // its functions is in use.
            return (_functions & function) != 0;
        }

        internal int FunctionCount => _functionCount;

        /// <summary>
        /// When the field is filtered, returns the number of passing positions, using the display
        /// indexes for group fields filtered by value. Otherwise returns every item, subtotal items
        /// included. Returns 0 while the item array has never been allocated.
        /// </summary>
        public virtual int Count
        {
            get
            {
                if (_filterItemIndexes != null)
                {
                    return GetFilterFieldItemIndexes().Length;
                }
                else if (_fieldItems._innerArray != null)
                {
                    return _fieldItems._size;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the filtered item count for this instance.
        /// </summary>
        /// <value>An Integer that represents the filtered item count for this instance.</value>
        internal int FilterItemCount
        {
            // The raw length of _filterItemIndexes, which for a group field filtered by value can
            // differ from Count.
            get { return _filterItemIndexes == null ? 0 : _filterItemIndexes.Length; }
        }

        internal int GetFilterItem(int filteredItemIndex)
        {
            // Only valid while the field is filtered; the argument is a position in the filter
            // array.
            return _filterItemIndexes[filteredItemIndex];
        }

        /// <summary>
        /// When a database cache field has no items yet, builds them first, sorted, together with
        /// their subtotal items. The count includes subtotal items.
        /// </summary>
        public virtual int GetFieldItemCount()
        {
            if (_fieldItems._size == 0 && _cacheField.IsDatabaseField)
            {
                RebuildFieldItems(true);
            }
            return (_fieldItems._size);
        }

        /// <summary>
        /// Scans from the end for the last Data item and returns its index plus one. For example,
        /// items [Data, Data, Data, Total1] give 3.
        /// </summary>
        public virtual int GetDataFieldItemCount()
        {
            for( var i = _fieldItems._size - 1; i >= 0; i--)
            {
                if(_fieldItems._innerArray[i].Type == PivotItemType.Data)
                {
                    return i + 1;
                }
            }
            return 0;
        }

        public virtual PivotFieldItem GetFieldItem(int index)
        {
            // A raw index into the item list; no filter is applied.
            return _fieldItems._innerArray[index];
        }

        /// <summary>
        /// Takes a filtered position when the field is filtered and a raw item index otherwise,
        /// matching what Count reports.
        /// </summary>
        internal virtual PivotFieldItem this[int index]
        {
            get
            {
                if (_filterItemIndexes != null)
                {
                    index = GetFilterFieldItemIndexes()[index];
                }
                return _fieldItems._innerArray[index];
            }
        }

        /// <summary>
        /// For consideration of FILTERING
        /// </summary>
        internal int GetOriginalFieldItemIndex(int filteredItemIndex)
        {
            // Returns the position unchanged when the field is not filtered.
            return _filterItemIndexes == null ? filteredItemIndex : GetFilterFieldItemIndexes()[filteredItemIndex];
        }

        /// <summary>
        /// Group fields filtered by value keep their filter as indexes of base items. This maps
        /// each one to its group index, drops repeats with a BitArray sized to the cache field,
        /// converts the group indexes to field item indexes and sorts them. The result is cached in
        /// _displayFilterItemIndexes. For other fields the filter array is returned as it is.
        /// Callers only reach this while _filterItemIndexes is non-null.
        /// </summary>
        internal int[] GetFilterFieldItemIndexes()
        {
            var cacheField = this.CacheField;
            if (cacheField.IsGroupFieldFilteredByValue())
            {
                if (_displayFilterItemIndexes == null)
                {
                    PivotCacheDefinition pivotCache = this.PivotTable.PivotCache;
                    int cnt = cacheField.Count;
                    var isExist = new BitArray(cnt);
                    var innerArray = new DynamicArray<int>(cnt);

                    var indexes = _filterItemIndexes;
                    for (int i = 0; i < indexes.Length; i++)
                    {
                        int groupIndex = cacheField.GetGroupIndexForItemIndex(pivotCache, indexes[i]);
                        if (!isExist[groupIndex])
                        {
                            isExist[groupIndex] = true;
                            int index = GetItemIndexFromCacheItemIndex(groupIndex);
                            innerArray.Add(index);
                        }
                    }
                    _displayFilterItemIndexes = innerArray.ToArray();
                    // Sorting keeps the display array ascending, the same order that the filtered
                    // indexer and Count expect.
                    Array.Sort(_displayFilterItemIndexes);
                    return _displayFilterItemIndexes;
                }
                return _displayFilterItemIndexes;
            }
            return _filterItemIndexes;
        }

        internal virtual void SetVisible(int index, bool value)
        {
            // Changes only the flag. The visible bitmap and the manual filter keep their old
            // contents until ResetVisibleBitmap or ResetFilterIndexBitmapCache runs.
            _fieldItems._innerArray[index].Visible = value;
        }

        /// <summary>
        /// Handles only label sorts: when a sort type is set but IsSortValue finds no value sort,
        /// the items are reordered with a comparer that has no data field. Value sorts are applied
        /// to layout nodes by SortItemsByValue.
        /// </summary>
        internal void SortItems()
        {
            if (this._sortType != FieldSortType.None)
            {
                if (IsSortValue(out var _, out var _, out int _, out var _) == false)
                {
                    var comparer = new PivotFieldItemComparer(this.PivotTable, this, (PivotDataField)null);
                    this.SortItems(comparer);
                }
            }
        }

        /// <summary>
        /// Shifts the data field index held in the sort scope's first reference by offset when that
        /// index is at or after index. For a reference to an ordinary field, its field index is
        /// shifted instead. For example, a reference to data field 3 with index 2 and offset -1
        /// becomes 2.
        /// </summary>
        internal void UpdateSortValueMeasureField(int index, int offset)
        {
            if (this._sortType != FieldSortType.None && _autoSortScope != null)
            {
                int valueReferenceCount = _autoSortScope.ReferenceLength;
                if (valueReferenceCount > 0)
                {
                    var reference = _autoSortScope.GetReference(0);
                    int fieldIndex = reference._field;
                    if (fieldIndex == PivotTableHelper.DATA_FIELD_INDEX)
                    {
                        fieldIndex = reference._itemIndexes._size > 0 ? reference._itemIndexes._innerArray[0] : -1;
                        if (fieldIndex >= index)
                        {
                            reference._itemIndexes._innerArray[0] = fieldIndex + offset;
                        }
                    }
                    else if(fieldIndex >= index)
                    {
                        _autoSortScope._references._innerArray[0]._field = fieldIndex + offset;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the first scope reference resolves to a data field index of 0 or more.
        /// With only that reference, keyField stays null. With a second reference, its field index
        /// must be 0 or more and it must carry either a key item index or a subtotal function taken
        /// from its options. The out values default to null, -1 and None.
        /// </summary>
        internal bool IsSortValue(out PivotDataField dataField, out PivotField keyField, out int keyItemIndex, out ConsolidationFunction function)
        {
            dataField = null;
            keyField = null;
            keyItemIndex = -1;
            function = ConsolidationFunction.None;

            if (this._sortType != FieldSortType.None && _autoSortScope != null)
            {
                int valueReferenceCount = _autoSortScope.ReferenceLength;
                if (valueReferenceCount > 0)
                {
                    var reference = _autoSortScope.GetReference(0);
                    int fieldIndex = reference._field;
                    if (fieldIndex == PivotTableHelper.DATA_FIELD_INDEX)
                    {
                        fieldIndex = reference._itemIndexes._size > 0 ? reference._itemIndexes._innerArray[0] : -1;
                    }

                    if (fieldIndex >= 0)
                    {
                        dataField = this.PivotTable.GetDataField(fieldIndex);

                        if (valueReferenceCount > 1)
                        {
                            reference = _autoSortScope.GetReference(1);
                            fieldIndex = reference._field;
                            keyField = this.PivotTable.GetField(fieldIndex);
                            if (fieldIndex >= 0)
                            {
                                keyItemIndex = reference._itemIndexes._size > 0 ? reference._itemIndexes._innerArray[0] : -1;
                                if (keyItemIndex < 0)
                                {
                                    function = PivotTableHelper.ToConsolidationFunction(reference._options);
                                    if (function != ConsolidationFunction.None)
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            return true;

                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Remaps the stored data field index (or the field index of an ordinary reference) through
        /// newDataFieldIndexes, where position = old index and value = new index.
        /// </summary>
        internal void UpdateSortDataFieldIndex(int[] newDataFieldIndexes)
        {
            if (this._sortType != FieldSortType.None && this._autoSortScope != null)
            {
                int valueReferenceCount = this._autoSortScope.ReferenceLength;
                if (valueReferenceCount > 0)
                {
                    var reference = this._autoSortScope.GetReference(0);
                    int fieldIndex = reference._field;
                    if (fieldIndex == PivotTableHelper.DATA_FIELD_INDEX)
                    {
                        fieldIndex = reference._itemIndexes._size > 0 ? reference._itemIndexes._innerArray[0] : -1;
                        if (fieldIndex >= 0)
                        {
                            reference._itemIndexes._innerArray[0] = newDataFieldIndexes[fieldIndex];
                        }
                    }
                    else if (fieldIndex >= 0)
                    {
                        _autoSortScope._references._innerArray[0]._field = newDataFieldIndexes[_autoSortScope._references._innerArray[0]._field];
                    }
                }
            }
        }

        /// <summary>
        /// Only when count is above 1 and a value sort is configured, sorts an index permutation
        /// with the value comparer and replaces nodes with a new array in that order. Returns
        /// whether it reordered the nodes.
        /// </summary>
        internal bool SortItemsByValue(PivotLayout pivotLayout, PivotCacheDefinition pivotCache, ref PivotLayoutNode[] nodes, int count)
        {
            if (count > 1 && IsSortValue(out var dataField, out var keyField, out int keyItemIndex, out var function))
            {
                var comparer = new PivotFieldItemComparer(pivotLayout, pivotCache, nodes, count, this, keyField, keyItemIndex, dataField, function);
                var indexes = ArrayHelper.Generate(0, count - 1);
                Array.Sort(indexes, comparer);
                var newNodes = new PivotLayoutNode[indexes.Length];
                for (int i = 0; i < indexes.Length; i++)
                {
                    newNodes[i] = nodes[indexes[i]];
                }
                nodes = newNodes;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts an index permutation of the first CacheField.Count items with the comparer. If any
        /// position moves, those items are copied into a new array in sorted order and the items
        /// after them, such as subtotal items, are copied unchanged. When the order does not change
        /// the array is kept. Afterwards the group sets, the name map and the item caches are
        /// dropped because they hold positions.
        /// </summary>
        internal void SortItems(IComparer<int> comparer)
        {
            // Sort original field items.
            var cacheFieldItemCount = this.CacheField.Count;
            var indexes = ArrayHelper.Generate(0, cacheFieldItemCount - 1);
            Array.Sort(indexes, comparer);

            PivotFieldItem[] newInnerArray = null;
            int length = _fieldItems._size;
            var innerArray = _fieldItems._innerArray;
            // Update field items sort index.
            for (int i = 0; i < cacheFieldItemCount; i++)
            {
                // The first moved position triggers one full rebuild. The inner loop reuses i, and
                // the break then leaves the outer loop.
                if (indexes[i] != i)
                {
                    if (newInnerArray == null)
                    {
                        newInnerArray = new PivotFieldItem[length];
                    }

                    for (i = 0; i < cacheFieldItemCount; i++)
                    {
                        newInnerArray[i] = innerArray[indexes[i]];
                    }
                    if (length > cacheFieldItemCount)
                    {
                        Array.Copy(_fieldItems._innerArray, cacheFieldItemCount, newInnerArray, cacheFieldItemCount, length - cacheFieldItemCount);
                    }
                    _fieldItems._innerArray = newInnerArray;
                    break;
                }
            }

            _groupItemSets = default;
            _fieldNameMap = null;
            this.ClearFieldItemCache();
        }

        /// <summary>
        /// The display name; it follows Name, so a custom name wins over the cache field name.
        /// </summary>
        internal virtual string Caption => this.Name;

        internal virtual void SetHideDetail(int index, bool value)
        {
            _fieldItems._innerArray[index].HideDetail = value;
        }

        internal virtual PivotValue GetValue(int cacheItemIndex)
        {
            return _cacheField.GetValue(cacheItemIndex);
        }

        internal virtual PivotValue GetCaption(int fieldItemIndex)
        {
            // A custom caption is used when set; otherwise the value of the cache item the field
            // item points to.
            var item = _fieldItems._innerArray[fieldItemIndex];
            var caption = item.Caption;
            if (caption != null)
            {
                //UseCaption
                return new PivotValue(caption);
            }
            return this.GetValue(item.CacheItemIndex);
        }

        internal virtual PivotValue GetSharedItemValue(int sharedItemIndex)
        {
            return _cacheField.GetSharedItemValue(sharedItemIndex);
        }

        /// <summary>
        /// Builds one bitmap tuple per field item the first time it is needed. Items that are not
        /// Data, or that are Missing, keep the default tuple. The array stays in use until
        /// ClearFieldItemCache, so fieldItemIndex must be within the item count at the time it was
        /// built.
        /// </summary>
        internal virtual (DynamicArray<int>/*bitmap*/, bool/*hasItems*/, DynamicArray<int>/*itemIndexes*/) GetIndexBitmap(PivotCacheDefinition pivotCache, int fieldItemIndex)
        {
            var indexBitmaps = _fieldItemIndexBitmaps;
            if (indexBitmaps == null)
            {
                var cacheField = _cacheField;
                int cnt = GetFieldItemCount();
                indexBitmaps = new (DynamicArray<int>, bool, DynamicArray<int>)[cnt];

                for (int i = 0; i < cnt; i++)
                {
                    var fieldItem = GetFieldItem(i);
                    if (fieldItem.Type == PivotItemType.Data && !fieldItem.Missing)
                    {
                        indexBitmaps[i] = cacheField.GetIndexBitmap(pivotCache, fieldItem.CacheItemIndex);
                    }
                }

                _fieldItemIndexBitmaps = indexBitmaps;
            }
            return indexBitmaps[fieldItemIndex];
        }

        public virtual string Name
        {
            // Returns the custom name when one is set, else the cache field name, or null without
            // a cache field. The setter writes the same field as CustomName.
            get { return _customName ?? this._cacheField?.Name; }
            set { _customName = value; }
        }

        internal string CustomName
        {
            get { return _customName; }
            set { _customName = value; }
        }

        /// <summary>
        /// Always the cache field's name and ignores any custom name, unlike Name.
        /// </summary>
        internal virtual string SourceName => this._cacheField.Name;

        /// <summary>
        /// The setter only stores the axis and does not reset any cache.
        /// </summary>
        public PivotFieldOrientation Orientation
        {
            get { return _axis; }
            set
            {
                _axis = value;
            }
        }

        /// <summary>
        /// Export writes this only when it is not empty.
        /// </summary>
        internal string SubtotalCaption
        {
            get { return _subtotalCaption; }
            set { _subtotalCaption = value; }
        }

        internal string UniqueMemberProperty {
            get { return _uniqueMemberProperty; }
            set { _uniqueMemberProperty = value; }
        }

        internal PivotArea AutoSortScope
        {
            get { return _autoSortScope; }
            set { _autoSortScope = value; }
        }

        public int Position { get; set; }

        /// <summary>
        /// Returns false when this field and the table's values field are on different axes. With
        /// next true, the values field must be exactly one position after this one; otherwise
        /// anywhere after it. For example, this at Position 1 and the values field at 3 gives false
        /// for next and true otherwise.
        /// </summary>
        internal bool IsSummationValuesPivotFieldAfter(bool next = false)
        {
            var pivotTable = this.PivotTable;
            var summationValuesField = pivotTable.SummationValuesPivotField;
            if (_axis == summationValuesField._axis)
            {
                return next ? this.Position + 1 == summationValuesField.Position : this.Position < summationValuesField.Position;
            }

            return false;
        }

        CopyableElement CopyableElement.Clone()
        {
            // Returns the same instance, not a copy; CloneInternal is the member that makes a
            // separate field.
            return this;
        }

        /// <summary>
        /// Creates a field bound to the given cache field and copies this field's settings into it.
        /// </summary>
        internal PivotField CloneInternal(PivotCacheField cacheField)
        {
            var pvField = new PivotField(cacheField);
            this.CopyTo(pvField);
            return pvField;
        }

        /// <summary>
        /// Copies items, sort scope, filter arrays, subtotal state, options and layout values.
        /// PivotTable, FieldIndex and the lazily built caches are not assigned here, so the target
        /// keeps what it already has, which is the constructor state when it comes from
        /// CloneInternal. The caches are then rebuilt on demand.
        /// </summary>
        internal void CopyTo(PivotField pvField)
        {
            pvField._autoSortScope = _autoSortScope != null ? _autoSortScope.Clone() : null;
            pvField._axis = _axis;
            pvField._customName = _customName;
            // The item list is cloned so later changes to one field's items do not show up in the
            // other.
            pvField._fieldItems = _fieldItems.Clone();
            if (_filterIndexBitmap != null)
            {
                pvField._filterIndexBitmap = ArrayHelper.Clone(_filterIndexBitmap);
            }
            if (_filterItemIndexes != null)
            {
                pvField._filterItemIndexes = ArrayHelper.Clone(_filterItemIndexes);
            }
            if (_displayFilterItemIndexes != null)
            {
                pvField._displayFilterItemIndexes = ArrayHelper.Clone(_displayFilterItemIndexes);
            }
            pvField._functionCount = _functionCount;
            pvField._functions = _functions;
            pvField._isAppliedFilterIndexBitmap = _isAppliedFilterIndexBitmap;
            pvField._isAppliedManualFilter = _isAppliedManualFilter;
            pvField._itemPageCount = _itemPageCount;
            if (_manualFilterItemIndexes != null)
            {
                pvField._manualFilterItemIndexes = ArrayHelper.Clone(_manualFilterItemIndexes);
            }
            pvField._numFmtId = _numFmtId;
            pvField._options = _options;
            pvField._rankBy = _rankBy;
            pvField._sortType = _sortType;
            pvField._subtotalCaption = _subtotalCaption;
            pvField._uniqueMemberProperty = _uniqueMemberProperty;
            pvField.Position = this.Position;
            pvField.Orientation = this.Orientation;
            pvField.RepeatItemLabels = this.RepeatItemLabels;
        }

        void CopyableElement.Delete()
        {
        }

        /// <summary>
        /// Writes one pivotField element. Flags that are on by default, as listed in
        /// DEFAULT_OPTIONS, are written as "0" only when cleared, and other flags as "1" only when
        /// set, so unchanged defaults add nothing. After the attributes come the items, then the
        /// sort scope, then the fill-down extension.
        /// </summary>
        internal void Export(XmlWriter writer)
        {
            var invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteStartElement("pivotField");

            //name
            writer.WriteAttributeString("name", this.Name.EscapeXml());
            //axis
            switch (_axis)
            {
                case PivotFieldOrientation.Column:
                    writer.WriteAttributeString("axis", "axisCol");
                    break;
                case PivotFieldOrientation.Page:
                    writer.WriteAttributeString("axis", "axisPage");
                    break;
                case PivotFieldOrientation.Row:
                    writer.WriteAttributeString("axis", "axisRow");
                    break;
                case PivotFieldOrientation.Data:
                    writer.WriteAttributeString("axis", "axisValues");
                    break;
                // Hidden fields get no axis attribute.
                case PivotFieldOrientation.Hidden:
                    break;
            }
            //dataField
            if ((this._options & PivotFieldOptions.DataField) != 0)
            {
                writer.WriteAttributeString("dataField", "1");
            }
            //subtotalCaption
            if (!string.IsNullOrEmpty(this._subtotalCaption))
            {
                writer.WriteAttributeString("subtotalCaption", this._subtotalCaption);
            }
            //showDropDowns
            if ((this._options & PivotFieldOptions.ShowDropDowns) == 0)
            {
                writer.WriteAttributeString("showDropDowns", "0");
            }
            //hiddenLevel
            if ((this._options & PivotFieldOptions.HiddenLevel) != 0)
            {
                writer.WriteAttributeString("hiddenLevel", "1");
            }
            //uniqueMemberProperty
            if (!string.IsNullOrEmpty(this._uniqueMemberProperty))
            {
                writer.WriteAttributeString("uniqueMemberProperty", this._uniqueMemberProperty);
            }
            //compact
            if ((this._options & PivotFieldOptions.Compact) == 0)
            {
                writer.WriteAttributeString("compact", "0");
            }
            //allDrilled
            if ((this._options & PivotFieldOptions.AllDrilled) != 0)
            {
                writer.WriteAttributeString("allDrilled", "1");
            }

            // Written only when the field has its own format; Int32.MinValue means it defers to
            // the cache field.
            if (_numFmtId >= 0)
            {
                writer.WriteAttributeString("numFmtId", _numFmtId.ToString(invariantCultureInfo));
            }

            //outline
            if ((this._options & PivotFieldOptions.Outline) == 0)
            {
                writer.WriteAttributeString("outline", "0");
            }
            //subtotalTop
            if ((this._options & PivotFieldOptions.SubtotalTop) == 0)
            {
                writer.WriteAttributeString("subtotalTop", "0");
            }
            //dragToRow
            if ((this._options & PivotFieldOptions.DragToRow) == 0)
            {
                writer.WriteAttributeString("dragToRow", "0");
            }
            //dragToCol
            if ((this._options & PivotFieldOptions.DragToCol) == 0)
            {
                writer.WriteAttributeString("dragToCol", "0");
            }
            //multipleItemSelectionAllowed
            if ((this._options & PivotFieldOptions.MultipleItemSelectionAllowed) != 0)
            {
                writer.WriteAttributeString("multipleItemSelectionAllowed", "1");
            }
            //dragToPage
            if ((this._options & PivotFieldOptions.DragToPage) == 0)
            {
                writer.WriteAttributeString("dragToPage", "0");
            }
            //dragToData
            if ((this._options & PivotFieldOptions.DragToData) == 0)
            {
                writer.WriteAttributeString("dragToData", "0");
            }
            //dragOff
            if ((this._options & PivotFieldOptions.DragOff) == 0)
            {
                writer.WriteAttributeString("dragOff", "0");
            }
            //showAll
            if ((this._options & PivotFieldOptions.ShowAll) == 0)
            {
                writer.WriteAttributeString("showAll", "0");
            }
            //insertBlankRow
            if ((this._options & PivotFieldOptions.InsertBlankRow) != 0)
            {
                writer.WriteAttributeString("insertBlankRow", "1");
            }
            //serverField
            if ((this._options & PivotFieldOptions.ServerField) != 0)
            {
                writer.WriteAttributeString("serverField", "1");
            }
            //insertPageBreak
            if ((this._options & PivotFieldOptions.InsertPageBreak) != 0)
            {
                writer.WriteAttributeString("insertPageBreak", "1");
            }
            //autoShow
            if ((this._options & PivotFieldOptions.AutoShow) != 0)
            {
                writer.WriteAttributeString("autoShow", "1");
            }
            //topAutoShow
            if ((this._options & PivotFieldOptions.TopAutoShow) == 0)
            {
                writer.WriteAttributeString("topAutoShow", "0");
            }
            //hideNewItems
            if ((this._options & PivotFieldOptions.HideNewItems) != 0)
            {
                writer.WriteAttributeString("hideNewItems", "1");
            }
            //measureFilter
            if ((this._options & PivotFieldOptions.MeasureFilter) != 0)
            {
                writer.WriteAttributeString("measureFilter", "1");
            }
            //includeNewItemsInFilter
            if ((this._options & PivotFieldOptions.IncludeNewItemsInFilter) != 0)
            {
                writer.WriteAttributeString("includeNewItemsInFilter", "1");
            }
            //itemPageCount
            if (_itemPageCount != DEFAULT_ITEM_PAGE_COUNT)
            {
                writer.WriteAttributeString("itemPageCount", _itemPageCount.ToString(invariantCultureInfo));
            }
            //sortType
            if (_sortType != FieldSortType.None)
            {
                // The enum name in lower case, for example Manual is written as "manual".
                writer.WriteAttributeString("sortType", _sortType.ToString().ToLower());
            }
            //dataSourceSort
            if ((this._options & PivotFieldOptions.DataSourceSort) != 0)
            {
                writer.WriteAttributeString("dataSourceSort", (this._options & PivotFieldOptions.DataSourceSort) != 0 ? "1" : "0");
            }
            //nonAutoSortDefault
            if ((this._options & PivotFieldOptions.NonAutoSortDefault) != 0)
            {
                writer.WriteAttributeString("nonAutoSortDefault", "1");
            }
            //rankBy
            if (_rankBy != 0)
            {
                writer.WriteAttributeString("rankBy", _rankBy.ToString(invariantCultureInfo));
            }
            //defaultSubtotal
            if ((this._options & PivotFieldOptions.DefaultSubtotal) == 0)
            {
                writer.WriteAttributeString("defaultSubtotal", "0");
            }
            //sumSubtotal
            if ((this._options & PivotFieldOptions.SumSubtotal) != 0)
            {
                writer.WriteAttributeString("sumSubtotal", "1");
            }
            //countASubtotal
            if ((this._options & PivotFieldOptions.CountASubtotal) != 0)
            {
                writer.WriteAttributeString("countASubtotal", "1");
            }
            //avgSubtotal
            if ((this._options & PivotFieldOptions.AvgSubtotal) != 0)
            {
                writer.WriteAttributeString("avgSubtotal", "1");
            }
            //maxSubtotal
            if ((this._options & PivotFieldOptions.MaxSubtotal) != 0)
            {
                writer.WriteAttributeString("maxSubtotal", "1");
            }
            //minSubtotal
            if ((this._options & PivotFieldOptions.MinSubtotal) != 0)
            {
                writer.WriteAttributeString("minSubtotal", "1");
            }
            //productSubtotal
            if ((this._options & PivotFieldOptions.ProductSubtotal) != 0)
            {
                writer.WriteAttributeString("productSubtotal", "1");
            }
            //countSubtotal
            if ((this._options & PivotFieldOptions.CountSubtotal) != 0)
            {
                writer.WriteAttributeString("countSubtotal", "1");
            }
            //stdDevSubtotal
            if ((this._options & PivotFieldOptions.StdDevSubtotal) != 0)
            {
                writer.WriteAttributeString("stdDevSubtotal", "1");
            }
            //stdDevPSubtotal
            if ((this._options & PivotFieldOptions.StdDevPSubtotal) != 0)
            {
                writer.WriteAttributeString("stdDevPSubtotal", "1");
            }
            //varSubtotal
            if ((this._options & PivotFieldOptions.VarSubtotal) != 0)
            {
                writer.WriteAttributeString("varSubtotal", "1");
            }
            //varPSubtotal
            if ((this._options & PivotFieldOptions.VarPSubtotal) != 0)
            {
                writer.WriteAttributeString("varPSubtotal", "1");
            }
            //showPropCell
            if ((this._options & PivotFieldOptions.ShowPropCell) != 0)
            {
                writer.WriteAttributeString("showPropCell", "1");
            }
            //showPropTip
            if ((this._options & PivotFieldOptions.ShowPropTip) != 0)
            {
                writer.WriteAttributeString("showPropTip", "1");
            }
            //showPropAsCaption
            if ((this._options & PivotFieldOptions.ShowPropAsCaption) != 0)
            {
                writer.WriteAttributeString("showPropAsCaption", "1");
            }
            //defaultAttributeDrillState
            if ((this._options & PivotFieldOptions.DefaultAttributeDrillState) != 0)
            {
                writer.WriteAttributeString("defaultAttributeDrillState", "1");
            }
            //!!!! MUST BE MADE LAST EXCEPT REFERENCE
            var count = _fieldItems.Length;
            // The items element is written only when there is at least one item. Its count covers
            // subtotal items too, and each item writes its own element.
            if (count > 0)
            {
                writer.WriteStartElement("items");
                writer.WriteAttributeString("count", count.ToString());
                for (int i = 0; i < count; i++)
                {
                    _fieldItems._innerArray[i].Export(writer);
                }
                writer.WriteEndElement();
            }

            if (_autoSortScope != null)
            {
                writer.WriteStartElement("autoSortScope");
                this._autoSortScope.Export(writer);
                writer.WriteEndElement();
            }

            // Fill-down labels go inside extLst/ext with uri EXT_PIVOT_FIELD_DEFINITION_GUID and
            // an x14 namespace declaration, as an x14:pivotField element with fillDownLabels="1".
            if ((this.Options & PivotFieldOptions.FillDownLabels) != 0)
            {
                writer.WriteStartElement("extLst");
                writer.WriteStartElement("ext");
                writer.WriteAttributeString("uri", EXT_PIVOT_FIELD_DEFINITION_GUID);
                writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");

                writer.WriteStartElement("x14", "pivotField", null);
                writer.WriteAttributeString("fillDownLabels", "1");
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        internal void ClearFieldItems()
        {
            // Empties the item list and drops every cache built from it.
            _fieldItems.Reset();
            ClearFieldItemCache();
        }

        /// <summary>
        /// Drops the caches derived from item positions: the reverse map, the visible bitmap, the
        /// per-item bitmaps, the children labels bitmap and the visible calculated item flag.
        /// Filter arrays, the name map and the group sets are left alone.
        /// </summary>
        internal void ClearFieldItemCache()
        {
            _cacheFieldItemToFieldItemMap = null;
            _visibleBitmap = null;
            _fieldItemIndexBitmaps = null;
            _childrenLabelsFilterIndexBitmap = DynamicArray<int>.Invalid;
            _containsVisibleCalculatedItem = null;
        }

        /// <summary>
        /// Any added item moves positions, so the position-based caches are dropped.
        /// </summary>
        internal void Add(ref PivotFieldItem fieldItem)
        {
            _fieldItems.Add(ref fieldItem);
            this.ClearFieldItemCache();
        }

        /// <summary>
        /// Does nothing when the target is at or past the item count or equals the source.
        /// Otherwise the field switches to manual sort with no sort scope, and the item is removed
        /// and inserted again. For example, moving index 0 to 2 in [A, B, C] first gives [B, C] and
        /// then [B, C, A].
        /// </summary>
        internal void MoveFieldItem(int oldIndex, int index)
        {
            // It does not move inner for Subtotal items.
            var fieldItemCount = _fieldItems._size;
            if (index >= fieldItemCount || index == oldIndex)
            {
                return;
            }
            //Switch to Manual Sort.
            this.AutoSort(FieldSortType.Manual, -1);

            var deletedItem = this.GetFieldItem(oldIndex);
            _fieldItems.RemoveAt(oldIndex);
            _fieldItems.Insert(index, deletedItem);
            this.ClearFieldItemCache();
        }

        internal void InitFieldCapacity(int fieldCount)
        {
            // Replaces the backing array with a new one of the given length; the existing items
            // are not copied over.
            _fieldItems._innerArray = new PivotFieldItem[fieldCount];
        }

        internal bool IsPivotField()
        {
            // False for a field with no cache field; Name then returns only a custom name.
            return _cacheField != null;
        }

        internal virtual bool IsCollapsed(int fieldItemIndex)
        {
            // A collapsed item is one whose HideDetail is set; SetHideDetail changes it.
            return GetFieldItem(fieldItemIndex).HideDetail;
        }

        /// <summary>
        /// Builds a sort scope with one reference to the data pseudo field that lists
        /// dataFieldIndex. This is the shape that IsSortValue, SortingFieldIndex and the update
        /// methods read.
        /// </summary>
        internal void CreatePivotAreaReference(int dataFieldIndex)
        {
            var valuePivotAreaReference = new PivotAreaReference
            {
                _field = PivotTableHelper.DATA_FIELD_INDEX,
                _itemIndexes = new DynamicArray<int>(0)
            };
            valuePivotAreaReference._itemIndexes.Add(dataFieldIndex);

            var pivotAreaOptions = PivotAreaOptions.DataOnly
                                   | PivotAreaOptions.Outline;
            _autoSortScope = new PivotArea(pivotAreaOptions, new PivotAreaReference[] {valuePivotAreaReference})
            {
                _fieldPosition = 0
            };
        }

        /// <summary>
        /// A data field index of 0 or more with a real sort type gives a value sort over that data
        /// field. Otherwise the scope is removed and the sort, if any, is by label.
        /// </summary>
        internal void AutoSort(FieldSortType sortType, int dataFieldIndex)
        {
            _sortType = sortType;
            if (dataFieldIndex >= 0 && sortType != FieldSortType.None)
            {
                this.CreatePivotAreaReference(dataFieldIndex);
            }
            else
            {
                _autoSortScope = null;
            }
        }

        internal FieldSortType SortType
        {
            get { return _sortType; }
            // Unlike AutoSort, this sets only the sort type and leaves the sort scope as it is.
            set { _sortType = value; }
        }

        /// <summary>
        /// The bitmap is built once per invalidation. An item's bit is set when it is Visible, of
        /// type Data, not Missing, and the cache field reports its cache item visible, with
        /// ShowItemWithNoData deciding about unused items. Index 70, for example, reads word 1 and
        /// bit 6.
        /// </summary>
        internal virtual bool IsVisible(PivotCacheDefinition pivotCache, int fieldItemIndex)
        {
            var bitmap = _visibleBitmap;
            if(bitmap == null)
            {
                var showAll = this.ShowItemWithNoData;
                var cnt = this.GetFieldItemCount();
                bitmap = new ulong[(cnt + 63) / 64];

                for(int i = 0; i < cnt; i++)
                {
                    var item = this.GetFieldItem(i);

                    if(item.Visible //Show All like ps['ShowAll']_(Subtotals)
                       && item.Type == PivotItemType.Data
                       && !item.Missing //Show All for Missing Items.
                       && _cacheField.IsVisible(pivotCache, item.CacheItemIndex, showAll /*include unused item*/)
                      )
                    {
                        bitmap[i >> 6] |= 1UL << (i & 63);
                    }
                }
                _visibleBitmap = bitmap;
            }

            return (bitmap[fieldItemIndex >> 6] & (1UL << (fieldItemIndex & 63))) != 0;
        }

        /// <summary>
        /// Always false when the field has no visible calculated item. For a group field built over
        /// another base field, returns true when any base item under this group item is visible and
        /// passes the base field's filter. Other fields ask the cache field directly.
        /// </summary>
        internal bool ContainsCalculatedItem(PivotCacheDefinition pivotCache, int cacheItemIndex)
        {
            if (this.ContainsVisibleCalculatedItem())
            {
                var isGroupField = false;
                PivotField parentCacheField = null;
                if(this._cacheField != null)
                {
                    if(this._cacheField.IsGroupField && this._cacheField.BaseField != this.FieldIndex)
                    {
                        parentCacheField = this.PivotTable.GetField(this._cacheField.BaseField);
                        isGroupField = true;
                    }
                }

                if (isGroupField)
                {
                    //判断是否有对应的parent filter
                    var (_ /*indexBitmap*/, hasItems, parentItemIndexes) = _cacheField.GetIndexBitmap(pivotCache, cacheItemIndex);

                    // Without base items under this group item there is nothing to test, so the
                    // answer is false.
                    if (hasItems)
                    {
                        //parentFieldItemIndexs
                        int length = parentItemIndexes._size;
                        for (int i = 0; i < length; i++)
                        {
                            var currItemIndex = parentItemIndexes._innerArray[i];
                            var parentItemIndex = parentCacheField.GetItemIndexFromCacheItemIndex(currItemIndex);
                            if (parentCacheField.IsVisible(pivotCache, parentItemIndex) && parentCacheField.IsFilterIn(parentItemIndex))
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
                else
                {
                    return _cacheField.ContainsCalculatedItem(pivotCache, cacheItemIndex);
                }

            }
            return false;
        }

        /// <summary>
        /// Cached until ClearFieldItemCache or ResetFilterIndexBitmapCache. Walks the data items at
        /// the field's filtered positions and stops at the first non-data item. A calculated item
        /// counts unless a row or column field grouping this field hides its group item or filters
        /// it out. For a group field over a base field, an ordinary item also counts when any of
        /// its base items is visible and passes the base filter.
        /// </summary>
        internal virtual bool ContainsVisibleCalculatedItem()
        {
            if (_containsVisibleCalculatedItem.HasValue)
            {
                return (bool)_containsVisibleCalculatedItem;
            }

            // Stored as false before the scan, so false is the result when nothing below finds a
            // match.
            _containsVisibleCalculatedItem = false;
            var isGroupField = false;
            PivotField parentCacheField = null;
            var pivotCache = this.PivotTable.PivotCache;
            if (this._cacheField != null)
            {
                if (this._cacheField.IsGroupField && this._cacheField.BaseField != this.FieldIndex)
                {
                    parentCacheField = this.PivotTable.GetField(this._cacheField.BaseField);
                    isGroupField = true;
                }
            }

            if (this.ContainsCalculatedItem())
            {
                bool checkedGroupField = false;
                PivotField groupField = null;
                // Count gives filtered positions when the field is filtered, so items that are
                // filtered out are never checked.
                for (int i = this.Count, j = 0; j < i; j++)
                {
                    int fieldItemIndex = this.GetOriginalFieldItemIndex(j);
                    ref var fieldItem = ref _fieldItems._innerArray[fieldItemIndex];
                    if (fieldItem.Type != PivotItemType.Data)
                    {
                        break;
                    }

                    if (fieldItem.IsCalculatedItem || _cacheField.IsCalculatedItem(fieldItem.CacheItemIndex))
                    {
                        if (checkedGroupField == false)
                        {
                            // The grouping field is looked up once, and only when a calculated
                            // item is found.
                            groupField = this.GetGroupField();
                            checkedGroupField = true;
                        }

                        if (groupField != null)
                        {
                            int groupIndex = groupField.CacheField.GetGroupIndexForItemIndex(pivotCache, fieldItem.CacheItemIndex);
                            int itemIndex = groupField.GetItemIndexFromCacheItemIndex(groupIndex);

                            if (!groupField.IsVisible(pivotCache, itemIndex) || !groupField.IsFilterIn(itemIndex))
                            {
                                continue;
                            }
                        }

                        // One visible calculated item is enough, so the scan stops here.
                        _containsVisibleCalculatedItem = true;
                        break;
                    }
                    else if(isGroupField)
                    {
                        var (_ /*indexbitmap*/, hasItems, parentItemIndexes) = _cacheField.GetIndexBitmap(pivotCache, fieldItem.CacheItemIndex);

                        if (hasItems)
                        {

                            //parentFieldItemIndexs
                            int length = parentItemIndexes._size;
                            for (int k = 0; k < length; k++)
                            {
                                var currItemIndex = parentItemIndexes._innerArray[k];
                                var parentItemIndex = parentCacheField.GetItemIndexFromCacheItemIndex(currItemIndex);
                                if (parentCacheField.IsVisible(pivotCache, parentItemIndex) && parentCacheField.IsFilterIn(parentItemIndex))
                                {
                                    _containsVisibleCalculatedItem = true;
                                    break;
                                }
                            }

                            if (_containsVisibleCalculatedItem.Value)
                            {
                                break;
                            }
                        }

                    }

                }
            }
            return (bool)_containsVisibleCalculatedItem;
        }

        /// <summary>
        /// Returns the first row field, then the first column field, whose cache field is a group
        /// field built over this FieldIndex, or null when there is none.
        /// </summary>
        private PivotField GetGroupField()
        {
            var baseFieldIndex = FieldIndex;
            var pivotTable = this.PivotTable;
            for (int i = 0, rowFieldCount = pivotTable.RowFieldCount; i < rowFieldCount; i++)
            {
                var field = pivotTable.GetRowField(i);
                var cacheField = field.CacheField;
                if (cacheField != null && cacheField.IsGroupField && cacheField.BaseField == baseFieldIndex)
                {
                    return field;
                }
            }

            for (int i = 0, colFieldCount = pivotTable.ColumnFieldCount; i < colFieldCount; i++)
            {
                var field = pivotTable.GetColumnField(i);
                var cacheField = field.CacheField;
                if (cacheField != null && cacheField.IsGroupField && cacheField.BaseField == baseFieldIndex)
                {
                    return field;
                }
            }
            return null;
        }

        internal virtual bool ContainsCalculatedItem()
        {
            // Computed once from the cache field and kept. Later, AddCalculatedItem and
            // GetChildrenLabelsFilterIndexBitmap can only set it to true.
            return _containsCalculatedItem ?? (_containsCalculatedItem = _cacheField.ContainsCalculatedItem(PivotTable.PivotCache)).Value;
        }

        /// <summary>
        /// Checks the fields after this one on its axis; non-row fields use the column axis.
        /// Returns true as soon as one of them has a visible calculated item. A group field skips
        /// its own base field when it appears later on the axis.
        /// </summary>
        internal bool ContainsCalculatedItemAfter()
        {
            bool isGroupField = _cacheField != null && _cacheField.IsGroupField && _cacheField.BaseField != FieldIndex;
            bool isRow = Orientation == PivotFieldOrientation.Row;
            PivotTable pivotTable = this.PivotTable;

            PivotCacheDefinition pivotCache = pivotTable.PivotCache;
            for (int i = Position + 1, axisFieldCount = isRow ? pivotTable.RowFieldCount : pivotTable.ColumnFieldCount; i < axisFieldCount; i++)
            {
                var field = isRow ? pivotTable.GetRowField(i) : pivotTable.GetColumnField(i);
                if (isGroupField
                    && _cacheField.BaseField == field.FieldIndex)
                {
                    // In case group field -> base field -> child axis field.
                    continue;
                }
                if (field.ContainsVisibleCalculatedItem())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when the field has no calculated items at all. A negative index returns
        /// true for a field that does. Otherwise the item is calculated when it carries the
        /// CalculatedMember option or its cache item is calculated.
        /// </summary>
        internal virtual bool IsCalculatedItem(int fieldItemIndex)
        {
            if (ContainsCalculatedItem())
            {
                if (fieldItemIndex >= 0)
                {
                    ref var fieldItem = ref _fieldItems._innerArray[fieldItemIndex];
                    return (fieldItem._options & PivotFieldItemOptions.CalculatedMember) != 0 || _cacheField.IsCalculatedItem(fieldItem.CacheItemIndex);
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns a filtered position into a cache item index. Returns -1 when the position is out
        /// of range or the item there is not Data.
        /// </summary>
        private int GetCacheItemIndexFromVisibleItemIndex(int index)
        {
            int visibleItemCount = Count;
            if (index >= 0 && visibleItemCount > index)
            {
                int fieldItemIndex = GetOriginalFieldItemIndex(index);
                ref var fieldItem = ref _fieldItems._innerArray[fieldItemIndex];
                if (fieldItem.Type == PivotItemType.Data)
                {
                    return fieldItem.CacheItemIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same as the visible variant but takes a raw item index checked against
        /// GetFieldItemCount.
        /// </summary>
        private int GetCacheItemIndexFromItemIndex(int fieldItemIndex)
        {
            int fieldItemCount = GetFieldItemCount();
            if (fieldItemIndex >= 0 && fieldItemCount > fieldItemIndex)
            {
                ref var fieldItem = ref _fieldItems._innerArray[fieldItemIndex];
                if (fieldItem.Type == PivotItemType.Data)
                {
                    return fieldItem.CacheItemIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds the reverse map once, sized to the item count and filled from the Data items.
        /// Cache item indexes that no data item uses keep the default 0. The map must be rebuilt
        /// after any move, which is why ClearFieldItemCache drops it.
        /// </summary>
        public int GetItemIndexFromCacheItemIndex(int cacheItemIndex)
        {
            if(_cacheFieldItemToFieldItemMap == null)
            {
                var cnt = _fieldItems._size;
                _cacheFieldItemToFieldItemMap = new int[cnt];
                for(int i = 0; i < cnt; i++)
                {
                    ref var fieldItem = ref _fieldItems._innerArray[i];
                    if (fieldItem.Type == PivotItemType.Data)
                    {
                        _cacheFieldItemToFieldItemMap[fieldItem.CacheItemIndex] = i;
                    }
                }
            }
            return _cacheFieldItemToFieldItemMap[cacheItemIndex];
        }

        /// <summary>
        /// isOriginalItem picks the raw item index path; otherwise the index is a filtered
        /// position.
        /// </summary>
        int PivotCacheDefinition.ICalculatedItemOwner.GetCacheItemIndex(int index, bool isOriginalItem)
        {
            if (isOriginalItem)
            {
                return this.GetCacheItemIndexFromItemIndex(index);
            }
            return this.GetCacheItemIndexFromVisibleItemIndex(index);
        }

        PivotCacheDefinition.ICalculatedItemOwner PivotCacheDefinition.ICalculatedItemOwner.GetCalculatedItemOwner(int index)
        {
            // Hands the cache the field the table returns for that index, so it can query other
            // fields as owners.
            return this.PivotTable.GetFieldCore(index);
        }

        /// <summary>
        /// Returns false with a default bitmap when the index does not resolve to a data item;
        /// otherwise returns only the bitmap part of the cache field's tuple.
        /// </summary>
        bool PivotCacheDefinition.ICalculatedItemOwner.TryGetIndexBitmap(PivotCacheDefinition pivotCache, int index, bool isOriginalItem, out DynamicArray<int> bitmap)
        {
            int itemIndex = isOriginalItem ? this.GetCacheItemIndexFromItemIndex(index) : GetCacheItemIndexFromVisibleItemIndex(index);
            if (itemIndex < 0)
            {
                bitmap = default(DynamicArray<int>);
                return false;
            }
            else
            {
                bitmap = _cacheField.GetIndexBitmap(pivotCache, itemIndex).Item1;
                return true;
            }
        }

        bool PivotCacheDefinition.ICalculatedItemOwner.IsCalculatedItem(PivotCacheDefinition pivotCache, int index, bool isOriginalItem)
        {
            index = isOriginalItem ? GetCacheItemIndexFromItemIndex(index) : GetCacheItemIndexFromVisibleItemIndex(index);
            return index != -1 && _cacheField.IsCalculatedItem(index);
        }

        /// <summary>
        /// Linear search for the first item pointing at cacheItemIndex. When none does, the
        /// argument itself is returned. For example, items with cache indexes [2, 0, 1] and
        /// argument 0 return 1.
        /// </summary>
        internal int GetItemIndex(int cacheItemIndex)
        {
            for (int i = 0, count = GetFieldItemCount(); i < count; i++)
            {
                if (GetFieldItem(i).CacheItemIndex == cacheItemIndex)
                {
                    return i;
                }
            }
            return cacheItemIndex;
        }

        /// <summary>
        /// A cache index below the cache field's Count becomes a Data item. Anything else becomes a
        /// Total1 item with cache index -1.
        /// </summary>
        internal PivotFieldItem CreatePivotFieldItem(PivotCacheField cacheField, int cacheItemIndex)
        {
            if (cacheItemIndex < cacheField.Count)
            {
                return new PivotFieldItem(PivotItemType.Data, cacheItemIndex);
            }
            else
            {
                return new PivotFieldItem(PivotItemType.Total1, -1);
            }
        }

        /// <summary>
        /// Removes every Total1 to Total12 item, walking backwards so removals do not shift the
        /// indexes still to visit. Then, if DefaultSubtotal is set, adds one Total1 item when no
        /// per-function flag is set, or else one item per set function in this fixed order: Sum,
        /// Count numbers, CountA, Average, Max, Min, Product, StdDev, StdDevP, Var, VarP.
        /// </summary>
        internal void GenerateSubtotalItems()
        {
            //remove subtotal items
            for (var i = _fieldItems._size - 1; i >= 0; i--)
            {
                var t = _fieldItems._innerArray[i].Type;
                if (t >= PivotItemType.Total1 && t <= PivotItemType.Total12)
                {
                    this.RemoveAt(i);
                }
            }

            var subtotals = _options;
            if ((subtotals & PivotFieldOptions.DefaultSubtotal) != 0)
            {
                //How it doesn't has type.
                if (subtotals == 0 || (subtotals & (PivotFieldOptions.DefaultSubtotal | SUBTOTAL_FUNCTIONS)) == PivotFieldOptions.DefaultSubtotal)
                {
                    var fieldItem = new PivotFieldItem(PivotItemType.Total1);
                    this.Add(ref fieldItem);
                }
                else
                {

                    if ((subtotals & PivotFieldOptions.SumSubtotal) != 0)
                    {
                        //SumSubtotal
                        var fieldItem = new PivotFieldItem(PivotItemType.Total2);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.CountSubtotal) != 0)
                    {
                        //CountSubtotal
                        var fieldItem = new PivotFieldItem(PivotItemType.Total8);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.CountASubtotal) != 0)
                    {
                        var fieldItem = new PivotFieldItem(PivotItemType.Total3);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.AvgSubtotal) != 0)
                    {
                        //Average
                        var fieldItem = new PivotFieldItem(PivotItemType.Total4);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.MaxSubtotal) != 0)
                    {
                        //MaxSubtotal
                        var fieldItem = new PivotFieldItem(PivotItemType.Total5);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.MinSubtotal) != 0)
                    {
                        //MinSubtotal
                        var fieldItem = new PivotFieldItem(PivotItemType.Total6);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.ProductSubtotal) != 0)
                    {
                        var fieldItem = new PivotFieldItem(PivotItemType.Total7);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.StdDevSubtotal) != 0)
                    {
                        var fieldItem = new PivotFieldItem(PivotItemType.Total9);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.StdDevPSubtotal) != 0)
                    {
                        var fieldItem = new PivotFieldItem(PivotItemType.Total10);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.VarSubtotal) != 0)
                    {
                        var fieldItem = new PivotFieldItem(PivotItemType.Total11);
                        this.Add(ref fieldItem);
                    }

                    if ((subtotals & PivotFieldOptions.VarPSubtotal) != 0)
                    {
                        var fieldItem = new PivotFieldItem(PivotItemType.Total12);
                        this.Add(ref fieldItem);
                    }
                }
            }
        }

        /// <summary>
        /// Calculated fields get Sum and group fields get Count. Other fields get Sum only when the
        /// shared items are Number or Integer without MixedType, and are either not SemiMixedTypes
        /// or include Blank; otherwise Count. For example, Number|SemiMixedTypes without Blank
        /// gives Count.
        /// </summary>
        internal ConsolidationFunction GetAutoConsolidationFunction(PivotCacheDefinition pivotCache)
        {
            var cacheField = CacheField;
            if (cacheField.IsCalculatedField)
            {
                // CT
                return ConsolidationFunction.Sum;
            }
            else if (cacheField.IsGroupField)
            {
                return ConsolidationFunction.Count;
            }
            else
            {
                var pivotSharedItemsAttributes = cacheField.GetPivotSharedItemsAttributes(pivotCache);

                if ((pivotSharedItemsAttributes & PivotSharedItemsAttributes.MixedType) == 0
                    && (pivotSharedItemsAttributes & (PivotSharedItemsAttributes.Number | PivotSharedItemsAttributes.Integer)) != 0)
                {
                    if ((pivotSharedItemsAttributes & PivotSharedItemsAttributes.SemiMixedTypes) == 0
                        || (pivotSharedItemsAttributes & PivotSharedItemsAttributes.Blank) != 0)
                    {
                        return ConsolidationFunction.Sum;
                    }
                }
                return ConsolidationFunction.Count;
            }
        }

        /// <summary>
        /// Filter this instance.
        /// </summary>
        /// <param name="dynamicArray">
        /// The dynamic array.
        /// </param>
        internal void Filter(DynamicArray<int> dynamicArray)
        {
            // Starts from a clean state: the reset clears the old filter array and the manual
            // filter before both are built again.
            this.ResetFilterIndexBitmapCache();

            if (!_isAppliedManualFilter)
            {
                this.ApplyManualFilter();
            }

            // When the incoming array has no storage, the manual filter alone becomes the filter,
            // which makes _filterItemIndexes the same reference as _manualFilterItemIndexes.
            // GetFilterIndexBitmap checks for that shared reference.
            if (dynamicArray._innerArray == null)
            {
                _filterItemIndexes = _manualFilterItemIndexes;
            }
            else
            {
                var intersectIndexes = ArrayHelper.Intersect(_manualFilterItemIndexes,
                    _manualFilterItemIndexes == null ? 0 : _manualFilterItemIndexes.Length, dynamicArray._innerArray,
                    dynamicArray._size, out var cnt);

                // A non-empty intersection is trimmed to its length. A non-null result with zero
                // length becomes the shared empty array, meaning nothing passes. A null result
                // leaves the field unfiltered, as the reset left it.
                if (cnt != 0)
                {
                    Array.Resize(ref intersectIndexes, cnt);
                    _filterItemIndexes = intersectIndexes;
                }
                else if (intersectIndexes != null)
                {
                    _filterItemIndexes = EmptyArray<int>.Instance;
                }
            }
        }

        /// <summary>
        /// Drops every filter-derived value: group sets, manual and combined filter arrays, display
        /// indexes, the filter bitmap, the visible bitmap, the children labels bitmap and the
        /// visible calculated item flag. It also tells the table to clear its cache for this
        /// orientation, so it needs PivotTable to be set. Filters must be applied again afterwards.
        /// </summary>
        internal void ResetFilterIndexBitmapCache()
        {
            _groupItemSets = default;
            _manualFilterItemIndexes = null;
            _isAppliedManualFilter = false;
            _filterIndexBitmap = null;
            _isAppliedFilterIndexBitmap = false;
            _filterItemIndexes = null;
            _displayFilterItemIndexes = null;
            _visibleBitmap = null;

            this.ResetChildrenLabelsFilterIndexBitmap();
            this.PivotTable.ClearFilterIndexBitmapCacheData(this.Orientation);
            _containsVisibleCalculatedItem = null;
        }

        internal void ResetChildrenLabelsFilterIndexBitmap()
        {
            _childrenLabelsFilterIndexBitmap = DynamicArray<int>.Invalid;
        }

        internal void ResetVisibleBitmap()
        {
            this._visibleBitmap = null;
        }

        internal bool IsFiltered()
        {
            // True while a combined filter array exists, even an empty one.
            return _filterItemIndexes != null;
        }

        internal bool IsFilteredOut(int itemIndex)
        {
            // Looks only at the manual filter and is false while there is none. The binary search
            // needs that array to be ascending.
            return _manualFilterItemIndexes != null && Array.BinarySearch(_manualFilterItemIndexes, itemIndex) < 0;
        }

        /// <summary>
        /// Applies the manual filter
        /// Updates <see cref="_manualFilterItemIndexes"/>.
        /// </summary>
        private void ApplyManualFilter()
        {
            if (!_isAppliedManualFilter)
            {
                var cacheField = CacheField;
                if (cacheField != null)
                {
                    // Makes sure the item list is populated before it is indexed by position
                    // below.
                    EnsureCacheLoaded();

                    PivotCacheDefinition pivotCache = this.PivotTable.PivotCache;
                    PivotFieldItem[] innerArray = _fieldItems._innerArray;

                    if (cacheField.IsGroupFieldFilteredByValue())
                    {
                        bool hasHiddenItem = false;
                        var dynamicArray = new DynamicArray<int>(0);
                        for (int i = 0, itemCount = cacheField.ItemCount; i < itemCount; i++)
                        {
                            // Unused shared items are skipped, so they never appear in the filter
                            // whatever their group's visibility.
                            if (cacheField.GetSharedItemValue(i).IsUnusedItem == false)
                            {
                                int groupIndex = cacheField.GetGroupIndexForItemIndex(pivotCache, i);
                                int fieldItemIndex = GetItemIndexFromCacheItemIndex(groupIndex);
                                bool visible = innerArray[fieldItemIndex].Visible;
                                hasHiddenItem = hasHiddenItem || !visible;

                                if (visible)
                                {
                                    dynamicArray.Add(i);
                                }
                            }
                        }
                        _manualFilterItemIndexes = hasHiddenItem ? dynamicArray.ToArray() : null;
                    }
                    else
                    {
                        _manualFilterItemIndexes = null;
                        for (int j = 0, jMax = cacheField.Count; j < jMax; j++)
                        {
                            PivotFieldItem pivotFieldItem = innerArray[j];
                            if (!pivotFieldItem.Visible)
                            {
                                var dynamicArrayVisible = new DynamicArray<int>(ArrayHelper.Generate(j));
                                j++;

                                for (; j < jMax; j++)
                                {
                                    pivotFieldItem = innerArray[j];
                                    if (pivotFieldItem.Visible)
                                    {
                                        dynamicArrayVisible.Add(j);
                                    }
                                }
                                _manualFilterItemIndexes = dynamicArrayVisible.ToArray();
                                break;
                            }
                        }
                    }
                }

                _isAppliedManualFilter = true;
            }
        }

        /// <summary>
        /// Applies the manual filter.
        /// </summary>
        /// <param name="itemIndex">
        /// Index of the item.
        /// </param>
        internal void ApplyManualFilter(int itemIndex)
        {
            ResetFilterIndexBitmapCache();
            if (itemIndex >= 0)
            {
                if (this.CacheField.IsGroupFieldFilteredByValue())
                {
                    var dynamicArray = new DynamicArray<int>(0);
                    var pivotCache = this.PivotTable.PivotCache;
                    var pivotCacheField = pivotCache[this.CacheField.BaseField];

                    for (int i = 0, itemCount = pivotCacheField.ItemCount; i < itemCount; i++)
                    {
                        if (this.CacheField.GetGroupIndexForItemIndex(pivotCache, i) == itemIndex)
                        {
                            dynamicArray.Add(i);
                        }
                    }
                    this._manualFilterItemIndexes = dynamicArray.ToArray();
                }
                else
                {
                    this._manualFilterItemIndexes = new[] { itemIndex };
                }

                var intersectItemIndexes = ArrayHelper.Intersect(_manualFilterItemIndexes,
                    _manualFilterItemIndexes == null ? 0 : _manualFilterItemIndexes.Length,
                    _filterItemIndexes, _filterItemIndexes == null ? 0 : _filterItemIndexes.Length, out var cnt);

                if (cnt != 0)
                {
                    Array.Resize(ref intersectItemIndexes, cnt);
                    this._filterItemIndexes = intersectItemIndexes;
                }
                else if (intersectItemIndexes != null)
                {
                    _filterItemIndexes = EmptyArray<int>.Instance;
                }
            }
            else
            {
                _manualFilterItemIndexes = null;
            }

            _isAppliedManualFilter = true;
        }

        internal bool IsAppliedFilterIndexBitmap
        {
            get { return _isAppliedFilterIndexBitmap; }
        }

        /// <summary>
        /// For External
        /// </summary>
        internal int DirectFieldItemCount
        {
            // The raw item count; unlike GetFieldItemCount it never builds items on demand.
            get { return _fieldItems._size; }
        }

        /// <summary>
        /// Builds the filter bitmap once per reset. It intersects the manual filter with the
        /// combined filter, then merges the index bitmaps of all passing items. Null means
        /// unrestricted and an empty array means nothing passes. For a group field that is not
        /// filtered by value and has no mapping indexes, the base field's bitmap is intersected in.
        /// </summary>
        internal virtual int[] GetFilterIndexBitmap()
        {
            if (!_isAppliedFilterIndexBitmap)
            {
                if (!_isAppliedManualFilter)
                {
                    ApplyManualFilter();
                }

                int intersectUniqeLength;
                int[] intersectItemIndexes;
                var cacheField = CacheField;

                bool isGroupFieldFilteredByValue = cacheField.IsGroupFieldFilteredByValue();

                // When Filter stored the manual filter itself as the combined filter, the two
                // arrays are the same reference and intersecting them is skipped.
                if (_manualFilterItemIndexes == _filterItemIndexes)
                {
                    intersectItemIndexes = _filterItemIndexes;
                    intersectUniqeLength = _filterItemIndexes == null ? 0 : _filterItemIndexes.Length;
                }
                else
                {
                    intersectItemIndexes = ArrayHelper.Intersect(_manualFilterItemIndexes,
                        _manualFilterItemIndexes == null ? 0 : _manualFilterItemIndexes.Length,
                        _filterItemIndexes, _filterItemIndexes == null ? 0 : _filterItemIndexes.Length, out intersectUniqeLength);
                }

                if (intersectItemIndexes == null)
                {
                    _filterIndexBitmap = null;
                }
                else if (intersectUniqeLength == 0)
                {
                    _filterIndexBitmap = EmptyArray<int>.Instance;
                }
                else
                {
                    int[] mergedResult = EmptyArray<int>.Instance;
                    int mergedResultLength = 0;

                    var fieldItems = _fieldItems._innerArray;
                    var pivotCache = this.PivotTable.PivotCache;
                    var parentPivotCache = isGroupFieldFilteredByValue ? pivotCache[cacheField.BaseField] : null;

                    for (int i = 0; i < intersectUniqeLength; i++)
                    {
                        DynamicArray<int> itemBitmaps;

                        if (isGroupFieldFilteredByValue)
                        {
                            // In this mode the filter holds base shared item indexes, so the
                            // bitmaps come from the base cache field.
                            itemBitmaps = parentPivotCache.GetSharedItemsIndexBitmap(pivotCache, intersectItemIndexes[i]);
                        }
                        else
                        {
                            var fieldItem = fieldItems[intersectItemIndexes[i]];

                            // For MissingItem
                            if (fieldItem.Missing)
                            {
                                // Missing items point at no cache data, so they add nothing to the
                                // union.
                                continue;
                            }
                            itemBitmaps = cacheField.GetIndexBitmap(pivotCache, fieldItem.CacheItemIndex).Item1;
                        }

                        mergedResult = ArrayHelper.MergeUniqueValues(mergedResult, mergedResultLength, itemBitmaps._innerArray, itemBitmaps._size);

                        //非null
                        if (mergedResult != null)
                        {
                            mergedResultLength = mergedResult.Length;
                        }
                    }

                    _filterIndexBitmap = mergedResult;
                }

                //Check CalcizeItems of ParentField.
                bool hasParentCalcItem = !isGroupFieldFilteredByValue && cacheField.IsGroupField && cacheField.GetMappingIndexes() == null;
                // The base field's bitmap is computed, or taken from its cache, only in that group
                // case; null means there is nothing more to intersect.
                int[] parentFilterBitmaps = hasParentCalcItem
                                            ? this.PivotTable.GetFieldCore(cacheField.BaseField).GetFilterIndexBitmap()
                                            : null;

                //Merge ParentFilterBitmaps
                if (parentFilterBitmaps != null)
                {
                    // An unrestricted own result simply takes the base field's restriction.
                    if (_filterIndexBitmap == null)
                    {
                        _filterIndexBitmap = parentFilterBitmaps;
                    }
                    else
                    {
                        _filterIndexBitmap = ArrayHelper.Intersect(_filterIndexBitmap, _filterIndexBitmap.Length, parentFilterBitmaps, parentFilterBitmaps.Length, out intersectUniqeLength);
                        if(intersectUniqeLength == 0)
                        {
                            _filterIndexBitmap = EmptyArray<int>.Instance;
                        }
                        else
                        {
                            Array.Resize(ref _filterIndexBitmap, intersectUniqeLength);
                        }
                    }
                }
                _isAppliedFilterIndexBitmap = true;
            }
            return _filterIndexBitmap;
        }

        internal virtual void SetCaption(int index, string value)
        {
            // Changing the caption does not reset the name map, so GetFieldItemIndexByName keeps
            // what it already stored.
            _fieldItems._innerArray[index].Caption = value;
        }

        /// <summary>
        /// Inserts a calculated Data item just before the last item, which is normally the Total1
        /// subtotal, and returns that position. For example, [D, D, D, D, Total1] receives it at
        /// index 4. The calculated item flag is set to true directly.
        /// </summary>
        internal int AddCalculatedItem(int cacheItemIndex)
        {
            var calculatedFieldItem = new PivotFieldItem(PivotItemType.Data, cacheItemIndex, PivotFieldItemOptions.CalculatedMember);
            int insertIndex = _fieldItems.Length - 1;// 1 when Total1
            _fieldItems.Insert(insertIndex, calculatedFieldItem);
            this.ClearFieldItemCache();
            _containsCalculatedItem = true;
            return insertIndex;
        }

        /// <summary>
        /// Removes items that point at cacheItemIndex and lowers every larger cache index by one,
        /// so the items match a cache without that entry. Walking backwards keeps removals from
        /// skipping items. For example, cache indexes [0, 3, 1, 2] with argument 1 become [0, 2,
        /// 1].
        /// </summary>
        internal void RemoveItem(int cacheItemIndex)
        {
            var innerArray = _fieldItems._innerArray;

            for (int i = _fieldItems.Length - 1; i >= 0; i--)
            {
                if (innerArray[i].CacheItemIndex > cacheItemIndex)
                {
                    innerArray[i].CacheItemIndex--;
                }
                else if (innerArray[i].CacheItemIndex == cacheItemIndex)
                {
                    _fieldItems.RemoveAt(i);
                }
            }
            this.ClearFieldItemCache();
        }

        /// <summary>
        /// Replaces the item in place and patches the reverse map if it exists. Other position
        /// caches, such as the visible bitmap, keep their old contents.
        /// </summary>
        internal void UpdateFieldItem(int index, PivotFieldItem item)
        {
            _fieldItems._innerArray[index] = item;
            var cache = _cacheFieldItemToFieldItemMap;
            if (cache != null)
            {
                cache[item.CacheItemIndex] = index;
            }
        }

        internal void Insert(int index, PivotFieldItem item)
        {
            _fieldItems.Insert(index, item);
            this.ClearFieldItemCache();
        }

        internal void RemoveAt(int index)
        {
            _fieldItems.RemoveAt(index);
            this.ClearFieldItemCache();
        }

        /// <summary>
        /// Group fields only get their caches reset. For other fields the items are rebuilt against
        /// pivotCacheField. Without a mapping, or with no items, every cache item is recreated in
        /// comparer order, plus one Total1 when subtotals are shown. Otherwise each Data item is
        /// remapped through oldIndexesMapping (old cache index to new one) and marked Missing when
        /// unused. New cache items follow, and then the trailing non-data items are copied.
        /// </summary>
        internal virtual void UpdateFieldItems(PivotCacheField pivotCacheField, int[] oldIndexesMapping)
        {
            ResetFilterIndexBitmapCache();
            var cacheField = CacheField;
            if (cacheField.IsGroupField)
            {
                // no update.
            }
            else
            {
                var dst = new DynamicArray<PivotFieldItem>(0);
                var src = _fieldItems;
                int count = pivotCacheField.Count;
                bool[] usedCacheItems = new bool[count];
                bool recreateItems = oldIndexesMapping == null || this._fieldItems._size == 0;
                if (recreateItems)
                {
                    // The identity permutation, sorted by the comparer, gives the display order of
                    // the recreated items.
                    oldIndexesMapping = ArrayHelper.Generate(count);
                    var comparer = new PivotFieldItemComparer(this.PivotTable, null, pivotCacheField);
                    Array.Sort(oldIndexesMapping, comparer);

                    for (int i = 0; i < oldIndexesMapping.Length; i++)
                    {
                        dst.Add(CreatePivotFieldItem(pivotCacheField, oldIndexesMapping[i]));
                    }
                    //  Last Subtotals Item
                    if (this.ShowSubtotals && dst.Length > 0)
                    {
                        dst.Add(new PivotFieldItem(PivotItemType.Total1));
                    }
                }
                else
                {
                    var foundUnusedItem = false;
                    int dataItemEnd = -1;
                    int length = src.Length;

                    for (int i = 0; i < length; i++)
                    {
                        if (src._innerArray[i].Type == PivotItemType.Data)
                        {
                            int newCacheItemIndex = oldIndexesMapping[src._innerArray[i].CacheItemIndex];
                            bool isUnusedItem = pivotCacheField.GetSharedItemValue(newCacheItemIndex).IsUnusedItem;

                            src._innerArray[i].CacheItemIndex = newCacheItemIndex;
                            src._innerArray[i].Missing = isUnusedItem;

                            // Despite its name, the flag records whether any existing item is
                            // hidden; that decides below whether new items start hidden.
                            if (foundUnusedItem == false && src._innerArray[i].Visible == false)
                            {
                                foundUnusedItem = true;
                            }

                            usedCacheItems[newCacheItemIndex] = true;
                            dst.Add(src._innerArray[i]);
                        }
                        else
                        {
                            dataItemEnd = i;
                            break;
                        }
                    }
                    // New items are hidden only when some existing item was hidden and the filter
                    // does not include new items. For example, old cache items [2, 0, 1] with
                    // mapping [0, 2, 3] and four new cache items become [3, 0, 2], and new item 1
                    // is appended before Total1.
                    bool isVisibleExcludeNewItem = foundUnusedItem && this.IncludeNewItemsInFilter == false;

                    for (int i = 0; i < count; i++)
                    {
                        if (usedCacheItems[i] == false)
                        {
                            PivotFieldItem newItem = CreatePivotFieldItem(pivotCacheField, i);
                            if (isVisibleExcludeNewItem)
                            {
                                newItem.Visible = false;
                            }
                            dst.Add(ref newItem);
                        }
                    }

                    // Trailing items are copied only when the first non-data item comes after at
                    // least one data item. A value of -1 means every item was Data.
                    if (0 < dataItemEnd)
                    {
                        for (int i = dataItemEnd; i < length; i++)
                        {
                            dst.Add(src._innerArray[i]);
                        }
                    }
                }
                _fieldItems = dst;
            }
            this.ClearFieldItemCache();
        }

        /// <summary>
        /// Does nothing while data items exist, and also for the data pseudo field. Otherwise it
        /// loads the shared items, then rebuilds group fields without sorting, and recreates other
        /// fields' items sorted through UpdateFieldItems with no mapping.
        /// </summary>
        internal void EnsureCacheLoaded()
        {
            if (this.GetDataFieldItemCount() == 0)
            {
                if (this.FieldIndex == PivotTableHelper.DATA_FIELD_INDEX)
                {
                    return;
                }

                this.CacheField.LoadPivotSharedItemsIfNull(this.PivotTable.PivotCache);

                if (this.CacheField.IsGroupField)
                {
                    this.RebuildFieldItems(sort: false);
                    return;
                }

                this.UpdateFieldItems(this.CacheField, null);
            }
        }

        /// <summary>
        /// For a group field, returns one list per group item. With mapping indexes, where entry i
        /// is the group item of base item i, each list gets the base indexes whose group item is
        /// visible. Visibility is looked up once per group item and kept in a nullable bool array.
        /// For example, mapping [1, 0, 1] with everything visible gives group 0 [1] and group 1 [0,
        /// 2]. Without mapping, each group item's index bitmap is used. Non-group fields get the
        /// default value.
        /// </summary>
        internal DynamicArray<DynamicArray<int>> GetGroupCacheItemIndexes()
        {
            if (_groupItemSets._innerArray == null)
            {
                var pivotCache = this.PivotTable.PivotCache;
                var cacheField = this.CacheField;

                if (cacheField != null && cacheField.IsGroupField)
                {
                    // GroupItemSet
                    int itemCount = cacheField.Count;
                    var dynamicArray = new DynamicArray<DynamicArray<int>>(itemCount);
                    for (int i = 0; i < itemCount; i++)
                    {
                        dynamicArray.Add(new DynamicArray<int>(0));
                    }
                    int[] mapppingIndexes = cacheField.GetMappingIndexes();
                    if (mapppingIndexes != null)
                    {
                        var bitmap = new bool?[GetFieldItemCount()];
                        for (int i = 0; i < mapppingIndexes.Length; i++)
                        {
                            int itemIndex = mapppingIndexes[i];
                            if(bitmap[itemIndex] == null)
                            {
                                bitmap[itemIndex] = IsVisible(pivotCache, GetItemIndexFromCacheItemIndex(itemIndex));
                            }
                            if(bitmap[itemIndex].Value)
                            {
                                dynamicArray._innerArray[itemIndex].Add(i);
                            }
                        }
                    }
                    else
                    {
                        dynamicArray = new DynamicArray<DynamicArray<int>>(itemCount);
                        dynamicArray._size = itemCount;
                        for (int i = 0; i < itemCount; i++)
                        {
                            dynamicArray._innerArray[i] = cacheField.GetIndexBitmap(pivotCache, i).Item1;
                        }
                    }
                    return _groupItemSets = dynamicArray;
                }
            }
            return _groupItemSets;
        }

        internal bool IsAutomaticSubtotal()
        {
            // True only when _functions is Automatic, since GetSubtotalFunction returns Automatic
            // for a null data field in that case alone.
            return this.GetSubtotalFunction(null, 0) == ConsolidationFunction.Automatic;
        }

        internal bool IsCustomSubtotal()
        {
            var subtotal = _functions;
            // True when _functions is numerically above Automatic, which means explicit functions
            // are set; None and Automatic give false.
            return (uint)subtotal <= (uint)ConsolidationFunction.Automatic ? false : true;
        }

        /// <summary>
        /// Empties the group sets and nulls their array, which makes GetGroupCacheItemIndexes build
        /// them again.
        /// </summary>
        internal void ClearCacheData()
        {
            _groupItemSets.Clear();
            _groupItemSets._innerArray = null;
        }

        /// <summary>
        /// Inserts newItemCount Data items right after the existing data items, with cache indexes
        /// that carry on from the data count. Subtotal items stay at the end. For example, three
        /// data items plus Total1 with two new items give cache indexes 3 and 4 before Total1. New
        /// items are hidden when IncludeNewItemsInFilter is off and an existing data item is
        /// hidden.
        /// </summary>
        internal void UpdateGroupFieldItems(int newItemCount)
        {
            ClearFieldItemCache();
            ResetFilterIndexBitmapCache();
            if (newItemCount > 0)
            {
                var oldfieldItems = _fieldItems;
                int dataItemIndex = GetDataFieldItemCount();
                int count = oldfieldItems.Length + newItemCount;

                bool visibleFlag;

                if (IncludeNewItemsInFilter == false)//No Existing DataItems(Missing)
                {
                    visibleFlag = true;
                    for (int j = 0; j < dataItemIndex; j++)
                    {
                        if (oldfieldItems._innerArray[j].Visible == false)
                        {
                            visibleFlag = false;
                            break;
                        }
                    }
                }
                else
                {
                    visibleFlag = true;
                }

                var newFielditems = new DynamicArray<PivotFieldItem>(count);
                newFielditems.Add(oldfieldItems._innerArray, 0, dataItemIndex);

                for (int i = 0; i < newItemCount; i++)
                {
                    newFielditems.Add(new PivotFieldItem(PivotItemType.Data, dataItemIndex + i)
                    {
                        //new item is hidden if the filter isn't with IncludeNewItemsInFilter and exists unselected item.
                        Visible = visibleFlag
                    });
                }

                for (int i = dataItemIndex, oldCount = oldfieldItems.Length; i < oldCount; i++)
                {
                    newFielditems.Add(oldfieldItems._innerArray[i]);
                }
                _fieldItems = newFielditems;
            }
        }

        //MemoryRecalculate
        internal void ReplaceFieldItems(DynamicArray<PivotFieldItem> fieldItems)
        {
            // Swaps in the given list as it is; no cache is reset here.
            _fieldItems = fieldItems;
        }

        /// <summary>
        /// Loads the shared items, clears the items, the group sets and the filter caches, and then
        /// creates one item per cache item in cache order. It optionally sorts them with the label
        /// comparer and ends by adding the subtotal items, so subtotals always come last.
        /// </summary>
        internal void RebuildFieldItems(bool sort)
        {
            var pivotTable = this.PivotTable;
            var cacheField = this.CacheField;

            cacheField.LoadPivotSharedItemsIfNull(this.PivotTable.PivotCache);

            this.ClearFieldItems();
            this.ClearCacheData();
            this.ResetFilterIndexBitmapCache();

            {
                for (int i = 0, cnt = cacheField.Count; i < cnt; i++)
                {
                    var fieldItem = CreatePivotFieldItem(cacheField, i);
                    this.Add(ref fieldItem);
                }
                if(sort)
                {
                    var comparer = new PivotFieldItemComparer(pivotTable, this, cacheField);
                    this.SortItems(comparer);
                }
            }

            this.GenerateSubtotalItems();
        }

        /// <summary>
        /// A page field with a single selected item (multiple selection off and an item index of 0
        /// or more) counts as hiding items whenever there is more than one item; that count
        /// includes subtotal items. Otherwise the field is hiding items if any data item before the
        /// first non-data item is not Visible.
        /// </summary>
        internal virtual bool ContainsHiddenItem()
        {
            // Need to check whether the page filed is filtered, but other fields are not filtered.
            var cnt = this.GetFieldItemCount();
            if (this.Orientation == PivotFieldOrientation.Page)
            {
                var pivotTable = this.PivotTable;
                // A page field's Position is used as its index in the table's page field list.
                var pageField = pivotTable.GetPageField(this.Position);
                if (this.MultipleItemSelectionAllowed == false)
                {
                    var itemIndex = pageField._itemIndex;
                    if (itemIndex >= 0)
                    {
                        return cnt > 1;
                    }
                }
            }

            for (int i = 0; i < cnt; i++)
            {
                var item = this.GetFieldItem(i);
                if (item.Type != PivotItemType.Data)
                {
                    break;
                }
                if (item.Visible == false)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives backupField independent copies of the items, the reverse map, the visible bitmap
        /// and the per-item bitmaps. RestoreFieldItems, called on the backup, later hands those
        /// arrays to the original field by reference, not as copies.
        /// </summary>
        internal void BackupFieldItems(PivotField backupField)
        {
            backupField._fieldItems = _fieldItems.Clone();
            backupField._cacheFieldItemToFieldItemMap = ArrayHelper.Clone(_cacheFieldItemToFieldItemMap);
            backupField._visibleBitmap = ArrayHelper.Clone(_visibleBitmap);

            var cnt = _fieldItemIndexBitmaps?.Length ?? 0;
            if (cnt > 0)
            {
                backupField._fieldItemIndexBitmaps = new (DynamicArray<int>, bool, DynamicArray<int>)[cnt];

                for (int i = 0; i < cnt; i++)
                {
                    backupField._fieldItemIndexBitmaps[i] = (_fieldItemIndexBitmaps[i].Item1.Clone(),
                                                             _fieldItemIndexBitmaps[i].Item2,
                                                             _fieldItemIndexBitmaps[i].Item3.Clone());
                }
            }
        }

        internal void RestoreFieldItems(PivotField originField)
        {
            // Assigns references, so after the call both fields share the same item list and
            // caches.
            originField._fieldItems = _fieldItems;
            originField._cacheFieldItemToFieldItemMap = _cacheFieldItemToFieldItemMap;
            originField._visibleBitmap = _visibleBitmap;
            originField._fieldItemIndexBitmaps = _fieldItemIndexBitmaps;
        }

        /// <summary>
        /// Determines whether the specified item index is filter in.
        /// </summary>
        /// <param name="itemIndex">The item index.</param>
        /// <returns>
        /// <c>true</c> if the specified item index is filter in; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsFilterIn(int itemIndex)
        {
            // True for every item while the field is not filtered; otherwise a binary search in
            // the ascending filter array.
            return _filterItemIndexes == null || !(Array.BinarySearch(_filterItemIndexes, 0, _filterItemIndexes.Length, itemIndex) < 0);
        }

        internal bool IsLastField()
        {
            // True when Position is the last index on the field's axis; fields not on rows are
            // counted against the column fields.
            return this.Position == (Orientation == PivotFieldOrientation.Row ? this.PivotTable.RowFieldCount : this.PivotTable.ColumnFieldCount) - 1;
        }

        /// <summary>
        /// Asks the table for the combined label filter bitmap of the fields after this one
        /// (Position + 1) on its axis and caches it until a reset. When the table reports
        /// calculated items, the calculated item flag is set to true.
        /// </summary>
        internal DynamicArray<int> GetChildrenLabelsFilterIndexBitmap()
        {
            var indexBitmap = _childrenLabelsFilterIndexBitmap;
            if (indexBitmap.IsInvalid())
            {
                PivotTable pivotTable = this.PivotTable;
                var (cachedIndexBitmap, containsCalcItem) = pivotTable.GetLabelsFilterIndexBitmapCore(Orientation == PivotFieldOrientation.Row, Position + 1);
                indexBitmap = cachedIndexBitmap;
                if(containsCalcItem)
                {
                    _containsCalculatedItem = true;
                }
                return _childrenLabelsFilterIndexBitmap = indexBitmap;
            }
            return indexBitmap;
        }

        internal int GetDefaultNumberFormat(ConsolidationFunction consolidationFunction)
        {
            // CT
            if(consolidationFunction == ConsolidationFunction.Count || consolidationFunction == ConsolidationFunction.CountNumbers)
            {
                return Int32.MinValue;
            }
            return DisplayNumberFormatId;
        }
    }
}
