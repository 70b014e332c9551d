namespace GrapeCity.QuaveRen.Extensibility.Layout.Areas
{
    /// <summary>
    /// Represents page section type.
    /// </summary>
    public enum LayoutPageSectionType : byte
    {
        /// <summary>
        /// Page header.
        /// </summary>
        SectionHeader = 0,

        /// <summary>
        /// Page body.
        /// </summary>
        SectionBody = 1,

        /// <summary>
        /// Page footer.
        /// </summary>
        SectionFooter = 2
    }
}
