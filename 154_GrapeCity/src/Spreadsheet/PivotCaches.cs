/*
 * Keeps pivot cache definitions in the order they are added; the indexer reads one back by that
 * position straight from the inner array.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    internal sealed class PivotCaches
    {
        private DynamicArray<PivotCacheDefinitionBase> _items;

        internal PivotCaches()
        {
            _items = new DynamicArray<PivotCacheDefinitionBase>(0);
        }

        internal void Add(PivotCacheDefinitionBase pivotCacheDef)
        {
            _items.Add(pivotCacheDef);
        }

        internal PivotCacheDefinitionBase this[int index] => _items._innerArray[index];
    }

}
