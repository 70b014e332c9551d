using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Axis tests used with List.Find when the plot area's axes are written: each matches one axis
    /// group and axis type (Lock and Visibility of the axis model).
    /// </summary>
    internal sealed class AxisPredicates
    {
        public static readonly AxisPredicates Instance = new AxisPredicates();

        public bool IsPrimaryCategory(SeriesFormatDetail axis)
        {
            return axis.Lock == AxisGroup2.Primary && axis.Visibility == AxisType2.Category;
        }

        public bool IsPrimaryValue(SeriesFormatDetail axis)
        {
            return axis.Lock == AxisGroup2.Primary && axis.Visibility == AxisType2.Value;
        }

        public bool IsSecondaryValue(SeriesFormatDetail axis)
        {
            return axis.Lock == AxisGroup2.Secondary && axis.Visibility == AxisType2.Value;
        }

        public bool IsSecondaryCategory(SeriesFormatDetail axis)
        {
            return axis.Lock == AxisGroup2.Secondary && axis.Visibility == AxisType2.Category;
        }
    }
}
