/*
 * span is 0, gap 1 and zero 2, so the member named zero is not value 0.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum BlankCellsDisplay
    {
        span,
        gap,
        zero
    }
}
