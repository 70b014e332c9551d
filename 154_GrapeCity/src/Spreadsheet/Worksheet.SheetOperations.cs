/*
 * Handles sheet-level lifecycle and settings for a worksheet: deleting, moving and copying sheets,
 * building unique copy names, detaching and copying pivot tables, acting as sort and auto-filter
 * owner, rebuilding row visibility after filtering, protection, and aggregating ranges. Delete,
 * Move and Copy each fill an AdjustExpressionData that describes the change. They pass it to the
 * calculation engine through AdjustWorksheetScopeExpressionData and then AdjustExpressions, and,
 * for delete and copy, to the conditional formats and data validations of worksheets. They also
 * keep the workbook's _activeSheetIndex and the TabSelected flags consistent. The workbook set's
 * UI manager is told of changes only when it is attached.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet : WorksheetBase, IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, ICalcWorksheet, IReferenceSource, IComparable, IStructuredObject, IEquatable<IStructuredObject>, IWorksheet, IExtensibleObject<Worksheet>, IExtension<Worksheet>, IComments, ICommentsThreaded, IHyperlinks, IPanes
    {
        /// <summary>
        /// Detaches one pivot table. Its range is read before the table is removed by name, and
        /// that range is then cleared from the action manager for this table. The table leaves its
        /// cache definition, and the cache is removed from the workbook once no table uses it.
        /// </summary>
        internal void RemovePivotTable(SpreadsheetPivotTable pivotTable)
        {
            var tableRange = pivotTable.GetTableRange();
            PivotTables.RemoveByName(pivotTable._name);

            this._actionManager.RemoveRange(ref tableRange, pivotTable);
            var cacheDefinition = (SpreadsheetPivotCacheDefinition)pivotTable.PivotCache;
            cacheDefinition.RemovePivotTable(pivotTable);
            // A Count of zero means the cache definition has no tables left, so keeping it in
            // PivotCaches would leave an unused cache in the workbook.
            if (cacheDefinition.Count == 0)
            {
                this.Workbook.PivotCaches.Remove(cacheDefinition);
            }
        }

        /// <summary>
        /// Builds one new pivot table on targetWorksheet for each source table, in input order, and
        /// attaches only a cache to it. Within one workbook the new table shares the source cache.
        /// Across workbooks each distinct source cache is cloned once, so two source tables that
        /// share a cache also share a single clone in the target workbook.
        /// </summary>
        internal List<PivotTable> CopyPivotTableCacheDefinitions(List<PivotTable> sourcePivotTables, Worksheet targetWorksheet)
        {
            var sourceWorkbook = this.Workbook;
            var targetWorkbook = targetWorksheet.Workbook;
            List<PivotTable> targetTables = new List<PivotTable>(sourcePivotTables.Count);
            // Maps source cache ids to clone ids. For example, if tables A and B both use source
            // cache 3, A creates the clone and records 3 -> the clone's id, and B then finds that
            // same clone through this map.
            Dictionary<uint, uint> oldNewPivotCacheIdsDict = new Dictionary<uint, uint>();
            for (int i = 0; i < sourcePivotTables.Count; i++)
            {
                SpreadsheetPivotTable targetPivotTable = new SpreadsheetPivotTable(targetWorksheet);
                SpreadsheetPivotTable sourcePivotTable = (SpreadsheetPivotTable)sourcePivotTables[i];
                SpreadsheetPivotCacheDefinition sourcePivotCache = sourcePivotTable.PivotCache as SpreadsheetPivotCacheDefinition;

                SpreadsheetPivotCacheDefinition targetPivotCache;
                if (sourceWorkbook != targetWorkbook)
                {
                    if (!oldNewPivotCacheIdsDict.ContainsKey(sourcePivotCache.PivotCacheId))
                    {
                        // The clone is attached to the target workbook and added to its
                        // PivotCaches before its PivotCacheId is recorded, so the map holds the id
                        // read after the clone joins the target collection.
                        targetPivotCache = sourcePivotCache.Clone() as SpreadsheetPivotCacheDefinition;
                        targetPivotCache.Attach(targetWorkbook);
                        targetWorkbook.PivotCaches.Add(targetPivotCache, true);
                        //when paste into target sheet, the pivot cache of target sheet will be changed
                        oldNewPivotCacheIdsDict.Add(sourcePivotCache.PivotCacheId, targetPivotCache.PivotCacheId);
                    }
                    else
                    {
                        targetPivotCache = targetWorkbook.PivotCaches.Find(oldNewPivotCacheIdsDict[sourcePivotCache.PivotCacheId]);
                    }
                }
                else
                {
                    // Same workbook: no clone is made, and the new table refers to the very same
                    // cache definition as the source table.
                    targetPivotCache = sourcePivotCache;
                }

                //copy target cache to target table
                targetPivotTable.Attach(targetPivotCache);
                targetTables.Add(targetPivotTable);
            }
            return targetTables;
        }

        /// <summary>
        /// Clears TabSelected on every sheet and sets it on the active sheet, so that only the
        /// active sheet is tab-selected going into the delete. This happens even when Delete then
        /// refuses and returns false.
        /// </summary>
        bool ISheet.Delete()
        {
            WorksheetCollection worksheetCollection = _workbook._worksheets;
            for (int i = 0, count = worksheetCollection.Count; i < count; i++)
            {
                worksheetCollection[i].View.TabSelected = false;
            }
            Worksheet activeSheet = _workbook.ActiveSheet;
            if (activeSheet != null)
            {
                activeSheet.View.TabSelected = true;
            }
            return Delete(true);
        }

        /// <summary>
        /// Deletes this worksheet from the collection of worksheets.
        /// </summary>
        /// <returns>
        /// After this method executes, if the worksheet is deleted, the return value is true; otherwise deleting is canceled and the return value is false.
        /// </returns>
        /// <remarks>
        /// Depending on the behaviors set in the <see cref="Workbook"/> class, whether the worksheet can be deleted or not will vary. By default, the last sheet cannot be deleted. Therefore, perform the deleting process only when the collection has one or more worksheets. To delete the last sheet as well, set the value for the <see cref="GrapeCity.Spreadsheet.Workbook.DefaultBehaviors"/> property as follows: <c>Behaviors.ContainsAtLeastOneSheet & ~Behaviors.ContainsAtLeastOneWorksheet</c>. \n
        /// The following code example demonstrates how to delete a worksheet and shows what happens if the last sheet gets deleted.\n
        /// \n
        /// <code>
        /// Worksheet worksheet = workbook.Worksheets[0];
        /// if ((workbook.DefaultBehaviors & Behaviors.ContainsAtLeastOneWorksheet) == 0 
        ///     || workbook.Worksheets.Count >= 1)
        /// {   // Delete the worksheet if it isn't the last sheet. 
        ///     workbook.Worksheets.RemoveAt(0);
        /// }
        /// else if (!worksheet.IsActive)
        /// {   // When the sheet is the last sheet, you can only delete the active worksheet. 
        ///     worksheet.Delete();
        /// }
        /// 
        /// // Set this behaviors to delete the last sheet as well, such as changing the sheet type.
        /// workbook.DefaultBehaviors = Behaviors.ContainsAtLeastOneSheet &amp; ~Behaviors.ContainsAtLeastOneWorksheet;
        /// workbook.Worksheets.RemoveAt(0);        // Deletes the last sheet.
        /// </code>
        /// </remarks>
        public bool Delete(bool notifyUI = true)
        {
            // Passes closing: false, so the at-least-one-worksheet rule still applies, and resets
            // cut/copy mode.
            return Delete(closing: false, notifyUI: notifyUI, resetCutCopyMode: true);
        }

        /// <summary>
        /// Returns false without changing anything when there is no workbook set or the
        /// at-least-one-worksheet rule forbids the delete. Otherwise, inside one batch, it marks
        /// the sheet disposed, deletes its defined names and adjusts formulas while the sheet is
        /// still in the collection. It then disposes its storages, deletes its headers, removes it
        /// from the collection, moves the active index, notifies the UI and releases its pivot
        /// caches.
        /// </summary>
        internal bool Delete(bool closing, bool notifyUI, bool resetCutCopyMode = true)
        {
            Workbook workbook = _workbook;
            WorkbookSet workbookSet = _workbookSet;
            if (workbookSet != null)
            {
                //first remove the tracked cells that depend on the worksheet to delete
                if (workbookSet.IsTrackingCellValueChanges())
                    workbookSet.RemoveTrackedCells(this);

                // For example, with ContainsAtLeastOneWorksheet set and a single sheet, Count is
                // 1, so the sheet is only deleted when closing is true.
                if (closing || (workbookSet.DefaultBehaviors & Behaviors.ContainsAtLeastOneWorksheet) == 0 || (workbook._worksheets.Count > 1))
                {
                    // Every change below sits between InitializeBatching and the TerminateBatching
                    // call just before returning true.
                    workbookSet.InitializeBatching();
                    if (resetCutCopyMode)
                    {
                        workbookSet.CutCopyMode = GrapeCity.Spreadsheet.CutCopyMode.None;
                    }
                    if (notifyUI && workbookSet._isUIManagerAttached)
                    {
                        workbookSet._uiManager.ResumeDataChanged(false, true, false);
                    }
                    // Only ordinary worksheets own the row header, column header and column
                    // footer, sheet-scoped defined names, conditional formats, validations and
                    // tables handled below.
                    bool bIsWorksheet = worksheetKind == _WorksheetType.Worksheet;
                    // The disposed flag is set before formulas are adjusted and before the sheet
                    // leaves the collection.
                    IsDisposed = true;
                    if (bIsWorksheet)
                    {
                        _rowHeader.IsDisposed = true;
                        _columnHeader.IsDisposed = true;
                        _columnFooter.IsDisposed = true;
                    }
                    if (workbook != null)
                    {
                        // The names are copied to an array first, so the loop walks a fixed
                        // snapshot even if DeleteInternal changes _definedNameDict. Names whose
                        // _workbook is already null are skipped.
                        if (bIsWorksheet && _definedNameDict != null)
                        {
                            int nCount = _definedNameDict.Count;
                            if (nCount != 0)
                            {
                                DefinedName[] definedNames = new DefinedName[nCount];
                                _definedNameDict.Values.CopyTo(definedNames, 0);
                                for (int i = 0; i < definedNames.Length; i++)
                                {
                                    if (definedNames[i]._workbook != null)
                                    {
                                        definedNames[i].DeleteInternal(notifyUI);
                                    }
                                }
                            }
                        }

                        WorksheetCollection worksheets = workbook._worksheets;
                        CalculationEngine calcEng = workbookSet._calcEngine;
                        // Describes the deletion as a DeleteRange2 adjustment whose Column holds
                        // this sheet's index, with this sheet as both the changing and the context
                        // source.
                        AdjustExpressionData data = new AdjustExpressionData();
                        data.SetParser(workbook._formulaEngine, calcEng._evaluationContext);
                        data.ChangingSource = this;
                        data.ContextSource = this;
                        // The index is read here, while the sheet is still in the collection;
                        // after Remove it would no longer point at this sheet.
                        int thisIndex = Index;
                        data.Column = thisIndex;
                        data.Type = AdjustType.DeleteRange2;

                        calcEng.AdjustWorksheetScopeExpressionData(ref data);  //update this sheet's dependent and depdencyCache

                        if (bIsWorksheet)
                        {
                            //adjust references to the worksheet being deleted (_formatConditions._dependenCacheDict)
                            for (int i = 0, count = worksheets.Count; i < count; i++)
                            {
                                Worksheet ws = worksheets[i];
                                if (ws != this && ws.Type == _WorksheetType.Worksheet)
                                {
                                    if (ws._formatConditions != null)
                                        ws._formatConditions.OnReferenceSourcePositionChanged(ref data);
                                    if (ws._dataValidations != null)
                                        ws._dataValidations.OnReferenceSourcePositionChanged(ref data);
                                }
                            }
                        }
                        // Expressions are adjusted after the worksheet-scope data and the other
                        // sheets' formats and validations, and before this sheet's own storages
                        // are disposed.
                        calcEng.AdjustExpressions(ref data);

                        // Chart sheets also own a drawing layer, so their drawing is disposed as
                        // well as a worksheet's.
                        if (bIsWorksheet || worksheetKind == _WorksheetType.Chart)
                        {
                            if (_drawing != null)
                                _drawing.Dispose();
                        }
                        if (bIsWorksheet)
                        {
                            if (_formatConditions != null)
                                _formatConditions.Dispose();
                            if (_dataValidations != null)
                                _dataValidations.Dispose();
                            if (_listTables != null)
                                _listTables.Dispose();
                        }
                        // These three are disposed for every sheet kind, sub-worksheets included.
                        _dataStorage.Dispose();
                        _styleStorage.Dispose();
                        _layoutManager.Dispose();
                        // Sub-worksheets, such as the headers deleted just below, skip this block,
                        // so they are never removed from the workbook's collection or change the
                        // active index. The headers are deleted with notifyUI false because this
                        // call does the UI notification itself.
                        if (worksheetKind != _WorksheetType.SubWorksheet)
                        {
                            if (_rowHeader != null)
                                _rowHeader.Delete(closing, false, resetCutCopyMode);
                            if (_columnHeader != null)
                                _columnHeader.Delete(closing, false, resetCutCopyMode);
                            if (_columnFooter != null)
                                _columnFooter.Delete(closing, false, resetCutCopyMode);

                            int nIndex = workbook._activeSheetIndex;
                            bool bActive = false;

                            // If the active sheet is this sheet or lies after it, a new active
                            // index is computed and bActive is set so that activation is raised
                            // later. For example, with five sheets, active index 3 and this sheet
                            // at 1, the active index becomes 2, which is the same sheet after the
                            // shift.
                            if (nIndex >= thisIndex)
                            {
                                workbook._activeSheetIndex = FindActiveIndexAfterRemoval(worksheets, nIndex, thisIndex);
                                bActive = true;
                            }
                            // The sheet is removed only after the new active index is computed,
                            // because FindActiveIndexAfterRemoval expects this sheet still to be
                            // in the collection.
                            worksheets.Remove(this);
                            workbook.OnWorksheetRemoved(this);

                            // FirstSheet is shifted left by one when it lay after the deleted
                            // sheet, so it keeps pointing at the same sheet.
                            if (workbook.FirstSheet > thisIndex)
                                workbook.FirstSheet--;

                            // From here on the workbook is reached through the local variable,
                            // since the field is now null.
                            _workbook = null;

                            Worksheet activeSheet = workbook.ActiveSheet;
                            if (activeSheet != null && !activeSheet.View.TabSelected)
                                activeSheet.View.TabSelected = true;

                            if (notifyUI && workbookSet._isUIManagerAttached)
                            {
                                UIManager uiManager = workbookSet._uiManager;
                                if (bActive)
                                {
                                    // Sheet activation is raised only when the active index was
                                    // changed above.
                                    workbook.OnSheetActivate(activeSheet);
                                    uiManager.AfterActivateSheet(activeSheet);
                                }
                                uiManager.ResumeDataChanged(true, true, false);
                                uiManager.Invalidate(activeSheet, -1, -1, -1, -1, ActionCategory.FormulaBar | ActionCategory.View, workbook);
                            }

                            //delete pivottable
                            if (this._pivotTables != null && this._pivotTables.Count > 0)
                            {
                                for (int i = 0; i < this._pivotTables.Count; i++)
                                {
                                    var pivotTable = this._pivotTables[i];
                                    var cacheDefinition = pivotTable.PivotCache;
                                    cacheDefinition.RemovePivotTable(pivotTable);
                                    if (cacheDefinition.Count == 0)
                                    {
                                        workbook.PivotCaches.Remove((SpreadsheetPivotCacheDefinition)cacheDefinition);
                                    }
                                }
                                this._pivotTables?.Clear();
                            }
                        }
                    }
                    workbookSet.TerminateBatching();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Computes the active index as it will be once the sheet at thisIndex is removed, while
        /// that sheet is still in the collection. Another active sheet after it moves one place
        /// left. If the deleted sheet is active, the nearest visible sheet to the right is chosen,
        /// then the nearest to the left, and -1 if none is visible.
        /// </summary>
        private int FindActiveIndexAfterRemoval(WorksheetCollection worksheetCollection, int index, int thisIndex)
        {
            if (index == thisIndex)
            {
                int count = worksheetCollection.Count;
                // For example, in [A,B,C,D] with B (1) deleted and active, a visible C at 2 gives
                // 1, which is C's index after removal; if C and D are hidden, A gives 0.
                for (int i = index + 1; i < count; i++)
                {
                    if (worksheetCollection[i].Visible == SheetVisibility.Visible)
                    {
                        return i - 1;
                    }
                }
                for (int i = index - 1; i != -1; i--)
                {
                    if (worksheetCollection[i].Visible == SheetVisibility.Visible)
                    {
                        return i;
                    }
                }
                return -1;
            }
            else
            {
                return index - 1;
            }
        }

        /// <summary>
        /// Moves with tab reselection and then asks an attached UI manager to redo layout and show
        /// the active sheet.
        /// </summary>
        void ISheet.Move(int position)
        {
            Move(position);
            if (_workbookSet._isUIManagerAttached)
            {
                _workbookSet._uiManager.Invalidate(this, -1, -1, -1, -1, ActionCategory.Layout | ActionCategory.ShowActiveSheet, null);
            }
        }

        /// <summary>
        /// Moves this worksheet to the specified position.
        /// </summary>
        /// <param name="position">A zero-based index that indicates the destination position for the moved worksheet.</param>
        /// <remarks>
        /// <para>
        /// To move a sheet before another sheet, set the <paramref name="position"/> parameter to the index of the destination sheet before the move. For example, <c>workbook.Worksheets[9].Move(1)</c> moves the sheet at the 10-th position in the tab strip to the position of the second sheet and shifts the second sheet to the right. 
        /// </para>
        /// <para>
        /// To move a sheet after another sheet, set the <paramref name="position"/> parameter to the index of the destination sheet before the move plus one. For example, <c>workbook.Worksheets[0].Move(2)</c> moves the first sheet to the position after the second sheet and the sheet at the third position to the left.
        /// </para>
        /// <para>
        /// To move a sheet to the last position, set the <paramref name="position"/> parameter to <see cref="WorksheetCollection.Count"/> which equals to the number of all sheets.
        /// </para>
        /// </remarks>
        public void Move(int position, bool reselectTab = true)
        {
            // Does nothing when position is negative, greater than Count, or already holds this
            // sheet.
            WorksheetCollection worksheetCollection = _workbook._worksheets;
            if (position >= 0 && position <= worksheetCollection.Count && worksheetCollection[position] != this)
            {
                CalculationEngine calcEng = _workbookSet._calcEngine;
                AdjustExpressionData data = new AdjustExpressionData();
                data.SetParser(_workbook._formulaEngine, calcEng._evaluationContext);
                data.ChangingSource = this;
                data.ContextSource = this;
                // MoveRange data carries the old index in Column and the destination in ToColumn.
                int thisIndex = worksheetCollection.IndexOf(this);
                data.Column = thisIndex;
                data.ToColumn = position;

                data.Type = AdjustType.MoveRange;
                calcEng.AdjustWorksheetScopeExpressionData(ref data);

                // Expressions are adjusted while the collection still has the old order; the sheet
                // is inserted at its new place only afterwards.
                calcEng.AdjustExpressions(ref data);
                worksheetCollection.Insert(position, this);
                // With reselectTab the moved sheet becomes the active and only tab-selected sheet.
                // Otherwise an active index at or after position is raised by one; for example,
                // active index 4 with position 2 becomes 5.
                if (reselectTab)
                {
                    _workbook._activeSheetIndex = position;
                    for (int i = 0, count = worksheetCollection.Count; i < count; i++)
                    {
                        worksheetCollection[i].View.TabSelected = false;
                    }
                    worksheetCollection[position].View.TabSelected = true;
                }
                else if (_workbook._activeSheetIndex >= position)
                {
                    ++_workbook._activeSheetIndex;
                }
                _workbook.OnWorksheetMoved(this, position);
            }
        }

        /// <summary>
        /// Gets a default worksheet name.
        /// </summary>
        public string DuplicateName()
        {
            // Returns a name not yet used in this sheet's workbook, derived from this sheet's
            // name; for example "Sheet1" gives "Sheet1 (2)" when that name is free.
            return DuplicateNameInternal(this.Name, _workbook._worksheets);
        }

        /// <summary>
        /// Builds a candidate as prefix + number + ")" and raises the number until no sheet has
        /// that name. A name that already ends in "(n)" keeps its text up to and including "(" and
        /// counts on from n. Any other name gets " (" appended and counts from 2, because the
        /// number is incremented before its first use.
        /// </summary>
        internal static string DuplicateNameInternal(string sheetNae, WorksheetCollection worksheets)
        {
            int baseIndex;
            string nameWithoutNumber;

            int number;
            int closeIndex;
            // For example, "Data (3)" yields prefix "Data (" and base 3, so the first candidate is
            // "Data (4)", then "Data (5)" if that one is taken.
            if (TryParseCopySuffix(out number, out closeIndex, sheetNae))
            {
                nameWithoutNumber = sheetNae.Substring(0, closeIndex + 1);
                baseIndex = number;
            }
            else
            {
                nameWithoutNumber = sheetNae + " (";
                baseIndex = 1;
            }
            string duplicateName;
            // The 31-character limit on candidates is applied only when the WorksheetName
            // compatibility flag is set on WorkbookSet.Compatibility.
            bool bRef = (WorkbookSet.Compatibility & Compatibility.WorksheetName) != 0;
            do
            {
                string postFix = (++baseIndex).ToString(SpreadsheetHelper.InvariantCultureInfo);
                duplicateName = nameWithoutNumber + postFix + ")";
                if (bRef && duplicateName.Length > 31) // https://support.microsoft.com/en-us/office/rename-a-worksheet-3f1f7148-ee83-404d-8ef0-9ff99fbad1f9
                {
                    // Trims the prefix so the candidate is exactly 31 characters long: with
                    // postFix "2", 27 characters + " (" + "2" + ")" = 31. The trimmed prefix is
                    // kept for the following candidates.
                    nameWithoutNumber = nameWithoutNumber.Substring(0, 31 - postFix.Length - 3) + " (";
                    duplicateName = nameWithoutNumber + postFix + ")";
                }
            } while (worksheets.ContainsKey(duplicateName));
            return duplicateName;
        }

        /// <summary>
        /// Copies this sheet within its own workbook to position, without replacing the tab
        /// selection.
        /// </summary>
        internal void Copy(int position)
        {
            Copy(position, _workbook, new Worksheet[] { this }, false);
        }

        void ISheet.Copy(int a)
        {
            this.Copy(a);
            _workbook.Select(true, new Worksheet[] { _workbook._worksheets[a] }); // 'Select' will clear the selection area originally in 'this'
        }

        /// <summary>
        /// Copies sourceWorksheets into workbook as a contiguous block starting at position,
        /// keeping their order, and does nothing if position is outside 0..Count. Empty target
        /// sheets are added first. Then workbook-level defined names are copied, content is copied,
        /// structured references are retargeted, formulas are adjusted with CopyRange, copy events
        /// are raised, and the first copy of a visible source becomes active.
        /// </summary>
        public static void Copy(int position, Workbook workbook, Worksheet[] sourceWorksheets, bool replaceTabSelection = false)
        {
            WorksheetCollection worksheetCollection = workbook._worksheets;
            if (position >= 0 && position <= worksheetCollection.Count)
            {
                WorkbookSet workbookSet = workbook._workbookSet;
                int nCount = sourceWorksheets.Length;
                Worksheet[] target = new Worksheet[nCount];
                int i;
                for (i = 0; i < nCount; i++)
                {
                    string name = sourceWorksheets[i].Name;
                    // The source name is kept when the target collection does not already contain
                    // it; otherwise a "(n)" duplicate name is generated.
                    string newSheetName = (worksheetCollection.ContainsKey(name)) ? DuplicateNameInternal(name, worksheetCollection) : name;
                    Worksheet newSheet = worksheetCollection.AddInternal(newSheetName, position + i, (WorksheetType)sourceWorksheets[i].Type, true, true, false, SheetVisibility.Visible);

                    newSheet.SyncInternalDatas();
                    target[i] = newSheet;
                }
                // Defined names are copied once every target sheet exists and before any content
                // is copied; each CopyTo then receives both full arrays, not just its own pair.
                CopyNeededWorkbookDefinedName(sourceWorksheets, target);
                for (i = 0; i < nCount; i++)
                {
                    sourceWorksheets[i].CopyTo(target[i], sourceWorksheets, target);
                }

                // Structured references are retargeted only when the sources have tables.
                // ClearIllusionTables on the sources runs after all retargeting is done.
                Table[] tables = CollectListTables(sourceWorksheets);

                if (tables != null && tables.Length != 0)
                {
                    for (int j = 0; j < nCount; j++)
                    {
                        RetargetStructuredReferenceExpressionAfterCopyied(sourceWorksheets[j], target[j], tables);
                    }
                    for (int j = 0; j < nCount; j++)
                    {
                        sourceWorksheets[j].ClearIllusionTables();
                    }
                }

                // The adjustment names the first source and target, the insertion position in
                // Column, and every source and copy in RefSources and CopiedRefSources.
                AdjustExpressionData data = AdjustExpressionData.Create(AdjustType.CopyRange, sourceWorksheets[0], target[0]);
                data.Column = position;
                data.RefSources = sourceWorksheets;
                data.CopiedRefSources = target;
                CalculationEngine calcEng = workbookSet._calcEngine;
                calcEng.AdjustWorksheetScopeExpressionData(ref data);  //update this sheet's dependent and depdencyCache
                int bCount = worksheetCollection.Count;
                // Unlike the delete path, every worksheet is visited here, including the new
                // copies, to adjust its conditional formats and data validations.
                for (int j = 0; j < bCount; j++)
                {
                    Worksheet worksheet = worksheetCollection[j];
                    if (worksheet.Type == _WorksheetType.Worksheet)
                    {
                        if (worksheet._formatConditions != null)
                            worksheet._formatConditions.OnReferenceSourcePositionChanged(ref data);
                        if (worksheet._dataValidations != null)
                            worksheet._dataValidations.OnReferenceSourcePositionChanged(ref data);
                    }
                }
                calcEng.AdjustExpressions(ref data);
                // Sparklines on the copies are adjusted only after the formula expressions.
                for (int j = 0; j < nCount; j++)
                    target[j].sparklines?.OnReferenceSourcePositionChanged(ref data);
                if (data._definedNameAdjusted) //update the DefinedName's dependencyCache
                    calcEng.FinishAdjustWorksheetScopeExpressionData(workbook);

                // sheetIndex is the copy of the first visible source. For example, sources
                // [hidden, visible] copied at position 3 give sheetIndex 4. If no source is
                // visible, no sheet is activated and only an attached UI is invalidated.
                int sheetIndex = -1;
                bool hasSheetVisibleSet = false;
                for (i = 0; i < nCount; i++)
                {
                    if (!hasSheetVisibleSet && sourceWorksheets[i].Visible == SheetVisibility.Visible)
                    {
                        hasSheetVisibleSet = true;
                        sheetIndex = position + i;
                    }
                    // Copy events carry the source sheet and the index its copy now has.
                    workbook.OnWorksheetCopied(sourceWorksheets[i], position + i);
                }
                if (hasSheetVisibleSet)
                {
                    // With replaceTabSelection the copy is selected through workbook.Select(true,
                    // ...); otherwise it is made the active index and its own Select(false) is
                    // called.
                    if (replaceTabSelection)
                    {
                        workbook.Select(true, new Worksheet[] { workbook._worksheets[sheetIndex] });
                    }
                    else
                    {
                        workbook.ActiveSheetIndex = sheetIndex;
                        workbook._worksheets[sheetIndex].Select(false);
                    }
                    if (workbookSet._isUIManagerAttached)
                    {
                        // sheetIndex - position converts the collection index back into an index
                        // in target.
                        workbookSet._uiManager.AfterActivateSheet(target[sheetIndex - position]);
                    }
                }
                else if (workbookSet._isUIManagerAttached)
                {
                    //clear free cursor
                    workbookSet._uiManager.Invalidate(workbook, ActionCategory.Layout | ActionCategory.FormulaBar | ActionCategory.View);
                }
            }
        }

        /// <summary>
        /// Flattens every table of the given sheets, in sheet order, into one array. Sheets without
        /// tables add nothing, so the result can be empty; null is returned only when worksheets is
        /// null.
        /// </summary>
        private static Table[] CollectListTables(Worksheet[] worksheets)
        {
            if (worksheets != null)
            {
                GrapeCity.CalcEngine.DynamicArray<Table> tables = new GrapeCity.CalcEngine.DynamicArray<Table>(0);
                for (int i = 0; i < worksheets.Length; i++)
                {
                    Tables listTables = worksheets[i]._listTables;
                    if (listTables != null)
                    {
                        int tcount = listTables.Count;
                        for (int j = 0; j < tcount; j++)
                        {
                            tables.Add(listTables[j]);
                        }
                    }
                }
                return tables.ToArray();
            }
            return null;
        }




        Worksheet ISortOwner.Worksheet
        {
            get { return this; }
        }

        Sort ISortOwner.Sort
        {
            get { return _sort; }
            set
            {
                _sort = value;
            }
        }

        /// <summary>
        /// The worksheet as sort owner reports an empty sorting range.
        /// </summary>
        Reference ISortOwner.SortingRange
        {
            get
            {
                return Reference.Empty;
            }
        }

        /// <summary>
        /// Spans the whole grid: 100 rows and 10 columns give (0, 0, 99, 9). With zero rows, both
        /// row bounds become -1, and the same holds for columns.
        /// </summary>
        Reference ISortOwner.Range
        {
            get
            {
                int rowCount = _rowCount;
                int columnCount = _columnCount;

                return new Reference(rowCount > 0 ? 0 : -1, columnCount > 0 ? 0 : -1, rowCount - 1, columnCount - 1);
            }
        }

        /// <summary>
        /// The sort object is created by the workbook set's factory on first read and kept
        /// afterwards; IsSortAvailable checks for it without creating one.
        /// </summary>
        public Sort Sort
        {
            get
            {
                if (this._sort == null)
                {
                    this._sort = this._workbookSet._factory.GetSort((ISortOwner)this);
                }
                return this._sort;
            }
        }

        public bool IsSortAvailable()
        {
            return this._sort != null;
        }


        #region IAutoFilterOwner 成员

        Worksheet IAutoFilterOwner.Worksheet
        {
            get { return this; }
        }

        AutoFilter IAutoFilterOwner.AutoFilter
        {
            get { return _layoutManager._autoFilter; }
        }

        /// <summary>
        /// Auto-filters assume a header row (Yes), while plain sorting leaves it to detection
        /// (Guess).
        /// </summary>
        YesNoGuess IAutoFilterOwner.DefaultSortHeader
        {
            get { return YesNoGuess.Yes; }
        }

        YesNoGuess ISortOwner.DefaultSortHeader
        {
            get { return YesNoGuess.Guess; }
        }

        #endregion

        /// <summary>
        /// Removes the filter with UI notification and then deletes this sheet's "_FilterDatabase"
        /// defined name if one exists.
        /// </summary>
        void IAutoFilterOwner.RemoveFilter()
        {
            RemoveFilterInternal(true);

            DefinedName filterDatabase;
            _workbook._names.TryGetDefinedName(this, "_FilterDatabase", out filterDatabase);
            if (filterDatabase != null)
                filterDatabase.DeleteInternal(true);
        }

        /// <summary>
        /// Expects an auto-filter to be present. A negative range Row is treated as all rows, so
        /// with 1000 rows the removed span is 0..999. The auto-filter observers on that span are
        /// dropped, the filter is cleared from the layout manager, and the filtered range is
        /// reported to the UI when notifyUi is set.
        /// </summary>
        internal void RemoveFilterInternal(bool notifyUi)
        {
            AutoFilter autoFilter = _layoutManager._autoFilter;
            Reference referenceRange = autoFilter._rangeRef;
            int row = referenceRange.Row;
            int row2 = referenceRange.Row2;

            if (row < 0)
            {
                row = 0;
                row2 = _rowCount - 1;
            }
            this._actionManager.RemoveRange(row, referenceRange.Column, row2, referenceRange.Column2, ActionObserverType.AutoFilter);

            _layoutManager._autoFilter = null;
            if (notifyUi)
            {
                this.NotifyRangeAutoFiltered(row, referenceRange.Column, row2, referenceRange.Column2);
            }
        }

        /// <summary>
        /// The drawing layout is invalidated from the filter's column to the far edge of the sheet.
        /// </summary>
        void IAutoFilterOwner.OnAutoFilterChanged(int atHeaderRowIndex, int column, int button)
        {
            if (_drawing != null)
                _drawing.InvalidateLayout(column, 0, int.MaxValue, int.MaxValue);
        }

        /// <summary>
        /// Row visibility is rebuilt only when the filter range's Row is not -1.
        /// </summary>
        internal virtual void OnAutoFilterChanged(AutoFilter autoFilter, int row, int row2)
        {
            if (autoFilter._rangeRef.Row != -1)
            {
                UpdateRowAxisData(row, row2);
            }
        }

        protected internal virtual void OnAfterRangeMoved(Worksheet targetWorksheet, int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
        }

        /// <summary>
        /// Makes the row axis and outline over row..row2 match the hidden-row intervals: rows
        /// inside an interval are hidden and collapsed, and all other rows in range are shown and
        /// expanded. For example, over 0..9 with intervals [2..3] and [6..7], rows 0-1, 4-5 and 8-9
        /// are shown and 2-3 and 6-7 are hidden.
        /// </summary>
        internal void UpdateRowAxisData(int row, int row2)
        {
            Outline rowOutline = _layoutManager._rowOutline;
            IntervalBitmap hiddenRows = _layoutManager.GetRowAxisVisibilityAsIntervalBitmap(row, row2, false);
            // With no hidden intervals, the whole range is shown and expanded and the method
            // returns.
            if (hiddenRows.IsEmpty())
            {
                _layoutManager._rowAxis.SetHidden(row, row2, false, false, null, null);
                if (rowOutline != null)
                    rowOutline.ChangeCollapsedState(row, row2, false);
                return;
            }

            WorksheetAxisStorage rowAxis = _layoutManager._rowAxis;
            int[] startIndexes = hiddenRows._startIndexes;
            int[] endIndexes = hiddenRows._endIndexes;
            // A negative key is complemented into an interval index, in the manner of a binary
            // search result, so firstInterval is the first interval that can reach row.
            int firstInterval = hiddenRows.GetQuickAccessKey(row);
            if (firstInterval < 0)
                firstInterval = ~firstInterval;
            int intervalCount = hiddenRows._elementCount;
            // No interval lies at or after row, so the whole range is shown as in the empty case.
            if (firstInterval > intervalCount - 1)
            {
                _layoutManager._rowAxis.SetHidden(row, row2, false, false, null, null);
                if (rowOutline != null)
                    rowOutline.ChangeCollapsedState(row, row2, false);
                return;
            }

            // rows before the first hidden interval become visible
            if (row < startIndexes[firstInterval])
            {
                rowAxis.SetHidden(row, startIndexes[firstInterval] - 1, false, false, null, null);
                if (rowOutline != null)
                    rowOutline.ChangeCollapsedState(row, startIndexes[firstInterval] - 1, false);
            }

            int interval = firstInterval;
            // The loop stops at the first interval that starts after row2; each interval visited
            // is hidden only up to row2.
            for (; interval < intervalCount && startIndexes[interval] <= row2; interval++)
            {
                if (interval > firstInterval)
                {
                    // gap between two hidden intervals is visible
                    int gapStart = endIndexes[interval - 1] + 1;
                    int gapEnd = startIndexes[interval] - 1;
                    rowAxis.SetHidden(gapStart, gapEnd, false, false, null, null);
                    if (rowOutline != null)
                        rowOutline.ChangeCollapsedState(gapStart, gapEnd, false);
                }
                int hiddenEnd = Math.Min(row2, endIndexes[interval]);
                rowAxis.SetHidden(startIndexes[interval], hiddenEnd, true, false, null, null);
                if (rowOutline != null)
                    rowOutline.ChangeCollapsedState(startIndexes[interval], hiddenEnd, true);
            }

            // The rows after the last processed interval are shown. The outline call marks them
            // expanded.
            if (interval > 0 && row2 > endIndexes[interval - 1])
            {
                int tailStart = endIndexes[interval - 1] + 1;
                rowAxis.SetHidden(tailStart, row2, false, false, null, null);
                if (rowOutline != null)
                    rowOutline.ChangeCollapsedState(tailStart, row2, false);
            }
        }

        /// <summary>
        /// After a filter is cleared, drawings on rows row..row2 across all columns get a layout
        /// update.
        /// </summary>
        internal virtual void OnAutoFilterCleared(AutoFilter autoFilter, int row, int row2)
        {
            if (_drawing != null)
                _drawing.LayoutChanged(row, 0, row2, int.MaxValue);
        }

        void IAutoFilterOwner.NotifyFilterButtonHiddenChanged(bool hidden)
        {
        }

        bool IAutoFilterOwner.ShowDropDownButton
        {
            get { return true; }
        }

        /// <summary>
        /// The worksheet argument is ignored; the filter is created on this sheet.
        /// </summary>
        AutoFilter IAutoFilterOwner.CreateAutoFilter(Worksheet worksheet, int i, int j, int k, int l)
        {
            return CreateAutoFilter(i, j, k, l);
        }

        /// <summary>
        /// Succeeds when name ends with "(digits)", with at least one digit and the "(" not at
        /// index 0. It walks left from ")" adding digits with weights 1, 10, 100, and leaves
        /// closeIndex on the "(". For example, "Sheet1 (12)" gives number 12 and closeIndex 7,
        /// while "(5)" fails because the "(" is at index 0.
        /// </summary>
        static private bool TryParseCopySuffix(out int number, out int closeIndex, string name)
        {
            bool res = false;
            number = 0;
            closeIndex = name.Length - 1;
            double digitWeight = 0.1;
            if (name.Length >= 3 && name[closeIndex] == ')')
            {
                char c = name[closeIndex];
                while (closeIndex > 0)
                {
                    c = name[--closeIndex];
                    if (!char.IsDigit(c))
                        break;
                    res = true;
                    digitWeight *= 10;
                    number += (c - '0') * (int)digitWeight;
                }
                if (res && closeIndex > 0 && c == '(')
                    return true;
            }
            return false;
        }

        protected internal virtual void OnAfterMerged(ref Reference mergedCell, ref Border outlineBorder)
        {
        }

        protected internal virtual void OnUnMerged(ref Reference unionCells)
        {
        }

        #region Protection
        public WorksheetLocks Locks
        {
            get { return _protection.Locks; }
        }

        /// <summary>
        /// Protected with no password algorithm reports Protected, with an algorithm reports
        /// PasswordProtected, and unprotected reports None.
        /// </summary>
        public ProtectionMode ProtectionMode
        {
            get 
            {
                if (_protection._enabled)
                {
                    if (_protection._protectionData._algorithm == ProtectionAlgorithm.None)
                    {
                        return ProtectionMode.Protected;
                    }
                    else
                    {
                        return ProtectionMode.PasswordProtected;
                    }
                }
                else
                {
                    return ProtectionMode.None;
                }
            }
        }

        /// <summary>
        /// Always returns true. A null or empty password leaves _protectionData as it was, so a
        /// hash stored earlier stays in effect.
        /// </summary>
        public bool Protect(WorksheetLocks locks, string password = null)
        {
            _protection._enabled = true;
            _protection.Locks = locks;
            if (!string.IsNullOrEmpty(password))
                _protection._protectionData.Protect(password);

            return true;
        }

        /// <summary>
        /// When drawing objects are locked, locked shapes are deselected, walking the selection
        /// from the end. The UI is notified whatever the lock set.
        /// </summary>
        bool IWorksheet.Protect(WorksheetLocks a, string b)
        {
            bool res = Protect(a, b);
            if ((a & WorksheetLocks.DrawingObjects) != 0 && _drawing != null)
            {
                // clear the selected drawing object which can not be selected.
                Shape[] selectedDrawingObjects = _drawing.SelectedDrawingObjects;
                if (selectedDrawingObjects != null)
                {
                    int nCount = selectedDrawingObjects.Length;
                    for (int i = nCount - 1; i >= 0; --i)
                    {
                        if (selectedDrawingObjects[i].Locked)
                        {
                            _drawing.Deselect(selectedDrawingObjects[i], false, true, false);
                        }
                    }
                }
            }

            this.NotifyUIManager(-1, -1, -1, -1, ActionCategory.FormulaBar | ActionCategory.View, true, false);

            return res;
        }

        bool ISheet.Protect(string a)
        {
            return ((IWorksheet)this).Protect(WorksheetLocks.Default, a);
        }

        public EnableSelection EnableSelection
        {
            // Both selection locks give NoSelection, neither gives NoRestrictions, and only one of
            // them gives UnlockedCells.
            get
            {
                WorksheetLocks selectionLocks = WorksheetLocks.SelectUnlockedCells | WorksheetLocks.SelectLockedCells;
                WorksheetLocks gLocks = _protection.Locks & selectionLocks;
                if (gLocks != 0)
                {
                    if (gLocks == selectionLocks)
                        return EnableSelection.NoSelection;
                }
                else
                {
                    return EnableSelection.NoRestrictions;
                }
                return EnableSelection.UnlockedCells;
            }
            set
            {
                switch (value)
                {
                    case EnableSelection.NoSelection:
                        _protection.Locks |= (WorksheetLocks.SelectUnlockedCells |
                            WorksheetLocks.SelectLockedCells);
                        break;
                    case EnableSelection.UnlockedCells:
                        // UnlockedCells clears SelectUnlockedCells and sets SelectLockedCells,
                        // leaving all other locks as they are.
                        _protection.Locks = (_protection.Locks & ~WorksheetLocks.SelectUnlockedCells) | WorksheetLocks.SelectLockedCells;
                        break;
                    case EnableSelection.NoRestrictions:
                    default:
                        _protection.Locks &= ~(WorksheetLocks.SelectUnlockedCells |
                            WorksheetLocks.SelectLockedCells);
                        break;
                }
            }
        }

        bool ISheet.Unprotect(string a)
        {
            // The UI is notified whether or not the password was accepted.
            bool res = Unprotect(a);
            this.NotifyUIManager(-1, -1, -1, -1, ActionCategory.FormulaBar | ActionCategory.View, true, false);
            return res;
        }

        public IProtection Protection
        {
            get { return this; }
        }

        bool ISheet.ProtectDrawingObjects
        {
            get
            {
                return (_protection.Locks & WorksheetLocks.DrawingObjects) != 0;
            }
        }

        /// <summary>
        /// With a stored password hash, only a password that IsValid accepts removes protection;
        /// any other returns false and leaves the sheet protected. Without a hash, protection is
        /// removed for any password.
        /// </summary>
        public bool Unprotect(string password)
        {
            if (_protection._protectionData._algorithm != ProtectionAlgorithm.None)
            {
                if (_protection._protectionData.IsValid(password))
                    _protection.Unprotect();
                else
                    return false;
            }
            else _protection.Unprotect();
            return true;
        }

        #endregion

        /// <summary>
        /// Enters the evaluation context at cell (0,0) of this sheet, loads all the references into
        /// one value, applies func according to option, and exits the context before returning. By
        /// default hidden cells are ignored.
        /// </summary>
        public IPrimitiveValue Aggregate(AggregateFunction func, RangeReference[] rangeReferences, AggregateOption option = AggregateOption.IgnoreHidden)
        {
            Value res = new Value();
            SpreadEvaluationContext evaluationContext = _workbook._workbookSet._calcEngine._evaluationContext;
            evaluationContext.EnterContext(this, 0, 0, true);
            res.SetMultipleReferences(evaluationContext, rangeReferences, rangeReferences.Length, this);
            ApplyAggregateFunction(func, evaluationContext, ref res, option);
            evaluationContext.ExitContext(true);
            return res;
        }
    }
}
