namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the alignment of text at the tab stop position of tab alignment.
    /// </summary>
    public enum TabStopAlignment
    {
        /// <summary>
        /// Text alignment leading
        /// </summary>
        Leading,

        /// <summary>
        /// Text alignment trailing
        /// </summary>
        Trailing,

        /// <summary>
        /// Text alignment center
        /// </summary>
        Center,

        /// <summary>
        /// Text alignment separator
        /// </summary>
        Separator
    }
}
