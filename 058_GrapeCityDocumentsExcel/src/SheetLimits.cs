/*
 * Largest sheet size: 16384 (2^14) columns and 1048576 (2^20) rows.
 */
namespace GrapeCity.Documents.Excel
{
    internal static class SheetLimits
    {
        internal const int MaxColumns = 16384;
        internal const int MaxRows = 1048576;
    }
}
