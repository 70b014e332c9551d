namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Defines ranges of positions in cell rendering queue.
    /// The position depends on the cell consideration order.
    /// </summary>
    internal enum CellPosition
    {
        #if !NOSAD
        /// <summary>
        /// Normal position in the queue.
        /// </summary>
        Normal,

        /// <summary>
        /// Positioned before the current cell.
        /// </summary>
        Background,

        /// <summary>
        /// Positioned after the current cell.
        /// </summary>
        Foreground
        #endif
    }
}
