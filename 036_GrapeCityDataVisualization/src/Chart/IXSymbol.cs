/*
 * A symbol built from two polylines, xLine1 and xLine2.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IXSymbol : ISymbol
    {
        IPolylineShape xLine1 { get; }
        IPolylineShape xLine2 { get; }
    }
}
