using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
    using Definition.Components;

    /// <summary>
    /// Represents a table cell.
    /// </summary>
    public interface ITableCell : IRenderComponent, IServiceProvider, IReportItemContainer
    {
        /// <summary>
        /// Gets the number of spanned columns.
        /// </summary>
        int ColSpan { get; }

        /// <summary>
        /// Gets the start column index.
        /// </summary>
        int StartColumn { get; }

        /// <summary>
        /// Gets the parent row.
        /// </summary>
        ITableRow ParentRow { get; }

        /// <summary>
        /// Gets the parent table.
        /// </summary>
        ITable ParentTable { get; }

        /// <summary>
        /// Gets the cell height.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Height { get; }

        /// <summary>
        /// Gets the width of the spanned columns.
        /// </summary>
        float SpanWidth { get; }

        /// <summary>
        /// Gets the number of rows the cell spans (the table layout places spanning cells by it).
        /// </summary>
        int RowSpan { get; }

        /// <summary>
        /// How the cell merges with the cell above that shows the same value.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.MergePolicy AutoMerge { get; }
    }
}
