namespace GrapeCity.Documents.Excel
{
    // Token data type
    internal enum NumberKind
    {
        /// <summary>
        /// Integer is zero, so an uninitialized number token counts as an integer.
        /// </summary>
        Integer = 0,
        Other   = 1,
    }
}
