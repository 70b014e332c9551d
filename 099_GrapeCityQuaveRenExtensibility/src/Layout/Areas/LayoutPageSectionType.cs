namespace GrapeCity.QuaveRen.Extensibility.Layout.Areas
{
    /// <summary>
    /// Possible types of a page's section
    /// </summary>
    public enum LayoutPageSectionType : byte
    {
        /// <summary>
        /// The section is a header.
        /// </summary>
        SectionHeader = 0,
        /// <summary>
        /// The section is a body with the data rows.
        /// </summary>
        SectionBody = 1,
        /// <summary>
        /// The section is a footer.
        /// </summary>
        SectionFooter = 2
    }
}
