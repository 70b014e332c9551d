/*
 * Builds a cell's style from two sources: first the filter-region style for the row, when the
 * worksheet is a SpreadWorksheet with a filter style, and then the cell's own style. Both are
 * looked up by id in the workbook's style data store and composed into currentStyle.
 */
namespace GrapeCity.Spreadsheet.Win
{
    internal class CellCompositor : BaseStyleCompositor
    {
        public CellCompositor(bool needOptimize = false)
            : base(needOptimize)
        {
        }

        public override void Composite(Worksheet worksheet, int row, int column, ref StyleData currentStyle)
        {
            //compose filter region styleData first
            SpreadWorksheet spreadWorksheet = worksheet as SpreadWorksheet;
            // On a worksheet that is not a SpreadWorksheet, the filter step is skipped, but the
            // cell style is still applied.
            if (spreadWorksheet != null && spreadWorksheet.HasFilterStyle()) {
                int filterStyleID = spreadWorksheet.GetFilteredStyleId(row);
                if (filterStyleID != int.MinValue) {
                    StyleData filteredStyle = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(filterStyleID);
                    base.ComposeStyleData(worksheet, ref currentStyle, ref filteredStyle);
                }
            }

            int cellStyleDataID = worksheet.GetCellStyleId(row,column);
            // int.MinValue marks a cell with no style of its own.
            if (cellStyleDataID != int.MinValue) {
                var cellStyleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(cellStyleDataID);
                this.ComposeStyleData(worksheet, ref currentStyle, ref cellStyleData);
            }
        }
    }
}
