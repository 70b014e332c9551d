using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Grid cell. It isn't included in RDL Specification.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class GridCell : ReportComponent
    {
        /// <summary>
        /// Index of column for cell origin.
        /// </summary>
        public int ColumnIndex { get; set; }
        
        /// <summary>
        /// Index of row for cell origin.
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Gets or sets the ColSpan.
        /// </summary>
        /// <remarks>
        /// The ColSpan attribute defines the number of columns a cell should span. The default value is 1.
        /// </remarks>
        public int ColSpan { get; set; } = 1;

        /// <summary>
        /// Gets or sets the RowSpan.
        /// </summary>
        /// <remarks>
        /// The RowSpan attribute defines the number of rows a cell should span. The default value is 1.
        /// </remarks>
        public int RowSpan { get; set; } = 1;

        /// <summary>
        /// Gets or sets the ReportItem name.
        /// </summary>
        public string ReportItemName { get; set; }
    }
}
