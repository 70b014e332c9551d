namespace GrapeCity.QuaveRen.Extensibility.Definition.Components
{
    /// <summary>
    /// Specifies the layout of text, characters, images and tables within a cell of a table.
    /// </summary>
    public enum LayoutDirection
    {
        /// <summary>
        /// Text flows from left to right.
        /// </summary>
        Ltr,
        /// <summary>
        /// Text flows from right to left.
        /// </summary>
        Rtl
    }
}
