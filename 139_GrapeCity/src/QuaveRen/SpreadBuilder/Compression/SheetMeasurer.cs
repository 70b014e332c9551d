/*
 * Estimates pixel sizes for one sheet's columns and rows, and converts a pixel distance from a
 * starting cell position into a cell index plus a scaled offset. Column widths come straight from
 * the sheet's column info. Rows with a fixed height use their stored value. Auto-sized rows are
 * measured with the workbook's string-measuring callback and cached per row.
 * FindIndexAtPixelOffset walks cells one at a time through these two width and height methods
 * until the requested distance is covered.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression {
    using System;
    using System.Collections.Generic;
    using GrapeCity.SpreadBuilder;
    using GrapeCity.SpreadBuilder.Cells;
    using GrapeCity.SpreadBuilder.Style;
    
    
    internal sealed class SheetMeasurer {
        
        private readonly DDSheet sheet;
        
        /// <summary>
        /// Maps a row index to its measured auto-size height in pixels. Entries are added only
        /// after a row is actually measured, and nothing here removes them.
        /// </summary>
        private readonly IDictionary<int, int> rowHeightCache;
        
        internal const Single DefaultXlRowHeightInches = 0.17708F;
        
        /// <summary>
        /// Computed once when the type is initialized. It is the fallback height for auto-sized
        /// rows and the floor for every measured row.
        /// </summary>
        internal static readonly int DefaultRowHeightInPixel = ((int)(SpreadsheetHelpers.TwipsToPixels(SpreadsheetHelpers.PointsToCharacterWidth(DefaultXlRowHeightInches))));
        
        public SheetMeasurer(DDSheet sheet) {
            this.sheet = sheet;
            this.rowHeightCache = new Dictionary<int, int>();
        }
        
        public int GetColumnWidthInPixel(int columnIndex) {
            return SpreadsheetHelpers.ColumnWidthToPixels(sheet.ColInfos.GetColumnWidth(((short)(columnIndex))), sheet.ParentSheets.OwnerBook.PixelsPerChar);
        }
        
        public int GetRowHeightInPixel(int rowIndex) {
            // Rows that are not auto-sized return their stored height converted to pixels, without
            // using the cache.
            if ((sheet.GetRowAutoSize(rowIndex) == false)) {
                return ((int)(SpreadsheetHelpers.TwipsToPixels(sheet.GetRowHeight(rowIndex))));
            }
            int result;
            if ((rowHeightCache.TryGetValue(rowIndex, out result) == true)) {
                return result;
            }
            // If the row has no record, or the workbook supplies no MeasureString callback, the
            // default height is returned and is not cached, so later calls check again.
            var record = sheet.BiffRows[rowIndex, false];
            if (((record != null) 
                        && (sheet.ParentSheets.OwnerBook.MeasureString != null))) {
                // Max starts at the default height, so a measured row is never shorter than
                // DefaultRowHeightInPixel.
                int Max = DefaultRowHeightInPixel;
                foreach (CellBase biffCell in record.BiffCells) {
                    if ((biffCell != null)) {
                        int Column = biffCell.Column;
                        DDCell cell = sheet.Cell(rowIndex, Column);
                        // Cells spanning several rows are skipped, because their text does not
                        // have to fit into this one row.
                        if ((IsCellVerticallyMerged(cell) == false)) {
                            int requiredHeight = GetCellRequiredHeight(cell);
                            Max = System.Math.Max(Max, requiredHeight);
                        }
                    }
                }
                rowHeightCache.Add(rowIndex, Max);
                return Max;
            }
            return DefaultRowHeightInPixel;
        }
        
        private int GetCellRequiredHeight(DDCell cell) {
            System.Drawing.SizeF size;
            object value = cell.GetValue();
            string text = value as string;
            // Non-string values, text without wrapping, Fill alignment and cells merged across
            // columns are treated as one line. Only the font's line height matters for them, so
            // the cell's own text is not measured.
            if (((text == null) 
                        || ((cell.WrapText == false) 
                        || ((cell.Alignment == HorzAlignments.Fill) 
                        || IsCellHorizontallyMerged(cell))))) {
                Func<string, StringMeasurementParams, System.Drawing.SizeF> measureString = cell.ParentSheet.ParentSheets.OwnerBook.MeasureString;
                StringMeasurementParams singleLineParameters = new StringMeasurementParams();
                singleLineParameters.FontName = cell.FontName;
                singleLineParameters.FontSize = ((float)(cell.FontSize));
                singleLineParameters.FontBold = cell.FontBold;
                singleLineParameters.FontItalic = cell.FontItalic;
                // A MaxWidth of 0 is used for the single-line case, while the wrapped case passes
                // the column's pixel width.
                singleLineParameters.MaxWidth = 0F;
                return MeasureSingleLineHeight(singleLineParameters, measureString);
            }
            int columnWidthInPixel = GetColumnWidthInPixel(cell.Column);
            Func<string, StringMeasurementParams, System.Drawing.SizeF> func = cell.ParentSheet.ParentSheets.OwnerBook.MeasureString;
            StringMeasurementParams parameters = new StringMeasurementParams();
            parameters.FontName = cell.FontName;
            parameters.FontSize = ((float)(cell.FontSize));
            parameters.FontBold = cell.FontBold;
            parameters.FontItalic = cell.FontItalic;
            parameters.MaxWidth = ((float)(columnWidthInPixel));
            // The text is measured with MaxWidth set to the column's pixel width, and the height
            // is rounded up to whole pixels.
            size = func(text, parameters);
            return ((int)(System.Math.Ceiling(((double)(size.Height)))));
        }
        
        private static int MeasureSingleLineHeight(StringMeasurementParams parameters, Func<string, StringMeasurementParams, System.Drawing.SizeF> measureString) {
            // Measures a fixed resource string rather than the cell text, so the result depends
            // only on the font settings.
            System.Drawing.SizeF sizeF = measureString.Invoke(ResourceStrings.GetString(6737), parameters);
            return ((int)(System.Math.Ceiling(((double)(sizeF.Height)))));
        }
        
        internal static bool IsCellVerticallyMerged(DDCell cell) {
            if ((cell.IsMerged == false)) {
                return false;
            }
            MergeArea mergeArea = cell.MergeArea;
            return (mergeArea.RowFrom != mergeArea.RowTo);
        }
        
        internal static bool IsCellHorizontallyMerged(DDCell cell) {
            if ((cell.IsMerged == false)) {
                return false;
            }
            MergeArea mergeArea = cell.MergeArea;
            return (mergeArea.ColumnFrom != mergeArea.ColumnTo);
        }
        
        /// <summary>
        /// Offsets are scaled so that a whole column spans 1024 units and a whole row spans 256.
        /// Example with 64-pixel columns, startIndex 3, startOffset 512 and pixelOffset 100: column
        /// 3 contributes 64 - 32 = 32 pixels, and column 4 brings the total to 96. Column 5 brings
        /// it to 160, which reaches 100, so the loop stops. The result is index 5, with offset 64 -
        /// 60 = 4 pixels, scaled to 4 / 64 * 1024 = 64.
        /// </summary>
        internal static void FindIndexAtPixelOffset(SheetMeasurer measurer, int startIndex, int startOffset, int pixelOffset, bool isRow, out int index, out int offset) {
            int totalSize;
            if ((isRow == false)) {
                totalSize = 1024;
            }
            else {
                totalSize = 256;
            }
            int totalSizeInPixel = 0;
            int lastSizeInPixel;
            index = startIndex;
            do {
                int sizeInPixel;
                if ((isRow == false)) {
                    sizeInPixel = measurer.GetColumnWidthInPixel(index);
                }
                else {
                    sizeInPixel = measurer.GetRowHeightInPixel(index);
                }
                // Only the part of the starting cell that lies after startOffset is counted.
                if ((index == startIndex)) {
                    int difference = ((int)((sizeInPixel 
                                    * (((Single)(startOffset)) 
                                    / ((Single)(totalSize))))));
                    totalSizeInPixel = (sizeInPixel - difference);
                }
                else {
                    totalSizeInPixel = (totalSizeInPixel + sizeInPixel);
                }
                lastSizeInPixel = sizeInPixel;
                index = (index + 1);
                if ((totalSizeInPixel >= pixelOffset)) {
                    break;
                }
            }
            while (true);
            // The loop leaves index one past the cell in which the target pixel falls, so it is
            // stepped back here.
            index = (index - 1);
            offset = (lastSizeInPixel - (totalSizeInPixel - pixelOffset));
            offset = ((int)((((Single)(offset)) 
                        / ((Single)(lastSizeInPixel)) * totalSize)));
        }
    }
}
