namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies how to handle missing fields.
    /// </summary>
    public enum DataTemplateMissingFieldsHandling
    {
        /// <summary>
        /// Throws exceptions for missing fields.
        /// </summary>
        Strict,
        /// <summary>
        /// Treats missing fields as null values.
        /// </summary>
        Relaxed
    }
}
