/*
 * Presents the calculated items of one pivot field as IPivotItem views over a list of PivotItem3
 * entries, and adds or removes them through the pivot cache definition. Every public member first
 * runs CheckAndUpdateCalcItem, which compares the list's captions with the items the cache records
 * for this field and rebuilds the list from the pivot table when they differ. Add and Remove then
 * update the cache, reorder or refresh dependent tables, and patch the local list so that each
 * entry's Index follows the item's position in the cache field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class CalculatedItems : ICalculatedItems
    {
        private List<PivotItem3> _dataList;

        private readonly PivotFieldAdapter _pivotField;

        private readonly PivotCache2 _pivotCacheDefinition;

        public CalculatedItems(List<PivotItem3> dataList, PivotFieldAdapter field)
        {
            _dataList = dataList;
            _pivotField = field;
            _pivotCacheDefinition = field.Model.PivotTable.CacheDefinition;
        }

        /// <inheritdoc />
        public IPivotItem this[int index]
        {
            get
            {
                CheckAndUpdateCalcItem();
                return new PivotItemAdapter(_dataList[index]);
            }
        }

        /// <inheritdoc />
        public IPivotItem this[string itemName]
        {
            get
            {
                CheckAndUpdateCalcItem();
                // The caption match ignores case; a missing name gives null rather than an
                // exception.
                var querItem = _dataList.Find(match => string.Equals(match.Caption, itemName, StringComparison.OrdinalIgnoreCase));
                if (querItem == null)
                { return null; }
                else
                {
                    return new PivotItemAdapter(querItem);
                }
            }
        }

        /// <inheritdoc />
        public int Count
        {
            get
            {
                CheckAndUpdateCalcItem();
                return _dataList.Count;
            }
        }

        /// <inheritdoc />
        public IPivotItem Add(string name, string formula)
        {
            // The list is brought in line with the cache first, so the new item is appended to an
            // up-to-date list.
            CheckAndUpdateCalcItem();
            if (formula.StartsWith("="))
            {
                formula = formula.Substring(1);
            }
            // After a leading '=' is dropped, the formula is converted against this field's name,
            // and its references are then registered against the cache's item captions.
            string fieldValue = _pivotField.Model.PivotTable.Sheet.GetNameFormula(formula, _pivotField.Name);
            _pivotField.Model.PivotTable.Sheet.SetNameReference(fieldValue, _pivotField.Name, _pivotCacheDefinition.ItemCaptions);

            _pivotCacheDefinition.AddItem(name, fieldValue, _pivotField.Model.FieldIndex);
            _pivotCacheDefinition.OrderCalculatedItems();
            (_pivotField.Model.PivotTable.Sheet.DataTables as IPivotTable2).RefreshTablesForCache(_pivotCacheDefinition);

            PivotItem3 calcItem = new PivotItem3(_pivotField.Model);
            // The new item's Index is the last position in the cache field's item list; for
            // example it is 4 when that field now holds five items.
            calcItem.Index = _pivotCacheDefinition.Fields[_pivotField.Model.FieldIndex].Items.Count - 1;

            _dataList.Add(calcItem);
            return new PivotItemAdapter(calcItem);
        }

        /// <inheritdoc />
        public void Remove(string itemName)
        {
            CheckAndUpdateCalcItem();
            PivotItem3 calcItem = null;

            foreach (PivotItem3 item in _dataList)
            {
                if (string.Equals(item.Caption, itemName, StringComparison.OrdinalIgnoreCase))
                {
                    calcItem = item;
                    break;
                }
            }

            if (calcItem == null)
            {
                return;
            }
            // The cache item is removed by its position within this field.
            _pivotCacheDefinition.RemoveItem(_pivotField.Model.FieldIndex, calcItem.Index);

            (_pivotField.Model.PivotTable.Sheet.DataTables as IPivotTable2).RefreshTablesForCache(_pivotCacheDefinition);

            _dataList.Remove(calcItem);

            // Entries after the removed one shift down by one to match the cache; for example,
            // with indexes 3, 4 and 5, removing 4 turns 5 into 4.
            foreach (PivotItem3 item in _dataList)
            {
                if (item.Index > calcItem.Index)
                {
                    item.Index--;
                }
            }
        }

        /// <inheritdoc />
        public IEnumerator<IPivotItem> GetEnumerator()
        {
            CheckAndUpdateCalcItem();
            // Count is re-read on each pass and each this[i] re-runs the sync, so the list may be
            // rebuilt during enumeration.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Rebuilds _dataList from the pivot table when the list's captions and the cache's
        /// formatted item keys for this field differ, and empties it when the cache has no items
        /// for the field. On a rebuild the list passed to the constructor is replaced, not edited.
        /// </summary>
        void CheckAndUpdateCalcItem()
        {
            if (_pivotCacheDefinition.ItemsByField.ContainsKey(_pivotField.Model.FieldIndex))
            {
                var items = _pivotCacheDefinition.ItemsByField[_pivotField.Model.FieldIndex];
                List<string> ls = new List<string>();
                foreach (PivotItem3 item in _dataList)
                {
                    ls.Add(item.Caption);
                }
                bool flag = false;
                PivotField fields = _pivotCacheDefinition.Fields[_pivotField.Model.FieldIndex];
                foreach (var item in items)
                {
                    string val = _pivotCacheDefinition.FormatItemValue(fields, item.Key);
                    // Each matched caption is removed once, so duplicates must match in number; a
                    // key with no remaining caption stops the scan.
                    if (ls.Contains(val))
                    {
                        ls.Remove(val);
                    }
                    else
                    {
                        flag = true;
                        break;
                    }
                }
                // Example: captions A and B against keys A and C fail on C; captions A and B
                // against key A leave B over. Either case rebuilds the list.
                if (flag || ls.Count > 0)
                {
                    _dataList = _pivotField.Model.PivotTable.GetFieldItems(_pivotField.Model);
                }
            }
            else
            {
                _dataList = new List<PivotItem3>();
            }
        }
    }
}
