/*
 * Describes a drawable symbol with a style, a settable transform matrix, a render step, and hit
 * testing against a point.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbol
    {
        IStyle style { get; }
        IMatrix matrix { get; set; }
        void render(IRender render, IRenderContext context);
        bool contains(IPoint point);
    }
}
