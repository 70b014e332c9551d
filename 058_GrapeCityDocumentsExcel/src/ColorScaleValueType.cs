/*
 * Ways a color scale point gets its value; None is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ColorScaleValueType
    {
        None,
        Min,
        Max,
        Num,
        Percent,
        Formula,
        Percentile,
        AutoMin,
        AutoMax,
    }
}
