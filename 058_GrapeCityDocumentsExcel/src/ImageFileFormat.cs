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
        // the writer's "no image" test; last, so no existing value or default changes
        None,
    }
}
