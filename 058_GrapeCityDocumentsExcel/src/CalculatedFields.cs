/*
 * Exposes a pivot table's calculated fields as IPivotField views over a shared list of
 * PivotFieldInfo entries, and adds or removes such fields through the pivot cache definition. Each
 * index lookup wraps the stored entry in a new PivotFieldAdapter, so adapters are not kept between
 * calls. Add and Remove change both the cache definition and the shared list, which is the list
 * that Count and the indexers read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class CalculatedFields : ICalculatedFields
    {
        private readonly List<PivotFieldInfo> _dataList;

        private readonly PivotTable2 _pivotTableData;

        public CalculatedFields(List<PivotFieldInfo> dataList, PivotTable2 pivotTableData)
        {
            _dataList = dataList;
            _pivotTableData = pivotTableData;
        }

        /// <inheritdoc />
        public IEnumerator<IPivotField> GetEnumerator()
        {
            // Count includes unbound entries, but the loop yields only bound ones, so enumeration
            // may return fewer items than Count.
            for (int i = 0; i < Count; i++)
            {
                if (!_dataList[i].IsUnbound)
                {
                    yield return this[i];
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <inheritdoc />
        public IPivotField this[int index] => new PivotFieldAdapter(_dataList[index], false);

        /// <inheritdoc />
        public IPivotField this[string name]
        {
            get
            {
                // Scans every entry, unbound ones included, comparing SourceName with ordinal,
                // case-sensitive equality; the first match wins.
                for (int i = 0; i < Count; i++)
                {
                    var pivotField = this[i];
                    if (pivotField != null && pivotField.SourceName.Equals(name))
                        return pivotField;
                }
                // A missing name is reported by throwing rather than by returning null.
                throw new ArgumentOutOfRangeException();
            }
        }


        /// <inheritdoc />
        public int Count => _dataList.Count;

        /// <inheritdoc />
        public IPivotField Add(string name, string formula)
        {
            // A leading '=' is dropped, so '=Sales*2' and 'Sales*2' are stored alike.
            if (formula.StartsWith("="))
            {
                formula = formula.Substring(1);
            }
            // Names in the formula are resolved against the cache's field captions before the
            // field is added.
            _pivotTableData.Sheet.SetNameValues(formula, _pivotTableData.CacheDefinition.FieldCaptions);
            _pivotTableData.CacheDefinition.AddField(name, formula);
            // Fields are reordered and the tables that use this cache are invalidated before the
            // wrapper is built.
            _pivotTableData.CacheDefinition.OrderFields();
            (_pivotTableData.Sheet.DataTables as IPivotTable2).InvalidateTablesForCache(_pivotTableData.CacheDefinition);
            // The new field is taken to be the last entry of PivotFields, and it gets no
            // data-field model.
            PivotFieldInfo cachedField = new PivotFieldInfo(_pivotTableData.PivotFields[_pivotTableData.PivotFields.Count - 1], (DataFieldModel)null);
            _dataList.Add(cachedField);
            return new PivotFieldAdapter(cachedField, false);
        }

        /// <inheritdoc />
        public void Remove(string fieldName)
        {
            // Matching ignores case, as does the _dataList lookup below.
            PivotField2 pivotField = _pivotTableData.PivotFields.Find(matched => string.Equals(matched.CustomName, fieldName, StringComparison.OrdinalIgnoreCase));

            // An unknown name is ignored without error.
            if (pivotField == null)
            {
                return;
            }

            (_pivotTableData.Sheet.DataTables as IPivotTable2).ApplyFieldChangeForCache(_pivotTableData.CacheDefinition, pivotField.FieldIndex);

            // Tables using this cache are updated with the field's index first, while that index
            // still refers to the field; only then is the field removed from the cache definition.
            _pivotTableData.CacheDefinition.RemoveField(pivotField.CustomName);

            // The lookup ignores case so that it finds the same field matched above.
            int index = _dataList.FindIndex(x => string.Equals(x.Field.CustomName, fieldName, StringComparison.OrdinalIgnoreCase));
            _dataList.RemoveAt(index);
        }
    }
}
