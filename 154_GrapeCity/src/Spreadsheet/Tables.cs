/*
 * Keeps one worksheet's tables in sync with the worksheet, the workbook and the action manager,
 * and adjusts them when cells change. Each table is held in a local collection, registered by name
 * with the workbook, and indexed by range in the worksheet's action manager, so adding, moving or
 * removing a table touches all three. Creating a table validates the range, may shift cells down
 * to make a header row, takes a name from a workbook-wide suffix counter, then styles the table
 * and generates its columns. Copy, move, row and column edits offset ranges, rebuild column
 * formulas or clone "illusion" tables into the target sheet. Bound data sources and column names
 * are then synchronized with the changed cells.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using static System.Math;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Table collection for a single worksheet. _tables stays null until the first AddTable, so the
    /// public readers (Query, Find, IsAvailable, the indexers and Count) check it for null and
    /// answer empty, null or 0.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class Tables : ITables
    {
        /// <summary>
        /// Owning worksheet. It supplies the action manager, the workbook, the row and column
        /// counts and the formula context used throughout.
        /// </summary>
        Worksheet m_worksheet;

        /// <summary>
        /// Created on the first AddTable and kept in insertion order. The same Table objects are
        /// also registered with the workbook and, by range, with m_worksheet._actionManager, and
        /// Remove undoes all three.
        /// </summary>
        internal Collection<Table> _tables;
        /// <summary>
        /// Read only by HasBindingTable in this class. Any positive value means the worksheet is
        /// treated as holding at least one data-bound table.
        /// </summary>
        internal int _bindingTableCount = 0;

        /// <summary>
        /// Returns null, not an empty array, when no table was ever added.
        /// </summary>
        internal Table[] ToArray()
        {
            return _tables?.ToArray(true);
        }

        internal Tables(Worksheet worksheet)
        {
            m_worksheet = worksheet;
        }

        internal bool HasBindingTable()
        {
            return _bindingTableCount > 0;
        }

        /// <summary>
        /// Unpacks the reference's corners and uses the same intersect/overlap rules as the
        /// coordinate overload.
        /// </summary>
        public Table[] Query(Reference range, bool intersecting)
        {
            return Query(range.Row, range.Column, range.Row2, range.Column2, intersecting);
        }

        /// <summary>
        /// Picks a lookup strategy by table count: a whole-sheet rectangle returns every table; up
        /// to five tables are scanned linearly; more are looked up through the action manager's
        /// range index. With intersecting true a table only has to touch the rectangle; with false
        /// it must also pass IsOverlapped.
        /// </summary>
        public Table[] Query(int row, int column, int row2, int column2, bool intersecting)
        {
            if (_tables == null)
                return EmptyArray<Table>.Instance;

            var worksheet = m_worksheet;
            // Shortcut for a rectangle that spans the whole sheet. With 100 rows and 20 columns, a
            // query of 0,0 to 99,19 gives 100 >= 100 and 20 >= 20, so all tables are returned
            // without testing ranges.
            if (row == 0 && column == 0 && row2 + 1 >= worksheet._rowCount && column2 + 1 >= worksheet._columnCount)
                return _tables.ToArray(false);

            var collection = _tables;
            int count = collection.Count;
            Table[] rawItems, retVal;
            Reference r;
            switch (count)
            {
                // The collection exists but all tables were removed from it.
                case 0: return EmptyArray<Table>.Instance;
                // A single table is tested directly, so no growable array is allocated.
                case 1:
                    rawItems = collection.RawItems;
                    r = rawItems[0]._rangeRef;
                    if (r.IsIntersected(row, column, row2, column2))
                        if (intersecting || r.IsOverlapped(row, column, row2, column2))
                            return new Table[] { rawItems[0] };
                    return EmptyArray<Table>.Instance;
                // For two to five tables a linear scan over the raw items is used. The hits keep
                // collection order.
                case 2:
                case 3:
                case 4:
                case 5:
                    var foundTables = new DynamicArray<Table>(0);
                    rawItems = collection.RawItems;
                    for (int i = 0; i != count; i++)
                    {
                        r = rawItems[i]._rangeRef;
                        if (r.IsIntersected(row, column, row2, column2))
                            if (intersecting || r.IsOverlapped(row, column, row2, column2))
                                foundTables.Add(rawItems[i]);
                    }
                    return foundTables.ToArray();
                default:
                    // The action manager may return a buffer longer than its real hit count, which
                    // comes back in count. The array is trimmed so callers can rely on Length.
                    retVal = worksheet._actionManager.QueryObjects<Table>(row, column, row2, column2,
                        intersecting, ActionObserverType.Table, out count);
                    if (count != retVal.Length)
                        Array.Resize(ref retVal, count);
                    return retVal;
            }
        }

        /// <summary>
        /// Returns the first table whose range contains the cell, or null. Up to eight tables are
        /// scanned in collection order. Beyond that, the action manager's point query is used
        /// instead. Note that this threshold differs from the one in Query.
        /// </summary>
        public Table Find(int row, int column)
        {
            Collection<Table> tables = _tables;
            int count;

            if (tables == null || (count = tables.Count) == 0)
                return null;

            if (count <= 8)
            {
                var items = tables.RawItems;
                for (int i = 0; i != count; i++)
                {
                    if (items[i]._rangeRef.Contains(row, column))
                        return items[i];
                }
                return null;
            }
            else
                return m_worksheet._actionManager.QueryObject<Table>(row, column, ActionObserverType.Table);
        }

        /// <summary>
        /// False when this sheet has no table collection. Otherwise the action manager decides for
        /// the Table observer type over the given rectangle.
        /// </summary>
        public bool IsAvailable(int row, int column, int row2, int column2)
        {
            return _tables != null && m_worksheet._actionManager.IsAvailable(row, column,
                row2, column2, ActionObserverType.Table);
        }

        /// <summary>
        /// Copies every table of this sheet into the target collection. It remaps color-filter dxf
        /// ids through dxfMapStyleDataIds, indexed by the source dxf id. It renames tables that
        /// clash in the target workbook. It turns each column's parsed expressions back into
        /// formula text in the target's context. The workbook's suffix counter is shared across the
        /// loop and written back at the end.
        /// </summary>
        internal void SpreadWinCopyTo(Tables tables, int[] dxfMapStyleDataIds)
        {
            int tableCount;
            if ((tableCount = _tables.Count) == 0)
                return;

            var items = _tables.ToArray(false);

            var ws = tables.m_worksheet;
            var wb = ws.Workbook;
            // The loop counter starts from the target workbook's stored suffix, or 1 when none has
            // been stored yet.
            int tableGeneratedSuffixNumber = wb._tableGeneratedSuffixNumber == 0 ? 1 : wb._tableGeneratedSuffixNumber; // Excel 保持表复制之前的数字。

            for (int i = 0; i < tableCount; i++)
            {
                var table = _tables[i];
                var cloned = table.Clone(ws, false, false, true);

                // Fix dxf style ids
                if (dxfMapStyleDataIds != null && dxfMapStyleDataIds.Length != 0 && cloned._autoFilter != null)
                {
                    int filterColumnCount;
                    // The filter columns are read from the source table and written into the clone
                    // at the same column and filter index. This relies on the clone having the
                    // same filter layout.
                    var filterColumns = table._autoFilter._filterColumns;
                    for (int j = 0, length = cloned._autoFilter._filterColumnsLength; j < length; j++)
                    {
                        var filterColumn = filterColumns[j];
                        if ((filterColumnCount = filterColumn._filterLength) > 0)
                        {
                            for (int k = 0, klength = filterColumn._filterLength; k < klength; k++)
                            {
                                var filter = filterColumn._filters[k];
                                if (filter != null)
                                {
                                    var colorFilter = filter as ColorFilter;

                                    if (colorFilter != null)
                                    {
                                        var dxfID = colorFilter._dxfId;
                                        // Int32.MinValue marks a color filter with no dxf entry,
                                        // and such filters are left alone. Otherwise the id is an
                                        // index into the map. For example, source id 3 becomes
                                        // dxfMapStyleDataIds[3] in the clone.
                                        if (dxfID != Int32.MinValue)
                                            (cloned._autoFilter._filterColumns[j][k] as ColorFilter)._dxfId = dxfMapStyleDataIds[dxfID];
                                    }
                                }
                            }
                        }
                    }
                }

                string generatedName;
                // When the name is already in use, numbers are appended starting at the counter
                // until GetTable finds nothing. For example, "Sales" with counter 2: if "Sales2"
                // exists, "Sales3" is tried next. The counter ends one past the number used.
                if (wb.ContainsTables() && wb.ContainsTable(table.Name))
                {
                    // 按照 Excel 的规则，复制之前的 Table 的名字需要被重新命名。
                    // Excel 的规则似乎并不是看剪切板中的 Table，而是从当前 worksheet 中
                    // 从 1 开始看是否存在名字 + 数字的 Table，直到找到一个不存在的值。
                    do
                    {
                        generatedName = table.Name + tableGeneratedSuffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
                        tableGeneratedSuffixNumber++;
                    }
                    while (wb.GetTable(generatedName) != null);
                }
                else
                {
                    // A free name is kept, but the counter still advances, so later generated
                    // suffixes skip a number.
                    generatedName = table.Name;
                    tableGeneratedSuffixNumber++;
                }

                cloned.Name = generatedName;

                // Each column's data expression is unparsed at the clone's first data row, and its
                // totals expression at the totals row. The column is set per column, because
                // relative references render differently by position. Expressions flagged as
                // referencing mapped objects first have their table ids mapped back to table
                // objects. The expression is then dropped, so the clone carries only formula text.
                var workbook = m_worksheet._workbook;
                var calcEngine = wb._workbookSet._calcEngine;
                var formulaEngine = wb._formulaEngine;
                var columns = cloned._tableColumns;
                // EnterContext must be paired with ExitContext after the loop. ContextRow and
                // ContextColumn are set per column inside the context.
                formulaEngine.EnterContext(cloned.Worksheet, cloned.DataRow);
                var columnStart = cloned._rangeRef.Column;
                for (int j = 0, length = columns.Length; j < length; j++)
                {
                    Expression expression = columns[j]._expression;
                    if (expression != null)
                    {
                        formulaEngine.ContextRow = cloned.DataRow;
                        formulaEngine.ContextColumn = j + columnStart;
                        if ((expression._exprFlags & ExpressionFlags.ReferencingMappedObject) != 0)
                            expression = CalculationEngine.MapIdToTableObject(expression, workbook, true);
                        columns[j]._formula = formulaEngine.Unparse(expression);
                        columns[j]._isArrayStyleFormula = expression is Spreadsheet.CalcEngine.ArrayFormulaExpression;
                        columns[j]._expression = null;
                    }
                    expression = columns[j]._totalsRowExpression;
                    if (expression != null)
                    {
                        formulaEngine.ContextRow = cloned.TotalsRow;
                        formulaEngine.ContextColumn = j + columnStart;
                        if ((expression._exprFlags & ExpressionFlags.ReferencingMappedObject) != 0)
                            expression = CalculationEngine.MapIdToTableObject(expression, workbook, true);
                        columns[j]._totalsRowFormula = formulaEngine.Unparse(expression);
                        columns[j]._isArrayStyleFormula = expression is Spreadsheet.CalcEngine.ArrayFormulaExpression;
                        columns[j]._totalsRowExpression = null;
                    }
                }
                formulaEngine.ExitContext();

                // The clone must be registered on the target sheet before its formatting reference
                // counts are corrected over its range.
                tables.AddTable(cloned, Worksheet.CopyType.General);
                cloned.EnsureFormattingRefCountCorrected();
            }
            wb._tableGeneratedSuffixNumber = tableGeneratedSuffixNumber;
        }

        /// <summary>
        /// Turns the formula text stored on imported table columns into parsed expressions. Each
        /// formula is parsed with the table's first data row and the column's sheet position as
        /// context. For totals formulas the context row stays the data row. Table references in the
        /// result are mapped to ids. The text is cleared afterwards.
        /// </summary>
        internal void LoadAfterImport()
        {
            Worksheet ws = m_worksheet;
            FormulaEngine formulaEngine = ws._workbook._formulaEngine;
            formulaEngine.EnterContext(ws);
            Expression expr;

            Collection<Table> tables = _tables;
            int tableCount = tables == null ? 0 : tables.Count;
            for (int i = 0; i < tableCount; i++)
            {
                var table = tables[i];
                TableColumn[] columns = table._tableColumns;
                formulaEngine.ContextRow = table.DataRow;

                for (int j = 0; j < columns.Length; j++)
                {
                    if (!string.IsNullOrEmpty(columns[j]._formula))
                    {
                        formulaEngine.ContextColumn = table._rangeRef.Column + j;
                        // When Parse fails, the expression is left as it was, but the formula text
                        // below is still cleared.
                        if (formulaEngine.Parse(columns[j]._formula, out expr, false))
                        {
                            if (expr != null && (expr._exprFlags & ExpressionFlags.ReferencingMappedObject) != 0)
                                expr = CalculationEngine.MapTableObjectToId(expr, m_worksheet.Workbook);
                            columns[j]._expression = expr;
                        }

                        columns[j]._formula = "";
                    }

                    if (!string.IsNullOrEmpty(columns[j]._totalsRowFormula))
                    {
                        formulaEngine.ContextColumn = table._rangeRef.Column + j;
                        if (formulaEngine.Parse(columns[j]._totalsRowFormula, out expr, false))
                        {
                            if (expr != null && (expr._exprFlags & ExpressionFlags.ReferencingMappedObject) != 0)
                                expr = CalculationEngine.MapTableObjectToId(expr, m_worksheet.Workbook);
                            columns[j]._totalsRowExpression = expr;
                        }

                        columns[j]._totalsRowFormula = "";
                    }
                }
            }
            formulaEngine.ExitContext();
        }

        /// <summary>
        /// Copies every table onto another sheet and always renames the copies. The suffix starts
        /// at the source workbook's counter + 2, or at count + 2 when no counter is stored. For
        /// example, with three tables and no counter the first suffix tried is 5, so "Table1"
        /// becomes "Table15" if that name is free. Names are checked against the source sheet's
        /// workbook, and the final counter is stored there.
        /// </summary>
        internal void CopyTo(Tables tables)
        {
            Collection<Table> collection = _tables;
            int count;
            if ((count = collection.Count) == 0)
                return;

            // 存储中的元素总数用做起始编号的元素个数。这样的规则和 Excel 的表现能够对上。
            Worksheet ws = tables.m_worksheet;
            Workbook wb = m_worksheet.Workbook;
            int tableGeneratedSuffixNumber = wb._tableGeneratedSuffixNumber > 0 ? wb._tableGeneratedSuffixNumber + 2 : count + 2;

            for (int i = 0; i < count; i++)
            {
                var src = collection[i];
                // Each clone is made for the target worksheet before it is renamed and added
                // there.
                var dst = src.Clone(ws, true, true, true);
                string generatedName;
                do
                {
                    generatedName = src.Name + tableGeneratedSuffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
                    tableGeneratedSuffixNumber++;
                }
                while (wb.GetTable(generatedName) != null);

                dst.Name = generatedName;
                // Registered with the default General copy type, so a bound clone's data manager
                // has its events attached.
                tables.AddTable(dst);
                dst.EnsureFormattingRefCountCorrected();
            }
            wb._tableGeneratedSuffixNumber = tableGeneratedSuffixNumber;
        }

        /// <summary>
        /// Public creation path with the header row visible and no totals row. A default
        /// AdjustExpressionData is used. On a sheet bound to data, the data manager's DoEvents runs
        /// after creation whatever the result.
        /// </summary>
        public ActionResult<Table> Add(int row, int column, int row2, int column2, bool includeHeaders,
            string name = null, string tableStyle = null)
        {
            GrapeCity.CalcEngine.AdjustExpressionData adjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
            ActionResult<Table> result;
            result = CreateInternal(row, column, row2, column2, includeHeaders, true, false, ref adjustData, name, tableStyle);

            if (m_worksheet.IsBindingData())
                m_worksheet.DataManager.DoEvents();

            return result;
        }

        /// <summary>
        /// Builds and registers a new table over the given cells. Step by step, it validates the
        /// range and header rules, lets the action manager veto, removes a conflicting sheet
        /// autofilter and unmerges cells. It then builds the Table and, when the data has no
        /// header, shifts cells down one row to create one. Finally it names, styles and registers
        /// the table, generates column names and raises change notifications sized to what moved. A
        /// failure before the table is registered returns a failed result and leaves the sheet
        /// unchanged.
        /// </summary>
        internal ActionResult<Table> CreateInternal(int row, int column,
            int row2, int column2, bool includeHeaders, bool headerVisible, bool totalsRowVisible,
            ref GrapeCity.CalcEngine.AdjustExpressionData adjustData,
            string name = null, string tableStyle = null)
        {
            int columnCount = column2 - column + 1;
            int rowCount = row2 - row + 1;
            var ws = this.m_worksheet;
            int rows = ws.RowCount;
            var dataStorage = ws._dataStorage;
            // Rejects inverted corners, negative indexes and ranges that run past the sheet's last
            // row or column.
            if (row < 0 || row2 < row || column < 0 || column2 < column || row2 >= rows || column2 >= ws.ColumnCount)
                return ActionResult<Table>.Failed;

            if (includeHeaders)
            {
                // A visible header over a single row would leave no data row.
                if (headerVisible && rowCount == 1)
                    return ActionResult<Table>.Failed;
            }
            else
            {
                // Without headers the data is pushed down one row, so the first row must not be
                // the sheet's last.
                if (row >= rows - 1)
                    return ActionResult<Table>.Failed;
                // When the data length reported for these columns equals the sheet's row count,
                // there is no free row to push into.
                int dataLength = dataStorage.GetDataLength(column, column2);
                if (dataLength == rows)
                    return ActionResult<Table>.Failed;
                int newRow2 = row2 + 1;
                if (IsEmptyRow(newRow2, column, column2) && (newRow2 == ws.RowCount && rowCount == 1))
                    return ActionResult<Table>.Failed;
            }

            string errorMessage;
            // A supplied name must be unique and syntactically valid. The error message is not
            // returned to the caller. An empty name is generated later.
            if (!string.IsNullOrEmpty(name) && !IsValidName(name, out errorMessage))
                return ActionResult<Table>.Failed;

            // ShouldStopProcessing lets the action manager cancel the create action. Its details
            // and exception type are then passed back in the result.
            ActionData x = ws._workbookSet._commandManager.CreateActionData(
                ws, row, column, row2, column2, Actions.Table, ActionData.TABLE_ACTION_CREATE);
            if (ws._actionManager.ShouldStopProcessing(ref x))
                return new ActionResult<Table>(x.Result.Details, x.Result.ExceptionType);

            // The category collects every kind of change made here, so the final notification and
            // UI invalidation cover them all.
            var category = ActionCategory.Table;
            var layout = ws._layoutManager;

            // The action manager can ask for the sheet-level autofilter to be removed. The table
            // creates its own filter below.
            if (x._worksheetFilterPostAction == ActionData.FilterPostActions.Remove)
            {
                layout._autoFilter.Delete();
                category |= ActionCategory.AutoFilter;
            }

            // Merged cells inside the range are split, and the category records it only when
            // something was actually unmerged.
            if (layout.IsMergedCellAvailable())
                if (layout.MergedCells.UnMerge(row, column, row2, column2, false))
                    category |= ActionCategory.MergedCells;

            WorkbookSet workbookSet = ws._workbookSet;
            var table = workbookSet._factory.GetTable();
            table._rangeRef = new Reference(row, column, row2, column2);
            table._displayName = name;
            // Header row count is 0 only when the caller says headers exist but are hidden. In
            // every other case one header row is kept, even when it is created by shifting data.
            table._headerRowCount = (includeHeaders && !headerVisible) ? 0 : 1;
            table._totalsRowCount = totalsRowVisible ? 1 : 0;
            table._totalsRowShown = totalsRowVisible;
            table._tableStyleSetting = TableStyleSettings.RowStripes;
            // Marked New while the range may still be moved below, and reset to None once the
            // range is final.
            table._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.New;

            if (headerVisible)
                table.CreateAutoFilter(ws);

            bool autoFilterApplied;
            if (includeHeaders)
                autoFilterApplied = false;
            else
            {
                ActionResult<Table> moveResult;
                int newRow2 = row2 + 1;
                // No header in the data: if the row under the range is empty, only the range's own
                // rows move down one. Otherwise a whole row must be pushable, so everything from
                // the first row to the sheet end moves down. Example for the empty case: on a
                // 100-row sheet with rows 10..99, the bottom is beyond the sheet, so the range
                // first shrinks to 10..98, moves 89 rows to 11..99, and ends as 10..99.
                if (IsEmptyRow(newRow2, column, column2))
                {
                    if (newRow2 == ws.RowCount)
                    {
                        row2--;
                        rowCount--;
                        table._rangeRef.Row2--;
                        table._autoFilter._rangeRef.Row2--;
                    }

                    moveResult = new ActionResult<Table>(table);
                    if (ws.MoveInternal(row, column, row + 1, column, rowCount, columnCount,
                        BaseManipulationOptions.All, ref moveResult, ref adjustData, true))
                    {
                        // Table 必须有标题行, 为了满足它, 原有的第一个非空行被调整为表的第一个非空行之后, 需要设置格式.
                        WorksheetStyleStorage storage = ws._styleStorage;
                        // After the move, the old first data row sits at row + 1. Its cell formats
                        // are copied back to the new header row at row.
                        storage.Copy(row + 1, column, storage, row, column, 1, columnCount, false, true, Worksheet.CopyType.General);
                    }
                    else
                        return moveResult;
                    autoFilterApplied = false;
                }
                else
                {
                    moveResult = new ActionResult<Table>(table);
                    // Checks that one row can be inserted under the range. A negative result is an
                    // error code, which GetErrorText turns into the failure message.
                    int candidateRowCount = Table.CalculateInsertingRowCount(false, ws,
                        table._rangeRef.Row2 + 1, table._rangeRef.Column, table._rangeRef.Column2, 1, false);
                    if (candidateRowCount >= 0)
                    {
                        // Moves rows - row - 1 rows, from row to the second-to-last row, down by
                        // one. For example, with 100 rows and row 10, rows 10..98 move to 11..99.
                        if (!ws.MoveInternal(row, column, row + 1, column, rows - row - 1, columnCount,
                            BaseManipulationOptions.All, ref moveResult, ref adjustData, true))
                            return moveResult;
                    }
                    else
                    {
                        moveResult = ActionResult<Table>.Fail(table, Table.GetErrorText(candidateRowCount));
                        return moveResult;
                    }
                    // Set here because the shift reached the sheet's last row, so the notification
                    // further down covers through rows - 1.
                    autoFilterApplied = true;
                }
                // Either kind of shift adds one row at the bottom of the table. Its filter range
                // grows with it, and row2 now marks the final bottom row.
                row2++;
                table._rangeRef.Row2++;
                table._autoFilter._rangeRef.Row2++;

                category |= moveResult.Category;
            }

            table._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.None;

            // With no name given, a name is generated from the localized prefix, falling back to
            // "Table". Outside copy mode the counter is first reset to the table count + 1 if it
            // was 0. For example, with two existing tables the first try is "Table3".
            if (string.IsNullOrEmpty(name))
            {
                var wb = ws._workbook;
                if (!wb._copiedTable)
                {
                    var tgsn = wb._tableGeneratedSuffixNumber;
                    wb._tableGeneratedSuffixNumber = (tgsn == 0 ? wb.GetTableCount() : tgsn) + 1;
                }
                name = GenerateTableName(
                    workbookSet.LanguagePackage.TableNamePrefix
                    ?? workbookSet._localizer.GetLocalizedText("Table.NamePrefix", "Table"));
            }
            table.Name = name;
            // OnAdding runs with the final corners before the table is registered, styled and
            // given columns.
            table.OnAdding(ws, row, column, row2, column2);
            AddTable(table);

            // Without an explicit style, the workbook's default table style is used.
            if (tableStyle == null)
                tableStyle = ws._workbook._styles._workbookStyleStorage.TableStyles._defaultTableStyle;

            table.ApplyTableStyle(tableStyle);

            // If already existed values, read column names.
            table.EnsureColumns();

            // Column names come from the header cells when the header is visible, or from the
            // shifted first row when there was none. A hidden header row only gets generated
            // names.
            if (headerVisible || !includeHeaders)
            {
                table.AutoGenerateTableColumns(
                    table._tableColumns, column, column2, column,
                    rowCount, includeHeaders, false, false,
                    includeHeaders ? ActionData.TABLE_ACTION_CREATE : ActionData.TABLE_ACTION_NONE, false);
            }
            else
                table.GenerateTableColumnNames(null, null, null);

            x.ExecuteFinalize();

            // Tables holding rich values also need a layout refresh.
            if (table.RequireUpdatingRichValue())
                category |= ActionCategory.Layout;

            if (includeHeaders)
            {
                if (headerVisible)
                {
                    // With a visible header, only the header row is reported as changed, unless
                    // dynamic arrays are on, in which case the whole range is reported. The UI is
                    // invalidated from the first data row down.
                    bool dynamicArray = (ws._workbookSet._calcEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0;
                    ws.NotifyDataChanged(row, column, dynamicArray ? row2 : row, column2, true, category, autoFilterApplied, true);
                    if (workbookSet._isUIManagerAttached)
                        workbookSet._uiManager.Invalidate((IWorksheet)ws, row + 1, column, row2, column2, category, table);
                }
                else
                {
                    if (workbookSet._isUIManagerAttached)
                        workbookSet._uiManager.Invalidate((IWorksheet)ws, row, column, row2, column2, category, table);
                }
            }
            else if (autoFilterApplied)
                ws.NotifyDataChanged(row, column, rows - 1, column2, true, category, false, true);
            else
                ws.NotifyDataChanged(row, column, row2, column2, true, category, autoFilterApplied, true);

            return new ActionResult<Table>(table);
        }

        /// <summary>
        /// A name is rejected when any table in the workbook or any defined name already uses it.
        /// It is also rejected when the formula engine's syntax check returns nonzero under the
        /// workbook's current A1 or R1C1 mode. errorMessage is null only on success.
        /// </summary>
        internal bool IsValidName(string name, out string errorMessage)
        {
            Workbook wb = m_worksheet._workbook;
            if (wb.GetTable(name) != null || wb._names.IsDefinedNameExisted(name))
            {
                errorMessage = Localizer.Exceptions.GetLocalizedText("Table.NameNotUnique", null);
                return false;
            }

            if (GrapeCity.CalcEngine.FormulaEngine.IsValidName(name, this.m_worksheet, wb._formulaEngine._isA1Reference) != 0)
            {
                errorMessage = Localizer.Exceptions.GetLocalizedText("Table.NameWrongSyntax", null);
                return false;
            }
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// A name equal to the old one, ignoring case, returns true without calling RenameTable.
        /// Otherwise the name must pass IsValidName before the workbook renames the table. The
        /// &amp;&amp; binds before the ||, so validation and rename run only when the names differ.
        /// </summary>
        internal bool Rename(string name, string oldName, out string errorMessage)
        {
            errorMessage = null;
            return string.Equals(name, oldName, StringComparison.OrdinalIgnoreCase) ||
                IsValidName(name, out errorMessage) && m_worksheet._workbook.RenameTable(name, oldName);
        }


        /// <summary>
        /// The lookup goes through the workbook's table registry, not this sheet's list. _tables
        /// only gates whether the lookup is tried.
        /// </summary>
        public Table this[string name]
        {
            get
            {
                if (_tables != null)
                {
                    return m_worksheet._workbook.GetTable(name);
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Null when no table was ever added. Otherwise the index goes straight to the collection,
        /// so its range rules apply.
        /// </summary>
        public Table this[int index]
        {
            get
            {
                if (_tables != null)
                {
                    return _tables[index];
                }
                else
                    return null;
            }
        }

        public int Count
        {
            get
            {
                if (_tables != null)
                {
                    return _tables.Count;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Undoes AddTable's three registrations: the range index, the workbook registry and the
        /// local list.
        /// </summary>
        internal void Remove(Table table)
        {
            m_worksheet._actionManager.RemoveRange(ref table._rangeRef, table);
            this.m_worksheet._workbook.RemoveTable(table);
            this._tables.Remove(table);
        }

        /// <summary>
        /// Generates a free name as prefix + number, starting at the workbook's suffix counter. A
        /// prefix of at most three ASCII letters gets an underscore appended, for example "Tb"
        /// gives "Tb_4". With preferCurrentName, a name unused by any table is returned as is. The
        /// number climbs until neither a table nor a defined name uses the result.
        /// </summary>
        internal string GenerateTableName(string tableName, bool preferCurrentName = false)
        {
            Workbook wb = m_worksheet._workbook;
            int suffixNumber = wb._tableGeneratedSuffixNumber;
            if (tableName.Length <= 3 && CoreRT.IsAsciiLetter(tableName))
                tableName += '_';
            string generatedName;
            if (preferCurrentName)
            {
                if (wb.ContainsTable(tableName))
                    generatedName = tableName + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
                else
                    return tableName;
            }
            else
                generatedName = tableName + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);

            // Example: counter 3 with "Table3" in use: "Table4" is tried next and is free, and the
            // counter is stored as 4, the number actually used.
            while (wb.ContainsTable(generatedName) || wb._names.IsDefinedNameExisted(generatedName))
            {
                ++suffixNumber;
                generatedName = tableName + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
            }
            wb._tableGeneratedSuffixNumber = suffixNumber;
            return generatedName;
        }

        /// <summary>
        /// Registers a table with the local list, the workbook and the action manager's range
        /// index, and makes this sheet its owner. For the listed copy types a bound table's data
        /// manager re-attaches events. While undoing, rows are first re-synced from the table.
        /// Other copy types leave the data manager untouched.
        /// </summary>
        internal void AddTable(Table table, Worksheet.CopyType copyType = Worksheet.CopyType.General)
        {
            if (this._tables == null)
            {
                this._tables = new Collection<Table>();
            }
            table.Worksheet = this.m_worksheet;
            this._tables.Add(table);
            m_worksheet._workbook.AddTable(table);
            this.m_worksheet._actionManager.AddRange(ref table._rangeRef, new ActionNode(table));

            if (copyType == Worksheet.CopyType.General
                || copyType == Worksheet.CopyType.Copy
                || copyType == Worksheet.CopyType.Move
                || copyType == Worksheet.CopyType.UndoRedo
                || copyType == Worksheet.CopyType.ComplementarilyCopy
                || copyType == Worksheet.CopyType.Duplicate)
            {
                var dataManager = table._dataManager;
                if (dataManager != null)
                {
                    // If we need to notify UI, switch to UI manager to Sync UseFirstRowAsColumnNames.
                    dataManager.AttachEvents(true);
                }
            }
            else if (copyType == Worksheet.CopyType.Undoing)
            {
                var dataManager = table._dataManager;
                if (dataManager != null)
                {
                    dataManager.SynchronizeRowsFromTable();
                    dataManager.AttachEvents(true);
                }
            }
        }

        /// <summary>
        /// Linear scan in collection order that tests the public Range rather than the _rangeRef
        /// field. Null when no table holds the cell.
        /// </summary>
        internal Table GetTable(int row, int column)
        {
            Table[] tables;
            int i, length;
            if (_tables != null)
            {
                tables = _tables.RawItems;
                for (i = 0, length = _tables.Count; i < length; i++)
                {
                    if (tables[i].Range.Contains(row, column))
                        return tables[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Adjusts tables after count columns are inserted at sheet column index. A table that
        /// starts left of the index and reaches it grows by count at the local insert position, and
        /// the new columns get automated styles. A table starting at or after the index shifts
        /// right. Example: table on columns 2..6 with 3 columns inserted at 4 gives local index 2,
        /// a range of 2..9, and styled local columns 2..4.
        /// </summary>
        internal void InsertColumns(int index, int count, System.Collections.Generic.List<Table> changingTables)
        {
            for (int i = 0, length = changingTables.Count; i < length; i++)
            {
                var table = changingTables[i];
                var autoFilter = table._autoFilter;
                var sort = table._sort;
                if (table.Range.Column < index)
                {
                    // If inserted area is after the left side, resize the table.
                    // 格式重设
                    if (table.Range.Column2 >= index)
                    {
                        int localIndex = index - table.Range.Column;

                        table.InsertColumnsInternal(localIndex, count);

                        // The range index is keyed by the current range, so the entry is removed
                        // before _rangeRef changes and added again afterwards.
                        this.m_worksheet._actionManager.RemoveRange(ref table._rangeRef, table);
                        table._rangeRef.Column2 += count;
                        if (autoFilter != null)
                        {
                            autoFilter._rangeRef.Column2 += count;
                            autoFilter.InsertColumns(localIndex, count);
                        }
                        if (sort != null)
                        {
                            sort.InsertColumn(index, count);
                        }
                        table.SetAutomatedStyles(localIndex, localIndex + count - 1);
                        this.m_worksheet._actionManager.AddRange(ref table._rangeRef, new ActionNode(table));
                    }
                }
                else
                {
                    // If after, just move.
                    this.m_worksheet._actionManager.RemoveRange(ref table._rangeRef, table);
                    table._rangeRef.Offset(0, count);

                    if (autoFilter != null)
                    {
                        autoFilter._rangeRef.Offset(0, count);
                    }

                    // Only sorts with a defined range are offset.
                    if (sort != null && sort._isRangeDefined)
                    {
                        sort.Offset(0, count);
                    }
                    this.m_worksheet._actionManager.AddRange(ref table._rangeRef, new ActionNode(table));
                }

                // Pivot caches are told about every table in the list, including ones whose range
                // did not change.
                this.m_worksheet.Workbook.PivotCaches.OnChangeTableRange(table, false);
            }
        }

        /// <summary>
        /// Adjusts tables after count columns are removed starting at index. Tables ending before
        /// index are left alone. Tables starting at or after index + count shift left. Tables that
        /// overlap the removed columns delegate to RemoveColumnsFromWorksheet. Example: removing
        /// 3..4 gives index2 5, so a table on 5..8 becomes 3..6, and a table on 2..6 is trimmed by
        /// the table itself.
        /// </summary>
        internal void RemoveColumns(int index, int count, System.Collections.Generic.List<Table> changingTables, ref GrapeCity.CalcEngine.AdjustExpressionData adjustData, bool notifyUI)
        {
            int index2 = index + count;
            for (int i = 0, length = changingTables.Count; i < length; i++)
            {
                var table = changingTables[i];
                int range2column2 = table._rangeRef.Column2;
                if (range2column2 >= index)
                {
                    // If right bound of the table is included in or after the removed area, change the table.
                    int range2column = table._rangeRef.Column;
                    if (range2column >= index2)
                    {
                        // If the table starts after the removed area, move it.
                        this.m_worksheet._actionManager.RemoveRange(ref table._rangeRef, table);
                        table._rangeRef.Offset(0, -count);

                        var autoFilter = table._autoFilter;
                        if (autoFilter != null)
                            autoFilter._rangeRef.Offset(0, -count);

                        Sort sort;
                        if ((sort = table._sort) != null)
                            sort.RemoveColumns(index, count);

                        this.m_worksheet._actionManager.AddRange(ref table._rangeRef, new ActionNode(table));
                    }
                    else
                    {
                        table.RemoveColumnsFromWorksheet(index, count, ref adjustData, notifyUI);
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts tables after count rows are removed at index, and returns true when some table
        /// shrank to only header and totals rows. Bound tables are handled first, so their data
        /// managers can drop rows, and unbound tables second. Both lists are walked backwards so
        /// RemoveAt keeps the remaining indexes valid. Processed bound tables are appended again at
        /// the end with events attached.
        /// </summary>
        internal bool RemoveRows(int index, int count, System.Collections.Generic.List<Table> affectedTables)
        {
            bool removeTable = false;
            System.Collections.Generic.List<Table> processedTableBindings = null;

            var worksheet = this.m_worksheet;
            int index2 = index + count;
            for (int i = affectedTables.Count - 1; i >= 0; i--)
            {
                var table = affectedTables[i];
                if (!table.IsBinding())
                    continue;

                int tableDataRow = table.DataRow;
                int tableDataRow2 = table.DataRow2;

                // Skips bound tables whose data rows lie outside the removed block, whose end is
                // index2, exclusive.
                if (index > tableDataRow2 || index2 < tableDataRow)
                    continue;

                // A bound table lying wholly inside the removed block is skipped here and stays in
                // affectedTables for the second pass.
                if (index <= table._rangeRef.Row && index2 > table._rangeRef.Row2)
                    continue;

                AutoFilter autoFilter = table._autoFilter;

                if (autoFilter != null && autoFilter.FilterMode)
                    autoFilter.RemoveRows(index, count);

                this.m_worksheet._actionManager.RemoveRange(ref table._rangeRef, table);

                // Clips the removal to the data rows. Example: data rows 5..14 with rows 12..19
                // removed (index2 20) gives localRow 12, post2 15 and localCount 3, so local rows
                // 7..9 are removed.
                int localRow = Max(index, tableDataRow);
                int post2 = tableDataRow2 + 1;

                int localCount = Min(index2, post2) - localRow;
                var dataManager = table._dataManager;
                bool dataSourceNotified;
                try
                {
                    dataManager.DetachEvents();
                    dataManager.RemoveRows(localRow - tableDataRow, localCount, true);
                    // If the data manager's row count did not drop by exactly localCount, or
                    // removal threw, the bound data is refreshed.
                    dataSourceNotified = dataManager.RowCount != table.DataRowCount - localCount;
                }
                catch { dataSourceNotified = true; }

                if (dataSourceNotified)
                    dataManager.RefreshBindingData(false);

                // post2 is the row just below the data, which is the totals row when totals are
                // shown. If it was removed too, the totals are cleared and the range loses one
                // more row.
                if (table.ShowTotals && index <= post2 && post2 < index2)
                {
                    table.ClearTotalRowsData();
                    table._totalsRowCount = 0;
                    table._rangeRef.Row2 -= localCount + 1;
                }
                else
                    table._rangeRef.Row2 -= localCount;

                // When only header and totals rows remain, the table is marked Removed and one row
                // is added back, so the range keeps a data row until it is deleted.
                if (table._rangeRef.RowCount == table._headerRowCount + table._totalsRowCount)
                {
                    table._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.Removed;
                    table._rangeRef.Row2++;
                    removeTable = true;
                }
                if (autoFilter != null)
                    table.UpdateAutoFilterRangeRef();

                if (processedTableBindings == null)
                    processedTableBindings = new List<Table>(4);
                processedTableBindings.Add(table);
                affectedTables.RemoveAt(i);
            }

            // Unbound tables fall into four cases. The table may start below the block and shift
            // up, or the block may end inside the table and shrink it. It may cover the table from
            // its top to past its end and delete it. Or it may start inside the table and cut it
            // off at index - 1.
            for (int i = affectedTables.Count - 1; i >= 0; i--)
            {
                var table = affectedTables[i];
                int tableStart = table._rangeRef.Row;
                AutoFilter autoFilter = table._autoFilter;
                if (autoFilter != null && autoFilter.FilterMode)
                    autoFilter.RemoveRows(index, count);

                if (tableStart >= index2)
                {
                    // move it
                    worksheet._actionManager.RemoveRange(ref table._rangeRef, table);
                    table._rangeRef.Offset(-count, 0);
                    if (autoFilter != null)
                        table.UpdateAutoFilterRangeRef();
                }
                else
                {
                    int tableEnd = table._rangeRef.Row2;
                    // The table starts above index2, and the block ends at or before the table's
                    // last row, so the range loses count rows from its bottom.
                    if (index2 <= tableEnd)
                    {
                        this.m_worksheet._actionManager.RemoveRange(ref table._rangeRef, table);

                        table._rangeRef.Row2 -= count;
                        if (table._rangeRef.RowCount == table._headerRowCount + table._totalsRowCount)
                        {
                            table._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.Removed;
                            table._rangeRef.Row2++;
                            removeTable = true;
                        }
                    }
                    else if (index <= tableStart)
                    {
                        GrapeCity.CalcEngine.AdjustExpressionData adjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
                        table.DeleteInternal(true, true, ref adjustData);
                        affectedTables.RemoveAt(i);
                    }
                    else
                    {
                        worksheet._actionManager.RemoveRange(ref table._rangeRef, table);
                        if (table.ShowTotals)
                        {
                            table.ClearTotalRowsData();
                            table._totalsRowCount = 0;
                        }

                        table._rangeRef.Row2 = index - 1;
                        if (table._rangeRef.Row2 == table._rangeRef.Row && table.ShowHeaders)
                        {
                            table._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.Removed;
                            table._rangeRef.Row2++;
                            removeTable = true;
                        }
                    }

                    if (autoFilter != null)
                        table.UpdateAutoFilterRangeRef();
                }
            }

            // Tables that shrank to a stub kept one extra row, so tables starting at or after
            // index (index2 - count) shift down one row.
            if (removeTable)
            {
                index2 -= count;
                for (int i = affectedTables.Count - 1; i >= 0; i--)
                {
                    var table = affectedTables[i];
                    int tableStart = table._rangeRef.Row;
                    if (tableStart >= index2)
                    {
                        // move it
                        table._rangeRef.Offset(1, 0);
                        AutoFilter autoFilter = table._autoFilter;
                        if (autoFilter != null)
                            table.UpdateAutoFilterRangeRef();
                    }
                }
            }

            // Restores events that were detached in the first pass, and returns the bound tables
            // to the caller's list.
            if (processedTableBindings != null)
            {
                count = processedTableBindings.Count;
                for (int i = 0; i < count; i++)
                {
                    Table table = processedTableBindings[i];
                    table._dataManager.AttachEvents(true);
                    affectedTables.Add(table);
                }
            }

            return removeTable;
        }

        /// <summary>
        /// For a worksheet move into a different workbook, every changing table is deleted from the
        /// source. For every other action only the link to its illusion table is cleared.
        /// </summary>
        internal static void CleanTables(ref ActionData actionData)
        {
            var changingTables = actionData.ChangingTables;
            if (changingTables != null)
            {
                bool simpleMove = actionData._action == Actions.Worksheet
                    && ActionData.IsMoveAction(actionData._actionDetails)
                    && actionData._targetWorksheet != null && !ReferenceEquals(actionData._targetWorksheet._workbook, actionData._worksheet._workbook);

                for (int i = 0, length = changingTables.Count; i != length; i++)
                {
                    if (simpleMove)
                    {
                        GrapeCity.CalcEngine.AdjustExpressionData adjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
                        changingTables[i].DeleteInternal(true, false, ref adjustData);
                    }
                    else
                        changingTables[i]._illusionTable = null;
                }
            }
        }

        /// <summary>
        /// Moves changing tables by the translated offset. It sets calc engine flags for the
        /// duration and restores them afterwards. Tables marked Deleted or Moved are deleted first.
        /// If all remaining tables belong to the target workbook, each is re-ranged in place and
        /// re-registered on its target sheet. Otherwise illusion copies are created on the target
        /// sheet. Waiting untouched calc nodes are then drained, and the returned category says
        /// which features changed.
        /// </summary>
        internal static GrapeCity.Spreadsheet.UI.ActionCategory MoveRange(ref ActionData actionData,
            int translatedRows, int translatedColumns, bool clearFilterInSource)
        {
            GrapeCity.Spreadsheet.UI.ActionCategory category = ActionCategory.Table;
            var changingTables = actionData.ChangingTables;
            var ws = changingTables[0].Worksheet;
            CalculationEngine calcEngine = ws._workbookSet._calcEngine;
            // The previous flag values are kept so nested calls restore the engine to its earlier
            // state.
            bool wasChangingStructuredObject = calcEngine._isChangingStructuredObject;
            calcEngine._isChangingStructuredObject = true;
            bool suspendMovingToUntouched = calcEngine._suspendMovingToUntouched;
            calcEngine._suspendMovingToUntouched = true;
            bool allowingSplitting = calcEngine.SuspendProcessingUntouchedExpressionRanges();

            // Set to false if any surviving table lives in a workbook other than the target's.
            var samePaste = true;
            var targetWorksheet = (actionData._targetWorksheet ?? ws);
            var workbook = targetWorksheet._workbook;

            for (int i = 0, length = changingTables.Count; i != length; i++)
            {
                var table = changingTables[i];
                if (table._processingAction == GrapeCity.CalcEngine.StructuredObjectAction.Deleted ||
                    table._processingAction == GrapeCity.CalcEngine.StructuredObjectAction.Moved)
                {
                    GrapeCity.CalcEngine.AdjustExpressionData adjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
                    table.DeleteInternal(true, true, ref adjustData);
                }
                else if (table.Worksheet.Workbook != workbook)
                    samePaste = false;
            }

            var actionDetails = actionData._actionDetails;
            // Every action except a swap offsets tables by +translated. For a
            // swap, the negative offset is used unless the table overlaps the source.
            bool translateForwards = actionDetails != ActionData.WORKSHEET_ACTION_SWAP;

            // Move, Copy, Paste
            if (samePaste)
            {
                foreach (var table in changingTables)
                {
                    if (table._processingAction != GrapeCity.CalcEngine.StructuredObjectAction.Deleted &&
                        table._processingAction != GrapeCity.CalcEngine.StructuredObjectAction.Moved)
                    {
                        table._preventSetAsProcessingTable = false;

                        AutoFilter autoFilter = table._autoFilter;
                        if (clearFilterInSource && autoFilter != null && autoFilter.ClearInternal(true, false))
                            category |= ActionCategory.AutoFilter | ActionCategory.Layout;

                        Reference range = table.Range;

                        var targetWS = table.Worksheet;
                        // The dependency notification uses the range before it is offset.
                        calcEngine.RequestNotifyDependencyRange(targetWS,
                            range.Row, range.Column, range.Row2, range.Column2, false, false);

                        // The range index is keyed by the old range, so the entry is removed
                        // before ChangeRange.
                        targetWS._actionManager.RemoveRange(range.Row, range.Column, range.Row2, range.Column2, table);

                        if (translateForwards || actionData.IsSourceOverlap(ref range, false))
                            range.Offset(translatedRows, translatedColumns);
                        else
                            range.Offset(-translatedRows, -translatedColumns);

                        table.ChangeRange(ref range);

                        // A filter left in place in the source is cleared now that the table has
                        // moved.
                        if (autoFilter != null && !clearFilterInSource)
                        {
                            autoFilter.ClearInternal(true, false);
                        }
                        // worksheet is also changing.
                        if (targetWorksheet._workbook != targetWS._workbook)
                        {
                            // different workbooks.
                            targetWS._listTables.Remove(table);
                            targetWorksheet._listTables.AddTable(table, Worksheet.CopyType.General);
                        }
                        else if (targetWorksheet != targetWS)
                        {
                            // We need to copy autofilter
                            // different sheet
                            targetWS._listTables.Remove(table);
                            // Same workbook, different sheet: the filter is rebuilt through the
                            // target's factory with the target sheet's hidden-row bitmap, and its
                            // state is copied over.
                            if (autoFilter != null)
                            {
                                var wbi = targetWorksheet._workbookSet;
                                var newAutoFilter = wbi._factory.GetAutoFilter(
                                    table,
                                    autoFilter._rangeRef, targetWorksheet._layoutManager._rowAxis._axisHiddenBitmap);
                                autoFilter._workbookSet = wbi;
                                autoFilter.CopyTo(newAutoFilter);
                                autoFilter = newAutoFilter;
                            }
                            table._autoFilter = autoFilter;
                            targetWorksheet._listTables.AddTable(table, Worksheet.CopyType.General);
                        }
                        else
                        {
                            // same sheet
                            targetWorksheet._actionManager.AddRange(ref range, new ActionNode(table));
                        }
                    }
                }
            }
            else
            {
                targetWorksheet.Tables.CreateIllusion(ref actionData, Worksheet.CopyType.General, true); // creation of target tables in different workbook
            }

            calcEngine._suspendMovingToUntouched = suspendMovingToUntouched;
            calcEngine._isChangingStructuredObject = wasChangingStructuredObject;
            // Remove all waiting but unprocessed table columns. All are processed now.
            CalcNode x = calcEngine._untouchedWaitingCalcNode;
            // Pops entries until the head index reaches 0.
            while (x.HeadExpressionRangeIndex != 0)
                calcEngine.MoveToUntouchedCalcNode(x.HeadExpressionRangeIndex); // Head is root, so it will move out target range.

            // Processing is resumed and dependencies notified only when the suspend call above
            // returned false.
            if (!allowingSplitting)
            {
                calcEngine.ResumeProcessingUntouchedExpressionRanges(allowingSplitting, true, false, false);
                calcEngine.NotifyDependencyTree(false, true);
            }

            return category;
        }

        /// <summary>
        /// Applies deferred column updates after cells change. While the calc engine forbids
        /// changing expression range structure, the request is queued on the action data instead.
        /// Otherwise the pending segments are taken and cleared. Bound tables get their changed
        /// cells written into the data source. Unbound tables are either deleted when the target
        /// overlaps them, or their columns are marked in per-table bitmaps. Afterwards names are
        /// regenerated, or the totals row is synced, per bitmap.
        /// </summary>
        internal static void SynchronizeTableColumns(ref ActionData actionData,
            bool suffixIncreasing, bool removeIfOverlap, bool notifyUI,
            bool notifyDependency = false)
        {
            if (actionData._worksheet._workbookSet._calcEngine.IsPreventChangingExpressionRangeStructure)
            {
                actionData.QueueSynchronizeTableColumns(suffixIncreasing, removeIfOverlap);
                return;
            }
            List<Table.SyncRequiredTableColumnSegment> ranges = actionData.SyncRequiredColumnTables;
            actionData.SyncRequiredColumnTables = null;
            // Keyed by table id for name-sync bitmaps and by the bitwise complement of the id for
            // totals-only bitmaps. For a non-negative id the second key is negative, so one table
            // can have both entries.
            var bitmaps = new Dictionary<long, IntervalArray<byte>>();
            var tablesMap = new Dictionary<long, Table>();
            HashSet<Table> recheckedBindingTables = null;
            IntervalArray<byte> bitmap;

            // True only when every Contents flag is set in the options.
            bool both = (actionData._options & BaseManipulationOptions.Contents) == BaseManipulationOptions.Contents;
            int n = ranges.Count;
            // Events of all bound tables are detached before any values are written, and
            // reattached once per table after the loop.
            for (int i = 0; i < n; i++)
            {
                if (ranges[i].IsBinding)
                    ranges[i].Table._dataManager.DetachEvents();
            }

            int atRow = actionData._row;
            int row2;
            // A row of -1 means whole columns, so the range becomes rows 0 through the sheet's
            // last row.
            if (atRow == -1)
            {
                atRow = 0;
                row2 = actionData._worksheet._rowCount - 1;
            }
            else
                row2 = actionData._row2;

            for (int i = 0; i < n; i++)
            {
                Table.SyncRequiredTableColumnSegment range = ranges[i];
                var table = range.Table;
                var worksheet = table.Worksheet;
                if (worksheet == null) continue; // already destroyed

                if (range.IsBinding)
                {
                    int tableColumn = table._rangeRef.Column;
                    // The source and target areas of the action are written into the data source
                    // separately. Segment columns are converted to sheet columns by adding the
                    // table's first column.
                    if (actionData.IsModifiedSource())
                        UpdateTableDataSource(table, atRow, range.Column + tableColumn, row2, range.Column2 + tableColumn);
                    if (actionData.IsModifiedTarget())
                        UpdateTableDataSource(table, actionData._toRow, range.Column + tableColumn, actionData.ToRow2, range.Column2 + tableColumn);

                    if (recheckedBindingTables == null)
                        recheckedBindingTables = new HashSet<Table>();
                    recheckedBindingTables.Add(table);
                }
                else
                {
                    int tableColumn = table._rangeRef.Column;
                    int tableColumn2 = table._rangeRef.Column2;

                    // Tables covered by the target of a full-contents operation are deleted when
                    // removeIfOverlap is set.
                    if (removeIfOverlap && both && actionData.IsTargetOverlap(ref table._rangeRef))
                    {
                        GrapeCity.CalcEngine.AdjustExpressionData adjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
                        table.DeleteInternal(true, true, ref adjustData);
                    }
                    else
                    {
                        // index and cloneColumnCount are the first and last positions in columns[]
                        // that the name loops below visit.
                        int cloneColumnCount = range.Column2 - tableColumn;
                        int index = range.Column - tableColumn; // local index

                        if (range.SyncColumnName)
                        {
                            var colums2ptsMap = table._columnNamesToIDs;
                            var columns = table._tableColumns;
                            if (!bitmaps.TryGetValue(table._id, out bitmap))
                            {
                                bitmap = new IntervalArray<byte>();
                                bitmaps.Add(table._id, bitmap);
                                tablesMap.Add(table._id, table);
                            }

                            // The fill value is a two-bit code: 1 when old names are cleared, plus
                            // 2 when the totals row must sync. For example, clearing names with
                            // totals sync stores 3.
                            bitmap.Fill(range.Column, range.Column2 - range.Column + 1,
                                range.ClearOldNames ? (byte)(range.SyncTotalsRow ? 3 : 1) : (byte)(range.SyncTotalsRow ? 2 : 0));

                            // 삭제된 Column 식별하여 udpate
                            if (index == 0 && cloneColumnCount == table.ColumnCount - 1)
                            {
                                colums2ptsMap.Clear();
                                if (range.ClearOldNames)
                                    for (int j = index; j <= cloneColumnCount; j++)
                                    {
                                        // The current name is kept as _oldName, and regeneration
                                        // can reuse it.
                                        columns[j]._oldName = columns[j]._name;
                                        columns[j]._name = null;
                                    }
                            }
                            else if (range.ClearOldNames)
                            {
                                for (int j = index; j <= cloneColumnCount; j++)
                                {
                                    string colname = columns[j]._name;
                                    if (colname != null)
                                    {
                                        colums2ptsMap.Remove(colname);
                                        columns[j]._oldName = colname;
                                        columns[j]._name = null;
                                    }
                                }
                            }
                            else
                                for (int j = index; j <= cloneColumnCount; j++)
                                    if (columns[j]._name != null)
                                        colums2ptsMap.Remove(columns[j]._name);
                        }
                        else
                        {
                            // Totals-only segments use the complement key and always fill 2.
                            long key = table._id;
                            key = ~key;
                            if (!bitmaps.TryGetValue(key, out bitmap))
                            {
                                bitmap = new IntervalArray<byte>();
                                bitmaps.Add(key, bitmap);
                                tablesMap.Add(key, table);
                            }

                            bitmap.Fill(range.Column, range.Column2 - range.Column + 1, 2);
                        }
                    }
                }
            }

            if (recheckedBindingTables != null)
            {
                // The HashSet makes each bound table refresh once, however many segments it had.
                foreach (var table in recheckedBindingTables)
                {
                    var dataManager = table._dataManager;
                    dataManager.AttachEvents(true);
                    dataManager.RefreshBindingData(false);
                }
            }

            foreach (KeyValuePair<long, IntervalArray<byte>> item in bitmaps)
            {
                Table table = tablesMap[item.Key];
                // Non-negative keys regenerate column names. Complement keys only resync the
                // totals row.
                if (item.Key >= 0)
                {
                    Reference tableRef = table._rangeRef;
                    // Treated as an insertion on shift-down or shift-right, when totals are shown,
                    // or when the action's rows start or end away from the table's first row.
                    bool insertionCase = actionData._actionDetails == ActionData.WORKSHEET_ACTION_SHIFT_DOWN ||
                    actionData._actionDetails == ActionData.WORKSHEET_ACTION_SHIFT_TORIGHT ||
                    table.ShowTotals ||
                    actionData.Row2 < tableRef.Row || actionData.Row > tableRef.Row;

                    // When insertion, if TableColumn._name is null but name is not, use the old name to avoid changing name.
                    table.RegenerateTableColumnNames(item.Value, table._rangeRef.RowCount, true, table.ShowTotals,
                        suffixIncreasing, insertionCase, true, notifyUI, notifyDependency);
                }
                else
                    table.SyncTotalsRow(item.Value);
            }
        }

        /// <summary>
        /// Writes worksheet values into a bound table's data source for the part of the rectangle
        /// that falls on the table's data cells. Coordinates become local by subtracting DataRow
        /// and the first column. Example: columns 2..5 and data rows 3..10, with a request over
        /// rows 0..4 and columns 4..9, write sheet rows 3..4 and columns 4..5 to local rows 0..1
        /// and columns 2..3.
        /// </summary>
        internal static void UpdateTableDataSource(Table table, int sheetRow, int sheetColumn, int sheetRow2, int sheetColumn2)
        {
            Reference tableRef = table._rangeRef;
            int tableColumn = tableRef.Column;
            int column = Max(sheetColumn, tableColumn);
            int column2 = Min(sheetColumn2, tableRef.Column2);
            if (column > column2)
                return;

            int tableRow = table.DataRow;
            int row = Max(sheetRow, tableRow);
            int row2 = Min(sheetRow2, table.DataRow2);

            if (row > row2)
                return;

            int localRow = row;
            Worksheet ws = table.Worksheet;
            var dataManager = table._dataManager;
            // The previous attach state is kept and restored after the writes, whether they
            // succeeded or not.
            bool wasAttached = dataManager.DetachEvents();
            try
            {
                bool succeeded = true;
                // A failed conversion breaks out of the column loop, and the while test then stops
                // the row loop too. A thrown exception ends all writing silently.
                do
                {
                    for (int j = column; j <= column2; j++)
                    {
                        dataManager.SetValue(row - tableRow, j - tableColumn, ws.GetValue(row, j), false, out succeeded, true, true, true);
                        if (!succeeded)
                            break;
                    }
                }
                while (succeeded && ++row <= row2);
            }
            catch
            {
                // The element cannot be casted to target.
            }
            dataManager.AttachEvents(wasAttached);
        }

        /// <summary>
        /// Applies the same totals expression to every listed table over the given sheet columns.
        /// </summary>
        internal void SetTotalsFormula(List<Table> changingTables, int column, int column2, GrapeCity.CalcEngine.Expression expression)
        {
            for (int i = 0, length = changingTables.Count; i < length; i++)
            {
                var table = changingTables[i];
                SetTotalsFormula(table, column, column2, expression);
            }
        }

        /// <summary>
        /// Sets the totals function, the expression and a cleared label on each column shared by
        /// the table and the sheet span. Example: table columns 4..8 with a span of 2..5 give sheet
        /// columns 4..5, which are table columns 0..1. The same expression object is stored on
        /// every affected column.
        /// </summary>
        internal void SetTotalsFormula(Table table, int column, int column2, GrapeCity.CalcEngine.Expression expression)
        {
            int commonColStart = Max(column, table._rangeRef.Column);
            int commonColEnd = Min(column2, table._rangeRef.Column2);
            var tableColumns = table._tableColumns;
            int j = commonColStart - table._rangeRef.Column;
            for (int i = commonColStart; i <= commonColEnd; i++)
            {
                tableColumns[j]._totalsRowFunction = this.GetTotalsCalcTypeFromCalcExpression(expression, table, tableColumns[j]._id);
                tableColumns[j]._totalsRowExpression = expression;
                tableColumns[j]._totalsRowLabel = null;
                ++j;
            }
        }

        /// <summary>
        /// Recognizes an AGGREGATE call with exactly two arguments: an integer constant from the
        /// accepted set of totals codes, and a structured reference to this table's given column.
        /// That constant is returned as the totals type. Any other shape, including a null
        /// expression, gives Custom.
        /// </summary>
        private TotalsCalculation GetTotalsCalcTypeFromCalcExpression(Expression expression, Table table, uint columnId)
        {
            if (expression != null && expression._exprType == ExpressionTypes.FunctionExpression)
            {
                var function = expression as Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression;
                if (function != null && function._function._functionId == BuiltinFunction.Aggregate && function._arguments.Length == 2)
                {
                    var first = function._arguments[0];
                    if (first != null && first._exprType == ExpressionTypes.IntegerExpression)
                    {
                        var argAsNumericExpr = (IntegerExpression)first;
                        var total = argAsNumericExpr.ConstantValue;
                        if (total == (int)TotalsCalculation.CountNumbers ||
                            total >= (int)TotalsCalculation.Average && total <= (int)TotalsCalculation.Var ||
                            total == (int)TotalsCalculation.Power4 || total == (int)TotalsCalculation.Power6)
                        {
                            var second = function._arguments[1];
                            if (second != null && second._exprType == ExpressionTypes.StructuredReferenceExpression)
                            {
                                StructuredReferenceExpression srefex = (StructuredReferenceExpression)second;
                                // Use table Object Id not a formula initialized (generated) one.
                                if (srefex.Equals(new StructuredReferenceExpression(table, 0, (int)columnId)))
                                    return (TotalsCalculation)total;
                            }
                        }
                    }
                }
            }
            return TotalsCalculation.Custom;
        }

        /// <summary>
        /// Creates a clone of table on this sheet with its top-left cell at row, column. General,
        /// UndoRedo and Undoing copies use encloseHidden false. All other copy types pass true,
        /// which also clones slicer caches. The clone gets a name and id, structured references in
        /// its column expressions are retargeted, and it is registered and its formatting counts
        /// are corrected.
        /// </summary>
        internal void CreateIllusion(Table table, int row, int column,
            Table[] changingTables,
            bool copyName, // false : Resize, Create Illusion
            Worksheet.CopyType copyType)
        {
            var worksheet = this.m_worksheet;
            Reference newRef = table._rangeRef;
            // Example: a range 5..9 by 2..4 with a new corner at 20, 7 is offset by 15, 5 to give
            // 20..24 by 7..9.
            newRef.Offset(row - newRef.Row, column - newRef.Column);

            bool encloseHidden;
            switch (copyType)
            {
                case Worksheet.CopyType.General:
                case Worksheet.CopyType.UndoRedo:
                case Worksheet.CopyType.Undoing:
                    encloseHidden = false;
                    break;
                default:
                    encloseHidden = true;
                    break;
            }

            Table illusion = table.Clone(worksheet, true, true, encloseHidden);
            illusion.ChangeRange(ref newRef);

            var wb = worksheet._workbook;
            if (copyName)
            {
                // When copying the name, the source id is kept if no table here already uses it.
                // Otherwise the workbook's latest id is incremented and taken.
                illusion.Name = table.Name;
                if (wb.GetTable(table._id) == null)
                    illusion._id = table._id;
                else
                    illusion._id = ++wb._latestTableId;
            }
            else
            {
                // A generated name keeps the source name as is when the source comes from another
                // workbook and the name is free.
                illusion.Name = GenerateTableName(table.Name, !ReferenceEquals(table.Worksheet._workbook, wb));
                illusion._id = wb.GenerateTableId();
            }

            // Recalculate structured references.
            var workbookSet = wb._workbookSet;
            var calcEngine = workbookSet._calcEngine;
            // Tells the retargeting whether source and target share one calc engine.
            bool sameWorkbookSet = calcEngine == table.WorkbookSet._calcEngine;
            var formulaEngine = wb._formulaEngine;
            var columns = illusion._tableColumns;
            for (int i = 0, length = columns.Length; i < length; i++)
            {
                var expression = columns[i]._expression;
                if (expression != null)
                    columns[i]._expression = CalculationEngine.RetargetStructuredReferenceExpression(expression, changingTables, formulaEngine, sameWorkbookSet);
                expression = columns[i]._totalsRowExpression;
                if (expression != null)
                    columns[i]._totalsRowExpression = CalculationEngine.RetargetStructuredReferenceExpression(expression, changingTables, formulaEngine, sameWorkbookSet);
            }

            // Add
            illusion.OnAdding(worksheet, newRef.Row, newRef.Column, newRef.Row2, newRef.Column2);
            AddTable(illusion, copyType);

            // By calling EnsureFormattingRefCountCorrected, increase every cells in range - for cut and paste.
            illusion.EnsureFormattingRefCountCorrected();

            // 슬라이서도 복제해주자.
            if (encloseHidden)
            {
                var size = table._slicerCaches._size;
                if (size > 0)
                {
                    TabularSlicerCache[] caches = table._slicerCaches._innerArray;
                    for (int i = 0; i < size; i++)
                    {
                        TabularSlicerCache cache = caches[i];
                        // Caches whose name the clone already has are skipped, so repeated calls
                        // do not duplicate slicers.
                        if (illusion.FindSlicerCache(cache._name) == null)
                            cache.Clone(illusion);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes changing tables marked Deleted, and also those marked Moved unless removeOnly is
        /// set, and drops them from the list. It walks backwards so RemoveAt keeps indexes valid.
        /// notifyUI drives both notification flags of DeleteInternal.
        /// </summary>
        internal static void RemoveTables(ref ActionData actionData, ref GrapeCity.CalcEngine.AdjustExpressionData adjustData, bool removeOnly, bool notifyUI)
        {
            System.Collections.Generic.List<Table> tablesToRemove = actionData.ChangingTables;
            for (int i = tablesToRemove.Count - 1; i >= 0; i--)
            {
                var table = tablesToRemove[i];
                if (table._processingAction == GrapeCity.CalcEngine.StructuredObjectAction.Deleted ||
                    (!removeOnly && table._processingAction == GrapeCity.CalcEngine.StructuredObjectAction.Moved))
                {
                    // If table is already removed at changing ranges loop or moving to other wsheet
                    // delete table now.
                    table.DeleteInternal(notifyUI, notifyUI, ref adjustData);
                    tablesToRemove.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Creates illusion copies of all changing tables at their translated positions on this
        /// sheet. Deleted tables are skipped, and so are clipboard pastes whose name already exists
        /// here. Structured objects may then be adjusted, and bound illusion tables are returned
        /// for later processing during undo.
        /// </summary>
        internal System.Collections.Generic.List<Table> CreateIllusion(ref ActionData actionData,
            Worksheet.CopyType copyType = Worksheet.CopyType.General,
            bool adjustStructObject = true)
        {
            System.Collections.Generic.List<Table> tableBindings = null;
            // The array keeps the original order and is passed to every clone for retargeting. The
            // list itself is sorted afterwards.
            Table[] changingTables = actionData.ChangingTables.ToArray();
            int length = changingTables.Length;
            int translatedRows = actionData.TranslatedRows;
            int translatedColumns = actionData.TranslatedColumns;
            actionData.ChangingTables.Sort();
            var wb = m_worksheet._workbook;
            bool sameWorkbook = wb == actionData._worksheet._workbook;
            // The first copy into a workbook sets _copiedTable and bumps the suffix counter,
            // starting from the table count when the counter is 0. With the flag set,
            // CreateInternal no longer resets the counter.
            bool tableGeneratedNumberApplied = wb._copiedTable == false;
            if (tableGeneratedNumberApplied)
            {
                wb._copiedTable = true;
                var tableGeneratedSuffixNumber = wb._tableGeneratedSuffixNumber;
                wb._tableGeneratedSuffixNumber = (tableGeneratedSuffixNumber == 0 ? wb.GetTableCount() : tableGeneratedSuffixNumber) + 1;
            }
            bool keepName = (actionData.ManipulationOptions & BaseManipulationOptions.Clipboard) != 0;

            // get tableIllusion and modifict TableColumn's expressions if expressions
            // refer the structured object.
            for (int i = 0; i < length; i++)
            {
                var changingTable = changingTables[i];
                if (changingTable._processingAction == GrapeCity.CalcEngine.StructuredObjectAction.Deleted)
                    continue;

                // 같은 이름의 table이 있다면 복붙하지 못한다.
                if (keepName && this[changingTable.Name] != null)
                    continue;

                bool keepNameFlag = true;
                string name = changingTable.Name;
                // Equivalent to sameWorkbook || ContainsTable(name). Such tables get a generated
                // name and one more step of the counter.
                if (sameWorkbook || !sameWorkbook && wb.ContainsTable(name))
                {
                    keepNameFlag = false;
                    wb._tableGeneratedSuffixNumber++;
                }

                Reference r = changingTable._rangeRef;
                CreateIllusion(changingTable, r.Row + translatedRows, r.Column + translatedColumns, changingTables,
                    keepNameFlag, copyType);
            }

            if (adjustStructObject)
                tableBindings = this.AdjustStructuredObjects(ref actionData, copyType);

            ReTargetTableColumnsExpression(changingTables);

            return tableBindings;
        }

        /// <summary>
        /// Rewrites structured references to the changing tables so that they point at those
        /// tables' illusions. A reference to an unresolved object whose workbook name and id match
        /// a changing table is rebuilt against the illusion's id and workbook. Other expressions
        /// are walked recursively through children flagged as referencing mapped objects. The first
        /// changed child causes expr to be cloned into the illusion workbook's formula engine,
        /// deeply when the engines differ, and every changed child is set on that clone.
        /// </summary>
        GrapeCity.CalcEngine.Expression RetargetToIllusionRange(GrapeCity.CalcEngine.Expression expr,
            Table[] changingTables, Workbook illusionWorkbook)
        {
            Workbook sourceWorkbook = changingTables[0].Worksheet.Workbook;
            if (expr._exprType == ExpressionTypes.StructuredReferenceExpression)
            {
                var srexpr = (StructuredReferenceExpression)expr;
                var tableObject = srexpr.StructuredObject;
                Table sourceTable = null;

                var webTableObject = tableObject as GrapeCity.CalcEngine.UndefinedStructuredObject;
                if (webTableObject != null)
                {
                    string name = tableObject.Name;
                    for (int i = 0; i < changingTables.Length; i++)
                    {
                        if (webTableObject.WorkbookName == sourceWorkbook.Name)
                        {
                            if (changingTables[i]._id == webTableObject.Id)
                            {
                                sourceTable = changingTables[i];
                                break;
                            }
                        }
                    }

                    if (sourceTable == null)
                        tableObject = null; // if it's a table not belong to selected tables
                }
                if (tableObject != null && sourceTable._illusionTable != null)
                    return srexpr.ChangeStructuredObject(tableObject,
                        new GrapeCity.CalcEngine.UndefinedStructuredObject(
                            sourceTable._illusionTable._id, sourceTable._illusionTable.Worksheet.Workbook.Name));
            }
            else
            {
                // Change the expression itself if its sub expressions change, use isCoarsened flag.
                GrapeCity.CalcEngine.Expression expr0 = expr;
                bool isFirst = true;
                for (int i = 0, length = expr.ExpressionCount; i < length; i++)
                {
                    GrapeCity.CalcEngine.Expression expri = expr.GetExpression(i);
                    if ((expri._exprFlags & ExpressionFlags.ReferencingMappedObject) != 0)
                    {
                        bool sameFormulaEngine = illusionWorkbook._formulaEngine == sourceWorkbook._formulaEngine;
                        GrapeCity.CalcEngine.Expression newExpr = RetargetToIllusionRange(expri, changingTables, illusionWorkbook);
                        if (newExpr != expri)
                        {
                            if (isFirst)
                            {
                                if (sameFormulaEngine)
                                    expr0 = expr.Clone(illusionWorkbook._formulaEngine);
                                else
                                    expr0 = expr.CloneDeeply(illusionWorkbook._formulaEngine);
                                isFirst = false;
                            }
                            expr0.SetExpression(i, newExpr);
                        }
                    }
                }
                return expr0;
            }
            return expr;
        }

        internal void ReTargetTableColumnsExpression(Table[] changingTables)
        {
        }

        /// <summary>
        /// Adjusts structured references after illusions are created. Across workbooks, the calc
        /// engine adjusts each source to its illusion as a copy. References in the pasted rectangle
        /// are then retargeted. Across workbook sets, an undo returns the bound illusions, while
        /// the listed copy types refresh each bound illusion's data at once.
        /// </summary>
        internal List<Table> AdjustStructuredObjects(ref ActionData actionData, Worksheet.CopyType copyType)
        {
            Workbook targetWorkbook = m_worksheet._workbook;
            bool sameWorkbook = targetWorkbook == actionData._worksheet._workbook;
            List<Table> tableBindings = null;
            Table[] changingTables = actionData.ChangingTables.ToArray();
            int length = changingTables.Length;

            if (actionData._worksheet.Workbook != targetWorkbook)
            {
                CalculationEngine calcEngine = targetWorkbook._workbookSet._calcEngine;
                GrapeCity.CalcEngine.AdjustExpressionData tmpAdjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
                for (int i = 0; i < length; i++)
                {
                    var oldTable = changingTables[i];
                    if (oldTable._illusionTable != null)
                        calcEngine.AdjustStructuredObjects(
                            oldTable, oldTable._illusionTable, GrapeCity.CalcEngine.StructuredObjectAction.Copied,
                            ref tmpAdjustData);
                }
            }

            // The rectangle starts at the destination corner with the source's size. Example:
            // source rows 3..7 give 5 rows from _toRow.
            m_worksheet.RetargetStructuredReferenceExpressionInRange(
                actionData._toRow, actionData._toColumn,
                actionData._row2 - actionData._row + 1,
                actionData._column2 - actionData._column + 1,
                changingTables);

            if (actionData._worksheet._workbookSet != targetWorkbook._workbookSet)
            {
                // In UndoRedo, we don't need data for new binding process. it'll cause unresolved issue.
                if (copyType == Worksheet.CopyType.Undoing)
                {
                    for (int i = 0; i < length; i++)
                    {
                        var newTable = changingTables[i]._illusionTable;
                        if (newTable != null && newTable.IsBinding())
                        {
                            if (tableBindings == null)
                                tableBindings = new List<Table>();
                            tableBindings.Add(newTable);
                        }
                    }
                }
                else if (copyType == Worksheet.CopyType.Move || copyType == Worksheet.CopyType.Copy
                    || copyType == Worksheet.CopyType.Duplicate
                    || copyType == Worksheet.CopyType.General || copyType == Worksheet.CopyType.UndoRedo
                    || copyType == Worksheet.CopyType.ComplementarilyCopy)
                {
                    for (int i = 0; i < length; i++)
                    {
                        var oldTable = changingTables[i];
                        if (oldTable._illusionTable != null)
                        {
                            var dataManager = oldTable._illusionTable._dataManager;
                            if (dataManager != null && dataManager.DataSourceInternal != null)
                            {
                                dataManager.DetachEvents();
                                dataManager.RefreshBindingData(false);
                                dataManager.AttachEvents(true);
                            }
                        }
                    }
                }
            }
            return tableBindings;
        }

        /// <summary>
        /// Deletes every table from last to first with both notification flags off.
        /// </summary>
        internal void Dispose()
        {
            if (_tables != null)
                for (int i = _tables.Count - 1; i >= 0; i--)
                {
                    GrapeCity.CalcEngine.AdjustExpressionData adjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
                    _tables[i].DeleteInternal(false, false, ref adjustData);
                }
        }

        /// <summary>
        /// A row span counts as empty when it has no data, no merged cell, no overlap with the
        /// sheet-level autofilter and no table intersecting it. Rows past the sheet end are
        /// answered by the storage's IsEmpty.
        /// </summary>
        internal virtual bool IsEmptyRow(int row, int column, int column2)
        {
            var layoutManager = m_worksheet._layoutManager;
            bool isEmpty = m_worksheet._dataStorage.IsEmpty(row, column, column2)
                && !layoutManager.FindMergedCell(row, column, row, column2, out _)
                && (layoutManager._autoFilter == null || !layoutManager._autoFilter._rangeRef.IsIntersected(row, column, row, column2));

            if (isEmpty && _tables != null)
            {
                foreach (Table t in _tables)
                    if (t._rangeRef.IsIntersected(row, column, row, column2))
                        return false;
            }

            return isEmpty;
        }

        /// <summary>
        /// For each table marked Deleted, links it to a table with the same name (case-sensitive)
        /// whose action is None, through _illusionTable. With several matches the last one in the
        /// list wins. Lists with fewer than two tables are left unchanged.
        /// </summary>
        internal void LinkReplacableTables(ref ActionData actionData)
        {
            var tableNames = actionData.ChangingTables;
            if (tableNames != null)
            {
                int length = tableNames.Count;
                if (length > 1)
                {
                    for (int i = 0; i < length; i++)
                    {
                        var me = tableNames[i];
                        if (me._processingAction == GrapeCity.CalcEngine.StructuredObjectAction.Deleted)
                        {
                            for (int j = 0; j < length; j++)
                            {
                                if (i != j)
                                {
                                    var another = tableNames[j];
                                    if (another._processingAction == GrapeCity.CalcEngine.StructuredObjectAction.None && another.Name == me.Name)
                                        me._illusionTable = another;
                                }
                            }
                        }
                    }
                }
            }
        }

        #region Interface implementation

        ITable ITables.Add(int row, int column, int row2, int column2, YesNoGuess includeHeaders, string tableStyle, string name)
        {
            // Negative coordinates are refined to the sheet's accessible range first.
            if (row < 0 || column < 0)
                m_worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

            // Guess asks the worksheet whether the first row looks like headers. A failed add
            // returns null rather than throwing.
            var result = Add(row, column, row2, column2, includeHeaders == YesNoGuess.Guess ? m_worksheet.HasHeaders(row, column, row2, column2) : includeHeaders == YesNoGuess.Yes, name, tableStyle);
            return !result.Success ? null : result.Value;
        }

        ITable ITables.Add(IRange args, YesNoGuess includeHeaders, string tableStyle, string name)
        {
            return ((ITables)this).Add(args.Row, args.Column, args.Row2, args.Column2, includeHeaders, tableStyle, name);
        }

        ITable ITables.Add(string address, YesNoGuess includeHeaders, string tableStyle, string name)
        {
            GrapeCity.CalcEngine.RangeReference r = default(GrapeCity.CalcEngine.RangeReference);
            // The address is parsed as an A1 reference relative to cell 0,0. Parse failure returns
            // null.
            if (!GrapeCity.CalcEngine.FormulaEngine.TryParseA1ReferenceInternal(address, 0, 0, ref r))
                return null;
            return ((ITables)this).Add(r.Row, r.Column, r.Row2, r.Column2, includeHeaders, tableStyle, name);
        }

        ITable ITables.this[int index] => this[index];

        ITable ITables.this[string name] => this[name];
        #endregion

        /// <summary>
        /// Writes one value into the bound cells of each pending segment, clipped to the table's
        /// data rows. If the source cannot take it, those rows are rebound from the sheet instead.
        /// Events are suspended around each table's write.
        /// </summary>
        internal void SetBoundCellValues(ref ActionData actionData, object value)
        {
            int atRow = actionData._row, row2 = actionData._row2;
            foreach (var range in actionData.SyncRequiredColumnTables)
            {
                var table = range.Table;
                int tableRow = table.DataRow;
                int localRow = Max(atRow, tableRow) - tableRow, localRow2 = Min(row2, table.DataRow2) - tableRow;
                if (localRow > localRow2)
                    continue;

                var dataManager = table._dataManager;
                dataManager.SuspendEvents();
                // Example: a write to only local row 0 of a source with no rows first inserts one
                // row, so the target row exists.
                if (localRow == 0 && localRow2 == 0)
                    if (dataManager.RowCount == 0)
                        dataManager.InsertRows(0, 1, false, false);

                dataManager.SetValue(localRow, range.Column, localRow2, range.Column2, value, true, out bool succeeded, false, false);
                if (!succeeded)
                    dataManager.BindData(localRow, localRow2 - localRow + 1, false, false, range.Column, range.ColumnCount, false);
                dataManager.ResumeEvents(true);
            }
        }

        /// <summary>
        /// Writes a values array into bound segments, where the array's [0,0] is the action's
        /// top-left cell. rowOffsetDiff and columnOffsetdiff shift into the array. Example: action
        /// row 2 and DataRow 4 give local row 0 and rowOffsetDiff 2, so values[2, …] feeds local
        /// row 0. For columns, table column 3, segment column 1 and action column 2 give an offset
        /// of 2.
        /// </summary>
        internal void SetBoundCellValues<T>(ref ActionData actionData, T[,] values)
        {
            int atRow = actionData._row, row2 = actionData._row2, atColumn = actionData._column;
            foreach (var range in actionData.SyncRequiredColumnTables)
            {
                if (!range.IsBinding)
                    continue;
                var table = range.Table;
                int tableRow = table.DataRow;
                int localRow = Max(atRow, tableRow) - tableRow, localRow2 = Min(row2, table.DataRow2) - tableRow;
                int rowOffsetDiff = localRow + tableRow - atRow; // difference value with the first row offset that values parameter started.
                int columnOffsetdiff = range.Column + table.Range.Column - atColumn; // difference value with the first column offset that values parameter started.

                var dataManager = table._dataManager;
                dataManager.SuspendEvents();
                bool refreshed = false;
                for (int j = localRow; j <= localRow2 && !refreshed; j++)
                {
                    for (int k = range.Column; k <= range.Column2; k++)
                    {
                        dataManager.SetValue(j, k, values[j - localRow + rowOffsetDiff, k - range.Column + columnOffsetdiff], false, out var converted, true, true, true);
                        // On the first value that cannot be converted, events resume silently and
                        // the whole binding is refreshed. Writing for that table then stops.
                        if (!converted)  // Data cannot be converted which must be the very offset value start from offset.
                        {
                            dataManager.ResumeEvents(false);
                            dataManager.RefreshBindingData(false);
                            refreshed = true;
                            break;
                        }
                    }
                }
                dataManager.ResumeEvents(true);
            }
        }
    }
}
