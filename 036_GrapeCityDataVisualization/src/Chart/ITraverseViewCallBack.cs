/*
 * Callback taking a view and a context, with both type parameters contravariant.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void ITraverseViewCallBack<in TView, in T>(TView view, T context);
}
