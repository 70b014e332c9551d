/*
 * Pane states 0 to 2; Split is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum PaneState
    {
        Split,
        Frozen = 1,
        FrozenSplit = 2,
    }
}
