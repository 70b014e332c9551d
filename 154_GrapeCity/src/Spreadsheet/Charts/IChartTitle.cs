using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the chart title.
    /// </summary>
    public interface IChartTitle
    {
        /// <summary>
        /// Gets the line format of the chart title.
        /// </summary>
        IChartFormat Format { get; }

        /// <summary>
        /// Gets or sets the chart title reference.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The cell reference of <c>Formula</c> and <c>FormulaR1C1</c> are different.</exception>
        string Formula { get; set; }

        /// <summary>
        /// Gets or sets the chart title reference.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The cell reference of <c>Formula</c> and <c>FormulaR1C1</c> are different.</exception>
        string FormulaR1C1 { get; set; }

        /// <summary>
        /// Gets the title height in points.
        /// </summary>
        double Height { get; }

        /// <summary>
        /// Gets the title width in points.
        /// </summary>
        double Width { get; }

        /// <summary>
        /// Gets or sets the left of the title in points.
        /// </summary>
        double Left { get; set; }

        /// <summary>
        /// Gets or sets the title top of the title in points.
        /// </summary>
        double Top { get; set; }

        /// <summary>
        /// Gets or sets whether the title size and position are included in the chart layout.
        /// </summary>
        bool IncludeInLayout { get; set; }

        /// <summary>
        /// Gets or sets a ChartElementPosition enumeration value that indicates the title position.
        /// </summary>
        ChartElementPosition Position { get; set; }

        /// <summary>
        /// Gets or sets the chart title text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Deletes the chart title.
        /// </summary>
        void Delete();
    }
}
