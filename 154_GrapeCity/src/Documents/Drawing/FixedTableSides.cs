namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Describes a kind of cell side or sides of cell.
    /// </summary>
    internal enum FixedTableSides
    {
        /// <summary>
        /// Top left cell side.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Top right cell side.
        /// </summary>
        TopRight,

        /// <summary>
        /// Top left and top right cell sides.
        /// </summary>
        TopLeftRight,

        /// <summary>
        /// Bottom left cell side.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Bottom right cell side.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Botom left and bottom right cell sides.
        /// </summary>
        BottomLeftRight,

        /// <summary>
        /// Top, bottom and left cell sides.
        /// </summary>
        LeftTopBottom,

        /// <summary>
        /// Top, bottom and right cell sides.
        /// </summary>
        RightTopBottom,

        /// <summary>
        /// All cell sides.
        /// </summary>
        All
    }
}
