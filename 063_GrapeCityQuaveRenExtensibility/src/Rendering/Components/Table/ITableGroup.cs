namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
    /// <summary>
    /// Represents a table group.
    /// </summary>
    public interface ITableGroup : IToggleReceiver, IDocumentMapItem, ISectionRegion
    {
        /// <summary>
        /// Gets the owning table.
        /// </summary>
        ITable Table { get; }

        /// <summary>
        /// Gets the sub groups.
        /// </summary>
        IItemCollection<ITableGroup> SubGroups { get; }

        /// <summary>
        /// Gets the header rows.
        /// </summary>
        ITableHeaderFooterRows Header { get; }

        /// <summary>
        /// Gets the footer rows.
        /// </summary>
        ITableHeaderFooterRows Footer { get; }

        /// <summary>
        /// Gets the details.
        /// </summary>
        IItemCollection<ITableDetail> Details { get; }

        /// <summary>
        /// Gets the data collection name.
        /// </summary>
        string DataCollectionName { get; }

        /// <summary>
        /// Gets the data element name.
        /// </summary>
        string DataElementName { get; }

        /// <summary>
        /// Gets a value indicating whether a page break is inserted at the start.
        /// </summary>
        bool PageBreakAtStart { get; }

        /// <summary>
        /// Gets a value indicating whether a page break is inserted at the end.
        /// </summary>
        bool PageBreakAtEnd { get; }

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
        /// Gets a value indicating whether the group is kept together.
        /// </summary>
        bool KeepTogether { get; }

        /// <summary>
        /// Gets a value indicating whether an orphaned footer is prevented.
        /// </summary>
        bool PreventOrphanedFooter { get; }
    }
}
