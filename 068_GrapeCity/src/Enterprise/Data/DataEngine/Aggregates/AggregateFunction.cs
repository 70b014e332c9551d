/*
 * Names the aggregate functions, stored as a byte; Empty is zero, the default value, so an unset
 * field reads as Empty.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    public enum AggregateFunction : byte
    {
        Empty,
        Sum,
        Avg,
        Max,
        Min,
        Count,
        CountDistinct,
        CountRows,
        StDev,
        StDevP,
        Var,
        VarP,
        First,
        Last,
        Aggregate,
        Median,
        Mode,
        DistinctSum,
        AggregateIf,
        ToArray,
    }
}
