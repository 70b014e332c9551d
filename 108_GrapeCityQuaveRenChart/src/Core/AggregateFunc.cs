/*
 * Lists the internal aggregates Count, Sum, PosSum, Min and Max.
 */
namespace GrapeCity.QuaveRen.Chart.Core
{
    internal enum AggregateFunc
    {
        Count,
        Sum,
        PosSum,
        Min,
        Max
    }
}
