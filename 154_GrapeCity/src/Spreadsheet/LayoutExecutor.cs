/*
 * Declares an abstract contract for processing a worksheet index range.
 */
namespace GrapeCity.Spreadsheet;

internal abstract class LayoutExecutor
{
    /// <summary>
    /// Omitting isRow gives true, the row case.
    /// </summary>
    public abstract bool Process(
        Worksheet worksheet,
        int startIndex,
        int endIndex,
        IndexBitmap hiddenRowBitmap,
        bool isRow = true);
}
