using System.Drawing;
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the data table.
    /// </summary>
    public interface IDataTable
    {
        /// <summary>
        /// Deletes the data table.
        /// </summary>
        void Delete();

        /// <summary>
        ///  Gets the data table border.
        /// </summary>
        IBorder Border { get; }

        /// <summary>
        /// Gets the data table font.
        /// </summary>
        IFont Font { get; }

        /// <summary>
        /// Gets the line format of the data table.
        /// </summary>
        IChartFormat Format { get; }

        /// <summary>
        /// Gets or sets whether the horizontal lines in the data table are visible.
        /// </summary>
        bool HasBorderHorizontal { get; set; }

        /// <summary>
        /// Gets or sets whether the border of the data table is visible.
        /// </summary>
        bool HasBorderOutline { get; set; }

        /// <summary>
        /// Gets or sets whether the vertical lines in the data table are visible.
        /// </summary>
        bool HasBorderVertical { get; set; }

        /// <summary>
        /// Gets or sets whether the legend key is visible.
        /// </summary>
        bool ShowLegendKey { get; set; }
    }
}
