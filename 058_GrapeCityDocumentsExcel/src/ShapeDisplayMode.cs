namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Drawing object mode.
    /// </summary>
    internal enum ShapeDisplayMode
    {
        /// <summary>
        /// Visible all the drawing objects.
        /// </summary>
        All = 0x0,
        /// <summary>
        /// Visible only Blank PlaceHolder Materials.
        /// </summary>
        Placeholders = 0x1,
        /// <summary>
        /// Hides drawing objects.
        /// </summary>
        None = 0x2
    }
}
