using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the axis title.
    /// </summary>
    public interface IAxisTitle
    {
        /// <summary>
        /// Gets the line format of the axis title.
        /// </summary>
        IChartFormat Format { get; }

        /// <summary>
        /// Gets or sets the axis title reference.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">When the cell reference of <c>Formula</c> and <c>FormulaR1C1</c> are different.</exception>
        string Formula { get; set; }

        /// <summary>
        /// Gets or sets the axis title reference in R1C1 format.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">When the cell reference of <c>Formula</c> and <c>FormulaR1C1</c> are different.</exception>
        string FormulaR1C1 { get; set; }

        /// <summary>
        /// Gets the axis title height in points.
        /// </summary>
        double Height { get; }

        /// <summary>
        /// Gets the axis title width in points.
        /// </summary>
        double Width { get; }

        /// <summary>
        /// Gets or sets the left of the axis title in points.
        /// </summary>
        double Left { get; set; }

        /// <summary>
        /// Gets or sets the top of the axis title in points.
        /// </summary>
        double Top { get; set; }

        /// <summary>
        /// Gets or sets the axis title horizontal alignment.
        /// </summary>
        HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// Gets or sets the axis title vertical alignment.
        /// </summary>
        VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Gets or sets whether the axis title size and position are included in the chart layout.
        /// </summary>
        bool IncludeInLayout { get; set; }

        /// <summary>
        /// Gets or sets the axis title text orientation. Orientation is the Orientation of the selected object.
        /// </summary>
        double Orientation { get; set; }

        /// <summary>
        /// Gets or sets the directions that the text is drawn on.
        /// </summary>
        GrapeCity.Spreadsheet.Drawing.TextOrientation TextOrientation { get; set; }

        /// <summary>
        /// Gets or sets a ChartElementPosition enumeration value that indicates the axis title position.
        /// </summary>
        ChartElementPosition Position { get; set; }

        /// <summary>
        /// Gets or sets the axis title text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Deletes the axis title.
        /// </summary>
        void Delete();
    }
}
