namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behaviour of a DataRegion item.
    /// </summary>
    public interface IDataRegion : IOverflowItem, ISectionRegion
    {
        /// <summary>
        /// Gets dataset name associated with the data region.
        /// </summary>
        string DataSetName { get; }
        /// <summary>
        /// Gets Message displayed when dataset does not return any rows.
        /// </summary>
        string NoRowsMessage { get; }
        /// <summary>
        /// Gets a value indicating whether the dataset has no rows.
        /// </summary>
        bool NoRows { get; }
        /// <summary>
        /// Gets a value indicating whether all small page splits and column breaks should be moved in to the same page or column.
        /// </summary>
        bool KeepTogether { get; }
        /// <summary>
        /// Gets a value indicating whether a Pagebreak should occur at the start of the data region.
        /// </summary>
        bool PageBreakAtStart { get; }
        /// <summary>
        /// Gets a value indicating whether a Pagebreak should occur at the end of the data region.
        /// </summary>
        bool PageBreakAtEnd { get; }
        /// <summary>
        /// Gets the textbox item used to display the "NoRows" message.
        /// </summary>
        ITextBox NoRowsTextBox { get; }
    }
}
