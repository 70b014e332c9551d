/*
 * Units from largest to smallest, so Year is 0 and Second is 5.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal enum TimeUnit
    {
        Year,
        Month,
        Day,
        Hour,
        Minute,
        Second
    }
}
