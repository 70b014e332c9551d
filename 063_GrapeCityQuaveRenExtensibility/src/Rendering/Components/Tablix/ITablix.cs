using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    using Definition.Components;

    /// <summary>
    /// Represents a tablix data region.
    /// </summary>
    public interface ITablix : IDataRegion, IOverflowItem, ISectionRegion, IPageRegion, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem, IFixedSizeItem
    {
        /// <summary>
        /// Gets the band layout options.
        /// </summary>
        IBandLayoutOptions BandLayoutOptions { get; }

        /// <summary>
        /// Gets the layout direction.
        /// </summary>
        TablixLayoutDirection LayoutDirection { get; }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        int Columns { get; }

        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        int Rows { get; }

        /// <summary>
        /// Gets the corner.
        /// </summary>
        ITablixCorner Corner { get; }

        /// <summary>
        /// Gets the column hierarchy.
        /// </summary>
        ITablixHierarchy ColumnHierarchy { get; }

        /// <summary>
        /// Gets the row hierarchy.
        /// </summary>
        ITablixHierarchy RowHierarchy { get; }

        /// <summary>
        /// Gets the body.
        /// </summary>
        ITablixBody Body { get; }

        /// <summary>
        /// Gets the bottom margin.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length BottomMargin { get; }

        /// <summary>
        /// Gets the left margin.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length LeftMargin { get; }

        /// <summary>
        /// Gets the right margin.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length RightMargin { get; }

        /// <summary>
        /// Gets the top margin.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length TopMargin { get; }

        /// <summary>
        /// Gets a value indicating whether the column headers are fixed.
        /// </summary>
        bool FixedColumnHeaders { get; }

        /// <summary>
        /// Gets a value indicating whether the row headers are fixed.
        /// </summary>
        bool FixedRowHeaders { get; }

        /// <summary>
        /// Gets the number of groups before the row headers.
        /// </summary>
        int GroupsBeforeRowHeaders { get; }

        /// <summary>
        /// Gets a value indicating whether the tablix can scroll.
        /// </summary>
        bool CanScroll { get; }

        /// <summary>
        /// Gets a value indicating whether static members are hidden if there are no rows.
        /// </summary>
        bool HideStaticsIfNoRows { get; }

        /// <summary>
        /// Gets a value indicating whether the border is omitted on a page break.
        /// </summary>
        bool OmitBorderOnPageBreak { get; }

        /// <summary>
        /// Gets a value indicating whether the column headers repeat.
        /// </summary>
        bool RepeatColumnHeaders { get; }

        /// <summary>
        /// Gets a value indicating whether the row headers repeat.
        /// </summary>
        bool RepeatRowHeaders { get; }

        /// <summary>
        /// Gets a value indicating whether the rows repeat to fill a fixed page (the tablix layout reads it).
        /// </summary>
        bool RepeatToFill { get; }
    }
}
