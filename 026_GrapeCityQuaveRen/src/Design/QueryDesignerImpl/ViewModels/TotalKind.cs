/*
 * Enumerates ten kinds of total: Expression, GroupBy and Where, then Count, Avg, Sum, Min, Max,
 * StDev and Var.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
    internal enum TotalKind
    {
        Expression, GroupBy, Where, Count, Avg, Sum, Min, Max, StDev, Var
    }
}
