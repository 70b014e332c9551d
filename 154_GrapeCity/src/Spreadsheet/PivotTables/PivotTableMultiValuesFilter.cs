/*
 * Filters a pivot field against a list of chosen text values. Each value becomes an equality
 * criterion, which is also tagged as numeric when the workbook culture can parse it as a number.
 * Every data item, or every shared item for a value-filtered group field, is then tested through
 * PivotTableCustomFilter.IsMatched. The resulting index list goes to the field, and
 * ApplyValueFiler follows the same measure-field and bitmap-refresh rules as the dynamic filter.
 */
using GrapeCity.CalcEngine;
using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal class PivotTableMultiValuesFilter : MultiValuesFilter, IPivotTableFilter
    {
        #region constructors

        public PivotTableMultiValuesFilter()
            : base()
        {
        }

        internal PivotTableMultiValuesFilter(PivotTableMultiValuesFilter originFilter)
            : base(originFilter)
        {
        }

        #endregion

        #region methods
        public override Filter Clone()
        {
            return new PivotTableMultiValuesFilter(this);
        }

        /// <summary>
        /// Exposes the first chosen text as this filter's primary value.
        /// </summary>
        internal override IPrimitiveValue GetPrimitiveValue1()
        {
            return new PrimitiveValue(this.GetTextItem(0));
        }

        #endregion

        #region IPivotTableFilter
        
        /// <summary>
        /// Each filter value is matched as an equality test against every item, and the matching
        /// indexes are combined. An item that equals more than one value is added only once.
        /// </summary>
        public void Apply(PivotField pivotField, PivotFilter pivotFilter)
        {
            //the indexes matched.
            DynamicArray<int> indexMatched = new DynamicArray<int>(0);

            int filteredValuesLength = _filteredValuesLength;
            var worksheet = (pivotField.PivotTable as SpreadsheetPivotTable).Worksheet;
            PivotCacheField cacheField = pivotField.CacheField;
            bool groupFieldFilterByValueOnly = cacheField.IsGroupFieldFilteredByValue(); 
            
            // The added array is sized to the same count used by both scan loops, so its indexes
            // match theirs.
            int fieldItemCount = groupFieldFilterByValueOnly ? cacheField.ItemCount : pivotField.GetFieldItemCount();
            bool[] added = new bool[fieldItemCount];
            var strArray = this._filteredValues;
            // An empty value list with FilterByBlank set becomes a single empty-string value, so
            // blank items can match.
            if (filteredValuesLength == 0 && this.FilterByBlank)
            {
                filteredValuesLength = 1;
                strArray = new[] { "" }; 
            }
            for (int i = 0; i < filteredValuesLength; i++)
            {
                CustomFilterCriteria criteria1 = new CustomFilterCriteria(CustomFilterOperator.Equals, strArray[i]);
                double dValue;
                // Parses with the workbook set's culture and allows thousands separators. For
                // example, "1,000" under a culture that groups with commas gives 1000, and the
                // criterion then compares numerically as well as by text.
                if (Double.TryParse(strArray[i], NumberStyles.Float | NumberStyles.AllowThousands, worksheet.Workbook.WorkbookSet.Culture, out dValue))
                {
                    criteria1._criteria._useTextAsNumeric = true;
                    criteria1._criteria._dStringValue = dValue;
                }
                if (groupFieldFilterByValueOnly)
                {
                    for (int j = 0; j < fieldItemCount; j++)
                    {
                        var sourceValue = cacheField.GetSharedItemValue(j);
                        // The added check keeps an item that equals several chosen values from
                        // being listed twice.
                        if (!added[j] && PivotTableCustomFilter.IsMatched(ref criteria1._criteria, ref Criteria.Default, sourceValue, pivotFilter._useWholeDay, false))
                        {
                            added[j] = true;
                            indexMatched.Add(j);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < fieldItemCount; j++)
                    {
                        var item = pivotField.GetFieldItem(j);
                        if (item.Type == PivotItemType.Data)
                        {
                            var sourceValue = pivotField.GetCaption(j);
                            if (!added[j] && PivotTableCustomFilter.IsMatched(ref criteria1._criteria, ref Criteria.Default, sourceValue, pivotFilter._useWholeDay, false))
                            {
                                added[j] = true;
                                indexMatched.Add(j);
                            }
                        }
                    }
                }
            }

            // If every item matched, a default array is passed to clear the filter instead of
            // listing every index.
            pivotField.Filter(indexMatched._size == fieldItemCount ? default(DynamicArray<int>) : indexMatched); //reset filter
        }

        /// <summary>
        /// Returns false without changing anything when the pivot filter targets a measure field.
        /// Otherwise it rebuilds node bitmaps when the field was or becomes filtered, and it
        /// reports whether the field is filtered now.
        /// </summary>
        bool IPivotTableFilter.ApplyValueFiler(PivotFilter pivotFilter, PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode[] nodes, int count)
        {
            if (pivotFilter._measureField >= 0)
            {
                return false;
            }
            PivotField field = nodes[0].Field;
            bool filtered = field.IsFiltered();
            this.Apply(field, pivotFilter);
            var currFiltered = field.IsFiltered();
            if (currFiltered || filtered)
            {
                PivotTableAutoFilter.UpdateIndexBitmapFromGroupFieldSharedItems(pivotCache, nodes, count);
            }
            return currFiltered;
        }
        #endregion
    }
}
