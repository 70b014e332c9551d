namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Specifies whether a figure is open or closed.
    /// </summary>
    public enum FigureEnd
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
