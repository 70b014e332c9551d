namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Specifies the format type of the formatted text.
    /// </summary>
    public enum RichTextType
    {
        /// <summary>
        ///  Rich Text Format.
        /// </summary>
        Rtf,
        /// <summary>
        ///  HTML format.
        /// </summary>
        Html,
        /// <summary>
        ///  Plain text.
        /// </summary>
        Text,
    }
}
