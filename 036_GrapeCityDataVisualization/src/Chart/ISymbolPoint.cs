/*
 * Adds an IStyle getter to a location given by nullable x and y values.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolPoint : IXyLocation
    {
        IStyle _getStyle();
    }
}
