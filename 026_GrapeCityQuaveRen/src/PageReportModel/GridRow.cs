using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Grid row. It isn't included in RDL Specification.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class GridRow : ReportComponent
    {
        /// <summary>
        /// Height of the row.
        /// </summary>
        public Length Height { get; set; }

        /// <summary>
        /// Visual index of row in the grid. Zero based, should be increasing.
        /// </summary>
        public int Index { get; set; }
    }
}
