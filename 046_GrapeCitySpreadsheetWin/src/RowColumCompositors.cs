/*
 * Defines two compositors, one for row-level styles and one for column-level styles. Each looks up
 * the style id stored for the whole row or column and composes that StyleData into the current
 * style. int.MinValue means there is no such style.
 */
namespace GrapeCity.Spreadsheet.Win
{
    internal class RowCompositor : BaseStyleCompositor
    {
        public RowCompositor(bool needOptimize = false)
            : base(needOptimize)
        {
        }

        public override void Composite(Worksheet worksheet, int row, int column, ref StyleData currentStyle)
        {
            // Passing -1 as the column asks for the style of the whole row rather than of one
            // cell.
            var rowStyleDataID = worksheet.GetCellStyleId(row, -1);
            if (rowStyleDataID != int.MinValue) {
                var rowStyleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(rowStyleDataID);
                this.ComposeStyleData(worksheet, ref currentStyle, ref rowStyleData);
            }
        }
    }

    internal class ColumnCompositor : BaseStyleCompositor
    {
        public ColumnCompositor(bool needOptimize = false)
            : base(needOptimize)
        {
        }

        public override void Composite(Worksheet worksheet, int row, int column, ref StyleData currentStyle)
        {
            // Passing -1 as the row asks for the style of the whole column.
            var columnStyleDataID = worksheet.GetCellStyleId(-1, column);
            if (columnStyleDataID != int.MinValue) {
                var columnStyleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(columnStyleDataID);
                this.ComposeStyleData(worksheet, ref currentStyle, ref columnStyleData);
            }
        }
    }
}
