namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// <para>Defines vertical text alignment.
    /// </para>
    /// </summary>
    public enum VerticalTextAlignment
    {
        /// <summary>
        /// Aligns text to the top.
        /// </summary>
        Top,
        /// <summary>
        /// Aligns text in the middle.
        /// </summary>
        Middle,
        /// <summary>
        /// Aligns text to the bottom.
        /// </summary>
        Bottom
    }
}
