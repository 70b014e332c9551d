using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a grid layout inside the page. It isn't included in RDL Specification.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class Grid : ReportComponent
    {
        /// <summary>
        /// Rows of grid.
        /// </summary>
        public IList<GridRow> Rows { get; } = new List<GridRow>();

        /// <summary>
        /// Columns of grid.
        /// </summary>
        public IList<GridColumn> Columns { get; } = new List<GridColumn>();

        /// <summary>
        /// Cells of grid.
        /// </summary>
        public IList<GridCell> Cells { get; } = new List<GridCell>();
    }
}
