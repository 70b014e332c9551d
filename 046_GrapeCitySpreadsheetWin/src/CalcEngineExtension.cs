/*
 * Static helpers that connect calc-engine functions and formula expression trees to spreadsheet
 * worksheets. They look up built-in function descriptors, detect custom functions and create
 * values. For copying between sheets, two recursive walkers follow an expression tree down to its
 * defined-name nodes. GetCustomAddNamesList collects names that the destination sheet does not yet
 * define. RetargetDefinedNameExpression rebuilds the tree so that those name nodes point at the
 * destination sheet's or workbook's names. It clones a node only when one of its children actually
 * changes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    internal static class CalcEngineExtension
    {
        /// <summary>
        /// Only the function id is compared with the engine's custom-function marker; the
        /// function's name and argument counts play no part.
        /// </summary>
        public static bool isCustomFunction(GrapeCity.CalcEngine.Function function)
        {
            return function._functionId == GrapeCity.CalcEngine.Function.CUSTOM_FUNCTION;
        }

        /// <summary>
        /// Returns an array parallel to the input ids, taking each descriptor from BuiltInDatas.
        /// The first ASC entry is replaced by a new Function named "DBCS" that keeps ASC's argument
        /// bounds and flags. For example, [ASC, SUM, ASC] gives [DBCS, SUM, ASC]. An empty input
        /// gives an empty array.
        /// </summary>
        internal static GrapeCity.CalcEngine.Function[] GetFunctions(BuiltinFunction[] functionId)
        {

            Function[] functions = new Function[functionId.Length];
            // Once set, this flag stops any later ASC id from being renamed, so at most one DBCS
            // entry is produced.
            bool bDBCS = false;
            for (int i = 0; i < functionId.Length; i++)
            {
                Function function = BuiltInDatas.GetFunction(functionId[i]);
                if (functionId[i].Equals(BuiltinFunction.ASC) && !bDBCS)
                {
                    function = new Function("DBCS", function.MinArgs, function.MaxArgs, function._flags);
                    bDBCS = true;
                }
                functions[i] = function;
            }
            return functions;
        }

        internal static GrapeCity.CalcEngine.Function GetFunction(BuiltinFunction functionId)
        {
            return BuiltInDatas.GetFunction(functionId);
        }

        public static IValue CreateValue()
        {
            return new Value();
        }

        /// <summary>
        /// Walks the tree depth-first and appends to lstName each referenced name that the new
        /// sheet's workbook defines with oldWorkSheet scope but that has no sheet-level definition
        /// on newWorkSheet and no workbook-level definition. There is no duplicate check, so a name
        /// referenced twice is appended twice.
        /// </summary>
        internal static void GetCustomAddNamesList(Expression expression, Worksheet oldWorkSheet, Worksheet newWorkSheet, List<string> lstName)
        {
            // Scoped name expressions are neither collected nor descended into, so their whole
            // subtree is skipped.
            if (expression is DefinedNameScopedExpression)
            {
                return;
            }
            if (((GrapeCity.CalcEngine.Expression)expression)._exprType == GrapeCity.CalcEngine.ExpressionTypes.Name)
            {
                var nameExpression = expression as DefinedNameExpression;
                DefinedName name = nameExpression.GetDefinedName() as DefinedName;
                // Shows the three-way test as an example: a name "Rate" scoped to the old sheet,
                // missing from the new sheet and missing at workbook level is added. If either of
                // the last two lookups finds "Rate", it is left out.
                if (newWorkSheet.Workbook.Names[name.Name, oldWorkSheet] != null && newWorkSheet.Names[name.Name, null] == null && newWorkSheet.Workbook.Names[name.Name, null] == null)
                {
                    lstName.Add(name.Name);
                }
            }
            else
            {
                // Non-name nodes only pass the search down to their children; leaf nodes with no
                // children add nothing.
                for (int i = 0, count = expression.ExpressionCount; i < count; i++)
                {
                    Expression expr = expression.GetExpression(i);
                    GetCustomAddNamesList(expr, oldWorkSheet, newWorkSheet, lstName);
                }
            }
        }

        /// <summary>
        /// Extension-method form of GetExpression, so callers can chain child access by index.
        /// </summary>
        public static GrapeCity.CalcEngine.Expression GetExpressionByIndex(this GrapeCity.CalcEngine.Expression expr, int index)
        {
            return expr.GetExpression(index);
        }

        /// <summary>
        /// Returns either a new expression or the very same instance. Callers can compare
        /// references to tell whether anything was retargeted, as the loop below does for child
        /// nodes.
        /// </summary>
        public static GrapeCity.CalcEngine.Expression RetargetDefinedNameExpression(GrapeCity.CalcEngine.Expression expression,
            Worksheet worksheet1, Worksheet worksheet2, GrapeCity.CalcEngine.FormulaEngine engine)
        {
            if (expression._exprType == ExpressionTypes.Name)
            {
                DefinedNameExpression<DefinedName> nameExpression = (DefinedNameExpression<DefinedName>)expression;
                GrapeCity.CalcEngine.IDefinedName definedName = nameExpression.GetDefinedName();
                DefinedName spreadDefinedName = definedName as DefinedName;
                // The name is scoped to the source sheet, so the lookup takes the same-named entry
                // from worksheet2's dictionary. The indexer requires worksheet2 to already hold
                // that name.
                if (definedName.Scope == worksheet1)
                {
                    // spreadDefinedName is worksheet level DefinedName, copy to new sheet
                    return new DefinedNameExpression<DefinedName>(((WorksheetBase)worksheet2)._definedNameDict[definedName.Name]);
                }
                else if (spreadDefinedName != null && spreadDefinedName._workbook == worksheet1._workbook)
                {
                    // spreadDefinedName is workbook level DefinedName, use the one of the new sheet's workbook
                    DefinedName tmpDefinedName = null;
                    // A workbook-level name from the source workbook is replaced only when the
                    // destination workbook defines the same name. Otherwise control falls through
                    // and the original node is returned.
                    if (((WorkbookBase)worksheet2._workbook)._names._definedNameDict.TryGetValue(definedName.Name, out tmpDefinedName))
                    { 
                        return new DefinedNameExpression<DefinedName>(tmpDefinedName);
                    }
                }
            }
            else
            {
                Expression exprThis = expression;
                // The first changed child triggers a clone, and all later changes go into that
                // clone. The caller's tree is therefore never mutated, and a tree with no changes
                // is returned as the same instance.
                bool bFirstChange = true;
                int i = 0, count = expression.ExpressionCount;
                for (; i < count; ++i)
                {
                    Expression expr = expression.GetExpression(i);
                    // Only children flagged as containing a name are visited, so subtrees with no
                    // name references are never walked.
                    if ((expr._exprFlags & GrapeCity.CalcEngine.ExpressionFlags.HasName) != 0)
                    {
                        Expression exprNew = RetargetDefinedNameExpression(expr, worksheet1, worksheet2, engine);
                        if (exprNew != expr)
                        {
                            if (bFirstChange)
                            {
                                exprThis = expression.Clone(engine);
                                bFirstChange = false;
                            }
                            exprThis.SetExpression(i, exprNew);
                        }
                    }
                }
                return exprThis;
            }
            // Reached by name nodes that match neither scope rule, and by the workbook-level case
            // when the destination workbook has no match; in both cases the node is unchanged.
            return expression;
        }

    }
}
