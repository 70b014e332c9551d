namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies how to deal with direct formatting in <see cref="Paragraph"/> and <see cref="CharacterRange"/>.
    /// </summary>
    public enum FormattingCopyStrategy
    {
        /// <summary>
        ///  All existing direct formatting of the target is cleared (set to the default).
        /// </summary>
        Clear,
        /// <summary>
        /// Existing formatting properties of the target are updated only for the properties set in the source.
        /// </summary>
        Copy,
        /// <summary>
        /// The target formatting is the same.
        /// </summary>
        KeepSource
    }
}
