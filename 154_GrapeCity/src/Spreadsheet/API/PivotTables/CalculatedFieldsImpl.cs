/*
 * Exposes only the calculated fields of one pivot table, both as a place to add new ones and as a
 * read-only field collection. Count and the integer indexer scan the pivot cache and skip every
 * field that is not calculated. The name indexer looks up any pivot field and then keeps it only
 * if it is calculated.
 */
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.PivotTables.API;

namespace GrapeCity.Spreadsheet.API.PivotTables
{
    internal class CalculatedFieldsImpl : ICalculatedFields, IPivotFields
    {
        private PivotTable _pivotTable;
        public CalculatedFieldsImpl(PivotTable pivotTable)
        {
            _pivotTable = pivotTable;
        }

        IPivotField ICalculatedFields.Add(string name, string formula)
        {
            // Returns null, without touching the pivot table, when either the name or the formula
            // is null or empty.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(formula)) return null;

            var cacheField = new SpreadsheetPivotCacheField(false) 
            { 
                Name = name, 
                Formula = formula 
            };

            return new PivotFieldImpl(_pivotTable.AddCalculatedField(cacheField));
        }

        int IPivotFields.Count
        {
            get
            {
                int retVal = 0;
                var pivotCache = _pivotTable.PivotCache;
                for (int i = 0, cnt = pivotCache.FieldCount; i < cnt; i++)
                { 
                    if (pivotCache[i].IsCalculatedField) retVal++;
                }
                return retVal;
            }
        }

        IPivotField IPivotFields.this[string name]
        {
            get
            {
                var pivotField = _pivotTable.PivotFields[name];
                if (pivotField != null)
                {
                    var field = pivotField.CacheField;
                    if (field != null && field.IsCalculatedField)
                        return new PivotFieldImpl(pivotField);
                }
                return null;
            }
        }

        /// <summary>
        /// Zero-based over calculated fields only. For cache fields [A, Calc1, B, Calc2], index 1
        /// skips A and B and returns Calc2. Negative or too-large indexes return null.
        /// </summary>
        IPivotField IPivotFields.this[int index]
        {
            get
            {
                int index2 = 0;
                var pivotCache = _pivotTable.PivotCache;
                for (int i = 0, cnt = pivotCache.FieldCount; i < cnt; i++)
                {
                    if (pivotCache[i].IsCalculatedField)
                    {
                        if (index2 == index) return new PivotFieldImpl(_pivotTable.GetField(i));
                        index2++;
                    }
                }
                return null;
            }
        }
    }
}
