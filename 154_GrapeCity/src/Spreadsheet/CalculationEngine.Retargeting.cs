/*
 * Rewrites formula expression trees so that references to tables, defined names, worksheets or
 * external workbooks point at replacement objects. Each recursive method returns the very same
 * instance when nothing inside changed. It copies a parent node only once, on its first changed
 * child, so unchanged subtrees stay shared and callers detect a change by reference comparison.
 * Per-node _exprFlags bits limit the descent to children that can hold the kind of reference being
 * retargeted. RetargetExternalWorkbook applies RetargetReferenceSource to a workbook's defined
 * names, its external variables and every formula range on its sheets. AdjustStructuredObjects
 * picks a flag and a per-range callback for a structured-object action and passes both on.
 */
namespace GrapeCity.Spreadsheet
{
    using System;
    using System.Collections.Generic;

    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet.CalcEngine;
    using Expression = GrapeCity.CalcEngine.Expression;

    /// <summary>
    /// Represents a CalculationEngine object to do calculation for a spreadsheet component object. 
    /// </summary>
    /// <remarks>
    /// CalculationEngine class provides access to all spreadsheet function calculations in a GcSpreadsheet object.
    /// evaluates an expression using the provided data.
    /// </remarks>
    public sealed partial class CalculationEngine : GrapeCity.CalcEngine.IAsyncFunctionManager, CalculationEngine.ICalculationEngineHost
    {
        /// <summary>
        /// Maps structured references (table references) onto the _illusionTable of a matching
        /// entry in originalTables, rebuilding parent nodes on the way up. A structured reference
        /// whose object matches nothing, or whose match has no _illusionTable, is returned
        /// unchanged.
        /// </summary>
        internal static Expression RetargetStructuredReferenceExpression(Expression expression, Table[] originalTables, FormulaEngine engine, bool sameCalcEngine)
        {
            // A structured reference is a leaf for this method, so only this branch resolves the
            // table; the else branch only walks children.
            if (expression._exprType == ExpressionTypes.StructuredReference)
            {
                StructuredReferenceExpression functionExpression = (StructuredReferenceExpression)expression;
                IStructuredObject structuredObj = functionExpression.StructuredObject;
                Table mappingTable = null;

                // originalTables[0] is read here and on the next test, so the array must hold at
                // least one table or an index exception is thrown.
                var workbook = originalTables[0].Worksheet.Workbook;

                // The reference targets the same worksheet as the first original table, so only an
                // exact entry of originalTables counts as a match.
                if (structuredObj.ReferenceSource == originalTables[0].Worksheet)
                {
                    int mappingTableIndex = Array.IndexOf(originalTables, structuredObj);
                    if (mappingTableIndex < 0)
                    {
                        // A null structuredObj marks "no match" for the check at __EXIT.
                        structuredObj = null;
                    }
                    else
                    {
                        mappingTable = originalTables[mappingTableIndex];
                    }
                }
                else if (structuredObj.ReferenceSource is Worksheet sheet)
                {
                    var objName = structuredObj.Name;
                    for (int i = 0; i < originalTables.Length; i++)
                    {
                        if (structuredObj == originalTables[i] || 
                            (sheet._workbookSet != originalTables[i].WorkbookSet && 
                            originalTables[i].Name == objName))
                        {
                            mappingTable = originalTables[i];
                            // Jumping to __EXIT skips the line below that would clear
                            // structuredObj.
                            goto __EXIT;
                        }
                    }
                    structuredObj = null;
                }
                else if (structuredObj is UndefinedStructuredObject undefined)
                {
                    var objName = structuredObj.Name;
                    for (int i = 0; i < originalTables.Length; i++)
                    {
                        if (undefined.WorkbookName != null &&
                            originalTables[i].WorkbookSet._workbooks[undefined.WorkbookName] == originalTables[i].Worksheet.Workbook &&
                            originalTables[i].Name == objName)
                        {
                            mappingTable = originalTables[i];
                            goto __EXIT;
                        }
                    }

                    structuredObj = null;
                }
                else
                {
                    // Any other kind of reference source is left alone.
                    structuredObj = null;
                }

            // Without a match or an _illusionTable, control leaves this block and the final return
            // hands back the original expression.
            __EXIT:
                if (structuredObj != null && mappingTable._illusionTable != null)
                    return functionExpression.ChangeStructuredObject(structuredObj, mappingTable._illusionTable);
            }
            else
            {
                // Copy-on-write walk: newExpression stays the original node until a child actually
                // changes.
                var newExpression = expression;
                // true here means "not yet copied", so the clone below happens at most once per
                // node.
                bool cloned = true;
                for (int i = 0, j = expression.ExpressionCount; i < j; i++)
                {
                    var childExpression = expression.GetExpression(i);
                    // Children without the StructuredReference flag cannot contain a table
                    // reference and are skipped without recursion.
                    if ((childExpression._exprFlags & ExpressionFlags.StructuredReference) != 0)
                    {
                        var newChild = RetargetStructuredReferenceExpression(childExpression, originalTables, engine, sameCalcEngine);
                        // A different instance means the subtree was retargeted; the same instance
                        // means it was untouched.
                        if (newChild != childExpression)
                        {
                            if (cloned)
                            {
                                // Within one calc engine a shallow Clone is enough. Across engines
                                // CloneDeeply is used, so that the new tree is built for the
                                // target engine.
                                if (sameCalcEngine)
                                {
                                    newExpression = expression.Clone(engine);
                                }
                                else
                                {
                                    newExpression = expression.CloneDeeply(engine);
                                }
                                cloned = false;
                            }
                            // The new child goes into the copy only, so the original tree that
                            // other formulas may share is not modified.
                            newExpression.SetExpression(i, newChild);
                        }
                    }
                }

                // When no child changed, this is the original node itself.
                return newExpression;
            }
            return expression;
        }

        /// <summary>
        /// Replaces structured references by looking up each referenced object's name in
        /// mappingTables. For example, with an entry "Table1" mapped to a new table, every [Table1]
        /// reference in the tree is pointed at that table, and names without an entry are left
        /// unchanged.
        /// </summary>
        internal static Expression RetargetStructuredReferenceExpression(Expression expression, FormulaEngine engine, Dictionary<string, Table> mappingTables)
        {
            if (expression._exprType == ExpressionTypes.StructuredReference)
            {
                StructuredReferenceExpression functionExpression = (StructuredReferenceExpression)expression;
                IStructuredObject structuredObj = functionExpression.StructuredObject;
                // The lookup uses the object's Name only; the worksheet or workbook it lives on is
                // not checked.
                if (mappingTables.TryGetValue(structuredObj.Name, out var mappingTable))
                {
                    // Only this replaced leaf is new; parents are copied in the else branch as the
                    // recursion unwinds.
                    return functionExpression.ChangeStructuredObject(structuredObj, mappingTable);
                }
            }
            else
            {
                var newExpression = expression;
                bool cloned = true;
                // Same copy-on-write walk as the overload above, limited to children flagged
                // StructuredReference.
                for (int i = 0, j = expression.ExpressionCount; i < j; i++)
                {
                    var childExpression = expression.GetExpression(i);
                    if ((childExpression._exprFlags & ExpressionFlags.StructuredReference) != 0)
                    {
                        var newChild = RetargetStructuredReferenceExpression(childExpression, engine, mappingTables);
                        if (newChild != childExpression)
                        {
                            if (cloned)
                            {
                                // This overload always uses a shallow Clone, since the result
                                // stays in the given engine.
                                newExpression = expression.Clone(engine);
                                cloned = false;
                            }
                            newExpression.SetExpression(i, newChild);
                        }
                    }
                }

                return newExpression;
            }
            return expression;
        }

        /// <summary>
        /// Points defined-name references from worksheet1 at the same-named names of worksheet2,
        /// for example when a sheet is copied. The flags choose which scopes qualify:
        /// retargetBook2Sheet moves workbook-level names to worksheet2's local names,
        /// retargetBook2Book moves them to worksheet2's workbook, and matchByNameOnly accepts any
        /// scope.
        /// </summary>
        internal static Expression RetargetDefinedNameExpression(Expression expression,
            WorksheetBase worksheet1, WorksheetBase worksheet2, FormulaEngine engine,
            bool retargetBook2Sheet, bool retargetBook2Book = false, bool matchByNameOnly = false, IReferenceSource[] sourceWorksheets = null, IReferenceSource[] copiedWorksheets = null)
        {
            switch (expression._exprType)
            {
                case ExpressionTypes.ReferenceOperator:
                    // Only a sheet-scoped defined-name reference (Sheet!Name) is handled here;
                    // other reference operators take the generic child walk.
                    var referenceOperatorExpression = expression as DefinedNameScopedExpression;
                    if (referenceOperatorExpression == null)
                        goto default;

                    // This could happen when sheet was copied and dependent sheet is being copied at the same time
                    if (((ConstantExpression<IReferenceSource>)referenceOperatorExpression._leftExpr).ConstantValue == worksheet1)
                    {
                        // The left side names worksheet1, so the right side is retargeted and the
                        // pair is rebuilt with worksheet2 as its scope.
                        Expression rightExpression = referenceOperatorExpression.RightExpression;
                        Expression newExpr = RetargetDefinedNameExpression(rightExpression, worksheet1, worksheet2, engine, retargetBook2Sheet, retargetBook2Book, matchByNameOnly, sourceWorksheets, copiedWorksheets);
                        return new DefinedNameScopedExpression(((IReferenceSource)worksheet2).GetReferenceExpression(engine), newExpr);
                    }
                    // A scoped name on another sheet is returned as a fresh clone even though
                    // nothing in it changed.
                    return expression.Clone(engine);

                case ExpressionTypes.DelegateFunction:
                    // A delegate call keeps its argument list; only the wrapped function
                    // expression is retargeted.
                    var funcExpression = (DelegateExpression)expression;

                    var function = funcExpression.Expression;
                    // NotSingleSpecialCell is the flag that gates descent throughout this method.
                    if ((function._exprFlags & ExpressionFlags.NotSingleSpecialCell) != 0)
                    {
                        var newFunction = RetargetDefinedNameExpression(function, worksheet1, worksheet2, engine, retargetBook2Sheet, retargetBook2Book, matchByNameOnly, sourceWorksheets, copiedWorksheets);
                        if (newFunction != function)
                        {
                            // The rebuilt delegate then falls into the default walk, so its
                            // children are visited too.
                            expression = new DelegateExpression(newFunction, funcExpression._arguments);
                        }
                    }
                    // C# requires an explicit goto here to continue into the default case.
                    goto default;
                default:
                    // Copy-on-write walk over the children flagged NotSingleSpecialCell; the node
                    // is cloned only on the first changed child.
                    var newExpression = expression;
                    bool cloned = true;
                    for (int i = 0, j = expression.ExpressionCount; i < j; i++)
                    {
                        var childExpression = expression.GetExpression(i);
                        if ((childExpression._exprFlags & ExpressionFlags.NotSingleSpecialCell) != 0)
                        {
                            var newChild = RetargetDefinedNameExpression(childExpression, worksheet1, worksheet2, engine, retargetBook2Sheet, retargetBook2Book, matchByNameOnly, sourceWorksheets, copiedWorksheets);
                            if (newChild != childExpression)
                            {
                                if (cloned)
                                {
                                    newExpression = expression.Clone(engine);
                                    cloned = false;
                                }
                                newExpression.SetExpression(i, newChild);
                            }
                        }
                    }

                    return newExpression;

                case ExpressionTypes.DefinedNameFunction:

                    // Names used as references (IsRef) are kept as they are.
                    if ((expression._exprFlags & ExpressionFlags.IsRef) != 0)
                        return expression;
                    var defNameExpr = (DefinedNameExpression<DefinedName>)expression;
                    var referredExpr = defNameExpr.GetDefinedName();
                    var refScope = referredExpr.Scope;
                    // A name qualifies when it is local to worksheet1, when it is workbook-level
                    // and retargetBook2Sheet is set, or when it has any sheet scope and
                    // matchByNameOnly is set. For example, Sheet1's local "Rate" becomes
                    // worksheet2's local "Rate".
                    if (refScope == worksheet1 || (retargetBook2Sheet && refScope == null) || (refScope != null && matchByNameOnly))
                    {
                        // If worksheet2 has no local names, or none with this name, the original
                        // reference is kept rather than broken.
                        if (worksheet2._definedNameDict == null)
                            return expression;
                        
                        if (!worksheet2._definedNameDict.ContainsKey(referredExpr.Name))
                            return expression;

                        // The new reference points at worksheet2's own DefinedName object, found
                        // by the same name.
                        return new DefinedNameExpression<DefinedName>(worksheet2._definedNameDict[referredExpr.Name]);
                    }
                    // 11.6, global/local definedName patch
                    else if (refScope == null && (retargetBook2Book || matchByNameOnly))
                    {
                        // A workbook-level name that did not qualify above is looked up among
                        // worksheet2's workbook-level names when retargetBook2Book or
                        // matchByNameOnly is set.
                        var names = worksheet2._workbook._names;
                        if (names == null)
                            return expression;
                        
                        if (!names._definedNameDict.TryGetValue(referredExpr.Name, out DefinedName definedName))
                            return expression;
                        // A name missing from the target workbook leaves the expression as it was,
                        // as in the local case.
                        return new DefinedNameExpression<DefinedName>(definedName);
                    }
                    // Names of other scopes, or with no matching flag, are not touched.
                    return expression;
            }
        }

        /// <summary>
        /// Rewrites every formula in workbook that refers to sourceExternalWorkbook so that it
        /// refers to targetExternalWorkbook. It does this in three passes: defined names, external
        /// variables, then the formula ranges of each worksheet. Changed formula ranges are
        /// interned, stored back and moved to the untouched calc node.
        /// </summary>
        internal static void RetargetExternalWorkbook(Workbook workbook, ExternalWorkbook sourceExternalWorkbook, ExternalWorkbook targetExternalWorkbook)
        {
            // External workbook DefinedName
            Dictionary<string, DefinedName> definedNames = workbook._names._definedNameDict;
            int definedNamesCount = definedNames.Count;
            foreach (KeyValuePair<string, DefinedName> entry in definedNames)
            {
                // The source is passed as RetargetReferenceSource's workbook argument, so
                // references into it are what get replaced.
                Expression newExpr = RetargetReferenceSource(entry.Value.Expression, sourceExternalWorkbook, targetExternalWorkbook);
                if (newExpr != entry.Value.Expression)
                {
                    // The name is updated through SetRefersTo only when the tree actually changed.
                    workbook._names.SetRefersTo(entry.Value, newExpr);
                }
            }

            // External Variable
            var externalVariables = workbook._names._externalVariables;
            // External variables may not exist at all, in which case this pass is skipped.
            if (externalVariables != null)
            {
                int externalVariablesCount = externalVariables.Count;
                foreach (KeyValuePair<string, ExternalVariable> entry in externalVariables)
                {
                    Expression newExpr = RetargetReferenceSource(entry.Value.Expression, sourceExternalWorkbook, targetExternalWorkbook);
                    if (newExpr != entry.Value.Expression)
                    {
                        workbook._names.SetRefersTo(entry.Value, newExpr);
                    }
                }
            }

            // External worksheets
            var calcEngine = workbook._workbookSet._calcEngine;
            // Formula cells store only an index into the calc engine's shared _expressionRanges
            // list, so the expression is replaced there.
            var expressionRanges = calcEngine._expressionRanges;
            
            var worksheets = workbook._worksheets;
            for (int sheetIndex = 0, sheetEnd = worksheets.Count; sheetIndex < sheetEnd; sheetIndex++)
            {
                var worksheet = worksheets[sheetIndex];
                // Empty slots in the sheet list are skipped.
                if (worksheet == null)
                    continue;

                var dataStorage = worksheet._dataStorage;

                int nextColumnIndex = -1;
                // Starting from -1 yields the first non-empty column. The returned key continues
                // the scan, and nextColumnIndex becomes -1 once no column remains.
                long key = dataStorage.NextNonEmptyQuickAccessKey(
                    nextColumnIndex,
                    out ColumnData columnData,
                    out nextColumnIndex);

                // Columns and rows beyond the sheet's current ColumnCount and RowCount are not
                // visited.
                int lastColumn = worksheet.ColumnCount - 1;
                int rowIndex = 0;
                int lastRow = worksheet.RowCount - 1;

                ColumnDataJumper columnJumper = new ColumnDataJumper();
                while (nextColumnIndex != -1 && nextColumnIndex <= lastColumn)
                {
                    // The jumper walks rows 0 to lastRow of this column and stops on each run of
                    // formula entries.
                    columnJumper.Init(columnData, rowIndex, lastRow);
                    while (columnJumper.MoveNextFormulaBlock())
                    {
                        // ArrayIndex and Length give the run's slots in the column's formula heap;
                        // each slot holds an expression range index.
                        var formulaDataHeap = columnData._formulaDataHeap.Values;
                        int arrayIndex = columnJumper.ArrayIndex;
                        int lastArrayIndex = arrayIndex + columnJumper.Length;
                        int blockRowIndex = columnJumper.RowIndex;
                        while (arrayIndex < lastArrayIndex)
                        {
                            var exprRangeIndex = formulaDataHeap[arrayIndex]._exprRangeIndex;

                            // Only ranges flagged ExternalReferenceSource can refer to an external
                            // workbook; others are passed over one slot at a time.
                            if ((expressionRanges[exprRangeIndex].Expression._exprFlags & ExpressionFlags.ExternalReferenceSource) != 0)
                            {
                                Expression newExpr = RetargetReferenceSource(expressionRanges[exprRangeIndex].Expression, sourceExternalWorkbook, targetExternalWorkbook);
                                if (newExpr != expressionRanges[exprRangeIndex].Expression)
                                {
                                    // Interning lets an identical expression already known to the
                                    // engine be reused before it is stored in the range.
                                    newExpr = calcEngine.Intern(newExpr);
                                    expressionRanges[exprRangeIndex].ReplaceExpression(calcEngine, newExpr);
                                    // The range is marked clean and detached from any calc chain
                                    // so that it is recalculated from scratch.
                                    expressionRanges[exprRangeIndex].SetDirty(false, false);
                                    if (expressionRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                                    {
                                        calcEngine.MoveToUntouchedCalcNode(exprRangeIndex);
                                    }
                                    // One range covers RowCount consecutive slots, so those slots
                                    // are skipped to replace it only once. For example, a 5-row
                                    // range found at slot 10 resumes the scan at slot 15.
                                    int rowCount = expressionRanges[exprRangeIndex].RowCount;
                                    arrayIndex += rowCount;
                                    // Reaching the end of the run ends this block; the jumper then
                                    // looks for the next one.
                                    if (arrayIndex >= lastArrayIndex)
                                        break;
                                    blockRowIndex += rowCount;
                                    continue;
                                }
                            }
                            arrayIndex++;
                            blockRowIndex++;
                        }
                    }

                    // The key from the previous call moves the scan to the next non-empty column.
                    key = dataStorage.NextNonEmptyQuickAccessKey(
                        key,
                        out columnData,
                        out nextColumnIndex);
                }
            }
        }

        // This method is applied to Workbook._calcEngine to retarget external reference expression
        internal static Expression RetargetReferenceSource(Expression expression, WorkbookBase workbook, ExternalWorkbook externalWorkbook)
        {
            // Replaces references into workbook with references into externalWorkbook, per node
            // type. Sheets are mapped by name through GetExternalWorksheet or GetWorksheet, and
            // defined names through the external workbook's names. New nodes are created with
            // workbook._formulaEngine.
            switch (expression._exprType)
            {
                // Generic nodes: copy-on-write walk over children that carry a reference source or
                // a 3D reference source.
                default:
                    var newExpression = expression;
                    bool cloned = true;
                    for (int i = 0, j = expression.ExpressionCount; i < j; i++)
                    {
                        var childExpression = expression.GetExpression(i);
                        if ((childExpression._exprFlags & (ExpressionFlags.ReferenceSource | ExpressionFlags.Has3DReferenceSource)) != 0)
                        {
                            var newChild = RetargetReferenceSource(childExpression, workbook, externalWorkbook);
                            if (newChild != childExpression)
                            {
                                if (cloned)
                                {
                                    newExpression = expression.Clone(workbook._formulaEngine);
                                    cloned = false;
                                }
                                newExpression.SetExpression(i, newChild);
                            }
                        }
                    }

                    return newExpression;
                case ExpressionTypes.ReferenceOperator:
                    // Sheet!ref or [Book]ref: the right side is retargeted first, then the left
                    // constant decides whether the source itself must change.
                    var referenceOperatorExpression = (ReferenceOperatorExpression)expression;

                    var leftExpression = ((ConstantExpression<IReferenceSource>)referenceOperatorExpression._leftExpr);
                    var rightExpression = RetargetReferenceSource(referenceOperatorExpression._rightExpr, workbook, externalWorkbook);

                    // Doesn't support 3D reference, the reference e.g. ="[Book]Sheet1:Sheet2!A1", this sheet reference is cell reference while it is not Reference3DOperatorExpression
                    switch (leftExpression.ConstantValue as IReferenceSource)
                    {
                        // A sheet of the retargeted workbook becomes the external sheet with the
                        // same identity in externalWorkbook, created there if needed (second
                        // argument true).
                        case Worksheet worksheet:
                            if (worksheet._workbook != workbook)
                                break;
                            Expression newLeft = new ExternalReferenceSourceExpression(externalWorkbook.GetExternalWorksheet(worksheet, true));
                            return SourceOperatorExpression.Create(workbook._formulaEngine, ref newLeft, rightExpression);

                        // An external sheet that belongs to the workbook being replaced is mapped
                        // by its Name to the target's sheet.
                        case ExternalWorksheet externalWorksheet:

                            if (externalWorksheet._externalWorkbook != workbook)
                                break;

                            newLeft = new ExternalReferenceSourceExpression(externalWorkbook.GetExternalWorksheet(externalWorksheet.Name, true));
                            return SourceOperatorExpression.Create(workbook._formulaEngine, ref newLeft, rightExpression);

                        // A reference naming the workbook itself becomes a reference to
                        // externalWorkbook.
                        case ExternalWorkbook externalWorkbook2 when externalWorkbook2 == workbook:
                            {
                                Expression newExpression2 = new ExternalWorkbookReferenceExpression(externalWorkbook);
                                return SourceOperatorExpression.Create(workbook._formulaEngine, ref newExpression2, rightExpression);
                            }
                    }

                    // The source did not change, and neither did the right side, so the original
                    // node is kept.
                    if (rightExpression == referenceOperatorExpression._rightExpr)
                        return expression;

                    // Only the right side changed; the original left expression is reused.
                    return SourceOperatorExpression.Create(workbook._formulaEngine, ref referenceOperatorExpression._leftExpr, rightExpression);

                case ExpressionTypes.RangeOperator:
                    var rangeOperatorExpression = (ReferenceOperatorExpression)expression;
                    // Both ends of A1:B2 are retargeted independently; the node is rebuilt only if
                    // either end changed.
                    Expression newRangeLeft = RetargetReferenceSource(rangeOperatorExpression._leftExpr, workbook, externalWorkbook);
                    Expression newRangeRight = RetargetReferenceSource(rangeOperatorExpression._rightExpr, workbook, externalWorkbook);
                    if (newRangeLeft == rangeOperatorExpression._leftExpr && newRangeRight == rangeOperatorExpression._rightExpr)
                        return expression;
                    return RangeOperatorExpression.Create(workbook._formulaEngine, newRangeLeft, newRangeRight, false);

                case ExpressionTypes.UndefinedReferenceSource:
                    // Red Ref shouldn't be referenced, besides there is no ReferenceSource to use as the first part of ExternalWorksheet Expression
                    // Because of [book1]'!A1, SheetName is required in ExternalWorksheetExpression, so [book1]'!A1 won't be added when book1 is created                    
                    return expression;
                case ExpressionTypes.ReferenceSource:
                    var referenceSourceExpression = (ReferenceSourceExpression)expression;
                    // A bare sheet reference changes only when that sheet belongs to workbook;
                    // other sources are kept.
                    switch (referenceSourceExpression.ConstantValue as IReferenceSource)
                    {
                        case Worksheet worksheet:
                            return worksheet._workbook == workbook ? new ExternalReferenceSourceExpression(externalWorkbook.GetExternalWorksheet(worksheet, true)) : expression;

                        default:
                            return expression;
                    }

                case ExpressionTypes.Reference3DOperator:
                    var reference3DOperatorExpression = (Reference3DOperatorExpression)expression;
                    ReferenceSourceExpression begin = (ReferenceSourceExpression)reference3DOperatorExpression._leftExpr;
                    ReferenceSourceExpression end = (ReferenceSourceExpression)reference3DOperatorExpression._rightExpr;

                    // A 3D reference Sheet1:Sheet3 changes only when its first sheet belongs to
                    // workbook. The first sheet is resolved by identity, created if needed; the
                    // last sheet is fetched by name.
                    switch (begin.ConstantValue as IReferenceSource)
                    {
                        case Worksheet worksheet:
                            if (worksheet._workbook != workbook)
                                return expression;
                            return Reference3DOperatorExpression.Create(
                                new ExternalReferenceSourceExpression(externalWorkbook.GetExternalWorksheet(worksheet, true)),
                                new ExternalReferenceSourceExpression(externalWorkbook.GetWorksheet(end.ConstantValue.Name)));

                        default:
                            return expression;
                    }

                // Function arguments carry no reference source, so they are returned as is.
                case ExpressionTypes.FunctionArgument:
                    return expression;

                case ExpressionTypes.IntersectOperator:
                    // Both operands of an intersection are retargeted, and a new node is created
                    // only when one changed.
                    var intersectOperatorExpression = (ReferenceOperatorExpression)expression;
                    Expression mewLeft = RetargetReferenceSource(intersectOperatorExpression._leftExpr, workbook, externalWorkbook);
                    Expression newRight = RetargetReferenceSource(intersectOperatorExpression._rightExpr, workbook, externalWorkbook);
                    if (mewLeft != intersectOperatorExpression._leftExpr || newRight != intersectOperatorExpression._rightExpr)
                        return IntersectOperatorExpression.Create(mewLeft, newRight);
                    return expression;

                case ExpressionTypes.UnionOperator:
                    // Unions follow the same rule as intersections.
                    var unionOperatorExpression = (ReferenceOperatorExpression)expression;
                    Expression mewLeft2 = RetargetReferenceSource(unionOperatorExpression._leftExpr, workbook, externalWorkbook);
                    Expression newRight2 = RetargetReferenceSource(unionOperatorExpression._rightExpr, workbook, externalWorkbook);
                    if (mewLeft2 != unionOperatorExpression._leftExpr || newRight2 != unionOperatorExpression._rightExpr)
                        return UnionOperatorExpression.Create(mewLeft2, newRight2);
                    return expression;

                // External ref case
                case ExpressionTypes.DefinedNameFunction:
                    // Names from other workbooks are not affected by this retargeting.
                    var definedName = (GrapeCity.Spreadsheet.DefinedName)((DefinedNameExpression)expression).GetDefinedName();
                    if (definedName._workbook != workbook)
                        return expression;

                    DefinedName externalDefinedName;
                    // A workbook-level name is looked up in the target with a null scope. If
                    // found, it becomes [Target]Name.
                    if (definedName._worksheet == null) // global DefinedName
                    {
                        externalDefinedName = externalWorkbook._names.GetInternal(definedName.Name, null);
                        if (externalDefinedName != null)
                            return new DefinedNameScopedExpression(new ExternalWorkbookReferenceExpression(externalWorkbook), new GrapeCity.Spreadsheet.CalcEngine.DefinedNameExpression<DefinedName>(externalDefinedName));
                    }
                    else // Local DefinedName
                    {
                        // A sheet-level name is looked up on the target sheet with the same sheet
                        // name. If found, it becomes Sheet!Name with that external sheet as its
                        // scope.
                        var externalWorksheet = externalWorkbook.GetWorksheet(definedName._worksheet.Name);
                        externalDefinedName = externalWorkbook._names.GetInternal(definedName.Name, externalWorksheet);
                        if (externalDefinedName != null)
                        {
                            return new DefinedNameScopedExpression(new ExternalReferenceSourceExpression(externalWorksheet), new GrapeCity.Spreadsheet.CalcEngine.DefinedNameExpression<DefinedName>(externalDefinedName));
                        }
                    }

                    // When the target has no such name, the reference is kept by name only,
                    // through a new DefinedName that carries just the Name.
                    externalDefinedName = new DefinedName();
                    externalDefinedName.Name = definedName.Name;
                    return new GrapeCity.Spreadsheet.CalcEngine.DefinedNameExpression<DefinedName>(externalDefinedName);

                case ExpressionTypes.Constant:
                    // constant will make all Expression return Constant(no ExternalReferenceSource feature), so exclude to save time
                    return expression;
            }
        }

        /// <summary>
        /// Retargets defined names from worksheet1 to worksheet2 for the node itself and, through
        /// RetargetDefinedNameExpression, for its children. The node itself falls back to
        /// same-named names of worksheet2's workbook.
        /// </summary>
        internal static Expression SpreadWinRetargetDefinedNameExpression(Expression expression,
           Worksheet worksheet1, Worksheet worksheet2, FormulaEngine engine)
        {
            switch (expression._exprType)
            {
                case ExpressionTypes.DefinedNameFunction:
                    var defNameExpr = (DefinedNameExpression<DefinedName>)expression;
                    var referredExpr = defNameExpr.GetDefinedName();
                    var definedName = referredExpr as DefinedName;

                    // A name local to worksheet1 is read from worksheet2's names with the indexer,
                    // so worksheet2 must already hold a name with that key.
                    if (referredExpr.Scope == worksheet1)
                    {
                        return new DefinedNameExpression<DefinedName>(worksheet2._definedNameDict[referredExpr.Name]);
                    }
                    else if (definedName != null &&
                        definedName._workbook == worksheet1._workbook &&
                        worksheet2._workbook._names._definedNameDict.TryGetValue(referredExpr.Name, out DefinedName newDefinedName))
                    {
                        // A name from worksheet1's workbook that exists among worksheet2's
                        // workbook-level names is mapped to that name.
                        return new DefinedNameExpression<DefinedName>(newDefinedName);
                    }

                    // Names from other workbooks, or missing from the target workbook, are kept.
                    return expression;

                default:
                    // Copy-on-write walk over children flagged NotSingleSpecialCell.
                    var newExpression = expression;
                    bool cloned = true;
                    for (int i = 0, j = expression.ExpressionCount; i < j; i++)
                    {
                        var childExpression = expression.GetExpression(i);
                        if ((childExpression._exprFlags & (ExpressionFlags.NotSingleSpecialCell)) != 0)
                        {
                            // Children are handled by RetargetDefinedNameExpression with
                            // retargetBook2Sheet false, so nested names follow that method's scope
                            // rules rather than the branches above.
                            var newChild = RetargetDefinedNameExpression(childExpression, worksheet1, worksheet2, engine, retargetBook2Sheet: false);
                            if (newChild != childExpression)
                            {
                                if (cloned)
                                {
                                    newExpression = expression.Clone(engine);
                                    cloned = false;
                                }
                                newExpression.SetExpression(i, newChild);
                            }
                        }
                    }

                    return newExpression;
            }
        }

        /// <summary>
        /// Chooses, for the given action, the expression flag and the per-range callback, and
        /// passes both to AdjustStructuredObjectExpressions together with the object, context and
        /// adjust data.
        /// </summary>
        internal void AdjustStructuredObjects(IStructuredObject structuredObj, object contextObj, StructuredObjectAction action, ref AdjustExpressionData adjustData)
        {
            ExpressionFlags requiredFlags;
            Func<ExpressionRange[], int, IStructuredObject, AdjustExpressionDataWrapper, object, bool> adjustRange;
            // Resize and Move share the table callback. Worksheet and table renames each have
            // their own callback. A workbook rename uses the ExternalReferenceSource flag instead
            // of StructuredReference.
            switch (action)
            {
                case StructuredObjectAction.Resize:
                case StructuredObjectAction.Move:
                    requiredFlags = ExpressionFlags.StructuredReference;
                    adjustRange = AdjustTableExpressionRange;
                    break;
                case StructuredObjectAction.RenameWorksheet:
                    requiredFlags = ExpressionFlags.StructuredReference;
                    adjustRange = AdjustWorksheetExpressionRange;
                    break;
                case StructuredObjectAction.Rename:
                    requiredFlags = ExpressionFlags.StructuredReference;
                    adjustRange = ReplaceStructuredExpressionRange;
                    break;
                case StructuredObjectAction.RenameWorkbook:
                    requiredFlags = ExpressionFlags.ExternalReferenceSource;
                    adjustRange = AdjustExternalWorkbookRange;
                    break;
                // Any other action returns at once, adjusting nothing.
                default:
                    return;
            }

            AdjustStructuredObjectExpressions(structuredObj, contextObj, action, ref adjustData, requiredFlags, adjustRange);
        }
    }
}
