/*
 * Decides axis layout for ribbon chart commands: IsAxisSwapOrientation reports chart types drawn
 * with horizontal bars plus Funnel, and HasTitle uses that answer to choose which axis lies
 * vertically or horizontally before reading its title flag.
 */
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    internal class ChartHelper
    {
        internal static  bool IsAxisSwapOrientation(ChartObject chartObject)
        {
            var type = chartObject.Chart.ChartType;
            // A chart whose own type is Unspecified takes the first series' type only when there
            // is more than one series; a single-series Unspecified chart stays Unspecified and
            // gives false.
            if (type == ChartType.Unspecified && chartObject.Chart.Series.Count > 1)
            {
                type = chartObject.Chart.Series[0].ChartType;
            }
            switch (type)
            {
                case ChartType.BarClustered:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                case ChartType.Bar3DClustered:
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.CylinderBarClustered:
                case ChartType.CylinderBarStacked:
                case ChartType.CylinderBarStacked100:
                case ChartType.ConeBarClustered:
                case ChartType.ConeBarStacked:
                case ChartType.ConeBarStacked100:
                case ChartType.PyramidBarClustered:
                case ChartType.PyramidBarStacked:
                case ChartType.PyramidBarStacked100:
                case ChartType.Funnel:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// For swapped charts the category axis is vertical, so asking for the vertical title of a
        /// BarClustered chart reads the Category axis. The series axis is always read from the
        /// primary group, whatever group is passed, and a missing axis gives false.
        /// </summary>
        internal static bool HasTitle(ChartObject chartObject, AxisGroup group, bool isVertical, bool isSeriesAxis = false)
        {
            bool isSwap = IsAxisSwapOrientation(chartObject);
            IAxis axis;
            if (isSeriesAxis)
            {
                axis = chartObject.Chart.Axes[AxisType.Series, AxisGroup.Primary];
                return axis != null && axis.HasTitle;
            }
            if (isVertical)
            {
                axis = chartObject.Chart.Axes[isSwap ? AxisType.Category : AxisType.Value, group];
                return axis != null && axis.HasTitle;
            }
            axis = chartObject.Chart.Axes[isSwap ? AxisType.Value : AxisType.Category, group];
            return axis != null && axis.HasTitle;
        }
    }
}
