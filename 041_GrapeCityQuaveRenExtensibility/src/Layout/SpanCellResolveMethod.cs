/*
 * Lists the two values ISpanCellMethodResolver.SpanResolveMethod can return.
 */
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    public enum SpanCellResolveMethod
    {
        DuplicateCell,
        NullCell
    }
}
