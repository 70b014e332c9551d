/*
 * Layers an alternating-row (banded) style onto a cell's composed style, but only on a
 * SpreadWorksheet that has alternating styles and a positive band count. The band index is taken
 * from the style's extended data when one was stored there, or else derived from the row. That
 * index selects a style id, and the stored StyleData for that id is composed into currentStyle
 * through the base class.
 */
namespace GrapeCity.Spreadsheet.Win
{
    internal class AlternatingRowStyleCompositor : BaseStyleCompositor
    {
        public AlternatingRowStyleCompositor(bool needOptimize = false)
            : base(needOptimize)
        {
        }

        public override void Composite(Worksheet worksheet, int row, int column, ref StyleData currentStyle)
        {
            SpreadWorksheet spreadWorksheet = worksheet as SpreadWorksheet;
            if (spreadWorksheet == null) {
                return;
            }
            if (spreadWorksheet.HasAlternatingStyles()) {
                int alternatingCount = spreadWorksheet.AlternatingRowCount;
                if (alternatingCount > 0) {
                    // A band index already carried in the extended data takes precedence.
                    // int.MinValue, or no extended data at all, means the index must be computed
                    // from the row.
                    int index = currentStyle._extended != null ? ((SpreadWinExtendData)currentStyle._extended).GetAlterIndex() : int.MinValue;
                    if (index == int.MinValue) {
                        // With view indexes, banding follows the displayed order. For example,
                        // model row 10 shown as view row 3, with a count of 2, gets index 1.
                        if (spreadWorksheet.HasViewIndexes) {
                            index = spreadWorksheet.GetViewRowFromModelRow(row) % alternatingCount;
                        } else {
                            index = row % alternatingCount;
                        }
                    }

                    int alternatingStyleDataID = spreadWorksheet.GetAlternatingRowStyleId(index);
                    // int.MinValue means this band has no style, so currentStyle is left
                    // untouched.
                    if (alternatingStyleDataID != int.MinValue) {
                        StyleData alternatingRowStyleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(alternatingStyleDataID);
                        base.ComposeStyleData(worksheet, ref currentStyle, ref alternatingRowStyleData);
                    }
                }
            }
        }
    }
}
