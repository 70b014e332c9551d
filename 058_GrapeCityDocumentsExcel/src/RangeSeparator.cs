namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the separator characters for text-standard formats
    /// </summary>
    internal enum RangeSeparator
    {
        /// <summary>
        /// Specifies that the character is delimited by a space.
        /// </summary>
        Space,
        /// <summary>
        /// Specifies that the character is delimited by a comma.
        /// </summary>
        Comma
    }
}
