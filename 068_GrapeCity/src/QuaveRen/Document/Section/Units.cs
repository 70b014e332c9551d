namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Specifies units, such as inches, cm, twips.
    /// </summary>
    public enum Units
    {
        /// <summary>
        /// Centimeters
        /// </summary>
        Centimeters,
        /// <summary>
        /// Inches
        /// </summary>
        Inches,
        /// <summary>
        /// Pixels
        /// </summary>
        Pixels,
        /// <summary>
        /// Document Unit (1/1440 inch)
        /// </summary>
        Document
    }
}
