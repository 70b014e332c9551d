namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Specifies how a new page is inserted before or after the render of the section or group.
    /// </summary>
	/// <remarks>
	/// See also: <see cref="GroupHeader.NewPage"/> and <see cref="GroupFooter.NewPage"/>
	/// </remarks>
    public enum NewPage
    {
        /// <summary>
        /// A new page is not inserted.
        /// </summary>
        None,
        /// <summary>
        /// A new page is inserted before the section.
        /// </summary>
        Before,
        /// <summary>
        /// A new page is inserted after the section.
        /// </summary>
        After,
        /// <summary>
        /// New pages are inserted before and after the section.
        /// </summary>
        BeforeAfter,
    }
}
