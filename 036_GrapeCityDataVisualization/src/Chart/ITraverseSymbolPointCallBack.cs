/*
 * Callback invoked for each symbol point with its double index and a caller context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void ITraverseSymbolPointCallBack<in TSymbolPoint, TContext>(TSymbolPoint symbolPoint, double index, TContext context);
}
