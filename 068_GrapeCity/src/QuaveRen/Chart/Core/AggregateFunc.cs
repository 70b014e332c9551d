/*
 * Selects which of five aggregations reduces a set of values to one.
 */
namespace GrapeCity.QuaveRen.Chart.Core {
    internal enum AggregateFunc {
        Sum,
        Average,
        Minimum,
        Maximum,
        Count
    }
}
