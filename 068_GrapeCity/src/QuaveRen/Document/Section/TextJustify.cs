namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// <para>
    /// Defines options of alignment for the Justify alignment mode.
    /// </para>
    /// </summary>
    public enum TextJustify
    {
        /// <summary>
        /// Derives the alighnment of the last justified line automatically according to justified line count in the paragraph.
        /// </summary>
        Auto,
        /// <summary>
        /// Aligns the last justified line to the left except the paragraph with the single justifield line. If the paragraph has the single justified line, the <c>Distribute</c> mode is applied.
        /// </summary>	 
        Distribute,
        /// <summary>
        /// Justifies all lines including the last one.
        /// </summary>	 
        DistributeAllLines

    }
}
