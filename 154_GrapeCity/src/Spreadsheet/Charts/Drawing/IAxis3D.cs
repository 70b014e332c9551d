using GrapeCity.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Point3D = GrapeCity.Spreadsheet.Drawing.Point3D;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>An axis shape of a 3-D chart (category, series and value axes): its depth, grid lines and walls' borders.</summary>
    internal interface IAxis3D
    {
        GridLine[] GridLineMajors { get; set; }

        GridLine[] GridLineMinors { get; set; }

        GridLine[] Borders { get; set; }

        double Depth { get; set; }

        double ZScale { get; set; }

        bool HaveExtraBorder { get; }

        void BuildGridLines(ChartPaintingContext context, double depth);

        /// <summary>The 3-D points the axis is drawn between, for the axis and plot area rectangles.</summary>
        Point3D[] GetAxes3DAnchorPoints(Rectangle axisRect, Rectangle plotAreaRect);
    }
}
