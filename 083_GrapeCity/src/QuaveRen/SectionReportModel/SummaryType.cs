namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Defines the summary type for <see cref="ReportItem.Summary"/> object.
    /// </summary>
    public enum SummaryType
    {
        /// <summary>
        /// No summary.
        /// </summary>
        None,

        /// <summary>
        /// Calculates the summary for the whole report. No GroupTotals will be calculated.
        /// </summary>
        GrandTotal,

        /// <summary>
        /// Calculates the summary for each page. No GroupTotals will be calculated.
        /// </summary>
        PageTotal,

        /// <summary>
        /// Calculates the total summary in the current <see cref="GroupHeader"/>.
        /// This means that all records have been counted for this group.
        /// </summary>
        SubTotal,

        /// <summary>
        /// Gets the current count of the rendered pages. This is a running summary. Use this mode only on specific 
        /// <see cref="ReportItem"/>s that are present on every page such as <see cref="GroupHeader"/>s or <see cref="GroupFooter"/>s.
        /// <remarks>
        /// It is important to understand that the following formulas are different: [ReportInfo.Footer.Sections.Page] and [Summary(PageCount)]. 
        /// The first formula returns the Total Pages value. The second formula returns the current number of rendered pages.
        /// </remarks>
        /// </summary>
        PageCount,
    }
}
