/*
 * Recalculates a worksheet, deep-copies it into another sheet object, and rewrites structured
 * (table) references and defined names after such a copy. Calculate goes through
 * CalculateInternal, which brackets one pass of the shared calculation engine around this sheet's
 * data storage and then restores the engine. CopyTo copies properties, cell data, styles,
 * validations, tables, array formulas, conditional formats, header and footer sheets, drawings,
 * comments, hyperlinks and pivot tables into an already created target. The retarget helpers then
 * walk the copy's formulas, names and table columns so structured references point at the copied
 * tables. CopyNeededWorkbookDefinedName brings across workbook-level names that refer to copied
 * sheets. Name, row and column count, sheet navigation and auto-filter members sit alongside;
 * count changes go through the insert and remove routines and then clamp panes.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.API;
using System.Linq;
using System.Drawing;
using Formula = GrapeCity.CalcEngine.Expression;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet : WorksheetBase, GrapeCity.Spreadsheet.Charts.IChart, ISheet, IOutline, IProtection,
        NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, GrapeCity.CalcEngine.ICalcWorksheet,
        GrapeCity.CalcEngine.IReferenceSource, System.IComparable, GrapeCity.CalcEngine.IStructuredObject,
        System.IEquatable<GrapeCity.CalcEngine.IStructuredObject>, IWorksheet,
        GrapeCity.Spreadsheet.IO.Exchangeable.IExtensibleObject<Worksheet>, GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<Worksheet>,
        IComments, ICommentsThreaded, IHyperlinks, IPanes
    {
        public Color TabColor
        {
            get
            {
                return _tabColor;
            }
            set
            {
                _tabColor = value;
            }
        }

        /// <summary>
        /// Each read builds a new WorksheetNames wrapper over this sheet, so two reads never return
        /// the same instance.
        /// </summary>
        public INames Names
        {
            get
            {
                return new WorksheetNames(this);
            }
        }

        /// <summary>
        /// Runs a normal (not full) recalculation and notifies the UI when any value changed.
        /// </summary>
        public void Calculate()
        {
            Calculate(false, true);
        }

        /// <summary>
        /// Returns true when the pass changed a value, or when a circular chain is registered and
        /// iterative calculation is on. With fullCalculation, every cell is first marked dirty, so
        /// CalculateAllCells evaluates all of them and not only the ones already dirty.
        /// </summary>
        public bool Calculate(bool fullCalculation, bool notifyUI = true)
        {
            WorkbookSet workbookSet = _workbookSet;
            bool changed;
            if (fullCalculation)
            {
                // A non-zero head index on the circular calc node means a circular chain is
                // registered, and this flag is passed as the first argument when dirtying all
                // cells.
                bool forceCircular = _workbookSet._calcEngine._circularCalcNode.HeadExpressionRangeIndex != 0;
                _dataStorage.DirtyAllCellsLite(forceCircular, false);
            }
            changed = CalculateInternal();
            // The UI is repainted only when the pass reported a change and the caller asked for
            // notification.
            if (changed && notifyUI)
            {
                NotifyUIManager(ActionCategory.General);
            }
            return changed;
        }

        /// <summary>
        /// Runs one calculation pass over this sheet's cells. EnforceCalculation and
        /// RestoreCalculation must stay paired around the pass. Start and stop tracking of changed
        /// cells are also paired, and they run only when the workbook set reports that the
        /// value-changed event is available.
        /// </summary>
        internal bool CalculateInternal()
        {
            WorkbookSet workbookSet = _workbookSet;
            bool isValueChangedEvent = workbookSet.IsCellValueChangedEventAvailable();
            if (isValueChangedEvent)
            {
                workbookSet.StartTrackingValueChangedCells();
            }
            CalculationEngine calcEngine = workbookSet._calcEngine;
            calcEngine.EnforceCalculation(this);
            // Volatile cells are triggered before evaluation, so CalculateAllCells includes them.
            calcEngine.TriggerCalculatingVolatileCells(true);
            bool changed = _dataStorage.CalculateAllCells(true);
            calcEngine.RestoreCalculation();
            // Even when no value changed, a registered circular chain under iterative calculation
            // counts as a change, so Calculate still notifies the UI while iteration goes on.
            if (!changed)
            {
                changed = calcEngine._circularCalcNode.HeadExpressionRangeIndex != 0 &&
                        workbookSet.CalculationEngine.Iterative;
            }
            if (isValueChangedEvent)
            {
                workbookSet.StopTrackingValueChangedCells();
            }
            return changed;
        }

        /// <summary>
        /// Forces calculation of only the rectangle from row, column to row2, column2. When
        /// automatic calculation is off, volatile cells are triggered first so they are refreshed
        /// as part of this request.
        /// </summary>
        internal void CalculateInternal(int row, int column, int row2, int column2)
        {
            CalculationEngine calcEngine = _workbookSet._calcEngine;
            if (!calcEngine.AutoCalculation)
            {
                calcEngine.TriggerCalculatingVolatileCells(true);
            }
            _dataStorage.EnforceCalculated(calcEngine._evaluationContext, row, column, row2, column2);
        }

        /// <summary>
        /// Applies table retargeting to a copied sheet and, recursively, to its row header, column
        /// header and column footer sheets, pairing each source part with the same part of the
        /// copy. The cell range is the source sheet's full size starting at 0,0. With null or empty
        /// tables only the recursion runs, and no formulas are touched.
        /// </summary>
        internal static void RetargetStructuredReferenceExpressionAfterCopyied(Worksheet sourceWorksheet, Worksheet worksheet,
                Table[] tables)
        {
            if (tables != null && tables.Length > 0)
            {
                worksheet.RetargetStructuredReferenceExpressionInRange(0, 0, sourceWorksheet._rowCount,
                    sourceWorksheet._columnCount, tables);
                // Cell formulas are rewritten first, then the copy's defined names and table
                // column formulas.
                worksheet.RetargetStructuredReferenceExpressionAfterCopyied(tables);
            }
            if (sourceWorksheet._rowHeader != null)
            {
                RetargetStructuredReferenceExpressionAfterCopyied((Worksheet)sourceWorksheet._rowHeader,
                    (Worksheet)worksheet._rowHeader, tables);
            }
            if (sourceWorksheet._columnHeader != null)
            {
                RetargetStructuredReferenceExpressionAfterCopyied((Worksheet)sourceWorksheet._columnHeader,
                    (Worksheet)worksheet._columnHeader, tables);
            }
            if (sourceWorksheet._columnFooter != null)
            {
                RetargetStructuredReferenceExpressionAfterCopyied((Worksheet)sourceWorksheet._columnFooter,
                    (Worksheet)worksheet._columnFooter, tables);
            }
        }

        /// <summary>
        /// Copies this sheet's content into worksheet, an already created target. sourceWorksheets
        /// and copiedWorksheets are parallel arrays: the entry at an index in one pairs with the
        /// entry at the same index in the other. They are passed to data, name and format-condition
        /// copies so references to other copied sheets follow the copy. Data storage must be copied
        /// before the array-formula loop, because that loop reads the copied expressions back from
        /// the target.
        /// </summary>
        internal virtual void CopyTo(Worksheet worksheet, Worksheet[] sourceWorksheets, Worksheet[] copiedWorksheets)
        {
            // 1. copy properties.
            worksheet._rowCount = _rowCount;
            worksheet._columnCount = _columnCount;
            worksheet.behaviors = behaviors;
            worksheet._tabColor = _tabColor;
            // The view is cloned with the target as its owner, so the copy has its own view state.
            worksheet._view = _view.Clone(worksheet);
            _options?.CopyTo(worksheet.Options);
            // Sheet-scoped defined names are copied only when this sheet has a name dictionary.
            if (_definedNameDict != null)
            {
                _workbook._names.CopyDefinedNames(this, worksheet, sourceWorksheets, copiedWorksheets);
            }
            // 2. copy data.
            _dataStorage.CopyTo(worksheet._dataStorage, sourceWorksheets, copiedWorksheets);
            _tagStorage.CopyTo(worksheet._tagStorage);
            _styleStorage.CopyTo(worksheet._styleStorage);

            if (_styles.IsAlternatingRowsAvailable())
            {
                ((AlternatingStyles)_styles.AlternatingRows).CopyTo(worksheet._styles.AlternatingRows);
            }
            if (_styles.IsAlternatingColumnsAvailable())
            {
                ((AlternatingStyles)_styles.AlternatingColumns).CopyTo(worksheet._styles.AlternatingColumns);
            }

            worksheet._visible = _visible;
            worksheet._protection = _protection;
            //dataValidation
            if (_dataValidations != null)
            {
                _dataValidations.CopyTo(worksheet.DataValidations);
            }
            //sparklines
            if (sparklines != null)
            {
                // Sparklines over the sheet's full size are copied to the same positions in the
                // copy, starting at 0,0.
                sparklines.Copy(0, 0, worksheet.Sparklines, 0, 0, _rowCount, _columnCount, true);
            }
            // These are the last row and column indexes of the copy, which already received
            // _rowCount and _columnCount. For example, 100 rows and 10 columns give 99 and 9. A
            // sheet with no rows or no columns skips tables and array formulas.
            int aymax = worksheet.RowCount - 1;
            int axmax = worksheet.ColumnCount - 1;
            if (aymax >= 0 && axmax >= 0)
            {
                var tables = _listTables;
                if (tables != null && tables.Count > 0)
                {
                    tables.CopyTo(worksheet.Tables);
                }
                // array formulae
                int num;
                // Each array-formula range registered in the source's action manager is looked up
                // by its top-left cell in the copy. The copy's expression there then gets its own
                // action node over its range, so the copy tracks its array formulas the way the
                // source does.
                var nodes = _actionManager.QueryObjectRanges(0, 0, aymax, axmax, true, ActionObserverType.ArrayFormula, out num);
                for (int ix = 0; ix < num; ix++)
                {
                    var actionNode = _actionManager.GetActionNode(nodes[ix].Index);
                    GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression formula = actionNode.AssociatedObject as GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression;
                    Reference rng = formula.Range;
                    GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression formula2 = worksheet.GetExpression(rng.Row, rng.Column) as GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression;
                    worksheet._actionManager.AddRange(formula2.Range, new ActionNode(formula2));
                }
            }
            // 4. format conditions.
            if (_formatConditions != null)
            {
                _formatConditions.CopyTo(worksheet.FormatConditions, sourceWorksheets, copiedWorksheets);
            }
            _layoutManager.CopyTo(worksheet._layoutManager);

            // Header and footer sheets copy themselves through the same virtual CopyTo, using the
            // same sheet pairs.
            _rowHeader?.CopyTo(worksheet._rowHeader, sourceWorksheets, copiedWorksheets);
            _columnHeader?.CopyTo(worksheet._columnHeader, sourceWorksheets, copiedWorksheets);
            _columnFooter?.CopyTo(worksheet._columnFooter, sourceWorksheets, copiedWorksheets);

            _sort?.CopyTo(worksheet.Sort);

            // Drawing, page setup and sort are copied only when the source has created them.
            _drawing?.CopyTo(worksheet.Drawing);
            _pageSetup?.CopyTo(worksheet.PageSetup);
            // Comments over the whole grid (int.MaxValue extents) are copied to the same
            // positions, and the out value is discarded.
            comments?.CopyInternal(0, 0, worksheet.CommentStorage, 0, 0, int.MaxValue, int.MaxValue, false,
                false, true, out _, null, false);
            // copy hyperlink
            if (_hyperlinks != null)
            {
                // The copy gets a cloned hyperlink collection and a new range storage sized to the
                // source's range count. That storage is then filled with the source ranges at the
                // same positions.
                worksheet._hyperlinks = _hyperlinks.Clone();
                worksheet._hyperlinkRanges = new MergedCellStorage(_hyperlinkRanges.Count);
                _hyperlinkRanges.Copy(0, 0, worksheet._hyperlinkRanges, 0, 0, int.MaxValue, int.MaxValue, false);
            }

            if (BackgroundImage != null)
            {
                // Picture bytes are duplicated into a new MemoryStream only when the source data
                // is a MemoryStream. Otherwise null is passed along with the content type.
                worksheet.SetBackgroundPicture(BackgroundImage.Data is System.IO.MemoryStream backgroundData ? new System.IO.MemoryStream(backgroundData.ToArray()) : null, BackgroundImage._a.ContentType);
            }

            // Custom properties are cloned only when the copy lives in a different workbook.
            // Within one workbook the target's own value is left as it is.
            if (_workbook != worksheet._workbook)
            {
                worksheet.customProperties = customProperties?.Clone();
            }

            if (_pivotTables != null && _pivotTables.Count > 0)
            {
                // Each pivot table is rebuilt on the target. It is attached to the same pivot
                // cache as the source, given the source settings, registered with that cache and
                // with the sheet, and only then generated.
                for (int z = 0; z < _pivotTables.Count; z++)
                {
                    SpreadsheetPivotTable sourcePivotTable = _pivotTables[z];
                    SpreadsheetPivotTable ss = new SpreadsheetPivotTable(worksheet);
                    ss.Attach(sourcePivotTable.PivotCache);
                    sourcePivotTable.CopyTo(ss);
                    ss.PivotCache.AddPivotTable(ss);
                    worksheet.PivotTables.Add(ss);
                    ss.Generate(false);
                }
            }
        }

        /// <summary>
        /// Clears the _illusionTable link on every table of the sheet.
        /// RetargetStructuredReferenceExpressionAfterCopyied reads that link for each table it is
        /// given.
        /// </summary>
        internal void ClearIllusionTables()
        {
            if (_listTables != null)
            {
                for (int i = 0, count = _listTables.Count; i < count; i++)
                {
                    _listTables[i]._illusionTable = null;
                }
            }
        }

        /// <summary>
        /// Rewrites structured references in formulas inside a rectangle, mapping table names
        /// through mappingTables to Table objects. It walks only non-empty columns from
        /// targetColumn to targetColumn+columnCount-1. Within each column it walks formula blocks
        /// in rows targetRow to targetRow+rowCount-1; for example, targetRow 2 and rowCount 3 cover
        /// rows 2 to 4.
        /// </summary>
        public void RetargetStructuredReferenceExpressionInRange(int targetRow, int targetColumn, int rowCount, int columnCount,
            Dictionary<string, Table> mappingTables)
        {
            Workbook workbook = _workbook;

            CalculationEngine calcEngine = workbook._workbookSet._calcEngine;
            GrapeCity.CalcEngine.FormulaEngine formulaEngine = workbook._formulaEngine;
            WorksheetDataStorage dataStorage = _dataStorage;
            // Asking for the next non-empty column after targetColumn-1 makes targetColumn itself
            // included. A columnIndex of -1 means no column remains.
            long columnKey = dataStorage.NextNonEmptyQuickAccessKey(targetColumn - 1, out var columnData, out var columnIndex);
            int columnEndIndex = targetColumn + columnCount - 1;
            int rowIndex = targetRow;
            int rowEndIndex = targetRow + rowCount - 1;
            ColumnDataJumper jumper = new ColumnDataJumper();
            ExpressionRange[] expressionRanges = calcEngine._expressionRanges;
            while (columnIndex != -1 && columnIndex <= columnEndIndex)
            {
                jumper.Init(columnData, rowIndex, rowEndIndex);
                while (jumper.MoveNextFormulaBlock())
                {
                    // Within a block, aryIndex indexes the formula heap and rowIdx tracks the
                    // matching sheet row, and the two always advance together.
                    FormulaData[] FDarray = columnData._formulaDataHeap.Values;
                    int aryIndex = jumper.ArrayIndex;
                    int aryEnd = aryIndex + jumper.Length;
                    int rowIdx = jumper.RowIndex;
                    while (aryIndex < aryEnd)
                    {
                        int exprIdx = FDarray[aryIndex]._exprRangeIndex;
                        // Only expressions flagged as containing structured references are
                        // retargeted. When the retarget returns the same instance, nothing changed
                        // and the cell is left alone.
                        if ((expressionRanges[exprIdx].Expression._exprFlags & ExpressionFlags.ContainsStructure) != 0)
                        {
                            var expr = CalculationEngine.RetargetStructuredReferenceExpression(expressionRanges[exprIdx].Expression,
                                        formulaEngine, mappingTables);
                            if (expr != expressionRanges[exprIdx].Expression)
                            {
                                // The rewritten expression goes through the engine's Intern, and
                                // the returned instance is what gets stored.
                                expr = calcEngine.Intern(expr);
                                //array formulas will not modify here.
                                if (expressionRanges[exprIdx]._startRow >= rowIndex && expressionRanges[exprIdx]._endRow <= rowEndIndex)
                                {
                                    // When the whole expression range lies inside the processed
                                    // rows, the shared range is updated once in place. Its
                                    // expression is replaced, SetDirty is called, and it is moved
                                    // to the untouched calc node if it is not there already. The
                                    // walk then skips its RowCount entries: a 4-row range skips 4
                                    // heap entries and 4 rows, and if that reaches the block end
                                    // the block is finished.
                                    expressionRanges[exprIdx].ReplaceExpression(calcEngine, expr);
                                    expressionRanges[exprIdx].SetDirty(false, false);
                                    if (expressionRanges[exprIdx].CalcNodeType != CalcNodeType.Untouched)
                                    {
                                        calcEngine.MoveToUntouchedCalcNode(exprIdx);
                                    }
                                    int skip = expressionRanges[exprIdx].RowCount;
                                    aryIndex += skip;
                                    if (aryIndex >= aryEnd)
                                    {
                                        break;
                                    }
                                    rowIdx += skip;
                                    continue;
                                }
                                // A range reaching outside the processed rows is shared with cells
                                // that are not being rewritten, so only this cell gets the new
                                // expression. The engine's range array is re-read afterward
                                // because SetExpression may have replaced it.
                                columnData.SetExpression(rowIdx, expr);
                                expressionRanges = calcEngine._expressionRanges;
                            }
                        }
                        aryIndex++;
                        rowIdx++;
                    }
                }
                columnKey = dataStorage.NextNonEmptyQuickAccessKey(columnKey, out columnData, out columnIndex);
            }
        }

        /// <summary>
        /// Checks only the first table that has a WorkbookSet and compares its calc engine with the
        /// given one. When no table has a WorkbookSet, the result is true.
        /// </summary>
        private bool MatchesTablesCalcEngine(CalculationEngine calcEngine, Table[] oriTables)
        {
            for (int i = 0; i < oriTables.Length; i++)
            {
                if (oriTables[i].WorkbookSet != null)
                {
                    return calcEngine == oriTables[i].WorkbookSet._calcEngine;
                }
            }
            return true;
        }

        /// <summary>
        /// Does the same walk as the dictionary overload. Here each structured reference is
        /// retargeted against the original tables array, together with a flag saying whether those
        /// tables share this workbook set's calc engine.
        /// </summary>
        internal void RetargetStructuredReferenceExpressionInRange(int targetRow, int targetColumn, int rowCount, int columnCount,
            Table[] originalStructures)
        {
            Workbook workbook = _workbook;
            CalculationEngine calcEngine = workbook._workbookSet._calcEngine;
            // Computed once before the walk and passed to every retarget call in it.
            bool isSameWorkbookSet = MatchesTablesCalcEngine(calcEngine, originalStructures);
            GrapeCity.CalcEngine.FormulaEngine formulaEngine = workbook._formulaEngine;
            WorksheetDataStorage dataStorage = _dataStorage;
            long columnKey = dataStorage.NextNonEmptyQuickAccessKey(targetColumn - 1, out var columnData, out var columnIndex);
            int columnEndIndex = targetColumn + columnCount - 1;
            int rowIndex = targetRow;
            int rowEndIndex = targetRow + rowCount - 1;
            ColumnDataJumper jumper = new ColumnDataJumper();
            ExpressionRange[] expressionRanges = calcEngine._expressionRanges;
            while (columnIndex != -1 && columnIndex <= columnEndIndex)
            {
                jumper.Init(columnData, rowIndex, rowEndIndex);
                while (jumper.MoveNextFormulaBlock())
                {
                    FormulaData[] FDarray = columnData._formulaDataHeap.Values;
                    int aryIndex = jumper.ArrayIndex;
                    int aryEnd = aryIndex + jumper.Length;
                    int rowIdx = jumper.RowIndex;
                    while (aryIndex < aryEnd)
                    {
                        int exprIdx = FDarray[aryIndex]._exprRangeIndex;
                        if ((expressionRanges[exprIdx].Expression._exprFlags & ExpressionFlags.ContainsStructure) != 0)
                        {
                            var expr = CalculationEngine.RetargetStructuredReferenceExpression(expressionRanges[exprIdx].Expression
                                    , originalStructures, formulaEngine, isSameWorkbookSet);
                            if (expr != expressionRanges[exprIdx].Expression)
                            {
                                expr = calcEngine.Intern(expr);
                                //array formulas will not modify here.
                                if (expressionRanges[exprIdx]._startRow >= rowIndex && expressionRanges[exprIdx]._endRow <= rowEndIndex)
                                {
                                    // The in-place update, row skip and per-cell fallback below
                                    // follow the same rules as in the dictionary overload.
                                    expressionRanges[exprIdx].ReplaceExpression(calcEngine, expr);
                                    expressionRanges[exprIdx].SetDirty(false, false);
                                    if (expressionRanges[exprIdx].CalcNodeType != CalcNodeType.Untouched)
                                    {
                                        calcEngine.MoveToUntouchedCalcNode(exprIdx);
                                    }
                                    int skip = expressionRanges[exprIdx].RowCount;
                                    aryIndex += skip;
                                    if (aryIndex >= aryEnd)
                                    {
                                        break;
                                    }
                                    rowIdx += skip;
                                    continue;
                                }
                                columnData.SetExpression(rowIdx, expr);
                                // The range array is read again because the cell update may have
                                // replaced it in the engine.
                                expressionRanges = calcEngine._expressionRanges;
                            }
                        }
                        aryIndex++;
                        rowIdx++;
                    }
                }
                columnKey = dataStorage.NextNonEmptyQuickAccessKey(columnKey, out columnData, out columnIndex);
            }
        }

        /// <summary>
        /// After a copy, rewrites structured references in this sheet's defined names and in the
        /// formulas of each table's _illusionTable columns. Each table in tables is expected to
        /// carry its _illusionTable. The first table's WorkbookSet decides whether the source
        /// tables share this sheet's calc engine.
        /// </summary>
        internal void RetargetStructuredReferenceExpressionAfterCopyied(Table[] tables)
        {
            //table defined name
            Workbook workbook = _workbook;
            CalculationEngine calcEngine = _workbookSet._calcEngine;
            bool isSameWorkbookSetEngine = calcEngine == (tables[0].WorkbookSet)._calcEngine;
            if (_definedNameDict != null && tables.Length > 0)
            {
                foreach (DefinedName name in _definedNameDict.Values)
                {
                    Formula formula = name._expression;
                    if (formula != null)
                    {
                        var formula2 = CalculationEngine.RetargetStructuredReferenceExpression(formula, tables, workbook._formulaEngine,
                                isSameWorkbookSetEngine);
                        // A changed name formula is interned and gains a reference before the old
                        // one is removed from the engine, so the name never points at a released
                        // expression.
                        if (formula != formula2)
                        {
                            formula2 = calcEngine.Intern(formula2);
                            formula2.IncreaseRefCount();
                            calcEngine.Remove(formula);
                            name._expression = formula2;
                        }
                    }
                }
            }
            //table column 
            for (int i = 0; i < tables.Length; i++)
            {
                Table illusionTable = tables[i]._illusionTable;
                TableColumn[] tableColumns = illusionTable._tableColumns;
                for (int j = 0; j < tableColumns.Length; j++)
                {
                    var formula = tableColumns[j]._expression;
                    if (formula != null)
                    {
                        // Column formulas are stored in id form. Structured ones are mapped to
                        // table objects, retargeted, and then mapped back to ids before being
                        // stored again.
                        if ((formula._exprFlags & ExpressionFlags.ContainsStructure) != 0)
                        {
                            formula = CalculationEngine.MapIdToTableObject(formula, workbook, true);
                        }
                        formula = CalculationEngine.RetargetStructuredReferenceExpression(formula, tables,
                                workbook._formulaEngine, isSameWorkbookSetEngine);
                        tableColumns[j]._expression = CalculationEngine.MapTableObjectToId(formula, workbook);
                    }
                    // Totals-row formulas are retargeted directly, with no id mapping, and are
                    // reassigned even when unchanged.
                    formula = tableColumns[j]._totalsRowExpression;
                    if (formula != null)
                    {
                        tableColumns[j]._totalsRowExpression = CalculationEngine.RetargetStructuredReferenceExpression(formula, tables,
                            workbook._formulaEngine, isSameWorkbookSetEngine);
                    }
                }
            }
        }

        /// <summary>
        /// Copies workbook-level defined names whose formula refers to one of the source sheets,
        /// pairing each with the copied sheet at the same index. A first pass collects candidates
        /// in dict3 with their sheet index. A second pass adds each name and rewrites its
        /// references.
        /// </summary>
        internal static void CopyNeededWorkbookDefinedName(Worksheet[] sourceWorksheets, Worksheet[] copiedWorksheets)
        {
            //the rules: 1) across workbooks, skip names that already exist in the target workbook;
                                //2) copy each built-in name only once.
            var srcWorkbook = sourceWorksheets[0].Workbook;
            if (srcWorkbook._names._definedNameDict == null)
            {
                return;
            }
            var dstWorkbook = copiedWorksheets[0].Workbook;
            GrapeCity.CalcEngine.FormulaEngine engine = srcWorkbook._formulaEngine;
            System.Collections.Generic.Dictionary<System.String, DefinedName> dict = srcWorkbook._names._definedNameDict;
            //this is target defined name
            System.Collections.Generic.Dictionary<System.String, DefinedName> dict2 = dstWorkbook._names._definedNameDict;
            // When the target workbook has no names yet, an empty dictionary is used so the
            // conflict check finds nothing.
            if (dict2 == null)
            {
                dict2 = new System.Collections.Generic.Dictionary<System.String, DefinedName>();
            }
            System.Collections.Generic.Dictionary<System.String, System.Tuple<DefinedName, System.Int32>> dict3 =
                new System.Collections.Generic.Dictionary<System.String, System.Tuple<DefinedName, System.Int32>>();
            // Name conflicts are skipped only across workbooks. Within one workbook the new names
            // are scoped to the copied sheet instead.
            bool onlyOneWkbook = (dstWorkbook == srcWorkbook);
            foreach (DefinedName dn in dict.Values)
            {
                if (dn._worksheet != null)
                {
                    continue; // 0. skip sheet-local names
                }
                if (!onlyOneWkbook &&
                    dict2.ContainsKey(dn.Name))
                {
                    continue; // 1. skip if have conflictive one.
                }
                if ((dn._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0 &&
                    dict3.ContainsKey(dn.Name))
                {
                    continue; // 2. built-in one have processed.
                }
                GrapeCity.CalcEngine.Expression expr = dn._expression;
                if (expr == null)
                {
                    continue; // 3. no content
                }
                // The result is the position in sourceWorksheets of a source sheet the formula
                // refers to, or -1 when it refers to none. Names not tied to a copied sheet are
                // left out.
                int index = expr.IndexOfSheetReference(sourceWorksheets);
                if (index == -1)
                {
                    continue;
                }
                // The copied sheet's name dictionary is created here if missing, so the duplicate
                // check and later additions have one to use.
                var dict_ = copiedWorksheets[index]._definedNameDict;
                if (dict_ == null)
                {
                    dict_ = copiedWorksheets[index]._definedNameDict = new System.Collections.Generic.Dictionary<System.String, DefinedName>();
                }
                if (dict_.ContainsKey(dn.Name))
                {
                    continue; // 4. skip if the copied sheet already has it.
                }

                // The source expression gains a reference because the new name holds it too. The
                // second pass calls Remove on it if the retargeted formula differs.
                expr.IncreaseRefCount();
                DefinedName name = new DefinedName()
                {
                    Name = dn.Name,
                    _expression = expr,
                    _comment = dn._comment,
                    _flags = dn._flags
                };
                dict3.Add(dn.Name, new System.Tuple<DefinedName, System.Int32>(name, index));
            }

            foreach (var dn in dict3.Values)
            {
                DefinedName name = dn.Item1;
                int index = dn.Item2;
                //do copy defind name and relocate the reference.
                Formula originalExpr = name._expression;
                GrapeCity.Spreadsheet.Worksheet originalSheet = sourceWorksheets[index];
                GrapeCity.Spreadsheet.Worksheet copiedSheet = copiedWorksheets[index];
                // Within one workbook the name is added scoped to the copied sheet. Across
                // workbooks it is added as a workbook-level name.
                dstWorkbook._names.AddDefinedName(onlyOneWkbook ? copiedSheet : null, name);

                // Retargets in two steps, going by the arguments. The inner call maps references
                // through the source workbook onto the copied sheet. The outer call maps
                // references to the original sheet onto the copy.
                var copyExpr = CalculationEngine.RetargetReferenceSource(
                    CalculationEngine.RetargetReferenceSource(originalExpr
                            , srcWorkbook, copiedSheet, dstWorkbook._formulaEngine, true, sourceWorksheets,
                            copiedWorksheets)
                           , originalSheet, copiedSheet, dstWorkbook._formulaEngine, true, sourceWorksheets,
                           copiedWorksheets);
                // Same swap as for sheet names: intern, add a reference, remove the old
                // expression, then store the new one.
                if (originalExpr != copyExpr)
                {
                    var calcEngine = dstWorkbook._workbookSet._calcEngine;
                    copyExpr = calcEngine.Intern(copyExpr);
                    copyExpr.IncreaseRefCount();
                    calcEngine.Remove(originalExpr);
                    name._expression = copyExpr;
                }
            }
        }

        /// <summary>
        /// Exposes the internal sheet kind through ISheet by casting its enum value.
        /// </summary>
        WorksheetType ISheet.Type
        {
            get { return (WorksheetType)worksheetKind; }
        }

        internal _WorksheetType Type
        {
            get
            {
                return worksheetKind;
            }
            // Setting any kind other than a plain worksheet drops the row header, column header
            // and column footer sheets.
            set
            {
                _WorksheetType t;
                worksheetKind = t = value;
                if (t != _WorksheetType.Worksheet)
                {
                    _columnHeader = null;
                    _columnFooter = null;
                    _rowHeader = null;
                }
            }
        }

        public virtual WorksheetSubType SubType
        {
            get
            {
                return WorksheetSubType.Normal;
            }
        }

        public virtual IWorksheet Owner
        {
            get
            {
                return null;
            }
        }
        string GrapeCity.CalcEngine.ICalcWorksheet.Name
        {
            get { return Name; }
        }

        /// <summary>
        /// Setting goes through TrySetName. The ICalcWorksheet view and the getters read base.Name
        /// directly.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                TrySetName(value);
            }
        }
        /// <summary>
        /// The interface setter does nothing while the workbook structure is locked. Otherwise it
        /// renames the sheet and, with a UI attached, invalidates the tab strip and formula bar for
        /// the whole sheet (-1 extents).
        /// </summary>
        string ISheet.Name
        {
            get
            {
                return base.Name;
            }
            set
            {

                if ((this._workbook.Locks & WorkbookLocks.Structure) == 0)
                {
                    this.Name = value;
                    var ws = this._workbookSet;
                    if (ws._isUIManagerAttached)
                    {
                        ws._uiManager.Invalidate((IWorksheet)this, -1, -1, -1, -1, GrapeCity.Spreadsheet.UI.ActionCategory.TabStrip | ActionCategory.FormulaBar, null);
                    }
                }
            }
        }
        /// <summary>
        /// The collection view writes base.Name directly, without going through TrySetName.
        /// </summary>
        string NamedObjectCollection<Worksheet, Workbook>.IItem.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        internal sealed override Workbook GetActualWorkbook()
        {
            return _workbook;
        }

        internal sealed override Names GetNames()
        {
            return _workbook._names;
        }

        /// <summary>
        /// Created on first read and registered as an extension of the sheet.
        /// </summary>
        public FormatConditions FormatConditions
        {
            get
            {
                if (_formatConditions == null)
                {
                    EnsureFormatConditions();
                }
                return _formatConditions;
            }
        }


        /// <summary>
        /// Creation goes through the virtual CreateFormatConditions. The result is added to the
        /// sheet's extensions before it is stored in the field.
        /// </summary>
        void EnsureFormatConditions()
        {
            FormatConditions formatConditions = this.CreateFormatConditions();
            ((IExtensibleObject<Worksheet>)this).Extensions.Add(formatConditions);
            this._formatConditions = formatConditions;
        }
        
        #region [ specialized - importing hook ]
        
        /// <summary>
        /// Before extensions are imported, data validations and format conditions are created if
        /// missing, so both exist when the import fills them.
        /// </summary>
        internal void OnBeforeImportExtensions(GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
        {
            if (_dataValidations == null)
            {
                EnsureDataValidations(context.Workbook._workbookSet._factory);
            }
            if (_formatConditions == null)
            {
                EnsureFormatConditions();
            }
        }
        #endregion

        /// <summary>
        /// Gets the layout manager for this worksheet.
        /// </summary>
        public LayoutManager LayoutManager
        {
            get { return _layoutManager; }
        }

        /// <summary>
        /// Next and Previous look up Index in the workbook's sheet collection and return null past
        /// either end; for example, the sheet at index 0 has no Previous.
        /// </summary>
        public Worksheet Next
        {
            get
            {
                WorksheetCollection sheets = _workbook._worksheets;
                int index = Index + 1;
                if (index >= sheets.Count)
                {
                    return null;
                }
                return sheets[index];
            }
        }

        public Worksheet Previous
        {
            get
            {
                WorksheetCollection sheets = _workbook._worksheets;
                int index = Index - 1;
                if (index < 0)
                {
                    return null;
                }
                return sheets[index];
            }
        }

        internal virtual FormatConditions CreateFormatConditions()
        {
            return new FormatConditions(this);
        }


        /// <summary>
        /// Points this sheet's style storage, and its header and footer sheets' storages, at the
        /// workbook's shared style storage. It resets the column header's row height and the row
        /// header's width from workbook style defaults, and takes the workbook set's default
        /// behaviors. Fake worksheets and sheets without a column header skip the header part.
        /// Otherwise the row header and column footer are used as well.
        /// </summary>
        internal void SyncInternalDatas()
        {
            Styles styles = _workbook._styles;
            WorkbookStyleStorage workbookStyle = styles._workbookStyleStorage;
            _styleStorage._workbookStyleStorage = workbookStyle;
            if (worksheetKind != _WorksheetType.FakeWorksheet && _columnHeader != null)
            {
                _columnHeader._styleStorage._workbookStyleStorage = workbookStyle;
                _rowHeader._styleStorage._workbookStyleStorage = workbookStyle;
                _columnFooter._styleStorage._workbookStyleStorage = workbookStyle;
                _columnHeader._layoutManager.SetRowHeight(-1, styles.GetPreferredNormalLineHeight(false));
                _rowHeader._layoutManager.SetColumnWidth(0, styles.GetDefaultRowHeaderWidth());
            }
            behaviors = _workbookSet.DefaultBehaviors;
        }

        public bool AutoUpdateFilter
        {
            get
            {
                return suspendRefresh;
            }
            set
            {
                suspendRefresh = value;
            }
        }

        /// <summary>
        /// Creates a filter for the given cell range.
        /// </summary>
        /// <param name="row">The row index of the starting cell.</param>
        /// <param name="column">The column index of the starting cell.</param>
        /// <param name="row2">The row index of the ending cell.</param>
        /// <param name="column2">The column index of the ending cell.</param>
        /// <returns>The new filter, or null if a filter already exists or the action was cancelled.</returns>
        public AutoFilter CreateAutoFilter(int row, int column, int row2, int column2)
        {
            // A sheet holds only one auto filter, so a second call returns null without changing
            // anything.
            if (_layoutManager._autoFilter != null)
            {
                return null;
            }
            ActionData undoAction;

            GrapeCity.CalcEngine.RangeReference refRange;

            // A row of -1 means whole columns: the undo and reference range run from row 0 to the
            // last row, and the filter uses a new visibility storage instead of the row axis
            // hidden bitmap. For example, with 1000 rows and columns 2 to 4, the range covers rows
            // 0 to 999.
            if (row == -1)
            {
                int rowCount = _rowCount - 1;
                undoAction = _workbookSet._commandManager.CreateActionData(this, 0, column, rowCount, column2,
                  Actions.AutoFilter, ActionData.FILTER_ACTION_CREATE, null);
                refRange = new RangeReference(0, column, rowCount, column2);
            }
            else
            {
                undoAction = _workbookSet._commandManager.CreateActionData(this, row, column, row2, column2,
                  Actions.AutoFilter, ActionData.FILTER_ACTION_CREATE, null);
                refRange = new RangeReference(row, column, row2, column2);
            }
            // The action can be stopped here, in which case no filter is created.
            if (_actionManager.ShouldStopProcessing(ref undoAction))
            {
                return null;
            }

            // The filter's own reference keeps the raw arguments, including a row of -1.
            AutoFilter autoFilter = _workbookSet._factory.GetAutoFilter(this, new Reference(row, column, row2, column2),
                row == -1 ? _layoutManager.CreateAutoFilterVisibilityStorage(this) :
                _layoutManager._rowAxis._axisHiddenBitmap);
            autoFilter._workbookSet = _workbookSet;
            autoFilter.AutoUpdate = AutoUpdateFilter;
            _layoutManager._autoFilter = autoFilter;
            // The range is registered for tracking only when all four bounds are non-negative.
            if (refRange.Row > -1 && refRange.Column > -1 && refRange.Row2 > -1 && refRange.Column2 > -1)
            {
                _actionManager.AddRange(ref refRange, new ActionNode(_layoutManager._autoFilter));
            }
            NotifyRangeAutoFiltered(row, column, row2, column2);
            undoAction.ExecuteFinalize();

            // Builds a sheet-qualified range expression for the filter range, with the engine
            // context entered at cell 0,0 while building. The result is interned and stored as the
            // sheet-level _FilterDatabase name.
            GrapeCity.CalcEngine.Expression rangeRefExpression =
                 GrapeCity.CalcEngine.RangeReferenceExpression.Create((GrapeCity.CalcEngine.RangeReference)_layoutManager._autoFilter._rangeRef, null);
            GrapeCity.CalcEngine.Expression worksheetRefExpression =
                    new GrapeCity.CalcEngine.ReferenceSourceExpression(this);
            GrapeCity.Spreadsheet.CalcEngine.SpreadsheetFormulaEngine engine = _workbook._formulaEngine;
            engine.EnterContext(this, 0, 0);
            GrapeCity.CalcEngine.Expression expr =
                GrapeCity.CalcEngine.SourceOperatorExpression.Create(engine, ref worksheetRefExpression, rangeRefExpression);
            engine.ExitContext();
            CalculationEngine calcEngine = _workbookSet._calcEngine;
            expr = calcEngine.Intern(expr);
            // An existing name takes the new expression with an added reference, and its previous
            // expression is removed from the engine. Otherwise a new name is created and hidden.
            if (_workbook._names.TryGetDefinedName(this, "_FilterDatabase", out DefinedName name2))
            {
                var preExpr = name2._expression;
                name2._expression = expr;
                expr.IncreaseRefCount();
                if (preExpr != null)
                {
                    calcEngine.Remove(preExpr);
                }
            }
            else
            {
                name2 = _workbook._names.CreateInternal("_FilterDatabase", expr, (string)null, this, this);
                if (name2 != null)
                {
                    ((IName)name2).Visible = false;
                }
            }
            return _layoutManager._autoFilter;
        }

        public Workbook Workbook
        {
            get
            {
                return _workbook;
            }
            // Attaching to a workbook takes its workbook set, builds a new dependency tree and
            // rebuilds the Cells range. Detaching clears all three.
            internal set
            {
                _workbook = value;
                if (value != null)
                {
                    _workbookSet = value._workbookSet;
                    _dependencyTree = new GrapeCity.Spreadsheet.CalcEngine.DependencyTree(this);
                    RecreateCellsApi();
                }
                else
                {
                    _dependencyTree = null;
                    _workbookSet = null;
                    _cells = null;
                }
            }
        }

        internal void RecreateCellsApi()
        {
            _cells = new GrapeCity.Spreadsheet.API.Range(this, -1, -1, -1, -1, true);
        }

        IWorkbook ISheet.Workbook
        {
            get { return Workbook; }
        }

        /// <summary>
        /// Gets the worksheet manager for this worksheet.
        /// </summary>
        public WorkbookSet WorkbookSet
        {
            get { return _workbookSet; }
        }

        public sealed override int ColumnCount
        {
            get
            {
                return _columnCount;
            }
            set
            {
                SetColumnCount(value, true);
            }
        }

        /// <summary>
        /// A count change inserts or removes columns at the end through the same routines as edits,
        /// with reference adjustment data. The new count is stored only when that routine succeeds;
        /// for example, 10 to 7 removes 3 columns at index 7, and 10 to 12 inserts 2 at index 10.
        /// Fake worksheets and kinds ordered after them are left unchanged.
        /// </summary>
        public void SetColumnCount(int value, bool notifyUI)
        {
            if (_columnCount != value)
            {
                if (worksheetKind >= _WorksheetType.FakeWorksheet)
                {
                    return;
                }
                int added = value - _columnCount;
                if (added < 0)
                {
                    AdjustExpressionData adjustData = AdjustExpressionData.Create(
                            AdjustType.RemoveColumns, this, null);
                    if (!RemoveColumnsInternal(value, -added, ref adjustData, false, notifyUI))
                    {
                        return;
                    }
                }
                else
                {
                    AdjustExpressionData adjustData = AdjustExpressionData.Create(
                            AdjustType.InsertColumns, this, null);
                    if (!InsertColumnsInternal(_columnCount, added, ref adjustData, false, notifyUI, false))
                    {
                        return;
                    }
                }
                _columnCount = value;
            }
        }

        public sealed override int RowCount
        {
            get
            {
                return _rowCount;
            }
            set
            {
                SetRowCount(value, true, true, BaseManipulationOptions.All);
            }
        }

        public void SetRowCount(int value, bool notifyUI)
        {
            SetRowCount(value, notifyUI, true, BaseManipulationOptions.All);
        }

        /// <summary>
        /// Row counterpart of SetColumnCount: it removes or inserts rows at the end and stores the
        /// count only on success. isPublicSet and options are passed through to the row routines.
        /// </summary>
        internal void SetRowCount(int value, bool notifyUI, bool isPublicSet = true, BaseManipulationOptions options = BaseManipulationOptions.All)
        {
            if (_rowCount != value)
            {
                if (worksheetKind >= _WorksheetType.FakeWorksheet)
                {
                    return;
                }
                int added = value - _rowCount;
                if (added < 0)
                {
                    AdjustExpressionData adjustData = AdjustExpressionData.Create(
                            AdjustType.RemoveRows, this, null);
                    if (!RemoveRowsInternal(value, -added, isPublicSet, false, ref adjustData, notifyUI, options))
                    {
                        return;
                    }
                }
                else
                {
                    AdjustExpressionData adjustData = AdjustExpressionData.Create(
                            AdjustType.InsertRows, this, null);
                    if (!InsertRowsInternal(_rowCount, added, isPublicSet, false, ref adjustData, notifyUI, false))
                    {
                        return;
                    }
                }
                _rowCount = value;
            }
        }

        /// <summary>
        /// Through IWorksheet, shrinking also clamps panes, splits and the active cell to the
        /// remaining rows. The view is repainted on every set, even when the count did not change.
        /// </summary>
        int IWorksheet.RowCount
        {
            get { return _rowCount; }
            set
            {
                bool removed = value < RowCount;
                RowCount = value;
                if (removed)
                {
                    ClampRowPanes();
                }
                //always update UI when row changed
                NotifyUIManager(ActionCategory.View);
            }
        }

        /// <summary>
        /// Moves any pane whose top row lies past the last row to the last row, or to 0 on an empty
        /// sheet, and moves the active cell up the same way. For example, with 50 rows a pane at
        /// row 60 moves to row 49.
        /// </summary>
        private void ClampRowPanes()
        {
            int rowCount = _rowCount;
            LayoutManager lm = _layoutManager;
            {
                for (int i = 0, cnt = lm.GetVerticalPaneCount(); i < cnt; i++)
                {
                    int row = lm.GetPaneRow(i);
                    if (row >= rowCount)
                    {
                        lm.SetPaneRow(i, System.Math.Max(0, rowCount - 1));
                    }
                }
            }
            WorksheetView view = _view;
            if (Type == _WorksheetType.Worksheet && view.FreezePanes)
            {
                // With one row or none, or a split at or past the end, the row split is removed.
                // Freezing is turned off only when no column split remains.
                if (rowCount <= 1 || view.SplitRow >= rowCount)
                {
                    view.SplitRow = 0;
                    view.Split = false;
                    if (view.SplitColumn == 0)
                    {
                        view.FreezePanes = false;
                    }
                }
            }

            view.GetActiveCell(out int r, out int c);
            if (r >= rowCount)
            {
                _view.FocusToSingleCell(System.Math.Max(0, rowCount - 1), c);
            }
        }

        /// <summary>
        /// Column counterpart of ClampRowPanes. It clamps horizontal panes, the column split and
        /// the active cell to the remaining columns; for example, with 8 columns a pane at column
        /// 12 moves to column 7.
        /// </summary>
        private void ClampColumnPanes()
        {
            int columnCount = _columnCount;
            LayoutManager lm = _layoutManager;
            {
                for (int i = 0, cnt = lm.GetHorizontalPaneCount(); i < cnt; i++)
                {
                    int col = lm.GetPaneColumn(i);
                    if (col >= columnCount)
                    {
                        lm.SetPaneColumn(i, System.Math.Max(0, columnCount - 1));
                    }
                }
            }
            WorksheetView view = _view;
            if (Type == _WorksheetType.Worksheet && view.FreezePanes)
            {
                // With one column or none, or a split at or past the end, the column split is
                // removed. Freezing is turned off only when no row split remains.
                if (columnCount <= 1 || view.SplitColumn >= columnCount)
                {
                    view.Split = false;
                    view.SplitColumn = 0;
                    if (view.SplitRow == 0)
                    {
                        view.FreezePanes = false;
                    }
                }
            }

            view.GetActiveCell(out int r, out int c);
            if (c >= columnCount)
            {
                _view.FocusToSingleCell(r, System.Math.Max(0, columnCount - 1));
            }
        }
    }
}
