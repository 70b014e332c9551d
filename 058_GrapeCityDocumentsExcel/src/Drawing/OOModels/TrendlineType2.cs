/*
 * Six trendline types in alphabetical order; exp is 0 and power is 5.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum TrendlineType2
    {
        exp,
        linear,
        log,
        movingAvg,
        poly,
        power
    }
}
