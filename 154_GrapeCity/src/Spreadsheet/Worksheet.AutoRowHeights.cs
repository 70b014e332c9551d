using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.Layout;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet;

#if WPF
using System.Windows;
using System.Windows.Media;
#else
using System.Drawing;
using GrapeCity.Spreadsheet.Printing;
#endif

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet : WorksheetBase
    {
        #region RowAxis
        internal virtual int GetPreferredNormalFontHeight(bool autoFit = false)
        {
            int height = _workbook._styles.GetPreferredNormalLineHeight(autoFit);

            AdjustSizeWithGridLineAndBorder(ref height);
            return height;
        }

        /// <summary>
        /// Gets the max row height by column style.
        /// </summary>
        /// <param name="column">Start column index.</param>
        /// <param name="column2">End column index.</param>
        /// <param name="preferredNormalFontHeight">The preferred normal font height.</param>
        /// <param name="measuredFonts">A variable that stores cached style and measured values.</param>
        /// <returns>The max row height.</returns>
        internal int GetMaxRowHeightByColumnStyle(int column, int column2, out int preferredNormalFontHeight, Dictionary<StyleData, int> measuredFonts)
        {
            WorksheetStyleStorage worksheetStyleStorage = this._styleStorage;
            WorkbookStyleStorage workbookStyleStorage = worksheetStyleStorage._workbookStyleStorage;
            StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
            IntervalArray<int> columnStyles = worksheetStyleStorage._columnStyles;
            preferredNormalFontHeight = this.GetPreferredNormalFontHeight(true);
            int height = preferredNormalFontHeight;
            int blockIndex, styleStartIndex, styleEndIndex, styleIndex;
            if ((blockIndex = columnStyles.NextNonEmptyBlockByIndex(column - 1, out styleStartIndex, out styleEndIndex, out styleIndex)) >= 0 && styleStartIndex <= column2)
            {
                LayoutManager layout = this._layoutManager;
                double zoomFactor = this._view.ZoomScale / 100.0;
                bool isFlattenStyles = workbookStyleStorage._styles.IsFlattenStyles;
                int nextBlockIndex;
                do
                {
                    StyleData style = styleDataStorage.Get(styleIndex);
                    if (!isFlattenStyles && style._name != null)
                    {
                        worksheetStyleStorage.LookupNamedStyle(ref style);
                    }
                    if (CanAffectRowHeight(ref style))
                    {
                        int c = Math.Max(column, styleStartIndex);
                        worksheetStyleStorage.GetCompositeInfo(workbookStyleStorage._styles._compositors, -1, c, ref style, false);
                        ClearFillId(ref style);

                        int size;
                        if (!measuredFonts.TryGetValue(style, out size))
                        {
                            CfExecutedResult cfResult = CfExecutedResult.EmptyInternal;
                            cfResult.Format = new StyleFormat(workbookStyleStorage, ref style);
                            cfResult.Format._font.Normalize(ref workbookStyleStorage._normalNamedFont);

                            //プログレスバーのFontを0にしておく
                            ResetFontColor(ref cfResult.Format._font);

                            int textRotation = cfResult.Format._alignment.TextRotation;
                            if (textRotation != 0 && Math.Abs(textRotation) != 90)
                                cfResult.Format._alignment._textRotation = 0;
                            size = GetPreferredCellSize(-1, c, ref cfResult, null, Math.Round(layout.GetColumnWidth(c) * zoomFactor, MidpointRounding.AwayFromZero), true);
                            if (!_protection._enabled || !cfResult.Format._protection.Locked || !CanUseLockedFont(ref cfResult.Format))
                                measuredFonts.Add(style, size);
                        }
                        if (height < size)
                        {
                            height = size;
                        }
                    }

                    nextBlockIndex = columnStyles.NextNonEmptyBlock(blockIndex, out styleStartIndex, out styleEndIndex, out styleIndex);
                    blockIndex = nextBlockIndex;
                }
                while (nextBlockIndex >= 0 && styleStartIndex <= column2);
            }
            return height;
        }

        internal int[] GetAutoRowHeights(int row,
            int column,
            int row2,
            int column2,
            int maxRowHeightByColStyle,
            int preferredNormalFontHeight,
            Dictionary<StyleData, int> measuredFonts)
        {
            var layout = this._layoutManager;
            bool haveZoom = this._view.ZoomScale != 100;
            double zoomFactor = this._view.ZoomScale / 100.0;
            CalculationEngine engine = _workbookSet._calcEngine;

            if (!engine.SuspendCalculation && (engine.CalcFeatures & CalcFeatures.DynamicArray) != 0)
                EnsureCalculated(engine._evaluationContext, row, column, row2, column2, true/*isMeasurement*/, false/*force*/);

            ColumnDataJumper columnData = new ColumnDataJumper();
            ColumnData firstColumnData = columnData.Init(this, column, column2, row, row2, false, true);

            int[] rowHeights = new int[row2 - row + 1];
            int[] cachedRowHeights = new int[0];

            bool hasRowStyle = false;

            int autoHeight = -1, columnIndex = column - 1, lastRowStyleIndex = -1;
            bool hasMergedCells = layout.IsMergedCellAvailable() && layout.MergedCells.ContainsMergedCell(row, column, row2, column2);
            Workbook workbook = _workbook;
            WorkbookStyleStorage styleStorage = workbook._styles._workbookStyleStorage;
            while (firstColumnData != null)
            {
                if (firstColumnData.ColumnIndex > columnIndex + 1)
                {
                    GetAutoRowHeightsForEmptyRange(row, columnIndex + 1, row2, firstColumnData.ColumnIndex - 1, row, rowHeights, ref cachedRowHeights, ref hasRowStyle, ref lastRowStyleIndex, measuredFonts);
                }

                ColumnData.DataEntry[] dataEntries = firstColumnData._dataBlock.Values;

                var blocks = _styleStorage._rowStyles;

                while (columnData.MoveNextBlock())
                {
                    bool isObject = false;
                    switch (columnData.DataType)
                    {
                        case ColumnData.DataType.Empty:
                            GetAutoRowHeightsForEmptyRange(columnData.RowIndex, firstColumnData.ColumnIndex, columnData.RowIndex2, firstColumnData.ColumnIndex, row, rowHeights, ref cachedRowHeights, ref hasRowStyle, ref lastRowStyleIndex, measuredFonts);
                            continue;
                        case ColumnData.DataType.Object:
                            isObject = true;
                            break;
                        case ColumnData.DataType.Formula:
                            {
                                int currentColumnIndex = firstColumnData.ColumnIndex;
                                ColumnData.DataEntry entry = dataEntries[columnData.EntryIndex];
                                double size = Math.Round(layout.GetColumnWidth(currentColumnIndex) * zoomFactor, MidpointRounding.AwayFromZero);
                                FormulaData[] formulas = columnData.GetFormulaDataArray();
                                int arrayFormulaIndex = columnData.ArrayIndex;
                                for (int i = columnData.RowIndex; i <= columnData.RowIndex2; i++)
                                {
                                    if (hasMergedCells && layout.IsMergedCellAvailable(i, currentColumnIndex, i, currentColumnIndex))
                                        continue;

                                    CfExecutedResult result;
                                    if (workbook.Styles.GetRenderStyle(this, i, currentColumnIndex, CellRenderOptions.Default, out result))
                                    {
                                        result.Format._font.Normalize(ref styleStorage._normalNamedFont);
                                    }

                                    isObject = formulas[arrayFormulaIndex + i - columnData.RowIndex]._valueType == FormulaData.ValueType.Object;

                                    bool canUseFontSize = !isObject && !result._isMatchedStylishRule && result.Format._numFmt._cellType == null && result.Format._alignment.CanReuseAutoFitResult(ref styleStorage._normalStyleFormat._alignment) && result.Format._font.EqualsFontSettings(ref styleStorage._normalNamedFont, false);
                                    if (canUseFontSize)
                                        autoHeight = preferredNormalFontHeight;
                                    else
                                    {
                                        object value = entry.GetValue(firstColumnData, i);
                                        autoHeight = GetPreferredCellSize(i, currentColumnIndex, ref result, value, size, true);
                                    }

                                    int j;
                                    if (rowHeights[j = i - row] < autoHeight)
                                    {
                                        rowHeights[j] = autoHeight;
                                    }
                                }
                            }
                            break;
                    }
                    if (columnData.DataType != ColumnData.DataType.Formula)
                    {
                        int currentColumnIndex = firstColumnData.ColumnIndex;
                        ColumnData.DataEntry entry = dataEntries[columnData.EntryIndex];
                        double size = Math.Round(layout.GetColumnWidth(currentColumnIndex) * zoomFactor, MidpointRounding.AwayFromZero);

                        bool isString = columnData.DataType == ColumnData.DataType.String;
                        for (int i = columnData.RowIndex; i <= columnData.RowIndex2; i++)
                        {
                            if (hasMergedCells && layout.IsMergedCellAvailable(i, currentColumnIndex, i, currentColumnIndex))
                                continue;

                            CfExecutedResult result;
                            if (workbook.Styles.GetRenderStyle(this, i, currentColumnIndex, CellRenderOptions.Default, out result))
                            {
                                result.Format._font.Normalize(ref styleStorage._normalNamedFont);
                            }

                            bool canUseFontSize = !isObject && !result._isMatchedStylishRule && result.Format._numFmt._cellType == null && result.Format._alignment.CanReuseAutoFitResult(ref styleStorage._normalStyleFormat._alignment) && result.Format._font.EqualsFontSettings(ref styleStorage._normalNamedFont, false);
                            object value = entry.GetValue(firstColumnData, i);
                            if (canUseFontSize && (!isString || !(value is RichText)))
                                autoHeight = preferredNormalFontHeight;
                            else
                            {
                                autoHeight = this.GetPreferredCellSize(i, currentColumnIndex, ref result, value, size, true);
                            }

                            int j;
                            if (rowHeights[j = i - row] < autoHeight)
                            {
                                rowHeights[j] = autoHeight;
                            }
                        }
                    }
                    if (blocks.NextNonEmptyBlockByIndex(columnData.RowIndex - 1, out var tmpStyleStartIndex, out int tmpStyleEndIndex, out int _) >= 0 && tmpStyleStartIndex <= row2)
                    {//*** cachedRowHeights ***
                        if (columnData.RowIndex2 <= tmpStyleEndIndex)//特一条Block对应这这个Column上所有的cell height都相同，直接行高
                        {
                            hasRowStyle = true;
                            lastRowStyleIndex = columnData.RowIndex2;
                        }
                        else if (columnData.RowIndex > tmpStyleStartIndex)//Block的开始行以下，遍历完头找到了不为空的cell
                        {
                            hasRowStyle = true;
                            lastRowStyleIndex = tmpStyleEndIndex;
                        }
                        if (hasRowStyle)
                        {
                            int count = lastRowStyleIndex - row + 1;
                            int length = cachedRowHeights.Length;
                            if (length < count)
                            {
                                Array.Resize(ref cachedRowHeights, count);
                                for (int k = length; k < count; k++)
                                {
                                    cachedRowHeights[k] = -1;
                                }
                            }
                            for (int k = Math.Max(columnData.RowIndex, row); k <= lastRowStyleIndex; k++)
                            {
                                cachedRowHeights[k - row] = 0;
                            }
                        }
                    }
                }
                columnIndex = firstColumnData.ColumnIndex;
                firstColumnData = columnData.MoveNextNonEmptyColumn();
            }

            if (columnIndex == column - 1)
            {
                GetAutoRowHeightsForEmptyRange(row, column, row2, column2, row, rowHeights, ref cachedRowHeights, ref hasRowStyle, ref lastRowStyleIndex, measuredFonts);
            }
            else if (columnIndex < column2)
            {
                GetAutoRowHeightsForEmptyRange(row, columnIndex + 1, row2, column2, row, rowHeights, ref cachedRowHeights, ref hasRowStyle, ref lastRowStyleIndex, measuredFonts);
            }
            if (lastRowStyleIndex != -1)
            {
                {
                    int i, tmpValue;
                    for (var k = row; k <= lastRowStyleIndex; k++)
                    {
                        if ((tmpValue = cachedRowHeights[i = k - row]) > rowHeights[i])
                        {
                            rowHeights[i] = tmpValue;
                        }
                        else if (cachedRowHeights[i] == -1)
                        {
                            if (rowHeights[i] == 0)
                                rowHeights[i] = maxRowHeightByColStyle;
                            else if (rowHeights[i] < preferredNormalFontHeight)
                                rowHeights[i] = preferredNormalFontHeight;
                        }
                    }
                }
            }
            for (int i = lastRowStyleIndex == -1 ? row : (lastRowStyleIndex + 1); i <= row2; i++)
            {
                int j;
                if (rowHeights[j = i - row] == 0)
                    rowHeights[j] = maxRowHeightByColStyle;
                else if (rowHeights[j = i - row] < preferredNormalFontHeight)
                    rowHeights[j] = preferredNormalFontHeight;
            }
            return rowHeights;
        }

        internal void GetAutoRowHeightsForEmptyRange(int row, int column, int row2, int column2, int baseStartRow, int[] autoHeights, ref int[] cachedRowHeights, ref bool hasRowStyle, ref int lastRowStyleIndex, Dictionary<StyleData, int> measuredFonts)
        {
            WorksheetStyleStorage styleStorage = this._styleStorage;
            WorkbookStyleStorage workbookStyleStorage = styleStorage._workbookStyleStorage;
            StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
            StyleData style;

            if (row == row2 && column == column2)
            {
                style = StyleData.Empty;
                styleStorage.GetCompositeInfo(styleStorage._workbookStyleStorage._styles._compositors, row, column, ref style, false);
                ClearFillId(ref style);

                int size;
                if (!measuredFonts.TryGetValue(style, out size))
                {
                    CfExecutedResult cfResult = CfExecutedResult.EmptyInternal;
                    cfResult.Format = new StyleFormat(_workbook._styles._workbookStyleStorage, ref style);
                    cfResult.Format._font.Normalize(ref workbookStyleStorage._normalNamedFont);

                    //プログレスバーのFontを0にしておく
                    ResetFontColor(ref cfResult.Format._font);

                    double zoomFactor = this._view.ZoomScale / 100.0;
                    size = GetPreferredCellSize(row, column, ref cfResult, null, Math.Round(this._layoutManager.GetColumnWidth(column) * zoomFactor, MidpointRounding.AwayFromZero), true);
                    if (!_protection._enabled || !cfResult.Format._protection.Locked || !CanUseLockedFont(ref cfResult.Format))
                        measuredFonts.Add(style, size);
                }
                if (autoHeights[row - baseStartRow] < size)
                {
                    autoHeights[row - baseStartRow] = size;
                }

                int rowStyleIndex;
                if (styleStorage._rowStyles.TryGet(row, out rowStyleIndex))
                {
                    lastRowStyleIndex = row;
                    hasRowStyle = true;
                    int count = row - baseStartRow + 1;
                    int length = cachedRowHeights.Length;
                    if (length < count)
                    {
                        Array.Resize(ref cachedRowHeights, count);
                        for (int n = length; n < count; n++)
                        {
                            cachedRowHeights[n] = n == count - 1 ? size : -1;
                        }
                    }
                }
            }
            else
            {
                if (lastRowStyleIndex < row)
                {
                    int blockIndex, styleStartIndex, styleEndIndex, styleIndex;
                    IntervalArray<int> rowStyles = styleStorage._rowStyles;
                    if ((blockIndex = rowStyles.NextNonEmptyBlockByIndex(lastRowStyleIndex, out styleStartIndex, out styleEndIndex, out styleIndex)) >= 0 && styleStartIndex <= row2)
                    {
                        bool isFlattenStyles = workbookStyleStorage._styles.IsFlattenStyles;
                        int nextBlockIndex;
                        do
                        {
                            int endRow = Math.Min(row2, styleEndIndex);
                            int count = endRow - baseStartRow + 1;
                            int length = cachedRowHeights.Length;
                            if (length < count)
                            {
                                Array.Resize(ref cachedRowHeights, count);
                                for (int k = length; k < count; k++)
                                {
                                    cachedRowHeights[k] = -1;
                                }

                                style = styleDataStorage.Get(styleIndex);
                                if (!isFlattenStyles && style._name != null)
                                {
                                    styleStorage.LookupNamedStyle(ref style);
                                }

                                if (CanAffectRowHeight(ref style))
                                {
                                    hasRowStyle = true;
                                    int tmpValue;

                                    int sr = Math.Max(styleStartIndex, row);
                                    styleStorage.GetCompositeInfo(styleStorage._workbookStyleStorage._styles._compositors, sr, -1, ref style, false);
                                    ClearFillId(ref style);

                                    if (!measuredFonts.TryGetValue(style, out tmpValue))
                                    {
                                        CfExecutedResult cfResult = CfExecutedResult.EmptyInternal;
                                        cfResult.Format = new StyleFormat(_workbook._styles._workbookStyleStorage, ref style);
                                        //プログレスバーのFontを0にしておく
                                        ResetFontColor(ref cfResult.Format._font);

                                        double zoomFactor = this._view.ZoomScale / 100.0;
                                        tmpValue = GetPreferredCellSize(sr, -1, ref cfResult, null, Math.Round(this._layoutManager.GetColumnWidth(-1) * zoomFactor, MidpointRounding.AwayFromZero), true);
                                        if (!_protection._enabled || !cfResult.Format._protection.Locked || !CanUseLockedFont(ref cfResult.Format))
                                            measuredFonts.Add(style, tmpValue);
                                    }
                                    for (var i = sr; i <= endRow; i++)
                                    {
                                        cachedRowHeights[i - baseStartRow] = tmpValue;
                                    }
                                    lastRowStyleIndex = endRow;
                                }
                            }
                            nextBlockIndex = rowStyles.NextNonEmptyBlock(blockIndex, out styleStartIndex, out styleEndIndex, out styleIndex);
                            blockIndex = nextBlockIndex;
                        }
                        while (nextBlockIndex >= 0 && styleStartIndex <= row2);
                    }
                }
                MeasureCellStyleHeights(row, column, row2, column2, baseStartRow, hasRowStyle, autoHeights, cachedRowHeights, styleStorage, styleDataStorage, lastRowStyleIndex, measuredFonts);
            }
        }

        private void MeasureCellStyleHeights(int row, int column, int row2, int column2, int baseStartRow, bool hasRowStyle, int[] autoHeights, int[] cachedRowHeights, WorksheetStyleStorage styleStorage, StyleDataStorage styleDataStorage, int lastRowStyleIndex, Dictionary<StyleData, int> measuredFonts)
        {
            StyleData style;
            SparseArray<IntervalArray<int>> cellStyles = styleStorage._cellStyles;
            int index;
            bool isFlattenStyles = styleStorage._workbookStyleStorage._styles.IsFlattenStyles;
            long colKey;
            IntervalArray<int> colStyles;
            int columnIndex;
            if ((colKey = cellStyles.NextNonEmptyQuickAccessKey(column - 1, out colStyles, out columnIndex)) != -1 && columnIndex <= column2)
            {
                LayoutManager layout = this._layoutManager;
                double zoomFactor = this._view.ZoomScale / 100.0;

                long keyTmp;
                do
                {
                    int blockIndex, styleStartIndex, styleEndIndex, styleIndex;
                    {
                        if ((blockIndex = colStyles.NextNonEmptyBlockByIndex(row - 1, out styleStartIndex, out styleEndIndex, out styleIndex)) >= 0 && styleStartIndex <= row2)
                        {
                            double size = Math.Round(layout.GetColumnWidth(columnIndex) * zoomFactor, MidpointRounding.AwayFromZero);
                            int nextBlockIndex;
                            do
                            {
                                style = styleDataStorage.Get(styleIndex);
                                if (!isFlattenStyles && style._name != null)
                                {
                                    styleStorage.LookupNamedStyle(ref style);
                                }

                                if (CanAffectRowHeight(ref style))
                                {
                                    int sr = Math.Max(row, styleStartIndex);
                                    int er = Math.Min(row2, styleEndIndex);

                                    styleStorage.GetCompositeInfo(styleStorage._workbookStyleStorage._styles._compositors, sr, columnIndex, ref style, false);
                                    ClearFillId(ref style);

                                    int tmpValue;
                                    if (!measuredFonts.TryGetValue(style, out tmpValue))
                                    {
                                        CfExecutedResult cfResult = CfExecutedResult.EmptyInternal;
                                        cfResult.Format = new StyleFormat(_workbook._styles._workbookStyleStorage, ref style);
                                        cfResult.Format._font.Normalize(ref _workbook._styles._workbookStyleStorage._normalNamedFont);
                                        //プログレスバーのFontを0にしておく
                                        ResetFontColor(ref cfResult.Format._font);

                                        tmpValue = GetPreferredCellSize(sr, columnIndex, ref cfResult, null, size, true);
                                        if (!_protection._enabled || !cfResult.Format._protection.Locked || !CanUseLockedFont(ref cfResult.Format))
                                            measuredFonts.Add(style, tmpValue);
                                    }
                                    for (int currentRow = sr; currentRow <= er; currentRow++)
                                    {
                                        index = currentRow - baseStartRow;
                                        if (hasRowStyle && currentRow != sr && lastRowStyleIndex >= currentRow && cachedRowHeights[index] != -1)
                                        {
                                            styleStorage.GetCompositeInfo(styleStorage._workbookStyleStorage._styles._compositors, currentRow, columnIndex, ref style, false);
                                            ClearFillId(ref style);

                                            if (!measuredFonts.TryGetValue(style, out var tmpValue2))
                                            {
                                                CfExecutedResult cfResult2 = CfExecutedResult.EmptyInternal;
                                                cfResult2.Format = new StyleFormat(_workbook._styles._workbookStyleStorage, ref style);
                                                //プログレスバーのFontを0にしておく
                                                ResetFontColor(ref cfResult2.Format._font);

                                                tmpValue2 = GetPreferredCellSize(currentRow, columnIndex, ref cfResult2, null, size, true);
                                                if (!_protection._enabled || !cfResult2.Format._protection.Locked || !CanUseLockedFont(ref cfResult2.Format))
                                                    measuredFonts.Add(style, tmpValue2);
                                            }
                                            if (autoHeights[index] < tmpValue2)
                                            {
                                                autoHeights[index] = tmpValue2;
                                            }
                                        }
                                        else if (autoHeights[index] < tmpValue)
                                        {
                                            autoHeights[index] = tmpValue;
                                        }
                                    }
                                }
                                nextBlockIndex = colStyles.NextNonEmptyBlock(blockIndex, out styleStartIndex, out styleEndIndex, out styleIndex);
                                blockIndex = nextBlockIndex;
                            }
                            while (nextBlockIndex >= 0 && styleStartIndex <= row2);
                        }
                        keyTmp = cellStyles.NextNonEmptyQuickAccessKey(colKey, out colStyles, out columnIndex);
                        colKey = keyTmp;
                    }
                }
                while (keyTmp != -1 && columnIndex <= column2);
            }
        }

        internal virtual bool CanUseLockedFont(ref StyleFormat styleFormat)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ResetFontColor(ref Font a)
        {
            a.Color = Color.EmptyInternal;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool CanAffectRowHeight(ref StyleData a)
        {
            return a._fontID != int.MinValue || a._borderID > 0 || a._numberFormatID != int.MinValue || (a._extended != null && a._extended.CanAffectToPreferredRowHeight);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ClearFillId(ref StyleData a)
        {
            a._fillID = int.MinValue;
        }

        /// <summary>
        /// Automatically adjusts the height of the given row range to fit the contents.
        /// </summary>
        /// <param name="row">Start row index.</param>
        /// <param name="column">Start column index.</param>
        /// <param name="row2">End row index.</param>
        /// <param name="column2">End column index.</param>
        /// <param name="includeCustomSize">True to include custom row height.</param>
        /// <param name="includeHidden">True to include hidden row.</param>
        /// <returns>True if height is modified; false, otherwise.</returns>
        protected internal virtual bool AutoFitRow(int row, int column, int row2, int column2, bool includeCustomSize, bool includeHidden = true)
        {
            var layout = this._layoutManager;
            WorksheetAxisStorage rowAxis = layout._rowAxis;
            Outline outline = this._layoutManager._rowOutline;
            this.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

            //row or column is out of range.
            if (row < 0 || column < 0)
            {
                return false;
            }

            int autoHeight;

            bool modified = false, changedByVisibility = false, changedByContentChange = false;
            if (row == 0 && row2 == _rowCount - 1)
            {
                autoHeight = this._workbook._styles.GetPreferredNormalLineHeight(true);
                AdjustSizeWithGridLineAndBorder(ref autoHeight);
                if (includeCustomSize)
                {
                    if (this._layoutManager._rowAxis.DefaultHidden)
                    {
                        this._layoutManager.SetRowHidden(0, row2, false, true);
                        modified = true;
                    }
                    else if (includeHidden)
                    {
                        changedByVisibility = !this._layoutManager.GetRowAxisVisibility().IsEmpty(0, row2);// only when it contains shown and hidden values, it's changed.
                        this._layoutManager._rowAxis.ResetHiddenAndSize0(0, row2, null, null);
                        modified = true;
                        if (outline != null)
                            outline.ChangeCollapsedState(0, row2, false);
                    }
                }
                if (includeCustomSize || (this._layoutManager._rowAxis._defaultAxisData.BooleanProperties & AxisData.BooleanProps.CustomSize) == 0)
                {
                    changedByContentChange = !(this._layoutManager.SetAutoRowHeight(-1, autoHeight) == autoHeight);
                    modified = true;
                }
            }
            else
            {
                autoHeight = -1;
            }

            int rowIndex = row, rowIndex2 = row2;
            int topPendingContent = -1;
            int bottomPendingContent = -1;
            bool changedByColumnStyle = row != row2;
            if (changedByColumnStyle)
            {
                topPendingContent = FirstNonEmptyRowIndex();
                bottomPendingContent = LastNonEmptyRowIndex(0, _columnCount - 1);
                if (topPendingContent < row)
                {
                    topPendingContent = row;
                }
                else if (topPendingContent > row2)
                {
                    topPendingContent = row2;
                }
                if (bottomPendingContent == -1)
                {
                    if (_styleStorage._columnStyles.IsEmpty(column, column2))
                    {
                        if (includeCustomSize)
                        {
                            if (autoHeight == -1)
                            {
                                autoHeight = this._workbook._styles.GetPreferredNormalLineHeight(true);
                                AdjustSizeWithGridLineAndBorder(ref autoHeight);
                            }
                            bool changed;
                            if (row == 0 && row2 == _rowCount - 1)
                            {
                                rowAxis.AutoSize = autoHeight;
                                changed = rowAxis.ResetSize(row, row2, true, true, out bool hiddenChange);
                                modified |= hiddenChange;
                            }
                            else
                            {
                                rowAxis.SetAutoSize(row, row2, autoHeight, includeCustomSize, out changed);
                            }
                            if (changed)
                            {
                                if (outline != null)
                                    outline.ChangeCollapsedState(row, row2, false);
                                NotifyRowVisibilityChanged(row, row2, false);
                                _drawing?.InvalidateLayout(row, 0, row2, _columnCount - 1);
                            }
                            else if (modified)
                            {
                                NotifyUIManager(row, -1, row2, -1, ActionCategory.Layout, true, false);
                            }
                            return true;
                        }
                        bottomPendingContent = row2;
                    }
                    else if (bottomPendingContent > row2)
                    {
                        bottomPendingContent = row2;
                    }
                    else if (bottomPendingContent < row)
                    {
                        bottomPendingContent = row;
                    }
                }
                else if (bottomPendingContent > row2)
                {
                    bottomPendingContent = row2;
                }
                else if (bottomPendingContent < row)
                {
                    bottomPendingContent = row;
                }

                row = topPendingContent;
                row2 = bottomPendingContent;
            }

            Dictionary<StyleData, int> measuredValues = new Dictionary<StyleData, int>();
            autoHeight = rowAxis.AutoSize;
            int maxHeight = this.GetMaxRowHeightByColumnStyle(0, _columnCount - 1, out int preSize, measuredValues);//check every column

            if (rowIndex == 0 && rowIndex2 == _rowCount - 1)
            {
                if (maxHeight > autoHeight || (column == 0 && column2 == _columnCount - 1))
                {
                    if (includeCustomSize || ((rowAxis._defaultAxisData.BooleanProperties & AxisData.BooleanProps.CustomSize) == 0))
                    {
                        changedByContentChange |= !(maxHeight == autoHeight);
                        rowAxis.AutoSize = maxHeight;
                    }
                }
            }

            do
            {
                int rowEnd = Math.Min(row + 20479, row2);
                changedByContentChange |= ApplyAutoRowHeights(row, column, rowEnd, column2, includeCustomSize, includeHidden, maxHeight, preSize, measuredValues, out bool changedByVisibility2);
                if (changedByVisibility2)
                {
                    changedByVisibility = true;
                    if (outline != null)
                        outline.ChangeCollapsedState(row, rowEnd, false);
                }
                row = rowEnd + 1;
            } while (row <= row2);

            bool customSize = rowAxis._defaultAxisData.CustomSize;
            if (changedByColumnStyle && !customSize | includeCustomSize)
            {
                if (topPendingContent > rowIndex)
                {
                    changedByContentChange |= rowAxis.SetAutoSize(rowIndex, topPendingContent - 1, maxHeight, includeCustomSize, out bool changedByVisibility2);
                    if (changedByVisibility2)
                    {
                        changedByVisibility = true;
                        if (outline != null)
                            outline.ChangeCollapsedState(rowIndex, topPendingContent - 1, false);
                    }
                }
                if (bottomPendingContent < rowIndex2)
                {
                    changedByContentChange |= rowAxis.SetAutoSize(bottomPendingContent + 1, rowIndex2, maxHeight, includeCustomSize, out bool changedByVisibility2);
                    changedByVisibility |= changedByVisibility2;
                    if (changedByVisibility2 && outline != null)
                        outline.ChangeCollapsedState(bottomPendingContent + 1, rowIndex2, false);
                }
            }
            if (changedByVisibility | changedByContentChange)
            {
                NotifyPaintingChange2CalcEngine(row, -1, row2, -1, true);
                _drawing?.InvalidateLayout(rowIndex, 0, _rowCount - 1, _columnCount - 1);
                if (changedByVisibility)
                    NotifyRowVisibilityChanged(rowIndex, rowIndex2, false);
                else if (changedByContentChange)
                    NotifyUIManager(rowIndex, -1, rowIndex2, -1,
                        ActionCategory.Layout | ActionCategory.Axis, true, false);
            }
            else if (_workbookSet._isUIManagerAttached)
            {
                _workbookSet._uiManager.ResumeDataChanged(false, true, false);
            }

            return changedByVisibility | changedByContentChange;
        }

        /// <summary>
        /// Virtual method. It is invoked after auto row fit method calculated autoHeight.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="autoHeight">The calculated row height, which may be adjusted.</param>
        protected virtual void ProcessAutoRowHeightExtra(int rowIndex, ref int autoHeight)
        {
            return;
        }

        private bool ApplyAutoRowHeights(int row, int column, int row2, int column2, bool includeCustomSize, bool includeHidden, int maxRowHeightByColStyle, int preferredNormalFontHeight, Dictionary<StyleData, int> measuredFonts, out bool changedByVisibility)
        {
            bool modified = false;
            changedByVisibility = false;
            int[] autoHeights;
            if (includeCustomSize & includeHidden)
                autoHeights = this.GetAutoRowHeights(row, column, row2, column2, maxRowHeightByColStyle, preferredNormalFontHeight, measuredFonts);
            else
                autoHeights = this.GetAutoRowHeightsByAxis(row, column, row2, column2, maxRowHeightByColStyle, preferredNormalFontHeight, measuredFonts, includeCustomSize, includeHidden);

            if (autoHeights != null)
            {
                WorksheetAxisStorage rowAxis = this._layoutManager._rowAxis;
                int normalLineHeight = -1;

                // Check whether text is clipped or overflow in the specified column range.
                bool checkClipping = (column == 0 && column2 == this._columnCount - 1);
                int autoHeight, currentHeight;
                int count = autoHeights.Length;
                int autoSize = rowAxis.AutoSize;
                for (int n = 0; n < count; n++)
                {
                    autoHeight = autoHeights[n];
                    if (autoHeight >= 0)
                    {
                        if (autoHeight == 0)
                        {
                            if (normalLineHeight == -1)
                            {
                                normalLineHeight = this._workbook._styles.GetPreferredNormalLineHeight();
                            }
                            autoHeight = normalLineHeight;
                        }
                        int index = row + n;
                        currentHeight = rowAxis.GetSize(index);

                        if (currentHeight > autoHeight && !checkClipping)
                        {   // There are 2 cases in checkClipping branch.
                            // case 1: the sum of data-length in a row is greater than col-width.
                            // case 2: the data-length in some one single cell is greater than col-width.
                            // HCL-1462 WS: AutoFit Row doesn't work depend on customWidth.
                            // For case 2 
                            int preferredHeight = -1;
                            maxRowHeightByColStyle = this.GetMaxRowHeightByColumnStyle(0, this._columnCount - 1, out preferredHeight, measuredFonts);
                            autoHeight = this.GetAutoRowHeights(index, 0, index, this._columnCount - 1, maxRowHeightByColStyle, preferredHeight, measuredFonts)[0];
                            ProcessAutoRowHeightExtra(index, ref autoHeight);
                        }

                        if (autoHeight != 0 && autoHeight != autoSize)
                        {
                            if (rowAxis.GetHidden(index))
                                changedByVisibility = true;

                            if (this._layoutManager.SetAutoRowHeight(index, autoHeight) != autoHeight)
                                modified = true;
                        }
                        else if (includeHidden && rowAxis.ResetSizeAndHidden(index))
                        {
                            modified = true;
                            changedByVisibility = true;
                            this._layoutManager._rowOutline?.ChangeCollapsedState(index, index, false);
                        }
                        else
                        {
                            if (currentHeight != autoHeight)
                                modified = true;

                            if (includeCustomSize)
                            {
                                rowAxis.ResetSize(index);
                                if (rowAxis.GetHidden(index))
                                {
                                    rowAxis.SetHidden(index, false, true);
                                    this._layoutManager._rowOutline?.ChangeCollapsedState(index, index, false);

                                    changedByVisibility = true;
                                }
                            }
                            else if (!rowAxis.HasCustomSize(index))
                            {
                                rowAxis.ResetSize(index);
                            }
                        }
                    }
                }
            }

            return modified;
        }

        private int[] GetAutoRowHeightsByAxis(int row, int column, int row2, int column2, int maxRowHeightByColStyle, int preferredNormalFontHeight, Dictionary<StyleData, int> measuredFonts, bool includeCustomSize, bool includeHidden)
        {
            int[] result = null;
            if (row == row2)
            {
                if (this._layoutManager.CanAutoFitRow(row, includeCustomSize))
                {
                    if (includeCustomSize && includeHidden || !this._layoutManager.GetRowAxisVisibility().Get(row))
                        result = this.GetAutoRowHeights(row, column, row2, column2, maxRowHeightByColStyle, preferredNormalFontHeight, measuredFonts);
                }
                return result;
            }

            IntervalArray<AxisData> intervals = this._layoutManager._rowAxis.GetInternalAxisDataArray();
            AxisData data = this._layoutManager._rowAxis._defaultAxisData;

            bool customSize = data.CustomSize;
            bool resizable = ((data.Flags & AxisDataFlags.Resizable)) != 0 && ((data.BooleanProperties & AxisData.BooleanProps.Resizable)) == 0;
            bool hidden = ((data.Flags & AxisDataFlags.Hidden)) != 0 && ((data.BooleanProperties & AxisData.BooleanProps.Hidden)) != 0;

            int rowIndex = -1;
            int endRow = row - 1;

            int[] heights;
            AxisData[] values = intervals._values;
            int[] ends, starts;
            int blockIndex;
            AxisData tmpData;

            int firstStart, firstEnd;
            blockIndex = intervals.NextNonEmptyBlockByIndex(row - 1, out firstStart, out firstEnd, out tmpData);
            if (blockIndex > -1)
            {
                starts = intervals._startIndexes;
                ends = intervals._endIndexes;

                if (starts[blockIndex] > row2)//需要处理的Block范围完全在Interval外
                {
                    heights = this.GetAutoRowHeights(row, column, row2, column2, maxRowHeightByColStyle, preferredNormalFontHeight, measuredFonts);
                    if (result == null)
                        result = new int[row2 - row + 1];
                    Array.Copy(heights, 0, result, 0, heights.Length);
                    return result;
                }
                else if (blockIndex == 0 && starts[blockIndex] > row)
                {
                    heights = this.GetAutoRowHeights(row, column, starts[blockIndex] - 1, column2, maxRowHeightByColStyle, preferredNormalFontHeight, measuredFonts);
                    if (result == null)
                        result = new int[row2 - row + 1];
                    Array.Copy(heights, 0, result, 0, heights.Length);
                }

                int lastRow = row - 1;
                for (int count = intervals._elementCount; blockIndex < count; blockIndex++)
                {
                    //先处理interval与interval中间的空白部分
                    int start = starts[blockIndex];
                    if ((customSize || resizable || hidden) && lastRow + 1 < start)
                    {
                        if (result == null)
                            result = new int[row2 - row + 1];
                        for (int j = lastRow + 1 - row, jMax = Math.Min(row2, start - 1) - row; j <= jMax; j++)
                        {
                            result[j] = -1;
                        }
                    }

                    //计算Interval末尾与下一个Interval开始之间的部分
                    if (blockIndex > 0 && start > row && !customSize && !resizable && !hidden)
                    {
                        int end = ends[blockIndex - 1];
                        if (start > end + 1)
                        {
                            rowIndex = Math.Max(end + 1, row);
                            endRow = Math.Min(start - 1, row2);
                            if (rowIndex > endRow)
                                rowIndex = endRow;
                            heights = this.GetAutoRowHeights(rowIndex, column, endRow, column2, maxRowHeightByColStyle, preferredNormalFontHeight, measuredFonts);
                            if (result == null)
                                result = new int[row2 - row + 1];
                            Array.Copy(heights, 0, result, rowIndex - row, heights.Length);
                        }
                    }

                    if (start > row2)
                    {
                        lastRow = endRow = row2;
                        break;
                    }

                    rowIndex = Math.Max(start, row);
                    tmpData = values[blockIndex];
                    if ((!includeCustomSize && (tmpData.CustomSize || customSize))
                        || ((tmpData.Flags & AxisDataFlags.Resizable) != 0 && (tmpData.BooleanProperties & AxisData.BooleanProps.Resizable) == 0)
                        || ((tmpData.Flags & AxisDataFlags.Resizable) == 0 && resizable)
                        || ((!includeCustomSize || !includeHidden) && (tmpData.Flags & AxisDataFlags.Hidden) != 0 && (tmpData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                        || ((!includeCustomSize || !includeHidden) && (tmpData.Flags & AxisDataFlags.Hidden) == 0 && hidden))
                    {
                        endRow = Math.Min(ends[blockIndex], row2);
                        if (result == null)
                            result = new int[row2 - row + 1];
                        for (int j = rowIndex - row, jMax = endRow - row; j <= jMax; j++)
                        {
                            result[j] = -1;
                        }
                        lastRow = endRow;
                    }
                    else
                    {
                        endRow = Math.Min(row2, ends[blockIndex]);
                        heights = this.GetAutoRowHeights(rowIndex, column, endRow, column2, maxRowHeightByColStyle, preferredNormalFontHeight, measuredFonts);
                        if (result == null)
                            result = new int[row2 - row + 1];
                        Array.Copy(heights, 0, result, rowIndex - row, heights.Length);
                        lastRow = endRow = ends[blockIndex];
                    }
                }
            }
            if (endRow < row2)
            {
                if (result == null)
                    result = new int[row2 - row + 1];
                if ((!includeCustomSize && customSize) || resizable || (!includeCustomSize || !includeHidden) && hidden)
                {
                    for (int j = endRow + 1 - row, jMax = row2 - row; j <= jMax; j++)
                    {
                        result[j] = -1;
                    }
                }
                else
                {
                    heights = this.GetAutoRowHeights(endRow + 1, column, row2, column2, maxRowHeightByColStyle, preferredNormalFontHeight, measuredFonts);
                    Array.Copy(heights, 0, result, endRow + 1 - row, heights.Length);
                }
            }
            return result;
        }
        #endregion RowAxis
    }
}
