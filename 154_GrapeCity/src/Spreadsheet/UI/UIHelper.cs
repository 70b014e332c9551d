/*
 * Gives the UI layer access to spreadsheet internals. It finds the cells a command should act on
 * and decides whether typed text is a formula. It backs up and restores a chart's plot setup,
 * validates series formulas, reads pivot field grouping and filter data, predicts an autofill
 * result and applies named styles. Public entry points take interfaces (IWorksheet, IChart,
 * IPivotField, ISheet) and cast them straight to the concrete classes, so they assume objects
 * built by this library. The parse helpers either enter a formula-engine context around the parse
 * or flip the engine's reference style and flip it back. RestoreChart expects exactly the object
 * that BackupCharts returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.Spreadsheet;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.UI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static partial class UIHelper
    {
        const int DefaultLcid = 1033;
        const double DefaultFontSize = 8.0;
        const double MaxFontSize = 72.0;

        #region Uri
        public const string UriSchemeSpreadsheet = "spread";
        /// <summary>
        /// The scheme constant followed by "://".
        /// </summary>
        const string SpreadUriPrefix = "spread://";
        #endregion

        #region private fields
        static List<System.Tuple<Color, string>> NamedColorTable;
        static string BlackColorName;
        #endregion

        #region method
        
        /// <summary>
        /// Passes the check straight to ChartHelper, so the rule for which series counts fit which
        /// chart type lives there.
        /// </summary>
        public static bool IsCompatibleSeriesCount(ChartType chartType, int seriesCount)
        {
            return ChartHelper.IsCompatibleSeriesCount(chartType, seriesCount);
        }

        #region GetSelections

        /// <summary>
        /// Reads the active sheet of the worksheet's workbook, not necessarily the worksheet passed
        /// in, which only leads to the workbook. With no selection in the view, it returns a
        /// one-element array for the active cell. It returns null, not an empty array, when there
        /// is no active sheet.
        /// </summary>
        public static GrapeCity.Spreadsheet.Reference[] GetExecutionSelections(IWorksheet worksheet)
        {
            if (worksheet.Workbook.ActiveSheet != null)
            {
                Worksheet ws = ((Workbook)worksheet.Workbook).ActiveSheet;
                if (ws.View.SelectionCount != 0)
                {
                    return ws.View.GetSelections(false);
                }
                int row, column;
                ws.View.GetActiveCell(out row, out column);
                return new Reference[] { new Reference(row, column) };
            }
            return null;
        }

        /// <summary>
        /// The single-range form of the method above: the view's active selection, else the active
        /// cell. With no active sheet it returns Reference.Empty rather than null, so callers test
        /// the two methods' results differently.
        /// </summary>
        public static Reference GetExecutionSelection(IWorksheet worksheet)
        {
            if (worksheet.Workbook.ActiveSheet != null)
            {
                Worksheet ws = ((Workbook)worksheet.Workbook).ActiveSheet;
                if (ws.View.SelectionCount != 0)
                {
                    return ws.View.ActiveSelection;
                }
                int row, column;
                ws.View.GetActiveCell(out row, out column);
                return new Reference(row, column);
            }
            return Reference.Empty;
        }
        #endregion


        /// <summary>
        /// Extension wrapper over the internal overload. It passes '\0' for both character
        /// arguments and false for the remaining flags. The parsed value comes back through a
        /// concrete PrimitiveValue and is exposed through the interface out parameter.
        /// </summary>
        public static bool ParseInput(this IWorksheet worksheet, string value, bool? isA1Reference, int contextRow, int contextColumn, out IPrimitiveValue primitiveValue, out GrapeCity.CalcEngine.Expression expression, out int builtInNumFmt, ParseInputMode mode = ParseInputMode.Auto)
        {
            GrapeCity.CalcEngine.PrimitiveValue pv = null;
            bool result = ParseInput((Worksheet)worksheet, value, isA1Reference, contextRow, contextColumn, ref pv, out expression, out builtInNumFmt, mode, false, '\0', '\0', false);
            primitiveValue = pv;
            return result;
        }

        public static bool IsInputtedFormula(IWorksheet worksheet, int row, int column, string text, bool? isA1Reference, bool highlightSyntax)
        {
            // A null isA1Reference means the workbook set's calc engine decides the reference
            // style, so the same text can be read in A1 or R1C1 depending on engine state.
            bool referStyle = isA1Reference.HasValue ?
                isA1Reference.Value : ((Worksheet)worksheet)._workbookSet._calcEngine.IsA1Reference;
            Expression expression;
            // requireExpression is false here, so text starting with '=' is accepted without
            // parsing, and the expression out value is thrown away.
            return IsInputtedFormula(((Worksheet)worksheet),row, column, text, referStyle, false, false, highlightSyntax, out expression);
        }

        /// <summary>
        /// Decides whether text is a formula. Blank text, a failed parse or any exception gives
        /// false with a null expression. With isAPICalling the text is parsed as if it began with
        /// '='. Otherwise only a first character of '=', '+' or '-' can lead to true, and any other
        /// first character returns false before the engine is touched.
        /// </summary>
        internal unsafe static bool IsInputtedFormula(WorksheetBase worksheet, int row, int column,
           string text, bool isA1Reference, bool requireExpression, bool isAPICalling, bool highlightSyntax, out GrapeCity.CalcEngine.Expression expression)
        {
            if (String.IsNullOrWhiteSpace(text) == false)
            {
                try
                {
                    char firstChar;
                    if (isAPICalling)
                    {
                        firstChar = '=';
                    }
                    else
                    {
                        firstChar = text[0];
                        switch (firstChar)
                        {
                            case '+':
                            case '-':
                                break;

                            case '=':
                                // Without requireExpression, a leading '=' is proof enough. With
                                // it, control falls through to the parse so the caller gets the
                                // expression.
                                if (requireExpression == false)
                                {
                                    expression = null;
                                    return true;
                                }
                                break;

                            default:
                                expression = null;
                                return false;
                        }
                    }

                    GrapeCity.Spreadsheet.CalcEngine.SpreadsheetFormulaEngine calcEngine = worksheet._workbook._formulaEngine;
                    // The context gives relative references their anchor cell and their A1 or R1C1
                    // reading. ExitContext follows straight after Parse, before the result is
                    // examined.
                    calcEngine.EnterContext(worksheet, row, column, isA1Reference);
                    int iLen = text.Length;
                    // Pins the string so the engine can read it through a pointer. The same
                    // pointer is reused below to scan the raw characters.
                    fixed (char* pFormula = text)
                    {
                        bool parseResult = calcEngine.Parse(pFormula, iLen, out expression, highlightSyntax, true);
                        calcEngine.ExitContext();

                        if (parseResult)
                        {
                            // For text starting with '+' or '-', a successful parse is not enough;
                            // the top of the tree is examined, peeling one unary prefix at a time.
                            if (firstChar != '=')
                            {
                                // 只要存在 +X 或 -X 结构则判定为公式
                                bool hasAdd = false;
                                // After the character scan starts, this flag means "one '+' or '-'
                                // character already seen" rather than "a negative prefix was
                                // peeled".
                                bool hasSubtract = false;
                                Expression tempExpr = expression;
                                while (true)
                                {
                                    switch (tempExpr._exprType)
                                    {
                                        case GrapeCity.CalcEngine.ExpressionTypes.ArithmeticWithSubtract:
                                        case GrapeCity.CalcEngine.ExpressionTypes.ArithmeticWithAdd:
                                            // An add or subtract node counts only when a negative
                                            // prefix was peeled first. Otherwise the answer is
                                            // false at once.
                                            if (hasSubtract)
                                            {
                                                hasSubtract = false;
                                                // Counts '+' and '-' anywhere in the raw text, the
                                                // leading one included, and returns true at the
                                                // second. For example "-A1+B1" holds two signs and
                                                // is a formula, while text with a single sign
                                                // reaches the false below.
                                                for (int i = 0; i < iLen; i++)
                                                {
                                                    char c = pFormula[i];
                                                    if (c == '+' || c == '-')
                                                    {
                                                        if (hasSubtract)
                                                        {
                                                            return true;
                                                        }
                                                        hasSubtract = true;
                                                    }
                                                }
                                            }

                                            return false;

                                        case GrapeCity.CalcEngine.ExpressionTypes.PositivePrefix:
                                            // A second positive prefix, as in "++", returns true
                                            // at once; the first one is only recorded before
                                            // descending.
                                            if (hasAdd)
                                            {
                                                return true;
                                            }
                                            hasAdd = true;
                                            // Descend to the operand and loop again on that node.
                                            tempExpr = ((GrapeCity.CalcEngine.UnaryOperatorExpression)tempExpr).Expression;
                                            continue;

                                        case GrapeCity.CalcEngine.ExpressionTypes.NegativePrefix:
                                        case GrapeCity.CalcEngine.ExpressionTypes.NegativeNumberPrefix:
                                            // Likewise for the negative prefixes: a second one
                                            // returns true, the first is recorded and its operand
                                            // is examined next.
                                            if (hasSubtract)
                                            {
                                                return true;
                                            }
                                            hasSubtract = true;
                                            tempExpr = ((GrapeCity.CalcEngine.UnaryOperatorExpression)tempExpr).Expression;
                                            continue;

                                        default:
                                            // Any other node type under the prefixes, such as a
                                            // reference, function call or literal, makes the text
                                            // a formula.
                                            return true;
                                    }
                                }
                            }

                            return true;
                        }
                    }
                }
                catch
                {
                }
            }
            // Reached for blank text, a failed parse, or an exception swallowed by the catch
            // above.
            expression = null;
            return false;
        }
        
        #region change chart type

        /// <summary>
        /// Snapshots the plot area's charts and axes through the change-chart-type command, plus
        /// the blanks, #N/A and visible-only display settings. The result is a five-item tuple
        /// returned as object, meant to be handed back unchanged to RestoreChart.
        /// </summary>
        public static object BackupCharts(IChart chart)
        {
            ChartObject cobj = (ChartObject)chart;
            DisplayBlanksAs dba = chart.DisplayBlanksAs;
            bool ddwa = chart.DisplayValueNotAvailableAsBlank;
            bool pvo = chart.PlotVisibleOnly;
            Chart[] oldCharts;
            Charts.Axis[] oldAxes;
            GrapeCity.Spreadsheet.Charts.ChartCommand.ChangeChartTypeCommand.BackupChartsAndAxes(cobj.PlotArea,
                out oldCharts, out oldAxes, true);
            return new System.Tuple<Chart[], Charts.Axis[], DisplayBlanksAs, bool, bool>(oldCharts, oldAxes, dba, ddwa, pvo);
        }

        /// <summary>
        /// Casts backupData to the exact tuple shape built by BackupCharts, so any other object
        /// throws InvalidCastException. It restores charts and axes first, then the three display
        /// settings, then repaints. The return value is always null.
        /// </summary>
        public static object RestoreChart(IChart chart, object backupData)
        {
            ChartObject cobj = (ChartObject)chart;
            Tuple<Chart[], Charts.Axis[], DisplayBlanksAs, bool, bool> data = (Tuple<Chart[], Charts.Axis[], DisplayBlanksAs, bool, bool>)backupData;
            Chart[] oldCharts = data.Item1;
            Charts.Axis[] oldAxes = data.Item2;

            GrapeCity.Spreadsheet.Charts.ChartCommand.ChangeChartTypeCommand.RestoreChartsAddAxes(
                cobj.Worksheet.Workbook, cobj, oldCharts, oldAxes);
            chart.DisplayBlanksAs = data.Item3;
            chart.DisplayValueNotAvailableAsBlank = data.Item4;
            chart.PlotVisibleOnly = data.Item5;
            // Repaint so the restored chart and settings appear on screen.
            cobj.Repaint();
            return null;
        }
        #endregion

        #region validate series

        /// <summary>
        /// Validates one part of a chart series formula. type 0 is the series name, 1 the X/Y
        /// values, 2 and 3 the values and 4 the category labels, and any other type gives false.
        /// Blank text counts as valid with errorCode 0. errorCode is set only on the paths that
        /// call ChartHelper and stays 0 everywhere else.
        /// </summary>
        public static bool IsValidSeriesFormula(ISeries series, string formula, Worksheet worksheet, int row, int column, 
            bool isA1Reference, int type, out int errorCode)
        {
            errorCode = 0;
            if (String.IsNullOrWhiteSpace(formula) == true)
            {
                return true;
            }

            // Trimmed and stripped of '=' before parsing, so "  =Sheet1!A1:A3 " is parsed as
            // "Sheet1!A1:A3". Text without '=' is rejected outright.
            formula = formula.Trim();
            if (formula.StartsWith("=") == false)
            {
                return false;
            }

            formula = formula.Substring(1);

            bool a1ReferenceStyle = isA1Reference;
            FormulaEngine fmlEngine = worksheet._workbook.FormulaEngine;
            // 如果工作表和工作簿ReferenceStyle不一样，临时更改。
            bool exchangedReferenceStyle = a1ReferenceStyle ^ fmlEngine.IsA1Reference;
            if(exchangedReferenceStyle)
            {
                fmlEngine.IsA1Reference = a1ReferenceStyle;
            }

            bool result;
            GrapeCity.CalcEngine.Expression expr;
            result = fmlEngine.Parse(formula, out expr, true);
            if(exchangedReferenceStyle)
            {
                // The styles differed, so the negation of the requested style is the engine's
                // original setting.
                fmlEngine.IsA1Reference = !a1ReferenceStyle;
            }

            if (result)
            {                
                switch (type)
                {
                    case 0:
                        return ChartHelper.IsValueSeriesNameFormula(worksheet, expr, out errorCode);

                    // XY
                    case 1:
                        return ChartHelper.IsValidXYValuesFormula(worksheet, expr, true, out errorCode);

                    // values                    
                    case 2:
                    case 3:
                        // An array literal such as {1,2,3} is accepted for type 2 only. Type 3
                        // must be made of references.
                        if (type == 2 && expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.Array)
                        {
                            return true;
                        }
                        // Re-reads the text as references anchored at cell (0, 0). Every reference
                        // must resolve to a worksheet. Text that yields no reference array is
                        // rejected, while an empty array passes the loop and is accepted.
                        WorksheetReference[] references = ParseReferences(worksheet, 0, 0, formula, a1ReferenceStyle);
                        if (references != null)
                        {
                            foreach (WorksheetReference item in references)
                            {
                                if (item.Worksheet == null)
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        return false;

                    // category labels
                    case 4:
                        return ChartHelper.IsValidXValuesFormula(worksheet, expr, out errorCode);
                }
            }
            return false;
        }

        #endregion

        #region Pivot Table

        /// <summary>
        /// Reports whether the field is built by grouping another cache field. On true, baseField
        /// is that cache field's BaseField and hasMappingIndexes tells whether mapping indexes
        /// exist. On false, or with no cache field, baseField is -1 and hasMappingIndexes is false.
        /// </summary>
        public static bool IsGroupField(IPivotField pivotField, out int baseField, out bool hasMappingIndexes)
        {
            SpreadsheetPivotTable pivotTable = (SpreadsheetPivotTable)pivotField.PivotTable;
            PivotField field = pivotTable.GetField(pivotField.Index);
            PivotCacheField cacheField = field.CacheField;

            if (cacheField != null && cacheField.IsGroupField)
            {
                baseField = cacheField.BaseField;
                hasMappingIndexes = cacheField.GetMappingIndexes() != null;
                return true;
            }

            hasMappingIndexes = false;
            baseField= -1;
            return false;
        }

        /// <summary>
        /// Builds what a pivot filter list needs: every item caption in cache-item order, a data
        /// type, and a bitmap of the chosen items. A null bitmap means either all items are visible
        /// or a single-select page field has no chosen item. An empty bitmap means no item is
        /// visible.
        /// </summary>
        public static FilterData GetPivotFilterData(IPivotField pivotField, out IndexBitmap indexes)
        {
            SpreadsheetPivotTable pivotTable = (SpreadsheetPivotTable)pivotField.PivotTable;
            PivotCacheDefinition cache = pivotTable.PivotCache;
            IPivotItems cacheItems = pivotField.PivotItems;

            PivotCacheField cacheField;
            PivotField field = pivotTable.GetField(pivotField.Index);
            cacheField = field.CacheField;

            bool regDateTime = false;
            bool regNumeric = false;
            indexes = null;

            if (cacheField != null)
            {
                regDateTime =
                  cacheField.GetPivotSharedItemsAttributes(cache, PivotSharedItemsAttributes.HasDateTime);

                // Numeric only when the shared items hold numbers and no strings. A mixed field
                // stays Text unless it has dates.
                regNumeric =
                  cacheField.GetPivotSharedItemsAttributes(cache, PivotSharedItemsAttributes.HasNumber) &&
                  (cacheField.GetPivotSharedItemsAttributes(cache, PivotSharedItemsAttributes.HasString) == false);
            }

            bool isPageField = pivotField.Orientation == PivotFieldOrientation.Page;
            bool enableMultiPageItem = pivotField.EnableMultiplePageItems;

            // Ajouter Item list
            DynamicArray<string> texts = new DynamicArray<string>(0);
            int captionCount = cacheItems.Count;
            // For page fields a missing item gets an empty caption instead of being dropped, so
            // each text keeps the same position as its cache item.
            if (isPageField)
            {
                for (int i = 0; i < captionCount; i++)
                {
                    PivotFieldItem pfitem = field.GetFieldItem(i);
                    if (pfitem.Missing)
                    {
                        texts.Add("");
                        continue;
                    }

                    texts.Add(cacheItems[i].Caption);
                }
            }
            else
            {
                for (int i = 0; i < captionCount; i++)
                {
                    texts.Add(cacheItems[i].Caption);
                }
            }
            IPivotItems visibleItems = pivotField.VisibleItems;
            int visibleCount = visibleItems.Count;

            // A single-select page field ignores VisibleItems and marks only its one chosen item.
            if (isPageField && enableMultiPageItem == false)
            {
                // Pattern in which the page field shows a chosen item
                PivotTables.PivotPageField pageField = pivotTable.GetPageField(pivotField.Position);
                // A negative item index means no single item is chosen, which gives a null bitmap.
                if (pageField._itemIndex >= 0)
                {
                    indexes = new IndexBitmap();
                    indexes.Set(pageField._itemIndex);
                }
                else
                {
                    indexes = null;
                }
            }
            else if (visibleCount == captionCount)
            {
                indexes = null;
            }
            else if (visibleCount == 0)
            {
                indexes = new IndexBitmap();
            }
            else
            {
                indexes = new IndexBitmap();
                for (int k = 0; k < visibleCount; k++)
                {
                    // Bits are set by each visible item's Index, which is read as the position in
                    // the caption array.
                    indexes.Set(visibleItems[k].Index);
                }
            }

            FilterData filterData = new FilterData();
            filterData._texts = texts.ToArray();
            // Text is the default. Numeric is checked first below, so a field flagged with both
            // numbers and dates, and no strings, is reported as Numeric.
            filterData._filterDataType = FilterDataType.Text;

            if (regNumeric)
            {
                // Items by Numeric
                filterData._filterDataType = FilterDataType.Numeric;
            }
            else if (regDateTime)
            {
                // Items by period
                filterData._filterDataType = FilterDataType.Date;
            }
            return filterData;
        }

        #endregion


        #region AutoFillInCells

        /// <summary>
        /// Predicts what an autofill from sourceRange into targetRange would produce. The target
        /// must extend the source in one direction; otherwise no case matches, and the method
        /// returns null with FillSeries and NumberFormat.Empty. The returned element is the last
        /// one computed, for the target cell farthest from the source along the last row or column.
        /// numberFormat comes from the source cell matching the last cell whose source has no
        /// formula.
        /// </summary>
        public static object GetAutoFillValue(this IWorksheet worksheet, 
            Reference sourceRange, Reference targetRange, out AutoFillType fillType, out NumberFormat numberFormat)
        {
            Worksheet ws = (Worksheet)worksheet;
            object element = null;
            numberFormat = NumberFormat.Empty;
            bool bDiscretion = false;
            // GetFillDirection gives unknow unless the target shares the source's rows or columns
            // exactly and extends it one way.
            byte fillDirection = GetFillDirection(sourceRange, targetRange.Row, targetRange.Column, targetRange.Row2, targetRange.Column2);
            // The analyzer is always built for FillSeries; fillType is decided afterwards from the
            // series it returns.
            DataIncrementAnalyzer dia = new DataIncrementAnalyzer(ws, sourceRange, fillDirection, AutoFillType.FillSeries);
            int startRow = targetRange.Row;
            int endRow = targetRange.Row2;
            int startColumn = targetRange.Column;
            int endColumn = targetRange.Column2;
            int cIndex;
            switch(fillDirection)
            {
                case UI.FillType.fillLeft: // Fill Left
                    // The first column left of the source. This first pass walks leftward from
                    // here to the target's start column.
                    cIndex = sourceRange.Column - 1;
                    int ri = endRow - startRow;
                    // Series collection for the target's last row, offset endRow - startRow. This
                    // pass produces the value for that row only.
                    DICollectionSeries dics = dia.GetCollectionSeries(ri);
                    int ci = cIndex;
                    int ndi = 0;
                    // ndi counts full passes over the collection, so item indexes keep growing.
                    // With one series of BaseCount 2 and five cells to fill, ndi 0 gives items 0
                    // and 1, ndi 1 gives 2 and 3, and ndi 2 gives 4.
                    while (ci >= startColumn)
                    {
                        // The leftward fill takes the series in reverse order, last series first.
                        for(int i = dics.Count - 1; i > -1 && ci >= startColumn; i--)
                        {
                            IDataIncrementSeries dis = dics.GetSeriesAtIndex(i);
                            for(int j = 0; j < dis.BaseCount && ci >= startColumn; j++, ci--)
                            {
                                int row, column;
                                // Maps the target cell back to the source cell it repeats, so a
                                // formula or number format there can be checked.
                                WrapFillCoordinates(ws, sourceRange, fillDirection, endRow, ci, out row, out column);
                                if(ws.GetExpression(row, column) != null)
                                {
                                    // A target whose source cell holds a formula gives a null
                                    // element; numberFormat keeps its earlier value.
                                    element = null;
                                }
                                else
                                {
                                    element = dis.GetFillItemAtIndex(j + (dis.BaseCount * ndi));
                                    numberFormat = ws.GetNumberFormat(row, column);
                                }
                            }
                        }
                        ndi++;
                    }

                    // Second pass: one series collection per target row. This pass only checks
                    // series types. The empty inner loop just moves the column past BaseCount
                    // cells.
                    int r = startRow;
                    int di = 0;
                    while(r <= endRow)
                    {
                        int c = cIndex;
                        dics = dia.GetCollectionSeries(di);
                        while(c >= startColumn)
                        {
                            for(int i = dics.Count - 1; i > -1 && c >= startColumn; i--)
                            {
                                IDataIncrementSeries dis = dics.GetSeriesAtIndex(i);
                                // The first series that is not a CopyDISeries sets the flag, and
                                // the result becomes FillCopy. Once set, the flag stops every
                                // later row at its first check.
                                if(!(dis is CopyDISeries))
                                {
                                    bDiscretion = true;
                                    break;
                                }

                                for(int j = 0; j < dis.BaseCount && c >= startColumn; c--, j++);
                            }

                            if(bDiscretion)
                            {
                                break;
                            }
                        }
                        r++;
                        di++;
                    }
                    break;
                case UI.FillType.fillRight: // Fill Right
                    // The first column right of the source: Column plus ColumnCount. From here the
                    // logic mirrors the leftward case in forward order.
                    cIndex = sourceRange.Column + sourceRange.ColumnCount;
                    int ri1 = endRow - startRow;
                    DICollectionSeries dics1 = dia.GetCollectionSeries(ri1);
                    int ci1 = cIndex;
                    int ndi1 = 0;
                    while(ci1 <= endColumn)
                    {
                        for(int i = 0; i < dics1.Count && ci1 <= endColumn; i++)
                        {
                            IDataIncrementSeries dis = dics1.GetSeriesAtIndex(i);
                            for(int j = 0; j < dis.BaseCount && ci1 <= endColumn; j++, ci1++)
                            {
                                int row, column;
                                WrapFillCoordinates(ws, sourceRange, fillDirection, endRow, ci1, out row, out column);
                                if(ws.GetExpression(row, column) != null)
                                {
                                    element = null;
                                }
                                else
                                {
                                    element = dis.GetFillItemAtIndex(j + (dis.BaseCount * ndi1));
                                    numberFormat = ws.GetNumberFormat(row, column);
                                    numberFormat = ws.GetNumberFormat(row, column);
                                }
                            }
                        }
                        ndi1++;
                    }

                    // Per-row type check for the rightward fill, as in the leftward case.
                    int r1 = startRow;
                    int di1 = 0;
                    while(r1 <= endRow)
                    {
                        DICollectionSeries dics2 = dia.GetCollectionSeries(di1);
                        int c = cIndex;
                        while(c <= endColumn)
                        {
                            for(int i = 0; i < dics2.Count && c <= endColumn; i++)
                            {
                                IDataIncrementSeries dis = dics2.GetSeriesAtIndex(i);
                                if(!(dis is CopyDISeries))
                                {
                                    bDiscretion = true;
                                    break;
                                }

                                for(int j = 0; j < dis.BaseCount && c <= endColumn; c++, j++);
                            }

                            if(bDiscretion)
                            {
                                break;
                            }
                        }
                        r1++;
                        di1++;
                    }
                    break;
                case UI.FillType.fillUp: // Fill Up
                    // The first row above the source. The first pass works on the target's last
                    // column, offset endColumn - startColumn, and takes series in reverse order.
                    cIndex = sourceRange.Row - 1;
                    int ri2 = endColumn - startColumn;
                    DICollectionSeries dics3 = dia.GetCollectionSeries(ri2);
                    int ri3 = cIndex;
                    int ndi2 = 0;
                    while(ri3 >= startRow)
                    {
                        for(int i = dics3.Count - 1; i > -1 && ri3 >= startRow; i--)
                        {
                            IDataIncrementSeries dis = dics3.GetSeriesAtIndex(i);
                            for(int j = 0; j < dis.BaseCount && ri3 >= startRow; j++, ri3--)
                            {
                                int row, column;
                                WrapFillCoordinates(ws, sourceRange, fillDirection, ri3, endColumn, out row, out column);
                                if(ws.GetExpression(row, column) != null)
                                {
                                    element = null;
                                }
                                else
                                {
                                    element = dis.GetFillItemAtIndex(j + (dis.BaseCount * ndi2));
                                    numberFormat = ws.GetNumberFormat(row, column);
                                }
                            }
                        }
                        ndi2++;
                    }

                    // Per-column type check for the upward fill, one series collection per target
                    // column.
                    int c1 = startColumn;
                    int ri4 = 0;
                    while(c1 <= endColumn)
                    {
                        DICollectionSeries dics4 = dia.GetCollectionSeries(ri4);
                        int r2 = cIndex;
                        while(r2 >= startRow)
                        {
                            for(int i = dics4.Count - 1; i > -1 && r2 >= startRow; i--)
                            {
                                IDataIncrementSeries dis = dics4.GetSeriesAtIndex(i);
                                if(!(dis is CopyDISeries))
                                {
                                    bDiscretion = true;
                                    break;
                                }

                                for(int j = 0; j < dis.BaseCount && r2 >= startRow; r2--, j++);
                            }

                            if(bDiscretion)
                            {
                                break;
                            }
                        }
                        c1++;
                        ri4++;
                    }
                    break;
                case UI.FillType.fillDown: // Fill Down
                    // The first row below the source. This case mirrors the upward one in forward
                    // order.
                    cIndex = sourceRange.Row + sourceRange.RowCount;
                    int ri5 = endColumn - startColumn;
                    DICollectionSeries dics5 = dia.GetCollectionSeries(ri5);
                    int ri6 = cIndex;
                    int ndi3 = 0;
                    while(ri6 <= endRow)
                    {
                        for(int i = 0; i < dics5.Count && ri6 <= endRow; i++)
                        {
                            IDataIncrementSeries dis = dics5.GetSeriesAtIndex(i);
                            for(int j = 0; j < dis.BaseCount && ri6 <= endRow; j++, ri6++)
                            {
                                int row, column;
                                WrapFillCoordinates(ws, sourceRange, fillDirection, ri6, endColumn, out row, out column);
                                if(ws.GetExpression(row, column) != null)
                                {
                                    element = null;
                                }
                                else
                                {
                                    element = dis.GetFillItemAtIndex(j + (dis.BaseCount * ndi3));
                                    numberFormat = ws.GetNumberFormat(row, column);
                                }
                            }
                        }
                        ndi3++;
                    }

                    // Per-column type check for the downward fill.
                    int c2 = startColumn;
                    int ri7 = 0;
                    while(c2 <= endColumn)
                    {
                        DICollectionSeries dics6 = dia.GetCollectionSeries(ri7);
                        int r2 = cIndex;
                        while(r2 <= endRow)
                        {
                            for(int i = 0; i < dics6.Count && r2 <= endRow; i++)
                            {
                                IDataIncrementSeries dis = dics6.GetSeriesAtIndex(i);
                                if(!(dis is CopyDISeries))
                                {
                                    bDiscretion = true;
                                    break;
                                }

                                for(int j = 0; j < dis.BaseCount && r2 <= endRow; r2++, j++);
                            }

                            if(bDiscretion)
                            {
                                break;
                            }
                        }
                        c2++;
                        ri7++;
                    }
                    break;
                default:
                    break;
            }
            // The flag is set only by a series that is not a CopyDISeries, and it turns the result
            // into FillCopy; otherwise the result is FillSeries.
            fillType = bDiscretion ? AutoFillType.FillCopy : AutoFillType.FillSeries;
            return element;
        }

        /// <summary>
        /// Source rows 2–3 in column 1 with target rows 2–7 in column 1 give fillDown, and target
        /// rows 0–3 give fillUp. A target equal to the source, or one changing both axes, stays
        /// unknow. Columns are compared first, so a range matching in both axes never reaches the
        /// row branch.
        /// </summary>
        internal static byte GetFillDirection(Reference sourceRange, int row, int column, int row2, int column2)
        {
            byte fillDirection = FillType.unknow;
            if(sourceRange.Column == column && sourceRange.Column2 == column2)
            {
                if(sourceRange.Row == row)
                {
                    if(sourceRange.Row2 < row2)
                    {
                        fillDirection = FillType.fillDown;
                    }
                }
                else if(sourceRange.Row2 == row2 && sourceRange.Row > row)
                {
                    fillDirection = FillType.fillUp;
                }
            }
            else if(sourceRange.Row == row && sourceRange.Row2 == row2)
            {
                if(sourceRange.Column == column)
                {
                    if(sourceRange.Column2 < column2)
                    {
                        fillDirection = FillType.fillRight;
                    }
                }
                else if(sourceRange.Column2 == column2 && sourceRange.Column > column)
                {
                    fillDirection = FillType.fillLeft;
                }
            }
            return fillDirection;
        }

        /// <summary>
        /// Maps a fill cell to the source cell it repeats, wrapping modulo the source's extent
        /// along the fill axis. The cross-axis coordinate only has negatives raised to 0.
        /// </summary>
        private static void WrapFillCoordinates(Worksheet ws, Reference oldRange, byte fillDirection, int fillRow, int fillColumn, out int newRow, out int newColumn)
        {
            // A source row or column of -1 starts at 0, and a count of -1 spans the whole sheet.
            int oRow = oldRange.Row == -1 ? 0 : oldRange.Row;
            int oColumn = oldRange.Column == -1 ? 0 : oldRange.Column;
            int oRowCount = oldRange.RowCount == -1 ? ws.RowCount : oldRange.RowCount;
            int oColumnCount = oldRange.ColumnCount == -1 ? ws.ColumnCount : oldRange.ColumnCount;
            newRow = fillRow > 0 ? fillRow : 0; //-1 mean whole worksheet
            newColumn = fillColumn > 0 ? fillColumn : 0; //-1 mean whole worksheet
            if(fillDirection == FillType.fillDown || fillDirection == FillType.fillUp)
            {
                if(fillDirection == FillType.fillDown)
                {
                    // Downward example, source rows 2–4 (count 3): fill row 7 maps to 2 + (7 - 2)
                    // % 3 = 4.
                    newRow = oRow + (fillRow - oRow) % oRowCount;
                }
                else
                {
                    oRow += oRowCount - 1;
                    // Upward wrapping counts back from the source's bottom row. Source rows 5–7:
                    // row 4 maps to 7 - (7 - 4) % 3 = 7, and row 3 maps to 6.
                    newRow = oRow - (oRow - fillRow) % oRowCount;
                }
            }

            if(fillDirection == FillType.fillRight || fillDirection == FillType.fillLeft)
            {
                if(fillDirection == FillType.fillRight)
                {
                    // Rightward wrapping works like the downward case on columns, from the
                    // source's first column.
                    newColumn = oColumn + (fillColumn - oColumn) % oColumnCount;
                }
                else
                {
                    oColumn += oColumnCount - 1;
                    // Leftward wrapping works like the upward case on columns, from the source's
                    // last column.
                    newColumn = oColumn - (oColumn - fillColumn) % oColumnCount;
                }
            }
        }

        /// <summary>
        /// 判断字符串是否为科学计数法 
        /// </summary>
        /// <param name="text">文本</param>
        static bool IsScientificNotation(string text)
        {
            // Only the first 'E' or 'e' is checked. It must not be the first or last character,
            // must follow a digit or '.', and must be followed by a sign or a digit. So "1.5e+3"
            // and "1.E5" pass, while "e5" and "1E" fail. Characters outside that pattern are not
            // checked.
            int length = text.Length;
            if(length >= 3)
            {
                int index = text.IndexOf("E", StringComparison.OrdinalIgnoreCase);
                if(index > 0 && index + 1 < length)
                {
                    char c = text[index - 1];
                    if(char.IsDigit(c) || c == '.')
                    {
                        c = text[index + 1];
                        if(c == '+' || c == '-')
                        {
                            return true;
                        }
                        else
                        {
                            return char.IsDigit(c);
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #endregion

        #region Named style

        /// <summary>
        /// Gives the cells the built-in named style; nothing happens when the workbook has none.
        /// </summary>
        internal static void SetNamedStyle(ISheet sheet, int row, int column, int row2, int column2, BuiltInStyle builtInStyle, bool forcelyApplyingRange)
        {
            // A negative id means the workbook has no data for that built-in style.
            var namedXfId = ((Worksheet)sheet)._workbook._styles.GetNamedStyleDataID(builtInStyle);
            if (namedXfId >= 0)
            {
                SetNamedStyle(sheet, row, column, row2, column2, namedXfId, forcelyApplyingRange);
            }
        }

        /// <summary>
        /// Gives the cells the named style of that id (a row or column of -1 takes the whole
        /// sheet's extent). A block of whole rows or columns takes it as their row or column style
        /// unless forcelyApplyingRange, which applies it to the cells as a range.
        /// </summary>
        internal static void SetNamedStyle(ISheet sheet, int row, int column, int row2, int column2, int namedXfId, bool forcelyApplyingRange)
        {
            var worksheet = (Worksheet)sheet;
            // The modifier carries the sheet's style storage and the named style id through either
            // path below.
            var modifier = new API.NamedStyleImpl.NamedStyleModifier(worksheet._styleStorage, namedXfId);
            if (!forcelyApplyingRange)
            {
                // Here -1 rows or columns go through unchanged, so the modifier can treat whole
                // rows or columns as row or column styles.
                modifier.Apply(row, column, row2, column2);
                return;
            }
            // On the range path, -1 is widened to the full extent. For example, row -1 on a sheet
            // of N rows becomes rows 0 to N - 1.
            if (row < 0)
            {
                row = 0;
                row2 = worksheet.RowCount - 1;
            }
            if (column < 0)
            {
                column = 0;
                column2 = worksheet.ColumnCount - 1;
            }
            modifier.ApplyRange(row, column, row2, column2);
            // Tables overlapping the range get the style as well, after the cells themselves.
            modifier.ApplyRelatedTables(row, column, row2, column2);
            // The workbook style storage version is raised only on this range path; the Apply path
            // above returns before it.
            modifier._workbookStyleStorage.IncreaseVersion();
        }

        #endregion
    }
}
