/*
 * Exposes a pivot field's calculated items as an item collection. The constructor hands the base
 * class the indices of field items flagged IsCalculatedItem, and Add creates a calculated item in
 * the cache field, refreshes the pivot cache and wraps the new item.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables.API
{
    internal class CalculatedItemsImpl : PivotItemsImpl, ICalculatedItems
    {
        public CalculatedItemsImpl(PivotField field)
           : base(field, GetCalculatedItems(field))
        {
        }

        static int[] GetCalculatedItems(PivotField field)
        {
            int count = field.GetFieldItemCount();
            var visibleList = new DynamicArray<int>(count);

            for (int i = 0; i < count; i++)
            {
                if (field.GetFieldItem(i).IsCalculatedItem)
                {
                    visibleList.Add(i);
                }
            }

            return visibleList.ToArray();
        }

        public IPivotItem Add(string name, string formula)
        {
            var field = this.field;
            field.EnsureCacheLoaded();
            var index = field.CacheField.AddCalculatedItem(field.PivotTable.PivotCache, name, formula);
            // A negative index from AddCalculatedItem means nothing was added, so Add returns null
            // without refreshing the cache.
            if (index >= 0)
            {
                field.PivotTable.PivotCache.Refresh(true);
                return new PivotFieldItemImpl(field, field.GetItemIndex(index));
            }
            return null;
        }
    }
}
