/*
 * Exposes IndexBitmap's internal empty instance to this assembly.
 */
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win
{
    internal static class IndexBitmapUtils
    {
        public static IndexBitmap GetEmptyIndexBitmap() => IndexBitmap.EmptyInternal;
    }
}
