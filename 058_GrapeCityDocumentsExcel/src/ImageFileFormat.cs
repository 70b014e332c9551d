namespace GrapeCity.Documents.Excel
{
    // Image file type used in PrintSheet method
    internal enum ImageFileFormat
    {
        /// <summary>
        /// Member names are lowercase file extensions. jpg and jpeg are separate values.
        /// </summary>
        png,
        jpg,
        jpeg,
        emf,
        gif,
        wmf,
        svg,
    }
}
