/*
 * Five cycle types; cycle is 0 and acrossLinearReversed is 4.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ColorCycleType
    {
        cycle,
        withinLinear,
        acrossLinear,
        withinLinearReversed,
        acrossLinearReversed
    }
}
