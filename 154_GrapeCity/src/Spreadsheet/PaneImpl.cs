/*
 * Binds one pane of a worksheet's split or frozen view to the layout manager that holds each
 * pane's scroll position. A pane is known only by its index, which the two private properties turn
 * into separate row-pane and column-pane indices according to which splits are active. Every
 * public action reads or writes the pane's first visible row and column plus pixel offsets through
 * the layout manager. Each action that changes state ends with a single NotifyUIManager call, so
 * the UI learns of a change once even when both axes moved.
 */
#nullable enable

using System;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    internal class PaneImpl : IPane
    {
        private Worksheet _worksheet;
        /// <summary>
        /// Pane index as given at construction; with both splits active it runs 0 to 3, left to
        /// right and then top to bottom.
        /// </summary>
        private int _index;

        public PaneImpl(Worksheet worksheet, int index)
        {
            _worksheet = worksheet;
            _index = index;
        }

        public int Index => _index;
        /// <summary>
        /// First visible column of this pane, taken from the layout manager's column-pane slot and
        /// not from the pane index directly.
        /// </summary>
        public int ScrollColumn => _worksheet._layoutManager.GetPaneColumn(ColumnPaneIndex);
        public int ScrollRow => _worksheet._layoutManager.GetPaneRow(RowPaneIndex);

        /// <summary>
        /// ビューの行方向ペインのインデックスを示す値。ペインのインデックスを返すのではないので注意が必要。
        /// </summary>
        private int RowPaneIndex
        {
            // Maps the pane index to a row-pane slot: with no row split every pane shares slot 0;
            // with both splits, indices 0 and 1 are the top row (0) and 2 and 3 the bottom row
            // (1); with only a row split the index is used as is.
            get
            {
                if (_worksheet._view.SplitRow <= 0)
                    return 0;

                if (_worksheet._view.SplitColumn > 0)
                    return _index >= 2 ? 1 : 0;

                return _index;
            }
        }

        /// <summary>
        /// ビューの列方向ペインのインデックスを示す値。ペインのインデックスを返すのではないので注意が必要。
        /// </summary>
        private int ColumnPaneIndex
        {
            // Maps the pane index to a column-pane slot: with both splits the index modulo 2 gives
            // the column, so index 3 gives column 1 and index 2 gives column 0; with only a column
            // split the index is the slot.
            get
            {
                if (_worksheet._view.SplitColumn <= 0)
                    return 0;

                if (_worksheet._view.SplitRow <= 0)
                    return _index;

                return _index % 2;
            }
        }

        /// <summary>
        /// Marks this pane active by its mapped row and column slots, then raises a Selection
        /// notification with no cell range (-1 for every coordinate).
        /// </summary>
        public void Activate()
        {
            var layout = _worksheet._layoutManager;
            layout.SetActivePane(RowPaneIndex, ColumnPaneIndex);
            _worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.Selection, true, false);
        }

        public void ScrollIntoView(int left, int top, int width, int height)
        {
            var worksheet = _worksheet;
            var layout = worksheet.LayoutManager;
            var workbook = worksheet.Workbook;
            var rowPaneIndex = RowPaneIndex;
            var columnPaneIndex = ColumnPaneIndex;
            double paneViewableWidth = workbook.GetPaneWidth(worksheet, columnPaneIndex);
            double paneViewableHeight = workbook.GetPaneHeight(worksheet, rowPaneIndex);
            // The pane's current top-left position, as row plus vertical pixel offset and column
            // plus horizontal pixel offset, is the starting point from which the helper measures
            // the requested rectangle.
            var basePoint = new AnchorPoint(layout.GetPaneRow(rowPaneIndex), layout.GetPaneOffsetY(rowPaneIndex), layout.GetPaneColumn(columnPaneIndex), layout.GetPaneOffsetX(columnPaneIndex));
            var scrollPoint = SpreadsheetHelper.CalculateScrollViewTarget(worksheet, basePoint, left, top, width, height, paneViewableWidth, paneViewableHeight, out var columnDiff, out var rowDiff);
            // A negative target row ends the call with no scroll and no notification.
            if (scrollPoint.Row < 0)
                return;

            // Only an axis whose difference is non-zero is moved, so the other axis keeps its
            // current position.
            if (columnDiff != 0)
            {
                if (worksheet._workbook.IsHorizontalPixelScrollMode)
                {
                    layout.SetPaneColumn(columnPaneIndex, scrollPoint.Column);
                    // In pixel scroll mode the pixel offset inside the target column is kept as
                    // well, rounded half away from zero (12.5 becomes 13); a negative offset
                    // leaves the stored offset as it is.
                    if (scrollPoint.ColumnOffset >= 0)
                        layout.SetPaneOffsetX(columnPaneIndex, (int)Math.Round(scrollPoint.ColumnOffset, MidpointRounding.AwayFromZero));
                }
                else
                {
                    // In cell scroll mode only whole columns can be first. If the part of the
                    // target column left after its offset is no wider than left - columnDiff, the
                    // next column is used instead: width 64, offset 50 leaves 14, and with left -
                    // columnDiff = 20 the column is advanced.
                    if (layout.GetColumnWidth(scrollPoint.Column) - scrollPoint.ColumnOffset <= left - columnDiff)
                        scrollPoint.Column++;

                    layout.SetPaneColumn(columnPaneIndex, scrollPoint.Column);
                }
            }

            if (rowDiff != 0)
            {
                if (worksheet._workbook.IsVerticalPixelScrollMode)
                {
                    layout.SetPaneRow(rowPaneIndex, scrollPoint.Row);
                    if (scrollPoint.RowOffset >= 0)
                        layout.SetPaneOffsetY(rowPaneIndex, (int)Math.Round(scrollPoint.RowOffset, MidpointRounding.AwayFromZero));
                }
                else
                {
                    // Same whole-row adjustment as for columns: the target row is skipped when its
                    // height minus the offset does not exceed top - rowDiff.
                    if (layout.GetRowHeight(scrollPoint.Row) - scrollPoint.RowOffset <= top - rowDiff)
                        scrollPoint.Row++;

                    layout.SetPaneRow(rowPaneIndex, scrollPoint.Row);
                }
            }

            _worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true, false);
        }

        public void LargeScroll(int horizontal, int vertical)
        {
            var worksheet = _worksheet;
            var layout = worksheet.LayoutManager;
            var workbook = worksheet.Workbook;
            var view = worksheet.View;
            var rowPaneIndex = RowPaneIndex;
            var columnPaneIndex = ColumnPaneIndex;
            double paneViewableWidth = workbook.GetPaneWidth(worksheet, columnPaneIndex);
            double paneViewableHeight = workbook.GetPaneHeight(worksheet, rowPaneIndex);

            var basePoint = new AnchorPoint(layout.GetPaneRow(rowPaneIndex), layout.GetPaneOffsetY(rowPaneIndex), layout.GetPaneColumn(columnPaneIndex), layout.GetPaneOffsetX(columnPaneIndex));
            var scrollPoint = SpreadsheetHelper.CalculateTargetScrollPage(worksheet, basePoint, horizontal, vertical, paneViewableWidth, paneViewableHeight);
            // With frozen panes a page scroll may not carry a pane across the freeze line. If the
            // target row is on the wrong side of splitRow, it is snapped to splitRow with offset
            // 0: with splitRow 5, a top-pane target of 8 and a bottom-pane target of 3 both become
            // row 5.
            if (view.FreezePanes)
            {
                var splitRow = view.SplitRow;
                if (splitRow > 0 && (rowPaneIndex == 0 ? scrollPoint.Row >= splitRow : scrollPoint.Row < splitRow))
                {
                    scrollPoint.Row = splitRow;
                    scrollPoint.RowOffset = 0;
                }

                var splitColumn = view.SplitColumn;
                if (splitColumn > 0 && (columnPaneIndex == 0 ? scrollPoint.Column >= splitColumn : scrollPoint.Column < splitColumn))
                {
                    scrollPoint.Column = splitColumn;
                    scrollPoint.ColumnOffset = 0;
                }
            }
            // The helper yields fractional offsets, while the layout stores integer pixels, so
            // each offset is rounded half away from zero before it is applied.
            ScrollToRow(rowPaneIndex, scrollPoint.Row, (int)Math.Round(scrollPoint.RowOffset, MidpointRounding.AwayFromZero));
            ScrollToColumn(columnPaneIndex, scrollPoint.Column, (int)Math.Round(scrollPoint.ColumnOffset, MidpointRounding.AwayFromZero));
            _worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true, false);
        }

        public void SmallScroll(int horizontal, int vertical)
        {
            var layout = _worksheet.LayoutManager;
            var rowPaneIndex = RowPaneIndex;
            // Steps a whole number of rows or columns from the current first one and keeps the
            // pane's existing pixel offsets, unlike LargeScroll, which takes new offsets from the
            // helper.
            var targetRow = SpreadsheetHelper.CalculateTargetScrollIndex(_worksheet, ScrollRow, vertical, true);
            var offsetY = layout.GetPaneOffsetY(rowPaneIndex);
            ScrollToRow(rowPaneIndex, targetRow, offsetY);

            var columnPaneIndex = ColumnPaneIndex;
            var targetColumn = SpreadsheetHelper.CalculateTargetScrollIndex(_worksheet, ScrollColumn, horizontal, false);
            var offsetX = layout.GetPaneOffsetX(columnPaneIndex);
            ScrollToColumn(columnPaneIndex, targetColumn, offsetX);
            _worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true, false);
        }

        /// <summary>
        /// Sets the first row and then its pixel offset for one row-pane slot; ScrollToColumn does
        /// the same for a column-pane slot.
        /// </summary>
        private void ScrollToRow(int rowPaneIndex, int targetRow, int offsetY)
        {
            var layout = _worksheet.LayoutManager;
            layout.SetPaneRow(rowPaneIndex, targetRow);
            layout.SetPaneOffsetY(rowPaneIndex, offsetY);
        }

        private void ScrollToColumn(int columnPaneIndex, int targetColumn, int offsetX)
        {
            var layout = _worksheet.LayoutManager;
            layout.SetPaneColumn(columnPaneIndex, targetColumn);
            layout.SetPaneOffsetX(columnPaneIndex, offsetX);
        }
    }
}
