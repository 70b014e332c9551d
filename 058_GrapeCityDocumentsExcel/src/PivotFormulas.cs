/*
 * Lists the calculated items of a pivot table's cache as PivotFormula objects, creating a new one
 * for each index with no bounds check and taking Count from the cache's CalculatedItems list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class PivotFormulas : IPivotFormulas
    {
        private readonly PivotTable2 _table;


        public PivotFormulas(PivotTable2 table)
        {
            _table = table;
        }

        /// <inheritdoc />
        public IPivotFormula this[int Index] => new PivotFormula(_table.CacheDefinition, Index);

        /// <inheritdoc />
        public int Count => _table.CacheDefinition.CalculatedItems.Count;

        /// <inheritdoc />
        public IEnumerator<IPivotFormula> GetEnumerator()
        {
            // Count is read on each pass.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
