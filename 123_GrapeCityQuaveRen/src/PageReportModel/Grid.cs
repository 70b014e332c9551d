using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The <see cref="Grid"/> class serves as a report item container that logically defines a
    /// 2-dimensional structure that forms a grid.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class Grid : ReportComponent
    {
        /// <summary>
        /// Gets a collection of <see cref="GridRow"/> instances.
        /// </summary>
        public IList<GridRow> Rows { get; } = new List<GridRow>();

        /// <summary>
        /// Gets a collection of <see cref="GridColumn"/> instances.
        /// </summary>
        public IList<GridColumn> Columns { get; } = new List<GridColumn>();

        /// <summary>
        /// Gets a collection of <see cref="GridCell"/> instances.
        /// </summary>
        public IList<GridCell> Cells { get; } = new List<GridCell>();
    }

    /// <summary>
    /// Represents a row in a <see cref="Grid"/>.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class GridRow : ReportComponent
    {
        /// <summary>
        /// Gets or sets the height of a <see cref="GridRow"/>.
        /// </summary>
        public Length Height { get; set; }

        /// <summary>
        /// Gets or sets the index of a <see cref="GridRow"/>.
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// Represents a column in a <see cref="Grid"/>.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class GridColumn : ReportComponent
    {
        /// <summary>
        /// Gets or sets a width of a <see cref="GridColumn"/>.
        /// </summary>
        public Length Width { get; set; }

        /// <summary>
        /// Gets or sets an index of a <see cref="GridColumn"/>.
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// Represents a cell in a <see cref="Grid"/>.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class GridCell : ReportComponent
    {
        /// <summary>
        /// Gets or sets a spanning of a <see cref="GridCell"/> by columns.
        /// </summary>
        public int ColSpan { get; set; } = 1;

        /// <summary>
        /// Gets or sets an index of a <see cref="GridCell"/>.
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Gets or sets a spanning of a <see cref="GridCell"/> by rows.
        /// </summary>
        public int RowSpan { get; set; } = 1;

        /// <summary>
        /// Gets or sets an index of a <see cref="GridCell"/> row.
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Gets or sets a name of a <see cref="ReportItem"/> assigned to <see cref="GridCell"/>.
        /// </summary>
        public string ReportItemName { get; set; }
    }
}
