/*
 * Autofilter specialised for pivot fields. It acts as the factory that builds pivot-specific
 * filter objects, and it forwards Apply and ApplyValueFilter to the active filter of its first
 * column, which must implement IPivotTableFilter. ResetData walks every filter in every column.
 * The static helper rebuilds the per-node index bitmaps of a grouped field from its visible items,
 * and the dynamic and multi-value filters call it after they change a field's filter state.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal class PivotTableAutoFilter : AutoFilter, IFilterCreator
    {
        /// <summary>
        /// Uses an empty reference and no extra argument, since a pivot field filter is not tied to
        /// a worksheet range.
        /// </summary>
        internal PivotTableAutoFilter(IAutoFilterOwner container)
            : base(container, Reference.Empty, null)
        {

        }
        #region internal methods

        internal bool ApplyValueFilter(PivotFilter pivotFilter, PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode[] nodes, int count)
        {
            // Only column 0 is consulted, and the cast throws if its active filter is not a pivot
            // filter.
            var filter = (IPivotTableFilter)_filterColumns[0].ActiveFilter;
            return filter.ApplyValueFiler(pivotFilter, pivotCache, pivotLayout, nodes, count);
        }

        internal void Apply(PivotField pivotField, PivotFilter pivotFilter)
        {
            var filter = (IPivotTableFilter)_filterColumns[0].ActiveFilter;
            filter.Apply(pivotField, pivotFilter);
        }

        /// <summary>
        /// Clear the data in the filter. 
        /// It happens when clear or delete or apply calculation in managed pivottable.
        /// </summary>
        internal void ResetData()
        {
            foreach (var filterColumn in _filterColumns)
            {
                // The count is read once before the loop, so the loop visits only the filters
                // present when it starts.
                var count = filterColumn.FilterCount;
                for (int i = 0, n = count; i < n; i++)
                {
                    var filter = filterColumn[i];
                    filter.ResetData();
                }
            }
        }

        #endregion

        #region IFilterCreator

        /// <summary>
        /// Color filters are refused; every other filter kind gets its pivot-specific type so that
        /// Apply and ApplyValueFiler are available.
        /// </summary>
        ColorFilter IFilterCreator.CreateColorFilter()
        {
            throw new NotSupportedException();
        }

        CustomFilter IFilterCreator.CreateCustomFilter()
        {
            return new PivotTableCustomFilter();
        }

        DynamicFilter IFilterCreator.CreateDynamicFilter()
        {
            return new PivotTableDynamicFilter();
        }

        MultiValuesFilter IFilterCreator.CreateMultiValuesFilter()
        {
            return new PivotTableMultiValuesFilter();
        }

        Top10Filter IFilterCreator.CreateTop10Filter()
        {
            return new PivotTableTop10Filter();
        }
        #endregion


        /// <summary>
        /// For each group item, builds the union of the shared-item index bitmaps of every visible
        /// cache item that falls in that group. Each node then receives the union for its own
        /// CacheItemIndex. All nodes are assumed to belong to nodes[0].Field, and a group with no
        /// visible items gets an empty bitmap.
        /// </summary>
        internal static void UpdateIndexBitmapFromGroupFieldSharedItems(PivotCacheDefinition pivotCache, PivotLayoutNode[] nodes, int count)
        {
            PivotField field = nodes[0].Field;
            PivotCacheField cacheField = field.CacheField;
            int groupItemCount = cacheField.Count;
            DynamicArray<int>[] itemIndexBitmaps = new DynamicArray<int>[groupItemCount];
            for (int i = 0; i < groupItemCount; i++)
            {
                itemIndexBitmaps[i] = new DynamicArray<int>(EmptyArray<int>.Instance, 0);
            }
            int visibleItemCount = field.FilterItemCount;
            for (int i = 0; i < visibleItemCount; i++)
            {
                var cacheItemIndex = field.GetFilterItem(i);

                int groupIndex = cacheField.GetGroupIndexForItemIndex(pivotCache, cacheItemIndex);

                var itemIndexBitmap = cacheField.GetSharedItemsIndexBitmap(pivotCache, cacheItemIndex);

                // Merges the item's bitmap into the group's accumulated one and replaces the
                // stored array, so an index shared by two items appears once.
                var mergedBitmap = ArrayHelper.MergeUniqueValues(
                    itemIndexBitmap._innerArray, itemIndexBitmap._size, itemIndexBitmaps[groupIndex]._innerArray, itemIndexBitmaps[groupIndex]._size);
                itemIndexBitmaps[groupIndex] = new DynamicArray<int>(mergedBitmap, mergedBitmap.Length);
            }
            for (int i = 0; i < count; i++)
            {
                var node = nodes[i];
                node.SetIndexBitmap(itemIndexBitmaps[node.CacheItemIndex], null);
            }
        }
    }
}
