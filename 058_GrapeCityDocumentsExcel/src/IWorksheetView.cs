namespace GrapeCity.Documents.Excel
{
    using System.Drawing;

    /// <summary>
    /// Display settings for one worksheet.
    /// </summary>
    public interface IWorksheetView
    {
        /// <summary>
        /// When true, the sheet is laid out from right to left, so column A is at the right.
        /// </summary>
        bool DisplayRightToLeft { get; set; }
        /// <summary>
        /// When true, cells show their formulas instead of the calculated results.
        /// </summary>
        bool DisplayFormulas { get; set; }
        /// <summary>
        /// A value indicating whether row and column gridlines are shown.
        /// </summary>
        bool DisplayGridlines { get; set; }
        /// <summary>
        /// Shows or hides only the vertical gridlines, separately from DisplayGridlines.
        /// </summary>
        bool DisplayVerticalGridlines { get; set; }
        /// <summary>
        /// Shows or hides only the horizontal gridlines, separately from DisplayGridlines.
        /// </summary>
        bool DisplayHorizontalGridlines { get; set; }
        /// <summary>
        /// A value indicating whether the row and column headings are shown.
        /// </summary>
        bool DisplayHeadings { get; set; }
        /// <summary>
        /// A value indicating whether the outline symbols are displayed.
        /// </summary>
        bool DisplayOutline { get; set; }
        /// <summary>
        /// Whether the ruler is visible.
        /// Ruler will be shown only in ViewType.Layout mode.
        /// </summary>
        bool DisplayRuler { get; set; }
        /// <summary>
        /// The white spaces at the top and the bottom of any excel sheet.
        /// Whitespaces will be shown only in ViewType.Layout mode.
        /// </summary>
        bool DisplayWhitespace { get; set; }
        /// <summary>
        /// A value indicating whether to display zero values in the cells.
        /// </summary>
        bool DisplayZeros { get; set; }
        /// <summary>
        /// Zoom as a percentage, so 100 is actual size.
        /// </summary>
        int Zoom { get; set; }
        /// <summary>
        /// View mode; the ruler and whitespace only show in Layout mode.
        /// </summary>
        ViewType ViewType { get; set; }
        /// <summary>
        /// The color of the gridlines.
        /// </summary>
        Color GridlineColor { get; set; }
        /// <summary>
        /// Get or Set top left column of the current screen
        /// </summary>
        int ScrollColumn { get; set; }
        /// <summary>
        /// Get or Set top left row of the current screen
        /// </summary>
        int ScrollRow { get; set; }
    }
}
