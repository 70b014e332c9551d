/*
 * Colour filter for the Windows spreadsheet that finds a cell's effective fill id and font colour
 * by checking the cell's style first and then its row's style. Named styles are resolved unless
 * the workbook's styles are flattened. Excel export is refused for ranges whose Row is -1, and the
 * remaining overrides pass straight through to ColorFilter.
 */
using System;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal abstract class SpreadColorFilter : ColorFilter
    {
        protected SpreadColorFilter()
        {
        }

        public SpreadColorFilter(IWorkbook workbook, Fill fill) : base(workbook, fill)
        {
        }

        public SpreadColorFilter(GrapeCity.Spreadsheet.Color color,  bool isFillColor) : base(color, isFillColor)
        {
        }

        /// <summary>
        /// A range with Row -1 spans whole columns and is never exported; otherwise ColorFilter
        /// decides.
        /// </summary>
        internal override bool CanExportToExcel(GrapeCity.Spreadsheet.AutoFilter autoFilter)
        {
            return autoFilter.Range.Row != -1 && base.CanExportToExcel(autoFilter);
        }

        /// <summary>
        /// Returns the cell style's fill id when it has one; otherwise the row style's fill id,
        /// which may itself be int.MinValue; and int.MinValue when neither style exists. A cell
        /// style without a fill does not stop the fallback to the row style.
        /// </summary>
        internal override int CompositeFill(Worksheet worksheet, int row, int column)
        {
            var cellStyleID = ((SpreadWorksheet)(object)worksheet).GetCellStyleId(row, column);
            StyleData styleData = StyleData.Empty;
            if (cellStyleID != int.MinValue)
            {
                // Unless styles are flattened, LookupNamedStyle resolves the named style into
                // styleData before its fill id is read.
                styleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(cellStyleID);
                if (!worksheet._workbook._styles.IsFlattenStyles)
                {
                    worksheet._styleStorage.LookupNamedStyle(ref styleData);
                }
                if (styleData._fillID != int.MinValue)
                    return styleData._fillID;
            }
            // Column -1 asks GetCellStyleId for the row's own style.
            cellStyleID = ((SpreadWorksheet)(object)worksheet).GetCellStyleId(row, -1);
            if (cellStyleID != int.MinValue)
            {
                styleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(cellStyleID);
                if (!worksheet._workbook._styles.IsFlattenStyles)
                {
                    worksheet._styleStorage.LookupNamedStyle(ref styleData);
                }
                return styleData._fillID;
            }
            return int.MinValue;
        }

        /// <summary>
        /// Looks for a font id on the cell style and then on the row style, and returns that font's
        /// Color, or Color.Empty when neither style supplies one.
        /// </summary>
        internal override Color CompositeFontColor(Worksheet worksheet, int row, int column)
        {
            var cellStyleID = ((SpreadWorksheet)(object)worksheet).GetCellStyleId(row, column);
            int fontId = int.MinValue;
            var styleData = StyleData.Empty;
            if (cellStyleID != int.MinValue)
            {
                styleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(cellStyleID);
                if (!worksheet._workbook._styles.IsFlattenStyles)
                {
                    worksheet._styleStorage.LookupNamedStyle(ref styleData);
                }
                fontId = styleData._fontID;

            }
            if (fontId == int.MinValue)
            {
                cellStyleID = ((SpreadWorksheet)(object)worksheet).GetCellStyleId(row, -1);
                if (cellStyleID != int.MinValue)
                {
                    styleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(cellStyleID);
                    if (!worksheet._workbook._styles.IsFlattenStyles)
                    {
                        worksheet._styleStorage.LookupNamedStyle(ref styleData);
                    }
                    fontId = styleData._fontID;
                }
            }
            if (fontId != int.MinValue)
            {

                return worksheet._styleStorage._workbookStyleStorage._fonts.Get(fontId).Color;
            }
            else
            {
                return Color.Empty;
            }
        }

        /// <summary>
        /// Sets the inherited CustomizableComposing flag, which GetCustomizeComposing reads back.
        /// </summary>
        public void SetCustomizeComposing(bool needCustomize)
        {
            CustomizableComposing = needCustomize;
        }

        internal bool GetCustomizeComposing()
        {
            return CustomizableComposing;
        }

        internal override bool ApplyFilteringAboveRow(Worksheet worksheet, int column, int row, int row2, bool cellFillColor, bool isColumnFilteredIn, IndexBitmap filterOutList)
        {
            return base.ApplyFilteringAboveRow(worksheet, column, row, row2, cellFillColor, isColumnFilteredIn, filterOutList);
        }

        public override Filter Clone()
        {
            return base.Clone();
        }

        internal override void ApplyInternal(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList);
        }

        internal override void Dispose()
        {
            base.Dispose();
        }
    }
}
