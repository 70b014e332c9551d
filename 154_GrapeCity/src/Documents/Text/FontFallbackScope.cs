namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the fallback scope for resolving fonts.
    /// </summary>
    public enum FontFallbackScope
    {
        /// <summary>
        /// All the family of the installed and enabled fonts are in the list of fallback candidate.
        /// </summary>
        Default,
        /// <summary>
        /// Only the families and aliases of the fonts in the <see cref="FontCollection"/> are in the list of fallback candidate.
        /// </summary>
        FontCollectionOnly,
        /// <summary>
        /// No enabled font is used for fallback.
        /// </summary>
        None,
        /// <summary>
        /// Fallback is searched per document (the designer's fonts when the global set names no scope).
        /// </summary>
        PerDocumentFallback,
    }
}
