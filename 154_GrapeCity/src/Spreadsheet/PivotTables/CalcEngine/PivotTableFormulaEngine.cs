/*
 * Resolves names in pivot calculated-field and calculated-item formulas against the fields of one
 * pivot cache, and hands function creation to a supplied engine when there is one. A bare name
 * becomes a PivotCacheFieldExpression for the first field whose name matches, ignoring case. An
 * indexed name becomes a PivotCalculatedItemExpression for an item position or an item name.
 * Unknown names yield an undefined expression or null.
 */
using GrapeCity.CalcEngine;
using System;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.PivotTables.CalcEngine
{
    internal sealed class PivotTableFormulaEngine : FormulaEngine
    {
        private PivotCacheDefinition _pivotCache;
        /// <summary>
        /// Optional; when null, functions are created by the base engine.
        /// </summary>
        private FormulaEngine _builtInFunctionResolver;

        internal PivotTableFormulaEngine(FormulaEngine builtInFunctionResolver, PivotCacheDefinition pivotCache)
            :base(LanguagePackage.English, LanguagePackage.English, false, true, false)
        {
            _builtInFunctionResolver = builtInFunctionResolver;
            _pivotCache = pivotCache;
        }

        internal override unsafe Expression Resolve(char* formula, int index, int length, bool allowCreatingDefinedName)
        {
            //ピボットテーブルの数式に現れる数式は、集計フィールド名のみ。個々のセルへの参照等はない
            var name = new string(formula, index, length);
            // Copies the span into a string and uses the string overload.
            return this.Resolve(name, allowCreatingDefinedName);
        }

        internal override Expression Resolve(string symbol, bool allowCreatingDefinedName)
        {
            //[フィールド名]の形式でここに来る
            var cache = _pivotCache;
            // Linear scan in which the first match wins, using ordinal case-insensitive
            // comparison; "sales" matches a field named "Sales".
            for (int i = 0, c = cache.FieldCount; i < c; i++)
            {
                var field = cache[i];
                if (field.Name.Equals(symbol, StringComparison.OrdinalIgnoreCase))
                {
                    return new PivotCacheFieldExpression(i);
                }
            }
            // Unknown names become an undefined-name expression.
            return GetUndefinedExpression(symbol, true);
        }

        //フィールド名[添字]のこと
        internal override Expression ResolveIndexer(string name, int index, bool relative)
        {
            var cache = _pivotCache;
            for (int i = 0, c = cache.FieldCount; i < c; i++)
            {
                var field = cache[i];
                var fieldName = field.Name;

                if (fieldName.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    // An absolute position is one-based and becomes a zero-based owner item index,
                    // so Region[2] refers to item 1; a relative offset is passed through
                    // unchanged.
                    if (!relative)
                        return PivotCalculatedItemExpression.FromAbsolute(i, relative ? index : index - 1, false, false, false);
                    else
                        return PivotCalculatedItemExpression.FromRelative(i, relative ? index : index - 1, false, false);
                }
            }

            // Null when no field has the name.
            return null;
        }


        //フィールド名[アイテム名]のこと
        internal override Expression ResolveIndexer(string name, string itemName, bool quote)
        {
            var cache = _pivotCache;
            for (int i = 0, c = cache.FieldCount; i < c; i++)
            {
                var field = cache[i];
                if (field.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    // The item is looked up by name in the cache field, so the index is a cache
                    // item index, marked true and mapped to the owner's numbering during
                    // evaluation.
                    int itemIndex = field.IndexOfItem(itemName);
                    return PivotCalculatedItemExpression.FromAbsolute(i, itemIndex, true, true, quote);
                }
            }
            return null;
        }


        internal override FunctionExpression CreateFunction(Function function, Expression[] args, bool preventSharing)
        {
            // The supplied resolver creates the function when present; otherwise the base engine
            // does.
            if (_builtInFunctionResolver != null)
                return _builtInFunctionResolver.CreateFunction(function, args, preventSharing);
            return base.CreateFunction(function, args, preventSharing);
        }
    }
}
