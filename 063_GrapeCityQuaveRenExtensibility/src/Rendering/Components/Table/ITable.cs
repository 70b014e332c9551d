using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
    /// <summary>
    /// Represents a table data region.
    /// </summary>
    public interface ITable : IDataRegion, IOverflowItem, ISectionRegion, IPageRegion, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem, IFixedSizeItem
    {
        /// <summary>
        /// Gets the header rows.
        /// </summary>
        ITableHeaderFooterRows Header { get; }

        /// <summary>
        /// Gets the footer rows.
        /// </summary>
        ITableHeaderFooterRows Footer { get; }

        /// <summary>
        /// Gets the table groups.
        /// </summary>
        IItemCollection<ITableGroup> TableGroups { get; }

        /// <summary>
        /// Gets the details.
        /// </summary>
        IItemCollection<ITableDetail> Details { get; }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        IItemCollection<ITableColumn> Columns { get; }

        /// <summary>
        /// Gets the output for the detail data element.
        /// </summary>
        DataElementOutput DetailDataElementOutput { get; }

        /// <summary>
        /// Gets the detail data collection name.
        /// </summary>
        string DetailDataCollectionName { get; }

        /// <summary>
        /// Gets the detail data element name.
        /// </summary>
        string DetailDataElementName { get; }

        /// <summary>
        /// Gets a value indicating whether a new grouping section is started.
        /// </summary>
        bool NewGroupingSection { get; }

        /// <summary>
        /// Gets a value indicating whether the table can grow horizontally.
        /// </summary>
        bool CanGrowHorizontally { get; }

        /// <summary>
        /// Gets a value indicating whether rows repeat to fill the page.
        /// </summary>
        bool RepeatToFill { get; }

        /// <summary>
        /// Gets a value indicating whether an orphaned footer is prevented.
        /// </summary>
        bool PreventOrphanedFooter { get; }
    }
}
