/*
 * Reports an implementer's chosen SpanCellResolveMethod through one read-only property.
 */
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    public interface ISpanCellMethodResolver
    {
        SpanCellResolveMethod SpanResolveMethod { get; }
    }
}
