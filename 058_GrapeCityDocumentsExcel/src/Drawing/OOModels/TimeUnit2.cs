/*
 * days is 0 and the default, months is 1, and years is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum TimeUnit2
    {
        days,
        months,
        years
    }
}
