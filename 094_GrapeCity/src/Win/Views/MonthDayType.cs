/*
 * Matches DateItemType's member order, so the numbers agree; ValidDay is 7.
 */
namespace GrapeCity.Win.Views
{
    internal enum MonthDayType
    {
        OutSide,
        YearZero,
        YearTenThousand,
        PreBlank,
        PostBlank,
        PreTrail,
        PostTrail,
        ValidDay,
    }
}
