/*
 * Same members in the same order as MonthDayType, so the numbers agree; ValidDateItem is 7.
 */
namespace GrapeCity.Win.Views
{
    internal enum DateItemType
    {
        OutSide,
        YearZero,
        YearTenThousand,
        PreBlank,
        PostBlank,
        PreTrail,
        PostTrail,
        ValidDateItem
    }
}
