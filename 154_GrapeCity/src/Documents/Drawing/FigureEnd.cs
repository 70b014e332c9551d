namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Specifies whether a figure is open or closed.
    /// </summary>
    internal enum FigureEnd
    {
        /// <summary>
        /// Open.
        /// </summary>
        Open,

        /// <summary>
        /// Closed.
        /// </summary>
        Closed
    }
}
