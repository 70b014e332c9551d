/*
 * Holds fixed double constants for chart layout: margins around titles, legends and axes, axis
 * padding, and the size and padding of legend squares and entries. The class has no other members.
 */
using System.Drawing.Drawing2D;

namespace GrapeCity.Spreadsheet.Charts
{
    internal static class ChartRenderer
    {
        internal const double TITLE_LEGEND_MARGIN = 7.5;

        internal const double AXIS_TITLE_MARGIN = 15;

        internal const double AXIS_UNIT_MARGIN = 15;

        internal const double AXIS_MARGIN = 7.5;

        internal const double AXIS_PADDING = 7;

        internal const double HORIZONTAL_AXIS_PADDING = 15;

        internal const double LEGEND_SQUARE_SIZE = 9.5;

        internal const double LEGEND_SQUARE_PADDING = 6;

        internal const double LEGEND_PADDING = 7;

        internal const double LEGEND_ENTRY_PADDING = 5;
    }
}
