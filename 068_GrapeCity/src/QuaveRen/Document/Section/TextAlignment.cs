namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// <para>Defines horizontal text alignment.
    /// </para>
    /// </summary>
    public enum TextAlignment
    {
        /// <summary>
        /// Aligns text to the left.
        /// </summary>
        Left,
        /// <summary>
        /// Centers text on the page.
        /// </summary>
        Center,
        /// <summary>
        /// Aligns text to the right.
        /// </summary>
        Right,
        /// <summary>
        /// Justifies text. 
        /// The text is spread out horizontally.
        /// </summary>
        Justify = 3,
    }
}
