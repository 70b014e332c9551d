namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Bounds type
    /// </summary>
    internal enum CopyTarget
    {
        /// <summary>
        /// Cell bounds
        /// </summary>
        Cell,

        /// <summary>
        /// Cell and header bounds
        /// </summary>
        CellWithHeader
    }
}
