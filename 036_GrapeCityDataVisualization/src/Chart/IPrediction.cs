/*
 * A generic test on one item of type T: predicate returns a bool for it.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IPrediction<T>
    {
        bool predicate(T item);
    }
}
