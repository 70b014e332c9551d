/*
 * Wraps a pivot cache's calculated items as formula objects that can be read and edited.
 * PivotFormulasImpl looks items up by position or by name, and the name lookup returns null when
 * nothing matches. PivotFormulaImpl keeps the cache and one item; its Index is read from the cache
 * each time. Setting Index or Formula changes the cache and then refreshes it, so any pivot table
 * built on that cache is rebuilt.
 */
using System;

using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.PivotTables.API;

namespace GrapeCity.Spreadsheet.API.PivotTables
{
    internal class PivotFormulasImpl : IPivotFormulas
    {
        PivotCacheDefinition _pivotCache;

        public PivotFormulasImpl(PivotCacheDefinition pivotCache)
        {
            _pivotCache = pivotCache;
        }

        /// <summary>
        /// Whatever GetPivotCalculatedItem returns for the index is wrapped as is, with no null
        /// check as in the name indexer.
        /// </summary>
        public IPivotFormula this[int index] => new PivotFormulaImpl(_pivotCache, _pivotCache.GetPivotCalculatedItem(index));

        public IPivotFormula this[string name]
        {
            get
            {
                PivotCalculatedItem calculatedItem = _pivotCache.GetPivotCalculatedItem(name);
                if (calculatedItem != null)
                {
                    return new PivotFormulaImpl(_pivotCache, calculatedItem);
                }
                return null;
            }
        }

        public int Count => _pivotCache.CalculatedItemCount;
    }

    internal class PivotFormulaImpl : IPivotFormula
    {
        PivotCacheDefinition _pivotCache;
        PivotCalculatedItem _calculatedItem;

        public PivotFormulaImpl(PivotCacheDefinition pivotCache, PivotCalculatedItem calculatedItem)
        {
            _pivotCache = pivotCache;
            _calculatedItem = calculatedItem;
        }

        public int Index
        {
            get
            {
                return _pivotCache.GetPivotCalculatedItemIndex(_calculatedItem);
            }

            set
            {
                // The current position is looked up first, so assigning the same index causes no
                // reorder and no refresh.
                int index = Index;
                if (index != value)
                {
                    _pivotCache.ChangeCalculatedItemOrder(index, value);
                    _pivotCache.Refresh(true);
                }
            }
        }

        public string Formula
        {
            get
            {
                // The text is "item = formula", where item is the shared item named by the first
                // index of the pivot area's first reference. For example, an item named "Total"
                // with formula "A+B" reads "Total = A+B".
                PivotArea pivotArea = _calculatedItem._pivotArea;
                PivotAreaReference aref = pivotArea.GetReference(0);
                PivotCacheField cacheField = _pivotCache[aref._field];
                string itemValueString = cacheField.GetSharedItemValue(aref._itemIndexes._innerArray[0]).Text;
                string formulaString = itemValueString + " = " + _calculatedItem.Formula;

                return formulaString;
            }
            set
            {
                // Only text with exactly one '=' is accepted. A formula that contains another '='
                // or has none is ignored without any change, and so is an item name the cache
                // field does not contain.
                string[] lhsRhs = value.Split('=');

                if (lhsRhs.Length == 2)
                {
                    string name = lhsRhs[0].Trim();
                    string formula = lhsRhs[1].Trim();
                    PivotArea pivotArea = _calculatedItem._pivotArea;
                    PivotAreaReference aref = pivotArea.GetReference(0);
                    PivotCacheField cacheField = _pivotCache[aref._field];
                    int sharedItemIndex = cacheField.IndexOfItem(name);
                    if (sharedItemIndex < 0)
                    {
                        return;
                    }
                    // The reference's first item index is replaced and written back before the
                    // formula changes, so the refresh sees both the new name and the new
                    // expression.
                    aref._itemIndexes._innerArray[0] = sharedItemIndex;
                    pivotArea.UpdateReference(0, aref);
                    _calculatedItem.Formula = formula;
                    _pivotCache.Refresh(true);
                }
            }
        }

    }
}
