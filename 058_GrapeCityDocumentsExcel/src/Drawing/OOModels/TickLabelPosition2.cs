/*
 * high is 0 and the default, low is 1, nextTo is 2, and none is 3.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum TickLabelPosition2
    {
        high,
        low,
        nextTo,
        none
    }
}
