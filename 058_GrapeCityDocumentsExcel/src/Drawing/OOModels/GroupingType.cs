/*
 * Same-named members differ from BarGrouping: standard is 1 here but 2 there, so casting
 * BarGrouping.standard to this type yields stacked.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum GroupingType
    {
        percentStacked,
        standard,
        stacked
    }
}
