/*
 * Derives a table's column names, ids and totals-row settings from worksheet cells, and detaches a
 * deleted table from its styles, slicers and formulas. AutoGenerateTableColumns walks the header
 * cells. Cells with stored data go through ProcessColumnHeaderCell, which makes duplicate names
 * unique and records totals values. Empty cells are gathered as runs in an IntervalBitmap and
 * named afterwards through ResolveColumnName. All naming paths check new names against the shared
 * _columnNamesToIDs dictionary, add them to it, and draw ids from the _currentColumnId counter.
 * ITable.Delete reaches DeleteInternal, while CanResize and IsValidInsertMove test a resize
 * without applying it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;


namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a table in a worksheet.</summary>
    public partial class Table 
        : ITable, ITableRows, ITableColumns, IStructuredObject, IEquatable<IStructuredObject>, IEquatable<Table>, IComparable<Table>, IAutoFilterOwner, ISortOwner, ISlicers
    {
        #region TableColumn

        /// <summary>
        /// Copies the totals-row content of sheet columns tableColumnIndex through view (inclusive)
        /// on the given row into the matching TableColumn entries. The do-while runs the body once
        /// even when tableColumnIndex already exceeds view. Each column ends in exactly one of
        /// three states: a formula (Custom with the expression), a text label (None), or fully
        /// cleared.
        /// </summary>
        private void ApplyTotalsRowValues(int tableColumnIndex, int view, int row)
        {
            var tableColumns = _tableColumns;
            int column2 = _rangeRef.Column;            
            // Index into _tableColumns. Sheet column 7 in a table starting at sheet column 5 maps
            // to entry 2, and the index advances in step with the sheet column.
            int column = tableColumnIndex - column2;
            int n;
            do
            {
                // A formula takes precedence. The cell's text is consulted only when the cell has
                // no expression.
                Expression expression = worksheet.GetExpression(row, tableColumnIndex);
                if (expression != null)
                {
                    tableColumns[column]._totalsRowExpression = expression;
                    tableColumns[column]._totalsRowFormula = string.Empty;
                    tableColumns[column]._totalsRowFunction = TotalsCalculation.Custom;
                    tableColumns[column]._totalsRowLabel = null;
                }
                else
                {
                    string text = worksheet.GetText(row, tableColumnIndex);
                    if (!string.IsNullOrEmpty(text))
                    {
                        tableColumns[column]._totalsRowLabel = text;
                        tableColumns[column]._totalsRowExpression = null;
                        tableColumns[column]._totalsRowFormula = string.Empty;
                        tableColumns[column]._totalsRowFunction = TotalsCalculation.None;
                        // A label that is stored as something other than text, such as a number,
                        // is rewritten as its display string, so the stored value matches
                        // _totalsRowLabel.
                        ColumnData columnData = worksheet._dataStorage.GetColumn(tableColumnIndex);
                        if (!columnData.IsText(row))
                        {
                            columnData.SetValue(row, text);
                        }
                    }
                    else
                    {
                        // An empty cell resets every totals field, which drops any earlier label
                        // or formula.
                        tableColumns[column]._totalsRowLabel = null;
                        tableColumns[column]._totalsRowExpression = null;
                        tableColumns[column]._totalsRowFormula = string.Empty;
                        tableColumns[column]._totalsRowFunction = TotalsCalculation.None;
                    }
                }

                column++;
                n = tableColumnIndex + 1;
                tableColumnIndex = n;
            } while (n <= view);
        }

        internal void AutoGenerateTableColumns(TableColumn[] tableColumns,
                                               int column, int column2, int tableLeftColumn, int newRowCount,
                                               bool includeHeaders, bool includeTotals, bool usePrevColumnAsPrefix = false, int actionDetails = 196608, bool autoColumnOnly = false)
        {
            var sheet = worksheet;
            var storage = sheet._dataStorage;
            var workbook = sheet._workbook;
            
            int row = _rangeRef.Row;
            // Local copy of the id counter. New ids are pre-incremented from it and it is stored
            // back at the end, so the first id issued is _currentColumnId + 1.
            uint id = _currentColumnId;
            // Collects the sheet columns that still need a generated name, stored as runs of
            // consecutive indexes.
            IntervalBitmap unnamedColumnRanges = new IntervalBitmap();
            var columnNamesToIDs = _columnNamesToIDs;
            
            if (includeHeaders)
            {
                // Row where totals formulas and labels are read and written during this pass. For
                // row 5, newRowCount 10 and one totals row it is 5 + 10 - 1 = 14, the last row of
                // the new range; with no totals row it is one past the range.
                int headerRow = row + newRowCount - _totalsRowCount;
                var isCustomModel = sheet.IsCustomModel();
                int column3;
                if (!isCustomModel)
                {
                    // Jumps straight to the first column that has stored data. column3 falls back
                    // to column2 + 1 when no such column lies inside the range, so columns column
                    // through column3 - 1 have no cells and therefore no header text.
                    storage.NextNonEmptyQuickAccessKey(column - 1, out ColumnData cd, out column3);
                    if (column3 == -1 || column3 > column2)
                    {
                        column3 = column2 + 1;
                    }

                    if (column3 != column)
                    {
                        // These leading data-less columns are marked unnamed and given column
                        // storage, so that their header cells can be written later.
                        unnamedColumnRanges.Fill(column, column3 - column);
                        for (int i = column; i < column3; i++)
                        {
                            storage[i] = workbook.Rent(sheet, i);
                        }
                    }
                }
                else
                {
                    // In a custom model the storage lookup is not used, so every column is visited
                    // in turn.
                    column3 = column;
                }

                // forAddColumn, useEachNumber and the starting suffix num all come from
                // actionDetails. num starts at 2 for the value that also sets useEachNumber, and
                // at 1 otherwise.
                bool forAddColumn = actionDetails == 196609;

                int num = actionDetails == 196610 ? 2 : 1;                
                if (column3 <= column2)
                {
                    // Duplicate-suffix counter shared through ref by all header cells of this
                    // pass, so the first duplicate header is tried with suffix 2.
                    int v = 2;
                    var pasteData = forAddColumn || actionDetails == 196610;
                    do
                    {
                        ProcessColumnHeaderCell(sheet, 
                            row, 
                            column3, 
                            headerRow, 
                            tableLeftColumn,
                            includeTotals, 
                            tableColumns, 
                            unnamedColumnRanges, 
                            columnNamesToIDs, 
                            autoColumnOnly, 
                            pasteData, 
                            ref id, 
                            ref num, 
                            ref v);

                        if (isCustomModel)
                        {
                            column3++;
                            continue;
                        }

                        // Finds the next column with data after column3. Any gap in between has
                        // empty headers and is added to the unnamed runs, exactly like the leading
                        // gap above.
                        storage.NextNonEmptyQuickAccessKey(column3, out var _, out var nextColumn);
                        if (nextColumn == -1 || nextColumn > column2)
                        {
                            nextColumn = column2 + 1;
                        }

                        int nonEmptyFrom;
                        if ((nonEmptyFrom = column3 + 1) < nextColumn)
                        {
                            unnamedColumnRanges.Fill(nonEmptyFrom, nextColumn - nonEmptyFrom);
                            for (int j = nonEmptyFrom; j < nextColumn; j++)
                            {
                                storage[j] = workbook.Rent(sheet, j);
                            }
                        }

                        column3 = nextColumn;
                    } while (column3 <= column2);
                }

                // Parallel arrays of run starts and inclusive run ends, valid up to _elementCount.
                var values = unnamedColumnRanges._startIndexes;
                var values2 = unnamedColumnRanges._endIndexes;
                bool useEachNumber = actionDetails == 196610;
                // Passed as useExistingNames, so names already on the columns serve as bases in
                // the add-column and useEachNumber cases.
                bool num3 = forAddColumn | useEachNumber;
                // Next suffix used when useEachNumber resets numbering for a column that had no
                // name. It advances on each use, so successive resets use 2, 3, 4.
                int prefixIndexToUse = 2;
                for (int k = 0, count = unnamedColumnRanges._elementCount; k < count; k++)
                {
                    column3 = values[k];
                    int num4 = values2[k];
                    // Runs once per run of unnamed columns unless a restart is requested. On a
                    // restart, a fresh name is resolved from the current column onward.
                    for (; ; )
                    {
                        int num5 = column3 - tableLeftColumn;
                        string name;
                        // text is the first name for the run and name is the base for the columns
                        // after it. num is left one past the suffix used, so the following columns
                        // continue the sequence.
                        string text = ResolveColumnName(tableColumns, num5, row, columnNamesToIDs, out name, ref num, usePrevColumnAsPrefix, num3, forAddColumn, actionDetails == 196610);
                        bool restart = false;
                        while (true)
                        {
                            // The generated name is written into the header cell, so the sheet and
                            // the table agree.
                            sheet.SetOverrideValue(row, column3, text);

                            uint id2 = tableColumns[num5]._id;
                            if (id2 == 0U)
                            {
                                // A column that never received an id gets the next counter value;
                                // an existing id is kept.
                                tableColumns[num5]._id = (id = id + 1U);
                                id2 = id;
                            }

                            // Evaluated before the new name is stored, so it is true exactly when
                            // the column had no name on entry.
                            tableColumns[num5]._isAutoGeneratedName = string.IsNullOrEmpty(tableColumns[num5]._name);
                            columnNamesToIDs.Add(text, id2);
                            column3++;
                            if (column3 <= num4)
                            {
                                // Under useEachNumber, a named column next in the run ends the
                                // current numbering. The current column keeps text, and naming
                                // restarts at the next column so that column is resolved from its
                                // own name.
                                if (useEachNumber && !string.IsNullOrEmpty(tableColumns[num5 + 1]._name))
                                {
                                    if (string.IsNullOrEmpty(tableColumns[num5]._name))
                                    {
                                        num = prefixIndexToUse;
                                        prefixIndexToUse++;
                                    }

                                    tableColumns[num5]._name = text;
                                    restart = true;
                                    break;
                                }

                                tableColumns[num5]._name = text;
                                // The next column's candidate is the base plus the running suffix:
                                // base Sales and num 4 give Sales4. If that name is taken, naming
                                // restarts with the previous column's name as the source of the
                                // prefix.
                                text = name + num.ToString(SpreadsheetHelper.InvariantCultureInfo);
                                if (columnNamesToIDs.ContainsKey(text))
                                {
                                    usePrevColumnAsPrefix = true;
                                    restart = true;
                                    break;
                                }

                                num++;
                            }
                            else
                            {
                                // Last column of a run. If it had no name under useEachNumber, num
                                // is reset from prefixIndexToUse before the name is stored.
                                if (useEachNumber && string.IsNullOrEmpty(tableColumns[num5]._name))
                                {
                                    num = prefixIndexToUse;
                                    prefixIndexToUse++;
                                }

                                tableColumns[num5]._name = text;
                                break;
                            }

                            num5++;
                        }

                        if (!restart)
                        {
                            break;
                        }
                    }                    
                }
            }
            else
            {
                int index = 1;
                int num6 = 0;
                string autoGeneratedColumnPrefix = ColumnNamePrefix;
                for (int l = column; l <= column2; l++)
                {
                    string text2 = autoGeneratedColumnPrefix + index.ToString(SpreadsheetHelper.InvariantCultureInfo);
                    sheet.SetOverrideValue(row, l, text2);
                    tableColumns[num6]._id = (id += 1U);
                    tableColumns[num6]._name = text2;
                    tableColumns[num6]._isAutoGeneratedName = true;
                    columnNamesToIDs.Add(text2, id);
                    index++;
                    num6++;
                }
            }

            // Publishes the last issued id, so later generation continues after it.
            _currentColumnId = id;
        }



        /// <summary>
        /// Handles one header cell that has stored data. Empty text marks the column unnamed. Text
        /// already in columnNamesToIDs either becomes a base for later renaming (pasteData) or gets
        /// the first free suffix from prefixCount. Otherwise the text becomes the column name and
        /// is registered with the column's id, issuing a new id when the current one is 0. It then
        /// reads the totals row for this column when includeTotals is set.
        /// </summary>
        private void ProcessColumnHeaderCell(Worksheet sheet, 
                                             int row, 
                                             int column, 
                                             int headerRow, 
                                             int tableLeftColumn, 
                                             bool includeTotals, 
                                             TableColumn[] tableColumns, 
                                             IntervalBitmap unnamedColumnRanges, 
                                             Dictionary<string, uint> columnNamesToIDs, 
                                             bool autoColumnOnly, 
                                             bool pasteData, 
                                             ref uint columnID, 
                                             ref int prefixIndexToUse, 
                                             ref int prefixCount)
        {
            int num = column - tableLeftColumn;

            string overrideText;

            // With autoColumnOnly, a user-named column is removed from the unnamed runs. Its name,
            // id and dictionary entry are not touched here.
            if (autoColumnOnly && !tableColumns[num]._isAutoGeneratedName)
            {
                unnamedColumnRanges.Clear(column, 1);
            }
            else
            {
                overrideText = sheet.GetOverrideText(row, column);
                if (overrideText.Length == 0)
                {
                    unnamedColumnRanges.Set(column);
                }
                else
                {
                    bool isDuplicate = columnNamesToIDs.ContainsKey(overrideText);
                    if (isDuplicate && pasteData)
                    {
                        // Resets the shared suffix to 2 once some unnamed column has already been
                        // recorded.
                        if (unnamedColumnRanges._elementCount != 0)
                        {
                            prefixIndexToUse = 2;
                        }

                        // The duplicate is stored as the column name but placed in the unnamed
                        // runs, where ResolveColumnName can use it as a base.
                        unnamedColumnRanges.Set(column);
                        tableColumns[num]._name = overrideText;
                    }
                    else
                    {
                        if (isDuplicate)
                        {
                            // prefixCount is shared across the pass and only grows. If Sales is a
                            // duplicate and Sales2 is free, Sales2 is used and the counter becomes
                            // 3, so a later duplicate Cost is tried as Cost3 first.
                            do
                            {
                                var testName = overrideText + prefixCount.ToString(SpreadsheetHelper.InvariantCultureInfo);
                                prefixCount++;
                                if (!columnNamesToIDs.ContainsKey(testName))
                                {
                                    overrideText = testName;
                                    sheet.SetOverrideValue(row, column, testName);
                                    break;
                                }
                            } while (true);
                        }
                        else if (!sheet.IsTextOverride(row, column))
                        {
                            // A header value that is not stored as text, such as a number, is
                            // written back as its text, so the cell holds the name the column is
                            // known by.
                            sheet.SetOverrideValue(row, column, overrideText);
                        }

                        tableColumns[num]._name = overrideText;
                        var table = tableColumns[num];
                        var id = table._id;
                        // The caller's id counter is advanced through ref, so ids issued here and
                        // ids issued in the unnamed pass come from one sequence.
                        if (id == 0U)
                        {
                            tableColumns[num]._id = ++columnID;
                            columnNamesToIDs.Add(overrideText, columnID);
                        }
                        else
                        {
                            columnNamesToIDs.Add(overrideText, id);
                        }
                    }
                }
            }

            // A formula in the totals row wins. The cell's text is taken as a label only when no
            // formula is found.
            if (includeTotals && !TryApplyTotalsFormula(sheet, tableColumns, headerRow, column, tableLeftColumn))
            {
                // Text read at TotalsRow is copied to headerRow unless headerRow already holds
                // text.
                overrideText = sheet.GetOverrideText(TotalsRow, column);
                if (overrideText.Length != 0)
                {
                    int num2 = column - tableLeftColumn;
                    tableColumns[num2]._totalsRowLabel = overrideText;
                    tableColumns[num2]._totalsRowExpression = null;
                    tableColumns[num2]._totalsRowFunction = TotalsCalculation.None;
                    if (!sheet.IsTextOverride(headerRow, column))
                    {
                        sheet.SetOverrideValue(headerRow, column, overrideText);
                    }
                }
            }
        }

        /// <summary>
        /// Records a totals-row formula found at the given row and returns whether one existed.
        /// Custom models are read as formula text into _totalsRowFormula, other models as a parsed
        /// expression into _totalsRowExpression. Both cases set the function to Custom and clear
        /// the label. When the cell has no formula, it returns false and leaves the column
        /// unchanged.
        /// </summary>
        private bool TryApplyTotalsFormula(Worksheet sheet, TableColumn[] tableColumns, int row, int column, int tableLeftColumn)
        {
            if (sheet.IsCustomModel())
            {
                string totalFormula = sheet.GetFormula(row, column, true, false);
                if (!string.IsNullOrEmpty(totalFormula))
                {
                    int num2 = column - tableLeftColumn;
                    tableColumns[num2]._totalsRowFormula = totalFormula;
                    tableColumns[num2]._totalsRowFunction = TotalsCalculation.Custom;
                    tableColumns[num2]._totalsRowLabel = null;
                    return true;
                }
            }
            else
            {
                Expression totalExpression;
                totalExpression = sheet.GetExpression(row, column);
                if (totalExpression != null)
                {
                    int num2 = column - tableLeftColumn;
                    tableColumns[num2]._totalsRowExpression = totalExpression;
                    tableColumns[num2]._totalsRowFunction = TotalsCalculation.Custom;
                    tableColumns[num2]._totalsRowLabel = null;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies caller-supplied names and flags to every table column in order. Both arrays, and
        /// ids when given, need at least one entry per column. Without ids, columns get consecutive
        /// ids after _currentColumnId. With ids, each id is used as given and the counter becomes
        /// the largest seen, so counter 3 with ids {7, 2} ends at 7. Names are added to
        /// _columnNamesToIDs, so a duplicate name throws.
        /// </summary>
        internal virtual void GenerateTableColumnNames(string[] columnNames, bool[] isAutoGeneratedFlags, uint[] ids)
        {
            TableColumn[] columns = _tableColumns;
            int count = columns.Length;
            string number;
            uint idToUse = _currentColumnId;
            uint creationId = _currentColumnId;            
            var ids2 = _columnNamesToIDs;
            for (int i = 0; i < count; i++)
            {
                if (ids == null)
                {
                    columns[i]._id = ++creationId;
                    idToUse = creationId;
                }
                else
                {
                    idToUse = ids[i];
                    columns[i]._id = idToUse;
                    creationId = Math.Max(creationId, idToUse);
                }

                columns[i]._name = number = columnNames[i];
                columns[i]._isAutoGeneratedName = isAutoGeneratedFlags[i];
                ids2.Add(number, idToUse);
            }

            _currentColumnId = creationId;        
        }

        /// <summary>
        /// Chooses a name for an unnamed column. It also reports, through defaultColumnName and
        /// prefixIndex, the base and the next suffix the caller uses for the following columns.
        /// Sources are tried in order: the column's own or previous name (with useExistingNames),
        /// the trailing digits of the previous name (with usePrevColumnAsPrefix), a bound data
        /// caption, and finally ColumnNamePrefix. Every returned name has been checked as absent
        /// from columnNamesToIDs.
        /// </summary>
        private string ResolveColumnName(
            TableColumn[] tableColumns,
            int tableColumnIndex,
            int row,
            Dictionary<string, uint> columnNamesToIDs,
            out string defaultColumnName,
            ref int prefixIndex,
            bool usePrevColumnAsPrefix = false,
            bool useExistingNames = false, 
            bool addColumn = false, 
            bool pasteData = false)
        {
            defaultColumnName = null;
            bool hasBaseName = false;
            bool skipPrevColumn = false;
            if (useExistingNames)
            {
                defaultColumnName = tableColumns[tableColumnIndex]._name;
                if (!string.IsNullOrEmpty(defaultColumnName))
                {
                    hasBaseName = true;
                }
                else if (addColumn)
                {
                    defaultColumnName = ColumnNamePrefix;
                    hasBaseName = true;
                }
                else if (tableColumnIndex == 0)
                {
                    skipPrevColumn = true;
                }
                else if (!usePrevColumnAsPrefix)
                {
                    if (tableColumns[tableColumnIndex - 1]._isAutoGeneratedName)
                    {
                        skipPrevColumn = true;
                    }
                    else
                    {
                        defaultColumnName = tableColumns[tableColumnIndex - 1]._name;
                        hasBaseName = true;
                    }
                }
            }

            if (!hasBaseName)
            {
                // Splits the previous name into a text base and a trailing number, ignoring
                // trailing white space, so that numbering continues from it.
                if (!skipPrevColumn && usePrevColumnAsPrefix)
                {
                    string text;
                    if ((text = tableColumns[tableColumnIndex - 1]._name) != null)
                    {
                        int i = text.Length - 1;
                        if (i >= 0)
                        {
                            if (char.IsWhiteSpace(text[i]))
                            {
                                do
                                {
                                    i--;
                                }
                                while (i >= 0 && char.IsWhiteSpace(text[i]));
                            }

                            if (i >= 0)
                            {
                                int trailingSpaces = text.Length - i - 1;
                                char lastChar = text[i];
                                if (char.IsDigit(lastChar))
                                {
                                    // Only pasteData takes a run of digits; otherwise just the
                                    // last digit is the number. For Col12, pasting gives base Col
                                    // and number 12, while not pasting gives base Col1 and number
                                    // 2; both lead to Col13. The loop stops at index 1, so at
                                    // least one character stays in the base.
                                    if (pasteData)
                                    {
                                        for (; i > 1 && char.IsDigit(text[i - 1]); i--)
                                        {
                                        }
                                    }

                                    var length = text.Length - i - trailingSpaces;
                                    // At most nine digits are parsed, which always fits in an int.
                                    if (length <= 9)
                                    {
                                        if (int.TryParse(text.Substring(i, length), NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out var num))
                                        {
                                            defaultColumnName = text.Substring(0, i);
                                            prefixIndex = num + 1;
                                            var testName = defaultColumnName + prefixIndex.ToString(SpreadsheetHelper.InvariantCultureInfo);
                                            // If the continued name is taken, the whole previous
                                            // name becomes the base with suffixes from 2, so Col12
                                            // then tries Col122.
                                            if (columnNamesToIDs.ContainsKey(testName))
                                            {
                                                defaultColumnName = text;
                                                prefixIndex = 2;
                                                hasBaseName = true;
                                            }
                                            else
                                            {
                                                // The returned name used suffix num + 1, so the
                                                // caller's next suffix is num + 2.
                                                prefixIndex++;
                                                return testName;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (!hasBaseName)
                {
                    bool captionInUse = false;
                    // A bound table uses the data source's caption for this index. An unused
                    // caption is returned as is; a caption already in use becomes the base for
                    // numbering from 1.
                    if (IsBinding())
                    {
                        defaultColumnName = _dataManager.GetDataColumnCaption(tableColumnIndex);
                        if (!string.IsNullOrEmpty(defaultColumnName))
                        {
                            if (!columnNamesToIDs.ContainsKey(defaultColumnName))
                            {
                                return defaultColumnName;
                            }

                            captionInUse = true;
                        }
                    }

                    if (!captionInUse)
                    {
                        defaultColumnName = ColumnNamePrefix;
                    }

                    // Fallback numbering restarts at 1, so the first free of base1, base2 and so
                    // on is chosen.
                    prefixIndex = 1;
                }
            }

            string testName2;
            // Tries base plus suffix until the name is unused, and leaves prefixIndex one past the
            // suffix returned. With Sales1 taken and prefixIndex 1, it returns Sales2 and leaves
            // 3.
            do
            {
                testName2 = defaultColumnName + prefixIndex.ToString(SpreadsheetHelper.InvariantCultureInfo);
                prefixIndex++;
            }
            while (columnNamesToIDs.ContainsKey(testName2));

            return testName2;
        }

        #endregion
        #region DeleteInternal

        /// <summary>
        /// Detaches the table from its worksheet. It shows all filtered rows, disposes the data
        /// manager, and releases the table's differential formats and slicer caches. It then lets
        /// the calc engine adjust structured references for the deletion and removes the table from
        /// the sheet's table list. Because the last step clears worksheet and workbookSet, the
        /// entry check makes a second call a no-op.
        /// </summary>
        internal virtual void DeleteInternal(bool notifyUI, bool fireEvent, ref AdjustExpressionData adjustData)
        {
            if (worksheet == null)
            {
                return;
            }

            // Read before the data manager is disposed. It decides whether the sheet's
            // binding-table count is decremented at the end.
            bool isBinding = IsBinding();
            _autoFilter?.ShowAllData(true, notifyUI);
            _dataManager?.Dispose();
            var storages = worksheet._workbook._styles._workbookStyleStorage._differentialFormats;
            var columns = _tableColumns;
            // int.MinValue marks a format slot with no differential format. For each used slot,
            // per column and for the whole table, one entry is removed from the shared storage.
            RemoveColumnDxfStyles(0, columns.Length);

            int id;

            if ((id = DataRowDxfId) != int.MinValue)
            {
                storages.Remove(id, 1L);
            }

            if (_firstColumnDxfId != int.MinValue)
            {                
                storages.Remove(_firstColumnDxfId, 1L);
            }

            if ((id = HeaderRowDxfId) != int.MinValue)
            {
                storages.Remove(id, 1L);
            }

            if (_wholeTableDxfId != int.MinValue)
            {              
                storages.Remove(_wholeTableDxfId, 1L);
            }

            if (_lastColumnDxfId != int.MinValue)
            {               
                storages.Remove(_lastColumnDxfId, 1L);
            }

            if ((id = TotalsRowDxfId) != int.MinValue)
            {
                storages.Remove(id, 1L);
            }

            DeleteSlicerCaches(notifyUI, fireEvent);
            // Runs while workbookSet is still set, since it is cleared below.
            workbookSet._calcEngine.AdjustStructuredObjects(this, null, StructuredObjectAction.Deleted, ref adjustData);
            worksheet._listTables.Remove(this);
            if (isBinding)
            {
                worksheet._listTables._bindingTableCount--;
            }

            worksheet = null;
            workbookSet = null;
        }

        /// <summary>
        /// Releases the data, header and totals differential formats of columns start through start
        /// + count - 1. The range must lie inside _tableColumns.
        /// </summary>
        private void RemoveColumnDxfStyles(int start, int count)
        {
            var workbook = worksheet._workbook;
            var storages = workbook._styles._workbookStyleStorage._differentialFormats;
            var columns = _tableColumns;
            int id;
            for (int i = start, n = start + count; i < n; i++)
            {
                if ((id = columns[i].DataRowDxfId) != int.MinValue)
                {                    
                    storages.Remove(id, 1L);
                }

                if ((id = columns[i].HeaderRowDxfId) != int.MinValue)
                {                    
                    storages.Remove(id, 1L);
                }

                if ((id = columns[i].TotalsRowDxfId) != int.MinValue)
                {                    
                    storages.Remove(id, 1L);
                }
            }
        }

        private void DeleteSlicerCaches(bool notifyUI, bool fireEvent)
        {
            var slicerCaches = _slicerCaches;
            var items = slicerCaches._size;
            if (items != 0)
            {
                var list = slicerCaches._innerArray;
                // Walks from the end, so the indexes of entries not yet visited stay valid if a
                // Delete removes its cache from this list.
                for (int i = items - 1; i >= 0; i--)
                {
                    list[i].Delete(notifyUI, fireEvent);
                }
            }
        }

        #endregion
        #region ITable

        /// <summary>
        /// With clearContents, the table's whole range is cleared with all manipulation options;
        /// otherwise only the table object is removed and the cells stay. The worksheet and range
        /// are copied first because DeleteInternal sets the worksheet field to null, and the UI
        /// refresh still needs both.
        /// </summary>
        void ITable.Delete(bool clearContents)
        {
            var worksheet = this.worksheet;
            var rangeRef = _rangeRef;

            if (clearContents)
            {
                AdjustExpressionData adjustData = new AdjustExpressionData();
                worksheet.Clear(rangeRef.Row, rangeRef.Column, rangeRef.RowCount, rangeRef.ColumnCount, ManipulationOptions.All, ref adjustData, false, false);
            }
            else
            {                
                AdjustExpressionData adjustData = new AdjustExpressionData();
                DeleteInternal(true, true, ref adjustData);                
            }

            worksheet.RefreshUI(ref rangeRef, ActionCategory.Table, this);
        }
        #endregion

        #region Resize

        /// <summary>
        /// Checks whether sheet content below the new range may shift down one row, across the new
        /// range's columns. The moved block starts after newRange.Row2 (at Row2 itself when the
        /// table does not grow downward), ends at row RowCount - 2, and lands one row lower. With
        /// 100 sheet rows, a new Row2 of 9 and an old Row2 of 8, rows 10 to 98 move to start at row
        /// 11. _processingAction is Manipulated only while IsValidMove runs.
        /// </summary>
        private bool IsValidInsertMove(ref Reference newRange)
        {
            var worksheet = this.worksheet;
            int wsRows = worksheet.RowCount;
            var reference = _rangeRef;

            int wsCols = newRange.ColumnCount;

            int column = newRange.Column;

            bool success;
            _processingAction = StructuredObjectAction.Manipulated;
            if (reference.Row2 < newRange.Row2)
            {
                int row2 = newRange.Row2 + 1;
                int row1 = row2 + 1;

                ActionData actionData = workbookSet._commandManager.CreateActionData(worksheet, row2, column, row2 + wsRows - row1 - 1, column + wsCols - 1, row1, column, false, Actions.Worksheet, 65542, null, null);
                actionData.ProcessingTable = this;
                actionData._options = BaseManipulationOptions.All;
                success = worksheet.IsValidMove(ref actionData);
            }
            else
            {
                int row2 = newRange.Row2;
                int row1 = row2 + 1;
                ActionData actionData = workbookSet._commandManager.CreateActionData(worksheet, row2, column, row2 + wsRows - row1 - 1, column + wsCols - 1, row1, column, false, Actions.Worksheet, 65542, null, null);
                actionData.ProcessingTable = this;
                actionData._options = BaseManipulationOptions.All;
                success = worksheet.IsValidMove(ref actionData);
            }            

            _processingAction = StructuredObjectAction.None;

            return success;
        }
        /// <summary>
        /// Asks the action manager whether a table resize to columns column through column2, over
        /// rowCount rows from the table's first row, would be stopped; events are not fired.
        /// rowCount -1 keeps the current row count, and first row 3 with rowCount 5 tests rows 3
        /// through 7.
        /// </summary>
        internal bool CanResize(int column, int column2, int rowCount)
        {
            var worksheet = this.worksheet;
            int rowStart = _rangeRef.Row;
            if (rowCount == -1)
            {
                rowCount = _rangeRef.RowCount;
            }

            ActionData actionData = workbookSet._commandManager.CreateActionData(worksheet, rowStart, column, rowStart + rowCount - 1, column2, Actions.Table, 196610, this);
            actionData.ProcessingTable = this;
            actionData._ignoreFireEvents = true;
            return !worksheet._actionManager.ShouldStopProcessing(ref actionData);

        }

        /// <summary>
        /// Resizes the table by replacing the current column range and returns an <see cref="ActionResult"/>{<see cref="Table"/>}.
        /// </summary>
        /// <param name="column">The index of the table's first column.</param>
        /// <param name="column2">The index of the table's last column.</param>        
        public ActionResult<Table> Resize(int column, int column2, int rowCount = -1, bool autoExpand = true)
        {
            // Each call gets its own expression-adjustment data, passed by reference to the
            // overload that performs the resize.
            AdjustExpressionData adjustData = new AdjustExpressionData();
            return Resize(column, column2, rowCount, ref adjustData, autoExpand);
        }

        #endregion
    }
}
