/*
 * Adds the axis's own hidden entries to the shared hidden bitmap. isRow selects the row or column
 * axis bitmap, which is OR-ed in from startIndex to endIndex unless it is the target itself, and
 * Process always returns false.
 */
namespace GrapeCity.Spreadsheet.Layout
{
    internal sealed class AxisLayoutExcecutor : LayoutExecutor
    {
        public override bool Process(Worksheet worksheet, int startIndex, int endIndex, IndexBitmap hiddenRowBitmap, bool isRow = true)
        {
            IndexBitmap bitmap = isRow ? worksheet._layoutManager._rowAxis._axisHiddenBitmap : worksheet._layoutManager._columnAxis._axisHiddenBitmap;
            if (bitmap == hiddenRowBitmap)
            {
                return false;
            }

            hiddenRowBitmap.Or(bitmap, startIndex, endIndex);

            return false;
        }
    }
}
