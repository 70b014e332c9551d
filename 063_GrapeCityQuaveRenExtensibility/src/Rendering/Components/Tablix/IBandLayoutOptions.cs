namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents band layout options.
    /// </summary>
    public interface IBandLayoutOptions
    {
        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        int RowCount { get; }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// Gets the cover flow options.
        /// </summary>
        ICoverFlow CoverFlow { get; }

        /// <summary>
        /// Gets the play axis options.
        /// </summary>
        IPlayAxis PlayAxis { get; }

        /// <summary>
        /// Gets the tab strip options.
        /// </summary>
        ITabStrip TabStrip { get; }
    }
}
