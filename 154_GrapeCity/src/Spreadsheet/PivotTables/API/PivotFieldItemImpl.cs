/*
 * Exposes one item of a pivot field as an IPivotItem, identified only by its PivotField and the
 * item index within it. Each property looks up the PivotFieldItem again through GetFieldItem, so
 * it always sees the field's current state. Setters change the field or the pivot cache and then
 * call the table's NotifyUI, asking for the calc engine too unless the field is Hidden. Formula
 * and Delete act only on calculated items and refresh the pivot cache afterwards. DrillTo expands
 * or collapses detail between this item's field and a named field on the same axis, using the
 * cache's index bitmaps to find which deeper items share records with this one.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
namespace GrapeCity.Spreadsheet.PivotTables.API
{
    internal sealed class PivotFieldItemImpl : IPivotItem
    {
        readonly PivotField _pivotField;
        readonly int _index;
        readonly Worksheet _worksheet;
        /// <summary>
        /// Label cell area; it is Reference.Empty when the item was built through the two-argument
        /// constructor, and LabelRange then returns null.
        /// </summary>
        readonly Reference _labelRange;

        /// <summary>
        /// Used where no worksheet position is known: the worksheet is null and the label range
        /// empty.
        /// </summary>
        internal PivotFieldItemImpl(PivotField pivotField, int index)
            : this(pivotField, index, null, Reference.Empty)
        {
        }

        public PivotFieldItemImpl(PivotField pivotField, int index, Worksheet worksheet, Reference labelRange)
        {
            _pivotField = pivotField;
            _index = index;
            _worksheet = worksheet;
            _labelRange = labelRange;
        }

        public IRange LabelRange
        {
            get { return _labelRange.IsEmpty() ? null : new Spreadsheet.API.Range(_worksheet, _labelRange); }
        }

        public bool ShowDetail
        {
            get
            {
                // ShowDetail is stored inverted, as HideDetail on the field item.
                var ins = _pivotField.GetFieldItem(_index);
                return !ins.HideDetail;
            }
            set
            {
                // Comparing first means an unchanged assignment neither writes nor triggers a UI
                // refresh.
                if (ShowDetail != value)
                {
                    _pivotField.SetHideDetail(_index, !value);
                    // The calc engine is notified only when the field is placed on the table; for
                    // a Hidden field the detail state is still stored, but only the UI is told.
                    NotifyUI(_pivotField.Orientation != PivotFieldOrientation.Hidden);
                }
            }
        }

        public IPivotField Field
        {
            get
            {
                return new PivotFieldImpl(_pivotField);
            }
        }

        #region Visible
        //インデックス位置を 当該アイテムに合わせた PivotField.PivotFieldItem を取得する
        bool IPivotItem.Visible
        {
            get
            {
                var ins = _pivotField.GetFieldItem(_index); ;
                bool visible = ins.Visible;
                return visible;
            }
            set
            {
                // SetVisible reports whether anything changed, so NotifyUI runs only for real
                // changes.
                if (SetVisible(value))
                {
                    NotifyUI(_pivotField.Orientation != PivotFieldOrientation.Hidden);
                }
            }
        }

        /// <summary>
        /// Returns true only when the item's visibility was changed. A page field that does not
        /// allow multiple selected items refuses the change and returns false, as does an item that
        /// already has the requested value. After a change, both the field's cached filter index
        /// bitmap and the table's filter bitmap data for this orientation are cleared, so they are
        /// rebuilt from the new visibility.
        /// </summary>
        internal bool SetVisible(bool value)
        {
            if (_pivotField.Orientation == PivotFieldOrientation.Page && !_pivotField.MultipleItemSelectionAllowed)
            {
                return false;
            }

            var ins = _pivotField.GetFieldItem(_index);

            if (ins.Visible != value)
            {
                _pivotField.SetVisible(_index, value);
                _pivotField.ResetFilterIndexBitmapCache();
                _pivotField.PivotTable.ClearFilterIndexBitmapCacheData(_pivotField.Orientation);
                return true;
            }
            return false;
        }
        #endregion

        public int Index { get { return _index; } }

        #region Caption
        /// <summary>
        /// 表示用文字列
        /// </summary>
        public string Caption
        {
            get
            {
                // The table is cast to SpreadsheetPivotTable to reach its worksheet, which
                // FormatValue needs to turn the stored caption into display text.
                var workbook = (_pivotField.PivotTable as SpreadsheetPivotTable).Worksheet;
                return WorksheetPivotTableGenerator.FormatValue(workbook, _pivotField,
                                        _pivotField.GetCaption(_index));
            }
            set
            {
                // The comparison uses the formatted caption, so assigning the text already
                // displayed writes nothing and sends no notification.
                if (Caption != value)
                {
                    _pivotField.SetCaption(_index, value);
                    NotifyUI(_pivotField.Orientation != PivotFieldOrientation.Hidden);
                }
            }
        }

        public string SourceName
        {
            get
            {
                var workbook = (_pivotField.PivotTable as SpreadsheetPivotTable).Worksheet;
                var fieldItem = _pivotField.GetFieldItem(_index);
                // Unlike Caption, this formats the cache value at the item's CacheItemIndex, so a
                // renamed item still reports its source value.
                return WorksheetPivotTableGenerator.FormatValue(workbook, _pivotField,
                    _pivotField.GetValue(fieldItem.CacheItemIndex));
            }
        }

        #endregion

        public bool IsCalculated
        {
            get
            {
                var fieldItem = _pivotField.GetFieldItem(_index);

                return fieldItem.IsCalculatedItem;
            }
        }

        public string Formula
        {
            get
            {
                var pivotField = _pivotField;
                var pivotCache = pivotField.PivotTable.PivotCache;

                // Only calculated items have an entry among the cache's calculated items; for any
                // other item the lookup fails and the getter returns null.
                if (pivotField.CacheField.TryGetCalculatedItemIndex(
                    pivotCache,
                    pivotField.GetFieldItem(_index).CacheItemIndex,
                    out var calculatedItemIndex))
                {
                    return pivotCache.GetPivotCalculatedItem(calculatedItemIndex).Formula;
                }
                return null;
            }
            set
            {
                // Null or empty input is ignored, and so is any item that is not calculated.
                if (!string.IsNullOrEmpty(value))
                {
                    var pivotField = _pivotField;
                    var pivotCache = pivotField.PivotTable.PivotCache;
                    if (pivotField.CacheField.TryGetCalculatedItemIndex(
                        pivotCache,
                        _pivotField.GetFieldItem(_index).CacheItemIndex,
                        out var calculatedItemIndex))
                    {
                        var calculatedItem = pivotCache.GetPivotCalculatedItem(calculatedItemIndex);
                        // The check uses the value before a leading "=" is removed: with "A+B"
                        // stored, assigning "=A+B" differs, so "A+B" is written again and the
                        // cache refreshed.
                        if (calculatedItem.Formula != value)
                        {
                            calculatedItem.Formula =
                                value.StartsWith("=") ? value.Substring(1) : value;
                            // Refreshes the pivot cache after the change so the table's values are
                            // computed from the new formula.
                            pivotCache.Refresh(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the table; the flag says whether the calc engine is to be notified as well
        /// as the UI.
        /// </summary>
        void NotifyUI(bool notifyCalcEngine)
        {
            _pivotField.PivotTable.NotifyUI(notifyCalcEngine);
        }

        /// <summary>
        /// Only calculated items can be removed; for an ordinary item Delete does nothing. Removal
        /// goes through the pivot cache by the item's cache index, and the cache is then refreshed.
        /// </summary>
        public void Delete()
        {
            var pivotField = _pivotField;
            var fieldItem = pivotField.GetFieldItem(_index);

            if (fieldItem.IsCalculatedItem)
            {
                var pivotCache = pivotField.PivotTable.PivotCache;

                pivotCache.RemoveCalculateItem(pivotField.CacheField, fieldItem.CacheItemIndex);
                pivotCache.Refresh(true);
            }
        }

        public void DrillTo(string pivotItemName)
        {
            // The UI is refreshed only when DrillToInternal reports a change.
            if (DrillToInternal(pivotItemName))
            {
                _pivotField.PivotTable.NotifyUI();
            }
        }

        /// <summary>
        /// Recursively expands items on one axis from fieldPos down to endFieldPos. indexes holds
        /// the first count record indexes of the path from the drilled item; each item of the
        /// current field is intersected with them, and only items sharing at least one record are
        /// followed deeper.
        /// </summary>
        void SetShowDetail(PivotTable pivotTable, int[] indexes, int count, int fieldPos, int endFieldPos, int fieldItemIndex, bool isRow)
        {
            var curField = isRow ? pivotTable.GetRowField(fieldPos) : pivotTable.GetColumnField(fieldPos);

            // Each i serves both as the item index for GetIndexBitmap and for SetHideDetail.
            var countCount = curField.GetDataFieldItemCount();
            for (int i = 0; i < countCount; i++)
            {
                var indexesColumn = curField.GetIndexBitmap(pivotTable.PivotCache, i).Item1;

                // Intersect keeps record indexes present in both sets; only the first newCount
                // entries of newIndexes are valid.
                var newIndexes = ArrayHelper.Intersect(indexes, count, indexesColumn._innerArray, indexesColumn._size, out var newCount);
                if (newCount > 0)
                {
                    // Items of the target field itself are not changed. Example: this field at
                    // position 0 and the target at 2 give a call with fieldPos 1 and endFieldPos
                    // 2; matching items at position 1 are expanded, and the call at position 2
                    // changes nothing.
                    if (fieldPos < endFieldPos)
                    {
                        SetShowDetail(pivotTable, newIndexes, newCount, fieldPos + 1, endFieldPos, i, isRow);
                        // Cleared after the recursion returns, so deeper levels are set before
                        // their parent item.
                        curField.SetHideDetail(i, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when detail state was changed. The target field is looked up by name and
        /// must have this field's orientation, which must be Row or Column; otherwise nothing
        /// happens and false is returned. If the target lies deeper on the axis, detail is opened
        /// from this item down to it; otherwise one item of the target, this field or an outer one,
        /// is collapsed.
        /// </summary>
        internal bool DrillToInternal(string pivotItemName, int layoutIndex = -1)
        {
            var selfField = _pivotField;
            var pivotTable = selfField.PivotTable;

            var targetField = pivotTable.PivotFields[pivotItemName];
            if (targetField != null && targetField.Orientation == selfField.Orientation)
            {
                if (selfField.Orientation == PivotFieldOrientation.Row ||
                    selfField.Orientation == PivotFieldOrientation.Column)
                {
                    // Both fields are on the same axis at this point, so a larger Position means
                    // the target is nested below this field.
                    bool sameAxis = selfField.Position < targetField.Position;
                    if (sameAxis)
                    {
                        // Item1 of the bitmap lists the record indexes of this item; it seeds the
                        // recursive intersection.
                        var indexesColumn = selfField.GetIndexBitmap(pivotTable.PivotCache, _index).Item1;

                        SetShowDetail(pivotTable, indexesColumn._innerArray, indexesColumn._size, selfField.Position + 1,
                            targetField.Position, _index, selfField.Orientation == PivotFieldOrientation.Row);

                        // This item is expanded as well, so detail is open from it down to the
                        // target level.
                        selfField.SetHideDetail(_index, false);
                        return true;
                    }
                    else
                    {
                        int nodeIndex;
                        // When the target is this item's own field, this very item is collapsed.
                        if (selfField == targetField)
                        {
                            nodeIndex = _index;      // Hide detail user clicked.
                        }
                        else
                        {
                            var nodes = selfField.Orientation == PivotFieldOrientation.Row ? pivotTable.Layout.RowLayoutNodes : pivotTable.Layout.ColumnLayoutNodes;
                            // FindNode maps this item to an item of the target field using the
                            // axis's layout nodes and layoutIndex; a negative result means no
                            // match, and nothing is changed.
                            nodeIndex = pivotTable.Layout.FindNode(nodes._innerArray, nodes.Length, targetField, selfField, _index, layoutIndex);
                        }
                        if (nodeIndex >= 0)
                        {
                            targetField.SetHideDetail(nodeIndex, true);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
