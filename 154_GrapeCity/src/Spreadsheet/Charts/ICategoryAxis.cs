using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Internal view of a category axis used for painting. Id and CrossAx connect this axis to the
    /// axis it crosses.
    /// </summary>
    internal interface ICategoryAxis
    {
        /// <summary>
        /// Gets The numeric identifier for the axis.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets The numeric identifier of the axis that this axis crosses.
        /// </summary>
        int CrossAx { get; }

        /// <summary>
        /// Gets whether the chart has a deleted.
        /// </summary>
        bool Deleted { get; }

        /// <summary>
        /// Gets Specifies the distance or space between the labels and the axis itself.
        /// </summary>
        double LabelOffset { get; }

        /// <summary>
        /// Auto and IsDateAxis are settable, unlike the identifying members above.
        /// </summary>
        bool Auto { get; set; }

        bool IsDateAxis { get; set; }

        LabelAlignment LabelAlignment { get; }

        /// <summary>
        /// Draws the axis using the given painting context, drawing context and axis shape. All
        /// three are supplied by the caller.
        /// </summary>
        void Paint(ChartPaintingContext context, IDrawingContext drawingContext, AxisShape shape);
    }
}
