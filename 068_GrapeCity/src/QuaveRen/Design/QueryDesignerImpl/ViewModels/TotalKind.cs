/*
 * Kinds of column totals: a plain expression, group by, where, or an aggregate function.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
    enum TotalKind
    {
        Expression,
        GroupBy,
        Where,
        Count,
        Avg, 
        Sum,
        Min,
        Max,
        StDev,
        Var
    }
}
