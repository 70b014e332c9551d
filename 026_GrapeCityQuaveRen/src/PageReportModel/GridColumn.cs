using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Grid column. It isn't included in RDL Specification.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class GridColumn : ReportComponent
    {
        /// <summary>
        /// Width of the column.
        /// </summary>
        public Length Width { get; set; }

        /// <summary>
        /// Visual index of column in the grid. Zero based, should be increasing.
        /// </summary>
        public int Index { get; set; }
    }
}
