/*
 * Serves two purposes. RemoveSimilarData trims a cell format against a parent format: each part
 * that equals the parent's is reset to empty and its attribute bit is cleared, so only the
 * differing parts remain. The two IStyleFormatCompositor.Composite overloads build a StyleFormat
 * for one cell. Each starts from an empty StyleData and attaches extend data holding the row's
 * alternating band index. It then runs the workbook's compositors with row and column -1,
 * optionally composes the result beneath aboveStyle, builds the format and clears the temporary
 * composed data.
 */
using System;

namespace GrapeCity.Spreadsheet.Win
{
    internal class BelowLayerTableCompositor : IStyleFormatCompositor
    {
        #region ctor

        public BelowLayerTableCompositor()
        {
        }

        #endregion

        #region functions
        /// <summary>
        /// If the cell font has no colour of its own, it takes normalFont's colour before the
        /// similar-data removal runs. Both fonts are passed by ref, so the change lands in the
        /// caller's format.
        /// </summary>
        public void RemoveSimilarFontData(ref Font cellFormatFont, ref Font normalFont)
        {
            if (!cellFormatFont.IsSet(FontAttributes.Color)) {
                cellFormatFont.Color = normalFont.Color;
            }
            cellFormatFont.RemoveSimilarData(ref normalFont);
        }

        /// <summary>
        /// Parts that are already empty are skipped. When a part is cleared, its ATTR bit is
        /// cleared with it, which keeps _attributes in step with the parts. For example, a fill
        /// equal to the parent's becomes Fill.EmptyInternal and loses ATTR_FILL, while a differing
        /// border is kept.
        /// </summary>
        public void RemoveSimilarData(ref StyleFormat cellFormat, ref StyleFormat parentFormat)
        {
            if (!cellFormat._alignment.IsEmpty() && cellFormat._alignment.Equals(ref parentFormat._alignment)) {
                cellFormat._alignment = Alignment.EmptyInternal;
                cellFormat._attributes &= ~StyleFormat.ATTR_ALIGNMENT;
            }
            if (!cellFormat._border.IsEmpty() && cellFormat._border.Equals(parentFormat._border)) {
                cellFormat._border = Border.Empty;
                cellFormat._attributes &= ~StyleFormat.ATTR_BORDER;
            }
            if (!cellFormat._fill.IsEmpty() && cellFormat._fill.Equals(parentFormat._fill)) {
                cellFormat._fill = Fill.EmptyInternal;
                cellFormat._attributes &= ~StyleFormat.ATTR_FILL;
            }
            // Fonts get special handling. An equal font is cleared outright. A differing font is
            // only trimmed attribute by attribute, and ATTR_FONT stays set.
            if (!cellFormat._font.IsEmpty()) {
                if (cellFormat._font.Equals(parentFormat._font)) {
                    cellFormat._font = Font.EmptyInternal;
                    cellFormat._attributes &= ~StyleFormat.ATTR_FONT;
                } else {
                    this.RemoveSimilarFontData(ref cellFormat._font, ref parentFormat._font);
                }
            }
            if (!cellFormat._numFmt.IsEmpty() && cellFormat._numFmt.Equals(parentFormat._numFmt)) {
                cellFormat._numFmt = NumberFormat.Empty;
                cellFormat._attributes &= ~StyleFormat.ATTR_NUMBER_FORMAT;
            }
            if (!cellFormat._protection.IsEmpty()
                && cellFormat._protection.Equals(parentFormat._protection)) {
                cellFormat._protection = CellProtection.EmptyInternal;
                cellFormat._attributes &= ~StyleFormat.ATTR_PROTECTION;
            }
        }

        #endregion

        #region IStyleFormatCompositor

        StyleFormat IStyleFormatCompositor.Composite(Worksheet worksheet, int row, int column)
        {
            StyleData data = StyleUtils.GetEmptyStyleData(worksheet.Workbook);

            SpreadWorksheet view = worksheet as SpreadWorksheet;
            // Set alternating data.
            if (view.HasAlternatingStyles()) {
                int alternatingCount = view.AlternatingRowCount;
                if (alternatingCount > 0) {
                    // AlterIndex is the index of the alternating row.
                    int index = (view.HasViewIndexes ? view.GetViewRowFromModelRow(row) : row) % alternatingCount;
                    data._extended = ((SpreadsheetFactoryBridge)worksheet.Workbook._workbookSet._factory).CreateExtendData(index);
                }
            }

            // The compositors run with row and column -1. A compositor that reads the band index
            // from the extended data, as AlternatingRowStyleCompositor does, still gets this row's
            // band.
            worksheet._styleStorage.GetCompositeInfo(worksheet._workbook._styles._compositors, -1, -1, ref data);
            if (data._extended != null) {
                (data._extended as SpreadWinExtendData).AllowToReuse();
            }
            // The format is built from data before ClearTemporaryComposedData receives that same
            // data.
            var format = new StyleFormat(worksheet.Workbook.Styles._workbookStyleStorage, ref data);
            ((SpreadWorkbook)worksheet.Workbook).ClearTemporaryComposedData(ref data);
            return format;
        }

        /// <summary>
        /// The freshly composited data is composed beneath aboveStyle. The returned format is built
        /// from aboveStyle, which the caller's variable then holds.
        /// </summary>
        StyleFormat IStyleFormatCompositor.Composite(Worksheet worksheet, int row, int column, ref StyleData aboveStyle)
        {
            StyleData data = StyleUtils.GetEmptyStyleData(worksheet.Workbook);

            SpreadWorksheet view = worksheet as SpreadWorksheet;
            // Set alternating data.
            if (view.HasAlternatingStyles()) {
                int alternatingCount = view.AlternatingRowCount;
                if (alternatingCount > 0) {
                    // AlterIndex is the index of the alternating row.
                    int index = (view.HasViewIndexes ? view.GetViewRowFromModelRow(row) : row) % alternatingCount;
                    data._extended = ((SpreadsheetFactoryBridge)worksheet.Workbook._workbookSet._factory).CreateExtendData(index);
                }
            }

            worksheet._styleStorage.GetCompositeInfo(worksheet._workbook._styles._compositors, -1, -1, ref data);
            // A full compose (isLightCompose false) merges alignment, border, fill, font and
            // protection as well, not just the extended data and number format.
            CompositorUtils.Compose(worksheet, ref aboveStyle, ref data, isLightCompose: false);
            if (aboveStyle._extended != null) {
                (aboveStyle._extended as SpreadWinExtendData).AllowToReuse();
            }
            var format = new StyleFormat(worksheet.Workbook.Styles._workbookStyleStorage, ref aboveStyle);
            ((SpreadWorkbook)worksheet.Workbook).ClearTemporaryComposedData(ref aboveStyle);
            return format;
        }

        #endregion IStyleFormatCompositor
    }
}
