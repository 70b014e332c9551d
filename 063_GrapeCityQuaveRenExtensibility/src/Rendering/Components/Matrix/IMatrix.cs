using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
    using Definition.Components;

    /// <summary>
    /// Represents a matrix data region.
    /// </summary>
    public interface IMatrix : IDataRegion, IOverflowItem, ISectionRegion, IPageRegion, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem, IFixedSizeItem
    {
        /// <summary>
        /// Gets the row members.
        /// </summary>
        IItemCollection<IMatrixMember> RowMemberCollection { get; }

        /// <summary>
        /// Gets the column members.
        /// </summary>
        IItemCollection<IMatrixMember> ColumnMemberCollection { get; }

        /// <summary>
        /// Gets the cells.
        /// </summary>
        IMatrixCellCollection CellCollection { get; }

        /// <summary>
        /// Gets the data cells.
        /// </summary>
        IMatrixCellCollection DataCells { get; }

        /// <summary>
        /// Gets the number of cell rows.
        /// </summary>
        int CellRows { get; }

        /// <summary>
        /// Gets the number of cell columns.
        /// </summary>
        int CellColumns { get; }

        /// <summary>
        /// Gets the cell widths.
        /// </summary>
        IList<GrapeCity.QuaveRen.PageReportModel.Length> CellWidths { get; }

        /// <summary>
        /// Gets the cell heights.
        /// </summary>
        IList<GrapeCity.QuaveRen.PageReportModel.Length> CellHeights { get; }

        /// <summary>
        /// Gets the row groupings.
        /// </summary>
        IList<MatrixGroupingDefinition> RowGroupings { get; }

        /// <summary>
        /// Gets the column groupings.
        /// </summary>
        IList<MatrixGroupingDefinition> ColumnGroupings { get; }

        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        int Rows { get; }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        int Columns { get; }

        /// <summary>
        /// Gets the number of cells before the row headers.
        /// </summary>
        int CellsBeforeRowHeaders { get; }

        /// <summary>
        /// Gets the number of groups before the row headers.
        /// </summary>
        int GroupsBeforeRowHeaders { get; }

        /// <summary>
        /// Gets the corner item.
        /// </summary>
        IReportItem Corner { get; }

        /// <summary>
        /// Gets the layout direction.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.LayoutDirection LayoutDirection { get; }
    }
}
